/*
 * Converts reports from an Access database, reached through an automation wrapper, into
 * SectionReport objects. ConvertReports opens each named report, or every report when none are
 * named, and hands it to ConvertReport. ConvertReport points the new report at the database
 * through an OLE DB data source, copies the report module in as a commented-out script, rebuilds
 * the sections and their controls, and then applies printer margins, paper size and print width.
 * The current Access report and the target SectionReport are held in two fields that every copy
 * method reads, so the copy steps only work inside a ConvertReport call. Controls are converted
 * through a table of converter delegates keyed by type, and Access twip measurements are divided
 * by 1440 to get inches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Imports.Access;
using GrapeCity.QuaveRen.Imports.Access.AccessWrapper;
using GrapeCity.QuaveRen.SectionReportModel;
using FontStyle = System.Drawing.FontStyle;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	/// <summary>
	/// Holds one Access application and database file per instance. The per-report fields are
	/// overwritten by each ConvertReport call, so one instance converts one report at a time.
	/// </summary>
	internal sealed class AccessReportImporter
	{
		#region Constants

		/// <summary>
		/// The string for the OLE provider that is needed for OleDBDataSource.
		/// </summary>
		private const string CONNECTION_STRING = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";

		/// <summary>
		/// Provider prefix used instead of the Jet one when the database file has the .accdb
		/// extension; the full file path is appended to whichever prefix is chosen.
		/// </summary>
		private const string CONNECTION_STRING_07 = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=";

		/// <summary>
		/// The Access "Copy" command.
		/// </summary>
		private const int AcCmdCopy = 190;

		#endregion Constants

		/// <summary>
		/// Creates every section and control the importer adds; passing it to CreateComponent with
		/// a name is how new report items get their identifiers.
		/// </summary>
		private readonly IComponentFactory _componentsFactory;

		#region Fields

		/// <summary>
		/// The Access.Application instance.
		/// </summary>
		private readonly AccessApplication _accessApplication;

		/// <summary>
		/// The Access database file.
		/// </summary>
		private readonly FileInfo _databaseFile;

		/// <summary>
		/// The instance of the Access Report.
		/// </summary>
		private ReportObject _accessReport;

		/// <summary>
		/// The instance of SectionReport.
		/// </summary>
		private SectionReport _sectionReport;

		/// <summary>
		/// Associates an Access control type to its converter.
		/// </summary>
		private Dictionary<Type, Func<object, ARControl>> _converters;

		#endregion Fields

		/// <summary>
		/// Initializes the Converters.
		/// </summary>
		private void InitConverters()
		{
			// The lookup in CopyControls uses the exact runtime type of each Access control, so a
			// control whose type is not one of these eight keys is logged and skipped, even if it
			// derives from one of them. Each lambda casts back to the key type before calling its
			// Copy method.
			_converters = new Dictionary<Type, Func<object, ARControl>>()
			{
				{typeof (ImageControl), obj => this.CopyImage((ImageControl)obj)},
				{typeof (LabelControl), obj => this.CopyLabel((LabelControl)obj)},
				{typeof (LineControl), obj => this.CopyLine((LineControl)obj)},
				{typeof (PageBreakControl), obj => this.CopyPageBreak((PageBreakControl)obj)},
				{typeof (RectangleControl), obj => this.CopyRectangle((RectangleControl)obj)},
				{typeof (SubformControl), obj => this.CopySubReport((SubformControl)obj)},
				{typeof (TextBoxControl), obj => this.CopyTextBox((TextBoxControl)obj)},
				{typeof (CheckBoxControl), obj => this.CopyCheckBox((CheckBoxControl)obj)}
			};
		}

		/// <summary>
		/// Initializes the AccessReportImporter instance.
		/// </summary>
		/// <param name="accessApplication"></param>
		/// <param name="databaseFile"></param>
		public AccessReportImporter(AccessApplication accessApplication, FileInfo databaseFile)
			: this(new ReportControlFactory(), accessApplication, databaseFile)
		{
		}

		/// <summary>
		/// Initializes the AccessReportImporter instance.
		/// </summary>
		/// <param name="accessApplication"></param>
		/// <param name="databaseFile"></param>
		/// <param name="componentsFactory"></param>
		private AccessReportImporter(IComponentFactory componentsFactory, AccessApplication accessApplication, FileInfo databaseFile)
		{
			// The public constructor always supplies a ReportControlFactory here; the factory must
			// be stored before any Copy method runs, because they all create components through
			// it.
			this._componentsFactory = componentsFactory;
			this._accessApplication = accessApplication;
			this._databaseFile = databaseFile;
			// Built last, after the fields it does not depend on, so that the converter table
			// exists before ConvertReports can be called.
			InitConverters();
		}

		/// <summary> Reports the progress made </summary>
		public event Func<int, bool> Progress;

		#region Conversion to SectionReport methods

		/// <summary>
		/// It enumerates all the converted access reports (still not converted ones at the beginning) in an enumerable collection of SectionReport instances.
		/// </summary>
		public IEnumerable<SectionReport> ConvertReports(string[] reportNames)
		{
			// A null or empty array means "convert everything": the names come from the Access
			// application's own report list.
			if (reportNames == null || reportNames.Length == 0) reportNames = this._accessApplication.GetReportList();

			// This is an iterator, so nothing is opened until the caller enumerates. Each report
			// is converted only when the caller asks for the next item.
			foreach (string name in reportNames)
			{
				// The Access report stays open while the caller holds the yielded SectionReport
				// and is disposed when the enumeration moves to the next name or is disposed
				// itself.
				using (ReportObject accessReport = this._accessApplication.OpenReport(name))
				{
					// ConvertReport rebinds the shared fields, so the SectionReport yielded
					// earlier is no longer the one in _sectionReport once enumeration continues.
					SectionReport sectionReport = this.ConvertReport(accessReport);
					// The report is named after the Access report name rather than anything read
					// during conversion, so both the report and its document carry the requested
					// name.
					sectionReport.Name = name;
					sectionReport.Document.Name = name;
					yield return sectionReport;
				}
			}
		}

		/// <summary>
		/// Converts a type "report" of access to a SectionReport instance.
		/// And it copies all the content (including sections and acive controls) to the new SectionReport instance
		/// </summary>
		private SectionReport ConvertReport(ReportObject accessReport)
		{
			// A fresh SectionReport per call; every later step writes into this field rather than
			// taking it as a parameter.
			_sectionReport = new SectionReport();
			this._accessReport = accessReport;
			// The Access record source is rewritten by RecordSourceConverter before it becomes the
			// SQL of the data source.
			string recordSource = RecordSourceConverter.ConvertRecordSource(this._accessReport.RecordSource);
			// Runs outside the try block, so a failure while building the data source reaches the
			// caller instead of being swallowed.
			this.CopyDataInfo(recordSource, this._databaseFile);
			try
			{
				// Order matters: CopyPageSettings runs after CopyReportSections because it looks
				// for the Detail section to set the column count and reads the PrintWidth the
				// sections produced.
				this.ImportSource();
				this.CopyReportSections();
				this.CopyPageSettings();
			}
			catch (AccessImportException) { throw; }
			catch (Exception) { } //return an empty sectionReport.
			// After a swallowed exception this is the partly built report, with its data source
			// and any sections copied before the failure; an AccessImportException, which includes
			// an aborted progress callback, is rethrown instead.
			return this._sectionReport;
		}

		/// <summary>
		/// The connection string is the provider prefix followed by the database's full path, for
		/// example the ACE prefix plus the path of an .accdb file.
		/// </summary>
		private void CopyDataInfo(string recordSource, FileSystemInfo databaseFile)
		{
			// Only the extension decides the provider; any file that is not .accdb, such as an
			// .mdb file, uses the Jet provider.
			string conString = this.IsAccess2007File(databaseFile) ? CONNECTION_STRING_07 : CONNECTION_STRING;
			var source = new OleDBDataSource();
			source.ConnectionString = conString + databaseFile.FullName;
			// The converted record source is stored as the SQL text unchanged, so an empty record
			// source gives an empty query.
			source.SQL = recordSource;
			this._sectionReport.DataSource = source;
		}

		private bool IsAccess2007File(FileSystemInfo info)
		{
			// The comparison lowercases with the invariant culture, so ".ACCDB" and ".accdb" both
			// match.
			return info.Extension.ToLower(CultureInfo.InvariantCulture).Equals(".accdb");
		}

		/// <summary>
		/// Copies the Page settings of the access report to the SectionReport instance.
		/// </summary>
		private void CopyPageSettings()
		{
			// Declared outside the try so the finally block can dispose the printer object even
			// when a later step throws.
			ReportPrinter accessPrinter = null;
			try
			{
				// Access printer margins are in twips; dividing by 1440 gives inches, so a
				// 1440-twip top margin becomes a 1-inch margin.
				accessPrinter = this._accessReport.OpenPrinter();
				this._sectionReport.PageSettings.Margins.Top = Convert.ToSingle(accessPrinter.TopMargin) / 1440;
				this._sectionReport.PageSettings.Margins.Bottom = Convert.ToSingle(accessPrinter.BottomMargin) / 1440;
				this._sectionReport.PageSettings.Margins.Left = Convert.ToSingle(accessPrinter.LeftMargin) / 1440;
				this._sectionReport.PageSettings.Margins.Right = Convert.ToSingle(accessPrinter.RightMargin) / 1440;
				// Only the first Detail section found gets the column count; the loop stops at it.
				GrapeCity.QuaveRen.SectionReportModel.Detail detail = null;
				foreach (Section section in this._sectionReport.Sections)
				{
					if (section as GrapeCity.QuaveRen.SectionReportModel.Detail != null)
					{
						detail = section as GrapeCity.QuaveRen.SectionReportModel.Detail;
						break;
					}
				}
				// If the report has no Detail section the Access column count is ignored.
				if (detail != null)
					detail.ColumnCount = Convert.ToInt32(accessPrinter.ColumnCount);
				// Paper size is applied before the width logic but does not feed into it;
				// PrintWidth is read from the report as it stands.
				this.ConvertPaperSize(accessPrinter.PaperSize);
				{
					// Starts from the width the report already has. With PrintWidth 6.5 and a
					// column width of 8640 twips (6 inches), a printer using default size keeps
					// 6.5, while one with IsDefaultSize false takes 6.
					var machineSetWidth = this._sectionReport.PrintWidth;
					var definedColumnWidth = Convert.ToSingle(accessPrinter.ColumnWidth) / 1440;
					// The Access column width wins either when the printer does not use its
					// default size or when the column is wider than the current print width.
					if (accessPrinter.IsDefaultSize == false || definedColumnWidth > machineSetWidth) 
					{
						machineSetWidth = definedColumnWidth;
					}

					this._sectionReport.PrintWidth = machineSetWidth;
				}
			}
			catch
			{
				// Any failure in reading printer settings falls back to a 6.5-inch print width;
				// margins, column count or paper size already set before the failure stay as they
				// were.
				this._sectionReport.PrintWidth = 6.5f;
			}
			finally
			{
				// The printer object is disposed on every path, including after the fallback
				// above.
				if (accessPrinter != null)
					accessPrinter.Dispose();
			}
		}

		/// <summary>
		/// Maps an Access paper size code to width and height in inches on the report's page
		/// settings. A code not listed here leaves both values at 0.
		/// </summary>
		private void ConvertPaperSize(int paperSize)
		{
			float height = 0f;
			float width = 0f;

			switch (paperSize)
			{
				case 1: //Letter 8 1/2 x 11 in 
				case 2: //Letter Small 8 1/2 x 11 in
				case 18: //Note 8 1/2 x 11 in
					width = 8.5f;
					height = 11f;
					break;

				case 3: //Tabloid 11 x 17 in
				case 17: //11 x 17 in
					width = 11;
					height = 17;
					break;

				// Ledger is the landscape counterpart of the Tabloid entry above, so the width and
				// height are swapped.
				case 4: //Ledger 17 x 11 in
					width = 17;
					height = 11;
					break;

				case 5: //Legal 8 1/2 x 14 in
					width = 8.5f;
					height = 14;
					break;

				case 6: //Statement 5 1/2 x 8 1/2 in
					width = 5.5f;
					height = 8.5f;
					break;

				case 7: //Executive 7 1/4 x 10 1/2 in
					width = 7.25f;
					height = 10.5f;
					break;

				case 8: //A3 297 x 420 mm
					width = 11.7f;
					height = 16.548f;
					break;

				case 9: //A4 210 x 297 mm
				case 10: //A4 Small 210 x 297 mm
					width = 8.274f;
					height = 11.7f;
					break;

				case 11: //A5 148 x 210 mm
					width = 5.8312f;
					height = 8.274f;
					break;

				case 12: //B4 250 x 354 mm
				case 33: //Envelope B4 250 x 353 mm
					width = 9.85f;
					height = 12.90819f;
					break;

				case 13: //B5 182 x 257 mm
				case 34: //Envelope B5 176 x 250 mm
					width = 6.93439f;
					height = 9.85f;
					break;

				case 14: //Folio 8 1/2 x 13 in
					width = 8.5f;
					height = 13f;
					break;

				case 15: //Quarto 215 x 275 mm
					width = 8.471f;
					height = 10.8349f;
					break;

				case 16: //10 x 14 in
					width = 10f;
					height = 14f;
					break;

				case 19: //Envelope #9 3 7/8 x 8 7/8
					width = 3.875f;
					height = 8.875f;
					break;

				case 20: //Envelope #10 4 1/8 x 9 1/2
					width = 4.125f;
					height = 9.5f;
					break;

				case 21: //Envelope #11 4 1/2 x 10 3/8
					width = 4.5f;
					height = 10.375f;
					break;

				case 22: //Envelope #12 4 3/4 x 11
					width = 4.75f;
					height = 11f;
					break;

				case 23: //Envelope #14 5 x 11 1/2
					width = 5f;
					height = 11.5f;
					break;

				case 24: //C size sheet 17 x 22 in
					width = 17f;
					height = 22f;
					break;

				case 25: //D size sheet 22 x 34 in
					width = 22f;
					height = 34f;
					break;

				case 26: //E size sheet 34 x 44 in
					width = 34f;
					height = 44f;
					break;

				case 27: //Envelope DL 110 x 220 mm
					width = 4.334f;
					height = 8.668f;
					break;

				case 28: //Envelope C5 162 × 229 mm
					width = 6.3828f;
					height = 9.02259f;
					break;

				case 29: //Envelope C3  324 × 458 mm
					width = 12.7656f;
					height = 18.04519f;
					break;

				case 30: //Envelope C4  229 × 324 mm
					width = 9.02259f;
					height = 12.7656f;
					break;

				case 31: //Envelope C6  114 × 162 mm
					width = 4.4916f;
					height = 6.3828f;
					break;

				case 32: //Envelope C65 114 × 229 mm
					width = 4.4916f;
					height = 9.02259f;
					break;

				case 35: //Envelope B6 176 x 125 mm
					width = 6.93439f;
					height = 4.925f;
					break;

				case 36: //Envelope Italy 110 x 230 mm
					width = 4.334f;
					height = 9.062f;
					break;

				case 37: //Envelope Monarch 3 7/8 x 7 1/2 in
					width = 3.875f;
					height = 7.5f;
					break;

				case 38: //Envelope 6 3/4 3 5/8 x 6 1/2 in
					width = 3.625f;
					height = 6.5f;
					break;

				case 39: //US Std Fanfold 14 7/8 x 11 in
					width = 14.875f;
					height = 11f;
					break;

				case 40: //German Std Fanfold 8 1/2 x 12 in
					width = 8.5f;
					height = 12f;
					break;

				case 41: //German Legal Fanfold 8 1/2 x 13 in
					width = 8.5f;
					height = 13f;
					break;
			}
			// Both properties are always written, so an unknown code sets a 0 by 0 paper size
			// rather than keeping the previous one.
			this._sectionReport.PageSettings.PaperHeight = height;
			this._sectionReport.PageSettings.PaperWidth = width;
		}

		/// <summary>
		/// Copies the script of the access report to the Script of the SectionReport instance.
		/// </summary>
		private void ImportSource()
		{
			// Reports without a code module leave the Script property untouched.
			if (this._accessReport.HasModule() == false)
				return;

			object codeModule = this._accessReport.Module();
			// The line count is read through late-bound property access on the module object, and
			// a count of 0 skips the copy.
			int counter = (int)AccessHelper.GetProperty(codeModule, "CountOfLines");

			if (counter > 0)
			{
				// Lines is called with a start line of 1 and the full count, both as long, to get
				// the whole module text in one string.
				string source = AccessHelper.GetProperty(codeModule, "Lines", new object[] { 1L, (long)counter }).ToString();
				// Wrapping the module text in a block comment keeps the Access code in the script
				// as text without it being run as script code.
				source = source.Insert(0, "/*");
				source = source.Insert(source.Length, "*/");
				// The Script property is located through the component model; if the descriptor
				// does not expose it, the source is dropped silently.
				var property = System.ComponentModel.TypeDescriptor.GetProperties(_sectionReport)["Script"];
				if (property != null)
				{
					property.SetValue(_sectionReport, source);
				}
			}
		}

		/// <summary>
		/// Copies all the sections of the access report to the SectionReport instance.
		/// </summary>
		private void CopyReportSections()
		{
			// Two layouts are built. Without a report header or footer, the report gets page
			// header, detail, groups and page footer and returns early; otherwise the report
			// header comes first and the report footer last.
			var isReportHeaderExist = this.IsThereSection(ReportSection2.ReportHeader);
			var isReportFooterExist = this.IsThereSection(ReportSection2.ReportFooter);

			if (isReportHeaderExist == false && isReportFooterExist == false)
			{
				// The page header method is called when either page section exists, because it
				// also handles the case where only the footer exists by collapsing any existing
				// page header to zero height.
				if (this.IsThereSection(ReportSection2.PageHeader) || this.IsThereSection(ReportSection2.PageFooter))
					this.CopyPageHeader();
				// OpenSection returns null when the report has no Detail section; the returned
				// section is disposed by the using block only when it exists.
				var accessDetail = this._accessReport.OpenSection(ReportSection2.Detail);
				if (accessDetail != null)
				{
					using (accessDetail)
					{
						this.CopyDetail(accessDetail);
					}
				}
				else
				{
					// With no Access detail, the existing Detail section of the new report is kept
					// but given height 0, set through the component model so nothing is written if
					// Height is not exposed.
					var empty = (from s in this._sectionReport.Sections.OfType<GrapeCity.QuaveRen.SectionReportModel.Detail>()
								 select s).FirstOrDefault();
					if (empty != null)
					{
						var property = System.ComponentModel.TypeDescriptor.GetProperties(empty)["Height"];
						if (property != null)
							property.SetValue(empty, 0f);
					}
				}
				// Group numbering starts at 0 and is increased by each inserted header/footer
				// pair, so the first pair is found as groupheader1.
				int groupCount = 0;
				// Groups are copied after the detail, starting at the first group header;
				// CopyGroups walks further levels itself.
				this.CopyGroups(ReportSection2.GroupHeader1, ref groupCount);
				if (this.IsThereSection(ReportSection2.PageHeader) ||
					this.IsThereSection(ReportSection2.PageFooter))
					this.CopyPageFooter();
				return;
			}

			this.CopyReportHeader();
			if (this.IsThereSection(ReportSection2.PageHeader) ||
				this.IsThereSection(ReportSection2.PageFooter))
				this.CopyPageHeader();
			ReportSection detail = this._accessReport.OpenSection(ReportSection2.Detail);
			{
				if (detail != null)
				{
					using (detail)
					{
						this.CopyDetail(detail);
					}
				}
				else
				{
					var empty = (from s in this._sectionReport.Sections.OfType<GrapeCity.QuaveRen.SectionReportModel.Detail>()
								 select s).FirstOrDefault();
					if (empty != null)
					{
						var property = System.ComponentModel.TypeDescriptor.GetProperties(empty)["Height"];
						if (property != null)
							property.SetValue(empty, 0f);
					}
				}
			}
			int groupCount1 = 0;
			this.CopyGroups(ReportSection2.GroupHeader1, ref groupCount1);
			if (this.IsThereSection(ReportSection2.PageHeader) ||
				this.IsThereSection(ReportSection2.PageFooter))
				this.CopyPageFooter();
			// At this point this test is always true, because this branch is reached only when one
			// of the two report sections exists.
			if (this.IsThereSection(ReportSection2.ReportHeader) ||
				this.IsThereSection(ReportSection2.ReportFooter))
				this.CopyReportFooter();
		}

		/// <summary>
		/// Recursive walk over Access group levels. For each level it inserts a header/footer pair
		/// when the group header section exists, using the next section as the footer only if it
		/// exists too, then recurses to the next group's header while both the current and the next
		/// group level exist.
		/// </summary>
		private void CopyGroups(ReportSection2 sectionIndex, ref int groupCount)
		{
			int groupLevel = sectionIndex.GroupLevel;
			bool isThereGroupLevel = this.IsThereGroupLevel(groupLevel);
			if (this.IsThereSection(sectionIndex))
			{
				ReportSection2 accessSectionIndex = sectionIndex.NextSection;
				// The footer is passed as null when its section is missing, so
				// CopyGroupHeaderFooter copies only the header into the new pair.
				this.CopyGroupHeaderFooter(sectionIndex, ((!this.IsThereSection(accessSectionIndex)) ? null : new ReportSection2?(accessSectionIndex)), ref groupCount);
			}
			// Recursion stops at the first missing group level; a report with three levels
			// therefore makes three calls, ending when level 3 is missing.
			if (isThereGroupLevel && this.IsThereGroupLevel(groupLevel + 1))
			{
				this.CopyGroups(sectionIndex.NextGroupHeaderFooter, ref groupCount);
			}
		}

		/// <summary>
		/// Adds a new group header and footer pair to the SectionReport instance and copies the access group header and footer into it.
		/// The new sections are found by their index, so it's important to match the right index.
		/// </summary>
		/// <param name="groupHeader">The section index of the access group header.</param>
		/// <param name="groupFooter">The section index of the access group footer.</param>
		/// <param name="activeGroupCount">The number of group sections added so far; it is incremented by one.</param>
		private void CopyGroupHeaderFooter(ReportSection2 groupHeader, ReportSection2? groupFooter, ref int activeGroupCount)
		{
			// The new pair is not returned by InsertGroupHF, so it is found again by name below.
			// The running count must match the section names the insertion produced.
			var sections = this._sectionReport.Sections;
			sections.InsertGroupHF();
			activeGroupCount++;
			GrapeCity.QuaveRen.SectionReportModel.GroupHeader groupHeaderSection = null;
			GrapeCity.QuaveRen.SectionReportModel.GroupFooter groupFooterSection = null;
			foreach (Section section in this._sectionReport.Sections)
			{
				// Names are compared lowercased against the running count, so the third pair is
				// found as groupheader3 and groupfooter3.
				if (section.Name.ToLower() == "groupheader" + activeGroupCount.ToString())
				{
					if (section as GrapeCity.QuaveRen.SectionReportModel.GroupHeader != null)
						groupHeaderSection = section as GrapeCity.QuaveRen.SectionReportModel.GroupHeader;
				}
				if (section.Name.ToLower() == "groupfooter" + activeGroupCount.ToString())
				{
					if (section as GrapeCity.QuaveRen.SectionReportModel.GroupFooter != null)
						groupFooterSection = section as GrapeCity.QuaveRen.SectionReportModel.GroupFooter;
				}
			}
			// If either section of the pair cannot be found by name, the method returns and leaves
			// the inserted pair empty, though the count has already been increased.
			if (groupHeaderSection == null || groupFooterSection == null)
			{
				return;
			}
			if (this.IsThereSection(groupHeader))
			{
				using (ReportSection accessHeader = this._accessReport.OpenSection(groupHeader))
				{
					// Height is in twips, so 720 twips becomes a 0.5-inch header.
					groupHeaderSection.Height = accessHeader.Height / 1440f;
					groupHeaderSection.BackColor = ColorTranslator.FromOle(accessHeader.BackColor);
					// The Access Boolean KeepTogether becomes the group keep-together setting:
					// true maps to All, false to None.
					groupHeaderSection.GroupKeepTogether = (accessHeader.KeepTogether ? GroupKeepTogether.All : GroupKeepTogether.None);
					groupHeaderSection.CanShrink = accessHeader.CanShrink;
					groupHeaderSection.CanGrow = accessHeader.CanShrink;
					// Access ForceNewPage values 1 to 3 map to Before, After and BeforeAfter;
					// anything else means no page break.
					groupHeaderSection.NewPage = AccessReportImporter.MapNewPageValue(accessHeader.ForceNewPage);

					// Header controls are copied without a progress callback; only the detail
					// section reports progress.
					CopyControls(accessHeader, groupHeaderSection);
				}
			}
			// The footer is copied only when a footer index was given and that section still
			// opens.
			if (groupFooter.HasValue && this.IsThereSection(groupFooter.Value))
			{
				using (ReportSection accessFooter = this._accessReport.OpenSection(groupFooter.Value))
				{
					groupFooterSection.Height = accessFooter.Height / 1440f;
					groupFooterSection.Visible = accessFooter.Visible;
					groupFooterSection.BackColor = ColorTranslator.FromOle(accessFooter.BackColor);
					groupFooterSection.KeepTogether = accessFooter.KeepTogether;
					groupFooterSection.CanGrow = accessFooter.CanShrink;
					groupFooterSection.CanShrink = accessFooter.CanShrink;
					groupFooterSection.NewPage = AccessReportImporter.MapNewPageValue(accessFooter.ForceNewPage);

					CopyControls(accessFooter, groupFooterSection);
				}
			}
		}

		/// <summary>
		/// Copies the access report page header to the SectionReport instance.
		/// </summary>
		private void CopyPageHeader()
		{
			// The first existing page header of the new report is reused when present; otherwise
			// one is created with the Access section's name and added.
			var sectionReportHeader = _sectionReport.Sections.OfType<PageHeader>().FirstOrDefault();
			if (this.IsThereSection(ReportSection2.PageHeader))
			{
				using (ReportSection accessPageHeader = this._accessReport.OpenSection(ReportSection2.PageHeader))
				{
					if (sectionReportHeader == null)
					{
						sectionReportHeader = this._componentsFactory.CreateComponent<PageHeader>(accessPageHeader.Name);
						this._sectionReport.Sections.Add(sectionReportHeader);
					}
					else
					{
						sectionReportHeader.Name = accessPageHeader.Name;
					}

					sectionReportHeader.BackColor = ColorTranslator.FromOle(accessPageHeader.BackColor);
					sectionReportHeader.Height = accessPageHeader.Height / 1440f;
					sectionReportHeader.Visible = accessPageHeader.Visible;

					this.CopyControls(accessPageHeader, sectionReportHeader);
				}
			}
			else if (sectionReportHeader != null)
			{
				// When the Access report has no page header, an existing page header is kept but
				// collapsed to zero height and prevented from growing, so it prints nothing.
				sectionReportHeader.Height = 0f;
				sectionReportHeader.CanGrow = false;
			}
		}

		/// <summary>
		/// Copies the access report page footer to the SectionReport instance.
		/// </summary>
		private void CopyPageFooter()
		{
			// Mirrors CopyPageHeader for the footer: reuse or create, copy colour, height,
			// visibility and controls, or collapse when the Access footer is missing.
			var sectionReportFooter = _sectionReport.Sections.OfType<PageFooter>().FirstOrDefault();

			if (this.IsThereSection(ReportSection2.PageFooter))
			{
				using (ReportSection accessPageFooter = this._accessReport.OpenSection(ReportSection2.PageFooter))
				{
					if (sectionReportFooter == null)
					{
						sectionReportFooter = this._componentsFactory.CreateComponent<PageFooter>(accessPageFooter.Name);
						this._sectionReport.Sections.Add(sectionReportFooter);
					}
					else
					{
						sectionReportFooter.Name = accessPageFooter.Name;
					}
					sectionReportFooter.BackColor = ColorTranslator.FromOle(accessPageFooter.BackColor);
					sectionReportFooter.Height = accessPageFooter.Height / 1440f;
					sectionReportFooter.Visible = accessPageFooter.Visible;

					this.CopyControls(accessPageFooter, (Section)sectionReportFooter);
				}
			}
			else if (sectionReportFooter != null)
			{
				sectionReportFooter.Height = 0f;
				sectionReportFooter.CanGrow = false;
			}
		}

		/// <summary>
		/// Copies the access report header to the SectionReport instance.
		/// </summary>
		private void CopyReportHeader()
		{
			// Unlike the page sections, an existing report header is renamed after the Access
			// section only at the end of the property copies, after its NewPage and height are
			// set.
			var sectionReportHeader = _sectionReport.Sections.OfType<ReportHeader>().FirstOrDefault();

			if (this.IsThereSection(ReportSection2.ReportHeader))
			{
				using (ReportSection accessReportHeader = this._accessReport.OpenSection(ReportSection2.ReportHeader))
				{
					if (sectionReportHeader == null)
					{
						sectionReportHeader = this._componentsFactory.CreateComponent<ReportHeader>(accessReportHeader.Name);
						this._sectionReport.Sections.Add(sectionReportHeader);
					}

					sectionReportHeader.BackColor = ColorTranslator.FromOle(accessReportHeader.BackColor);
					sectionReportHeader.CanShrink = accessReportHeader.CanShrink;
					sectionReportHeader.CanGrow = (sectionReportHeader != null) ? accessReportHeader.CanShrink : false;
					sectionReportHeader.NewPage = AccessReportImporter.MapNewPageValue(accessReportHeader.ForceNewPage);
					sectionReportHeader.Height = accessReportHeader.Height / 1440f;
					sectionReportHeader.Name = accessReportHeader.Name;
					sectionReportHeader.Visible = accessReportHeader.Visible;

					this.CopyControls(accessReportHeader, sectionReportHeader);
				}
			}
			else if (sectionReportHeader != null)
			{
				sectionReportHeader.Height = 0f;
				sectionReportHeader.CanGrow = false;
			}
		}

		/// <summary>
		/// Copies the access report footer to the SectionReport instance.
		/// </summary>
		private void CopyReportFooter()
		{
			// Mirrors CopyReportHeader for the report footer, including collapsing an existing
			// footer to zero height when the Access report has none.
			var sectionReportFooter = _sectionReport.Sections.OfType<ReportFooter>().FirstOrDefault();

			if (this.IsThereSection(ReportSection2.ReportFooter))
			{
				using (ReportSection accessReportFooter = this._accessReport.OpenSection(ReportSection2.ReportFooter))
				{
					if (sectionReportFooter == null)
					{
						sectionReportFooter = this._componentsFactory.CreateComponent<ReportFooter>(accessReportFooter.Name);
						this._sectionReport.Sections.Add(sectionReportFooter);
					}

					sectionReportFooter.BackColor = ColorTranslator.FromOle(accessReportFooter.BackColor);
					sectionReportFooter.CanShrink = accessReportFooter.CanShrink;
					sectionReportFooter.CanGrow = accessReportFooter.CanShrink;
					sectionReportFooter.NewPage = AccessReportImporter.MapNewPageValue(accessReportFooter.ForceNewPage);
					sectionReportFooter.Height = accessReportFooter.Height / 1440f;
					sectionReportFooter.Name = accessReportFooter.Name;
					sectionReportFooter.Visible = accessReportFooter.Visible;

					this.CopyControls(accessReportFooter, sectionReportFooter);
				}
			}
			else if (sectionReportFooter != null)
			{
				sectionReportFooter.Height = 0f;
				sectionReportFooter.CanGrow = false;
			}
		}

		/// <summary>
		/// Copies the details of the access report to the SectionReport instance.
		/// </summary>
		private void CopyDetail(ReportSection detail)
		{
			// Reuses the first Detail section or creates one named after the Access detail
			// section.
			var sectionReportDetail = _sectionReport.Sections.OfType<GrapeCity.QuaveRen.SectionReportModel.Detail>().FirstOrDefault();
			if (sectionReportDetail == null)
			{
				sectionReportDetail = _componentsFactory.CreateComponent<GrapeCity.QuaveRen.SectionReportModel.Detail>(detail.Name);
				this._sectionReport.Sections.Add(sectionReportDetail);
			}

			// Every detail property is set through its component-model descriptor, so a property
			// the descriptor does not expose is skipped rather than failing.
			var heightProperty = System.ComponentModel.TypeDescriptor.GetProperties(sectionReportDetail)["Height"];
			if (heightProperty != null)
			{
				// Detail height is converted from twips, so 2880 twips becomes a 2-inch detail
				// band.
				heightProperty.SetValue(sectionReportDetail, Convert.ToSingle(detail.Height) / 1440f);
			}


			var backColorProperty = System.ComponentModel.TypeDescriptor.GetProperties(sectionReportDetail)["BackColor"];
			if (backColorProperty != null)
			{
				backColorProperty.SetValue(sectionReportDetail, ColorTranslator.FromOle(detail.BackColor));
			}

			var keepTogetherProperty = System.ComponentModel.TypeDescriptor.GetProperties(sectionReportDetail)["KeepTogether"];
			if (keepTogetherProperty != null)
			{
				keepTogetherProperty.SetValue(sectionReportDetail, detail.KeepTogether);
			}

			var canShrinkProperty = System.ComponentModel.TypeDescriptor.GetProperties(sectionReportDetail)["CanShrink"];
			if (canShrinkProperty != null)
			{
				canShrinkProperty.SetValue(sectionReportDetail, detail.CanShrink);
			}

			var canGrowProperty = System.ComponentModel.TypeDescriptor.GetProperties(sectionReportDetail)["CanGrow"];
			if (canGrowProperty != null)
			{
				canGrowProperty.SetValue(sectionReportDetail, detail.CanShrink);
			}

			var newPageProperty = System.ComponentModel.TypeDescriptor.GetProperties(sectionReportDetail)["NewPage"];
			if (newPageProperty != null)
			{
				newPageProperty.SetValue(sectionReportDetail, MapNewPageValue(detail.ForceNewPage));
			}

			var visibleProperty = System.ComponentModel.TypeDescriptor.GetProperties(sectionReportDetail)["Visible"];
			if (visibleProperty != null)
			{
				visibleProperty.SetValue(sectionReportDetail, detail.Visible);
			}

			// Only the detail passes the Progress event, so subscribers hear about detail controls
			// and can abort there; other sections convert without reporting.
			CopyControls(detail, sectionReportDetail, Progress);
		}

		#endregion

		#region Report regions' children copying

		/// <summary>
		/// Copies all the controls in an Access Section instance to a SectionReport section instance
		/// </summary>
		private void CopyControls(ReportSection accessSection, Section activeSection)
		{
			// Copies controls without progress reporting or the chance to abort.
			this.CopyControls(accessSection, activeSection, null);
		}

		/// <summary>
		/// Copies all the controls in an Access Section instance to a SectionReport section instance
		/// reporting the progress made. Also if the progress says that the conversion had to stop at certain moment, an exception is thrown.
		/// </summary>
		private void CopyControls(ReportSection accessSection, Section activeSection, Func<int, bool> progress)
		{
			// The collection is read once; its Count is the denominator for the percentage
			// reported below.
			var accessControlCollection = accessSection.OpenControlCollection();
			// Reports 0 percent before any control is converted; the return value of this first
			// call is ignored, so it cannot abort.
			progress?.Invoke(0);

			var count = 1;
			// Each control is converted independently; one that fails or has no converter is
			// logged and the loop moves on.
			foreach (object accessControl in accessControlCollection)
			{
				Type controlType = accessControl.GetType();
				try
				{
					// The lookup uses the exact runtime type, matching the keys set up in
					// InitConverters.
					if (this._converters.ContainsKey(controlType))
						activeSection.Controls.Add(this._converters[controlType](accessControl));
					else
					{
						// Generic controls are logged under their Access item name; other unknown
						// types under their .NET type name.
						if (controlType == typeof(GenericControl))
							Trace.TraceError(string.Format(Strings.AccessItemConvertionMessage, ((GenericControl)accessControl).AccessItemName));
						else
							Trace.TraceError(string.Format(Strings.AccessItemConvertionMessage, controlType.Name));
					}
				}
				catch (Exception ex)
				{
					// The exception message goes to the trace log with the control type, and the
					// control is left out of the section.
					Trace.TraceError(string.Format(Strings.AccessItemConvertionErrorMessage, controlType.Name, ex.Message));
				}

				// Progress is the share of controls handled so far: with 4 controls the callback
				// receives 25, 50, 75 and 100. Returning false throws AccessImportException, which
				// ConvertReport rethrows to the caller. An empty collection never reaches this
				// line.
				if (progress != null && progress(count++ * 100 / accessControlCollection.Count) == false)
					throw new AccessImportException(Strings.ImportAbortedException);
			}
		}

		/// <summary>
		/// Converts access control name into a valid identifier.
		/// </summary>
		internal static string ConvertControlName(string name)
		{
			// Builds an identifier of the same length as the input by replacing each character
			// that is not allowed at its position with an underscore. For example "1st Name"
			// becomes "_st_Name": the leading digit and the space are replaced.
			string str = string.Empty;
			for (int i = 0; i < name.Length; i++)
			{
				char c = name[i];
				UnicodeCategory category = char.GetUnicodeCategory(c);
				bool isValid;
				if (i == 0)
				{
					// The first character may only be a letter, a letter-number or an underscore;
					// digits are not allowed there.
					isValid = char.IsLetter(c) || category == UnicodeCategory.LetterNumber || c == '_';
				}
				else
				{
					// Later characters may also be digits, connector punctuation, combining marks
					// and format characters.
					isValid = char.IsLetterOrDigit(c) || c == '_'
						|| category == UnicodeCategory.ConnectorPunctuation
						|| category == UnicodeCategory.LetterNumber
						|| category == UnicodeCategory.SpacingCombiningMark
						|| category == UnicodeCategory.NonSpacingMark
						|| category == UnicodeCategory.Format;
				}
				str += isValid ? c.ToString() : "_";
			}
			return str;
		}

		/// <summary>
		/// It copies the information in an access checkbox to a report checkbox.
		/// </summary>
		private GrapeCity.QuaveRen.SectionReportModel.CheckBox CopyCheckBox(CheckBoxControl accessCheckBox)
		{
			// The Access name is turned into a valid identifier before it names the new control.
			var newName = ConvertControlName(accessCheckBox.Name);
			var checkBox = _componentsFactory.CreateComponent<GrapeCity.QuaveRen.SectionReportModel.CheckBox>(newName);
			checkBox.Tag = accessCheckBox.Tag;
			// Position and size are converted from twips; Left 720 and Top 1440 give a location of
			// 0.5, 1 inch.
			checkBox.Location = new System.Drawing.PointF(accessCheckBox.Left / 1440f, accessCheckBox.Top / 1440f);
			checkBox.Size = new System.Drawing.SizeF(accessCheckBox.Width / 1440f, accessCheckBox.Height / 1440f);
			MapBorder(accessCheckBox.BorderStyle, accessCheckBox.BorderWidth, accessCheckBox.SpecialEffect, accessCheckBox.BorderColor, checkBox);
			checkBox.Visible = accessCheckBox.Visible;
			checkBox.Tag = accessCheckBox.Tag;
			var controlSource = accessCheckBox.ControlSource;
			checkBox.Visible = accessCheckBox.Visible;
			// A bound checkbox gets the control source as its data field; an empty source leaves
			// it unbound.
			if (!String.IsNullOrEmpty(controlSource))
				checkBox.DataField = controlSource;
			return checkBox;
		}

		private GrapeCity.QuaveRen.SectionReportModel.TextBox CopyTextBox(TextBoxControl accessTextBox)
		{
			var newName = ConvertControlName(accessTextBox.Name);
			var textBox = _componentsFactory.CreateComponent<GrapeCity.QuaveRen.SectionReportModel.TextBox>(newName);

			textBox.Tag = accessTextBox.Tag;
			textBox.Location = new PointF(accessTextBox.Left / 1440f, accessTextBox.Top / 1440f);
			textBox.Size = new SizeF(accessTextBox.Width / 1440f, accessTextBox.Height / 1440f);

			// Running-sum mode maps 1 to Group and 2 to All; any other value means no running
			// summary.
			textBox.SummaryRunning = AccessReportImporter.MapRunningSum(accessTextBox.RunningSum);
			// The summary function is guessed from the control source expression, for example
			// "=Avg([Price])" gives Avg.
			textBox.SummaryFunc = AccessReportImporter.GetSumFuncFromExpr(accessTextBox.ControlSource);
			textBox.Alignment = AccessReportImporter.MapTextAlignment(accessTextBox.TextAlign);
			MapBorder(accessTextBox.BorderStyle, accessTextBox.BorderWidth, accessTextBox.SpecialEffect, accessTextBox.BorderColor, textBox);
			textBox.Font = AccessReportImporter.MapFont(accessTextBox.FontName, accessTextBox.FontSize, accessTextBox.FontWeight, accessTextBox.FontItalic, accessTextBox.FontUnderline);
			textBox.Visible = accessTextBox.Visible;
			textBox.Tag = accessTextBox.Tag;
			var controlSource = accessTextBox.ControlSource;
			// Only a plain field name becomes the data field; an expression starting with "=" is
			// kept only as the text. "Amount" sets both DataField and Text, while "=Sum([Amount])"
			// sets only Text.
			if (controlSource != "" && controlSource.Substring(0, 1) != "=")
				textBox.DataField = controlSource;
			textBox.Text = controlSource;
			// Access BackStyle 0 means a transparent background, so the OLE back colour is used
			// only for other values.
			textBox.BackColor = ((accessTextBox.BackStyle == 0) ? Color.Transparent : ColorTranslator.FromOle(accessTextBox.BackColor));
			textBox.ForeColor = ColorTranslator.FromOle(accessTextBox.ForeColor);

			return textBox;
		}

		private SubReport CopySubReport(SubformControl accessSubReport)
		{
			var newName = ConvertControlName(accessSubReport.Name);
			var subReport = _componentsFactory.CreateComponent<SubReport>(newName);

			this.MapBorder(accessSubReport.BorderStyle, accessSubReport.BorderWidth, accessSubReport.SpecialEffect, accessSubReport.BorderColor,
				subReport);

			subReport.Height = accessSubReport.Height / 1440f;
			subReport.Width = accessSubReport.Width / 1440f;
			subReport.Location = new PointF(accessSubReport.Left / 1440f, accessSubReport.Top / 1440f);
			subReport.Size = new SizeF(accessSubReport.Width / 1440f, accessSubReport.Height / 1440f);

			// The report name is taken from the first dot onward when the dot is not the first
			// character, then all dots and spaces are removed: "Report.Sales Summary" becomes
			// "SalesSummary". Without such a dot the whole name is used the same way.
			if (accessSubReport.SourceObjectName.IndexOf(".") > 0)
				subReport.ReportName = accessSubReport.SourceObjectName.Substring(accessSubReport.SourceObjectName.IndexOf("."), accessSubReport.SourceObjectName.Length - accessSubReport.SourceObjectName.IndexOf(".")).Replace(".", "").Replace(" ", "");
			else
				subReport.ReportName = accessSubReport.SourceObjectName.Replace(".", "").Replace(" ", "");
			return subReport;
		}


		private GrapeCity.QuaveRen.SectionReportModel.Label CopyLabel(LabelControl accessLabel)
		{
			var newName = ConvertControlName(accessLabel.Name);
			var label = _componentsFactory.CreateComponent<GrapeCity.QuaveRen.SectionReportModel.Label>(newName);

			// Alignment is computed first and assigned last; Access values 1 to 3 give Left,
			// Center and Right, anything else Left.
			GrapeCity.QuaveRen.Drawing.TextAlignment textAlignment = AccessReportImporter.MapTextAlignment(accessLabel.TextAlign);
			MapBorder(accessLabel.BorderStyle, accessLabel.BorderWidth, accessLabel.SpecialEffect, accessLabel.BorderColor, label);
			label.Font = AccessReportImporter.MapFont(accessLabel.FontName, accessLabel.FontSize, accessLabel.FontWeight, accessLabel.FontItalic, accessLabel.FontUnderline);
			label.Visible = accessLabel.Visible;
			label.Tag = accessLabel.Tag;
			// The label's text is the Access caption as is.
			label.Text = accessLabel.Caption;
			label.Location = new PointF(accessLabel.Left / 1440f, accessLabel.Top / 1440f);
			label.Size = new SizeF(accessLabel.Width / 1440f, accessLabel.Height / 1440f);
			label.BackColor = ((accessLabel.BackStyle == 0) ? Color.Transparent : ColorTranslator.FromOle(accessLabel.BackColor));
			label.ForeColor = ColorTranslator.FromOle(accessLabel.ForeColor);
			label.Alignment = textAlignment;
			return label;
		}

		private GrapeCity.QuaveRen.SectionReportModel.Line CopyLine(LineControl accessLine)
		{
			var newName = ConvertControlName(accessLine.Name);
			var line = _componentsFactory.CreateComponent<GrapeCity.QuaveRen.SectionReportModel.Line>(newName);

			MapBorder(accessLine.BorderStyle, accessLine.BorderWidth, accessLine.SpecialEffect, accessLine.BorderColor, line);
			// The line's own colour and style come from the Access border values, in addition to
			// the border set by MapBorder.
			line.LineColor = ColorTranslator.FromOle(accessLine.BorderColor);
			line.LineStyle = AccessReportImporter.MapLineStyle(accessLine.BorderStyle);
			// Line weight takes the Access border width number directly, so a width of 2 gives a
			// weight of 2.
			line.LineWeight = (float)accessLine.BorderWidth;
			line.Visible = accessLine.Visible;
			line.Tag = accessLine.Tag;
			// Endpoints are derived from the bounding box: Left 1440 and Width 2880 give X1 = 1
			// and X2 = 3 inches; Y works the same with Top and Height.
			line.X1 = accessLine.Left / 1440f;
			line.X2 = accessLine.Width / 1440f + line.X1;
			line.Y1 = accessLine.Top / 1440f;
			line.Y2 = accessLine.Height / 1440f + line.Y1;
			return line;
		}

		private PageBreak CopyPageBreak(PageBreakControl accessPageBreak)
		{
			// A page break keeps the Access control's position and size, converted from twips.
			var newName = ConvertControlName(accessPageBreak.Name);
			var pageBreak = _componentsFactory.CreateComponent<PageBreak>(newName);
			MapBorder(accessPageBreak.BorderStyle, accessPageBreak.BorderWidth, accessPageBreak.SpecialEffect, accessPageBreak.BorderColor, pageBreak);
			pageBreak.Tag = accessPageBreak.Tag;
			pageBreak.Visible = accessPageBreak.Visible;
			pageBreak.Location = new PointF(accessPageBreak.Left / 1440f, accessPageBreak.Top / 1440f);
			pageBreak.Size = new SizeF(accessPageBreak.Width / 1440f, accessPageBreak.Height / 1440f);
			return pageBreak;
		}

		private GrapeCity.QuaveRen.SectionReportModel.Shape CopyRectangle(RectangleControl accessRectangle)
		{
			var shape = _componentsFactory.CreateComponent<GrapeCity.QuaveRen.SectionReportModel.Shape>(accessRectangle.Name);

			MapBorder(accessRectangle.BorderStyle, accessRectangle.BorderWidth, accessRectangle.SpecialEffect, accessRectangle.BorderColor, (ARControl)shape);
			shape.Location = new PointF(accessRectangle.Left / 1440f, accessRectangle.Top / 1440f);
			shape.Size = new SizeF(accessRectangle.Width / 1440f, accessRectangle.Height / 1440f);
			// BackStyle 0 gives a transparent shape; any other value uses the Access back colour.
			if (accessRectangle.BackStyle == 0)
				shape.BackColor = Color.Transparent;
			else
				shape.BackColor = ColorTranslator.FromOle(accessRectangle.BackColor);

			shape.Tag = accessRectangle.Tag;
			return shape;
		}

		private GrapeCity.QuaveRen.SectionReportModel.Picture CopyImage(ImageControl accessImage)
		{
			var picture = _componentsFactory.CreateComponent<GrapeCity.QuaveRen.SectionReportModel.Picture>(accessImage.Name);

			// Picture alignment 2 and any unlisted value map to Center.
			picture.PictureAlignment = AccessReportImporter.MapPictureAlignment(accessImage.PictureAlignment);
			MapBorder(accessImage.BorderStyle, accessImage.BorderWidth, accessImage.SpecialEffect, accessImage.BorderColor, picture);
			picture.Visible = accessImage.Visible;
			picture.Tag = accessImage.Tag;
			picture.Location = new PointF(accessImage.Left / 1440f, accessImage.Top / 1440f);
			picture.Size = new SizeF(accessImage.Width / 1440f, accessImage.Height / 1440f);
			// Loading the image may go through the clipboard, so it runs after all other
			// properties are set.
			picture.Image = AccessReportImporter.MapPictureImage(accessImage);
			return picture;
		}

		#endregion

		#region Enum mapping functions
		/// <summary>
		/// Maps the access value to a report value enum 
		/// </summary>
		private static NewPage MapNewPageValue(byte accessValue)
		{
			// Maps Access ForceNewPage codes; 0 and any unknown code give None.
			switch (accessValue)
			{
				case 1://Before Section;
					return NewPage.Before;
				case 2://After Section;
					return NewPage.After;
				case 3://Before & After Section;
					return NewPage.BeforeAfter;
				default://None
					return NewPage.None;
			}
		}

		/// <summary>
		/// Maps the access value to a report value enum 
		/// </summary>
		private static SummaryRunning MapRunningSum(byte accessValue)
		{
			// Unknown running-sum codes are treated as no running sum.
			switch (accessValue)
			{
				case 1://Over Group
					return SummaryRunning.Group;
				case 2://Over All
					return SummaryRunning.All;
				default://None
					return SummaryRunning.None;
			}
		}

		private static SummaryFunc GetSumFuncFromExpr(string input)
		{
			// Captures the first word between a leading "=" and an opening parenthesis. "=
			// Count(*)" gives "count" and maps to Count.
			var r = new Regex(@"\s*=\s*(\w+)\s*\(");
			// With no match the captured group is an empty string, which falls to the default
			// below.
			var m = r.Match(input).Groups[1].Value.ToLowerInvariant();
			switch (m)
			{
				case "sum": return SummaryFunc.Sum;
				case "avg": return SummaryFunc.Avg;
				case "count": return SummaryFunc.Count;
				case "min": return SummaryFunc.Min;
				case "max": return SummaryFunc.Max;
				// Standard deviation names with and without the d prefix share one result, as do
				// the population variants below.
				case "stdev":
				case "dstdev":
					return SummaryFunc.StdDev;
				case "stdevp":
				case "dstdevp":
					return SummaryFunc.StdDevP;
				case "davg": return SummaryFunc.DAvg;
				case "dcount": return SummaryFunc.DCount;
				case "dsum": return SummaryFunc.DSum;
				case "dvar": return SummaryFunc.DVar;
				case "dvarp": return SummaryFunc.DVarP;

				// Any unrecognised function name, or a plain field name with no function at all,
				// yields Sum.
				default: return SummaryFunc.Sum;
			}
		}

		/// <summary>
		/// Maps the access value to a report value enum 
		/// </summary>
		private static TextAlignment MapTextAlignment(byte accessValue)
		{
			// Maps the Access TextAlign byte to report alignment.
			switch (accessValue)
			{
				case 1://Left;
					return TextAlignment.Left;
				case 2://Center;
					return TextAlignment.Center;
				case 3://Right;
					return TextAlignment.Right;
				default://General and Distribute, give left alignment to keep a simple logic
					return TextAlignment.Left;
			}
		}

		/// <summary>
		/// Sets the border properties of a report active control with the access border properties.
		/// </summary>
		private void MapBorder(byte borderStyle, byte borderWidth, byte specialEffect, int borderColor, ARControl activeControl)
		{
			// All four sides get the same border colour, converted from the OLE colour value.
			activeControl.Border.BottomColor = ColorTranslator.FromOle(borderColor);
			activeControl.Border.TopColor = ColorTranslator.FromOle(borderColor);
			activeControl.Border.LeftColor = ColorTranslator.FromOle(borderColor);
			activeControl.Border.RightColor = ColorTranslator.FromOle(borderColor);

			// A raised special effect forces a width of 1 and turns on the shadow, which changes
			// the style chosen below, for example style 1 then always maps to Solid.
			if (specialEffect == 4) // raised
			{
				borderWidth = 1;
				activeControl.Border.Shadow = true;
			}

			BorderLineStyle borderLineStyle = AccessReportImporter.MapBorderStyle(borderStyle, borderWidth);
			// A None result leaves the control's existing side styles unchanged rather than
			// clearing them.
			if (borderLineStyle != BorderLineStyle.None)
			{
				activeControl.Border.BottomStyle = borderLineStyle;
				activeControl.Border.TopStyle = borderLineStyle;
				activeControl.Border.LeftStyle = borderLineStyle;
				activeControl.Border.RightStyle = borderLineStyle;
			}
		}

		/// <summary>
		/// Maps the access value to a report value enum 
		/// </summary>
		/// <param name="BorderStyle"></param>
		/// <param name="borderWidth"></param>
		/// <returns></returns>
		private static BorderLineStyle MapBorderStyle(byte BorderStyle, byte borderWidth)
		{
			// The Access border style picks the pattern and the width picks thickness.
			BorderLineStyle borderLineStyle;
			switch (BorderStyle)
			{
				case 1:
					// Solid borders have three thicknesses: width 0 or 1 gives Solid, 2 gives
					// ThickSolid, 3 or more gives ExtraThickSolid.
					if (borderWidth <= 2)
						borderLineStyle = ((borderWidth > 1) ? BorderLineStyle.ThickSolid : BorderLineStyle.Solid);
					else
						borderLineStyle = BorderLineStyle.ExtraThickSolid;
					break;

				case 2:
				case 3:
					// Patterned styles only distinguish normal from thick: style 3 with width 2
					// gives ThickDash.
					borderLineStyle = ((borderWidth > 1) ? BorderLineStyle.ThickDash : BorderLineStyle.Dash);
					break;

				case 4:
				case 5:
					borderLineStyle = ((borderWidth > 1) ? BorderLineStyle.ThickDot : BorderLineStyle.Dot);
					break;

				case 6:
					borderLineStyle = ((borderWidth > 1) ? BorderLineStyle.ThickDashDot : BorderLineStyle.DashDot);
					break;

				case 7:
					borderLineStyle = ((borderWidth > 1) ? BorderLineStyle.ThickDashDotDot : BorderLineStyle.DashDotDot);
					break;

				default:
					// Style 0 and any unlisted style give no border.
					borderLineStyle = BorderLineStyle.None;
					break;
			}
			return borderLineStyle;
		}

		/// <summary>
		/// Maps the access value to a report value enum 
		/// </summary>
		private static LineStyle MapLineStyle(byte accessValue)
		{
			// Maps the Access border style to a line style, using the same code groups as the
			// border mapping.
			switch (accessValue)
			{
				case 0://Transparent
					return LineStyle.Transparent;
				case 1://Solid
					return LineStyle.Solid;
				case 2://Dashes
				case 3://Short dashes
					return LineStyle.Dash;
				case 4://Dots
				case 5://Sparse dots
					return LineStyle.Dot;
				case 6://Dash dot
					return LineStyle.DashDot;
				case 7://Dash dot dot
					return LineStyle.DashDotDot;
				default:
					// An unknown border style still draws the line, as Solid.
					return LineStyle.Solid;
			}
		}

		/// <summary>
		/// Maps the access value to a report value enum 
		/// </summary>
		private static PictureAlignment MapPictureAlignment(byte accessValue)
		{
			// Code 2 is not listed and, like any other unknown value, gives Center.
			switch (accessValue)
			{
				case 0://Top Left
					return PictureAlignment.TopLeft;
				case 1://Top Right
					return PictureAlignment.TopRight;
				case 3://Bottom Left
					return PictureAlignment.BottomLeft;
				case 4://Bottom Right
					return PictureAlignment.BottomRight;
				default://Center
					return PictureAlignment.Center;
			}
		}

		/// <summary>
		/// Gets the access image and converts it to an System.Drawing.Image instance.
		/// </summary>
		private static Image MapPictureImage(ImageControl accessImage)
		{
			// Picture type 1 is treated as a linked picture: the Picture property is read as a
			// file path and loaded from disk.
			byte pictureType = accessImage.PictureType;
			if (pictureType == 1)
				return Image.FromFile((string)accessImage.Picture);

			// Embedded pictures are obtained by selecting only this control in Access and running
			// the Copy command, then reading the bitmap back from the clipboard, which replaces
			// whatever the clipboard held.
			object parent = accessImage.Parent;
			AccessHelper.ClearSelection(parent);
			accessImage.InSelection = true;
			AccessHelper.CallMethod(accessImage.Application, "RunCommand", new object[] { AcCmdCopy });
			// System.Windows.Forms.Clipboard requires the calling thread to be a single-threaded
			// apartment thread.
			System.Windows.Forms.IDataObject dataObject = System.Windows.Forms.Clipboard.GetDataObject();
			if (dataObject != null && dataObject.GetDataPresent(System.Windows.Forms.DataFormats.Bitmap))
				return (Image)dataObject.GetData(System.Windows.Forms.DataFormats.Bitmap);

			// When the clipboard holds no bitmap, a trace message is written and a 1 by 1 bitmap
			// stands in so the Picture control still gets an image.
			Trace.WriteLine(Strings.EmbeddedImageNotConvertedMessage);
			return new Bitmap(1, 1);
		}

		/// <summary>
		/// Gets the access font properties from an access textbox and returns a .net Font instance.
		/// </summary>
		private static Font MapFont(string fontName, short fontSize, short fontWeight, bool fontItalic, bool fontUnderline)
		{
			// Weights below semi-bold (600), including normal 400, are treated as regular; heavier
			// weights become bold.
			switch (fontWeight < 600 ? 0 : (int)fontWeight)
			{
				// Regular weight: the italic and underline flags are combined into the style.
				case 0:
					if (fontItalic)
						if (fontUnderline)
							return new Font(fontName, (float)fontSize, FontStyle.Italic | FontStyle.Underline);
						else
							return new Font(fontName, (float)fontSize, FontStyle.Italic);
					else
					if (fontUnderline)
						return new Font(fontName, (float)fontSize, FontStyle.Underline);
					else
						return new Font(fontName, (float)fontSize, FontStyle.Regular);
				// Bold weight, with italic and underline added to Bold in the same way.
				default:
					if (fontItalic)
						if (fontUnderline)
							return new Font(fontName, (float)fontSize, FontStyle.Bold | FontStyle.Italic | FontStyle.Underline);
						else
							return new Font(fontName, (float)fontSize, FontStyle.Bold | FontStyle.Italic);
					else
						if (fontUnderline)
						return new Font(fontName, (float)fontSize, FontStyle.Bold | FontStyle.Underline);
					else
						return new Font(fontName, (float)fontSize, FontStyle.Bold);
			}
		}
		#endregion

		#region Helper methods

		/// <summary>
		/// Tests for a section by opening and immediately disposing it. Only AccessWrapperException
		/// counts as "absent"; other exceptions reach the caller. Each call opens the section
		/// again, so repeated checks cost one open each.
		/// </summary>
		private bool IsThereSection(ReportSection2 sectionIndex)
		{
			try
			{
				using (this._accessReport.OpenSection(sectionIndex))
				{ }
				return true;
			}
			catch (AccessWrapperException)
			{
				return false;
			}
		}

		/// <summary>
		/// Same probe as IsThereSection, applied to group levels: a level exists if it can be
		/// opened without an AccessWrapperException.
		/// </summary>
		private bool IsThereGroupLevel(int groupLevel)
		{
			try
			{
				using (this._accessReport.OpenGroupLevel(groupLevel))
				{ }
				return true;
			}
			catch (AccessWrapperException)
			{
				return false;
			}
		}
		#endregion
	}
}
