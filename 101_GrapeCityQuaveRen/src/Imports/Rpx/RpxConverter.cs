/*
 * Converts a section-based report layout, loaded from an RPX file or passed in as an object, into
 * a PageReport of either RDL or Page type. Each public overload routes into one private pipeline
 * that fills the target report step by step: parameters, calculated fields, page size and margins,
 * script, main data source, then controls and charts. Converted controls are gathered in a map
 * keyed by source control. Later steps read that map to set z-order and to place items either into
 * a banded list or directly onto a single fixed page. The instance fields hold the state of the
 * conversion in progress, so the steps must run in the order the pipeline calls them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Imports.Rpx.Utils;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Serializer.Internal;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using BandedList = GrapeCity.QuaveRen.Serializer.Internal.BandedList;
using ChartConverter = GrapeCity.QuaveRen.Imports.Rpx.Utils.ChartConverter;
using ControlConverter = GrapeCity.QuaveRen.Imports.Rpx.Utils.ControlConverter;
using DataSourceConverter = GrapeCity.QuaveRen.Imports.Rpx.Utils.DataSourceConverter;

namespace GrapeCity.QuaveRen.Imports.Rpx
{
	/// <summary>
	/// QuaveRen Rpx files Converter
	/// </summary>
    public sealed class RpxConverter
    {
        /// <summary>
        /// Source and target of the conversion in progress. Every public call overwrites both
        /// before the shared pipeline runs.
        /// </summary>
        private SectionReport _currentArReport;
        private PageReport _targetReport;
        /// <summary>
        /// Maps each source control to the report item made for it. It is recreated at the start of
        /// each conversion and grown by control and chart conversion. Z-order, placement and
        /// cross-section sizing all read it afterwards.
        /// </summary>
        private Dictionary<ARControl, ReportItem> _convertedControls;
        /// <summary>
        /// Overflow placeholders for the extra columns of a multi-column Page banded list.
        /// CreateBandedList creates them, and only SerializeBandedList sets their height and adds
        /// them to the page. The list is cleared at the start of each conversion.
        /// </summary>
        private readonly List<OverflowPlaceHolder> _ophs = new List<OverflowPlaceHolder>();

        /// <summary>
        /// Converts the specified RPX file to RDL format.
        /// </summary>
        /// <param name="rptFile">The RPX report.</param>
        /// <param name="useNewChart">Indicates whether use new chart instead of classic chart.</param>
        /// <returns>Converted RDL report</returns>
        public PageReport ConvertToRdl(FileInfo rptFile, bool useNewChart) => ConvertReport(rptFile, ReportType.Rdl, true, useNewChart);

		/// <summary>
		/// Converts the specified RPX file to RDL format.
		/// </summary>
		/// <param name="rptFile">The RPX report.</param>
		/// <returns>Converted RDL report</returns>
		/// <remarks>Chart object will be converted to classic chart.</remarks>
		public PageReport ConvertToRdl(FileInfo rptFile) => ConvertReport(rptFile, ReportType.Rdl, true, false);

        /// <summary>
        /// Converts the specified RPX object to RDL format.
        /// </summary>
        /// <param name="report">The RPX report.</param>
        /// <param name="useNewChart">Indicates whether use new chart instead of classic chart.</param>
        /// <returns> Converted RDL report.</returns>
        public PageReport ConvertToRdl(SectionReport report, bool useNewChart) => ConvertReport(report, ReportType.Rdl, true, useNewChart);

		/// <summary>
		///  Converts the specified RPX file to Page format.
		/// </summary>
		/// <param name="rptFile">The RPX report.</param>
		/// <param name="bandedListMode">Indicates whether should create banded list.</param>
		/// <param name="useNewChart">Indicates whether use new chart instead of classic chart.</param>
		/// <returns>Converted PageReport report</returns>
		public PageReport ConvertToPage(FileInfo rptFile, bool bandedListMode, bool useNewChart) => ConvertReport(rptFile, ReportType.Page, bandedListMode, useNewChart);

		/// <summary>
		/// Converts the specified RPX file to Page format.
		/// </summary>
		/// <param name="rptFile">The RPX report.</param>
		/// <param name="bandedListMode">Indicates whether should create banded list.</param>
		/// <returns>Converted PageReport report</returns>
		/// <remarks>Chart object will be converted to classic chart.</remarks>
		public PageReport ConvertToPage(FileInfo rptFile, bool bandedListMode) => ConvertReport(rptFile, ReportType.Page, bandedListMode, false);

        /// <summary>
        /// Converts the specified RPX object to Page format.
        /// </summary>
        /// <param name="report">The RPX report.</param>
        /// <param name="bandedListMode">Indicates whether should create banded list.</param>
        /// <param name="useNewChart">Indicates whether use new chart instead of classic chart.</param>
        /// <returns> Converted PageReport report.</returns>
        public PageReport ConvertToPage(SectionReport report, bool bandedListMode, bool useNewChart) => ConvertReport(report, ReportType.Page, bandedListMode, useNewChart);

        /// <summary>
        /// File entry point: loads the layout, creates an empty target named after the file, then
        /// runs the shared pipeline. Load failures already surface as RpxImportException from
        /// LoadRpxReport, before any target exists.
        /// </summary>
        private PageReport ConvertReport(FileInfo rptFile, ReportType reportType, bool isBandedListMode, bool useNewChart)
        {
            Trace.TraceInformation(Strings.StartReportConversion, rptFile.Name, reportType);
            _currentArReport = LoadRpxReport(rptFile);
            _targetReport = CreateReport(rptFile.FullName, reportType);
            ConvertReport(reportType, isBandedListMode, useNewChart);
            Trace.TraceInformation(Strings.ReportConversionSuccess, rptFile.Name);
            return _targetReport;
        }

        /// <summary>
        /// Object entry point: skips loading and tracing. The target is named from the report's
        /// Name, which goes through Path.GetFileNameWithoutExtension, so a name such as "Sales.rpx"
        /// becomes "Sales".
        /// </summary>
        private PageReport ConvertReport(SectionReport report, ReportType reportType, bool isBandedListMode, bool useNewChart)
        {
            _currentArReport = report;
            _targetReport = CreateReport(report.Name, reportType);
            ConvertReport(reportType, isBandedListMode, useNewChart);
            return _targetReport;
        }

        /// <summary>
        /// Runs every conversion step against the fields set by the caller. The order matters: the
        /// main data set name must exist before the banded list refers to it, and both controls and
        /// charts must be in the map before z-levels are set. Items are placed only after all
        /// conversion is done. Any exception is rethrown as RpxImportException.
        /// </summary>
        private void ConvertReport(ReportType reportType, bool isBandedListMode, bool useNewChart)
        {
            try
			{
                // Fresh state per run, so a reused converter does not carry controls or column
                // placeholders over from a previous report.
                _convertedControls = new Dictionary<ARControl, ReportItem>();
                _ophs.Clear();
                BandedList bandedList = null;
                ConvertDeclaredReportParameters();
                ConvertCalculatedFields();
                ConvertReportMarginsAndPaperOrientation();
                CopyScript();
                // Returns an empty string when no data set was produced; the banded list then
                // refers to that empty name.
                var dataSetName = ConvertMainDataSource(isBandedListMode);
                if (isBandedListMode)
                    bandedList = CreateBandedList(dataSetName, reportType);
                // bandedList is only dereferenced in banded mode, where it was just created;
                // otherwise the page width bounds the controls. The two flags mark RDL output and,
                // for non-banded Page output only, conversion of cross-section controls.
                ConvertReportItems(isBandedListMode ? bandedList.Width : _targetReport.Report.PageWidth, reportType == ReportType.Rdl,
                    reportType == ReportType.Page && !isBandedListMode);
                ConvertCharts(isBandedListMode ? bandedList.Width : _targetReport.Report.PageWidth, reportType, useNewChart);
                // Runs after both control and chart conversion so it sees the complete map.
                ConvertZLevel();
                // Banded mode places items into bands and then serializes the list. Otherwise
                // items go straight onto the fixed page, cross-section sizes are recomputed from
                // section heights, and any watermark becomes the page background. Only this
                // non-banded branch handles watermarks.
                if (isBandedListMode)
                {
                    InsertConvertedControlsToBandedList(bandedList, reportType);
                    SerializeBandedList(bandedList, reportType);
                }
                else
                {
                    InsertConvertedControlsToPage();
                    UpdateCrossSectionControls();
                    Watermark2Background(_currentArReport, _targetReport);
                }
            }
            catch (SerializerException e)
            {
                // Serializer errors, such as the width and margin checks in CreateBandedList, keep
                // their own message appended after the report name.
                var message = string.Format(Strings.ReportConversionFail, _currentArReport.Name);
                message += ", " + e.Message;
                Trace.TraceInformation(message);
                throw new RpxImportException(message);
            }
            catch (Exception)
            {
                // Any other exception is reported with only the generic failure message for the
                // report name.
                var message = string.Format(Strings.ReportConversionFail, _currentArReport.Name);
                Trace.TraceInformation(message);
                throw new RpxImportException(message);
            }
        }

        /// <summary>
        /// Creates an empty PageReport of the requested type. A Page report gets the locale default
        /// page size, with Width equal to PageWidth, and a body holding one FixedPage with a single
        /// Page that later steps fill. It then falls through to the RDL case, so both types are
        /// named after the name without its extension.
        /// </summary>
        private PageReport CreateReport(string name, ReportType reportType)
        {
            var report = new PageReport();
            switch (reportType)
            {
                case ReportType.Page:
                    SizeF defaultPageSize = PageSize.GetLocaleDefaultPageSize(true);
                    // Sizes are written with the invariant culture so the decimal separator is a
                    // dot; for example 8.5 becomes "8.5in" whatever the current culture is.
                    report.Report.PageHeight = (Length)(defaultPageSize.Height.ToString(System.Globalization.CultureInfo.InvariantCulture) + "in");
                    report.Report.PageWidth = report.Report.Width = (Length)(defaultPageSize.Width.ToString(System.Globalization.CultureInfo.InvariantCulture) + "in");
                    var fixedPage = new FixedPage();
                    report.Report.Body = new Body { ReportItems = { fixedPage } };
                    fixedPage.Pages.Add(new Page());
                    goto case ReportType.Rdl;
                case ReportType.Rdl:
                    report.Report.Name = System.IO.Path.GetFileNameWithoutExtension(name);
                    break;
            }
            return report;
        }

        /// <summary>
        /// Names given to the main data source and data set created by ConvertMainDataSource.
        /// </summary>
        internal const string DatasourceName = "DataSource1";
        internal const string DatasetName = "DataSet1";

        /// <summary>
        /// Reads the layout as UTF-8 XML into a new SectionReport. Any failure while opening or
        /// parsing is logged and rethrown as RpxImportException naming the full path. The stream
        /// and reader are disposed either way.
        /// </summary>
        private SectionReport LoadRpxReport(FileInfo rptFile)
        {
            var report = new SectionReport();
            FileStream fs = null;
            XmlReader reader = null;
            try
            {
                fs = rptFile.OpenRead();
                reader = new XmlTextReader(new StreamReader(fs, System.Text.Encoding.UTF8));
                report.LoadLayout(reader);
            }
            catch (Exception)
            {
                string message = string.Format(Strings.UnableToLoadReport, rptFile.FullName);
                Trace.TraceInformation(message);
                Trace.TraceInformation(Strings.ReportConversionFail, rptFile.Name);
                throw new RpxImportException(message);
            }
            finally
            {
                fs?.Dispose();
                reader?.Dispose();
            }
            return report;
        }

        /// <summary>
        /// Copies each declared parameter in converted form. When two converted parameters share a
        /// name, compared case-sensitively, the first is kept and later ones are skipped.
        /// </summary>
        private void ConvertDeclaredReportParameters()
        {
            foreach (GrapeCity.QuaveRen.SectionReportModel.Parameter param in _currentArReport.Parameters)
            {
                var convertedParam = QueryParameterProcessor.ConvertReportParameter(param);
                if (_targetReport.Report.ReportParameters.Any(p => p.Name.Equals(convertedParam.Name)))
                    continue;
                _targetReport.Report.ReportParameters.Add(convertedParam);
            }
        }

        /// <summary>
        /// Inlines calculated fields into control data fields. For each control, the first
        /// calculated field whose name occurs anywhere in DataField is substituted, and the loop
        /// over fields then stops. A control that references two calculated fields therefore gets
        /// only the first replaced. Example: a String field Full with formula "=First + Last" turns
        /// DataField "Full" into "First &amp; Last".
        /// </summary>
        private void ConvertCalculatedFields()
        {
            foreach (GrapeCity.QuaveRen.SectionReportModel.Section section in _currentArReport.Sections)
                foreach (ARControl control in section.Controls)
                    foreach (GrapeCity.QuaveRen.Data.Field _calculatedField in _currentArReport.CalculatedFields)
                        if (control.DataField != null && control.DataField.Contains(_calculatedField.Name))
                        {
                            // A leading '=' is removed so the formula can be spliced into the
                            // control's expression. For String fields, '+' becomes '&', the string
                            // concatenation operator of the expression language. The field name in
                            // DataField is then replaced by the formula.
                            var fieldValue = _calculatedField.Formula.StartsWith("=") ? _calculatedField.Formula.Substring(1) : _calculatedField.Formula;
                            if (_calculatedField.FieldType == GrapeCity.QuaveRen.Data.FieldTypeEnum.String)
                                fieldValue = fieldValue.Replace('+', '&');
                            control.DataField = control.DataField.Replace(_calculatedField.Name, fieldValue);
                            break;
                        }
        }

		/// <summary>
		/// Copies paper size, margins and orientation; without page settings the target keeps the
		/// size CreateReport gave it. Portrait and Default use the paper size as is. Landscape
		/// swaps the width and height of an explicit paper, so 8.5 by 11 becomes 11 by 8.5. For a
		/// default paper size, Landscape asks for the locale default with false instead of true.
		/// </summary>
		private void ConvertReportMarginsAndPaperOrientation()
		{
			if (_currentArReport.PageSettings == null)
				return;
			switch (_currentArReport.PageSettings.Orientation)
			{
				case GrapeCity.QuaveRen.Document.Section.PageOrientation.Default:
				case GrapeCity.QuaveRen.Document.Section.PageOrientation.Portrait:
					PageSize.SetPageSize(_targetReport.Report, _currentArReport.PageSettings.DefaultPaperSize ? PageSize.GetLocaleDefaultPageSize(true) : new SizeF(_currentArReport.PageSettings.PaperWidth, _currentArReport.PageSettings.PaperHeight));
					break;
				case GrapeCity.QuaveRen.Document.Section.PageOrientation.Landscape:
					PageSize.SetPageSize(_targetReport.Report, _currentArReport.PageSettings.DefaultPaperSize ? PageSize.GetLocaleDefaultPageSize(false) : new SizeF(_currentArReport.PageSettings.PaperHeight, _currentArReport.PageSettings.PaperWidth));
					break;
			}
			// Source margin values are read as inches.
			var value = _currentArReport.PageSettings.Margins.Left;
			_targetReport.Report.LeftMargin = new Length(value, Length.Unit.Inches);
			value = _currentArReport.PageSettings.Margins.Top;
			_targetReport.Report.TopMargin = new Length(value, Length.Unit.Inches);
			value = _currentArReport.PageSettings.Margins.Right;
			_targetReport.Report.RightMargin = new Length(value, Length.Unit.Inches);
			value = _currentArReport.PageSettings.Margins.Bottom;
			_targetReport.Report.BottomMargin = new Length(value, Length.Unit.Inches);
			// Default orientation is recorded as Portrait; any other orientation value leaves
			// PaperOrientation unchanged.
			switch (_currentArReport.PageSettings.Orientation)
			{
				case GrapeCity.QuaveRen.Document.Section.PageOrientation.Default:
					goto case GrapeCity.QuaveRen.Document.Section.PageOrientation.Portrait;
				case GrapeCity.QuaveRen.Document.Section.PageOrientation.Portrait:
					_targetReport.Report.PaperOrientation = PaperOrientation.Portrait;
					break;
				case GrapeCity.QuaveRen.Document.Section.PageOrientation.Landscape:
					_targetReport.Report.PaperOrientation = PaperOrientation.Landscape;
					break;
			}
		}


		/// <summary>
		/// Carries the script over as comments. In the Visual Basic used by report Code, an
		/// apostrophe starts a comment, and one is put before the first line and after every
		/// Environment.NewLine. For example "a", newline, "b" becomes "'a", newline, "'b". Line
		/// breaks other than Environment.NewLine get no apostrophe.
		/// </summary>
		private void CopyScript()
        {
            var script = _currentArReport.Script;
            if (string.IsNullOrEmpty(script)) return;
            script = "'" + script.Replace(Environment.NewLine, Environment.NewLine + "'");
            _targetReport.Report.Code = script;
        }

        /// <summary>
        /// Builds the top-level banded list and sets its width from the first Detail section's
        /// column count and spacing. With no Detail section it uses one column and no spacing.
        /// </summary>
        private BandedList CreateBandedList(string dataSetName, ReportType reportType)
        {
            int columnsCount = 1;
            Length length = Length.Empty;
            var detail = (GrapeCity.QuaveRen.SectionReportModel.Detail) _currentArReport.Sections.Cast<Section>().FirstOrDefault(s => s is GrapeCity.QuaveRen.SectionReportModel.Detail);
            if (detail != null)
            {
                columnsCount = detail.ColumnCount;
                if (detail.ColumnSpacing > 0)
                {
                    length = new Length(detail.ColumnSpacing, Length.Unit.Inches);
                }
            }


            var bandedList = new BandedList {Name = "ParentBandedList", CustomData = new CustomData {DataSetName = dataSetName}};
            if (reportType == ReportType.Rdl)
            {
                // For RDL, columns are expressed on the body. Each column is (report width −
                // spacing × (columns − 1)) / columns; for example a 7.5in print width, 3 columns
                // and 0.25in spacing give (7.5 − 0.5) / 3 ≈ 2.33in.
                _targetReport.Report.Body.Columns = columnsCount;
                _targetReport.Report.Body.ColumnSpacing = length;
                _targetReport.Report.Width = ReportConverter.InchesToLength(_currentArReport.PrintWidth);
                bandedList.Width = columnsCount == 1
                    ? _targetReport.Report.Width
                    : Length.Multiply(_targetReport.Report.Width - Length.Multiply(length, columnsCount - 1), 1.0f/columnsCount);
            }
            else
            {
                // For Page output the list is clamped to the printable width. It keeps the print
                // width if that plus both margins fits the page, and otherwise takes page width
                // minus margins. For example an 8.5in page, 1in margins and a 7in print width give
                // 6.5in.
                _targetReport.Report.Width = _targetReport.Report.PageWidth;
                var dataRegionWidth = ReportConverter.InchesToLength(_currentArReport.PrintWidth);
                var availableWidth = _targetReport.Report.Width;
                var width = dataRegionWidth + _targetReport.Report.LeftMargin + _targetReport.Report.RightMargin <= availableWidth
                    ? dataRegionWidth
                    : availableWidth - (_targetReport.Report.LeftMargin + _targetReport.Report.RightMargin);
                // Several columns are emulated with overflow placeholders named Column2 to
                // ColumnN. They are chained from the list through each placeholder's OverflowName
                // so content flows from column to column. Each sits one column width plus spacing
                // to the right of the previous one: with width 2in, spacing 0.25in and the list at
                // Left 0, Column2 is at 2.25in and Column3 at 4.5in.
                if (columnsCount > 1)
                {
                    bandedList.Width = Length.Multiply(width - Length.Multiply(length, columnsCount - 1), 1.0f/columnsCount);
                    OverflowPlaceHolder previousOph = null;
                    var left = bandedList.Left + bandedList.Width + length;
                    for (var i = 0; i < columnsCount - 1; i++)
                    {
                        var oph = new OverflowPlaceHolder { Name = string.Format("Column{0}", i + 2), Left = left, Width = bandedList.Width };
                        _ophs.Add(oph);
                        if (previousOph != null)
                            previousOph.OverflowName = oph.Name;
                        else
                            bandedList.OverflowName = oph.Name;
                        previousOph = oph;
                        left = oph.Width + oph.Left + length;
                    }
                }
                else
                {
                    // A negative width means the margins leave no room. The error names the
                    // margins when they alone exceed the report width, and names the width
                    // otherwise.
                    if (width >= Length.Zero)
                    {
                        bandedList.Width = width;
                    }
                    else if (_targetReport.Report.LeftMargin + _targetReport.Report.RightMargin > _targetReport.Report.Width)
                    {
                        throw new SerializerException(Strings.IncorrectReportMargins);
                    }
                    else
                    {
                        throw new SerializerException(Strings.IncorrectReportWidth);
                    }
                }

            }
            return bandedList;
        }

        /// <summary>
        /// Turns sections into bands of the list, passing the printable page height (page height
        /// minus top and bottom margins) and whether the first data source uses the XML provider.
        /// The returned map ties each converted section to its band.
        /// </summary>
        private Dictionary<Section, ReportBand> CreateBandsFromSections(BandedList bandedList, ReportType reportType)
        {
            var printHeight = _targetReport.Report.PageHeight - (_targetReport.Report.TopMargin + _targetReport.Report.BottomMargin);
            var dictionary = SectionBandConverter.ConvertSections(bandedList, _currentArReport.Sections, printHeight, reportType,
                _targetReport.Report.DataSources.Count > 0 && _targetReport.Report.DataSources[0].ConnectionProperties.DataProvider.Equals("XML", StringComparison.InvariantCultureIgnoreCase));
            return dictionary;
        }

        /// <summary>
        /// Converts every chart control in all sections, using the same width and XML-provider flag
        /// as elsewhere. Images, data sources and data sets the charts need are added to the
        /// target, and the chart items join the control map.
        /// </summary>
        private void ConvertCharts(Length width, ReportType reportType, bool useNewChart)
        {
            var charts =
                from section in _currentArReport.Sections.Cast<Section>()
                from control in section.Controls.Cast<ARControl>()
                where control is ChartControl
                select control as ChartControl;
            var isXmlDataProvider = _targetReport.Report.DataSources.Count > 0 &&
                _targetReport.Report.DataSources[0].ConnectionProperties.DataProvider.Equals("XML",
                StringComparison.InvariantCultureIgnoreCase);
            var paramsWrapper = new ChartConverter.Config {Type = reportType, Width = width, UseNewChart = useNewChart, IsXmlDatasource = isXmlDataProvider};
            var chartDataSources = ChartConverter.ConvertChartsAndGetDatasources(charts, paramsWrapper);
            foreach (var convertedImage in chartDataSources.ConvertedImages)
                _targetReport.Report.EmbeddedImages.Add(convertedImage);
            foreach (var convertedDataSource in chartDataSources.ConvertedDataSources)
            {
                if (convertedDataSource.DataSource != null)
                    _targetReport.Report.DataSources.Add(convertedDataSource.DataSource);
                if (convertedDataSource.DataSet != null)
                    _targetReport.Report.DataSets.Add(convertedDataSource.DataSet);
            }
            // Union drops identical pairs, but ToDictionary throws if a control is mapped to a
            // different item. That exception surfaces as RpxImportException from the pipeline.
            _convertedControls = _convertedControls.Union(chartDataSources.ConvertedCharts).ToDictionary(k => k.Key, v => v.Value);
        }

        /// <summary>
        /// Converts the report's data source under the fixed names and adds it and its data set to
        /// the target. Fields are pulled from non-chart controls only, with XML-provider handling
        /// when that provider is used. Returns the data set name, or an empty string when no data
        /// set was produced.
        /// </summary>
        private string ConvertMainDataSource(bool bandedListMode)
        {
            var mainDataSet = DataSourceConverter.ConvertDataSource(_currentArReport.DataSource, DatasourceName, DatasetName, bandedListMode);
            if (mainDataSet == null)
                return string.Empty;
            var filteredControls =
                from section in _currentArReport.Sections.Cast<Section>()
                from control in section.Controls.Cast<ARControl>()
                where !(control is ChartControl)
                select control;

            DataSourceConverter.ExtractDataSetFields(mainDataSet.DataSet, filteredControls, mainDataSet.DataSource.ConnectionProperties.DataProvider.Equals("XML", StringComparison.InvariantCultureIgnoreCase));
            _targetReport.Report.DataSources.Add(mainDataSet.DataSource);
            _targetReport.Report.DataSets.Add(mainDataSet.DataSet);
            return mainDataSet.DataSet.Name;
        }

        /// <summary>
        /// Converts all non-chart controls; ConvertCharts handles the charts. Items are sized
        /// against the given width, which is either the banded list width or the page width.
        /// </summary>
        private void ConvertReportItems(Length width, bool isCPL, bool isConvertCrossSection)
        {
            var filteredControls =
                from section in _currentArReport.Sections.Cast<Section>()
                from control in section.Controls.Cast<ARControl>()
                where !(control is ChartControl)
                select control;
            var convertedControls = ControlConverter.ConvertControls(filteredControls, _targetReport, width, isCPL, isConvertCrossSection);

            _convertedControls = _convertedControls.Union(convertedControls).ToDictionary(k => k.Key, v => v.Value);
        }

        private void ConvertZLevel()
        {
            ReportConverter.ConvertZLevel(_currentArReport.Sections.Cast<Section>(), _convertedControls);
        }

        /// <summary>
        /// Adds each converted control to the band made from its section. Sections without a band,
        /// and controls without a converted item, are skipped. For Page output an item is dropped
        /// with a warning when it would end below the printable height, after adding the heights of
        /// all earlier sections, or past the printable width.
        /// </summary>
        private void InsertConvertedControlsToBandedList(BandedList bandedList, ReportType reportType)
        {
            var convertedSections = CreateBandsFromSections(bandedList, reportType);
            foreach(Section section in _currentArReport.Sections)
            {
                if(convertedSections.ContainsKey(section))
                {
                    var band = convertedSections[section];
                    foreach (ARControl control in section.Controls)
                    {
                        ReportItem item;
                        if (_convertedControls.TryGetValue(control, out item))
                        {
                            if (reportType == ReportType.Page)
                            { 
								// The offset is the summed height of the sections before this one;
								// for example sections of 0.5in and 1in before it give 1.5in. The
								// first section gets zero.
								var topOffset = _currentArReport.Sections.Cast<Section>().ToDictionary(s => s, s => new Length(s.Height, Length.Unit.Inches)).TakeWhile(s => s.Key != section)
									.Select(s => s.Value).ToList();
                                var topOffsetValue = topOffset.Count > 0 ? topOffset.Aggregate((x, y) => x + y) : new Length(0, Length.Unit.Inches);
                                if (item.Top + item.Height + topOffsetValue > _targetReport.Report.PageHeight - (_targetReport.Report.TopMargin + _targetReport.Report.BottomMargin) ||
                                    item.Left + item.Width > _targetReport.Report.PageWidth - (_targetReport.Report.LeftMargin + _targetReport.Report.RightMargin))
                                {
                                    Trace.TraceWarning(Strings.PlacedOutsideOfPaperSize, control.Name);
                                    continue;
                                }
                            }
							// Header and footer items are also registered with the first data row
							// grouping, which must exist at this point.
							if (((bandedList.Header != null && band == bandedList.Header) || (bandedList.Footer != null && band == bandedList.Footer))) 
								bandedList.CustomData.DataRowGroupings[0].ReportItems.Add(item);
							band.ReportItems.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places every converted item on the first page of the fixed page. Section-relative tops
        /// become page tops by adding the heights of earlier sections, so a control at Top 0.2in in
        /// a section preceded by a 0.5in header ends at 0.7in. Items that then exceed the printable
        /// area are skipped with a warning, though their Top has already been shifted.
        /// </summary>
        private void InsertConvertedControlsToPage()
        {
            var sectionLengths = _currentArReport.Sections.Cast<Section>().ToDictionary(section => section, section => new Length(section.Height, Length.Unit.Inches));
            var fixedPage = _targetReport.Report.Body.ReportItems.Cast<FixedPage>().FirstOrDefault();
            foreach (var item in _convertedControls)
            {
                var parentSection = item.Key.Parent as Section;
                var topOffset = sectionLengths.TakeWhile(s => s.Key != parentSection).Select(s => s.Value).ToList();
                var topOffsetValue = topOffset.Count > 0 ? topOffset.Aggregate((x, y) => x + y) : new Length(0, Length.Unit.Inches);
                item.Value.Top += topOffsetValue;
                if (item.Value.Top + item.Value.Height > _targetReport.Report.PageHeight - (_targetReport.Report.TopMargin + _targetReport.Report.BottomMargin) ||
                    item.Value.Left + item.Value.Width > _targetReport.Report.PageWidth - (_targetReport.Report.LeftMargin + _targetReport.Report.RightMargin))
                {
                    Trace.TraceWarning(Strings.PlacedOutsideOfPaperSize, item.Value.Name);
                    continue;
                }
                // With no fixed page in the body, the shifted items are not placed anywhere.
                if(fixedPage != null)
                    fixedPage.Pages[0].ReportItems.Add(item.Value);
            }
        }

        /// <summary>
        /// Recomputes cross-section boxes and lines, which span several sections, from section
        /// heights. Height is the span from CrossSectionHeight minus the control's top plus its
        /// bottom. Boxes also take their width from right minus left. It runs after placement, so
        /// it resizes items already on the page.
        /// </summary>
        private void UpdateCrossSectionControls()
        {
            var sectionLengths = _currentArReport.Sections.Cast<Section>().ToDictionary(section => section, section => new Length(section.Height, Length.Unit.Inches));
            foreach (var convertedControl in _convertedControls)
            {
                var crossSectionBox = convertedControl.Key as CrossSectionBox;
                if (crossSectionBox != null)
                {
                    convertedControl.Value.Height = CrossSectionHeight(convertedControl.Key, sectionLengths) - ReportConverter.InchesToLength(crossSectionBox.Top) + ReportConverter.InchesToLength(crossSectionBox.Bottom);
                    convertedControl.Value.Width = ReportConverter.InchesToLength(crossSectionBox.Right - crossSectionBox.Left);
                }
                else
                {
                    var crossSectionLine = convertedControl.Key as CrossSectionLine;
                    if (crossSectionLine != null)
                    {
                        convertedControl.Value.Height = CrossSectionHeight(convertedControl.Key, sectionLengths) - ReportConverter.InchesToLength(crossSectionLine.Top) + ReportConverter.InchesToLength(crossSectionLine.Bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Measures the vertical span of a cross-section control. From its parent section it counts
        /// the sections up to the next Detail, skips twice that many to find the end section, and
        /// sums heights from the parent up to but not including the end. For PageHeader,
        /// GroupHeader, Detail, GroupFooter, PageFooter and a control in GroupHeader, the end is
        /// GroupFooter and the span is GroupHeader plus Detail. It returns Empty with no parent
        /// section, when the parent is a Detail, or when the end runs past the last section.
        /// </summary>
        private Length CrossSectionHeight(ARControl control, Dictionary<Section, Length> sectionLengths)
        {
            var section = control.Parent as Section;
            if (section == null)
            {
                return Length.Empty;
            }
            var index = sectionLengths.TakeWhile(s => s.Key != section).Count();
            var endSequence = sectionLengths.Skip(index).TakeWhile(s => !(s.Key is GrapeCity.QuaveRen.SectionReportModel.Detail)).Count();
            if (endSequence == 0)
            {
                return Length.Empty;
            }
            var endSection = sectionLengths.Skip(index + endSequence * 2).Select(s => s.Key).FirstOrDefault();
            if (endSection == null)
            {
                return Length.Empty;
            }
            var listOfRows = sectionLengths.Skip(index).TakeWhile(s => s.Key != endSection).Select(s => s.Value).ToList();
            if (listOfRows.Count > 0)
            {
                return listOfRows.Aggregate((x, y) => x + y);
            }
            return new Length(0, Length.Unit.Inches);
        }


        /// <summary>
        /// Finishes the list by filling its data groupings. For RDL it then sets the body height
        /// and adds the list as a custom item. For Page it adds the list to the first page together
        /// with the column placeholders, each given the list's height so every column is as tall as
        /// the first. Without a fixed page, the placeholders get the height but are not added.
        /// </summary>
        private void SerializeBandedList(BandedList bandedList, ReportType reportType)
        {
            SectionBandConverter.DataGroupingFilling(bandedList);
            switch (reportType)
            {
                case ReportType.Rdl:
                    _targetReport.Report.Body.Height = bandedList.Height;
                    _targetReport.Report.Body.ReportItems.Add(BandedListConverter.BandedListToCustomReportItem(bandedList));
                    break;
                default:
                    var fixedPage = _targetReport.Report.Body.ReportItems.Cast<FixedPage>().FirstOrDefault();
                    fixedPage?.Pages[0].ReportItems.Add(BandedListConverter.BandedListToCustomReportItem(bandedList));
                    _ophs.ForEach(x => x.Height = bandedList.Height);
                    if (fixedPage == null)
                        break;
                    fixedPage.Pages[0].ReportItems.AddRange(_ophs);
                    break;
            }
        }

		/// <summary>
		/// Stores the watermark as an embedded image named Watermark, base64-encoded with its
		/// detected MIME type, and points the first page's background image at it with no repeat.
		/// The image is embedded even when there is no fixed page or background style to use it.
		/// </summary>
		private static void Watermark2Background(SectionReport report, PageReport targetReport)
		{
			if (report.Watermark == null) return;
			var embeddedImage = new EmbeddedImage();
			embeddedImage.Name = "Watermark";
			embeddedImage.MIMEType = ControlConverter.MimeTypeFromImage(report.Watermark);
			embeddedImage.ImageData = Convert.ToBase64String(ControlConverter.StreamFromImage(report.Watermark).ToArray());
			targetReport.Report.EmbeddedImages.Add(embeddedImage);
			var fixedPage = targetReport.Report.Body.ReportItems.Cast<FixedPage>().FirstOrDefault();
			var style = fixedPage == null ? null : fixedPage.Pages[0].Style.BackgroundImage;
			if (style != null)
			{
				style.BackgroundRepeat = ExpressionInfo.FromString("NoRepeat");
				style.MIMEType = ExpressionInfo.FromString(embeddedImage.MIMEType);
				style.Source = ImageSource.Embedded;
				style.Value = ExpressionInfo.FromString(embeddedImage.Name);
			}
		}
    }

}
