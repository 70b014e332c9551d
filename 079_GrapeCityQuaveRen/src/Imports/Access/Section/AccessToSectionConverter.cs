/*
 * Converts Access reports, reached through an automation wrapper, into SectionReport objects.
 * ConvertReports opens each named report, or every report when no names are given. ConvertReport
 * then gives a fresh report an OLE DB data source, the report module as a commented-out script,
 * the sections and their controls, and finally page settings. Every helper works on the
 * _accessReport and _sectionReport fields, which each conversion replaces, so one instance
 * converts only one report at a time. Controls are sent to converter delegates keyed by their
 * exact runtime type, and every twip length is divided by 1440 to give inches. Progress is raised
 * only while detail-section controls are copied, and a false reply from the handler aborts the
 * import.
 */
namespace GrapeCity.QuaveRen.Imports.Access.Section
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using AccessWrapper;
    using AccessWrapper.Controls;
    using GrapeCity.QuaveRen;
    using GrapeCity.QuaveRen.Data;
    using GrapeCity.QuaveRen.Document.Section;
    using GrapeCity.QuaveRen.SectionReportModel;
    using TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment;

    /// <summary>
    /// Converts Access report into an instance of <see cref="SectionReport"/>.
    /// </summary>
    internal sealed class AccessToSectionConverter
    {
        /// <summary>
        /// Prefix used for any database file whose extension is not .accdb. The file's full path is
        /// appended directly after "Data Source=" to form the connection string.
        /// </summary>
        private const string CONNECTION_STRING = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";
        /// <summary>
        /// Prefix used instead of CONNECTION_STRING when IsAccess2007File finds a .accdb extension,
        /// compared case-insensitively.
        /// </summary>
        private const string CONNECTION_STRING_07 = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=";
        /// <summary>
        /// Twips per inch. Control positions and sizes are divided by it to get inches, so a Left
        /// of 720 twips becomes 0.5 inch. Section heights and margins divide by the literal 1440
        /// instead, which gives the same result.
        /// </summary>
        private const float TWIP = 1440f;
        /// <summary>
        /// Creates named sections and controls. The public constructor always supplies a
        /// ComponentsFactory.
        /// </summary>
        private readonly ISectionComponentsFactory _componentsFactory;
        private readonly AccessApplication _accessApplication;
        private readonly FileInfo _databaseFile;
        /// <summary>
        /// Access report being converted. ConvertReport reassigns it, and every Copy and IsThere
        /// helper reads it, so those helpers are only meaningful during a ConvertReport call.
        /// </summary>
        private AccessReport _accessReport;
        /// <summary>
        /// Target report being built. ConvertReport replaces it with a new instance each time, so
        /// earlier results returned to the caller are not touched by later conversions.
        /// </summary>
        private SectionReport _sectionReport;

        /// <summary>
        /// Keyed by exact control type. A control of any other type, including a subclass of a key,
        /// is traced by CopyControls and not converted.
        /// </summary>
        private Dictionary<Type, Func<object, ARControl>> _converters;

        #region ctors
        /// <summary>
        /// Builds the dispatch table used by CopyControls. Each lambda casts the boxed control to
        /// its key type; that cast holds because lookups use control.GetType(). The lambdas capture
        /// this instance, so they read the current _componentsFactory when they run.
        /// </summary>
        private void InitConverters()
        {
            _converters = new Dictionary<Type, Func<object, ARControl>>
                {
                    { typeof(AccessEmbeddedImage), (obj) => CopyImage((AccessEmbeddedImage)obj) },
                    { typeof(AccessLabel), (obj) => CopyLabel((AccessLabel)obj) },
                    { typeof(AccessLine), (obj) => CopyLine((AccessLine)obj) },
                    { typeof(AccessPagebreak), (obj) => CopyPageBreak((AccessPagebreak)obj) },
                    { typeof(AccessRectangle), (obj) => CopyRectangle((AccessRectangle)obj) },
                    { typeof(AccessSubreport), (obj) => CopySubReport((AccessSubreport)obj) },
                    { typeof(AccessTextbox), (obj) => CopyTextBox((AccessTextbox)obj) },
                    { typeof(AccessCheckbox), (obj) => CopyCheckBox((AccessCheckbox)obj) }
                };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessToSectionConverter"/> class. 
        /// </summary>
        /// <param name="accessApplication">The <see cref="AccessWrapper.AccessApplication"/> object</param>
        /// <param name="databaseFile">The database file info.</param>
        public AccessToSectionConverter(AccessApplication accessApplication, FileInfo databaseFile)
            : this(new ComponentsFactory(), accessApplication, databaseFile)
        {
        }

        /// <summary>
        /// Stores the collaborators and builds the converter table, so the table exists before the
        /// first ConvertReports call.
        /// </summary>
        private AccessToSectionConverter(
            ISectionComponentsFactory componentsFactory,
            AccessApplication accessApplication,
            FileInfo databaseFile)
        {
            _componentsFactory = componentsFactory;
            _accessApplication = accessApplication;
            _databaseFile = databaseFile;
            InitConverters();
        }
        #endregion

        /// <summary>
        /// Occurs when processing progress changes.
        /// </summary>
        public event Func<int, bool> Progress;

        /// <summary>
        /// Converts all Access reports present in an Access database.
        /// </summary>
        /// <param name="reportNames">The array of report names to be converted.</param> 
        /// <returns>The converted reports.</returns>
        public IEnumerable<SectionReport> ConvertReports(string[] reportNames)
        {
            // A null or empty array means that every report returned by GetReportList is
            // converted.
            if(reportNames == null || reportNames.Length == 0)
                reportNames = _accessApplication.GetReportList();

            // This is an iterator, so nothing is opened until the caller enumerates. Each report
            // is converted only when the caller asks for the next element.
            foreach(string reportName in reportNames)
            {
                // The yield sits inside this using block. The Access report therefore stays open
                // until the caller advances the enumerator or disposes it, and is closed then.
                using (AccessReport accessReport = _accessApplication.OpenReport(reportName))
                {
                    var sectionReport = ConvertReport(accessReport);
                    // The requested report name overrides any name set during conversion, on both
                    // the report and its document.
                    sectionReport.Name = reportName;
                    sectionReport.Document.Name = reportName;
                    yield return sectionReport;
                }
            }
        }

        /// <summary>
        /// Steps run in this order: data source, module script, sections, page settings.
        /// CopyPageSettings looks for the Detail section to set its column count, so it must run
        /// after CopyReportSections, which may be the step that adds that section.
        /// </summary>
        private SectionReport ConvertReport(AccessReport accessReport)
        {
            _sectionReport = new SectionReport();
            _accessReport = accessReport;

            // The record source, after ConvertUtils processing, becomes the SQL text of the OLE DB
            // data source.
            string convertedRecordSource = ConvertUtils.ConvertRecordSource(_accessReport.RecordSource);
            CopyDataInfo(convertedRecordSource, _databaseFile);

            // Errors from the source, section or page copy, cancellation included, are passed on to
            // the caller, so a partly built report is never returned as a complete one.
            try
            {
                ImportSource();
                CopyReportSections();
                CopyPageSettings();
            }
            catch (Exception)
            {
                ////conversion error
                throw;
            }

            return _sectionReport;
        }

        /// <summary>
        /// Picks the provider prefix from the file extension and appends the full path. For
        /// example, C:\db\sales.accdb uses CONNECTION_STRING_07 with "C:\db\sales.accdb" appended.
        /// The recordSource text is assigned unchanged as the SQL.
        /// </summary>
        private void CopyDataInfo(string recordSource, FileSystemInfo databaseFile)
        {
            var dataSource = new OleDBDataSource();

            string connectionPrefix = IsAccess2007File(databaseFile) ? CONNECTION_STRING_07 : CONNECTION_STRING;
            dataSource.ConnectionString = connectionPrefix + databaseFile.FullName;
            dataSource.SQL = recordSource;

            _sectionReport.DataSource = dataSource;
        }

        private static bool IsAccess2007File(FileSystemInfo info)
        {
            // Extension includes the leading dot and is lowercased with the invariant culture.
            // ".ACCDB" matches; ".mdb" or a file with no extension does not.
            return info.Extension.ToLower(CultureInfo.InvariantCulture).Equals(".accdb");
        }

        /// <summary>
        /// Printer margins arrive in twips; dividing by 1440 gives inches, so a TopMargin of 720
        /// becomes 0.5. Any exception in the try block, including one from OpenPrinter, skips the
        /// remaining steps and sets PrintWidth to 6.5. Values already assigned before the failure
        /// stay in place. The printer is disposed in finally whether or not the block succeeds.
        /// </summary>
        private void CopyPageSettings()
        {
            AccessPrinter accessPrinter = null;
            try
            {
                accessPrinter = _accessReport.OpenPrinter();

                //TWIP = 1440
                _sectionReport.PageSettings.Margins.Top = Convert.ToSingle(accessPrinter.TopMargin) / 1440;
                _sectionReport.PageSettings.Margins.Bottom = Convert.ToSingle(accessPrinter.BottomMargin) / 1440;
                _sectionReport.PageSettings.Margins.Left = Convert.ToSingle(accessPrinter.LeftMargin) / 1440;
                _sectionReport.PageSettings.Margins.Right = Convert.ToSingle(accessPrinter.RightMargin) / 1440;

                // Takes the first Detail section found. Without one, the column count is not
                // copied.
                Detail detail = null;
                foreach (Section section in _sectionReport.Sections)
                {
                    if (section is Detail)
                    {
                        detail = section as Detail;
                        break;
                    }
                }
                if (detail != null)
                    detail.ColumnCount = Convert.ToInt32(accessPrinter.ColumnCount);
                // Runs before the width logic. It writes paper width and height but not
                // PrintWidth.
                ConvertPaperSize(accessPrinter.PaperSize);

                // Starts from the report's current print width. The Access column width replaces
                // it when the printer is not at its default size, or when that column width is
                // wider. With a default-size printer and a current width of 6.5, a ColumnWidth of
                // 8640 twips (6 inches) keeps 6.5, while 10080 twips (7 inches) gives 7.
                float detailWidth = _sectionReport.PrintWidth;
                float accessPrintWidth = Convert.ToSingle(accessPrinter.ColumnWidth) / 1440;

                //1440 - twips ( twip is the measurement unit, which is used for widths of controls)
                if (!accessPrinter.IsDefaultSize || accessPrintWidth > detailWidth)
                    detailWidth = accessPrintWidth;

                _sectionReport.PrintWidth = detailWidth;
            }
            catch
            {
                // Fallback width, in inches, used whenever any printer step throws.
                _sectionReport.PrintWidth = 6.5f;
            }
            finally
            {
                if (accessPrinter != null)
                    accessPrinter.Dispose();
            }
        }

        /// <summary>
        /// Maps the printer's paper-size code to paper width and height in inches. Codes that share
        /// a case get identical dimensions; for example, 3 gives 11 × 17 while 4 gives the rotated
        /// 17 × 11. A code with no case, such as 0 or anything above 41, leaves both values at 0,
        /// and those zeros are still written to PageSettings.
        /// </summary>
        private void ConvertPaperSize(int paperSize)
        {
            float width = 0;
            float height = 0;

            switch (paperSize)
            {
                case 1:
                case 2:
                case 18:
                    width = 8.5f;
                    height = 11f;
                    break;

                case 3:
                case 17:
                    width = 11f;
                    height = 17f;
                    break;

                case 4:
                    width = 17f;
                    height = 11f;
                    break;

                case 5:
                    width = 8.5f;
                    height = 14f;
                    break;

                case 6:
                    width = 5.5f;
                    height = 8.5f;
                    break;

                case 7:
                    width = 7.25f;
                    height = 10.5f;
                    break;

                case 8:
                    width = 11.7f;
                    height = 16.548f;
                    break;

                case 9:
                case 10:
                    width = 8.274f;
                    height = 11.7f;
                    break;

                case 11:
                    width = 5.8312f;
                    height = 8.274f;
                    break;
                case 12:
                case 33:
                    width = 9.85f;
                    height = 12.90819f;
                    break;

                case 13:
                case 34:
                    width = 6.93439f;
                    height = 9.85f;
                    break;

                case 14:
                    width = 8.5f;
                    height = 13f;
                    break;

                case 15:
                    width = 8.471f;
                    height = 10.8349f;
                    break;

                case 16:
                    width = 10f;
                    height = 14f;
                    break;

                case 19:
                    width = 3.875f;
                    height = 8.875f;
                    break;

                case 20:
                    width = 4.125f;
                    height = 9.5f;
                    break;

                case 21:
                    width = 4.5f;
                    height = 10.375f;
                    break;

                case 22:
                    width = 4.75f;
                    height = 11f;
                    break;

                case 23:
                    width = 5f;
                    height = 11.5f;
                    break;
                case 24:
                    width = 17f;
                    height = 22f;
                    break;

                case 25:
                    width = 22f;
                    height = 34f;
                    break;

                case 26:
                    width = 34f;
                    height = 44f;
                    break;

                case 27:
                    width = 4.334f;
                    height = 8.668f;
                    break;

                case 28:
                    width = 6.3828f;
                    height = 9.02259f;
                    break;

                case 29:
                    width = 12.7656f;
                    height = 18.04519f;
                    break;

                case 30:
                    width = 9.02259f;
                    height = 12.7656f;
                    break;

                case 31:
                    width = 4.4916f;
                    height = 6.3828f;
                    break;

                case 32:
                    width = 4.4916f;
                    height = 9.02259f;
                    break;

                case 35:
                    width = 6.93439f;
                    height = 4.925f;
                    break;

                case 36:
                    width = 4.334f;
                    height = 9.062f;
                    break;

                case 37:
                    width = 3.875f;
                    height = 7.5f;
                    break;

                case 38:
                    width = 3.625f;
                    height = 6.5f;
                    break;

                case 39:
                    width = 14.875f;
                    height = 11;
                    break;

                case 40:
                    width = 8.5f;
                    height = 12;
                    break;

                case 41:
                    width = 8.5f;
                    height = 13f;
                    break;
            }

            // Written unconditionally, including the 0 × 0 result for an unmapped code.
            _sectionReport.PageSettings.PaperHeight = height;
            _sectionReport.PageSettings.PaperWidth = width;
        }

        /// <summary>
        /// Copies the report module's source text into the report's Script property as one block
        /// comment, so the text is kept but never run as script. The property is set through
        /// TypeDescriptor; if no "Script" property exists, nothing is stored.
        /// </summary>
        private void ImportSource()
        {
            if (!_accessReport.HasModule())
                return;

            var source = _accessReport.Module();
            // Both properties are read through late-bound calls. CountOfLines is unboxed to int,
            // and a module with zero lines returns early so that "Lines" is never asked for an
            // empty range.
            var linesCount = (int)AccessHelper.GetProperty(source, "CountOfLines");

            if (linesCount < 1)
                return;

            object src = AccessHelper.GetProperty(source, "Lines", 1L, (long)linesCount);

            var code = src.ToString();
            code = code.Insert(0, "/*");
            code = code.Insert(code.Length, "*/");

            var sourceDescriptor = TypeDescriptor.GetProperties(_sectionReport)["Script"];
            if (sourceDescriptor != null)
            {
                sourceDescriptor.SetValue(_sectionReport, code);
            }
        }

        /// <summary>
        /// Builds sections in report order: report header, page header, detail, groups, page
        /// footer, report footer. Each header copy runs when either the header or its footer
        /// exists. The header methods collapse an existing header when only the footer is present,
        /// and the footer methods do the same the other way round.
        /// </summary>
        private void CopyReportSections()
        {
            /////Report Header
            if (IsThereSection(SectionIndex.ReportHeader) || IsThereSection(SectionIndex.ReportFooter))
                CopyReportHeader();

            /////Page Header
            if (IsThereSection(SectionIndex.PageHeader) || IsThereSection(SectionIndex.PageFooter))
                CopyPageHeader();

            /////Detail
            var accessDetail = _accessReport.OpenSection(SectionIndex.Detail);
            // When OpenSection returns no detail, an existing Detail section is collapsed to zero
            // height through its property descriptor, so it takes no space.
            if (accessDetail != null)
            {
                // Disposes the Access detail section once its properties and controls have been
                // copied.
                using (accessDetail)
                    CopyDetail(accessDetail);
            }
            else
            {
                var activeDetail = _sectionReport.Sections.OfType<Detail>().FirstOrDefault();
                if (activeDetail != null)
                {
                    var descriptor = TypeDescriptor.GetProperties(activeDetail)["Height"];
                    if (descriptor != null)
                    {
                        descriptor.SetValue(activeDetail, 0f);
                    }
                }
            }

            /////Group Headers-Footers
            var count = 0;
            // Running count of inserted group header/footer pairs. CopyGroupHeaderFooter
            // increments it and uses it to find the newly inserted sections by name.
            CopyGroups(SectionIndex.GroupHeader1, ref count);

            /////Page Footer
            if (IsThereSection(SectionIndex.PageHeader) || IsThereSection(SectionIndex.PageFooter))
                CopyPageFooter();

            ////Report Footer
            if (IsThereSection(SectionIndex.ReportHeader) || IsThereSection(SectionIndex.ReportFooter))
                CopyReportFooter();
        }

        /// <summary>
        /// Walks group levels recursively. It copies the header/footer pair at the current level
        /// and moves to the next level only while that level exists. If levels L and L+1 exist but
        /// L+2 does not, two pairs are copied, provided their header sections exist. A level with a
        /// footer but no header is skipped, because a pair is copied only when the header section
        /// exists.
        /// </summary>
        private void CopyGroups(SectionIndex sectionIndex, ref int groupCount)
        {
            int groupLevel = sectionIndex.GroupLevel;
            if (IsThereGroupLevel(groupLevel))
            {
                if (IsThereSection(sectionIndex))
                    CopyGroupHeaderFooter(
                        sectionIndex,
                        IsThereSection(sectionIndex.NextSection) ? sectionIndex.NextSection : (SectionIndex?)null,
                        ref groupCount);

                if (IsThereGroupLevel(groupLevel + 1))
                    CopyGroups(sectionIndex.NextGroupHeaderFooter, ref groupCount);
            }
            else
            {
                if (IsThereSection(sectionIndex))
                    CopyGroupHeaderFooter(
                        sectionIndex,
                        IsThereSection(sectionIndex.NextSection) ? sectionIndex.NextSection : (SectionIndex?)null,
                        ref groupCount);
            }
        }

        /// <summary>
        /// Inserts a new pair, increments the shared counter, and locates the pair by name. When
        /// the count is 2, "GroupHeader2" and "GroupFooter2" match because names are compared in
        /// lowercase. If either section is not found, the method returns without copying anything.
        /// The counter has still advanced, and the inserted pair remains in the report.
        /// </summary>
        private void CopyGroupHeaderFooter(SectionIndex groupHeader, SectionIndex? groupFooter, ref int activeGroupCount)
        {
            _sectionReport.Sections.InsertGroupHF();
            activeGroupCount += 1;

            GroupHeader activeGroupHeader = null;
            GroupFooter activeGroupFooter = null;
            foreach (Section section in _sectionReport.Sections)
            {
                if (section.Name.ToLower() == "groupheader" + activeGroupCount.ToString() &&
                    section is GroupHeader)
                    activeGroupHeader = section as GroupHeader;
                if (section.Name.ToLower() == "groupfooter" + activeGroupCount.ToString() &&
                    section is GroupFooter)
                    activeGroupFooter = section as GroupFooter;
            }
            if (activeGroupHeader == null || activeGroupFooter == null) return;

            if (IsThereSection(groupHeader))
            {
                using (var accessGroupHeader = _accessReport.OpenSection(groupHeader))
                {
                    // Twips to inches: a height of 720 gives 0.5.
                    activeGroupHeader.Height = accessGroupHeader.Height / 1440f;
                    activeGroupHeader.BackColor = ColorTranslator.FromOle(accessGroupHeader.BackColor);
                    // The Access boolean becomes GroupKeepTogether.All when true and
                    // GroupKeepTogether.None when false.
                    activeGroupHeader.GroupKeepTogether = accessGroupHeader.KeepTogether
                                                              ? GroupKeepTogether.All
                                                              : GroupKeepTogether.None;
                    activeGroupHeader.CanShrink = accessGroupHeader.CanShrink;
                    activeGroupHeader.CanGrow = accessGroupHeader.CanShrink;
                    // ForceNewPage values 1–3 map to Before, After and BeforeAfter; any other
                    // value gives None.
                    activeGroupHeader.NewPage = MapNewPageValue(accessGroupHeader.ForceNewPage);

                    CopyControls(accessGroupHeader, activeGroupHeader);
                }
            }
            // The footer is copied only when a footer index was passed and that section exists.
            // Otherwise the inserted footer keeps its default settings.
            if (groupFooter != null && IsThereSection(groupFooter.Value))
            {
                using (var accessGroupFooter = _accessReport.OpenSection(groupFooter.Value))
                {
                    activeGroupFooter.Height = accessGroupFooter.Height / 1440f;
                    activeGroupFooter.Visible = accessGroupFooter.Visible;
                    activeGroupFooter.BackColor = ColorTranslator.FromOle(accessGroupFooter.BackColor);
                    activeGroupFooter.KeepTogether = accessGroupFooter.KeepTogether;
                    activeGroupFooter.CanGrow = accessGroupFooter.CanShrink;
                    activeGroupFooter.CanShrink = accessGroupFooter.CanShrink;
                    activeGroupFooter.NewPage = MapNewPageValue(accessGroupFooter.ForceNewPage);

                    CopyControls(accessGroupFooter, activeGroupFooter);
                }
            }
        }

        /// <summary>
        /// Reuses the first PageHeader or creates one named after the Access section, then copies
        /// color, height, visibility and controls. When Access has no page header, an existing one
        /// is set to zero height with CanGrow off, so it prints no space.
        /// </summary>
        private void CopyPageHeader()
        {
            PageHeader activePageHeader = _sectionReport.Sections.OfType<PageHeader>().FirstOrDefault();
            if (IsThereSection(SectionIndex.PageHeader))
            {
                using (AccessSection accessPageHeader = _accessReport.OpenSection(SectionIndex.PageHeader))
                {
                    if (activePageHeader == null)
                    {
                        activePageHeader = _componentsFactory.CreateComponent<PageHeader>(accessPageHeader.Name);
                        _sectionReport.Sections.Add(activePageHeader);
                    }
                    else
                        activePageHeader.Name = accessPageHeader.Name;

                    activePageHeader.BackColor = ColorTranslator.FromOle(accessPageHeader.BackColor);
                    activePageHeader.Height = accessPageHeader.Height / 1440f;
                    activePageHeader.Visible = accessPageHeader.Visible;
                    CopyControls(accessPageHeader, activePageHeader);
                }
            }
            else
            {
                if (activePageHeader != null)
                {
                    activePageHeader.Height = 0;
                    activePageHeader.CanGrow = false;
                }
            }
        }

        /// <summary>
        /// Mirror of CopyPageHeader for the page footer: reuse or create, copy properties, or
        /// collapse an existing footer when Access has none.
        /// </summary>
        private void CopyPageFooter()
        {
            var activePageFooter = _sectionReport.Sections.OfType<PageFooter>().FirstOrDefault();
            if (IsThereSection(SectionIndex.PageFooter))
            {
                using (AccessSection accessPageFooter = _accessReport.OpenSection(SectionIndex.PageFooter))
                {
                    if (activePageFooter == null)
                    {
                        activePageFooter = _componentsFactory.CreateComponent<PageFooter>(accessPageFooter.Name);
                        _sectionReport.Sections.Add(activePageFooter);
                    }
                    else
                        activePageFooter.Name = accessPageFooter.Name;

                    activePageFooter.BackColor = ColorTranslator.FromOle(accessPageFooter.BackColor);
                    activePageFooter.Height = accessPageFooter.Height / 1440f;
                    activePageFooter.Visible = accessPageFooter.Visible;
                    CopyControls(accessPageFooter, activePageFooter);
                }
            }
            else
            {
                if (activePageFooter != null)
                {
                    activePageFooter.Height = 0;
                    activePageFooter.CanGrow = false;
                }
            }
        }

        /// <summary>
        /// Reuses or creates the report header. Its name is overwritten with the Access section
        /// name in both cases. When Access has no report header, an existing one is collapsed to
        /// zero height.
        /// </summary>
        private void CopyReportHeader()
        {
            var activeReportHeader = _sectionReport.Sections.OfType<ReportHeader>().FirstOrDefault();
            if (IsThereSection(SectionIndex.ReportHeader))
            {
                using (AccessSection accessReportHeader = _accessReport.OpenSection(SectionIndex.ReportHeader))
                {
                    if (activeReportHeader == null)
                    {
                        activeReportHeader = _componentsFactory.CreateComponent<ReportHeader>(accessReportHeader.Name);
                        _sectionReport.Sections.Add(activeReportHeader);
                    }

                    activeReportHeader.BackColor = ColorTranslator.FromOle(accessReportHeader.BackColor);
                    activeReportHeader.CanShrink = accessReportHeader.CanShrink;
                    activeReportHeader.CanGrow = accessReportHeader.CanShrink;
                    activeReportHeader.NewPage = MapNewPageValue(accessReportHeader.ForceNewPage);

                    activeReportHeader.Height = accessReportHeader.Height / 1440f;
                    activeReportHeader.Name = accessReportHeader.Name;
                    activeReportHeader.Visible = accessReportHeader.Visible;
                    CopyControls(accessReportHeader, activeReportHeader);
                }
            }
            else
            {
                if (activeReportHeader != null)
                {
                    activeReportHeader.Height = 0;
                    activeReportHeader.CanGrow = false;
                }
            }
        }

        /// <summary>
        /// Same pattern as CopyReportHeader, applied to the report footer.
        /// </summary>
        private void CopyReportFooter()
        {
            var activeReportFooter = _sectionReport.Sections.OfType<ReportFooter>().FirstOrDefault();
            if (IsThereSection(SectionIndex.ReportFooter))
            {
                using (AccessSection accessReportFooter = _accessReport.OpenSection(SectionIndex.ReportFooter))
                {
                    if (activeReportFooter == null)
                    {
                        activeReportFooter = _componentsFactory.CreateComponent<ReportFooter>(accessReportFooter.Name);
                        _sectionReport.Sections.Add(activeReportFooter);
                    }

                    activeReportFooter.BackColor = ColorTranslator.FromOle(accessReportFooter.BackColor);
                    activeReportFooter.CanShrink = accessReportFooter.CanShrink;
                    activeReportFooter.CanGrow = accessReportFooter.CanShrink;

                    activeReportFooter.NewPage = MapNewPageValue(accessReportFooter.ForceNewPage);

                    activeReportFooter.Height = accessReportFooter.Height / 1440f;
                    activeReportFooter.Name = accessReportFooter.Name;
                    activeReportFooter.Visible = accessReportFooter.Visible;
                    CopyControls(accessReportFooter, activeReportFooter);
                }
            }
            else
            {
                if (activeReportFooter != null)
                {
                    activeReportFooter.Height = 0;
                    activeReportFooter.CanGrow = false;
                }
            }
        }

        /// <summary>
        /// Reuses the first Detail section or creates one named after the Access section. Each
        /// property is set through its TypeDescriptor descriptor, so a property the section type
        /// lacks is skipped rather than causing an error. Height is converted from twips, so 2880
        /// becomes 2 inches.
        /// </summary>
        private void CopyDetail(AccessSection detail)
        {
            Detail activeDetail = _sectionReport.Sections.OfType<Detail>().FirstOrDefault();
            if (activeDetail == null)
            {
                activeDetail = _componentsFactory.CreateComponent<Detail>(detail.Name);
                _sectionReport.Sections.Add(activeDetail);
            }

            var descriptor = TypeDescriptor.GetProperties(activeDetail)["Height"];
            if (descriptor != null)
            {
                descriptor.SetValue(activeDetail, Convert.ToSingle(detail.Height) / 1440);
            }
            descriptor = TypeDescriptor.GetProperties(activeDetail)["BackColor"];
            if (descriptor != null)
            {
                descriptor.SetValue(activeDetail, ColorTranslator.FromOle(detail.BackColor));
            }
            descriptor = TypeDescriptor.GetProperties(activeDetail)["KeepTogether"];
            if (descriptor != null)
            {
                descriptor.SetValue(activeDetail, detail.KeepTogether);
            }
            descriptor = TypeDescriptor.GetProperties(activeDetail)["CanShrink"];
            if (descriptor != null)
            {
                descriptor.SetValue(activeDetail, detail.CanShrink);
            }
            descriptor = TypeDescriptor.GetProperties(activeDetail)["CanGrow"];
            if (descriptor != null)
            {
                descriptor.SetValue(activeDetail, detail.CanShrink);
            }
            descriptor = TypeDescriptor.GetProperties(activeDetail)["NewPage"];
            if (descriptor != null)
            {
                descriptor.SetValue(activeDetail, MapNewPageValue(detail.ForceNewPage));
            }
            descriptor = TypeDescriptor.GetProperties(activeDetail)["Visible"];
            if (descriptor != null)
            {
                descriptor.SetValue(activeDetail, detail.Visible);
            }

            // Passing the Progress event delegate makes detail controls the only ones that report
            // progress. If nobody subscribes, the delegate is null and no progress is raised.
            CopyControls(detail, activeDetail, Progress);
        }

        /// <summary>
        /// Overload used by every section except Detail; it copies controls without raising
        /// progress.
        /// </summary>
        private void CopyControls(AccessSection accessSection, Section activeSection)
        {
            CopyControls(accessSection, activeSection, null);
        }

        /// <summary>
        /// Converts each control in the Access section and adds it to the target section. A control
        /// that fails conversion is traced and skipped, and the loop continues. After each control,
        /// the handler receives index*100/Count using integer division; with 3 controls that is 33,
        /// 66, then 100. A false reply raises AccessImportException, which passes up through
        /// ConvertReport to the caller.
        /// </summary>
        private void CopyControls(AccessSection accessSection, Section activeSection, Func<int, bool> progress)
        {
            AccessControlCollection controlCollection = accessSection.OpenControlCollection();
            // Signals the start at 0%. The return value of this first call is ignored, so an abort
            // can only take effect after the first control.
            if (progress != null)
                progress(0);

            int index = 1;
            foreach (object control in controlCollection)
            {
                Type controlType = control.GetType();
                try
                {
                    // Lookup by exact runtime type, which matches the casts inside the converter
                    // lambdas.
                    if (_converters.ContainsKey(controlType))
                    {
                        activeSection.Controls.Add(_converters[controlType](control));
                    }
                    else if (controlType == typeof(AccessUnsupportedControl))
                    {
                        // Placeholder controls are reported by their Access item name rather than
                        // by the wrapper type name.
                        Trace.TraceError(string.Format(CultureInfo.CurrentCulture,
                            Strings.AccessItemConvertionMessage, ((AccessUnsupportedControl)control).AccessItemName));
                    }
                    else
                    {
                        Trace.TraceError(string.Format(CultureInfo.CurrentCulture,
                            Strings.AccessItemConvertionMessage, controlType.Name));
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from a converter, or from adding to the section, is logged
                    // with the type name and message, and the control is left out.
                    Trace.TraceError(string.Format(CultureInfo.CurrentCulture,
                        Strings.AccessItemConvertionErrorMessage, controlType.Name, ex.Message));
                }

                // Kept outside the try block, so the abort exception is not caught by the
                // per-control handler above.
                if (progress != null)
                    if (!progress(index++ * 100 / controlCollection.Count))
                        throw new AccessImportException(Strings.ImportAbortedException);
            }
        }

        /// <summary>
        /// Makes a script-safe identifier by keeping or replacing each character one for one, so
        /// the length never changes. The first character must be a letter, a letter-number or '_'.
        /// Later characters may also be digits, connector punctuation, combining marks or format
        /// characters. "1st Total" becomes "_st_Total", and an empty name returns an empty string.
        /// </summary>
        internal static string ConvertControlName(string name)
        {
            var result = string.Empty;
            for (var i = 0; i < name.Length; i++)
            {
                var ch = name[i];
                var uc = char.GetUnicodeCategory(ch);

                //Macro Variables name shold start with '_' or letter
                if (i == 0)
                {
                    if (char.IsLetter(ch) || uc == UnicodeCategory.LetterNumber || ch == '_')
                        result += ch;
                    else
                        result += "_";
                }
                else
                {
                    //Macro Variable name can be followed by any combination of digits ,underscores ,letters 
                    if (char.IsLetterOrDigit(ch) || ch == '_'
                        || uc == UnicodeCategory.ConnectorPunctuation
                        || uc == UnicodeCategory.LetterNumber
                        || uc == UnicodeCategory.SpacingCombiningMark
                        || uc == UnicodeCategory.NonSpacingMark
                        || uc == UnicodeCategory.Format)
                        result += ch;
                    else
                        result += "_";
                }
            }
            return result;
        }

        /// <summary>
        /// Copies geometry in inches, the border, visibility and tag. The check box is bound to its
        /// ControlSource only when that string is non-empty.
        /// </summary>
        private CheckBox CopyCheckBox(AccessCheckbox accessCheckBox)
        {
            var name = ConvertControlName(accessCheckBox.Name);

            var activeCheckBox = _componentsFactory.CreateComponent<CheckBox>(name);

            activeCheckBox.Visible = accessCheckBox.Visible;
            activeCheckBox.Tag = accessCheckBox.Tag;
            activeCheckBox.Location = new PointF(accessCheckBox.Left / TWIP, accessCheckBox.Top / TWIP);
            activeCheckBox.Size = new SizeF(accessCheckBox.Width / TWIP, accessCheckBox.Height / TWIP);

            MapBorder(accessCheckBox.BorderStyle, accessCheckBox.BorderWidth, accessCheckBox.SpecialEffect,
                      accessCheckBox.BorderColor, activeCheckBox);

            activeCheckBox.Visible = accessCheckBox.Visible;
            activeCheckBox.Tag = accessCheckBox.Tag;

            var controlSource = accessCheckBox.ControlSource;
            if (!string.IsNullOrEmpty(controlSource))
                activeCheckBox.DataField = controlSource;

            return activeCheckBox;
        }

        /// <summary>
        /// Converts a text box. Geometry is converted from twips, and the running sum, summary
        /// function, alignment, border and font are mapped by the helpers below. The control source
        /// decides both the data binding and the text.
        /// </summary>
        private TextBox CopyTextBox(AccessTextbox accessTextBox)
        {
            var name = ConvertControlName(accessTextBox.Name);
            var activeTextBox = _componentsFactory.CreateComponent<TextBox>(name);

            activeTextBox.Visible = accessTextBox.Visible;
            activeTextBox.Tag = accessTextBox.Tag;
            activeTextBox.Location = new PointF(accessTextBox.Left / TWIP, accessTextBox.Top / TWIP);
            activeTextBox.Size = new SizeF(accessTextBox.Width / TWIP, accessTextBox.Height / TWIP);
            activeTextBox.SummaryRunning = MapRunningSum(accessTextBox.RunningSum);
            // Taken from the function name in an expression such as "=Sum([Amount])". A source
            // with no such function defaults to Sum.
            activeTextBox.SummaryFunc = GetSumFuncFromExpr(accessTextBox.ControlSource);
            activeTextBox.Alignment = MapTextAlignment(accessTextBox.TextAlign);

            MapBorder(accessTextBox.BorderStyle, accessTextBox.BorderWidth,
                accessTextBox.SpecialEffect, accessTextBox.BorderColor,
                activeTextBox);

            activeTextBox.Font = MapFont(accessTextBox.FontName, accessTextBox.FontSize, accessTextBox.FontWeight,
                                         accessTextBox.FontItalic, accessTextBox.FontUnderline);

            activeTextBox.Visible = accessTextBox.Visible;
            activeTextBox.Tag = accessTextBox.Tag;

            string controlSource = accessTextBox.ControlSource;
            // A source that does not start with '=' is treated as a field name and bound as
            // DataField. An expression such as "=Count([ID])" stays unbound. Text always receives
            // the whole source string, in both cases.
            if (controlSource != "" && controlSource.Substring(0, 1) != "=")
            {
                activeTextBox.DataField = controlSource;
            }
            activeTextBox.Text = controlSource;

            // BackStyle 0 means transparent; any other value uses the OLE back color.
            activeTextBox.BackColor = accessTextBox.BackStyle == 0
                                          ? Color.Transparent
                                          : ColorTranslator.FromOle(accessTextBox.BackColor);
            activeTextBox.ForeColor = ColorTranslator.FromOle(accessTextBox.ForeColor);

            return activeTextBox;
        }

        /// <summary>
        /// Converts a subreport and derives ReportName from SourceObjectName. With a dot after the
        /// first character, the text from the first dot onward is kept with dots and spaces
        /// removed, so "Report.Sales Summary" gives "SalesSummary". Otherwise the whole name is
        /// stripped the same way, and a leading dot falls into that branch: ".Sales" gives "Sales".
        /// </summary>
        private SubReport CopySubReport(AccessSubreport accessSubReport)
        {
            var name = ConvertControlName(accessSubReport.Name);
            var activeSubReport = _componentsFactory.CreateComponent<SubReport>(name);

            MapBorder(accessSubReport.BorderStyle, accessSubReport.BorderWidth,
                accessSubReport.SpecialEffect, accessSubReport.BorderColor,
                activeSubReport);

            activeSubReport.Height = accessSubReport.Height / TWIP;
            activeSubReport.Width = accessSubReport.Width / TWIP;
            activeSubReport.Location = new PointF(accessSubReport.Left / TWIP, accessSubReport.Top / TWIP);
            // Size repeats the width and height assigned just above, with the same values.
            activeSubReport.Size = new SizeF(accessSubReport.Width / TWIP, accessSubReport.Height / TWIP);

            if (accessSubReport.SourceObjectName.IndexOf(".") > 0)
            {
                activeSubReport.ReportName = accessSubReport.SourceObjectName.Substring(
                                                accessSubReport.SourceObjectName.IndexOf(".")
                                                    , accessSubReport.SourceObjectName.Length - accessSubReport.SourceObjectName.IndexOf(".")
                                                ).Replace(".", "").Replace(" ", "");
            }
            else
            {
                activeSubReport.ReportName = accessSubReport.SourceObjectName.Replace(".", "").Replace(" ", "");
            }

            return activeSubReport;
        }

        /// <summary>
        /// Converts a label. Its Caption becomes the label text; alignment, border, font and colors
        /// are mapped as for text boxes.
        /// </summary>
        private Label CopyLabel(AccessLabel accessLabel)
        {
            var name = ConvertControlName(accessLabel.Name);
            var activeLabel = _componentsFactory.CreateComponent<Label>(name);

            activeLabel.Alignment = MapTextAlignment(accessLabel.TextAlign);

            MapBorder(accessLabel.BorderStyle, accessLabel.BorderWidth, accessLabel.SpecialEffect,
                      accessLabel.BorderColor, activeLabel);
            activeLabel.Font = MapFont(accessLabel.FontName, accessLabel.FontSize, accessLabel.FontWeight,
                                       accessLabel.FontItalic, accessLabel.FontUnderline);

            activeLabel.Visible = accessLabel.Visible;
            activeLabel.Tag = accessLabel.Tag;
            activeLabel.Text = accessLabel.Caption;

            activeLabel.Location = new PointF(accessLabel.Left / TWIP, accessLabel.Top / TWIP);
            activeLabel.Size = new SizeF(accessLabel.Width / TWIP, accessLabel.Height / TWIP);
            if (accessLabel.BackStyle == 0)
            {
                activeLabel.BackColor = Color.Transparent;
            }
            else
            {
                activeLabel.BackColor = ColorTranslator.FromOle(accessLabel.BackColor);
            }
            activeLabel.ForeColor = ColorTranslator.FromOle(accessLabel.ForeColor);

            return activeLabel;
        }

        /// <summary>
        /// Converts a line. The end point is the start plus the size, so Left 1440 with Width 2880
        /// gives X1 = 1 and X2 = 3, and a Height of 0 makes Y2 equal Y1 for a horizontal line.
        /// LineWeight takes BorderWidth directly, without any unit conversion.
        /// </summary>
        private Line CopyLine(AccessLine accessLine)
        {
            var name = ConvertControlName(accessLine.Name);
            var activeLine = _componentsFactory.CreateComponent<Line>(name);
            MapBorder(accessLine.BorderStyle, accessLine.BorderWidth, accessLine.SpecialEffect,
                      accessLine.BorderColor, activeLine);
            activeLine.LineColor = ColorTranslator.FromOle(accessLine.BorderColor);
            activeLine.LineStyle = MapLineStyle(accessLine.BorderStyle);
            activeLine.LineWeight = accessLine.BorderWidth;
            activeLine.Visible = accessLine.Visible;
            activeLine.Tag = accessLine.Tag;
            activeLine.X1 = accessLine.Left / TWIP;
            activeLine.X2 = (accessLine.Width / TWIP) + activeLine.X1;
            activeLine.Y1 = accessLine.Top / TWIP;
            activeLine.Y2 = (accessLine.Height / TWIP) + activeLine.Y1;

            return activeLine;
        }

        /// <summary>
        /// Converts a page break, copying its border, tag, visibility and twip-based geometry.
        /// </summary>
        private PageBreak CopyPageBreak(AccessPagebreak accessPageBreak)
        {
            var name = ConvertControlName(accessPageBreak.Name);
            var activePageBreak = _componentsFactory.CreateComponent<PageBreak>(name);

            MapBorder(accessPageBreak.BorderStyle, accessPageBreak.BorderWidth, accessPageBreak.SpecialEffect,
                      accessPageBreak.BorderColor, activePageBreak);

            activePageBreak.Tag = accessPageBreak.Tag;
            activePageBreak.Visible = accessPageBreak.Visible;
            activePageBreak.Location = new PointF(accessPageBreak.Left / TWIP, accessPageBreak.Top / TWIP);
            activePageBreak.Size = new SizeF(accessPageBreak.Width / TWIP, accessPageBreak.Height / TWIP);

            return activePageBreak;
        }

        /// <summary>
        /// Converts an Access rectangle to a Shape. It keeps the Access name as is, without passing
        /// it through ConvertControlName.
        /// </summary>
        private Shape CopyRectangle(AccessRectangle accessRectangle)
        {
            var activeShape = _componentsFactory.CreateComponent<Shape>(accessRectangle.Name);

            MapBorder(accessRectangle.BorderStyle, accessRectangle.BorderWidth, accessRectangle.SpecialEffect,
                      accessRectangle.BorderColor, activeShape);

            activeShape.Location = new PointF(accessRectangle.Left / TWIP, accessRectangle.Top / TWIP);
            activeShape.Size = new SizeF(accessRectangle.Width / TWIP, accessRectangle.Height / TWIP);

            if (accessRectangle.BackStyle == 0)
            {
                activeShape.BackColor = Color.Transparent;
            }
            else
            {
                activeShape.BackColor = ColorTranslator.FromOle(accessRectangle.BackColor);
            }
            activeShape.Tag = accessRectangle.Tag;
            return activeShape;
        }

        /// <summary>
        /// Converts an embedded image, also keeping the Access name unchanged. The bitmap itself
        /// comes from MapPictureImage.
        /// </summary>
        private Picture CopyImage(AccessEmbeddedImage accessImage)
        {
            var activePicture = _componentsFactory.CreateComponent<Picture>(accessImage.Name);

            activePicture.PictureAlignment = MapPictureAlignment(accessImage.PictureAlignment);

            MapBorder(accessImage.BorderStyle, accessImage.BorderWidth, accessImage.SpecialEffect,
                      accessImage.BorderColor, activePicture);

            activePicture.Visible = accessImage.Visible;
            activePicture.Tag = accessImage.Tag;
            activePicture.Location = new PointF(accessImage.Left / TWIP, accessImage.Top / TWIP);
            activePicture.Size = new SizeF(accessImage.Width / TWIP, accessImage.Height / TWIP);

            activePicture.Image = MapPictureImage(accessImage);

            return activePicture;
        }

        /// <summary>
        /// Byte values 1–3 select Before, After and BeforeAfter. Zero and any value above 3 give
        /// None.
        /// </summary>
        private static NewPage MapNewPageValue(byte accessValue)
        {
            switch (accessValue)
            {
                case 1: return NewPage.Before;
                case 2: return NewPage.After;
                case 3: return NewPage.BeforeAfter;
                default: return NewPage.None;
            }
        }

        /// <summary>
        /// Value 1 keeps a running sum per group and 2 over the whole report. Zero and any other
        /// value give None.
        /// </summary>
        private static SummaryRunning MapRunningSum(byte accessValue)
        {
            switch (accessValue)
            {
                case 1: return SummaryRunning.Group;
                case 2: return SummaryRunning.All;
                default: return SummaryRunning.None;
            }
        }

        /// <summary>
        /// Finds the first word followed by '(' after an '=', anywhere in the string, and maps it
        /// case-insensitively. For example, "= DSum (x)" gives DSum. "dstdev" and "dstdevp" map to
        /// StdDev and StdDevP, the same as their non-D forms. A plain field name or "=[Price]*2"
        /// has no match, so the empty group falls to the default, Sum.
        /// </summary>
        private static SummaryFunc GetSumFuncFromExpr(string input)
        {
            Regex expressionRx;
            expressionRx = new Regex(@"\s*=\s*(\w+)\s*\(");

            switch (expressionRx.Match(input).Groups[1].Value.ToLowerInvariant())
            {
                case "sum":
                    return SummaryFunc.Sum;

                case "count":
                    return SummaryFunc.Count;

                case "avg":
                    return SummaryFunc.Avg;

                case "min":
                    return SummaryFunc.Min;

                case "max":
                    return SummaryFunc.Max;

                case "stdev":
                    return SummaryFunc.StdDev;

                case "stdevp":
                    return SummaryFunc.StdDevP;
                case "davg":
                    return SummaryFunc.DAvg;

                case "dcount":
                    return SummaryFunc.DCount;

                case "dstdev":
                    return SummaryFunc.StdDev;

                case "dstdevp":
                    return SummaryFunc.StdDevP;

                case "dsum":
                    return SummaryFunc.DSum;

                case "dvar":
                    return SummaryFunc.DVar;

                case "dvarp":
                    return SummaryFunc.DVarP;

                default:
                    return SummaryFunc.Sum;
            }
        }

        /// <summary>
        /// TextAlign 1–3 select Left, Center and Right. Zero and any other value also give Left.
        /// </summary>
        private static TextAlignment MapTextAlignment(byte accessValue)
        {
            switch (accessValue)
            {
                case 1: return TextAlignment.Left;
                case 2: return TextAlignment.Center;
                case 3: return TextAlignment.Right;
                default: return TextAlignment.Left;
            }
        }

        /// <summary>
        /// All four border colors are always set, even when the style maps to None. SpecialEffect 4
        /// turns the shadow on and forces the width to 1 before the style is chosen: style 1 with
        /// width 3 would give ExtraThickSolid, but with effect 4 it gives Solid. When the mapped
        /// style is None, the control's existing border styles are left as they are.
        /// </summary>
        private void MapBorder(byte borderStyle, byte borderWidth, byte specialEffect, int borderColor,
                               ARControl activeControl)
        {
            activeControl.Border.BottomColor = ColorTranslator.FromOle(borderColor);
            activeControl.Border.TopColor = ColorTranslator.FromOle(borderColor);
            activeControl.Border.LeftColor = ColorTranslator.FromOle(borderColor);
            activeControl.Border.RightColor = ColorTranslator.FromOle(borderColor);

            if (specialEffect == 4)
            {
                borderWidth = 1;
                activeControl.Border.Shadow = true;
            }

            BorderLineStyle borderLine = MapBorderStyle(borderStyle, borderWidth);
            if (borderLine != BorderLineStyle.None)
            {
                activeControl.Border.BottomStyle = borderLine;
                activeControl.Border.TopStyle = borderLine;
                activeControl.Border.LeftStyle = borderLine;
                activeControl.Border.RightStyle = borderLine;
            }
        }

        /// <summary>
        /// Widths above 1 pick the thick variant. Style 1 has three tiers: width 0–1 gives Solid, 2
        /// gives ThickSolid, and 3 or more gives ExtraThickSolid. Styles 2–3, 4–5, 6 and 7 share
        /// pairs of results. Style 0 and anything above 7 give None.
        /// </summary>
        private static BorderLineStyle MapBorderStyle(byte BorderStyle, byte borderWidth)
        {
            BorderLineStyle mapping;
            switch (BorderStyle)
            {
                case 1:
                    if (borderWidth > 2)
                    {
                        mapping = BorderLineStyle.ExtraThickSolid;
                        break;
                    }
                    mapping = borderWidth > 1 ? BorderLineStyle.ThickSolid : BorderLineStyle.Solid;
                    break;
                case 2:
                case 3:
                    mapping = borderWidth > 1 ? BorderLineStyle.ThickDash : BorderLineStyle.Dash;
                    break;
                case 4:
                case 5:
                    mapping = borderWidth > 1 ? BorderLineStyle.ThickDot : BorderLineStyle.DashDotDot;
                    break;
                case 6:
                    mapping = borderWidth > 1 ? BorderLineStyle.ThickDashDot : BorderLineStyle.DashDot;
                    break;
                case 7:
                    mapping = borderWidth > 1 ? BorderLineStyle.ThickDashDotDot : BorderLineStyle.DashDotDot;
                    break;
                default:
                    mapping = BorderLineStyle.None;
                    break;
            }
            return mapping;
        }

        /// <summary>
        /// Shares its style numbers with MapBorderStyle. Here 0 gives Transparent, and an unknown
        /// value falls back to Solid rather than None.
        /// </summary>
        private static LineStyle MapLineStyle(byte accessValue)
        {
            switch (accessValue)
            {
                case 0: return LineStyle.Transparent;
                case 1: return LineStyle.Solid;
                case 2:
                case 3: return LineStyle.Dash;
                case 4:
                case 5: return LineStyle.Dot;
                case 6: return LineStyle.DashDot;
                case 7: return LineStyle.DashDotDot;
                default: return LineStyle.Solid;
            }
        }

        /// <summary>
        /// Alignment values 0, 1, 3 and 4 map to the four corners. Value 2 and every other value
        /// map to Center.
        /// </summary>
        private static PictureAlignment MapPictureAlignment(byte accessValue)
        {
            switch (accessValue)
            {
                case 0: return PictureAlignment.TopLeft;
                case 1: return PictureAlignment.TopRight;
                case 3: return PictureAlignment.BottomLeft;
                case 4: return PictureAlignment.BottomRight;
                default: return PictureAlignment.Center;
            }
        }

        /// <summary>
        /// PictureType 1 means Picture holds a file path, and the image is loaded from disk.
        /// Otherwise the image is made the only selected control in its parent, a RunCommand is
        /// issued through automation, and a bitmap is read from the Windows Forms clipboard.
        /// Clipboard access needs an STA thread. When no bitmap is present, a message is traced and
        /// a 1×1 bitmap is returned.
        /// </summary>
        private static Image MapPictureImage(AccessEmbeddedImage accessImage)
        {
            if (accessImage.PictureType == 1)
            {
                return Image.FromFile((string)accessImage.Picture);
            }
            AccessHelper.ClearSelection(accessImage.Parent);
            accessImage.InSelection = true;
            AccessHelper.CallMethod(accessImage.Application, "RunCommand", 0xbe);
            var isdb = System.Windows.Forms.Clipboard.GetDataObject();
            if (isdb != null && isdb.GetDataPresent(System.Windows.Forms.DataFormats.Bitmap))
            {
                return (Image)isdb.GetData(System.Windows.Forms.DataFormats.Bitmap);
            }
            Trace.WriteLine(Strings.EmbeddedImageNotConvertedMessage);
            return new Bitmap(1, 1);
        }

        /// <summary>
        /// Builds the style flags from the three inputs; weight 700 with italic and no underline
        /// gives Bold | Italic. The short font size becomes the em size in points.
        /// </summary>
        private static Font MapFont(string fontName, short fontSize, short fontWeight, bool fontItalic,
                                    bool fontUnderline)
        {
            // Semi-bold (600) and heavier count as bold; normal 400 and lighter are regular.
            if (fontWeight >= 600)
                if (fontItalic)
                    if (fontUnderline)
                        return new Font(fontName, fontSize, FontStyle.Bold | FontStyle.Italic | FontStyle.Underline);
                    else
                        return new Font(fontName, fontSize, FontStyle.Bold | FontStyle.Italic);
                else
                    if (fontUnderline)
                        return new Font(fontName, fontSize, FontStyle.Bold | FontStyle.Underline);
                    else
                        return new Font(fontName, fontSize, FontStyle.Bold);
            else
                if (fontItalic)
                    if (fontUnderline)
                        return new Font(fontName, fontSize, FontStyle.Italic | FontStyle.Underline);
                    else
                        return new Font(fontName, fontSize, FontStyle.Italic);
                else if (fontUnderline)
                    return new Font(fontName, fontSize, FontStyle.Underline);
                else return new Font(fontName, fontSize);
        }

        /// <summary>
        /// Checks whether a section exists by opening it and disposing it at once.
        /// AccessWrapperException means the section is absent; any other exception propagates. Each
        /// call opens the section again, so repeated checks repeat that work.
        /// </summary>
        private bool IsThereSection(SectionIndex sectionIndex)
        {
            AccessSection accessSection = null;
            try
            {
                accessSection = _accessReport.OpenSection(sectionIndex);
                return true;
            }
            catch (AccessWrapperException)
            {
                return false;
            }
            finally
            {
                if (accessSection != null)
                    accessSection.Dispose();
            }
        }

        /// <summary>
        /// Same open-and-dispose check for a group level index. Only AccessWrapperException is
        /// treated as the level being absent.
        /// </summary>
        private bool IsThereGroupLevel(int groupLevel)
        {
            AccessGroupLevel accessGroupLevel = null;
            try
            {
                accessGroupLevel = _accessReport.OpenGroupLevel(groupLevel);
                return true;
            }
            catch (AccessWrapperException)
            {
                return false;
            }
            finally
            {
                if (accessGroupLevel != null)
                    accessGroupLevel.Dispose();
            }
        }
    }
}
