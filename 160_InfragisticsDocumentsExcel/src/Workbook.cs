using Infragistics.Documents.Core;
using System;
using Infragistics.Documents.Core.MsoCrypto;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security;
using Infragistics.Documents.Core.Packaging;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A spreadsheet document: its sheets, styles and cell formats, the format it is saved in and
	/// the settings its formulas are calculated with. Load reads an .xlsx or .xls file; Save
	/// writes the current format.
	/// </summary>
	public class Workbook
	{
		#region Constants

		internal const int MaxExcel2007RowCount = 1048576;
		internal const int MaxExcel2007ColumnCount = 16384;
		internal const int MaxExcelRowCount = 65536;
		internal const int MaxExcelColumnCount = 256;

		internal const int MaxExcelCellFormatCount = 4000;
		internal const int MaxExcel2007CellFormatCount = 64000;

		/// <summary>The resolution that twips are converted to pixels with, as Excel lays out.</summary>
		internal static readonly SizeF ProcessDpi = new SizeF(96, 96);

		#endregion // Constants

		#region Member Variables

		private readonly SheetCollection sheets;
		private readonly WorksheetCollection worksheets;
		private readonly WorkbookWindowOptions windowOptions;
		private readonly WorksheetCellFormatCollection cellFormats;
		private readonly GenericCachedCollectionEx<WorksheetCellFormatData> differentialCellFormats;
		private readonly GenericCachedCollection<WorkbookFontData> nonSharedFonts;
		private readonly WorkbookStyleCollection styles;
		private readonly WorkbookFormatCollection formats;
		private readonly NamedReferenceCollection namedReferences;
		private readonly List<NamedReference> hiddenNamedReferences = new List<NamedReference>();
		private readonly CustomViewCollection customViews;
		private readonly CustomTableStyleCollection customTableStyles;
		private readonly GenericCachedCollection<WorkbookFontData> fonts;
		private readonly WorkbookColorPalette palette = new WorkbookColorPalette();
		private WorksheetTableStyle defaultTableStyle;
		private StandardTableStyleCollection standardTableStyles;
		private readonly SharedStringTable sharedStringTable = new SharedStringTable();
		private readonly ExcelCalcEngine calcEngine;
		private readonly WorkbookProtection protection;
		private readonly DocumentProperties documentProperties;
		private readonly WorkbookPasswordInfo openPasswordInfo = new WorkbookPasswordInfo();
		private CurrentWorkbookReference currentWorkbookReference;
		private double maxChangeInIteration = 0.001;

		private WorkbookFormat currentFormat;
		private CellReferenceMode cellReferenceMode = CellReferenceMode.A1;
		private CalculationMode calculationMode = CalculationMode.Automatic;
		private DateSystem dateSystem = DateSystem.From1900;
		private CultureInfo culture;
		private SizeF? screenDpi;
		private ushort nextSheetId = 1;
		private int defaultFontVersion;
		private bool isLoading;
		private bool preventUndoUnitCreation;
		private Sheet sheetBeingRemoved;
		private int transactionDepth;
		private TextMetricsProviderBase cachedMetricsProvider;
		private int metricsProviderCacheCount;
		private readonly Color[] themeColors = WorkbookColorInfo.GetDefaultThemeColors();

		#endregion // Member Variables

		#region Constructor

		public Workbook()
			: this(WorkbookFormat.Excel97To2003)
		{
		}

		public Workbook(WorkbookFormat format)
		{
			this.currentFormat = format;
			this.calcEngine = new ExcelCalcEngine(this);
			this.cellFormats = new WorksheetCellFormatCollection(new WorksheetCellFormatData(this, WorksheetCellFormatType.CellFormat), this);
			this.differentialCellFormats = new GenericCachedCollectionEx<WorksheetCellFormatData>(new WorksheetCellFormatData(this, WorksheetCellFormatType.DifferentialFormat), this, int.MaxValue);
			this.nonSharedFonts = new GenericCachedCollection<WorkbookFontData>(new WorkbookFontData(this), this, int.MaxValue);
			this.fonts = new GenericCachedCollection<WorkbookFontData>(new WorkbookFontData(this), this, int.MaxValue);
			this.styles = new WorkbookStyleCollection(this);
			this.formats = new WorkbookFormatCollection(this);
			this.namedReferences = new NamedReferenceCollection(this);
			this.customViews = new CustomViewCollection(this);
			this.customTableStyles = new CustomTableStyleCollection(this);
			this.sheets = new SheetCollection(this);
			this.worksheets = new WorksheetCollection(this);
			this.windowOptions = new WorkbookWindowOptions(this);
			this.protection = new WorkbookProtection(this);
			this.documentProperties = new DocumentProperties(this);
		}

		#endregion // Constructor

		#region Public Properties

		public SheetCollection Sheets { get { return this.sheets; } }

		public WorksheetCollection Worksheets { get { return this.worksheets; } }

		public WorkbookWindowOptions WindowOptions { get { return this.windowOptions; } }

		public WorkbookStyleCollection Styles { get { return this.styles; } }

		public NamedReferenceCollection NamedReferences { get { return this.namedReferences; } }

		public CustomViewCollection CustomViews { get { return this.customViews; } }

		public CustomTableStyleCollection CustomTableStyles { get { return this.customTableStyles; } }

		/// <summary>The colours the workbook's files give by index.</summary>
		public WorkbookColorPalette Palette { get { return this.palette; } }

		/// <summary>The style of new tables: the one set, else the standard default.</summary>
		public WorksheetTableStyle DefaultTableStyle
		{
			get { return this.defaultTableStyle ?? this.StandardTableStyles.DefaultTableStyle; }
			set { this.defaultTableStyle = value; }
		}

		/// <summary>The workbook's fonts; the default element is the font of the Normal style as a file gives it.</summary>
		internal GenericCachedCollection<WorkbookFontData> Fonts { get { return this.fonts; } }

		/// <summary>The custom or standard table style of the name; null where there is none.</summary>
		internal WorksheetTableStyle GetTableStyle(string name)
		{
			if (name == null)
				return null;
			return this.customTableStyles[name] ?? this.StandardTableStyles[name];
		}

		public StandardTableStyleCollection StandardTableStyles
		{
			get
			{
				if (this.standardTableStyles == null)
					this.standardTableStyles = StandardTableStyleCollection.Instance;
				return this.standardTableStyles;
			}
		}

		public WorkbookFormat CurrentFormat { get { return this.currentFormat; } }

		/// <summary>What may still be changed while the workbook is protected.</summary>
		public WorkbookProtection Protection { get { return this.protection; } }

		public bool IsProtected { get { return this.protection.PasswordInfo.IsProtected; } }

		public bool HasProtectionPassword { get { return this.protection.PasswordInfo.HasPassword; } }

		/// <summary>The title, author and other properties saved with the document.</summary>
		public DocumentProperties DocumentProperties { get { return this.documentProperties; } }

		public CellReferenceMode CellReferenceMode
		{
			get { return this.cellReferenceMode; }
			set { this.cellReferenceMode = value; }
		}

		public CalculationMode CalculationMode
		{
			get { return this.calculationMode; }
			set { this.calculationMode = value; }
		}

		public DateSystem DateSystem
		{
			get { return this.dateSystem; }
			set { this.dateSystem = value; }
		}

		/// <summary>The culture formulas are calculated with; the current culture when none is set.</summary>
		public CultureInfo Culture
		{
			get { return this.culture; }
			set { this.culture = value; }
		}

		/// <summary>The resolution of the screen the workbook is shown on; 96 dpi when none is set.</summary>
		public SizeF ScreenDpi
		{
			get { return this.ScreenDpiResolved; }
			set { this.screenDpi = value; }
		}

		public int MaxRowCount { get { return GetMaxRowCount(this.currentFormat); } }

		public int MaxColumnCount { get { return GetMaxColumnCount(this.currentFormat); } }

		#endregion // Public Properties

		#region Internal Properties

		/// <summary>The colours of the workbook's theme, by <see cref="WorkbookThemeColorType"/>.</summary>
		internal Color[] ThemeColors { get { return this.themeColors; } }

		/// <summary>The theme part as it was loaded, written back on save (the object model keeps only its colours).</summary>
		internal byte[] ThemeFileCache { get; set; }

		/// <summary>The conformance class (ST_ConformanceClass) that the cached theme part was read under.</summary>
		internal byte ThemeFileConformance { get; set; }

		/// <summary>The custom XML data parts of a loaded package, written back on save (paired with their properties by index).</summary>
		internal List<BinaryData> CustomXmlParts { get; private set; }

		/// <summary>The properties parts of the custom XML data parts.</summary>
		internal List<BinaryData> CustomXmlPropertiesParts { get; private set; }

		internal void AddCustomXmlPart(BinaryData data)
		{
			if (this.CustomXmlParts == null)
				this.CustomXmlParts = new List<BinaryData>();
			this.CustomXmlParts.Add(data);
		}

		internal void AddCustomXmlPropertiesPart(BinaryData data)
		{
			if (this.CustomXmlPropertiesParts == null)
				this.CustomXmlPropertiesParts = new List<BinaryData>();
			this.CustomXmlPropertiesParts.Add(data);
		}

		/// <summary>The external data connections part as loaded, written back on save.</summary>
		internal RoundTripControlData ExternalConnectionsCache { get; set; }

		/// <summary>True where the workbook has custom views to save.</summary>
		internal bool HasCustomViews { get { return this.CustomViews.Count > 0; } }

		/// <summary>Whether Excel calculates the workbook's formulas before it saves it.</summary>
		public bool RecalculateBeforeSave { get; set; } = true;

		/// <summary>The culture the file formats write numbers and formulas in.</summary>
		internal static System.Globalization.CultureInfo InvariantCultureForSerialization { get { return System.Globalization.CultureInfo.InvariantCulture; } }

		private readonly Infragistics.Documents.OfficeOpenXml.Core.OfficeExtensibilityCache office2007ExtensibilityCache = new Infragistics.Documents.OfficeOpenXml.Core.OfficeExtensibilityCache();
		private readonly Infragistics.Documents.OfficeOpenXml.Core.OfficeExtensibilityCache office2010ExtensibilityCache = new Infragistics.Documents.OfficeOpenXml.Core.OfficeExtensibilityCache();
		private ChartDeserializationCache chartDeserializationCache;

		/// <summary>The Office 2007 ribbon customization of a loaded package, written back when saved.</summary>
		internal Infragistics.Documents.OfficeOpenXml.Core.OfficeExtensibilityCache Office2007ExtensibilityCache { get { return this.office2007ExtensibilityCache; } }

		/// <summary>The Office 2010 ribbon customization of a loaded package, written back when saved.</summary>
		internal Infragistics.Documents.OfficeOpenXml.Core.OfficeExtensibilityCache Office2010ExtensibilityCache { get { return this.office2010ExtensibilityCache; } }

		/// <summary>The chart parts read, so a part used by several charts is read once.</summary>
		internal ChartDeserializationCache ChartDeserializationCache
		{
			get { return this.chartDeserializationCache ?? (this.chartDeserializationCache = new ChartDeserializationCache()); }
		}

		/// <summary>The VBA project of a macro-enabled workbook as loaded, written back on save.</summary>
		internal BinaryData VBAData2007 { get; set; }

		/// <summary>
		/// Sets the format the workbook was read in (such as strict Open XML for an Excel 2007
		/// file of the strict conformance class) without the checks of SetCurrentFormat: the
		/// content was read in that format already.
		/// </summary>
		internal void SetCurrentFormatInternal(WorkbookFormat format)
		{
			WorkbookFormat oldFormat = this.currentFormat;
			this.currentFormat = format;

			foreach (Sheet sheet in this.sheets)
				sheet.OnCurrentFormatChanged(oldFormat);
		}

		internal CultureInfo CultureResolved { get { return this.culture ?? CultureInfo.CurrentCulture; } }

		internal ExcelCalcEngine CalcEngine { get { return this.calcEngine; } }

		/// <summary>The workbook itself as formulas refer to it.</summary>
		internal CurrentWorkbookReference CurrentWorkbookReference
		{
			get
			{
				if (this.currentWorkbookReference == null)
					this.currentWorkbookReference = new CurrentWorkbookReference(this);
				return this.currentWorkbookReference;
			}
		}

		private readonly System.Collections.Generic.List<WorkbookReferenceBase> externalReferences = new System.Collections.Generic.List<WorkbookReferenceBase>();

		/// <summary>The workbook a link names by its file name: the one the workbook refers to already, or a new one.</summary>
		internal WorkbookReferenceBase GetWorkbookReference(string fileName)
		{
			foreach (WorkbookReferenceBase reference in this.externalReferences)
			{
				ExternalWorkbookReference external = reference as ExternalWorkbookReference;
				if (external != null && string.Equals(external.FileName, fileName, StringComparison.OrdinalIgnoreCase))
					return external;
			}

			ExternalWorkbookReference created = new ExternalWorkbookReference(fileName, new System.Collections.Generic.List<string>());
			this.externalReferences.Add(created);
			return created;
		}

		/// <summary>The DDE link to the topic of the service: the one the workbook has already, or a new one.</summary>
		internal DdeLinkWorkbookReference GetDdeWorkbookReference(string service, string topic)
		{
			foreach (WorkbookReferenceBase reference in this.externalReferences)
			{
				DdeLinkWorkbookReference dde = reference as DdeLinkWorkbookReference;
				if (dde != null && dde.Service == service && dde.Topic == topic)
					return dde;
			}

			DdeLinkWorkbookReference created = new DdeLinkWorkbookReference(service, topic);
			this.externalReferences.Add(created);
			return created;
		}

		/// <summary>The OLE link to the object of the program: the one the workbook has already, or a new one.</summary>
		internal OleLinkWorkbookReference GetOleWorkbookReference(string progId, Uri objectLink)
		{
			foreach (WorkbookReferenceBase reference in this.externalReferences)
			{
				OleLinkWorkbookReference ole = reference as OleLinkWorkbookReference;
				if (ole != null && ole.ProgId == progId && Equals(ole.ObjectLink, objectLink))
					return ole;
			}

			OleLinkWorkbookReference created = new OleLinkWorkbookReference(progId, objectLink);
			this.externalReferences.Add(created);
			return created;
		}

		/// <summary>The workbooks and links the workbook's formulas refer to, in the order they were added.</summary>
		internal System.Collections.Generic.IList<WorkbookReferenceBase> ExternalReferences { get { return this.externalReferences; } }

		/// <summary>
		/// The formula of a table column's totals cell for a totals row function: SUBTOTAL over the
		/// column's data cells with the function's number (those from 101 leave hidden rows out);
		/// null for none and for a custom function, whose formula the file gives.
		/// </summary>
		internal Formula GetTotalFormula(WorksheetTableColumn column, OfficeOpenXml.Excel.ST_TotalsRowFunction function)
		{
			string text = GetTotalFormulaText(column, function);
			return text == null ? null : Formula.Parse(text, CellReferenceMode.A1, CultureInfo.InvariantCulture);
		}

		/// <summary>The totals row function whose formula the column's totals cell has; custom for another formula.</summary>
		internal OfficeOpenXml.Excel.ST_TotalsRowFunction GetTotalRowFunction(WorksheetTableColumn column)
		{
			if (column.TotalFormula == null)
				return OfficeOpenXml.Excel.ST_TotalsRowFunction.none;

			string text = column.TotalFormula.ToString(CellReferenceMode.A1, CultureInfo.InvariantCulture);
			foreach (OfficeOpenXml.Excel.ST_TotalsRowFunction function in Enum.GetValues(typeof(OfficeOpenXml.Excel.ST_TotalsRowFunction)))
			{
				if (string.Equals(GetTotalFormulaText(column, function), text, StringComparison.OrdinalIgnoreCase))
					return function;
			}
			return OfficeOpenXml.Excel.ST_TotalsRowFunction.custom;
		}

		private static string GetTotalFormulaText(WorksheetTableColumn column, OfficeOpenXml.Excel.ST_TotalsRowFunction function)
		{
			int functionNumber;
			switch (function)
			{
				case OfficeOpenXml.Excel.ST_TotalsRowFunction.average: functionNumber = 101; break;
				case OfficeOpenXml.Excel.ST_TotalsRowFunction.countNums: functionNumber = 102; break;
				case OfficeOpenXml.Excel.ST_TotalsRowFunction.count: functionNumber = 103; break;
				case OfficeOpenXml.Excel.ST_TotalsRowFunction.max: functionNumber = 104; break;
				case OfficeOpenXml.Excel.ST_TotalsRowFunction.min: functionNumber = 105; break;
				case OfficeOpenXml.Excel.ST_TotalsRowFunction.stdDev: functionNumber = 107; break;
				case OfficeOpenXml.Excel.ST_TotalsRowFunction.sum: functionNumber = 109; break;
				case OfficeOpenXml.Excel.ST_TotalsRowFunction.var: functionNumber = 110; break;
				default: return null;
			}

			WorksheetTable table = column.Table;
			WorksheetRegionAddress address = table.WholeTableAddress;
			int firstRow = address.FirstRowIndex + (table.IsHeaderRowVisible ? 1 : 0);
			int lastRow = Math.Max(firstRow, address.LastRowIndex - (table.IsTotalsRowVisible ? 1 : 0));
			string columnLetters = FormulaUtilities.CellAddress.GetColumnLetters(address.FirstColumnIndex + column.Index);
			return string.Format(CultureInfo.InvariantCulture, "=SUBTOTAL({0},{1}{2}:{1}{3})", functionNumber, columnLetters, firstRow + 1, lastRow + 1);
		}

		/// <summary>The largest change between two rounds of an iterative calculation.</summary>
		public double MaxChangeInIteration
		{
			get { return this.maxChangeInIteration; }
			set { this.maxChangeInIteration = value; }
		}

		internal WorksheetCellFormatCollection CellFormats { get { return this.cellFormats; } }

		internal GenericCachedCollectionEx<WorksheetCellFormatData> DifferentialCellFormats { get { return this.differentialCellFormats; } }

		internal GenericCachedCollection<WorkbookFontData> NonSharedFonts { get { return this.nonSharedFonts; } }

		internal WorkbookFormatCollection Formats { get { return this.formats; } }

		internal SharedStringTable SharedStringTable { get { return this.sharedStringTable; } }

		internal List<NamedReference> HiddenNamedReferences { get { return this.hiddenNamedReferences; } }

		/// <summary>The id the next table of the workbook takes, as a loaded file gives it.</summary>
		internal uint NextTableId { get; set; } = 1;

		/// <summary>Changes each time the default font of the workbook changes.</summary>
		internal int DefaultFontVersion { get { return this.defaultFontVersion; } }

		/// <summary>True while the workbook is read from a file; changes are then not reported.</summary>
		internal bool IsLoading
		{
			get { return this.isLoading; }
			set { this.isLoading = value; }
		}

		/// <summary>
		/// True where no user interface owns the workbook to show its changes; no part of this
		/// library takes ownership, so it is always false.
		/// </summary>
		internal bool HasOwner { get { return false; } }

		internal bool PreventUndoUnitCreation
		{
			get { return this.preventUndoUnitCreation; }
			set { this.preventUndoUnitCreation = value; }
		}

		/// <summary>The sheet being removed, whose own changes are not reported meanwhile.</summary>
		internal Sheet SheetBeingRemoved { get { return this.sheetBeingRemoved; } }

		internal short MaxColumnCountInternal { get { return (short)this.MaxColumnCount; } }

		internal int MaxCellFormats
		{
			get { return IsXlsFormat(this.currentFormat) ? MaxExcelCellFormatCount : MaxExcel2007CellFormatCount; }
		}

		/// <summary>Charts are kept in every format but the 97-2003 one, which has no chart parts here.</summary>
		internal bool AreChartsSupported { get { return IsXlsFormat(this.currentFormat) == false; } }

		internal SizeF ScreenDpiResolved { get { return this.screenDpi ?? ProcessDpi; } }

		/// <summary>The width in pixels of the character "0" in the default font.</summary>
		internal int ZeroCharacterWidth
		{
			get
			{
				using (CacheMetricsProvider(this))
				{
					Size size = this.CachedMetricsProvider.MeasureText(this.Styles.NormalStyle.StyleFormatInternal, "0", null, false, true);
					return size.Width > 0 ? size.Width : 7;
				}
			}
		}

		/// <summary>The text measurer shared while a <see cref="CacheMetricsProvider"/> scope is open.</summary>
		internal TextMetricsProviderBase CachedMetricsProvider { get { return this.cachedMetricsProvider; } }

		#endregion // Internal Properties

		#region Format limits

		public static int GetMaxRowCount(WorkbookFormat format)
		{
			return IsXlsFormat(format) ? MaxExcelRowCount : MaxExcel2007RowCount;
		}

		public static int GetMaxColumnCount(WorkbookFormat format)
		{
			return IsXlsFormat(format) ? MaxExcelColumnCount : MaxExcel2007ColumnCount;
		}

		internal static bool IsXlsFormat(WorkbookFormat format)
		{
			return format == WorkbookFormat.Excel97To2003 || format == WorkbookFormat.Excel97To2003Template;
		}

		/// <summary>
		/// Changes the format the workbook is saved in. Going to a format with smaller limits is
		/// refused while the workbook holds what the format can't keep, such as a cell past its
		/// 65536 rows or 256 columns.
		/// </summary>
		public void SetCurrentFormat(WorkbookFormat format)
		{
			FormatLimitErrors limitErrors = new FormatLimitErrors();
			this.sheets.VerifyFormatLimits(limitErrors, format);
			if (limitErrors.HasErrors)
				throw new InvalidOperationException(limitErrors.GetErrorMessage());

			WorkbookFormat oldFormat = this.currentFormat;
			this.currentFormat = format;

			foreach (Sheet sheet in this.sheets)
				sheet.OnCurrentFormatChanged(oldFormat);
		}

		#endregion // Format limits

		#region Units

		/// <summary>The screen resolution across (false) or down (true), in dots per inch.</summary>
		internal static double GetScreenDpi(Workbook workbook, bool isVertical)
		{
			SizeF dpi = workbook != null ? workbook.ScreenDpiResolved : ProcessDpi;
			return isVertical ? dpi.Height : dpi.Width;
		}

		/// <summary>1440 twips make an inch.</summary>
		internal static double ConvertTwipsToPixels(Workbook workbook, double twips, bool isVertical, bool snapToPixels = false)
		{
			double pixels = twips * GetScreenDpi(workbook, isVertical) / 1440;
			return snapToPixels ? MathUtilities.MidpointRoundingAwayFromZero(pixels) : pixels;
		}

		internal static double ConvertPixelsToTwips(Workbook workbook, double pixels, bool isVertical)
		{
			return pixels * 1440 / GetScreenDpi(workbook, isVertical);
		}

		/// <summary>20 twips make a point.</summary>
		internal static double ConvertTwipsToPoints(double twips)
		{
			return twips / 20;
		}

		internal static double ConvertPointsToTwips(double points)
		{
			return points * 20;
		}

		#endregion // Units

		#region Text metrics

		internal static TextMetricsProviderBase CreateDefaultTextMetricsProvider(Workbook workbook)
		{
			return new WinFormsTextMetricsProvider(workbook);
		}

		/// <summary>
		/// Shares one text measurer until the returned scope is disposed, so measuring many rows
		/// or columns creates it once. Scopes nest.
		/// </summary>
		internal static IDisposable CacheMetricsProvider(Workbook workbook)
		{
			return new MetricsProviderScope(workbook);
		}

		private sealed class MetricsProviderScope : IDisposable
		{
			private Workbook _workbook;

			internal MetricsProviderScope(Workbook workbook)
			{
				_workbook = workbook;
				if (workbook == null)
					return;

				if (workbook.metricsProviderCacheCount++ == 0)
					workbook.cachedMetricsProvider = CreateDefaultTextMetricsProvider(workbook);
			}

			public void Dispose()
			{
				Workbook workbook = _workbook;
				_workbook = null;
				if (workbook == null)
					return;

				if (--workbook.metricsProviderCacheCount == 0)
				{
					workbook.cachedMetricsProvider.Dispose();
					workbook.cachedMetricsProvider = null;
				}
			}
		}

		#endregion // Text metrics

		#region Sheets

		internal ushort GetNewSheetId()
		{
			return this.nextSheetId++;
		}

		/// <summary>Refuses a name another sheet has already, ignoring case.</summary>
		internal void VerifySheetName(Sheet sheet, string name, string paramName)
		{
			Sheet.VerifyNameIsValid(name, paramName);

			foreach (Sheet other in this.sheets)
			{
				if (other != sheet && string.Compare(other.Name, name, this.CultureResolved, CompareOptions.IgnoreCase) == 0)
					throw new ArgumentException(Utilities.GetString("LE_ArgumentException_WorksheetNameAlreadyExists", name), paramName);
			}
		}

		internal void VerifyChartSupport()
		{
			if (this.AreChartsSupported == false)
				throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_ChartsNotSupportedInFormat"));
		}

		internal void OnSheetAdded(Sheet sheet)
		{
			// The first sheet becomes the selected one.
			if (this.windowOptions != null && this.windowOptions.SelectedSheet == null && this.sheets.Count == 1)
				this.windowOptions.SelectedSheet = sheet;
		}

		internal void OnSheetMoved(Sheet sheet, int oldWorksheetIndex)
		{
			this.calcEngine.DirtyVolatileFormulasDelayed(true);
		}

		internal void OnSheetRemoving(Sheet sheet)
		{
			this.sheetBeingRemoved = sheet;
		}

		/// <summary>
		/// Formulas that referred to the removed sheet now give #REF!, and another sheet is
		/// selected where the removed one was.
		/// </summary>
		internal void OnSheetRemoved(Sheet sheet, int oldWorksheetIndex)
		{
			this.sheetBeingRemoved = null;

			Worksheet worksheet = sheet as Worksheet;
			if (worksheet != null)
				this.IterateFormulas((ws, f) => f.ReconnectReferences(this), true);

			if (this.windowOptions.SelectedSheet == sheet)
				this.windowOptions.SelectedSheet = this.sheets.Count > 0 ? this.sheets[0] : null;

			this.calcEngine.DirtyVolatileFormulasDelayed(true);
		}

		/// <summary>Formulas name sheets by their text, so they are read again after a rename.</summary>
		internal void OnSheetRenamed(Sheet sheet, string oldName)
		{
			this.IterateFormulas((ws, f) => f.OnSheetRenamed(sheet, oldName), true);
		}

		#endregion // Sheets

		#region Formulas

		/// <summary>
		/// Calls back with each formula of the workbook and the sheet it stands on: those of the
		/// named references, and where includeCellFormulas is true those of the cells.
		/// </summary>
		internal void IterateFormulas(Action<Sheet, Formula> callback, bool includeCellFormulas)
		{
			foreach (NamedReference namedReference in this.namedReferences.AllReferences)
			{
				if (namedReference.FormulaInternal != null)
					callback(namedReference.Scope as Sheet, namedReference.FormulaInternal);
			}

			if (includeCellFormulas == false)
				return;

			foreach (Worksheet worksheet in this.worksheets)
			{
				foreach (WorksheetRow row in worksheet.Rows)
				{
					foreach (KeyValuePair<short, Formula> pair in row.GetCellFormulas())
						callback(worksheet, pair.Value);
				}
			}
		}

		/// <summary>Refuses a formula that refers to itself through the cell it is put in.</summary>
		internal void VerifyFormula(Formula formula, WorksheetRow formulaOwnerRow, short formulaOwnerColumnIndex)
		{
			formula.VerifyFormatLimits(this.currentFormat);
		}

		/// <summary>
		/// Reads a cell or region reference such as "Sheet1!B2:C4", relative to the origin cell in
		/// R1C1 mode; null where the text is no reference.
		/// </summary>
		internal FormulaUtilities.CalcEngine.RefBase ParseReference(string reference, CellReferenceMode cellReferenceMode,
			Worksheet worksheet, WorksheetRow originRow, short originColumnIndex, out bool throwIfError)
		{
			throwIfError = false;

			Worksheet targetSheet = worksheet;
			string address = reference;
			int bang = reference.LastIndexOf('!');
			if (bang > 0)
			{
				string sheetName = reference.Substring(0, bang).Trim('\'').Replace("''", "'");
				address = reference.Substring(bang + 1);
				targetSheet = this.worksheets.Exists(sheetName) ? this.worksheets[sheetName] : null;
				if (targetSheet == null)
				{
					throwIfError = true;
					return null;
				}
			}

			int firstRow, lastRow;
			short firstColumn, lastColumn;
			Utilities.ParseRegionAddress(address, this.currentFormat, cellReferenceMode, this.CultureResolved,
				originRow, originColumnIndex, out firstRow, out firstColumn, out lastRow, out lastColumn);

			if (firstRow < 0)
			{
				NamedReference named = this.GetNormalNamedItem(reference, worksheet) as NamedReference;
				return named != null ? new FormulaUtilities.CalcEngine.NamedReferenceCalcReference(named) : null;
			}

			if (lastRow < 0)
				return targetSheet.Rows[firstRow].GetCellCalcReference(firstColumn);

			return new FormulaUtilities.CalcEngine.RegionCalcReference(targetSheet.GetCachedRegion(firstRow, firstColumn, lastRow, lastColumn));
		}

		/// <summary>The named reference with the name, in the scope or else in the workbook.</summary>
		internal object GetNormalNamedItem(string name, object scope)
		{
			return this.namedReferences.Find(name, scope) ?? this.namedReferences.Find(name, this);
		}

		#endregion // Formulas

		#region Cell formats

		internal WorksheetCellFormatData CreateNewWorksheetCellFormatInternal(WorksheetCellFormatType type)
		{
			return new WorksheetCellFormatData(this, type);
		}

		internal void OnConditonalFormatChanged(WorksheetRegion region)
		{
		}

		#endregion // Cell formats

		#region Change reporting

		/// <summary>
		/// Opens a group of changes that undo would take back as one; the returned token closes
		/// it in <see cref="OnTransactionalChangeEnd"/>. Groups nest.
		/// </summary>
		internal object OnTransactionalChangeBegin(Sheet sheet, ExcelChangeAction changeType, string name = null)
		{
			this.transactionDepth++;
			return new TransactionToken(sheet, changeType, name);
		}

		internal void OnTransactionalChangeEnd(object transactionalBeginValue)
		{
			if (transactionalBeginValue is TransactionToken && this.transactionDepth > 0)
				this.transactionDepth--;
		}

		/// <summary>
		/// Reports a change to the workbook. The undo service of a user interface would record it
		/// here; this library has none, so the change only ends any measurement kept for the
		/// changed sheet.
		/// </summary>
		internal void OnChange<TContext, TValue>(TContext context, TValue oldValue, TValue newValue, ChangeInfo<TContext, TValue> changeInfo)
			where TContext : IChangeInfoContext
		{
			if (changeInfo.ChangeType == ExcelChangeAction.CumulativeStyle)
				this.defaultFontVersion++;
		}

		/// <summary>Runs the action as one undoable change.</summary>
		internal void PerformActionWithUndo(Action action)
		{
			object token = this.OnTransactionalChangeBegin(null, ExcelChangeAction.Complex, null);
			try
			{
				action();
			}
			finally
			{
				this.OnTransactionalChangeEnd(token);
			}
		}

		private sealed class TransactionToken
		{
			internal readonly Sheet Sheet;
			internal readonly ExcelChangeAction ChangeType;
			internal readonly string Name;

			internal TransactionToken(Sheet sheet, ExcelChangeAction changeType, string name)
			{
				this.Sheet = sheet;
				this.ChangeType = changeType;
				this.Name = name;
			}
		}

		#endregion // Change reporting

		#region Protection

		/// <summary>
		/// Protects the structure (adding, removing, hiding and renaming sheets) unless
		/// allowEditStructure is true, and the windows unless allowEditWindows is true. A workbook
		/// already protected keeps its protection.
		/// </summary>
		public void Protect(bool allowEditStructure = false, bool allowEditWindows = true)
		{
			this.protection.Protect(null, allowEditStructure, allowEditWindows);
		}

		/// <summary>Protects the workbook with a password that <see cref="Unprotect(string)"/> needs.</summary>
		public void Protect(string password, bool allowEditStructure = false, bool allowEditWindows = true)
		{
			this.protection.Protect(password, allowEditStructure, allowEditWindows);
		}

		public void Protect(SecureString password, bool allowEditStructure = false, bool allowEditWindows = true)
		{
			this.protection.Protect(password, allowEditStructure, allowEditWindows);
		}

		/// <summary>Lifts the protection; a wrong password gives an InvalidPasswordException.</summary>
		public void Unprotect(string password = null)
		{
			this.protection.PasswordInfo.Unprotect(password);
		}

		public void Unprotect(SecureString password)
		{
			this.protection.PasswordInfo.Unprotect(password);
		}

		internal void OnIsProtectedChanged()
		{
		}

		/// <summary>The password the workbook was opened with, kept for the file it is saved to.</summary>
		internal void SetOpenPassword(string password)
		{
			this.openPasswordInfo.SetPassword(password);
		}

		internal void SetOpenPassword(SecureString password)
		{
			this.openPasswordInfo.SetPassword(password);
		}

		/// <summary>The open password as UTF-16LE bytes; null where the workbook has none.</summary>
		internal byte[] GetOpenPasswordUnicode()
		{
			return this.openPasswordInfo.GetPasswordUnicode();
		}

		/// <summary>True once the workbook has been saved with the marker of its ActiveX controls.</summary>
		internal bool Has2003ActiveXMarker { get; set; }

		/// <summary>True where the file the workbook was loaded from was encrypted with an open password.</summary>
		internal bool WasOpenPasswordUsedOnLoad { get; set; }

		/// <summary>How the workbook is encrypted when it is saved as an .xls file with an open password.</summary>
		internal InPlaceTransformEncryptionMode Preferred2003EncryptionMode { get; set; }

		internal void ThrowInvalidPasswordException()
		{
			throw new InvalidPasswordException();
		}

		internal static void ThrowEncryptionAlgorithmNotSupportedException()
		{
			throw new NotSupportedException(Utilities.GetString("LE_NotSupportedException_EncryptionAlgorithmNotSupported"));
		}

		internal static void ValidateScreenDpi(SizeF screenDpi)
		{
			if (screenDpi.Width < 0 || screenDpi.Height < 0 || float.IsNaN(screenDpi.Width) || float.IsNaN(screenDpi.Height))
				throw new ArgumentOutOfRangeException("screenDpi", screenDpi, Utilities.GetString("LE_ArgumentOutOfRangeException_InvalidScreenDpi"));
		}

		#endregion // Protection

		#region Save and Load

		/// <summary>Saves the workbook in its current format.</summary>
		public void Save(Stream stream)
		{
			this.Save(stream, null);
		}

		/// <summary>
		/// Saves the workbook in its current format; the options give the package factory of an
		/// .xlsx file.
		/// </summary>
		public void Save(Stream stream, WorkbookSaveOptions saveOptions)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			WorkbookSaveFilter filter = WorkbookSaveOptions.GetFilter(saveOptions);
			if (IsXlsFormat(this.currentFormat))
			{
				WorkbookSaveManagerExcel2003.Save(this, stream, filter);
				return;
			}

			IPackageFactory packageFactory = (saveOptions ?? new WorkbookSaveOptions()).PackageFactoryResolved;
			WorkbookSaveManagerExcel2007.Save(this, packageFactory, stream, filter, stream is FileStream ? ((FileStream)stream).Name : null);
		}

		public void Save(string fileName)
		{
			this.Save(fileName, null);
		}

		public void Save(string fileName, WorkbookSaveOptions saveOptions)
		{
			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
				this.Save(stream, saveOptions);
		}

		/// <summary>
		/// Reads a workbook from an .xlsx (Excel 2007 and later) or .xls (Excel 97-2003) file. A
		/// stream that holds neither gives an ArgumentException.
		/// </summary>
		public static Workbook Load(Stream stream)
		{
			return Load(stream, null);
		}

		public static Workbook Load(string fileName)
		{
			return Load(fileName, null);
		}

		public static Workbook Load(string fileName, WorkbookLoadOptions loadOptions)
		{
			using (FileStream stream = File.OpenRead(fileName))
				return Load(stream, loadOptions);
		}

		/// <summary>
		/// Reads a workbook with the options' culture and screen resolution, its .xlsx package
		/// opened through their package factory.
		/// </summary>
		public static Workbook Load(Stream stream, WorkbookLoadOptions loadOptions)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			loadOptions = loadOptions ?? new WorkbookLoadOptions();

			MemoryStream buffer = new MemoryStream();
			stream.CopyTo(buffer);
			byte[] data = buffer.ToArray();

			WorkbookFormat? format = GetWorkbookFormat(data);
			if (format == null)
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidFileFormat"), "stream");

			Workbook workbook = new Workbook(format.Value);
			workbook.Culture = loadOptions.Culture;
			if (loadOptions.ScreenDpi.IsEmpty == false)
				workbook.ScreenDpi = loadOptions.ScreenDpi;
			loadOptions.SetOpenPasswordOnWorkbook(workbook);

			try
			{
				if (IsXlsFormat(format.Value))
				{
					WorkbookLoadManagerExcel2003.Load(workbook, data, loadOptions);
					return workbook;
				}

				// The package is opened once through the load cache: first for the kind of its workbook
				// part, which gives the workbook's format, then by the part managers.
				using (WorkbookLoadCache loadCache = new WorkbookLoadCache(loadOptions))
				{
					MemoryStream packageStream = new MemoryStream(data);
					workbook.SetCurrentFormatInternal(GetPackageFormat(loadCache.Open(packageStream, FileMode.Open)));
					WorkbookLoadManagerExcel2007.Load(workbook, loadCache, packageStream);
				}
				return workbook;
			}
			catch (Exception e) when (e is InvalidDataException || e is EndOfStreamException || e is System.Xml.XmlException
				|| e is IndexOutOfRangeException || e is ArgumentOutOfRangeException || e is FormatException || e is IOException)
			{
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidFileFormat"), "stream", e);
			}
		}

		// Tells the format by the file's signature: a zip package or a compound document.
		// The format an .xlsx package's workbook part is of (its content type).
		private static WorkbookFormat GetPackageFormat(IPackage package)
		{
			foreach (IPackageRelationship relationship in package.GetRelationshipsByType(Serialization.OPC.PackagePartNames.OfficeDocumentRelationshipType))
			{
				Uri partUri = System.IO.Packaging.PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri);
				string contentType = package.PartExists(partUri) ? package.GetPart(partUri).ContentType : null;
				if (contentType == Serialization.Excel2007.XLSX.PartManagers.ObjectModelMacroEnabledWorkbookPartManager.Instance.ContentType)
					return WorkbookFormat.Excel2007MacroEnabled;
				if (contentType == Serialization.Excel2007.XLSX.PartManagers.ObjectModelMacroEnabledTemplatePartManager.Instance.ContentType)
					return WorkbookFormat.Excel2007MacroEnabledTemplate;
				if (contentType == Serialization.Excel2007.XLSX.PartManagers.ObjectModelTemplatePartManager.Instance.ContentType)
					return WorkbookFormat.Excel2007Template;
			}
			return WorkbookFormat.Excel2007;
		}

		private static WorkbookFormat? GetWorkbookFormat(byte[] data)
		{
			if (data.Length >= 4 && data[0] == 0x50 && data[1] == 0x4B && data[2] == 0x03 && data[3] == 0x04)
				return WorkbookFormat.Excel2007;

			byte[] compoundFileSignature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
			if (data.Length >= 512)
			{
				int i = 0;
				while (i < compoundFileSignature.Length && data[i] == compoundFileSignature[i])
					i++;
				if (i == compoundFileSignature.Length)
					return WorkbookFormat.Excel97To2003;
			}
			return null;
		}

		#endregion // Save and Load
	}

	/// <summary>When the workbook's formulas are calculated.</summary>
	public enum CalculationMode
	{
		Manual,
		Automatic,
	}
}
