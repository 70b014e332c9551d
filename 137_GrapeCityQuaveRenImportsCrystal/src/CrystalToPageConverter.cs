/*
 * Turns one Crystal report file into a PageReport: it loads the file, adds a single data source
 * and data set with the report's parameters, then walks the report areas in order and builds a
 * band for each into one banded list. That list becomes the item in the report body, either
 * directly or on the single page of a FixedPage when isFpl is set. Group headers and footers are
 * paired through a nesting counter. Messages gathered through LogImportMessage, including those
 * from the band builders that receive this object, are written to the trace at the end. A Progress
 * handler can abort the walk.
 */
using System;
using System.Collections;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions;
using AssemblyResources = GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
	internal sealed class CrystalToPageConverter : IMessageLogger
	{
		#region Fields

		/// <summary>
		/// Cleared at the start of each ConvertReport, so it holds only the current conversion's
		/// messages.
		/// </summary>
		private readonly ArrayList _messages;

		/// <summary>
		/// Valid only inside the using block of ConvertReport; every helper that reads it must run
		/// within that block.
		/// </summary>
		private ReportDocument _currentCrReport;

		private PageReport _targetReport;

		private readonly string _provider;
		private readonly ExpressionInfo _connectionString;
		private readonly string _sqlQuery;

		/// <summary>
		/// Source of group names Group1, Group2 and so on; reset to 1 for each conversion.
		/// </summary>
		private int _groupId;

		#endregion Fields

		/// <summary>
		/// Initializes a new instance of <see cref="CrystalToPageConverter"/> class.
		/// </summary>
		public CrystalToPageConverter(string provider, string connectionString, string sqlQuery)
		{
			_messages = new ArrayList();
			_provider = provider;
			_connectionString = ExpressionInfo.FromString(connectionString);
			_sqlQuery = sqlQuery;
		}

		/// <summary>
		/// The data source is converted before the report items, while the Crystal document is
		/// still open. IOException and CrystalImportException, including the abort raised from
		/// Progress, pass through unchanged. Any other exception is wrapped with a "Report
		/// Conversion Failed" message.
		/// </summary>
		public PageReport ConvertReport(FileInfo reportFile, bool isFpl)
		{
			try
			{
				_messages.Clear();
				_groupId = 1;
				_targetReport = new PageReport();
				_targetReport.Report.Name = Path.GetFileNameWithoutExtension(reportFile.Name);
				using (_currentCrReport = new ReportDocument())
				{
					_currentCrReport.Load(reportFile.FullName);
					ConvertDataSource();

					ConvertReportItems(isFpl);
				}

				// Messages are only traced here and are not returned to the caller.
				foreach (ImportMessage msg in _messages)
				{
					System.Diagnostics.Trace.WriteLine(msg.Message);
				}
				return _targetReport;
			}
			catch (IOException)
			{
				throw;
			}
			catch (CrystalImportException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new CrystalImportException("Report Conversion Failed: " + ex.Message, ex);
			}
		}

		private void ConvertReportItems(bool isFpl)
		{
			// Page content width is read in twips and stored in points. The banded list takes that
			// same width.
			_targetReport.Report.Width = Extensibility.Definition.Components.Length.FromTwips((float)_currentCrReport.PrintOptions.PageContentWidth, Extensibility.Definition.Components.Length.Unit.Point);

			Imports.Crystal.CustomControls.BandedList bandedList = new Imports.Crystal.CustomControls.BandedList("ParentBandedList");

			bandedList.DataSetName = DATASET_NAME;
			bandedList.Width = _targetReport.Report.Width;

			CopySections(bandedList, isFpl);

			// The body height is set from the list only after CopySections has filled its bands.
			_targetReport.Report.Body.Height = bandedList.Height;
			if (isFpl)
			{
				// In isFpl mode the page is sized exactly to the list. Page header and footer
				// areas were skipped in CopySections.
				_targetReport.Report.PageWidth = bandedList.Width;
				_targetReport.Report.PageHeight = bandedList.Height;

				var fpl = new FixedPage();
				fpl.Pages.Add(new Page());
			    _targetReport.Report.Body.ReportItems.Add(fpl);
				fpl.Pages[0].ReportItems.Add(bandedList.CustomReportItem);
			}
			else
			{
                _targetReport.Report.Body.ReportItems.Add(bandedList.CustomReportItem);
			}
		}

		public event Func<int, bool> Progress;

		private void CopySections(Imports.Crystal.CustomControls.BandedList bandedList, bool isFpl)
		{
			int groupCount = 0;
			Areas areas = _currentCrReport.ReportDefinition.Areas;
			int areasCount = areas.Count;
			int currentAreaIndex = 0;
			// Fires once before the loop and once after each area, so with 4 areas it reports 0,
			// 25, 50, 75 and 100. A false return from the handler aborts the import.
			Action onProgress = () =>
				{
					if (Progress != null)
						if (!Progress(currentAreaIndex++ * 100 / areasCount))
							throw new CrystalImportException("Import aborted");
				};
			onProgress();
			foreach (Area area in areas)
			{
				switch (area.Kind)
				{
					// Page header and footer bands are built with false instead of isFpl and
					// converted to the report-level page header and footer.
					case AreaSectionKind.PageHeader:
						if (!isFpl)
						{
							var pageHeaderBuilder = new CustomControls.HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
							pageHeaderBuilder.BuildBand(area, false);
							_targetReport.Report.PageHeader = pageHeaderBuilder.ConvertToPageHeaderFooter();
						}
						break;

					case AreaSectionKind.ReportHeader:
						var reportHeaderBuilder = new CustomControls.HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
						reportHeaderBuilder.BuildBand(area, isFpl);
						bandedList.Header = reportHeaderBuilder.Band;
						break;

					// groupCount is the nesting depth. Each header adds a group and fills the
					// header at the current depth before incrementing it.
					case AreaSectionKind.GroupHeader:
						CreateAndAddGroup(bandedList);
						var groupHeaderBuilder = new CustomControls.HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
						groupHeaderBuilder.BuildBand(area, isFpl);
						bandedList.Groups[groupCount].Header = groupHeaderBuilder.Band;
						groupCount++;
						break;

					case AreaSectionKind.Detail:
						var detailBuilder = new CustomControls.DetailBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
						detailBuilder.BuildBand(area, isFpl);
						bandedList.Detail = detailBuilder.Band;
						break;

					case AreaSectionKind.GroupFooter:
						// Decrementing first makes footers close the innermost open group. For
						// headers GH1, GH2 followed by GF2, GF1, the depth goes 2 to 1 for
						// Groups[1], then 1 to 0 for Groups[0].
						groupCount--;
						if (groupCount < 0)
						{
							LogImportMessage(MessageSeverity.Error, AssemblyResources.Resources.GroupMismatch());
						}
						var groupFooterBuilder = new CustomControls.HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
						groupFooterBuilder.BuildBand(area, isFpl);
						bandedList.Groups[groupCount].Footer = groupFooterBuilder.Band;
						break;

					case AreaSectionKind.ReportFooter:
						var reportFooterBuilder = new CustomControls.HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
						reportFooterBuilder.BuildBand(area, isFpl);
						bandedList.Footer = reportFooterBuilder.Band;
						break;

					case AreaSectionKind.PageFooter:
						if (!isFpl)
						{
							var pageFootereBuilder = new CustomControls.HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
							pageFootereBuilder.BuildBand(area, false);
							_targetReport.Report.PageFooter = pageFootereBuilder.ConvertToPageHeaderFooter();
						}
						break;

					default:
						LogImportMessage(MessageSeverity.Warning, AssemblyResources.Resources.AreaSectionKindNotSupported(area.Kind.ToString()));
						break;
				}
				onProgress();
			}
			// A depth other than zero after all areas means headers and footers did not pair up,
			// and this is logged as an error.
			if (groupCount != 0)
			{
				LogImportMessage(MessageSeverity.Error, AssemblyResources.Resources.GroupMismatch());
			}
		}

		/// <summary>
		/// The index used for GroupNameFields is the group count before Add, so the Nth group
		/// header reads the Nth group name field.
		/// </summary>
		private void CreateAndAddGroup(Imports.Crystal.CustomControls.BandedList bandedList)
		{
			Imports.Crystal.CustomControls.Group group = new Imports.Crystal.CustomControls.Group("Group" + _groupId);
			_groupId++;
			string groupingField = _currentCrReport.DataDefinition.GroupNameFields[bandedList.Groups.Count].Group.ConditionField.FormulaName;
			bool sortFieldFound = false;

			group.GroupExpression = Helper.ConvertToExpression(groupingField, this);

			// Only BaseGroupSortField entries on the grouping formula count. Ascending and
			// descending become sort expressions on the group expression, other directions are
			// logged as warnings, and finding no match logs a warning.
			foreach (SortField sortField in _currentCrReport.DataDefinition.SortFields)
			{
				if (sortField.Field.FormulaName == groupingField && sortField.SortType == SortFieldType.BaseGroupSortField)
				{
					sortFieldFound = true;
					switch (sortField.SortDirection)
					{
						case SortDirection.AscendingOrder:							
							group.Sorting.Add(new SortBy(group.GroupExpression, SortByDirection.Asc));							
							break;
						case SortDirection.DescendingOrder:							
							group.Sorting.Add(new SortBy(group.GroupExpression, SortByDirection.Desc));							
							break;
						default:
							LogImportMessage(MessageSeverity.Warning, AssemblyResources.Resources.SortOrderNotImported(sortField.SortDirection.ToString(), groupingField));
							break;
					}
				}
			}
			if (!sortFieldFound)
			{
				LogImportMessage(MessageSeverity.Warning, AssemblyResources.Resources.SortOrderNotFound(groupingField));
			}
			// Grouping on anything other than a database field is imported but logged as a
			// warning.
			if (!(_currentCrReport.DataDefinition.GroupNameFields[bandedList.Groups.Count].Group.ConditionField.Kind == FieldKind.DatabaseField))
			{
				LogImportMessage(MessageSeverity.Warning, AssemblyResources.Resources.GroupNameFieldWarning(groupingField));
			}

			bandedList.Groups.Add(group);
		}

		private const string DATASET_NAME = "DataSet1";
		private const string DATASOURCE_NAME = "DataSource1";

		/// <summary>
		/// The provider, connection string and SQL query all come from the constructor, not from
		/// the Crystal file. The file supplies only the field list and the parameters.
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
			// Fields are taken from the first table only. Each field name is the formula name with
			// invalid characters removed and leading and trailing underscores trimmed, and it maps
			// to the field's plain Name.
			if (_currentCrReport.Database.Tables.Count > 0)
			{

				foreach (FieldDefinition fieldDef in _currentCrReport.Database.Tables[0].Fields)
				{
					dataSet.Fields.Add(new Field(Helper.RemoveInvalidNameCharacters(fieldDef.FormulaName).Trim('_'), fieldDef.Name));
				}
			}

			// Each Crystal parameter becomes a nullable report parameter carrying its prompt text;
			// no type or default value is copied.
			foreach (ParameterFieldDefinition paramDef in _currentCrReport.DataDefinition.ParameterFields)
			{
				string paramName = Helper.RemoveInvalidNameCharacters(paramDef.ParameterFieldName);

				ReportParameter reportParameter = new ReportParameter();
				reportParameter.Name = paramName;
				reportParameter.Nullable = true;
				reportParameter.Prompt = paramDef.PromptText;
				_targetReport.Report.ReportParameters.Add(reportParameter);
			}
			_targetReport.Report.DataSets.Add(dataSet);
		}

		/// <summary>
		/// Part of IMessageLogger; the band builders and Helper.ConvertToExpression report through
		/// it.
		/// </summary>
		public void LogImportMessage(MessageSeverity severity, string messageText)
		{
			_messages.Add(new ImportMessage(severity, messageText));
		}
	}
}
