/*
 * Converts a Crystal Report file into an in-memory PageReport that holds one data source, one
 * dataset and a single banded list built from the Crystal areas. ConvertReport resets the per-run
 * state, loads the Crystal document, then calls ConvertDataSource followed by ConvertReportItems.
 * ConvertReportItems sizes the list and hands it to CopySections, which walks the areas in order,
 * passes each to a band builder and raises Progress after each area. The builders and
 * CreateAndAddGroup report problems back through LogImportMessage, and the collected messages are
 * written to trace output once conversion succeeds. All of this state lives in fields, so one
 * instance carries out one conversion at a time.
 */
using System;
using System.IO;
using System.Collections;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using Field = GrapeCity.QuaveRen.PageReportModel.Field;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using GrapeCity.QuaveRen.Imports.Crystal.CustomControls;
using GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
    #region CrystalToPageConverter class

    internal sealed class CrystalToPageConverter : IMessageLogger
    {
        /// <summary>
        /// Collected ImportMessage entries; it is cleared at the start of every ConvertReport, so
        /// it only ever holds the messages of the latest conversion.
        /// </summary>
        private readonly ArrayList _messages;
        /// <summary>
        /// Assigned by the using statement in ConvertReport and disposed when that block ends, so
        /// it can only be read by methods called inside that block.
        /// </summary>
        private ReportDocument _currentCrReport;
        private PageReport _targetReport;
        private readonly string _provider;
        private readonly ExpressionInfo _connectionString;
        private readonly string _sqlQuery;
        /// <summary>
        /// Suffix for generated group names such as Group1 and Group2; reset to 1 for each
        /// conversion, so numbering restarts for every report.
        /// </summary>
        private int _groupId;
        /// <summary>
        /// The banded list binds to the dataset by this name, and the dataset query names the data
        /// source by DATASOURCE_NAME, so each constant must match on both sides of its link.
        /// </summary>
        private const string DATASET_NAME = "DataSet1";
        private const string DATASOURCE_NAME = "DataSource1";                

        public CrystalToPageConverter(string provider, string connectionString, string sqlQuery)
        {
            _messages = new ArrayList();
            _provider = provider;
            // The connection string is wrapped as an expression once, here; the SQL query stays a
            // plain string and is wrapped in ConvertDataSource.
            _connectionString = ExpressionInfo.FromString(connectionString);
            _sqlQuery = sqlQuery;
        }

        /// <summary>
        /// Converts a Crystal Report file into a page report
        /// </summary>
        /// <param name="reportFile">File path to the Crystal Report.</param>
        /// <param name="isFpl">True if the report lacks paging, false otherwise</param>
        /// <returns>An In-Memory instance of the converted Crystal Report File.</returns>
        public PageReport ConvertReport(FileInfo reportFile, bool isFpl)
        {
            // IOException and CrystalImportException pass through unchanged, while any other
            // exception is wrapped in a CrystalImportException that keeps the original as its
            // inner exception.
            try
            {
                // Reset before anything else, because the same instance may convert several files
                // one after another.
                _messages.Clear();
                _groupId = 1;
                _targetReport = new PageReport();
                _targetReport.Report.Name = Path.GetFileNameWithoutExtension(reportFile.Name);
                // Both conversion steps read the Crystal document, so they have to run inside this
                // using block, before the document is disposed.
                using (_currentCrReport = new ReportDocument())
                {
                    _currentCrReport.Load(reportFile.FullName);
                    ConvertDataSource();
                    ConvertReportItems(isFpl);
                }

                // Messages are traced only on success; if conversion throws, nothing collected
                // here is written out.
                foreach (ImportMessage message in _messages)
                {
                    System.Diagnostics.Trace.WriteLine(message.Message);
                }

                return _targetReport;
            }
            catch (System.IO.IOException)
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
            // PageContentWidth is in twips, at 1440 twips per inch, so a value of 11520 gives a
            // report width of 8 inches.
            _targetReport.Report.Width = GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(_currentCrReport.PrintOptions.PageContentWidth, GrapeCity.QuaveRen.PageReportModel.Length.Unit.Inch);
            GrapeCity.QuaveRen.Imports.Crystal.CustomControls.BandedList bandedList = new GrapeCity.QuaveRen.Imports.Crystal.CustomControls.BandedList("ParentBandedList");
            bandedList.DataSetName = DATASET_NAME;
            bandedList.Width = _targetReport.Report.Width;
            CopySections(bandedList, isFpl);
            // The height is read only after CopySections has filled every band, so the body
            // matches the finished list.
            _targetReport.Report.Body.Height = bandedList.Height;
            // In fixed-page mode, the page size is set to the list size and the list is placed on
            // a single page. CopySections has already skipped the page header and footer in this
            // mode.
            if (isFpl)
            {
                _targetReport.Report.PageWidth = bandedList.Width;
                _targetReport.Report.PageHeight = bandedList.Height;
                GrapeCity.QuaveRen.PageReportModel.FixedPage fixedPage = new GrapeCity.QuaveRen.PageReportModel.FixedPage();
                fixedPage.Pages.Add(new GrapeCity.QuaveRen.PageReportModel.Page());
                _targetReport.Report.Body.ReportItems.Add(fixedPage);
                fixedPage.Pages[0].ReportItems.Add(bandedList.CustomReportItem);
            }
            else
            {
                _targetReport.Report.Body.ReportItems.Add(bandedList.CustomReportItem);
            }
        }

        /// <summary>
        /// Handlers receive a percentage; returning false makes CopySections throw
        /// CrystalImportException("Import aborted").
        /// </summary>
        public event Func<int, bool> Progress;

        private void CopySections(GrapeCity.QuaveRen.Imports.Crystal.CustomControls.BandedList bandedList, bool isFpl)
        {
            int groupIndex = 0;
            var areas = _currentCrReport.ReportDefinition.Areas;
            var areasCount = areas.Count;
            var currentAreaIndex = 0;
            // The percentage is taken before the counter is incremented and uses integer division.
            // With 7 areas, the calls yield 0, 14, 28, 42, 57, 71, 85 and 100.
            System.Action reportProgress = () => {
                if (Progress != null)
                {
                    if (!Progress(currentAreaIndex++ * 100 / areasCount))
                        throw new CrystalImportException("Import aborted");
                }
            };
            //Test if we can abort here
            reportProgress();

            foreach (Area a in areas)
            {
                switch (a.Kind)
                {
                    case AreaSectionKind.PageHeader:
                        // Page headers exist only in paged output; the band is always built with
                        // isFpl false and then turned into the report's page header.
                        if (!isFpl)
                        {
                            var pageHeaderBuilder = new GrapeCity.QuaveRen.Imports.Crystal.CustomControls.HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
                            pageHeaderBuilder.BuildBand(a, false);
                            _targetReport.Report.PageHeader = pageHeaderBuilder.ConvertToPageHeaderFooter();
                        }
                        break;
                    case AreaSectionKind.ReportHeader:
                        var reportHeaderBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
                        reportHeaderBuilder.BuildBand(a, isFpl);
                        bandedList.Header = reportHeaderBuilder.Band;
                        break;
                    case AreaSectionKind.GroupHeader:
                        // The group is created before the header is assigned, so that
                        // Groups[groupIndex] exists. groupIndex counts how many groups are open:
                        // each header adds one and each footer removes one.
                        CreateAndAddGroup(bandedList);
                        var groupHeaderBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
                        groupHeaderBuilder.BuildBand(a, isFpl);
                        bandedList.Groups[groupIndex].Header = groupHeaderBuilder.Band;
                        groupIndex++;
                        break;
                    case AreaSectionKind.Detail:
                        var detailBuilder = new DetailBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
                        detailBuilder.BuildBand(a, isFpl);
                        bandedList.Detail = detailBuilder.Band;
                        break;
                    case AreaSectionKind.GroupFooter:
                        // Decrementing first pairs each footer with the innermost open header. For
                        // GH1, GH2, Detail, GF2, GF1, the headers fill Groups[0] and Groups[1],
                        // then GF2 lands on Groups[1] and GF1 on Groups[0].
                        groupIndex--;
                        // A negative count means a footer arrived with no open header, so a group
                        // mismatch error is logged.
                        if (groupIndex < 0)
                            LogImportMessage(MessageSeverity.Error, CrystalReportsImportResources.groupMismatch);
                        var groupFooterBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
                        groupFooterBuilder.BuildBand(a, isFpl);
                        bandedList.Groups[groupIndex].Footer = groupFooterBuilder.Band;
                        break;
                    case AreaSectionKind.ReportFooter:
                        var reportFooterBuilder = new HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
                        reportFooterBuilder.BuildBand(a, isFpl);
                        bandedList.Footer = reportFooterBuilder.Band;
                        break;
                    case AreaSectionKind.PageFooter:
                        if (!isFpl)
                        {
                            var pageFooterBuilder = new GrapeCity.QuaveRen.Imports.Crystal.CustomControls.HeaderFooterBandBuilder(this, _currentCrReport.DataDefinition.FormulaFields);
                            pageFooterBuilder.BuildBand(a, false);
                            _targetReport.Report.PageFooter = pageFooterBuilder.ConvertToPageHeaderFooter();
                        }
                        break;
                    default:
                        // Unsupported area kinds are only logged, and progress is still reported
                        // for them below.
                        LogImportMessage(MessageSeverity.Warning,
                        string.Format(CrystalReportsImportResources.areaSectionKindNotSupported,
                        a.Kind.ToString()));
                        break;
                }
                reportProgress();
            }
            // A nonzero count after all areas means headers and footers did not pair up.
            if (groupIndex != 0)
                LogImportMessage(MessageSeverity.Error, CrystalReportsImportResources.groupMismatch);
        }

        private void CreateAndAddGroup(GrapeCity.QuaveRen.Imports.Crystal.CustomControls.BandedList bandedList)
        {
            // Groups.Count serves as the index into GroupNameFields, so the n-th group created
            // takes the n-th Crystal group name field. The group is added only at the end, so both
            // lookups below use the same index.
            GrapeCity.QuaveRen.Imports.Crystal.CustomControls.Group group = new GrapeCity.QuaveRen.Imports.Crystal.CustomControls.Group("Group" + _groupId.ToString());
            _groupId++;
            string conditionField = _currentCrReport.DataDefinition.GroupNameFields[bandedList.Groups.Count].Group.ConditionField.FormulaName;
            bool foundSort = false;
            // The Crystal condition formula name is converted to a field or parameter expression
            // by Helper.ConvertToExpression.
            group.GroupExpression = Helper.ConvertToExpression(conditionField, this);
            
            // Attempt to locate and copy the conditions from the sort fields
            foreach (SortField sortField in _currentCrReport.DataDefinition.SortFields)
            {
                // Only group-type sort fields on the same formula count. Each match adds a sort
                // rule, and a direction other than ascending or descending is logged instead of
                // added.
                if (sortField.Field.FormulaName == conditionField && sortField.SortType == SortFieldType.GroupSortField)
                {
                    foundSort = true;
                    switch (sortField.SortDirection)
                    {
                        case SortDirection.AscendingOrder:
                            group.Sorting.Add(new SortBy(group.GroupExpression, SortByDirection.Ascending));
                            break;
                        case SortDirection.DescendingOrder:
                            group.Sorting.Add(new SortBy(group.GroupExpression, SortByDirection.Descending));
                            break;
                        default:
                            LogImportMessage(MessageSeverity.Warning,
                            string.Format(CrystalReportsImportResources.sortOrderNotImported,
                            sortField.SortDirection.ToString(), conditionField));
                            break;
                    }
                }
            }
            // If no matching sort field exists, the group is left unsorted and a warning is
            // logged.
            if (!foundSort)
            {
                LogImportMessage(MessageSeverity.Warning,
                string.Format(CrystalReportsImportResources.sortOrderNotFound, conditionField));
            }

            // Grouping on anything other than a database field is kept but flagged with a warning.
            if (_currentCrReport.DataDefinition.GroupNameFields[bandedList.Groups.Count].Group.ConditionField.Kind !=
                FieldKind.DatabaseField)
            {
                LogImportMessage(MessageSeverity.Warning,
                string.Format(CrystalReportsImportResources.groupNameFieldWarning, conditionField));
            }

            bandedList.Groups.Add(group);
        }

        private void ConvertDataSource()
        {
            GrapeCity.QuaveRen.PageReportModel.DataSource dataSource = new GrapeCity.QuaveRen.PageReportModel.DataSource();
            dataSource.Name = DATASOURCE_NAME;
            // The provider and connection string come straight from the constructor and are not
            // read from the Crystal file.
            dataSource.ConnectionProperties.DataProvider = _provider;
            dataSource.ConnectionProperties.ConnectString = _connectionString;
            _targetReport.Report.DataSources.Add(dataSource);

            GrapeCity.QuaveRen.PageReportModel.DataSet dataset = new GrapeCity.QuaveRen.PageReportModel.DataSet();
            dataset.Name = DATASET_NAME;
            dataset.Query.DataSourceName = DATASOURCE_NAME;
            dataset.Query.CommandText = ExpressionInfo.FromString(_sqlQuery);
            // Fields come only from the first table. Each field's name is used as both the field
            // name and its data field, and a report with no tables yields a dataset without
            // fields.
            if (_currentCrReport.Database.Tables.Count > 0)
            {
                // The first table is used as the main table
                foreach (FieldDefinition field in _currentCrReport.Database.Tables[0].Fields)
                {      	        
                    dataset.Fields.Add(new Field(field.Name, field.Name, null));
                }
            }    

            foreach (ParameterFieldDefinition param in _currentCrReport.DataDefinition.ParameterFields)
            {
                //<summary>
                //Parameter Name shouldn't have the space or any other special operator
                //in it. Replace any special operator.
                // </summary>
                string parameterName = Helper.RemoveInvalidNameCharacters(param.ParameterFieldName);

                var parameter = new GrapeCity.QuaveRen.PageReportModel.ReportParameter();
                parameter.Name = parameterName;
                parameter.Nullable = true; // Crystal parameters are always nullable in the REPORT SCHEMA
                parameter.Prompt = param.PromptText;
                _targetReport.Report.ReportParameters.Add(parameter);
            }

            _targetReport.Report.DataSets.Add(dataset);
        }

        /// <summary>
        /// Used to add messages to the conversion message stack.
        /// </summary>
        /// <param name="severity">Severity of message to be logged.</param>
        /// <param name="messageText">Text of the given message.</param>
        public void LogImportMessage(MessageSeverity severity, string messageText)
        {
            // This is the IMessageLogger sink that band builders and Helper calls receive as this,
            // so all conversion messages end up in the same list.
            _messages.Add(new ImportMessage(severity, messageText));
        }
    }
    #endregion
}
