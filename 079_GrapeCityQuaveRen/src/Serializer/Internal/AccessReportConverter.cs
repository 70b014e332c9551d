/*
 * Converts one Access report, read through the AccessApplication wrapper, into a PageReport.
 * ConvertReport first reads the record source and builds one OLE DB data source and data set; the
 * schema's column names seed a lookup that later decides how each field reference in an expression
 * is rewritten. It then reopens the report and copies, in order, the watermark, the printer page
 * settings, all sections as a banded list, and the page header and footer visibility. The banded
 * list gets one group per group level, filled by a recursion; CopyReportsNestedLists builds the
 * same layout from nested List and Container items. Every section's controls pass through
 * CopyControls, which builds one report item per control type and turns control sources into
 * expressions through ConvertToExpression, adding report and query parameters for unknown names.
 * All per-report state lives in instance fields that ConvertReport resets, so two conversions must
 * not run on one instance at the same time.
 */
namespace GrapeCity.QuaveRen.Serializer.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using GrapeCity.QuaveRen.Imports.Access;
    using GrapeCity.QuaveRen.Imports.Access.AccessWrapper;
    using GrapeCity.QuaveRen.Imports.Access.CustomControls;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.Enterprise.Data.Expressions;
    using GrapeCity.QuaveRen.PageReportModel;
    using System.Text;
    using System.Data.OleDb;
    using System.Data;
    using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;
    using Group = GrapeCity.QuaveRen.Imports.Access.CustomControls.Group;
    using Image = GrapeCity.QuaveRen.PageReportModel.Image;

    /// <summary>
    /// Keeps the state of one conversion in mutable fields; the database handle and file are fixed
    /// at construction and every ConvertReport call rebuilds most of the rest.
    /// </summary>
    internal class AccessReportConverter
    {
        /// <summary>
        /// Name of the only data set; group lists, detail lists and running sums over the whole
        /// report refer to it, and the banded list repeats the same literal in CopyReportsBL, so
        /// the two must stay equal.
        /// </summary>
        private const string DATASET_NAME = "DataSet1";

        /// <summary>
        /// Name of the only data source; the data set's query and the parameter setup in
        /// BuildParametersAndGlobalObjects point to it.
        /// </summary>
        private const string DATASOURCE_NAME = "DataSource1";

        /// <summary>
        /// Appended to float heights in inches to build Length strings, e.g. 1.5f becomes "1.5in".
        /// </summary>
        private const string INCHES = "in";

        /// <summary>
        /// Prefix of group names; with GROUP_LIST_NAME and GROUPING_NAME, level n gives group
        /// "Groupn", list "listOuterGroupn" and grouping "Groupn_Details_Group".
        /// </summary>
        private const string GROUP_NAME = "Group";

        /// <summary>
        /// The list name built from it is also the scope string passed to RunningValue for
        /// group-level running sums.
        /// </summary>
        private const string GROUP_LIST_NAME = "listOuter";

        private const string GROUPING_NAME = "_Details_Group";

        private const string DATA_PROVIDER = "OLEDB";

        /// <summary>
        /// Used for files whose extension is not .accdb; the database's full path is appended
        /// directly to form the connection string.
        /// </summary>
        private const string CONNECTION_STRING = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";

        /// <summary>
        /// Chosen by IsAccess2007File for .accdb files, both here in CopyDataInfo and again in
        /// GetFieldNames.
        /// </summary>
        private const string CONNECTION_STRING_07 = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=";

        /// <summary>
        /// Subtracting a height from this yields its negative, which is how a slanted line gets
        /// flipped.
        /// </summary>
        private const string ZERO_INCHES = "0in";

        /// <summary>
        /// Lower bound for the padding that ConvertRdlStyle derives from the border width.
        /// </summary>
        private const string ONE_POINT = "1pt";

        /// <summary>
        /// False until the first CopyControls call has registered every control name in
        /// _globalObjectCollection; ConvertReport resets it so each report registers its controls
        /// once.
        /// </summary>
        private bool _controlsAdded;

        /// <summary>
        /// True only while page header or footer controls are copied;
        /// BuildParametersAndGlobalObjects then also consults _pageHeaderFooterObjectSuppliment
        /// when choosing ReportItems references.
        /// </summary>
        private bool _inPageHeaderFooterMode;

        private PageReport _targetReport;

        /// <summary>
        /// True for fixed page layout; it disables page headers, footers and subreports, skips
        /// column settings and makes the page size follow the body height.
        /// </summary>
        private bool _isFpl;

        /// <summary>
        /// Receives top-level items: the report body in continuous mode, or the single Page inside
        /// the FixedPage in fixed layout.
        /// </summary>
        private IRdlContainer _mainContainer;

        /// <summary>
        /// Report handle opened for the whole copy; every section, group level and control
        /// collection is opened from it, and ConvertReport's finally block disposes it.
        /// </summary>
        private ReportObject _managedAccessReport;

        /// <summary>
        /// Filled with the detail section's name by CopyDetail, or by CopyHeaderFooter when a
        /// repeated group header is met first.
        /// </summary>
        private string _detailSectionName;

        /// <summary>
        /// Maps a name to "Fields", "ReportItems" or "Parameters". GetFieldNames seeds it with
        /// column names, CopyControls adds control names and BuildParametersAndGlobalObjects adds
        /// unknown names; the stored kind decides how Fields!name.Value is rewritten.
        /// StringDictionary keys ignore case, so "Total" and "total" share one entry.
        /// </summary>
        private StringDictionary _globalObjectCollection;

        /// <summary>
        /// Maps each name that became a parameter to its generated parameter name, e.g. "StartDate"
        /// to "P_StartDate_".
        /// </summary>
        private StringDictionary _parameters;

        /// <summary>
        /// Holds control names that already were in _globalObjectCollection when registered, such
        /// as a text box named like a data field; those names resolve to ReportItems only in page
        /// header or footer mode.
        /// </summary>
        private StringDictionary _pageHeaderFooterObjectSuppliment;

        /// <summary>
        /// Built anew by CopyReportsBL; RecursiveGroupCopyBL adds one Group before each deeper
        /// call, so a group's index in Groups equals its group level.
        /// </summary>
        private BandedListControl _bandedList;

        /// <summary>
        /// Temporary folder created on the first binary image and filled by ExportXml;
        /// ConvertReport resets it to null at the start and deletes it in its finally block.
        /// </summary>
        private DirectoryInfo _imageDirectory;

        /// <summary>
        /// Report name passed to ExportXml when binary images are exported.
        /// </summary>
        private string _reportName;

        private readonly AccessApplication _accessDataBase;

        private readonly FileInfo _databaseFile;

        /// <summary>
        /// Gets percentages from CopyControls while detail controls are copied; returning false
        /// during the name registration pass aborts the import with an AccessImportException.
        /// </summary>
        public event Func<int, bool> Progress;

        public AccessReportConverter(AccessApplication database, FileInfo databaseFile)
        {
            _accessDataBase = database;
            _databaseFile = databaseFile;
        }

        /// <summary>
        /// Converts an Access report to a page report.
        /// </summary>
        /// <param name="reportName">The name of the Access report.</param>
        /// <param name="isFpl">If true, the converter generates a Fixed Page Layout report; otherwise, it generates a continuous page report.</param>
        /// <returns>A PageReport object.</returns>
        public PageReport ConvertReport(string reportName, bool isFpl)
        {
            // The report is opened here only to read its record source and is closed at once; the
            // handle used for copying is opened later inside the try block.
            string recordSource;
            using (ReportObject report = _accessDataBase.OpenReport(reportName))
            {
                recordSource = report.RecordSource;
            }

            // The converted record source becomes both the data set's query text and the schema
            // query that GetFieldNames runs.
            recordSource = RecordSourceConverter.ConvertRecordSource(recordSource);
            Trace.WriteLine(string.Format(Strings.FoundReportMessage, reportName));

            // Resetting these fields lets the first CopyControls call register names again and
            // gives parameters, images and the target report a fresh start.
            _controlsAdded = false;
            _parameters = new StringDictionary();
            _targetReport = new PageReport();
            _targetReport.Report.Name = reportName;
            _imageDirectory = null;
            _reportName = reportName;

            Trace.WriteLine(string.Format(Strings.ProcessingReportMessage, reportName));
            // Must run before any control is copied: it creates _globalObjectCollection, the
            // supplement dictionary and DataSets[0], which CopyControls and
            // BuildParametersAndGlobalObjects use.
            CopyDataInfo(recordSource, _databaseFile);

            _isFpl = isFpl;
            _mainContainer = _targetReport.Report.Body;
            // In fixed layout a FixedPage with one Page is added to the body, and that Page
            // replaces the body as the target for top-level items.
            if (isFpl)
            {
                FixedPage fixedPage = new FixedPage();
                fixedPage.Pages.Add(new Page());
                _targetReport.Report.Body.ReportItems.Add(fixedPage);
                _mainContainer = fixedPage.Pages[0];
            }

            try
            {
                // The order matters: CopyPageSettings sets Report.Width and the margins that
                // CopyReportsBL reads to size the list and the fixed page, and page headers and
                // footers exist only after CopyReportsBL, so visibility is applied last.
                _managedAccessReport = _accessDataBase.OpenReport(reportName);
                CopyWatermark();
                CopyPageSettings();
                CopyReportsBL();
                SetPageHeaderFooterVisibility();
                return _targetReport;
            }
            catch (AccessWrapperException ex)
            {
                // Wrapper failures are rethrown as AccessImportException with the original as
                // inner exception; other exception types propagate unchanged.
                throw new AccessImportException(ex.Message, ex);
            }
            finally
            {
                // Runs on success and on failure, so the report handle is released even when
                // copying throws.
                if (_managedAccessReport != null)
                    _managedAccessReport.Dispose();

                // Removes the exported image folder with its contents; an exception thrown here
                // replaces the return value or any exception already propagating.
                if (_imageDirectory != null && _imageDirectory.Exists)
                {
                    try
                    {
                        _imageDirectory.Delete(true);
                    }
                    catch (IOException ex)
                    {
                        throw new AccessImportException(Strings.ImageDirectoryDeleteException, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Lays the report out as nested items instead of a banded list: report header Container,
        /// then the list tree from RecursiveGroupCopy, then report footer Container, each placed by
        /// adding up heights in inches. Example: a 0.5in header and 2.25in of groups put the list
        /// at Top 0.5in and the footer at Top 2.75in.
        /// </summary>
        private void CopyReportsNestedLists()
        {
            float topValue = 0f;

            // Level copies for Reports
            if (IsThereSection(ReportSection2.ReportHeader))
            {
                Container reportHeaderTarget = new Container();
                float reportHeaderHeight = this.CopyHeaderFooter(reportHeaderTarget, ReportSection2.ReportHeader, "");
                topValue = reportHeaderHeight;

                this._mainContainer.ReportItems.Add(reportHeaderTarget);
            }

            List reportsList = new List();
            reportsList.Top = (Length)(topValue.ToString() + INCHES);

            // Starts at the first group header; the returned height covers group headers, detail
            // and footers of all levels.
            float groupsHeight = RecursiveGroupCopy(reportsList, ReportSection2.GroupHeader1);
            reportsList.Height = (Length)(groupsHeight.ToString() + INCHES);
            topValue += groupsHeight;

            _mainContainer.ReportItems.Add(reportsList);

            // The body height is taken from the group list alone, without the report header and
            // footer.
            this._targetReport.Report.Body.Height = (Length)(groupsHeight.ToString() + INCHES);

            if (this._isFpl)
            {
                // A fixed page is sized to hold the whole body: e.g. width 6.5in with 1in left and
                // right margins gives a PageWidth of 8.5in.
                this._targetReport.Report.PageWidth = this._targetReport.Report.Width + this._targetReport.Report.LeftMargin + this._targetReport.Report.RightMargin;
                this._targetReport.Report.PageHeight = this._targetReport.Report.Body.Height + this._targetReport.Report.TopMargin + this._targetReport.Report.BottomMargin;
            }

            // If there is Report Footer Copy
            if (IsThereSection(ReportSection2.ReportFooter))
            {
                Container reportFooterTarget = new Container();
                reportFooterTarget.Top = (Length)(topValue.ToString() + INCHES);
                topValue = this.CopyHeaderFooter(reportFooterTarget, ReportSection2.ReportFooter, "");

                this._mainContainer.ReportItems.Add(reportFooterTarget);
            }

            // Page headers and footers exist only in continuous mode; in fixed layout their
            // sections are not copied.
            if (!_isFpl)
            {
                // If there is Page Header Copy 
                if (IsThereSection(ReportSection2.PageHeader))
                {
                    this._targetReport.Report.PageHeader = new PageHeaderFooter();
                    this.CopyPageHeaderFooter(ReportSection2.PageHeader);
                }

                // If there is Page Footer Copy 
                if (IsThereSection(ReportSection2.PageFooter))
                {
                    this._targetReport.Report.PageFooter = new PageHeaderFooter();
                    this.CopyPageHeaderFooter(ReportSection2.PageFooter);
                }
            }
        }

        /// <summary>
        /// Builds the banded list: report header into its Header band, group levels through
        /// RecursiveGroupCopyBL, report footer into its Footer band, page header and footer on the
        /// report itself, then sizes the list and adds its custom report item to the main
        /// container.
        /// </summary>
        private void CopyReportsBL()
        {
            _bandedList = new BandedListControl("BandedList1");
            // Must match DATASET_NAME so the list binds to the data set created by CopyDataInfo.
            _bandedList.DataSetName = "DataSet1";

            if (IsThereSection(ReportSection2.ReportHeader))
            {
                CopyHeaderFooterBL(_bandedList.Header, ReportSection2.ReportHeader, "");
                Trace.WriteLine(Strings.ReportHeaderCopiedMessage);
            }

            // Level copies for Groups
            this._bandedList.Groups.Add(new Group());
            // Groups[0] is added first because the recursion fills the group it is given and
            // appends only deeper levels.
            RecursiveGroupCopyBL(this._bandedList.Groups[0], ReportSection2.GroupHeader1);
            Trace.WriteLine(Strings.ReportGroupsCopiedMessage);

            // If there is Report Footer copy
            if (IsThereSection(ReportSection2.ReportFooter))
            {
                CopyHeaderFooterBL(_bandedList.Footer, ReportSection2.ReportFooter, "");
                Trace.WriteLine(Strings.ReportFooterCopiedMessage);
            }

            // If there is Page Header Copy 
            if (!_isFpl && IsThereSection(ReportSection2.PageHeader))
            {
                this._targetReport.Report.PageHeader = new PageHeaderFooter();
                CopyPageHeaderFooterBL(ReportSection2.PageHeader);
                Trace.WriteLine(Strings.PageHeaderCopiedMessage);
            }

            // If there is Page Footer Copy 
            if (!_isFpl && IsThereSection(ReportSection2.PageFooter))
            {
                this._targetReport.Report.PageFooter = new PageHeaderFooter();
                CopyPageHeaderFooterBL(ReportSection2.PageFooter);
                Trace.WriteLine(Strings.ReportFooterCopiedMessage);
            }

            // Report.Width was set by CopyPageSettings, so the list spans the report width and the
            // body takes the list's height.
            _bandedList.Width = this._targetReport.Report.Width;
            this._targetReport.Report.Body.Height = _bandedList.Height;

            // In fixed layout the page size is recomputed from body height and margins, overriding
            // the paper size set by CopyPageSettings.
            if (this._isFpl)
            {
                this._targetReport.Report.PageWidth = this._targetReport.Report.Width + this._targetReport.Report.LeftMargin + this._targetReport.Report.RightMargin;
                this._targetReport.Report.PageHeight = this._targetReport.Report.Body.Height + this._targetReport.Report.TopMargin + this._targetReport.Report.BottomMargin;
            }
                
            // Added last, after all bands are filled.
            this._mainContainer.ReportItems.Add(_bandedList.CustomReportItem);
        }

        /// <summary>
        /// Copies the report's Picture as a body background image. Nothing happens when Picture is
        /// null, empty, "(none)" or not a string.
        /// </summary>
        private void CopyWatermark()
        {
            string picture = _managedAccessReport.Picture as string;
            if (string.IsNullOrEmpty(picture))
                return;
            if (picture == "(none)")
                return;

            Image reportBackground = new Image();
            // The name matters: ConvertCommonImageProperties uses it to find the exported bitmap
            // "<folder>\<name>.bmp" and, cleaned, as the embedded image name.
            reportBackground.Name = _targetReport.Report.Name;
            // Runs before the PicturePages check, so an exported or embedded image is produced
            // even when the body background is left alone.
            ConvertCommonImageProperties(_managedAccessReport, reportBackground);

            // change the styles of the report body since the watermark is shown through body's background.
            BackgroundImage styleReportBody = this._targetReport.Report.Body.Style.BackgroundImage;

            // Only a PicturePages value of 0 copies the picture to the body background; any other
            // value returns here.
            if (_managedAccessReport.PicturePages != 0)
                return;

            styleReportBody.Source = reportBackground.Source;
            styleReportBody.Value = reportBackground.Value;
            styleReportBody.MIMEType = reportBackground.MIMEType;

            // Without tiling the background is set to NoRepeat; with tiling the style's repeat
            // setting is left at its default.
            if (!_managedAccessReport.PictureTiling)
                styleReportBody.BackgroundRepeat = ExpressionInfo.FromString("NoRepeat");

            Trace.WriteLine(Strings.WatermarkCopiedMessage);
        }

        /// <summary>
        /// Copies margins, columns, report width and paper size from the report's printer. Any
        /// exception is logged and only the width falls back to 6.5in, so values set before the
        /// failure remain; the printer is always disposed.
        /// </summary>
        private void CopyPageSettings()
        {
            ReportPrinter accessPrinter = null;
            try
            {
                accessPrinter = _managedAccessReport.OpenPrinter();
                // Access stores margins in twips, 1440 to the inch, so a 1440 twip margin becomes
                // 1in.
                this._targetReport.Report.TopMargin = Length.FromTwips((float)accessPrinter.TopMargin, Length.Unit.Twip);
                this._targetReport.Report.BottomMargin = Length.FromTwips((float)accessPrinter.BottomMargin, Length.Unit.Twip);
                this._targetReport.Report.LeftMargin = Length.FromTwips((float)accessPrinter.LeftMargin, Length.Unit.Twip);
                this._targetReport.Report.RightMargin = Length.FromTwips((float)accessPrinter.RightMargin, Length.Unit.Twip);

                if (!_isFpl)
                {
                    // Columns and column spacing only apply in continuous mode.
                    this._targetReport.Report.Body.Columns = Convert.ToInt32(accessPrinter.ColumnCount);
                    this._targetReport.Report.Body.ColumnSpacing = Length.FromTwips((float)accessPrinter.ColumnSpacing, Length.Unit.Twip);
                }

                Length reportWidth = Length.FromTwips((float)_managedAccessReport.Width, Length.Unit.Twip);
                // The report's own width is used unless the printer has a non-default size, in
                // which case its column width wins.
                if (!accessPrinter.IsDefaultSize)
                    reportWidth = Length.FromTwips((float)accessPrinter.ColumnWidth, Length.Unit.Twip);
                this._targetReport.Report.Width = reportWidth;

                // Sets PageWidth and PageHeight from the paper code; in fixed layout CopyReportsBL
                // overwrites both later.
                this.ConvertPaperSize(accessPrinter.PaperSize);

                Trace.WriteLine(Strings.PageSettingsCopiedMessage);
            }
            catch
            {
                Trace.TraceError(Strings.PrinterInaccessibleMessage);
                this._targetReport.Report.Width = (Length)"6.5in";
            }
            finally
            {
                if (accessPrinter != null)
                    accessPrinter.Dispose();
            }
        }

        /// <summary>
        /// Copies a page header or footer section into the matching PageHeaderFooter, which the
        /// caller must already have created. The mode flag makes field rewriting consult the
        /// supplement dictionary and is cleared again after the copy.
        /// </summary>
        private void CopyPageHeaderFooter(ReportSection2 sectionIndex)
        {
            this._inPageHeaderFooterMode = true;

            using (ReportSection managedSection = _managedAccessReport.OpenSection(sectionIndex))
            {
                bool isHeader = sectionIndex == ReportSection2.PageHeader;
                PageHeaderFooter targetHeaderFooter = isHeader ? this._targetReport.Report.PageHeader : this._targetReport.Report.PageFooter;

                targetHeaderFooter.Height = Length.FromTwips((float)managedSection.Height, Length.Unit.Twip);
                targetHeaderFooter.Style.BackgroundColor = ConvertColor(managedSection.BackColor);

                using (AccessControlCollection managedControls = _managedAccessReport.OpenControlCollection())
                {
                    // The collection holds every control of the report; CopyControls keeps only
                    // those in this section.
                    this.CopyControls(managedControls, targetHeaderFooter.ReportItems, sectionIndex, "");
                }
            }

            this._inPageHeaderFooterMode = false;
        }

        /// <summary>
        /// Like CopyPageHeaderFooter, but creates the PageHeaderFooter itself, replacing any object
        /// already on the report.
        /// </summary>
        private void CopyPageHeaderFooterBL(ReportSection2 sectionIndex)
        {
            this._inPageHeaderFooterMode = true;

            using (ReportSection managedSection = _managedAccessReport.OpenSection(sectionIndex))
            {
                bool isHeader = sectionIndex == ReportSection2.PageHeader;
                if (isHeader)
                    this._targetReport.Report.PageHeader = new PageHeaderFooter();
                else
                    this._targetReport.Report.PageFooter = new PageHeaderFooter();
                PageHeaderFooter targetHeaderFooter = isHeader ? this._targetReport.Report.PageHeader : this._targetReport.Report.PageFooter;

                targetHeaderFooter.Height = Length.FromTwips((float)managedSection.Height, Length.Unit.Twip);
                targetHeaderFooter.Style.BackgroundColor = ConvertColor(managedSection.BackColor);

                using (AccessControlCollection managedControls = _managedAccessReport.OpenControlCollection())
                {
                    this.CopyControls(managedControls, targetHeaderFooter.ReportItems, sectionIndex, "");
                }
            }

            this._inPageHeaderFooterMode = false;
        }

        /// <summary>
        /// Copies one header or footer section into a Container and returns the section height in
        /// inches for the caller's layout arithmetic.
        /// </summary>
        private float CopyHeaderFooter(Container parentRect, ReportSection2 sectionIndex, string groupListName)
        {
            float sectionHeight;

            using (ReportSection managedSection = _managedAccessReport.OpenSection(sectionIndex))
            {
                // find name of detail section if not found to be used in running value.
                if (sectionIndex.IsGroupHeader && managedSection.RepeatSection && string.IsNullOrEmpty(_detailSectionName))
                {
                    using (ReportSection detailSection = _managedAccessReport.OpenSection(ReportSection2.Detail))
                        this._detailSectionName = detailSection.Name;
                }

                sectionHeight = ConvertCommonSectionProperties(managedSection, parentRect);

                // The section's ForceNewPage value becomes page breaks before and/or after the
                // Container.
                ConvertForceNewPageRect(managedSection.ForceNewPage, parentRect);

                using (AccessControlCollection managedControls = _managedAccessReport.OpenControlCollection())
                {
                    this.CopyControls(managedControls, parentRect.ReportItems, sectionIndex, groupListName);
                }
            }

            return sectionHeight;
        }

        /// <summary>
        /// Copies one section into a band of the banded list: height, page breaks, keep-together
        /// and controls. For group headers the band must be a HeaderFooterBand, since the cast
        /// would throw otherwise.
        /// </summary>
        private void CopyHeaderFooterBL(ReportBand parentBand, ReportSection2 sectionIndex, string groupListName)
        {
            using (ReportSection managedSection = _managedAccessReport.OpenSection(sectionIndex))
            {
                if (sectionIndex.IsGroupHeader)
                    ((HeaderFooterBand)parentBand).RepeatOnNewPage = managedSection.RepeatSection;

                ConvertCommonSectionPropertiesBL(managedSection, parentBand);

                ConvertForceNewPageBL(managedSection.ForceNewPage, parentBand);
                parentBand.KeepTogether = managedSection.KeepTogether;

                using (AccessControlCollection managedControls = _managedAccessReport.OpenControlCollection())
                {
                    // Progress is reported only while copying the detail section; other sections
                    // pass no callback.
                    this.CopyControls(managedControls, parentBand.ReportItems, sectionIndex, groupListName, sectionIndex == ReportSection2.Detail ? Progress : null);
                }
            }
        }

        /// <summary>
        /// Copies the detail section into a List bound to the data set and returns its height in
        /// inches; it also records the detail section's name.
        /// </summary>
        private float CopyDetail(List parentList, string groupListName)
        {
            using (ReportSection managedDetailSection = _managedAccessReport.OpenSection(ReportSection2.Detail))
            {
                this._detailSectionName = managedDetailSection.Name;

                float sectionHeight = ConvertCommonSectionProperties(managedDetailSection, parentList);
                ConvertForceNewPageList(managedDetailSection.ForceNewPage, parentList);
                
                using (AccessControlCollection managedControls = _managedAccessReport.OpenControlCollection())
                {
                    this.CopyControls(managedControls, parentList.ReportItems, ReportSection2.Detail, groupListName, Progress);
                }

                parentList.KeepTogether = managedDetailSection.KeepTogether;
                parentList.DataSetName = DATASET_NAME;

                return sectionHeight;
            }
        }

        /// <summary>
        /// Fills one level of the nested-list layout and returns its height in inches. The list
        /// gets sorting and grouping from the group level, then stacks the group header, either a
        /// sublist for the next level or a detail list, and the group footer, setting each Top from
        /// the running height. Example: header 0.25in, detail 0.2in and footer 0.3in put the detail
        /// at 0.25in, the footer at 0.45in and return 0.75.
        /// </summary>
        private float RecursiveGroupCopy(List parentGroupList, ReportSection2 sectionIndex)
        {
            float sectionHeight = 0;
            int currentLevel = sectionIndex.GroupLevel;

            // A group level exists only if the wrapper can open it; see IsThereGroupLevel.
            if (IsThereGroupLevel(currentLevel))
            {
                string controlSource;
                bool sortOrder;
                int groupOn;
                long groupInterval;
                byte keepTogether;

                // Values are copied into locals so the group level handle can be disposed before
                // the rest of the work.
                using (GroupLevel managedGroupLevel = _managedAccessReport.OpenGroupLevel(currentLevel))
                {
                    controlSource = managedGroupLevel.ControlSource;
                    sortOrder = managedGroupLevel.SortOrder;
                    groupOn = managedGroupLevel.GroupOn;
                    groupInterval = managedGroupLevel.GroupInterval;
                    keepTogether = managedGroupLevel.KeepTogether;
                }

                string groupName = GROUP_NAME + currentLevel.ToString();
                string groupListName = GROUP_LIST_NAME + groupName;

                parentGroupList.Name = groupListName;
                parentGroupList.DataSetName = DATASET_NAME;
                parentGroupList.Grouping.Name = groupName + GROUPING_NAME;

                // Create the sort property for the list
                SortBy sortExpression = new SortBy();
                // Through ConvertToExpression a plain field name becomes "=Fields!name.Value", and
                // unknown names become parameters as a side effect.
                sortExpression.SortExpression = ConvertToExpression(controlSource, 0, "");
                // A true SortOrder means descending.
                sortExpression.Direction = sortOrder ? SortByDirection.Descending : SortByDirection.Ascending;
                parentGroupList.Sorting.Add(sortExpression);

                // Only the value 1 turns keep-together on; any other value leaves the list's
                // default.
                if (keepTogether == 1)
                    parentGroupList.KeepTogether = true;

                // Create the grouping expression for the list
                parentGroupList.Grouping.GroupExpressions.Add(ConvertToExpressionGroup(controlSource, groupOn, groupInterval));
                
                if (IsThereSection(sectionIndex))
                {
                    Container currentGroupHeader = new Container();
                    sectionHeight = sectionHeight + this.CopyHeaderFooter(currentGroupHeader, sectionIndex, groupListName);
                    parentGroupList.ReportItems.Add(currentGroupHeader);
                }

                // Only the deepest group level holds the detail section; upper levels nest the
                // next level instead.
                if (IsThereGroupLevel(currentLevel + 1))
                {
                    List sublist = new List();
                    sublist.Top = (Length)(sectionHeight.ToString(CultureInfo.InvariantCulture) + INCHES);
                    sectionHeight = sectionHeight + this.RecursiveGroupCopy(sublist, sectionIndex.NextGroupHeaderFooter);
                    parentGroupList.ReportItems.Add(sublist);
                }
                else if (IsThereSection(ReportSection2.Detail))
                {
                    List dataList = new List();
                    dataList.Top = (Length)(sectionHeight.ToString(CultureInfo.InvariantCulture) + INCHES);
                    sectionHeight = sectionHeight + this.CopyDetail(dataList, groupListName);
                    parentGroupList.ReportItems.Add(dataList);
                }

                // NextSection of a group header is the footer of the same level.
                ReportSection2 nextSection = sectionIndex.NextSection;
                if (IsThereSection(nextSection))
                {
                    Container currentGroupFooter = new Container();
                    currentGroupFooter.Top = (Length)(sectionHeight.ToString(CultureInfo.InvariantCulture) + INCHES);
                    sectionHeight = sectionHeight + this.CopyHeaderFooter(currentGroupFooter, nextSection, groupListName);
                    parentGroupList.ReportItems.Add(currentGroupFooter);
                }
            }
            else if (currentLevel == 0 && IsThereSection(ReportSection2.Detail))
            {
                sectionHeight += this.CopyDetail(parentGroupList, "");
            }

            // The height string uses float.ToString() here, unlike the sublist Top values above,
            // which use the invariant culture.
            parentGroupList.Height = (Length)(sectionHeight.ToString() + INCHES);
            return sectionHeight;
        }

        /// <summary>
        /// Banded-list counterpart of RecursiveGroupCopy: it fills the given Group's sorting,
        /// grouping expression, header and footer, and either appends and fills the group for the
        /// next level or copies the detail band at the deepest level.
        /// </summary>
        private void RecursiveGroupCopyBL(Group parentGroup, ReportSection2 sectionIndex)
        {
            int currentLevel = sectionIndex.GroupLevel;

            if (IsThereGroupLevel(currentLevel))
            {
                string controlSource;
                bool sortOrder;
                int groupOn;
                long groupInterval;
                byte keepTogether;

                using (GroupLevel managedGroupLevel = _managedAccessReport.OpenGroupLevel(currentLevel))
                {
                    controlSource = managedGroupLevel.ControlSource;
                    sortOrder = managedGroupLevel.SortOrder;
                    groupOn = managedGroupLevel.GroupOn;
                    groupInterval = managedGroupLevel.GroupInterval;
                    keepTogether = managedGroupLevel.KeepTogether;
                }

                string groupName = GROUP_NAME + currentLevel.ToString();
                string groupListName = GROUP_LIST_NAME + groupName;

                parentGroup.Name = groupListName;
                
                // Create the sort property for the list
                SortBy sortExpression = new SortBy();
                sortExpression.SortExpression = ConvertToExpression(controlSource, 0, "");
                sortExpression.Direction = sortOrder ? SortByDirection.Descending : SortByDirection.Ascending;
                parentGroup.Sorting.Add(sortExpression);

                if (keepTogether == 1)
                    parentGroup.KeepTogether = true;

                // Create the grouping expression for the list
                parentGroup.GroupExpression = ConvertToExpressionGroup(controlSource, groupOn, groupInterval);

                if (IsThereSection(sectionIndex))
                {
                    // The group list name is passed so running sums in this header are scoped to
                    // this group.
                    this.CopyHeaderFooterBL(parentGroup.Header, sectionIndex, groupListName);
                }

                if (IsThereGroupLevel(currentLevel + 1))
                {
                    this._bandedList.Groups.Add(new Group());
                    // The group just added sits at index currentLevel + 1, matching the level it
                    // is filled from.
                    this.RecursiveGroupCopyBL(this._bandedList.Groups[currentLevel + 1], sectionIndex.NextGroupHeaderFooter);
                }
                else if (IsThereSection(ReportSection2.Detail))
                {
                    // The banded list has one Detail band, filled only once, at the deepest level.
                    this.CopyHeaderFooterBL(_bandedList.Detail, ReportSection2.Detail, groupListName);
                }

                ReportSection2 nextSection = sectionIndex.NextSection;
                if (IsThereSection(nextSection))
                {
                    this.CopyHeaderFooterBL(parentGroup.Footer, nextSection, groupListName);
                }
            }
            else if (currentLevel == 0 && IsThereSection(ReportSection2.Detail))
            {
                // Without group levels the detail band is copied with no group scope, so running
                // sums fall back to their non-group form.
                this.CopyHeaderFooterBL(_bandedList.Detail, ReportSection2.Detail, "");
            }
        }

        /// <summary>
        /// Overload without progress reporting.
        /// </summary>
        private void CopyControls(AccessControlCollection controlsAccess, ReportItemCollection controlsTarget, ReportSection2 sectionIndex, string groupListName)
        {
            this.CopyControls(controlsAccess, controlsTarget, sectionIndex, groupListName, null);
        }

        /// <summary>
        /// On the first call per report it registers every control name in the report; on each call
        /// it turns the controls of the given section into report items by type. With a callback,
        /// the first call counts the collection twice, e.g. 40 controls give a total of 80, the
        /// registration pass reports 0 to 48 and the copy pass 50 to 98; later calls report 0 to
        /// 97. An empty collection makes no division because neither loop body runs.
        /// </summary>
        private void CopyControls(AccessControlCollection controlsAccess, ReportItemCollection controlsTarget, ReportSection2 sectionIndex, string groupListName, Func<int, bool> progress)
        {
            int totalControlsCount = controlsAccess.Count;
            int progressPercentage = 0;

            // progress with 0 value is required for the new streaming layer to reset the streaming progress so that
            // it can calculate the percentage value starting from 0.
            progress?.Invoke(0);

            // Copy hashtable with variable controls to handle parameters in the control source
            if (!_controlsAdded)
            {
                totalControlsCount += controlsAccess.Count;

                foreach (ControlBase control in controlsAccess)
                {
                    // A name already present, whether a data field or an earlier control, goes to
                    // the supplement instead, so a text box named like a field stays a field
                    // reference outside page headers and footers.
                    if (!this._globalObjectCollection.ContainsKey(control.Name))
                    {
                        this._globalObjectCollection.Add(control.Name, "ReportItems");
                    }
                    else
                    {
                        // Text boxes inside the group section of RDLC are repeated with the same name in the RDL Page Header and Footer
                        // It's two different textboxes but they have the same name. Adding suppliment page header and footer hash table to keep track of this
                        this._pageHeaderFooterObjectSuppliment.Add(control.Name, "ReportItems");
                    }

                    if (progress == null)
                    {
                        continue;
                    }

                    // Only this pass can abort; its callback result false ends the import.
                    if (!progress.Invoke(progressPercentage++ * 100 / totalControlsCount))
                        throw new AccessImportException(Strings.ImportAbortedException);
                }
            }

            // Set after the first call even when the collection is empty, so registration never
            // runs twice for one report.
            this._controlsAdded = true;

            foreach (ControlBase control in controlsAccess)
            {
                // Controls of other sections are skipped, but still counted for progress.
                if (control.Section == sectionIndex)
                {
                    // Call the appropriate method for each type of QuaveRen control
                    if (control is TextBoxControl)
                    {
                        controlsTarget.Add(CreateRdlTextbox(control as TextBoxControl, groupListName));
                    }
                    else if (control is CheckBoxControl)
                    {
                        controlsTarget.Add(CreateRdlCheckbox(control as CheckBoxControl));
                    }
                    else if (control is LabelControl)
                    {
                        controlsTarget.Add(CreateRdlLabel(control as LabelControl));
                    }
                    else if (control is LineControl)
                    {
                        controlsTarget.Add(CreateRdlLine(control as LineControl));
                    }
                    else if (control is RectangleControl)
                    {
                        controlsTarget.Add(CreateRdlRectangle(control as RectangleControl));
                    }
                    else if (control is ImageControl)
                    {
                        controlsTarget.Add(CreateRdlEmbeddedImage(control as ImageControl));
                    }
                    else if (control is SubformControl)
                    {
                        // Subreports are not supported in fixed layout and are only logged there.
                        if(!_isFpl)
                            controlsTarget.Add(CreateRdlSubreport(control as SubformControl));
                        else
                            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, Strings.ControlTypeNotSupportedMessage, control.GetType().FullName));
                    }
                    else if (control is PageBreakControl)
                    {
                        controlsTarget.Add(CreateRdlPagebreak(control as PageBreakControl));
                    }
                    else if (control is GenericControl)
                    {
                        Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, Strings.ControlTypeNotSupportedMessage, ((GenericControl)control).AccessItemName));
                    }
                    else
                    {
                        Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, Strings.ControlTypeNotSupportedMessage, control == null ? "null" : control.GetType().FullName));
                    }
                }

                if (progress == null)
                    continue;

                // Progress in the copy pass ignores the callback's result.
                progress(progressPercentage++ * 100 / totalControlsCount);
            }
        }

        /// <summary>
        /// The control source becomes the Checked expression as written, without passing through
        /// ConvertToExpression.
        /// </summary>
        private CheckBox CreateRdlCheckbox(CheckBoxControl accessTextbox)
        {
            CheckBox currentControl = new CheckBox();

            ConvertCommonControlProperties(accessTextbox, currentControl);
            currentControl.Checked = ExpressionInfo.FromString(accessTextbox.ControlSource);
            currentControl.ZIndex = 20;

            return currentControl;
        }

        /// <summary>
        /// The format is derived from the raw control source before the value is rewritten;
        /// RunningSum and the group list name choose plain, group-scoped or data-set-scoped running
        /// values.
        /// </summary>
        private TextBox CreateRdlTextbox(TextBoxControl accessTextbox, string groupListName)
        {
            TextBox currentControl = CreateTextControl(accessTextbox);
            
            currentControl.CanGrow = accessTextbox.CanGrow;
            currentControl.CanShrink = accessTextbox.CanShrink;
            currentControl.Style.Format = ExpressionInfo.FromString(ConvertFormat(accessTextbox.ControlSource, accessTextbox.Format, accessTextbox.DecimalPlaces));
            currentControl.Value = ConvertToExpression(accessTextbox.ControlSource, accessTextbox.RunningSum, groupListName);

            return currentControl;
        }

        /// <summary>
        /// The caption is used directly as the value expression, so a caption beginning with "=" is
        /// evaluated as an expression.
        /// </summary>
        private static TextBox CreateRdlLabel(LabelControl accessLabel)
        {
            TextBox currentControl = CreateTextControl(accessLabel);

            currentControl.Value = ExpressionInfo.FromString(accessLabel.Caption);

            return currentControl;
        }

        /// <summary>
        /// Shared setup for text boxes and labels: common geometry, border and padding, then
        /// alignment, font, color and vertical writing. Font size is written with the invariant
        /// culture, e.g. 10.5 gives "10.5pt".
        /// </summary>
        private static TextBox CreateTextControl(TextControl accessTextControl)
        {
            TextBox currentControl = new TextBox();

            ConvertCommonControlProperties(accessTextControl, currentControl);
            currentControl.Style.TextAlign = ConvertTextAlign(accessTextControl.TextAlign);
            currentControl.Style.FontFamily = ExpressionInfo.FromString(accessTextControl.FontName);
            currentControl.Style.FontSize = ExpressionInfo.FromString(accessTextControl.FontSize.ToString(CultureInfo.InvariantCulture) + "pt");
            currentControl.Style.FontWeight = ExpressionInfo.FromString(accessTextControl.FontWeight.ToString());

            if (accessTextControl.FontItalic)
                currentControl.Style.FontStyle = ExpressionInfo.FromString("Italic");

            if (accessTextControl.FontUnderline)
                currentControl.Style.TextDecoration = ExpressionInfo.FromString("Underline");

            currentControl.Style.Color = ConvertColor(accessTextControl.ForeColor);

            if (accessTextControl.Vertical)
            {
                currentControl.Style.WritingMode = ExpressionInfo.FromString("tb-rl");
            }

            // Z-index 20 keeps text above images (10) and rectangles (0).
            currentControl.ZIndex = 20;

            return currentControl;
        }

        /// <summary>
        /// A slanted line is flipped by moving its top down by its height and making the height
        /// negative, e.g. Top 1in and Height 0.5in become Top 1.5in and Height -0.5in.
        /// </summary>
        private static Line CreateRdlLine(LineControl lineAccess)
        {
            Line currentControl = new Line();

            ConvertCommonControlProperties(lineAccess, currentControl);
            if (lineAccess.LineSlant)
            {
                currentControl.Top += currentControl.Height;
                currentControl.Height = new Length(ZERO_INCHES) - currentControl.Height;
            }

            currentControl.ZIndex = 20;

            return currentControl;
        }

        /// <summary>
        /// Z-index 0 puts rectangles behind text, images and lines.
        /// </summary>
        private static Container CreateRdlRectangle(RectangleControl accessRectangle)
        {
            Container currentControl = new Container();

            ConvertCommonControlProperties(accessRectangle, currentControl);
            currentControl.ZIndex = 0;

            return currentControl;
        }

        private Image CreateRdlEmbeddedImage(ImageControl accessImage)
        {
            Image image = new Image();

            ConvertCommonControlProperties(accessImage, image);
            ConvertCommonImageProperties(accessImage, image);
            image.ZIndex = 10;

            return image;
        }

        /// <summary>
        /// A zero-width Container with a break at its end stands for the page break control.
        /// </summary>
        private static Container CreateRdlPagebreak(PageBreakControl accessPagebreak)
        {
            Container currentControl = new Container();

            ConvertCommonControlProperties(accessPagebreak, currentControl);
            currentControl.Width = Length.Empty;
            currentControl.PageBreakAtEnd = true;

            return currentControl;
        }

        /// <summary>
        /// The subreport name is the part after the last dot, e.g. "Report.Sales" gives "Sales";
        /// without a dot LastIndexOf returns -1 and the whole name is kept.
        /// </summary>
        private static Subreport CreateRdlSubreport(SubformControl accessSubreport)
        {
            Subreport currentControl = new Subreport();

            ConvertCommonControlProperties(accessSubreport, currentControl);
            int startIndex = accessSubreport.SourceObjectName.LastIndexOf(".");
            currentControl.ReportName = accessSubreport.SourceObjectName.Substring(startIndex + 1);
            currentControl.ZIndex = 20;

            return currentControl;
        }

        /// <summary>
        /// Creates the OLE DB data source and the data set for the record source, reads field names
        /// from the schema into _globalObjectCollection and resets the supplement dictionary.
        /// </summary>
        private void CopyDataInfo(string recordSource, FileInfo databaseFile)
        {
            DataSource new_DataSource = new DataSource { Name = DATASOURCE_NAME };
            new_DataSource.ConnectionProperties.DataProvider = DATA_PROVIDER;
            string connectionPrefix = IsAccess2007File(databaseFile) ? CONNECTION_STRING_07 : CONNECTION_STRING;
            // The provider is chosen from the file extension, and the file's full path is
            // appended.
            new_DataSource.ConnectionProperties.ConnectString = ExpressionInfo.FromString(connectionPrefix + databaseFile.FullName);
            _targetReport.Report.DataSources.Add(new_DataSource);

            DataSet new_DataSet = new DataSet { Name = DATASET_NAME };
            new_DataSet.Query.DataSourceName = DATASOURCE_NAME;
            new_DataSet.Query.CommandText = ExpressionInfo.FromString(recordSource);

            // Executes the record source against the real file, so the database must be reachable
            // at this point.
            _globalObjectCollection = GetFieldNames(new_DataSet, recordSource, databaseFile);

            this._pageHeaderFooterObjectSuppliment = new StringDictionary();
            _targetReport.Report.DataSets.Add(new_DataSet);
        }

        /// <summary>
        /// Only headers and footers that were created during the copy are given visibility
        /// settings.
        /// </summary>
        private void SetPageHeaderFooterVisibility()
        {
            if (_targetReport.Report.PageHeader != null)
                ConvertPageHeaderFooterVisibility(_targetReport.Report.PageHeader, _managedAccessReport.PageHeader);

            if (_targetReport.Report.PageFooter != null)
                ConvertPageHeaderFooterVisibility(_targetReport.Report.PageFooter, _managedAccessReport.PageFooter);
        }

        /// <summary>
        /// Case-insensitive, so ".ACCDB" also selects the newer provider.
        /// </summary>
        private static bool IsAccess2007File(FileSystemInfo info)
        {
            return info.Extension.ToLower(CultureInfo.InvariantCulture) == ".accdb";
        }

        /// <summary>
        /// Applies a section's name, border, visibility, background and height to an item and
        /// returns the height in inches, e.g. 720 twips give 0.5.
        /// </summary>
        private static float ConvertCommonSectionProperties(ReportSection section, ReportItem targetControl)
        {
            targetControl.Name = RemoveInvalidNameCharacters(section.Name);
            ConvertRdlStyle(section, targetControl.Style);
            targetControl.Visibility.Hidden = ConvertVisibleToExpression(section.Visible);
            targetControl.Style.BackgroundColor = ConvertColor(section.BackColor);
            targetControl.Height = Length.FromTwips((float)section.Height, Length.Unit.Twip);

            return targetControl.Height.ToInches();
        }

        /// <summary>
        /// Bands only take the height; name, style and visibility are not copied.
        /// </summary>
        private static float ConvertCommonSectionPropertiesBL(ReportSection section, ReportBand targetBand)
        {
            Length height = Length.FromTwips((float)section.Height, Length.Unit.Twip);
            targetBand.Height = height;
            return targetBand.Height.ToInches();
        }

        /// <summary>
        /// Copies name, style, visibility and twip geometry; the background color is set only when
        /// the control's BackStyle is 1, otherwise the item keeps its default background.
        /// </summary>
        private static void ConvertCommonControlProperties(ControlBase accessControl, ReportItem targetControl)
        {
            targetControl.Name = RemoveInvalidNameCharacters(accessControl.Name);
            ConvertRdlStyle(accessControl, targetControl.Style);
            targetControl.Visibility.Hidden = ConvertVisibleToExpression(accessControl.Visible);

            StyledControl styledControl = accessControl as StyledControl;
            if (styledControl != null && styledControl.BackStyle == 1)
                targetControl.Style.BackgroundColor = ConvertColor(styledControl.BackColor);

            targetControl.Left = Length.FromTwips((float)accessControl.Left, Length.Unit.Twip);
            targetControl.Top = Length.FromTwips((float)accessControl.Top, Length.Unit.Twip);
            targetControl.Width = Length.FromTwips((float)accessControl.Width, Length.Unit.Twip);
            targetControl.Height = Length.FromTwips((float)accessControl.Height, Length.Unit.Twip);
        }

        /// <summary>
        /// A picture given as a path becomes a literal expression ="path". Otherwise the report is
        /// exported once per report into a temporary folder named by the current tick count, the
        /// bitmap named after the item is loaded, re-encoded as BMP, embedded in base64 and
        /// referenced by its cleaned name.
        /// </summary>
        private void ConvertCommonImageProperties(IPicture accessImage, Image targetImage)
        {
            targetImage.Sizing = MapSizeMode(accessImage.SizeMode);

            string picturePath = accessImage.Picture as string;
            if (!string.IsNullOrEmpty(picturePath))
            {
                targetImage.Value = ExpressionInfo.FromString(string.Format(CultureInfo.InvariantCulture, "=\"{0}\"", picturePath));
                return;
            }
            // The picture wasn't a path, work with the binary data
            System.Drawing.Image data = null;
            try
            {
                if (this._imageDirectory == null)
                {
                    this._imageDirectory = new DirectoryInfo(Path.GetTempPath() + DateTime.Now.Ticks.ToString());
                    this._accessDataBase.ExportXml(_reportName, this._imageDirectory);
                }
                EmbeddedImage ea = new EmbeddedImage();
                // The file name uses the item's name before cleaning, while the embedded image
                // uses the cleaned name.
                data = System.Drawing.Image.FromFile(string.Format(CultureInfo.InvariantCulture, "{0}\\{1}.bmp", this._imageDirectory.FullName, targetImage.Name));
                var ms = new MemoryStream();
                data.Save(ms, ImageFormat.Bmp);
                ea.ImageData = Convert.ToBase64String(ms.ToArray());
                ea.MIMEType = "image/bmp";

                string newName = RemoveInvalidNameCharacters(targetImage.Name);
                ea.Name = newName;

                _targetReport.Report.EmbeddedImages.Add(ea);

                targetImage.Value = ExpressionInfo.FromString(newName);
                targetImage.Source = ImageSource.Embedded;
                targetImage.MIMEType = ExpressionInfo.FromString(ea.MIMEType);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                Trace.WriteLine(string.Format(Strings.ImageInformationException, targetImage.Name));
                targetImage.Value = ExpressionInfo.FromString("null");
            }
            catch (OutOfMemoryException ex)
            {
                throw new AccessImportException(string.Format(Strings.IncompatibleFormatException, targetImage.Name), ex.InnerException);
            }
            catch (FileNotFoundException ex)
            {
                Console.WriteLine(new AccessImportException(string.Format(Strings.BmpNotFoundException, targetImage.Name), ex.InnerException).Message);
            }
            finally
            {
                if (data != null)
                    data.Dispose();
            }
        }

        /// <summary>
        /// Value 3 leaves both flags at their defaults, and any value other than 1, 2 or 3 sets
        /// both.
        /// </summary>
        private static void ConvertPageHeaderFooterVisibility(PageHeaderFooter currentPageHeaderFooter, byte pageHeaderFooterVisibility)
        {
            switch (pageHeaderFooterVisibility)
            {
                case 1:
                    // Visibility Only On Last Page
                    currentPageHeaderFooter.PrintOnLastPage = true;
                    break;
                case 2:
                    // Visibility Only On First Page
                    currentPageHeaderFooter.PrintOnFirstPage = true;
                    break;
                case 3:
                    // Visibility All Pages Except First Page
                    break;
                default:
                    // Visibility All pages
                    currentPageHeaderFooter.PrintOnFirstPage = true;
                    currentPageHeaderFooter.PrintOnLastPage = true;
                    break;
            }
        }

        /// <summary>
        /// Turns a name into a valid identifier: everything before the first letter is dropped,
        /// then every other character outside letters, digits, marks and connector punctuation
        /// becomes "_". Example: "1st Qtr-Sales" becomes "st Qtr-Sales" and then "st_Qtr_Sales"; a
        /// name without letters becomes an empty string.
        /// </summary>
        private static string RemoveInvalidNameCharacters(string sourceString)
        {
            Regex r = new Regex(
                @"
				[\p{Lu}\p{Ll}\p{Lt}\p{Lo}].*", RegexOptions.IgnorePatternWhitespace);
            // Match returns an empty match when no letter exists, and "." stops at a newline, so
            // text after one is dropped.
            string trimmedString = r.Match(sourceString).ToString();

            Regex replacer = new Regex(
                @"
				[^\p{Lu}\p{Ll}\p{Lt}\p{Lm}\p{Lo}\p{Nl}\p{Nd}\p{Mn}\p{Mc}\p{Pc}]", RegexOptions.IgnorePatternWhitespace);

            return replacer.Replace(trimmedString, "_");
        }

        /// <summary>
        /// Tests for a group level by opening it; only AccessWrapperException means absence, and
        /// other exceptions propagate.
        /// </summary>
        private bool IsThereGroupLevel(int groupLevel)
        {
            GroupLevel managedGroup = null;
            try
            {
                managedGroup = _managedAccessReport.OpenGroupLevel(groupLevel);
                return true;
            }
            catch (AccessWrapperException)
            {
                return false;
            }
            finally
            {
                if (managedGroup != null)
                    managedGroup.Dispose();
            }
        }

        /// <summary>
        /// Tests for a section the same way, by opening and disposing it.
        /// </summary>
        private bool IsThereSection(ReportSection2 sectionIndex)
        {
            ReportSection managedSection = null;
            try
            {
                managedSection = this._managedAccessReport.OpenSection(sectionIndex);
                return true;
            }
            catch (AccessWrapperException)
            {
                return false;
            }
            finally
            {
                if (managedSection != null)
                    managedSection.Dispose();
            }
        }

        /// <summary>
        /// Runs the record source for its schema only, adds one data set field per distinct column,
        /// keeping the original column as the data field and a cleaned name as the field name, and
        /// returns a map from each column name to "Fields". OLE DB and invalid-operation errors are
        /// logged, and whatever was collected so far is returned.
        /// </summary>
        private static StringDictionary GetFieldNames(DataSet dataSet, string recordSource, FileInfo databaseFile)
        {
            string connectionPrefix = IsAccess2007File(databaseFile) ? CONNECTION_STRING_07 : CONNECTION_STRING;
            string connectionString = connectionPrefix + databaseFile.FullName;

            StringDictionary retVal = null;
            try
            {
                retVal = new StringDictionary();
                using (OleDbConnection connection = new OleDbConnection(connectionString))
                {
                    connection.Open();
                    using (OleDbCommand command = new OleDbCommand(recordSource, connection))
                    {
                        // SchemaOnly returns column metadata without reading rows.
                        using (IDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                        {
                            DataTable schema = reader.GetSchemaTable();
                            if (schema == null)
                            {
                                Trace.WriteLine(Strings.DataSourceSchemaEmptyMessage);
                                return retVal;
                            }

                            foreach (DataRow row in schema.Rows)
                            {
                                string columnName = Convert.ToString(row["ColumnName"]);
                                // Columns whose names differ only by case count as duplicates,
                                // since StringDictionary ignores case.
                                if (!retVal.ContainsKey(columnName))
                                {
                                    dataSet.Fields.Add(new Field(RemoveInvalidNameCharacters(columnName), columnName, null));
                                    retVal.Add(columnName, "Fields");
                                }
                            }
                        }
                    }
                }
                Trace.WriteLine(string.Format(Strings.DataSourceFieldsImportedMessage, retVal.Count));
            }
            catch (OleDbException ex)
            {
                Trace.TraceError(ex.Message);
            }
            catch (InvalidOperationException ex)
            {
                Trace.TraceError(ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Sets border style, color and width for a control or a section, plus padding for text
        /// controls. Sections use the defaults style 0, width 1 and color 0. Padding on each side
        /// is the larger of the margin and the border width minus 2pt, floored at 1pt: a 3pt border
        /// gives 1pt, so a 60 twip (3pt) margin yields 3pt padding and a zero margin yields 1pt.
        /// </summary>
        private static void ConvertRdlStyle(AccessObjectBase accessVisualElement, Style targetStyle)
        {
            byte currentBorderStyle = 0; // Transparent
            byte currentBorderWidth = 1; // Narrow
            int currentBorderColor = 0;  // Black

            var control = accessVisualElement as ControlBase;
            if (control != null)
            {
                currentBorderStyle = control.BorderStyle;
                currentBorderWidth = control.BorderWidth;
                currentBorderColor = control.BorderColor;
            }

            bool hasSpecialEffects;
            targetStyle.BorderStyle.Default = MapBorderStyle(currentBorderStyle, accessVisualElement.SpecialEffect, out hasSpecialEffects);
            Length totaWidth;

            // Any special effect forces a 2pt light grey border and ignores the control's own
            // border color and width.
            if (hasSpecialEffects)
            {
                targetStyle.BorderColor.Default = ExpressionInfo.FromString("LightGrey");
                targetStyle.BorderWidth.Default = ExpressionInfo.FromString("2pt");
                totaWidth = (Length)"2pt";
            }
            else
            {
                targetStyle.BorderColor.Default = ConvertColor(currentBorderColor);
                // Width 0 becomes a 0.25pt border; other widths are taken directly as points.
                if (currentBorderWidth == 0)
                {
                    targetStyle.BorderWidth.Default = ExpressionInfo.FromString(".25pt");
                    totaWidth = (Length)"0.25pt";
                }
                else
                {
                    targetStyle.BorderWidth.Default = ExpressionInfo.FromString(Convert.ToString(currentBorderWidth, CultureInfo.InvariantCulture) + "pt");
                    totaWidth = (Length)(Convert.ToString(currentBorderWidth, CultureInfo.InvariantCulture) + "pt");
                }
            }

            var textBox = accessVisualElement as TextControl;
            if (textBox != null)
            {
                Length totalPaddingTop = Length.FromTwips((float)textBox.TopMargin, Length.Unit.Twip);
                Length totalPaddingBottom = Length.FromTwips((float)textBox.BottomMargin, Length.Unit.Twip);
                Length totalPaddingLeft = Length.FromTwips((float)textBox.LeftMargin, Length.Unit.Twip);
                Length totalPaddingRight = Length.FromTwips((float)textBox.RightMargin, Length.Unit.Twip);
                
                Length borderWidth = totaWidth - (Length)"2pt";
                if (borderWidth < (Length)ONE_POINT)
                    borderWidth = (Length)ONE_POINT;

                targetStyle.PaddingTop = borderWidth < totalPaddingTop ? ExpressionInfo.FromString((string)totalPaddingTop) : ExpressionInfo.FromString((string)borderWidth);
                targetStyle.PaddingBottom = borderWidth < totalPaddingBottom ? ExpressionInfo.FromString((string)totalPaddingBottom) : ExpressionInfo.FromString((string)borderWidth);
                targetStyle.PaddingLeft = borderWidth < totalPaddingLeft ? ExpressionInfo.FromString((string)totalPaddingLeft) : ExpressionInfo.FromString((string)borderWidth);

                if (borderWidth < totalPaddingRight)
                    targetStyle.PaddingRight = ExpressionInfo.FromString((string)totalPaddingRight);
                else
                    targetStyle.PaddingRight = ExpressionInfo.FromString((string)borderWidth);
            }
        }

        /// <summary>
        /// A special effect of 0 maps the border style; values 2 and 3 both give Dashed, 4 to 7
        /// Dotted, and unknown values Solid. Any nonzero special effect sets hasSpecialEffects, and
        /// unknown effects map to None.
        /// </summary>
        private static ExpressionInfo MapBorderStyle(byte borderStyle, byte specialEffect, out bool hasSpecialEffects)
        {
            hasSpecialEffects = false;
            string borderStyleStr;
            switch (specialEffect)
            {
                case 0:
                    switch (borderStyle)
                    {
                        case 0:
                            borderStyleStr = "None";
                            break;
                        case 1:
                            borderStyleStr = "Solid";
                            break;
                        case 2:
                        case 3:
                            borderStyleStr = "Dashed";
                            break;
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                            borderStyleStr = "Dotted";
                            break;
                        default:
                            borderStyleStr = "Solid";
                            break;
                    }
                    break;
                case 1:
                    borderStyleStr = "Outset";
                    hasSpecialEffects = true;
                    break;
                case 2:
                    borderStyleStr = "Inset";
                    hasSpecialEffects = true;
                    break;
                case 3:
                    borderStyleStr = "Groove";
                    hasSpecialEffects = true;
                    break;
                default:
                    borderStyleStr = "None";
                    hasSpecialEffects = true;
                    break;
            }
            return ExpressionInfo.FromString(borderStyleStr);
        }

        /// <summary>
        /// Value 2 and any other unlisted value give AutoSize.
        /// </summary>
        private static ImageSizing MapSizeMode(byte sizeMode)
        {
            switch (sizeMode)
            {
                case 0:          // Clip
                    return ImageSizing.Clip;
                case 1:          // Stretch
                    return ImageSizing.Fit;
                case 3:          // Zoom
                    return ImageSizing.FitProportional;
                default:
                    return ImageSizing.AutoSize;
            }
        }

        /// <summary>
        /// OLE colors are stored in BGR order; ColorTranslator handles that, and the result is a
        /// color name when the color is named, otherwise an HTML hex string.
        /// </summary>
        private static ExpressionInfo ConvertColor(int color)
        {
            Color currentColor = ColorTranslator.FromOle(color);

            if (currentColor.IsNamedColor)
            {
                currentColor = ColorTranslator.FromOle(color);
                return ExpressionInfo.FromString(currentColor.Name);
            }
            return ExpressionInfo.FromString(ColorTranslator.ToHtml(ColorTranslator.FromOle(color)));
        }

        /// <summary>
        /// Hidden is the inverse of Visible, written in lower case, e.g. true gives "false".
        /// </summary>
        private static ExpressionInfo ConvertVisibleToExpression(bool accessVisible)
        {
            return ExpressionInfo.FromString((!accessVisible).ToString().ToLower(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Maps an Access format to a .NET format string, or to an IIF expression for Yes/No,
        /// True/False and On/Off, built from the control source with every "=" removed. Numeric
        /// names map to standard letters and get the decimal places appended unless they are 255,
        /// e.g. Currency with 2 gives "C2". For any other format, 255 returns it unchanged, 0 gives
        /// "0", 1 to 15 give "0." plus that many zeros, e.g. 3 gives "0.000", and larger values
        /// give "".
        /// </summary>
        private static string ConvertFormat(string controlSource, string format, byte decimalPlaces)
        {
            bool isCultureFree = true;

            // Lower-case "mmm" means month here, so it is made upper case before matching.
            format = format.Replace("mmm", "MMM");

            switch (format)
            {
                case "Yes/No":
                    {
                        string stringToReplace = controlSource.Replace("=", "");
                        return string.Format(CultureInfo.InvariantCulture, "=IIF({0},\"Yes\",\"No\")", stringToReplace);
                    }

                case "True/False":
                    {
                        string stringToReplace = controlSource.Replace("=", "");
                        return string.Format(CultureInfo.InvariantCulture, "=IIF({0},\"True\",\"False\")", stringToReplace);
                    }

                case "On/Off":
                    {
                        string stringToReplace = controlSource.Replace("=", "");
                        return string.Format(CultureInfo.InvariantCulture, "=IIF({0},\"On\",\"Off\")", stringToReplace);
                    }

                case "Medium Date":
                    return "dd-MMM-yy";

                case "Scientific":
                    format = "E";
                    break;

                case "Currency":
                    format = "C";
                    break;

                case "Fixed":
                    format = "F";
                    break;

                case "Percent":
                    format = "P";
                    break;

                case "Standard":
                    format = "N";
                    break;

                case "Short Time":
                    return "HH:mm";

                case "Euro":
                    return "€0.00";

                case "Medium Time":
                    return "t";

                case "Long Date":
                    return "D";

                case "Short Date":
                    return "d";

                // The control source picks the pattern: Date() gives a short date, Time() a long
                // time, anything else "G".
                case "General Date":
                    if (controlSource.IndexOf("Date()") > -1)
                        return "d";

                    return controlSource.IndexOf("Time()") > -1 ? "T" : "G";

                case "Long Time":
                    return "T";

                case "General Number":
                    format = "G";
                    break;

                default:
                    isCultureFree = false;
                    break;
            }

            if (!isCultureFree)
            {
                if (decimalPlaces == 255)
                    return format;

                if (decimalPlaces == 0)
                    return "0";

                if (decimalPlaces > 0 && decimalPlaces < 16)
                {
                    StringBuilder temp = new StringBuilder("0.", 17);
                    return temp.Append('0', decimalPlaces).ToString();
                }

                return "";
            }

            if (decimalPlaces != 255)
                return format + decimalPlaces.ToString(CultureInfo.InvariantCulture);

            return format;
        }

        /// <summary>
        /// Turns a control source into a value expression. A plain name becomes
        /// "=Fields!name.Value"; an expression starting with "=" is rewritten by ReplaceFields.
        /// RunningSum 1 wraps the value in RunningValue over the group list, any other nonzero
        /// value over the data set, e.g. "Amount" with 1 in listOuterGroup1 gives
        /// =RunningValue(Fields!Amount.Value, Sum, "listOuterGroup1"). Each Fields! reference is
        /// then resolved to a field, report item or parameter.
        /// </summary>
        private ExpressionInfo ConvertToExpression(string controlSource, byte runningSum, string groupListName)
        {
            if (!string.IsNullOrEmpty(controlSource))
            {
                if (runningSum == 0)
                {
                    if (controlSource[0] == '=')
                    {
                        ReplaceFields(ref controlSource);
                    }
                    else
                    {
                        controlSource = string.Format(CultureInfo.InvariantCulture, "=Fields!{0}.Value", controlSource);
                    }
                }
                else if (runningSum == 1)
                {
                    if (controlSource[0] == '=')
                    {
                        ReplaceRunningFields(ref controlSource, groupListName);
                    }
                    else
                    {
                        controlSource = string.Format(CultureInfo.InvariantCulture, "=RunningValue(Fields!{0}.Value, Sum, \"{1}\")", controlSource, groupListName);
                    }
                }
                else
                {
                    if (controlSource[0] == '=')
                    {
                        ReplaceRunningFields(ref controlSource, DATASET_NAME);
                    }
                    else
                    {
                        controlSource = string.Format(CultureInfo.InvariantCulture, "=RunningValue(Fields!{0}.Value, Sum, \"{1}\")", controlSource, DATASET_NAME);
                    }
                }
            }

            // The lazy group stops at the first ".Value", so "Fields!A.Value+Fields!B.Value"
            // yields A and then B.
            Regex noErrorShallPass = new Regex(
                @"
				Fields\!				# Find the beginning keyword of 'Field!'
				(?<field>.+?)			# Grab all characters and name the word 'field'.  This allows for foreign characters
				\.Value					# Character reading ends at .Value", RegexOptions.IgnorePatternWhitespace);

            foreach (Match field in noErrorShallPass.Matches(controlSource))
            {
                BuildParametersAndGlobalObjects(field, ref controlSource);
            }
            return ExpressionInfo.FromString(controlSource);
        }

        private void BuildParametersAndGlobalObjects(Match field, ref string controlSource)
        {
            string accessField = field.Groups["field"].ToString();

            if (!this._globalObjectCollection.ContainsKey(accessField))
            {
                this._globalObjectCollection.Add(accessField, "Parameters");

                string transformedControlSource = RemoveInvalidNameCharacters(accessField);
                transformedControlSource = string.Format(CultureInfo.InvariantCulture, "P_{0}_", transformedControlSource);

                ReportParameter parameter = new ReportParameter()
                {
                    Name = transformedControlSource,
                    Nullable = true,
                    Prompt = accessField,
                };
                this._targetReport.Report.ReportParameters.Add(parameter);

                var queryParameter = new QueryParameter()
                {
                    Name = "@" + accessField,
                    Value = ExpressionInfo.FromString(string.Format(CultureInfo.CurrentCulture, "=Parameters!{0}.Value", transformedControlSource))
                };

                // Check if the Query parameters have already been set
                if (this._targetReport.Report.DataSets[0].Query.QueryParameters.Count == 0)
                    this._targetReport.Report.DataSets[0].Query.DataSourceName = DATASOURCE_NAME;

                this._targetReport.Report.DataSets[0].Query.QueryParameters.Add(queryParameter);

                _parameters.Add(accessField, transformedControlSource);
            }

            // A really hacky way to prefix global objects (i.e textboxes) with ReportItems and global parameters with Parameters.
            // The Globalobjects with suppliment ReportItems refer to the textboxes and the non textbox objects contained in the Page Header and Footer
            if (this._globalObjectCollection[accessField] == "ReportItems" || this._inPageHeaderFooterMode && this._pageHeaderFooterObjectSuppliment[accessField] == "ReportItems")
            {
                // Since && binds tighter than ||, a supplement entry is used only in page header
                // or footer mode; Replace changes every occurrence of the reference in the string.
                controlSource = controlSource.Replace(string.Format(CultureInfo.InvariantCulture, "Fields!{0}.Value", accessField), string.Format(CultureInfo.InvariantCulture, "ReportItems!{0}.Value", RemoveInvalidNameCharacters(accessField)));
            }
            else if (this._globalObjectCollection[accessField] == "Parameters")
            {
                controlSource = controlSource.Replace(string.Format(CultureInfo.InvariantCulture, "Fields!{0}.Value", accessField), string.Format(CultureInfo.InvariantCulture, "Parameters!{0}.Value", _parameters[accessField]));
            }
            else
            {
                // Data fields keep the Fields! form but use the cleaned field name, matching the
                // field names set in GetFieldNames.
                controlSource = controlSource.Replace(string.Format(CultureInfo.InvariantCulture, "Fields!{0}.Value", accessField), string.Format(CultureInfo.InvariantCulture, "Fields!{0}.Value", RemoveInvalidNameCharacters(accessField)));
            }
        }

        /// <summary>
        /// Builds the group expression: the source is first converted like a plain value, then
        /// wrapped by the GroupOn value. Quarter and week add 4 or 53 times the year so equal
        /// periods in different years stay apart, e.g. quarter 2 of 2020 gives 8082. Custom divides
        /// by the interval, e.g. 37 with interval 10 gives group 3. Values other than 1 to 9 keep
        /// the plain value.
        /// </summary>
        private ExpressionInfo ConvertToExpressionGroup(string source, int groupOn, long groupInterval)
        {
            string intermediateValue = source;

            // An empty source gives an empty group expression and skips parameter registration.
            if (string.IsNullOrEmpty(intermediateValue))
                return ExpressionInfo.FromString(intermediateValue);

            // Converting again registers parameters only once, since the name was already added
            // during the sort expression.
            intermediateValue = (string)ConvertToExpression(intermediateValue, 0, "");

            if (groupOn == 1) // Prefix group
            {
                // The prefix form appends to the whole expression, leading "=" included.
                intermediateValue = string.Format(CultureInfo.InvariantCulture, "{0}.substring(0, {1})", intermediateValue, groupInterval);
            }
            else if (groupOn == 2) // Year
            {
                // Trim removes "=" from both ends before the value is nested inside the function
                // call.
                intermediateValue = string.Format(CultureInfo.InvariantCulture, "=Year({0})", intermediateValue.Trim('='));
            }
            else if (groupOn == 3) // Qtr
            {
                intermediateValue = string.Format(CultureInfo.InvariantCulture, "=DatePart(\"q\", {0}) + 4 * Year({0})", intermediateValue.Trim('='));
            }
            else if (groupOn == 4) // Month
            {
                intermediateValue = string.Format(CultureInfo.InvariantCulture, "=Month({0})", intermediateValue.Trim('='));
            }
            else if (groupOn == 5) // Week
            {
                intermediateValue = string.Format(CultureInfo.InvariantCulture, "=DatePart(\"ww\", {0}) + 53 * Year({0})", intermediateValue.Trim('='));
            }
            else if (groupOn == 6) // Day
            {
                intermediateValue = string.Format(CultureInfo.InvariantCulture, "=Day({0})", intermediateValue.Trim('='));
            }
            else if (groupOn == 7) // Hour
            {
                intermediateValue = string.Format(CultureInfo.InvariantCulture, "=Hour({0})", intermediateValue.Trim('='));
            }
            else if (groupOn == 8) // Minute
            {
                intermediateValue = string.Format(CultureInfo.InvariantCulture, "=Minute({0})", intermediateValue.Trim('='));
            }
            else if (groupOn == 9) // Custom
            {
                intermediateValue = string.Format(CultureInfo.InvariantCulture, "=Int(({0}) / {1})", intermediateValue.Trim('='), groupInterval);
            }

            return ExpressionInfo.FromString(intermediateValue);
        }

        /// <summary>
        /// This method performs the replacements for the special formulations contained in ACCESS control source converting them to RDL actions
        /// [Page] to Globals.PageNumber    Displays the current page number.
        /// [Pages] to Globals.TotalPages   Displays the total number of pages in a report.
        /// mmm to MMM      Displays the month (first 3 chars in this case).
        /// Null to System.DBNull.Value     Represents null value.
        /// [   to Fields!  Ascertains that the next word is a reference to a field.
        /// ]   to .Value   Ascertains that the previous word was a reference to a field.
        /// Date() to Today()       Displays the current disk system date.
        /// General Date to Short Date  Current month/day/year - 3 - 18 - 72.
        /// Medium Date to ddmmm-yy         Current day/month/year - 18 - Mar - 72.
        /// Time() to TimeOfDay()           Displays the current disk system time.
        /// Short Time to HH:mm             Current hour/minutes - 09:32.
        /// Medium Time to Short Time       Copy Mapping of (Medium Time -> Short Time) because Access can distinguish them.        
        /// </summary>
        /// <param name="source"></param>
        private static void ReplaceFields(ref string source)
        {
            // [Page] and [Pages] must be replaced before the generic bracket rewrite, otherwise
            // they would become Fields!Page.Value and Fields!Pages.Value.
            source = source.Replace("[Page]", "Globals.PageNumber");
            source = source.Replace("[Pages]", "Globals.TotalPages");
            source = source.Replace("mmm", "MMM");
            // Word boundaries keep names such as "Nullable" or "IsNull" unchanged.
            source = Regex.Replace(source, @"\bNull\b", "System.DBNull.Value");
            // Every bracket is rewritten, so "=[Qty]*[Price]" becomes
            // "=Fields!Qty.Value*Fields!Price.Value".
            source = source.Replace("[", "Fields!");
            source = source.Replace("]", ".Value");
            // When both Date() and Time() appear, only the Date() branch runs.
            if (source.IndexOf("Date()") > -1)
            {
                source = source.Replace("Date()", "Today()");
                source = source.Replace("General Date", "Short Date");
                source = source.Replace("Medium Date", "dd-MMM-yy");
            }
            else if (source.IndexOf("Time()") > -1)
            {
                source = source.Replace("Time()", "TimeOfDay()");
                source = source.Replace("General Date", "Long Time");
                source = source.Replace("Short Time", "HH:mm");
                source = source.Replace("Medium Time", "Short Time");
            }
            else
            {
                source = source.Replace("General Date", "G");
                source = source.Replace("Medium Date", "dd-MMM-yy");
                source = source.Replace("Short Time", "HH:mm");
                source = source.Replace("Medium Time", "Short Time");
            }
        }

        /// <summary>
        /// Turns an aggregate expression into a running value. After ReplaceFields, the text
        /// between "=" and the first "(" is taken as the aggregate and moved inside before the last
        /// ")" together with the scope. Example: "=Sum([Amount])" becomes
        /// =RunningValue(Fields!Amount.Value, Sum, "listOuterGroup1").
        /// </summary>
        private static void ReplaceRunningFields(ref string source, string groupListName)
        {
            if (source.IndexOf('=') != 0)
                return;

            ReplaceFields(ref source);

            // Get the function name in front of the first parenthesis so that it can be replaced with RunningValue
            int index = source.IndexOf('(');
            // Without "(", or with "(" right after "=", the expression keeps its ReplaceFields
            // form with no running value.
            if (index < 2)
                return;

            string reservedWord = source.Substring(1, index - 1);
            source = "=RunningValue" + source.Substring(index);

            index = source.LastIndexOf(')');
            source = source.Insert(index, string.Format(", {0}, \"{1}\"", reservedWord, groupListName));
        }

        /// <summary>
        /// Value 0 and unlisted values add no page break.
        /// </summary>
        private static void ConvertForceNewPageRect(byte forceNewPage, Container parentRect)
        {
            switch (forceNewPage)
            {
                case 1:
                    // Force page at the start
                    parentRect.PageBreakAtStart = true;
                    break;
                case 2:
                    // Force page at the end
                    parentRect.PageBreakAtEnd = true;
                    break;
                case 3:
                    // Force page at the start and end
                    parentRect.PageBreakAtStart = true;
                    parentRect.PageBreakAtEnd = true;
                    break;
            }
        }

        /// <summary>
        /// Same mapping as ConvertForceNewPageRect, applied to a band.
        /// </summary>
        private static void ConvertForceNewPageBL(byte forceNewPage, ReportBand parentBand)
        {
            switch (forceNewPage)
            {
                case 1:
                    // Force page at the start
                    parentBand.PageBreakAtStart = true;
                    break;
                case 2:
                    // Force page at the end
                    parentBand.PageBreakAtEnd = true;
                    break;
                case 3:
                    // Force page at the start and end
                    parentBand.PageBreakAtStart = true;
                    parentBand.PageBreakAtEnd = true;
                    break;
            }
        }

        /// <summary>
        /// Unboxing to byte requires the boxed value to be exactly a byte, otherwise an
        /// InvalidCastException is thrown.
        /// </summary>
        private static void ConvertForceNewPageList(object forceNewPage, List parentList)
        {
            byte forceNewPageByte = (byte)forceNewPage;
            switch (forceNewPageByte)
            {
                case 1:
                    // Force page at the start
                    parentList.PageBreakAtStart = true;
                    break;
                case 2:
                    // Force page at the end
                    parentList.PageBreakAtEnd = true;
                    break;
                case 3:
                    // Force page at the start and end
                    parentList.PageBreakAtStart = true;
                    parentList.PageBreakAtEnd = true;
                    break;
            }
        }

        /// <summary>
        /// Value 0 and any unlisted value map to General alignment.
        /// </summary>
        private static ExpressionInfo ConvertTextAlign(byte textAlign)
        {
            string formattedAlignment;
            switch (textAlign)
            {
                case 1:
                    formattedAlignment = "Left";
                    break;
                case 2:
                    formattedAlignment = "Center";
                    break;
                case 3:
                    formattedAlignment = "Right";
                    break;
                default:
                    formattedAlignment = "General";
                    break;
            }
            return ExpressionInfo.FromString(formattedAlignment);
        }

        /// <summary>
        /// Sets the report's page size from a printer paper code; codes not listed leave both width
        /// and height as Length.Empty.
        /// </summary>
        private void ConvertPaperSize(int paperSize)
        {
            Length width = Length.Empty;
            Length height = Length.Empty;
            switch (paperSize)
            {
                case 1:
                    //vbPRPSLetter
                    width = (Length)"8.5in";
                    height = (Length)"11in";
                    break;
                case 2:
                    //vbPRPSLetterSmall
                    width = (Length)"8.5in";
                    height = (Length)"11in";
                    break;
                case 18:
                    //vbPRPSNote
                    width = (Length)"8.5in";
                    height = (Length)"11in";
                    break;
                case 3:
                    //vbPRPSTabloid
                    width = (Length)"11in";
                    height = (Length)"17in";
                    break;
                case 17:
                    //vbPRPS11x17
                    width = (Length)"11in";
                    height = (Length)"17in";
                    break;
                case 4:
                    //vbPRPSLedger
                    width = (Length)"17in";
                    height = (Length)"11in";
                    break;
                case 5:
                    //vbPRPSLegal
                    width = (Length)"8.5in";
                    height = (Length)"14in";
                    break;
                case 6:
                    //vbPRPSStatement
                    width = (Length)"5.5in";
                    height = (Length)"8.5in";
                    break;
                case 7:
                    //vbPRPSExecutive
                    width = (Length)"7.25in";
                    height = (Length)"10.5in";
                    break;
                case 8:
                    //vbPRPSA3
                    width = (Length)"297mm";
                    height = (Length)"420mm";
                    break;
                case 9:
                    //vbPRPSA4
                    width = (Length)"210mm";
                    height = (Length)"297mm";
                    break;
                case 10:
                    //vbPRPSA4Small
                    width = (Length)"210mm";
                    height = (Length)"297mm";
                    break;
                case 11:
                    //vbPRPSA5
                    width = (Length)"148mm";
                    height = (Length)"210mm";
                    break;
                case 12:
                    //vbPRPSB4
                    width = (Length)"250mm";
                    height = (Length)"353mm";
                    break;
                case 33:
                    //VbPrPSEnvB4
                    width = (Length)"250mm";
                    height = (Length)"353mm";
                    break;
                case 13:
                    //vbPRPSB5
                    width = (Length)"176mm";
                    height = (Length)"250mm";
                    break;
                case 34:
                    //VbPrPSEnvB5
                    width = (Length)"176mm";
                    height = (Length)"250mm";
                    break;
                case 14:
                    //vbPRPSFolio
                    width = (Length)"8.5in";
                    height = (Length)"13in";
                    break;
                case 15:
                    //vbPRPSQuarto
                    width = (Length)"215mm";
                    height = (Length)"275mm";
                    break;
                case 16:
                    //vbPRPST10x14
                    width = (Length)"10in";
                    height = (Length)"14in";
                    break;

                case 19:
                    //vbPRPSEnvelope #9
                    width = (Length)"3.875in";
                    height = (Length)"8.875in";
                    break;

                case 20:
                    //vbPRPSEnvelope #10
                    width = (Length)"4.125in";
                    height = (Length)"9.5in";
                    break;

                case 21:
                    //vbPRPSEnvelope #11
                    width = (Length)"4.5in";
                    height = (Length)"10.375in";
                    break;

                case 22:
                    //vbPRPSEnvelope #12
                    width = (Length)"4.75in";
                    height = (Length)"11in";
                    break;

                case 23:
                    //vbPRPSEnvelope #14
                    width = (Length)"5in";
                    height = (Length)"11.5in";
                    break;

                case 24:
                    //VbPrPSCSheet
                    width = (Length)"17in";
                    height = (Length)"22in";
                    break;
                case 25:
                    //VbPrPSDSheet
                    width = (Length)"22in";
                    height = (Length)"34in";
                    break;
                case 26:
                    //VbPrPSESheet
                    width = (Length)"34in";
                    height = (Length)"44in";
                    break;
                case 27:
                    //VbPrPSEnvDL
                    width = (Length)"110mm";
                    height = (Length)"220mm";
                    break;
                case 28:
                    //VbPrPSEnvC5
                    width = (Length)"162mm";
                    height = (Length)"229mm";
                    break;
                case 29:
                    //VbPrPSEnvC3
                    width = (Length)"324mm";
                    height = (Length)"458mm";
                    break;
                case 30:
                    //VbPrPSEnvC4
                    width = (Length)"229mm";
                    height = (Length)"324mm";
                    break;
                case 31:
                    //VbPrPSEnvC6
                    width = (Length)"114mm";
                    height = (Length)"162mm";
                    break;
                case 32:
                    //VbPrPSEnvC65
                    width = (Length)"114mm";
                    height = (Length)"229mm";
                    break;
                case 35:
                    //VbPrPSEnvB6
                    width = (Length)"176mm";
                    height = (Length)"125mm";
                    break;
                case 36:
                    //VbPrPSEnvItaly
                    width = (Length)"110mm";
                    height = (Length)"230mm";
                    break;
                case 37:
                    //VbPrPSEnvMonarch
                    width = (Length)"3.875in";
                    height = (Length)"7.5in";
                    break;
                case 38:
                    //VbPrPSEnvPersonal
                    width = (Length)"3.625in";
                    height = (Length)"6.5in";
                    break;
                case 39:
                    //VbPrPSFanfoldUS
                    width = (Length)"14.875in";
                    height = (Length)"11in";
                    break;
                case 40:
                    //VbPrPSFanfoldStdGerman
                    width = (Length)"8.5in";
                    height = (Length)"12in";
                    break;
                case 41:
                    //VbPrPSFanfoldLglGerman
                    width = (Length)"8.5in";
                    height = (Length)"13in";
                    break;
            }

            this._targetReport.Report.PageWidth = width;
            this._targetReport.Report.PageHeight = height;
        }
    }
}
