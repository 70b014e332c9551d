/*
 * Builds a page report from a Crystal report file. ConvertReport resets its per-run state, loads
 * the file, and creates one data source and one data set. It then maps each Crystal area onto the
 * bands of a single banded list, which goes into the report body, or inside a fixed page when the
 * input is treated as FpL. Band builders and helpers receive this instance as the message logger,
 * so warnings collect in one list that is traced after conversion. Progress is reported once
 * before the areas and once after each area, and a false reply aborts the import.
 */
using System;
using System.Collections;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using GrapeCity.QuaveRen.Imports.Crystal.CustomControls;
using GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;
using System.Diagnostics;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Group = GrapeCity.QuaveRen.Imports.Crystal.CustomControls.Group;


namespace GrapeCity.QuaveRen.Imports.Crystal
{
  /// <summary>
  /// ReportConverter class.
  /// </summary>
  internal sealed class CrystalToPageConverter : IMessageLogger
  {
    #region Fields (5)

    /// <summary>
    /// The banded list's DataSetName and the data set share this name, and the data set query
    /// refers to the data source by the next name. Renaming one use without the others breaks the
    /// link.
    /// </summary>
    private const string DATASET_NAME = "DataSet1";
    private const string DATASOURCE_NAME = "DataSource1";
    /// <summary>
    /// Holds the ImportMessage entries for the current run and is cleared at the start of each
    /// ConvertReport.
    /// </summary>
    private readonly ArrayList _messages;
    private ReportDocument _currentCrReport;
    private PageReport _targetReport;
    private readonly string _provider;
    private readonly ExpressionInfo _connectionString;
    private readonly string _sqlQuery;
    /// <summary>
    /// Numbers the generated group names. It is reset to 1 on each run, so groups are named Group1,
    /// Group2 and so on in the order their headers appear.
    /// </summary>
    private int _groupId;

    #endregion Fields

    #region Constructors (1)

    /// <summary>
    /// Initializes a new instance of the <see cref="CrystalToPageConverter"/> class.
    /// </summary>
    /// <param name="provider">The type of provider.</param>
    /// <param name="connectionString">Connection string to Crystal database.</param>
    /// <param name="sqlQuery">Query string to Crystal database.</param>
    public CrystalToPageConverter(string provider, string connectionString, string sqlQuery)
    {
      _messages = new ArrayList();
      _provider = provider;
      // Stored as an expression value because that is the type assigned to the data source's
      // ConnectString.
      _connectionString = ExpressionInfo.FromString(connectionString);
      _sqlQuery = sqlQuery;
    }

    #endregion Constructors

    #region Methods (4)

    // Public methods (1) 
    /// <summary>
    /// Imports the report.
    /// </summary>
    /// <param name="reportFile">The report file.</param>
    /// <param name="isFpl">Indicates wether the report is .fpl file</param>
    public PageReport ConvertReport(FileInfo reportFile, bool isFpl)
    {
      PageReport result;
      try
      {
        // ConvertReport may be called more than once on one instance, so messages, group numbering
        // and the target report are reset here. Without this they would carry over between runs.
        _messages.Clear();
        _groupId = 1;
        _targetReport = new PageReport();
        _targetReport.Report.Name = Path.GetFileNameWithoutExtension(reportFile.Name);

        // The Crystal document is disposed when this block ends, so both the data source
        // conversion and the item conversion must run inside it.
        using (_currentCrReport = new ReportDocument())
        {
          _currentCrReport.Load(reportFile.FullName);
          ConvertDataSource();
          ConvertReportItems(isFpl);
        }
        // Import messages are only written to trace output; the caller receives just the report.
        foreach (ImportMessage message in _messages)
        {
          Trace.WriteLine(message.Message);
        }
        result = _targetReport;
      }
      catch (IOException)
      {
        // IO failures and CrystalImportException, including a progress abort, pass through
        // unchanged.
        throw;
      }
      catch (CrystalImportException)
      {
        throw;
      }
      catch (Exception e)
      {
        // Any other failure, such as one from the Crystal engine, is wrapped with the message
        // prefixed and the original exception kept as the inner exception.
        throw new CrystalImportException("Report Conversion Failed: " + e.Message, e);
      }
      return result;
    }

    // Private methods (3) 
    private void ConvertReportItems(bool isFpl)
    {
      // Convert the report body width
      _targetReport.Report.Width = Extensibility.Definition.Components.Length.FromTwips((float)_currentCrReport.PrintOptions.PageContentWidth);
      // The banded list spans the page content width. CopySections fills its header, groups,
      // detail and footer, and the list's resulting height becomes the body height.
      var bandedList = new BandedList("ParentBandedList");
      bandedList.DataSetName = DATASET_NAME;
      bandedList.Width = _targetReport.Report.Width;
      CopySections(bandedList, isFpl);

      _targetReport.Report.Body.Height = bandedList.Height;

      // For FpL input the page is sized exactly to the banded list, which sits on the single page
      // of a fixed page. Otherwise the list is placed directly in the body.
      if (isFpl)
      {
        _targetReport.Report.PageWidth = bandedList.Width;
        _targetReport.Report.PageHeight = bandedList.Height;
        FixedPage fixedPage = new FixedPage();
        fixedPage.Pages.Add(new Page());
        _targetReport.Report.Body.ReportItems.Add(fixedPage);
        fixedPage.Pages[0].ReportItems.Add(bandedList.CustomReportItem);
      }
      else
        _targetReport.Report.Body.ReportItems.Add(bandedList.CustomReportItem);
    }

    /// <summary>
    /// Progress event delegate.
    /// </summary>
    public event Func<int, bool> Progress;

    /// <summary>
    /// Walks the areas in document order. A group header adds a group and increments groupIndex; a
    /// group footer decrements it and attaches to that group. For areas GH1, GH2, D, GF2, GF1, the
    /// footers land on groups 1 and then 0, and groupIndex ends at 0.
    /// </summary>
    private void CopySections(BandedList bandedList, bool isFpl)
    {
      //groupIndex index is used in Scc.Group.
      //dxGroupIndex is used in Detail bands.
      Int32 groupIndex = 0;
      Areas areas = _currentCrReport.ReportDefinition.Areas;
      int areasCount = areas.Count;
      int currentAreaIndex = 0;
      // Reports the count of handled areas times 100, divided by the area count using integer
      // division. The counter is post-incremented, so with 4 areas the calls report 0, 25, 50, 75
      // and 100. A false reply throws.
      Action notifyProgress = () =>
      {
        if (Progress != null && !Progress(currentAreaIndex++ * 100 / areasCount))
          throw new CrystalImportException("Import aborted");
      };
      notifyProgress();
      foreach (Area area in areas)
      {
        switch (area.Kind)
        {
          // The page header and page footer become the report's own page header and footer outside
          // the body, and are not converted for FpL input.
          case AreaSectionKind.PageHeader:
            {
              //Header is placed outside body in QuaveRen
              if (!isFpl)
              {
                var headerBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
                headerBuilder.BuildBand(area, false);
                _targetReport.Report.PageHeader = headerBuilder.ConvertToPageHeaderFooter();
              }
              break;
            }
          case AreaSectionKind.ReportHeader:
            {
              var headerSectionBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
              headerSectionBuilder.BuildBand(area, isFpl);
              bandedList.Header = (HeaderFooterBand)headerSectionBuilder.Band;
            }
            break;
          case AreaSectionKind.GroupHeader:
            {
              // The group is created first because the header is then stored through
              // Groups[groupIndex].
              CreateAndAddGroup(bandedList);
              var groupHeaderBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
              groupHeaderBuilder.BuildBand(area, isFpl);
              bandedList.Groups[groupIndex].Header = (HeaderFooterBand)groupHeaderBuilder.Band;
              ++groupIndex;
            }
            break;
          case AreaSectionKind.Detail:
            {
              var detailBuilder = new DetailBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
              detailBuilder.BuildBand(area, isFpl);
              bandedList.Detail = (DetailBand)detailBuilder.Band;
            }
            break;
          case AreaSectionKind.GroupFooter:
            {
              // A footer with no open header drives groupIndex below zero and logs a group
              // mismatch error.
              --groupIndex;
              if (groupIndex < 0)
                LogImportMessage(MessageSeverity.Error, Resources.GroupMismatch());
              var groupFooterBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
              groupFooterBuilder.BuildBand(area, isFpl);
              bandedList.Groups[groupIndex].Footer = (HeaderFooterBand)groupFooterBuilder.Band;
            }
            break;
          case AreaSectionKind.ReportFooter:
            {
              var footerSectionBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
              footerSectionBuilder.BuildBand(area, isFpl);
              bandedList.Footer = (HeaderFooterBand)footerSectionBuilder.Band;
            }
            break;
          case AreaSectionKind.PageFooter:
            {
              //Footer is placed outside body in QuaveRen
              if (!isFpl)
              {
                var pageFooterBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
                pageFooterBuilder.BuildBand(area, false);
                _targetReport.Report.PageFooter = pageFooterBuilder.ConvertToPageHeaderFooter();
              }
            }
            break;
          // Any other area kind is skipped with a warning, but it still counts toward progress.
          default:
            LogImportMessage(MessageSeverity.Warning, Resources.AreaSectionKindNotSupported(area.Kind.ToString()));
            break;
        }
        notifyProgress();
      }
      // A nonzero count left here means a group header had no matching footer.
      if (groupIndex != 0)
        LogImportMessage(MessageSeverity.Error, Resources.GroupMismatch());
    }

    /// <summary>
    /// Finds the group's Crystal definition by position. GroupNameFields is indexed by the number
    /// of groups already in the list, so the nth group header uses the nth group name field.
    /// </summary>
    private void CreateAndAddGroup(BandedList bandedList)
    {
      Group group = new Group("Group" + _groupId);
      _groupId++;

      string groupFieldName = _currentCrReport.DataDefinition.GroupNameFields[bandedList.Groups.Count].Group.ConditionField.FormulaName;
      bool sortOrderIsFound = false;
      group.GroupExpression = Helper.ConvertToExpression(groupFieldName, this);
      // Only field-value sorts on the group's own formula name become sort entries. Ascending and
      // descending map directly; any other direction is logged and skipped.
      foreach (SortField sortField in _currentCrReport.DataDefinition.SortFields)
      {
        if (sortField.Field.FormulaName == groupFieldName && sortField.SortType == SortFieldType.FieldValue)
        {
          sortOrderIsFound = true;
          switch (sortField.SortDirection)
          {
            case SortDirection.AscendingOrder:
              group.Sorting.Add(new SortBy(group.GroupExpression, SortByDirection.Asc));
              break;
            case SortDirection.DescendingOrder:
              group.Sorting.Add(new SortBy(group.GroupExpression, SortByDirection.Desc));
              break;
            default:
              LogImportMessage(MessageSeverity.Warning, Resources.SortOrderNotImported(sortField.SortDirection.ToString(), groupFieldName));
              break;
          }
        }
      }
      // When no matching sort exists, the group is still added, unsorted, and a warning is logged.
      if (!sortOrderIsFound)
        LogImportMessage(MessageSeverity.Warning, Resources.SortOrderNotFound(groupFieldName));
      // A group on a formula or any other non-database field is kept, but a warning is logged.
      if (_currentCrReport.DataDefinition.GroupNameFields[bandedList.Groups.Count].Group.ConditionField.Kind != FieldKind.DatabaseField)
        LogImportMessage(MessageSeverity.Warning, Resources.GroupNameFieldWarning(groupFieldName));
      // The group is added last so that Groups.Count still equals this group's index during the
      // lookups above.
      bandedList.Groups.Add(group);
    }

    /// <summary>
    /// Creates one data source from the constructor's provider and connection string, and one data
    /// set whose command text is the SQL query passed to the constructor.
    /// </summary>
    private void ConvertDataSource()
    {
      DataSource dataSource = new DataSource();
      dataSource.Name = DATASOURCE_NAME;
      dataSource.ConnectionProperties.DataProvider = _provider;
      dataSource.ConnectionProperties.ConnectString = _connectionString;
      _targetReport.Report.DataSources.Add(dataSource);

      DataSet dataSet = new DataSet();
      dataSet.Name = DATASET_NAME;
      dataSet.Query.DataSourceName = DATASOURCE_NAME;
      dataSet.Query.CommandText = ExpressionInfo.FromString(_sqlQuery);

      // Data set fields come only from the first table, each using the field name as both name and
      // data field. A report with no tables yields no fields.
      if (_currentCrReport.Database.Tables.Count > 0)
      {
        foreach (FieldDefinition dataColumn in _currentCrReport.Database.Tables[0].Fields)
        {
          dataSet.Fields.Add(new Field(dataColumn.Name, dataColumn.Name));
        }
      }
      foreach (ParameterFieldDefinition parameter in _currentCrReport.DataDefinition.ParameterFields)
      {
        // Each parameter name goes through RemoveInvalidNameCharacters, and every parameter is
        // made nullable and keeps its prompt text.
        string parameterName = Helper.RemoveInvalidNameCharacters(parameter.ParameterFieldName);
        var reportParameter = new ReportParameter();
        reportParameter.Name = parameterName;
        reportParameter.Nullable = true;
        reportParameter.Prompt = parameter.PromptText;
        _targetReport.Report.ReportParameters.Add(reportParameter);
      }
      _targetReport.Report.DataSets.Add(dataSet);
    }

    /// <summary>
    /// Logs any warnings and errors.
    /// </summary>
    /// <param name="severity">Severity of the message</param>
    /// <param name="messageText">Message text.</param>
    public void LogImportMessage(MessageSeverity severity, string messageText)
    {
      // Reached through IMessageLogger from the band builders and Helper, which are handed this
      // instance. Messages are only stored here and traced at the end of ConvertReport.
      _messages.Add(new ImportMessage(severity, messageText));
    }

    #endregion Methods
  }
}
