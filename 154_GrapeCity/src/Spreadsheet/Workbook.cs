/*
 * Represents one workbook inside a WorkbookSet. It owns the sheet collection, styles, defined
 * names, tables, protection state and external links, and sends calculation, UI invalidation and
 * theme changes to the set's shared calculation engine and UI manager. The parameterless
 * constructor builds the set-independent defaults first; Initialize then takes names, styles and
 * the formula engine from the set's factory, and ResetInternal runs Initialize again to rebuild
 * them. All saving goes through SaveAsCore, which picks a writer for each FileFormat. External
 * references sit in a growable _externalLinks array whose slot index each ExternalWorkbook also
 * stores, so removals must shift both.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.Csv;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.Pdf;
using GrapeCity.Spreadsheet.Internals;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Metadata;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet
{
	[DebuggerDisplay("{_name, nq}")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Workbook : WorkbookBase, IReferenceSource, IComparable, IDisposable, IWorkbook, NamedObjectCollection<Worksheet, Workbook>.IContainer, NamedObjectCollection<Workbook, WorkbookSet>.IItem, IExtensibleObject<Workbook>, IExtension<Workbook>, ICalcWorkbook
	{
		/// <summary>
		/// Counter that GeneratePivotTableName appends to the localized prefix; that method only
		/// increments it, and the LatestPivotTableId property below can set it directly.
		/// </summary>
		private uint _latestPivotTableId;
		/// <summary>
		/// Compatibility level exposed to formulas through IReferenceSource.Compatibility; changing
		/// it through the public property recalculates the workbook.
		/// </summary>
		private WorkbookCompatibility _compatibility;

		/// <summary>
		/// Charts and Sheets both expose the same _worksheets collection, which holds chart sheets
		/// as well as worksheets, as CreateEmptyChartSheet shows.
		/// </summary>
		ICharts IWorkbook.Charts => _worksheets;

		ISheets IWorkbook.Sheets => _worksheets;

		#region Compatibility

		public WorkbookCompatibility Compatibility
		{
			get => _compatibility;
			set
			{
				// Setting the same value returns early and so avoids a recalculation; any real
				// change recalculates this workbook on the set's shared engine.
				if (_compatibility == value) return;
				_compatibility = value;
				WorkbookSet.CalculationEngine.CalculateInternal(this, -1, true, false, true);
			}
		}

		WorkbookCompatibility IReferenceSource.Compatibility => _compatibility;

		#endregion

		#region Printing, Visibility

		/// <summary>
		/// The interface setters for the three view flags notify the UI with the View category only
		/// when the value actually changes; setting the public virtual properties directly changes
		/// the flag without notifying.
		/// </summary>
		bool IWorkbook.ShowVerticalScroll
		{
			get
			{
				return this.ShowVerticalScroll;
			}
			set
			{
				if (this.ShowVerticalScroll != value)
				{
					this.ShowVerticalScroll = value;
					NotifyUI(UI.ActionCategory.View);
				}
			}
		}

		bool IWorkbook.ShowHorizontalScroll
		{
			get
			{
				return this.ShowHorizontalScroll;
			}
			set
			{
				if (this.ShowHorizontalScroll != value)
				{
					this.ShowHorizontalScroll = value;
					NotifyUI(UI.ActionCategory.View);
				}
			}
		}

		bool IWorkbook.ShowSheetTabs
		{
			get
			{
				return this.ShowSheetTabs;
			}
			set
			{
				if (this.ShowSheetTabs != value)
				{
					this.ShowSheetTabs = value;
					NotifyUI(UI.ActionCategory.View);
				}
			}
		}

		/// <summary>
		/// Invalidates the active sheet, passing -1 for all four cell bounds, and does so only when
		/// the set has a UI manager attached; otherwise the call does nothing. The default category
		/// is Layout.
		/// </summary>
		internal void NotifyUI(UI.ActionCategory category = ActionCategory.Layout)
		{
			var ws = this.WorkbookSet;
			if (ws._isUIManagerAttached)
			{
				ws.UIManager.Invalidate(this.ActiveSheet, -1, -1, -1, -1, category);
			}
		}

		/// <summary>
		/// Collects the tab-selected sheets in collection order. If sheets exist but none is
		/// tab-selected, it falls back to the active sheet; an empty workbook yields Worksheets
		/// built from null. Example: with tabs 0 and 2 selected the result is sheet 0 then sheet 2.
		/// </summary>
		public ISheets SelectedSheets
		{
			get
			{
				var list = new List<Worksheet>();
				var coll = _worksheets;
				var cnt = coll.Count;
				if (cnt > 0)
				{
					for (int i = 0; i < cnt; i++)
					{
						var ws = coll[i];
						if (ws.View.TabSelected) list.Add(ws);
					}

					if (list.Count == 0) list.Add(this.ActiveSheet);
				}
				return new Worksheets(list.Count == 0 ? null : list.ToArray());
			}
		}

		#endregion

		#region Excel Card

		/// <summary>
		/// Empty in this class; a subclass override supplies the behavior.
		/// </summary>
		internal protected virtual void ShowCard()
		{
		}

		#endregion

		#region Context menu, spin button, combo box and list popup in cells

		/// <summary>
		/// Empty in this class; receives a cell rectangle that a subclass can use to show an
		/// in-cell popup.
		/// </summary>
		internal protected virtual void Show(int row, int column, int row2, int column2)
		{
		}

		#endregion

		#region For Macro Extension

		/// <summary>
		/// The base returns null, so no macro resolves unless a subclass maps the macro text to a
		/// delegate.
		/// </summary>
		internal protected virtual Delegate GetMacroFunction(Workbook targetWorkbook, string macro)
		{
			return null;
		}

		#endregion

		#region PivotTables

		/// <summary>
		/// Builds the prefix plus the next counter value in invariant culture, incrementing before
		/// each try and looping while pivotTables already has that name. Example: counter 2 with
		/// prefix+3 already taken gives prefix+4 and leaves the counter at 4.
		/// </summary>
		internal string GeneratePivotTableName(PivotTableCollection pivotTables)
		{
			var localizedText = Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.NamePrefix");
			string name;
			do
			{
				name = localizedText + (++_latestPivotTableId).ToString(SpreadsheetHelper.InvariantCultureInfo);
			} while (pivotTables[name] != null);
			return name;
		}

		internal uint LatestPivotTableId
		{
			get => _latestPivotTableId;
			set => _latestPivotTableId = value;
		}

		#endregion

		#region Constructor

		internal static readonly Guid CODENAME_CLIPBOARD_CUT = new Guid(0x831B803D, 0x2B5B, 0x4D79, 0x9E, 0x5F, 0x6B, 0xFC, 0x47, 0x4E, 0xEF, 0x28);

		internal FileFormat _fileFormat = FileFormat.OpenXMLWorkbook;
		internal DocumentProperties _properties;
		internal CustomDocumentProperties _customProperties;

		internal CalculationChain _calcChain;

		internal WorksheetCollection _worksheets;
		internal Authors _authors;
		internal SharedStringTable _sharedStrings;
		internal WorkbookProtection _protection;
		/// <summary>
		/// Tables are indexed twice: by name with case-insensitive comparison and by numeric id.
		/// AddTable creates both maps together on first use, and AddTable and RemoveTable update
		/// both, so they stay in step.
		/// </summary>
		internal Dictionary<string, Table> _tables;
		private Dictionary<uint, Table> _tablesById;
		/// <summary>
		/// Last id handed out, or the highest loaded id seen by AddTable; GenerateTableId starts
		/// its search from here.
		/// </summary>
		internal uint _latestTableId;
		internal SlicerCaches _slicerCaches;
		private PivotCaches _pivotCaches;
		private SpreadsheetMetadata _metadata;
		internal RichData _richData;

		/// <summary>
		/// RenameTable resets this suffix counter from the table count, adding one right after a
		/// copy (_copiedTable), and then clears the copy flag.
		/// </summary>
		internal int _tableGeneratedSuffixNumber;
		internal bool _copiedTable;
		/// <summary>
		/// Incremented for every created sheet and stored as that sheet's _sheetId.
		/// OnWorksheetRemoved sets it back to 0 once the workbook has no sheets, so ids restart
		/// from 1.
		/// </summary>
		internal int _latestSheetId;
		/// <summary>
		/// Index into _worksheets. ActiveSheetIndex accepts -1, and ActiveSheet returns null for
		/// any index outside the collection.
		/// </summary>
		internal int _activeSheetIndex;
		internal int _firstSheet;

		internal Styles _styles;

		internal string _path;
		internal string _fullName;
		internal string _lastSavedPath;
		internal bool _date1904;
		internal FileVersion _fileVersion;

		// ArrayPool: It is generated in other places besides ColumnData, so it is built standalone in the private area and managed by itself.
		private const int _maxPooledSize = 64;
		internal const ManipulationOptions DEFAULT_MANIPULATIONOPTIONS = ManipulationOptions.All; // the table commands' options (All, as the paste command's default)
		/// <summary>
		/// Stack storage for the ColumnData pool: _cdp counts the idle entries on the stack and
		/// _cdc is the allocated length. The array starts empty and only grows, by doubling in
		/// Return.
		/// </summary>
		private ColumnData[] _colDatas = EmptyArray<ColumnData>.Instance;
		private int _cdp;
		private int _cdc;
		private CompatibleFeatures _compatibleFeatures;
		internal Features.FeaturesData _featuresData;
		private Features _features;

		/// <summary>
		/// Counts as a cut only through IsClipboardCutting, which also requires CopyingRanges to
		/// name a worksheet.
		/// </summary>
		private bool _clipboardCutting;
		#region Default Style
		private static TableStyle s_defaultStyleMedium;
		#endregion

		private bool _disposed;
		private ExtensionCollection<Workbook> _extensions;
		private WorksheetReference[] _copyingRanges;

		/// <summary>
		/// _externalLinks holds this workbook's links to other workbooks; only the first
		/// _externalLinkLength slots are in use. _externalWorkbooks holds the ExternalWorkbook
		/// entries of other workbooks that point at this one: the FullName setter renames them, and
		/// RemoveExternalWorkbook removes them from the referred workbook's list.
		/// </summary>
		internal ExternalLink[] _externalLinks;
		internal int _externalLinkLength;
		internal DynamicArray<ExternalWorkbook> _externalWorkbooks;
		private UpdateLinks _updateLinks;

		/// <summary>
		/// Builds only the state that needs no WorkbookSet; names, styles and the formula engine
		/// come later from Initialize. The workbook registers itself as its own extension under the
		/// desktop signature, which is why it also implements IExtension&lt;Workbook&gt;.
		/// </summary>
		internal Workbook()
		{
			_worksheets = new WorksheetCollection(this);

			ShowHorizontalScroll = true;
			ShowSheetTabs = true;
			ShowVerticalScroll = true;
			SheetTabRatio = 0.6;
			SaveLinkValues = true;

			_fileFormat = FileFormat.OpenXMLWorkbook;

			_sharedStrings = SharedStringTable.CreateInstance();
			_externalWorkbooks = new DynamicArray<ExternalWorkbook>(0);
			_compatibility = WorkbookCompatibility.Excel2007;
			_compatibleFeatures = new CompatibleFeatures();
			_features = new Features(this);
			((IExtensibleObject<Workbook>)this).Extensions.Add(Signatures.SpreadDesktopExtension, this);
        }

		NamedObjectCollection<Worksheet, Workbook> NamedObjectCollection<Worksheet, Workbook>.IContainer.Items => _worksheets;

		/// <summary>
		/// WorkbookSet must be assigned before Initialize runs, because Initialize reads both the
		/// factory from the parameter and the calculation engine from the _workbookSet field.
		/// </summary>
		protected internal Workbook(WorkbookSet workbookSet, bool legacyMode)
			: this()
		{
			this.WorkbookSet = workbookSet;
			Initialize(workbookSet, legacyMode);
		}

		/// <summary>
		/// Runs at construction and again from ResetInternal, so each call replaces names, styles
		/// and the formula engine wholesale.
		/// </summary>
		private void Initialize(WorkbookSet workbookSet, bool legacyMode)
		{
			_names = workbookSet._factory.GetNames(this);
			_styles = workbookSet._factory.GetStyles(this, legacyMode);

			var calcFeatures = _workbookSet._calcEngine.CalcFeatures;
			// Dynamic arrays and formula whitespace handling come from the flags of the set's
			// engine, so workbooks that share that engine get the same settings.
			var arrayFormulaEnabled = (calcFeatures & CalcFeatures.DynamicArray) != 0;
			var reverseFormulaWhiteSpaces = (calcFeatures & CalcFeatures.ReserveFormulaWhiteSpaces) != 0;
			// A subclass may return its own engine from CreateFormulaEngine. If it returns null or
			// anything that is not a SpreadsheetFormulaEngine, a default SpreadsheetFormulaEngine
			// is built with the same flags.
			this._formulaEngine = CreateFormulaEngine(arrayFormulaEnabled, reverseFormulaWhiteSpaces) as SpreadsheetFormulaEngine ?? new SpreadsheetFormulaEngine(this, arrayFormulaEnabled, reverseFormulaWhiteSpaces);
			// the functions marked [AutoLoad] (030's sparklines) are the engine's own custom functions
			var autoLoad = new GrapeCity.CalcEngine.FunctionResolver();
			// The resolver is attached only when AddAutoLoadFunctions returns true.
			if (autoLoad.AddAutoLoadFunctions())
				this._formulaEngine.AddResolver(autoLoad);
			// The theme returns to the default on every Initialize, so a reset also drops any
			// applied theme before style information is recomputed.
			_styles._theme = GrapeCity.Core.Theme.Default;
			// Legacy features are switched on before UpdateStyleInfomation, so the recomputed
			// style information already reflects legacy mode.
			if (legacyMode) _compatibleFeatures.Legacy();
			_styles.UpdateStyleInfomation(true);
		}

		/// <summary>
		/// Extension point for Initialize; an override returning another FormulaEngine type is
		/// replaced by the default there.
		/// </summary>
		protected virtual FormulaEngine CreateFormulaEngine(bool enableDynamicArray, bool reverseFormulaWhiteSpaces)
		{
			return new SpreadsheetFormulaEngine(this, enableDynamicArray, reverseFormulaWhiteSpaces);
		}

		#endregion

		#region WorkbookSet

		WorkbookSet NamedObjectCollection<Workbook, WorkbookSet>.IItem.Container
		{
			get => _workbookSet;
			set => this.WorkbookSet = value;
		}

		IWorkbookSet IWorkbook.WorkbookSet => _workbookSet;

        /// <summary>
        /// Gets or sets the WorkbookSet.
        /// </summary>
        public override WorkbookSet WorkbookSet
		{
			get => base.WorkbookSet;
			// Besides storing the set, this walks every existing worksheet and repoints its set
			// reference and its dependency tree's engine, so sheets do not keep calculating
			// against a previous set. A null set clears the engine on each tree.
			protected set
			{
				base.WorkbookSet = value;
				foreach (var worksheet in _worksheets)
				{
					worksheet._workbookSet = value;
					worksheet._dependencyTree._calcEngine = value == null ? null : value._calcEngine;
				}
			}
		}

		#endregion

		/// <summary>
		/// GenerateSubWorksheetId counts down from this value, so the first id is 0xFFFE.
		/// OnWorksheetRemoved restores 0xFFFF once no sheets remain.
		/// </summary>
		internal int _latestSubWorksheetId = 0xFFFF;

		#region Workbook Properties

		public string Name
		{
			get => _name;
			set
			{
				// Rejects null or empty names, the current name (compared ordinally), names with
				// invalid file-name characters, and names that parse as an int, such as "42". An
				// accepted name clears the cached FullName and is applied through the set's
				// workbook collection, after which links are refreshed and the UI manager is told.
				if (!string.IsNullOrEmpty(value) && !CoreRT.EqualsOrdinal(value, _name) && value.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) == -1)
				{
					if (int.TryParse(value, out _)) return;
					_fullName = null;
					var ws = _workbookSet;
					if (ws != null)
					{
						ws._workbooks.UpdateName(value, this);
						ws.Link(this, true);
						if (ws._isUIManagerAttached) ws.UIManager.OnWorkbookNameChanged(this);
					}
				}
			}
		}

		/// <summary>
		/// Clearing _fullName makes FullName rebuild from the new path on its next read.
		/// </summary>
		public string Path
		{
			get => _path;
			set
			{
				_fullName = null;
				_path = value;
			}
		}

		public string FullName
		{
			// Cached. When the cache is empty it is built from _path and _name: dir plus
			// Book1.xlsx gives Path.Combine(dir, "Book1.xlsx"), and an empty path gives just the
			// name.
			get
			{
				var fullName = _fullName;
				if (_fullName == null)
				{
					var path = _path;

					if (string.IsNullOrEmpty(path))
					{
						fullName = _name;
					}
					else
					{
						fullName = System.IO.Path.Combine(path, _name);
					}

					_fullName = fullName;
				}
				
				return fullName;
			}
			// Splits the value into a directory and a file name, stores both, and passes the file
			// name through Name. Name may reject it; if accepted, Name clears the cache so the
			// getter rebuilds it. Each ExternalWorkbook that points at this workbook then has its
			// names updated to the new full path and file name.
			internal set
			{
				string fileName = System.IO.Path.GetFileName(_fullName = value);
				_path = System.IO.Path.GetDirectoryName(value);
				Name = fileName;

				int c = _externalWorkbooks._size;
				if (c != 0)
				{
					ExternalWorkbook[] items = _externalWorkbooks._innerArray;

					for (int i = 0; i != c; i++)
					{
						items[i].UpdateNames(value, fileName);
					}
				}
			}
		}

		string NamedObjectCollection<Workbook, WorkbookSet>.IItem.Name
		{
			get => _name;
			set => _name = value;
		}

		string IReferenceSource.Name => _name;

		/// <summary>
		/// As a reference source the workbook has no cells of its own. It does not support 3D
		/// references, borrows its sizes from the active sheet (0 when there is none), and its
		/// value reads below reset or leave their outputs.
		/// </summary>
		bool IReferenceSource.Supports3DReference => false;

		int IReferenceSource.RowCount => ActiveSheet?.RowCount ?? 0;

		int IReferenceSource.ColumnCount => ActiveSheet?.ColumnCount ?? 0;

		bool IReferenceSource.IsUndefined()
		{
			return false;
		}

		#endregion

		#region Column data pool

		/// <summary>
		/// Pops an idle ColumnData and rebinds it to the given sheet and column, or allocates a new
		/// one when the pool is empty. The caller owns the instance until it hands it back to
		/// Return.
		/// </summary>
		internal ColumnData Rent(WorksheetBase worksheet, int columnIndex)
		{
			if (_cdp == 0)
				return new ColumnData(worksheet, columnIndex);

			var columnData = _colDatas[--_cdp];
			columnData._worksheet = worksheet;
			columnData.ColumnIndex = columnIndex;
			return columnData;
		}

		/// <summary>
		/// Pushes the instance only while fewer than _maxPooledSize are idle, growing the array
		/// first to max(8, double its length): 0, 8, 16, 32, 64. When 64 are already idle the
		/// instance is not kept. Clearing _worksheet stops an idle entry from holding a sheet.
		/// </summary>
		internal void Return(ColumnData columnData)
		{
			if (_cdp < _maxPooledSize)
			{
				if (_cdp == _cdc)
				{
					_cdc = Math.Max(8, _cdc << 1);
					Array.Resize(ref _colDatas, _cdc);
				}
				columnData._worksheet = null;
				_colDatas[_cdp++] = columnData;
			}
		}

		#endregion

		#region Worksheet creation

		/// <summary>
		/// Re-keys the table under the new name in _tables only; the id map is untouched because
		/// the id does not change. Returns false when oldName is unknown. The suffix counter
		/// becomes the table count, plus one right after a copy: 3 tables after a copy gives 4.
		/// </summary>
		internal bool RenameTable(string name, string oldName)
		{
			if (_tables.TryGetValue(oldName, out var table))
			{
				_tables.Remove(oldName);
				_tables.Add(name, table);
				if (_copiedTable)
				{
					_tableGeneratedSuffixNumber = GetTableCount() + 1;
					_copiedTable = false;
				}
				else
				{
					_tableGeneratedSuffixNumber = GetTableCount();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a sheet with Factory.Default rather than the set's factory, but still takes the
		/// next number from _latestSheetId.
		/// </summary>
		internal Worksheet CreatePureWorksheet(string worksheetName, WorksheetType sheetType)
		{
			var worksheet = new Worksheet(worksheetName, (_WorksheetType)sheetType, Factory.Default);
			_latestSheetId++;
			worksheet._sheetId = _latestSheetId;
			return worksheet;
		}

		/// <summary>
		/// Uses the set's factory. This creator and CreatePureWorksheet share _latestSheetId, so
		/// ids from the two stay distinct.
		/// </summary>
		internal Worksheet CreateWorksheetInternal(string worksheetName, WorksheetType sheetType)
		{
			var worksheet = _workbookSet._factory.GetWorksheet(worksheetName, sheetType, this);
			_latestSheetId++;
			worksheet._sheetId = _latestSheetId;
			return worksheet;
		}

		internal int GenerateSubWorksheetId()
		{
			return --_latestSubWorksheetId;
		}

		#endregion

		#region Calculation

		/// <summary>
		/// Asks each sheet in order to recalculate and remembers those that report a change. Only
		/// after all sheets are done does it send the UI manager one whole-sheet Data notification
		/// per changed sheet.
		/// </summary>
		public void Calculate()
		{
			var worksheets = _worksheets;
			int cnt = worksheets.Count;
			var calculated = new DynamicArray<Worksheet>(cnt);
			for (int i = 0; i < cnt; i++)
			{
				if (worksheets[i].CalculateInternal())
					calculated.Add(worksheets[i]);
			}

			if (_workbookSet._isUIManagerAttached)
			{
				var uiManager = _workbookSet._uiManager;
				cnt = calculated._size;
				var items = calculated._innerArray;
				for (int i = 0; i < cnt; i++)
				{
					uiManager.DataChangedInternal(items[i], -1, -1, -1, -1, ActionCategory.Data);
				}
			}
		}

		void IWorkbook.Calculate()
		{
			Calculate(true);
		}

		public void Calculate(bool notifyUI)
		{
			var workbookSet = _workbookSet;
			// Value-change tracking brackets the pass only when a cell-value-changed handler
			// exists on the set.
			bool trackValueChanges = workbookSet.IsCellValueChangedEventAvailable();
			if (trackValueChanges)
				workbookSet.StartTrackingValueChangedCells();

			var calcEngine = workbookSet._calcEngine;
			// EnforceCalculation and RestoreCalculation bracket the whole pass. Volatile cells are
			// triggered before every sheet recalculates all of its cells.
			calcEngine.EnforceCalculation(this);
			calcEngine.TriggerCalculatingVolatileCells(notifyUI);

			bool activeSheetChanged = false;
			var activeSheet = ActiveSheet;
			var worksheets = _worksheets;
			for (int cnt = worksheets.Count, i = 0; i < cnt; i++)
			{
				var ws = worksheets[i];
				if (ws._dataStorage.CalculateAllCells(true) && ws == activeSheet)
					activeSheetChanged = true;
			}

			// The engine is restored before value tracking stops, the reverse of the order in
			// which they were started.
			calcEngine.RestoreCalculation();
			if (trackValueChanges)
				workbookSet.StopTrackingValueChangedCells();

			if (notifyUI)
			{
				// && binds tighter than ||, so the UI refreshes when the active sheet changed, or
				// when a circular chain exists and iterative calculation is on.
				if (activeSheetChanged || calcEngine._circularCalcNode.HeadExpressionRangeIndex != 0 && _workbookSet.CalculationEngine.Iterative)
				{
					activeSheet?.RefreshUI(ActionCategory.General);
				}
			}
		}

		/// <summary>
		/// Only real worksheets that contain cells are rebuilt; chart sheets and empty sheets are
		/// skipped. With force false, sheets whose calculation is disabled are skipped as well.
		/// </summary>
		internal void RebuildDependencyTree(bool force)
		{
			var worksheets = _worksheets;
			for (int i = 0, cnt = worksheets.Count; i < cnt; i++)
			{
				var ws = worksheets[i];
				if (ws.Type == _WorksheetType.Worksheet && (force || ws._enableCalculation) && !ws.ContainsNoCell())
				{
					ws._dataStorage.RebuildDependencyTree();
				}
			}
		}

		#endregion

		#region Close & Reset

		/// <summary>
		/// The interface form never disposes associators.
		/// </summary>
		void IWorkbook.Close(bool saveChanges, string filename)
		{
			Close(saveChanges, filename, false);
		}

		public void Close(bool saveChanges = false, string filename = null, bool disposeAssociators = true)
		{
			// Saving uses the given file name, or FullName, and always the OpenXML workbook
			// format. If neither gives a name, the save is skipped without error.
			if (saveChanges)
			{
				if (string.IsNullOrEmpty(filename))
					filename = FullName;

				if (!string.IsNullOrEmpty(filename))
					SaveAs(filename, FileFormat.OpenXMLWorkbook, null, null);
			}

			var workbookSet = _workbookSet;
			if (workbookSet != null)
			{
				// When this is the set's only workbook it stays in the set, and the set is
				// reinitialized only if associators are kept. Otherwise its sheets are deleted
				// with links unlinked and it leaves the set. In both cases the set is told, then
				// the workbook is disposed; a workbook without a set is neither removed nor
				// disposed.
				if (workbookSet._workbooks.Count == 1)
				{
					if (!disposeAssociators)
						workbookSet.ReInitialize();
				}
				else
				{
					DeleteWorksheets(true);
					workbookSet._workbooks.Remove(this);
				}
				workbookSet.OnWorkbookRemoved(this, disposeAssociators);
				((IDisposable)this).Dispose();
			}
		}

		public void Reset()
		{
			ResetInternal(true);
		}

		/// <summary>
		/// Tracking is either-or: when calculation on demand is disabled the engine tracks dirty
		/// cells and value-change tracking is not started. The same choice decides which tracking
		/// stops at the end, hence the early return.
		/// </summary>
		protected internal virtual void ResetInternal(bool addSheet)
		{
			var workbookSet = _workbookSet;
			var calcEngine = workbookSet._calcEngine;
			bool trackDirtyCells = calcEngine.IsCalculationOnDemandDisabled();
			bool trackValueChanges = workbookSet.IsCellValueChangedEventAvailable();
			if (trackDirtyCells)
				calcEngine.StartTrackingDirtyCells();
			else if (trackValueChanges)
				workbookSet.StartTrackingValueChangedCells();

			// As the sole workbook, the whole set is reinitialized and this workbook is re-added
			// after its sheets are cleared. Otherwise only its own sheets and the defined names
			// that carry a workbook are removed, and the other workbooks stay intact.
			if (workbookSet._workbooks.Count == 1)
			{
				workbookSet.ReInitialize();
				_worksheets.Clear();
				workbookSet._workbooks.Add(this);
			}
			else
			{
				DeleteWorksheets(false);
				var values = _names._definedNameDict.Values;
				if (values != null)
				{
					int cnt = values.Count;
					if (cnt > 0)
					{
						// The values are copied to an array first, so the deleting loop walks a
						// snapshot instead of the live dictionary collection.
						var definedNames = new DefinedName[cnt];
						values.CopyTo(definedNames, 0);
						foreach (var definedName in definedNames)
						{
							if (definedName._workbook != null)
								definedName.DeleteInternal(false);
						}
					}
				}
			}

			// Legacy mode comes from the current styles: non-flattened styles mean legacy, so the
			// reset keeps the workbook's mode.
			Initialize(workbookSet, !_styles.IsFlattenStyles);
			// Reset passes true here, so the workbook is left with one fresh worksheet with a
			// generated name.
			if (addSheet)
				_worksheets.Add(null, -1, WorksheetType.Worksheet);

			if (trackDirtyCells)
			{
				calcEngine.StopTrackingDirtyCells();
				return;
			}
			if (trackValueChanges)
				workbookSet.StopTrackingValueChangedCells();
		}

		/// <summary>
		/// Both loops run from the last item down to index 0, using the count and array read before
		/// the loop. External links are unlinked first, and only when unlink is true.
		/// </summary>
		private void DeleteWorksheets(bool unlink)
		{
			int externalCount = _externalWorkbooks._size;
			var externalItems = _externalWorkbooks._innerArray;
			if (unlink)
			{
				for (int i = externalCount - 1; i != -1; i--)
					externalItems[i].Unlink();
			}

			int cnt = _worksheets._itemList._size;
			var worksheets = _worksheets._itemList._innerArray;
			for (int i = cnt - 1; i != -1; i--)
				worksheets[i].Delete(unlink, false, true);
		}

		/// <summary>
		/// Clears the missing flag on every ExternalWorkbook that points at this workbook; both
		/// SaveAs overloads call it after giving the workbook a new FullName.
		/// </summary>
		private void ResetMissingExternalWorkbooks()
		{
			int cnt = _externalWorkbooks._size;
			if (cnt != 0)
			{
				var items = _externalWorkbooks._innerArray;
				for (int i = 0; i != cnt; i++)
					items[i].IsMissing = false;
			}
		}

		#endregion

		#region Save

		/// <summary>
		/// Set to true by the constructor.
		/// </summary>
		public bool SaveLinkValues { get; set; }

		public bool SaveAs(Stream stream, FileFormat fileFormat = FileFormat.OpenXMLWorkbook, string password = null, ExportContext context = null)
		{
			// After a successful write to a FileStream, adopts the stream's file name as FullName,
			// unless a context is given without the ExternalReference option. Other stream types
			// never change the name.
			if (SaveAsCore(stream, fileFormat, password, context))
			{
				if (stream is FileStream fileStream)
				{
					var name = fileStream.Name;
					if (!string.IsNullOrEmpty(name) && (context == null || (context.Options & ExportOptions.ExternalReference) != 0))
					{
						FullName = name;
						ResetMissingExternalWorkbooks();
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns false without writing when no path is set, even if a name exists. Otherwise it
		/// writes the OpenXML workbook format to FullName.
		/// </summary>
		public bool Save()
		{
			if (string.IsNullOrEmpty(_path))
				return false;

			return SaveAs(FullName, FileFormat.OpenXMLWorkbook, null, null);
		}

		/// <summary>
		/// Chooses a writer for each format and reports false for any format or precondition it
		/// cannot serve. Subclasses can override it to add formats.
		/// </summary>
		protected virtual bool SaveAsCore(Stream stream, FileFormat fileFormat = FileFormat.OpenXMLWorkbook, string password = null, ExportContext context = null)
		{
			switch (fileFormat)
			{
				case FileFormat.Html:
					// Writing HTML to a stream needs a context that names an exported worksheet;
					// without one the result is false.
					if (context != null && context.ExportedWorksheet != null)
					{
						var htmlExporter = new HtmlExporter();
						return htmlExporter.Save(context, stream, this, (Worksheet)context.ExportedWorksheet);
					}
					return false;
				case FileFormat.OpenXMLWorkbook:
				case FileFormat.OpenXMLWorkbookMacroEnabled:
					// A password longer than 15 characters fails before anything is written. A
					// valid password reaches the writer through a lambda on the context, and a
					// context is created if none was given.
					if (!string.IsNullOrEmpty(password))
					{
						if (password.Length > 15)
							return false;
						if (context == null)
							context = new ExportContext(null, null);
						context._passwordRequest = () => password;
					}
					return new ExcelPackageWriter().Save(this, stream, fileFormat, context);
				case FileFormat.CSV:
					// Writes one sheet, the context's sheet or else the active sheet, limited to
					// the first and last non-empty rows and columns, comma-separated and UTF-8
					// encoded. Closing the StreamWriter also closes the caller's stream.
					var worksheet = context?._worksheet ?? ActiveSheet;
					var dataStorage = worksheet._dataStorage;
					int firstRow = dataStorage.FirstNonEmptyRow();
					int firstColumn = dataStorage.FirstNonEmptyColumn();
					int lastColumn = dataStorage.LastNonEmptyColumn();
					int lastRow = dataStorage.LastNonEmptyRow();
					var writer = new StreamWriter(stream, Encoding.UTF8);
					var csvTransformer = new CsvTransformer(',');
					csvTransformer.Save(worksheet, firstRow, firstColumn, lastRow, lastColumn, writer);
					writer.Close();
					return true;
				case FileFormat.PDF:
					// Requires flattened styles and no legacy border mode. It prints the context's
					// exported sheets, or all sheets; an empty list falls through to false.
					if (_styles.IsFlattenStyles && !IsLegacyBorder())
					{
						Worksheet[] sheets;
						if (context != null && context.ExportedSheets != null)
						{
							var exportedSheets = context.ExportedSheets;
							sheets = new Worksheet[exportedSheets.Count];
							for (int i = 0; i < exportedSheets.Count; i++)
								sheets[i] = (Worksheet)exportedSheets[i];
						}
						else
						{
							sheets = _worksheets._itemList.ToArray();
						}

						if (sheets.Length != 0)
						{
							var printingContext = new PdfPrintingContext(stream, context);
							printingContext._workbook = this;
							var painter = new DocumentPainter(sheets, 1);
							painter.Print(printingContext);
							return true;
						}
					}
					break;
			}
			return false;
		}

		public bool SaveAs(string filename, FileFormat fileFormat = FileFormat.OpenXMLWorkbook, string password = null, ExportContext context = null)
		{
			// HTML goes straight to the exporter by file name and returns true. A missing context
			// is created, which leaves the exported worksheet null.
			if (fileFormat == FileFormat.Html)
			{
				if (context == null)
					context = new ExportContext(null, null);
				var worksheet = (Worksheet)context.ExportedWorksheet;
				var htmlExporter = new HtmlExporter();
				htmlExporter.Save(context, filename, this, worksheet);
				return true;
			}

			// FileMode.Create truncates an existing file, and FileShare.None blocks other access
			// while the workbook is written.
			var fs = File.Open(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
			bool saved;
			try
			{
				saved = SaveAsCore(fs, fileFormat, password, context);
			}
			catch
			{
				fs.Close();
				if (File.Exists(filename))
					File.Delete(filename);
				throw;
			}
			if (saved)
			{
				fs.Close();
				// Only OpenXML saves change FullName, so a CSV or PDF export does not rename the
				// workbook. A false result from SaveAsCore also closes and deletes the file.
				if (fileFormat == FileFormat.OpenXMLWorkbook || fileFormat == FileFormat.OpenXMLWorkbookMacroEnabled)
				{
					if (context == null || (context.Options & ExportOptions.ExternalReference) != 0)
					{
						FullName = filename;
						ResetMissingExternalWorkbooks();
					}
				}
				return true;
			}

			fs.Close();
			if (File.Exists(filename))
				File.Delete(filename);
			return false;
		}

		#endregion

		#region Tables

		/// <summary>
		/// Without the id map it simply increments. With the map it steps on from the last id,
		/// wrapping from uint.MaxValue to 0, until it finds an id not in use. Example: last id 5
		/// with 6 and 7 taken gives 8. The result becomes the new last id.
		/// </summary>
		internal uint GenerateTableId()
		{
			uint id = _latestTableId;
			var tablesById = _tablesById;
			if (tablesById != null)
			{
				do
				{
					if (id == uint.MaxValue)
						id = 0;
					else
						id++;
				} while (tablesById.ContainsKey(id));
			}
			else
			{
				id++;
			}
			return _latestTableId = id;
		}

		/// <summary>
		/// Creates both maps on first use, with names compared case-insensitively. A table with id
		/// 0 gets a generated id; a preset id raises _latestTableId when larger, so later generated
		/// ids start above it. A duplicate name or id makes Dictionary.Add throw.
		/// </summary>
		internal void AddTable(Table table)
		{
			if (_tables == null)
			{
				_tables = new Dictionary<string, Table>(8, StringComparer.OrdinalIgnoreCase);
				_tablesById = new Dictionary<uint, Table>(8);
			}
			_tables.Add(table.Name, table);
			if (table._id == 0)
				table._id = GenerateTableId();
			else if (_latestTableId < table._id)
				_latestTableId = table._id;
			_tablesById.Add(table._id, table);
		}

		/// <summary>
		/// Removes the table from both maps, by Name and by _id, so the two stay in step.
		/// </summary>
		internal void RemoveTable(Table table)
		{
			_tables.Remove(table.Name);
			_tablesById.Remove(table._id);
		}

		/// <summary>
		/// Lookup ignores case. A null name, or a workbook where no table was ever added, gives
		/// null.
		/// </summary>
		public Table GetTable(string tableName)
		{
			if (tableName != null && _tables != null && _tables.TryGetValue(tableName, out var table))
				return table;
			return null;
		}

		/// <summary>
		/// Returns the tables whose names pass the engine's IntelliSense match against prefix, in
		/// dictionary order, or a shared empty array when no table was ever added.
		/// </summary>
		internal Table[] FindTables(string prefix)
		{
			if (_tables != null)
			{
				var result = new DynamicArray<Table>(0);
				foreach (var pair in _tables)
				{
					if (GrapeCity.CalcEngine.Utils.MatchIntelliSense(pair.Key, prefix))
						result.Add(pair.Value);
				}
				return result.ToArray();
			}
			return EmptyArray<Table>.Instance;
		}

		internal Table GetTable(uint tableId)
		{
			if (_tablesById != null && _tablesById.TryGetValue(tableId, out var table))
				return table;
			return null;
		}

		internal int GetTableCount()
		{
			return _tables != null ? _tables.Count : 0;
		}

		#endregion

		#region IReferenceSource

		int IReferenceSource.Get3DReferenceIndex()
		{
			return -1;
		}

		/// <summary>
		/// Reading a value from the workbook itself resets the output to its empty state; the
		/// ranged reads below leave their outputs untouched.
		/// </summary>
		void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, IPrimitiveValue value)
		{
			value.Reset();
		}

		void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, ref CellValue value)
		{
			value.Reset();
		}

		string IReferenceSource.GetText(IEvaluationContext context, int row, int column)
		{
			return null;
		}

		void IReferenceSource.EnsureCalculated(IEvaluationContext context, int row, int column, int row2, int column2)
		{
		}

		void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, int row2, int column2, IValuesArray values, bool flag)
		{
		}

		void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, int row2, int column2, CellValue[] values, int offset)
		{
		}

		Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine)
		{
			return GetReferenceExpression(formulaEngine);
		}

		/// <summary>
		/// The workbook's own engine gets a plain workbook reference. Any other engine must be a
		/// SpreadsheetFormulaEngine; its context workbook finds or creates an ExternalWorkbook for
		/// this one, so the formula refers here through an external link.
		/// </summary>
		internal Expression GetReferenceExpression(FormulaEngine formulaEngine)
		{
			if (formulaEngine == _formulaEngine)
				return new WorkbookReferenceExpression(this);

			var spreadsheetFormulaEngine = (SpreadsheetFormulaEngine)formulaEngine;
			var externalWorkbook = spreadsheetFormulaEngine.ContextWorkbook.GetExternalWorkbook(this);
			return new ExternalWorkbookReferenceExpression(externalWorkbook);
		}

		Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine, IStructuredObject structuredObject, StructuredItemSpecifiers itemSpecifiers, int columnId, int columnId2)
		{
			// A structured reference into a sheet of another workbook is wrapped as an external
			// structured reference, behind a source operator that holds the external link. A
			// reference within this workbook stays plain.
			if (structuredObject.ReferenceSource is Worksheet ws && ws._workbook != this)
			{
				var externalWorkbook = GetExternalWorkbook(ws._workbook);
				var expression = new ExternalStructuredReferenceExpression(externalWorkbook, structuredObject, itemSpecifiers, columnId, columnId2);
				return new SourceOperatorExpression(new ExternalWorkbookReferenceExpression(externalWorkbook), expression);
			}
			return new StructuredReferenceExpression(structuredObject, itemSpecifiers, columnId, columnId2);
		}

		/// <summary>
		/// Rebinds an existing structured reference expression to structuredObject while keeping
		/// its item specifiers and columns, or, for the worksheet form, its range reference. It
		/// then applies the same cross-workbook wrapping, in which the result becomes an
		/// ExternalStructuredReferenceExpression built from the specifiers and column ids.
		/// </summary>
		Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine, IStructuredObject structuredObject, Expression expression)
		{
			StructuredReferenceExpression result;
			if (expression is StructuredWorksheetExpression worksheetExpression)
			{
				result = new StructuredWorksheetExpression((ICalcWorksheet)structuredObject, ((StructuredReferenceExpression)worksheetExpression).ItemSpecifiers, worksheetExpression._rangeReference);
			}
			else
			{
				var referenceExpression = (StructuredReferenceExpression)expression;
				result = new StructuredReferenceExpression(structuredObject, referenceExpression.ItemSpecifiers, referenceExpression.ColumnId, referenceExpression.ColumnId2);
			}

			if (structuredObject.ReferenceSource is Worksheet ws && ws._workbook != this)
			{
				var externalWorkbook = GetExternalWorkbook(ws._workbook);
				result = new ExternalStructuredReferenceExpression(externalWorkbook, structuredObject, result.ItemSpecifiers, result.ColumnId, result.ColumnId2);
				return new SourceOperatorExpression(new ExternalWorkbookReferenceExpression(externalWorkbook), result);
			}
			return result;
		}

		#endregion

		/// <summary>
		/// Empty in this class; a subclass can write extra parts while the workbook is exported.
		/// </summary>
		internal virtual void ExportExtraData(XmlWriter writer, PackagePart wbPackagePart, ExportContext exportContext, WorkbookElements elements)
		{
		}

		#region Worksheet Properties

        internal IRange GetCircularReferences(Worksheet ownerSheet)
        {
            // Untouched expression ranges are processed first so that circular flags are current
            // before they are read.
            var cEng = WorkbookSet._calcEngine;
            cEng.ProcessUntouchedExpressionRanges(true, true);

            var ccn = cEng._circularCalcNode;

            // The circular node starts a linked list of expression ranges joined by _nextIndex, in
            // which index 0 ends the list. Each range is kept when it lies on ownerSheet, or, when
            // ownerSheet is null, on any sheet of this workbook.
            var i = ccn.HeadExpressionRangeIndex;
            if (i != 0)
            {
                List<Reference> resultsInSheet = null;
                List<WorksheetReference> resultsInWorkbook = null;

                if (ownerSheet != null)
                    resultsInSheet = new List<Reference>();
                else
                    resultsInWorkbook = new List<WorksheetReference>();

                var expressionRanges = cEng._expressionRanges;
                do
                {
                    var ws = expressionRanges[i].Container.GetWorksheet();

                    if (ownerSheet != null ? ws == ownerSheet : ws._workbook == this)
                    {
                        var columnData = expressionRanges[i].Container.ColumnData;

                        var start = expressionRanges[i]._startRow;
                        var end = expressionRanges[i]._endRow;

                        // Maps sheet rows to formula heap slots using the data entry for the start
                        // row: offset = ArrayIndex - RowIndex. Example: RowIndex 10, ArrayIndex 3,
                        // start 12, end 13 gives offset -7, slots 5 and 6, reported as rows 12 and
                        // 13.
                        var de = columnData._dataBlock.Values[columnData.GetDataEntryRawIndex(start)];
                        var colOffset = de.ArrayIndex - de.RowIndex;
                        var rowOffset = start + colOffset;
                        var rowMax = end + colOffset;

                        var formulaDataHeap = columnData._formulaDataHeap.Values;
                        do
                        {
                            if ((formulaDataHeap[rowOffset]._flags & FormulaData.FormulaDataFlags.CircularReference) != 0)
                            {
                                if (ownerSheet != null)
                                    resultsInSheet.Add(new Reference(rowOffset - colOffset, columnData.ColumnIndex));
                                else
                                    resultsInWorkbook.Add(new WorksheetReference(ws, rowOffset - colOffset, columnData.ColumnIndex));
                            }
                        } while (++rowOffset <= rowMax);
                    }

                    i = expressionRanges[i]._nextIndex;
                } while (i != 0);


                // Results for one sheet become a single MultiRange on ownerSheet. Workbook results
                // become a MultiRange of per-sheet Range objects because they may span sheets. No
                // flagged cell gives null.
                if (resultsInSheet != null)
                {
                    if (resultsInSheet.Count > 0)
                        return new API.MultiRange(ownerSheet, resultsInSheet.ToArray(), 0, 0);
                }
                else
                {
                    var cnt = resultsInWorkbook.Count;

                    if (cnt > 0)
                    {
                        var res = new API.Range[cnt];

                        for (var c = 0; c < cnt; c++)
                            res[c] = new API.Range(resultsInWorkbook[c].WorksheetInternal, resultsInWorkbook[c].Range);

                        return new API.MultiRange(null, res);
                    }
                }
            }

            return null;
        }

        IRange IWorkbook.CircularReferences => GetCircularReferences(null);

		#endregion
		public ISheets Sheets => _worksheets;
		public Styles Styles => _styles;
		IStyles IWorkbook.Styles => _styles;

		#region SlicerCaches

		ISlicerCaches IWorkbook.SlicerCaches => SlicerCaches;

		internal SlicerCaches SlicerCaches
		{
			get => _slicerCaches ?? new SlicerCaches(this);
		}

		#endregion

		#region PivotCaches
		
		/// <summary>
		/// Created on first read and kept.
		/// </summary>
		internal PivotCaches PivotCaches
		{
			get => _pivotCaches ?? (_pivotCaches = new PivotCaches(this));
		}

		#endregion

		#region Table Style
		/// <summary>
		/// Creates the collection inside the style storage on first read, so later reads and the
		/// default-style properties see the same instance.
		/// </summary>
		public ITableStyles TableStyles
		{
			get
			{
				var coll = _styles._workbookStyleStorage._tableStyles;
				if (coll == null)
				{
					coll = new TableStyleCollection(_styles._workbookStyleStorage);
					_styles._workbookStyleStorage._tableStyles = coll;
				}
				return coll;
			}
		}

		/// <summary>
		/// Stored as a name. The getter resolves it through TableStyles and returns null when none
		/// is set. The setter accepts only a style that is the very object held under its name in
		/// this workbook's collection; any other value is ignored.
		/// </summary>
		public ITableStyle DefaultTableStyle
		{
			get
			{
				var n = _styles._workbookStyleStorage._tableStyles == null ? null : _styles._workbookStyleStorage._tableStyles._defaultTableStyle;
				return string.IsNullOrEmpty(n) ? null : TableStyles[n];
			}
			set
			{
				if (value == null)
				{
					_styles._workbookStyleStorage._tableStyles._defaultTableStyle = null;
					return;
				}
				var coll = _styles._workbookStyleStorage._tableStyles;
				var name = value.Name;
				if (coll != null && coll[name] == value)
				{
					_styles._workbookStyleStorage._tableStyles._defaultTableStyle = name;
				}

			}
		}

		/// <summary>
		/// Same name-based storage and identity check as DefaultTableStyle, kept in a separate
		/// slicer slot.
		/// </summary>
		public ITableStyle DefaultSlicerStyle
		{
			get
			{
				var n = _styles._workbookStyleStorage._tableStyles == null ? null : _styles._workbookStyleStorage._tableStyles._defaultSlicerStyle;
				return string.IsNullOrEmpty(n) ? null : TableStyles[n];
			}
			set
			{
				if (value == null)
				{
					_styles._workbookStyleStorage._tableStyles._defaultSlicerStyle = null;
					return;
				}
				var coll = _styles._workbookStyleStorage._tableStyles;
				var name = value.Name;
				if (coll != null && coll[name] == value)
				{
					_styles._workbookStyleStorage._tableStyles._defaultSlicerStyle = name;
				}
			}
		}

		/// <summary>
		/// Unlike the two properties above, the getter reads through the storage's TableStyles
		/// property, and the null branch of the setter checks that the collection exists first.
		/// </summary>
		public ITableStyle DefaultPivotTableStyle
		{
			get
			{
				var n = _styles._workbookStyleStorage.TableStyles._defaultPivotStyle;
				return string.IsNullOrEmpty(n) ? null : TableStyles[n];
			}
			set
			{
				var coll = _styles._workbookStyleStorage._tableStyles;
				if (value == null)
				{
					if (coll != null)
						coll._defaultPivotStyle = null;
					return;
				}
				string name = value.Name;
				if (coll != null && coll[name] == value)
				{
					_styles._workbookStyleStorage._tableStyles._defaultPivotStyle = name;
				}
			}
		}
		#endregion

		#region Color Palette

		IColorPalette IWorkbook.Colors
		{
			// Each read wraps the current styles in a new ColorPaletteImpl.
			get => new ColorPaletteImpl(_styles);
			set
			{
				// Null clears the custom palette. A ColorPaletteImpl has its palette array cloned,
				// so the two workbooks do not share one array. Any other implementation is ignored
				// and causes no refresh. An accepted change refreshes the active sheet.
				if (value == null)
				{
					_styles._workbookStyleStorage._colorPalette = null;
				}
				else if (value is ColorPaletteImpl impl)
				{
					var colors = impl._styles._workbookStyleStorage._colorPalette;
					if (colors == null)
					{
						_styles._workbookStyleStorage._colorPalette = null;
					}
					else
					{
						_styles._workbookStyleStorage._colorPalette = (int[])colors.Clone();
					}
				}
				else
				{
					return;
				}

				ActiveSheet?.RefreshUI(ActionCategory.General);
			}
		}

		#endregion

		#region Date1904

		[DefaultValue(false)]
		public bool Date1904
		{
			get
			{
				return _date1904;
			}
			set
			{
				if (_date1904 != value)
				{
					// The flag lives in the set's shared evaluation context, so a change is
					// written there and to every workbook in the set, then this workbook is
					// recalculated. Setting the same value does nothing.
					var workbookSet = _workbookSet;

					workbookSet.CalculationEngine._evaluationContext._date1904 = value;

					foreach (Workbook i in workbookSet.Workbooks)
					{
						i._date1904 = value;
					}

					_workbookSet._calcEngine.Calculate(this, true, false);
				}
			}
		}

		bool IWorkbook.Date1904
		{
			get
			{
				return _date1904;
			}
			// The interface setter also refreshes the active sheet's UI, which the public setter
			// does not.
			set
			{
				this.Date1904 = value;
				ActiveSheet?.RefreshUI(ActionCategory.General);
			}
		}
		#endregion

		#region ActiveSheet

		public virtual Worksheet ActiveSheet
		{
			get
			{
				// Any index outside the collection, including -1, gives null.
				if (_activeSheetIndex < 0 || _activeSheetIndex >= _worksheets.Count)
					return null;

				return _worksheets[_activeSheetIndex];
			}
		}

		IWorksheet IWorkbook.ActiveSheet => GetActiveSheet();

		protected IWorksheet GetActiveSheet()
		{
			var ac = this.ActiveSheet;
			// Through the interface, a chart sheet is not reported as the active worksheet.
			if (ac == null || ac.Type != _WorksheetType.Worksheet) return null;

			return ac;
		}

		IChart IWorkbook.ActiveChart
		{
			// A chart sheet returns itself. On a worksheet, the chart is returned only when
			// exactly one drawing object is selected and it is a chart frame; otherwise the result
			// is null.
			get
			{
				var ws = ActiveSheet;
				if (ws != null)
				{
					switch (ws.Type)
					{
						case _WorksheetType.Worksheet:
							if (ws.IsDrawingObjectAvailable())
							{
								var drawing = ws._drawing;
								if (drawing.SelectedDrawingObjectCount == 1)
								{
									var res = drawing.GetProcessingDrawingObjects(false, true);
									if (res.Length == 1)
									{
										var obj = res[0];
										if (obj.Type == ShapeType.Chart)
										{
											return (ChartObject)((GraphicFrame)obj).GraphicObject;
										}
									}
								}
							}
							break;
						case _WorksheetType.Chart:
							return ws;
					}
				}
				return null;
			}
		}

		public virtual int ActiveSheetIndex
		{
			get
			{
				return _activeSheetIndex;
			}
			set
			{
				// -1 is accepted; other out-of-range values are ignored without error and without
				// a UI notification.
				if (value < -1 || value >= _worksheets.Count)
					return;

				_activeSheetIndex = value;
			}
		}

		public int FirstSheet
		{
			get
			{
				return _firstSheet;
			}
			set
			{
				// Values outside the collection are ignored.
				if (value >= 0 && value < _worksheets.Count)
				{
					_firstSheet = value;
				}
			}
		}

		#endregion

		#region Horizontal Scroll

		[DefaultValue(true)]
		public virtual bool ShowHorizontalScroll { get; set; } = true;

		#endregion

		#region Sheet Tabs

		[DefaultValue(true)]
		public virtual bool ShowSheetTabs { get; set; } = true;

		#endregion

		#region Vertical Scroll

		[DefaultValue(true)]
		public virtual bool ShowVerticalScroll { get; set; } = true;

		#endregion

		internal sealed override int GetWorksheetCount()
		{
			return _worksheets.Count;
		}

		internal sealed override WorksheetBase GetWorksheetBase(int i)
		{
			return _worksheets[i];
		}

		internal sealed override WorksheetBase GetWorksheetBase(string name)
		{
			return _worksheets[name];
		}

		/// <summary>
		/// i counts only real worksheets and skips chart and other sheet types. Example: sheets
		/// [Chart, A, B] with i = 1 give B. An index past the last worksheet gives null.
		/// </summary>
		internal Worksheet GetWorksheet(int i)
		{
			foreach (var ws in _worksheets)
			{
				if (ws.Type == _WorksheetType.Worksheet)
				{
					if (i == 0)
						return ws;
					i--;
				}
			}

			return null;
		}

		/// <summary>
		/// Linear search by the _sheetId assigned at creation; null when no sheet has that id.
		/// </summary>
		internal Worksheet FindWorksheet(int sheetId)
		{
			foreach (var ws in _worksheets)
			{
				if (ws._sheetId == sheetId)
					return ws;
			}
			return null;
		}

		internal bool ContainsTables()
		{
			return _tables != null && _tables.Count > 0;
		}

		internal bool ContainsTable(string name)
		{
			return _tables != null && _tables.ContainsKey(name);
		}

		#region SheetTabRatio

		[DefaultValue(0.6)]
		public double SheetTabRatio { get; set; } = 0.6;

		#endregion

		#region Localization

		/// <summary>
		/// Formatting options come from the set, which resolves them for this workbook.
		/// </summary>
		public FormatOptions FormatOptions
		{
			get
			{
				return _workbookSet.GetFormatOptions(this);
			}
		}

		#endregion

		#region Document Properties

		public DocumentProperties BuiltinDocumentProperties
		{
			// Created on first read; a setter may replace it, including with null, which makes the
			// next read create a fresh instance.
			get => _properties ?? (_properties = new DocumentProperties());
			set => _properties = value;
		}

		public GrapeCity.Core.CustomDocumentProperties CustomDocumentProperties
		{
			get => _customProperties ?? (_customProperties = new GrapeCity.Core.CustomDocumentProperties(false));
			set => _customProperties = value;
		}

		internal SpreadsheetMetadata Metadata
		{
			get => _metadata ?? (_metadata = new SpreadsheetMetadata(this));
			set => _metadata = value;
		}

		internal RichData RichData
		{
			// Created on first read with new rich value structures.
			get => _richData ?? (_richData = new RichData(new RichValueStructures()));
		}

		/// <summary>
		/// Reports whether metadata was ever created or assigned, without creating it as the
		/// Metadata property would.
		/// </summary>
		internal bool IsMetadataAvailable()
		{
			return _metadata != null;
		}

		public Authors Authors
		{
			get => _authors ?? (_authors = new Authors());
		}

		#endregion

		#region NamedRange

		public bool IsValidSheetName(string name)
		{
			return _names.IsValidSheetName(name);
		}

		#endregion

		GrapeCity.Core.IDocumentProperties IWorkbook.BuiltinDocumentProperties => BuiltinDocumentProperties;
		GrapeCity.Core.IDocumentProperties IWorkbook.CustomDocumentProperties => CustomDocumentProperties;
		IWorksheets IWorkbook.Worksheets => _worksheets;

		/// <summary>
		/// The base ignores deviceContext.
		/// </summary>
		internal virtual GrapeCity.Native.WindowsGraphics CreateWindowsGraphics(object deviceContext)
		{
			return new GrapeCity.Native.WindowsGraphics(0);
		}

		#region For save & load.

		internal bool IsImporting => _formulaEngine.IsImporting;

		#endregion

		#region Worksheets

		public Worksheet CreateEmptyChartSheet(string worksheetName = null, int insertAt = -1)
		{
			// Adds a visible chart sheet through AddInternal with all three flag arguments false.
			return _worksheets.AddInternal(worksheetName, insertAt, WorksheetType.Chart, false, false, false, SheetVisibility.Visible);
		}

		public Worksheet CreateWorksheet(string worksheetName = null, WorksheetType sheetType = WorksheetType.Worksheet, int insertAt = -1)
		{
			return _worksheets.Add(worksheetName, insertAt, sheetType);
		}

		#endregion

		#region Provider

		public Features Features => _features;

		#endregion

		#region UIs

		protected internal virtual void OnBeforeTheadedCommentChanged(Worksheet workSheet, ICommentThreaded commentThreaded)
		{
		}
        #endregion

		#region Border Operation for legacy

		protected internal virtual bool IsLegacyBorder()
		{
			return false;
		}
        #endregion

        /// <summary>
        /// Treats the cache as a TabularSlicerCache, so another cache type fails the cast.
        /// </summary>
        protected internal virtual bool LoadSlicerCachesAfterImport(SlicerCache slicerCache)
		{
			return ((TabularSlicerCache)slicerCache).LoadAfterImport(this);
		}

		#region Protection

		public WorkbookLocks Locks => _protection._locks;

		bool IWorkbook.ProtectStructure => (_protection._locks & WorkbookLocks.Structure) != 0;

		bool IWorkbook.ProtectWindows => (_protection._locks & WorkbookLocks.Windows) != 0;

		/// <summary>
		/// Any lock set means protected: password-protected unless the stored algorithm is None. No
		/// locks means None, whatever protection data remains.
		/// </summary>
		public ProtectionMode Protection
		{
			get
			{
				if (_protection._locks != 0)
				{
					if (_protection._protectionData._algorithm == ProtectionAlgorithm.None)
						return ProtectionMode.Protected;
					return ProtectionMode.PasswordProtected;
				}
				return ProtectionMode.None;
			}
		}

		internal SpreadEvaluationContext EvaluationContext => _workbookSet._calcEngine._evaluationContext;

		public bool Protect(WorkbookLocks locks, string password = null)
		{
			// Refuses when stored protection data already exists, except for the Legacy algorithm
			// with a zero hash, which can be protected again. With no stored algorithm, a password
			// over 255 characters is refused.
			var protectionData = _protection._protectionData;
			if (protectionData._algorithm != ProtectionAlgorithm.None)
			{
				if (protectionData._algorithm != ProtectionAlgorithm.Legacy || protectionData._legacyHashValue != 0)
					return false;
			}
			else if (password != null && password.Length > 255)
			{
				return false;
			}

			// Locks are replaced, not combined. A null or empty password leaves the protection
			// data as it was.
			_protection._locks = locks;
			if (!string.IsNullOrEmpty(password))
				_protection._protectionData.Protect(password);
			return true;
		}

		bool IWorkbook.Protect(WorkbookLocks locks, string password)
		{
			if (Protect(locks, password))
			{
				NotifyUI(ActionCategory.View);
				return true;
			}
			return false;
		}

		public bool Unprotect(string password = null)
		{
			// With stored protection data the password must validate. On success, or when there is
			// no data at all, protection returns to its default, which clears both locks and data.
			if (_protection._protectionData._algorithm != ProtectionAlgorithm.None)
			{
				if (!_protection._protectionData.IsValid(password))
					return false;
				_protection = default(WorkbookProtection);
			}
			else
			{
				_protection = default(WorkbookProtection);
			}
			return true;
		}

		bool IWorkbook.Unprotect(string password)
		{
			if (Unprotect(password))
			{
				NotifyUI(ActionCategory.View);
				return true;
			}
			return false;
		}

		#endregion

		#region Worksheet notifications

		protected internal virtual void OnWorksheetMoved(Worksheet movedWorksheet, int newPosition)
		{
		}

		internal virtual void OnWorksheetCopied(Worksheet sourceWorksheet, int position)
		{
		}

		/// <summary>
		/// Once the last sheet is gone, all sheet-id counters restart, so the next sheet gets id 1
		/// and sub-worksheet ids count down from 0xFFFF again.
		/// </summary>
		internal virtual void OnWorksheetRemoved(Worksheet removedWorksheet)
		{
			if (_worksheets.Count == 0)
			{
				_latestSheetId = 0;
				_latestSubWorksheetId = 0xFFFF;
				_worksheets.ResetGeneratedSheetId();
			}
		}

		protected internal virtual void OnWorksheetCreated(Worksheet createdWorksheet, bool init = true, bool createEmptyChart = true)
		{
			// With flattened styles, a new worksheet's automatic row height is the normal style's
			// preferred line height after adjusting for gridlines and borders.
			if (createdWorksheet.Type == _WorksheetType.Worksheet && _styles.IsFlattenStyles)
			{
				int lineHeight = _styles.GetPreferredNormalLineHeight(false);
				createdWorksheet.AdjustSizeWithGridLineAndBorder(ref lineHeight);
				createdWorksheet._layoutManager._rowAxis.AutoSize = lineHeight;
			}
		}

		/// <summary>
		/// Skipped when there are no sheets or when auto row height compatibility is on. Returns
		/// Layout if any non-chart sheet's automatic row height changed, and General otherwise, so
		/// the caller knows how much to invalidate.
		/// </summary>
		internal ActionCategory OnNormalStyleUpdated()
		{
			_styles.NotifyNormalFontChanged();
			var category = ActionCategory.General;
			int cnt = _worksheets.Count;
			if (cnt > 0 && !this.CompatibleFeatures.AutoRowHeight)
			{
				int lineHeight = _styles.GetPreferredNormalLineHeight(false);
				for (int i = 0; i < cnt; i++)
				{
					var ws = _worksheets[i];
					if (ws.Type != _WorksheetType.Chart)
					{
						int height = lineHeight;
						ws.AdjustSizeWithGridLineAndBorder(ref height);
						if (ws._layoutManager._rowAxis.AutoSize != height)
						{
							ws._layoutManager._rowAxis.AutoSize = height;
							category = ActionCategory.Layout;
						}
					}
				}
			}
			return category;
		}

		internal virtual void NotifyNamedStylesChanged()
		{
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Releases the style storage's font resources once; the _disposed flag guards repeat
		/// calls, and the finalizer runs the same path.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				_styles?._workbookStyleStorage?._fonts?.Dispose();
				_disposed = true;
			}
		}

		~Workbook()
		{
			Dispose(false);
		}

		/// <summary>
		/// SuppressFinalize skips the finalizer once disposal has already run.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Extensions

		IExtensionCollection<Workbook> IExtensibleObject<Workbook>.Extensions
		{
			// Created on first access; the constructor's registration triggers that creation.
			get
			{
				var extensions = _extensions;
				if (extensions == null)
					_extensions = extensions = new ExtensionCollection<Workbook>(this);
				return extensions;
			}
		}

		Guid IExtension<Workbook>.Key => Signatures.SpreadDesktopExtension;

		IExtension<Workbook> IExtensibleObject<Workbook>.CreateExtension(XmlReader reader, ImportContext context, Guid key)
		{
			// When the importing workbook uses the shape engine, built-in extensions whose Type
			// value is at most 1 yield null, so that data is not loaded.
			var extension = BuiltInWorkbookExtension.Create(key);
			if (context.Workbook.CompatibleFeatures.ShapeEngine && (int)extension.Type <= 1)
				return null;
			return extension;
		}

		void IExtension<Workbook>.Attach(Workbook owner)
		{
		}

		void IExtension<Workbook>.Detach(Workbook owner)
		{
		}

		void IExtension<Workbook>.ImportExtensionData(XmlReader reader, PackagePart packagePart, ImportContext context, IExtensibleObject<Workbook> extensibleObject, Guid key)
		{
			ImportExtensionData(reader, packagePart, context, extensibleObject, key);
		}

		protected void ImportExtensionData(XmlReader reader, PackagePart packagePart, ImportContext context, IExtensibleObject<Workbook> extensibleObject, Guid key)
		{
			// Only the desktop signature is handled. IsEmptyElement is read before moving to the
			// attributes, because on an attribute node it reports false. A removeSheet attribute
			// deletes that sheet; other attributes go to the feature data, and child content is
			// skipped.
			if (key.Equals(Signatures.SpreadDesktopExtension))
			{
				bool isEmpty = reader.IsEmptyElement;
				if (reader.MoveToFirstAttribute())
				{
					do
					{
						if (reader.LocalName == "removeSheet")
							_worksheets[reader.Value]?.Delete(true);
						else
							_featuresData.ImportAttributes(reader);
					} while (reader.MoveToNextAttribute());
				}
				if (!isEmpty)
					OpenXmlHelper.IgnoreReadingElement(reader);
			}
		}

		bool IExtension<Workbook>.IsRequiredExport(ExportContext context, Guid key)
		{
			return (context.Options & ExportOptions.Exchangeable) != 0;
		}

		void IExtension<Workbook>.ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<Workbook> extensibleObject, Guid key)
		{
			ExportExtensionData(writer, context, extensibleObject, key);
		}

		protected void ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<Workbook> extensibleObject, Guid key)
		{
			// Runs only for exchangeable export. A trailing FakeWorksheet is named in removeSheet,
			// so importing the element deletes that sheet again. At least one sheet must exist,
			// because the last index is read.
			if ((context.Options & ExportOptions.Exchangeable) != 0 && key.Equals(Signatures.SpreadDesktopExtension))
			{
				var lastSheet = _worksheets[_worksheets.Count - 1];
				writer.WriteStartElement("gcWorkbook");
				if (lastSheet.Type == _WorksheetType.FakeWorksheet)
					writer.WriteAttributeString("removeSheet", lastSheet.Name);
				_featuresData.ExportAttributes(writer);
				writer.WriteEndElement();
			}
		}

		#endregion

		#region Compatible Features

		[EditorBrowsable(EditorBrowsableState.Never)]
		public CompatibleFeatures CompatibleFeatures => _compatibleFeatures;

		/// <summary>
		/// Styles apply automatically only for a non-array formula that contains a hyperlink when
		/// automatic hyperlink creation is off.
		/// </summary>
		internal bool ShouldAutoApplyHyperlinkStyle(Expression expression)
		{
			return !expression.IsArrayFormula() && expression.ContainsHyperlink() && !_compatibleFeatures.AutoCreateHyperlink;
		}

		#endregion

		#region Copying, selection and UI

		protected internal virtual void ShowCopyingUI(Worksheet worksheet, CutCopyMode cutCopyMode)
		{
		}

		public WorksheetReference[] CopyingRanges
		{
			get => _copyingRanges;
			internal set => _copyingRanges = value;
		}

		public bool IsClipboardCutting
		{
			// True only when the cut flag is set and the first copying range names a worksheet.
			get => _clipboardCutting && CopyingRanges != null && CopyingRanges.Length != 0 && CopyingRanges[0].WorksheetInternal != null;
			internal set => _clipboardCutting = value;
		}

		public bool ContainsMultipleSelectedWorksheets
		{
			// Counts only visible, tab-selected sheets and returns as soon as it finds the second.
			get
			{
				var worksheets = _worksheets;
				int selected = 0;
				for (int i = 0, cnt = worksheets.Count; i < cnt; i++)
				{
					var ws = worksheets[i];
					if (ws._visible == SheetVisibility.Visible && ws._view.TabSelected && ++selected > 1)
						return true;
				}
				return false;
			}
		}

		protected internal virtual bool IsHorizontalPixelScrollMode => false;

		protected internal virtual bool IsVerticalPixelScrollMode => false;

		protected internal virtual double GetPaneHeight(Worksheet worksheet, int rowPane)
		{
			return double.NaN;
		}

		protected internal virtual double GetPaneWidth(Worksheet worksheet, int columnPane)
		{
			return double.NaN;
		}

		protected internal virtual Color ResolveTabColor(Worksheet worksheet)
		{
			return worksheet._tabColor;
		}

		public void Select(bool replace, params Worksheet[] worksheets)
		{
			// worksheets must be non-empty, since index 0 is read. With replace, every sheet of
			// the first sheet's workbook is deselected first.
			if (replace)
			{
				NamedObjectCollection<Worksheet, Workbook> all = worksheets[0]._workbook._worksheets;
				for (int i = 0, cnt = all.Count; i < cnt; i++)
					all[i]._view.SetTabSelected(false, false);
			}

			// The active sheet stays the selection source if it is listed; otherwise the first
			// listed sheet is. Each listed sheet is tab-selected and, when the source is a
			// worksheet, receives a copy of its selection.
			var active = ActiveSheet;
			if (Array.IndexOf(worksheets, active) < 0)
				active = worksheets[0];

			var activeView = active._view;
			for (int i = 0; i < worksheets.Length; i++)
			{
				var view = worksheets[i]._view;
				view.SetTabSelected(true, false);
				if (active.Type == _WorksheetType.Worksheet && worksheets[i] != active)
					activeView.CopySelectionTo(view);
			}

			var workbook = worksheets[0]._workbook;
			// When replacing moves selection off the active index, Activate on the first sheet
			// takes over and the explicit invalidation below is skipped.
			if (replace && workbook._activeSheetIndex != worksheets[0].Index)
			{
				((ISheet)worksheets[0]).Activate();
				return;
			}

			if (workbook.WorkbookSet._isUIManagerAttached)
			{
				workbook.WorkbookSet._uiManager.Invalidate(workbook.ActiveSheet, -1, -1, -1, -1, ActionCategory.Layout | ActionCategory.TabStrip, null);
			}
		}

		protected internal virtual void Insert(WorksheetType type)
		{
			IWorkbook workbook = this;
			// The insert position is the active index, or 0 when none is active. For worksheets,
			// one sheet is added per selected sheet at consecutive positions, then the sheet at
			// that position is activated.
			int index = Math.Max(_activeSheetIndex, 0);
			if (type == WorksheetType.Worksheet)
			{
				for (int cnt = workbook.SelectedSheets.Count, i = 0; i < cnt; i++)
					workbook.Worksheets.Add(null, index + i);
				workbook.Sheets[index].Activate();
				return;
			}
			workbook.Charts.Add(index, -1, 1);
		}

		protected internal virtual ICellRenderer CreateDefaultPrintRenderer()
		{
			return null;
		}

		#endregion

		#region Comments

		public void ConvertComments()
		{
			// Replaces each legacy Comment with a ThreadedComment at the same cell, with a new id,
			// the copied text and an author found or added by display name. The UI refreshes only
			// when the active sheet had a comment converted.
			var activeSheet = ActiveSheet;
			bool refresh = false;
			foreach (var ws in _worksheets)
			{
				if (ws.IsCommentStorageAvailable())
				{
					bool converted = false;
					var storage = ws.CommentStorage;
					foreach (var pair in storage.EnumerateNonEmptyItems(0, 0, int.MaxValue, int.MaxValue))
					{
						if (pair.Value is Comment comment)
						{
							converted = true;
							var threaded = new ThreadedComment();
							threaded._id = Guid.NewGuid();
							threaded.Text(comment.GetText(), 0, true);
							var displayName = comment._author._displayName;
							threaded._author = storage.Authors.GetOrSet(displayName, "None", displayName);
							var cell = pair.Key;
							storage[cell.Row, cell.Column] = threaded;
						}
					}
					if (converted && ws == activeSheet)
						refresh = true;
				}
			}
			if (refresh)
				activeSheet.NotifyUIManager(ActionCategory.General);
		}

		#endregion

		#region For ICellNoteLegacy

		private Comment _hoverComment;

		public Comment HoverComment
		{
			get => this._hoverComment;
			set
			{
				if (!ReferenceEquals(this._hoverComment, value))
				{
					// A visible comment cannot become the hover comment. IsHovering moves from the
					// old note to the new one, so at most one note is flagged through this field.
					if (value != null && value.Visible) return;
					if (this._hoverComment != null) this._hoverComment._cellNote.IsHovering = false;
					this._hoverComment = value;
					if (this._hoverComment != null) this._hoverComment._cellNote.IsHovering = true;
				}
			}
		}

		private ICommentThreaded _editingCommentThreaded;
		public ICommentThreaded EditingCommentThreaded
		{
			get => this._editingCommentThreaded;
			set => this._editingCommentThreaded = value;
		}
		#endregion

		#region Events

		private EventHandler<CellClickEventArgs> _sheetCellClicked;
		private EventHandler<SelectionChangeEventArgs> _sheetSelectionChange;
		private EventHandler<SheetActivateEventArgs> _sheetActivate;
		private EventHandler<BeforeDoubleClickEventArgs> _sheetBeforeDoubleClick;

		event EventHandler<CellClickEventArgs> IWorkbook.SheetCellClick
		{
			add { _sheetCellClicked += value; }
			remove { _sheetCellClicked -= value; }
		}

		event EventHandler<SelectionChangeEventArgs> IWorkbook.SheetSelectionChange
		{
			add { _sheetSelectionChange += value; }
			remove { _sheetSelectionChange -= value; }
		}

		event EventHandler<SheetActivateEventArgs> IWorkbook.SheetActivate
		{
			add { _sheetActivate += value; }
			remove { _sheetActivate -= value; }
		}

		event EventHandler<BeforeDoubleClickEventArgs> IWorkbook.SheetBeforeDoubleClick
		{
			add { _sheetBeforeDoubleClick += value; }
			remove { _sheetBeforeDoubleClick -= value; }
		}

		/// <summary>
		/// Each raiser builds its event arguments only when a handler is attached.
		/// </summary>
		internal void OnSheetCellClick(IWorksheet worksheet, int row, int column)
		{
			if (_sheetCellClicked != null)
			{
				var args = new CellClickEventArgs(worksheet, row, column);
				_sheetCellClicked?.Invoke(this, args);
			}
		}

		internal bool OnSheetBeforeDoubleClick(IWorksheet worksheet, int row, int column)
		{
			if (_sheetBeforeDoubleClick != null)
			{
				var e = new BeforeDoubleClickEventArgs(worksheet, row, column);
				_sheetBeforeDoubleClick.Invoke(this, e);
				// Handlers can set Cancel; without handlers nothing is cancelled.
				return e.Cancel;
			}
			return false;
		}

		public void OnSheetActivate(ISheet sheet)
		{
			if (_sheetActivate != null)
			{
				SheetActivateEventArgs e = new SheetActivateEventArgs(sheet);
				_sheetActivate(this, e);
			}
		}

		internal void FireSelectionChange(Worksheet worksheet)
        {
			if (_sheetSelectionChange != null)
			{
				// No event is raised without a selection. A single area becomes a Range; several
				// areas become a MultiRange.
				var reference = worksheet.View.GetSelections(false);
				if (reference != null && reference.Length > 0)
				{
					IRange range = reference.Length == 1 ? new API.Range(worksheet, reference[0]) : new API.MultiRange(worksheet, reference, 0, 0);
					var e = new SelectionChangeEventArgs(worksheet, range);
					_sheetSelectionChange(this, e);
				}
			}
        }

		#endregion

		#region External reference

		internal Expression GetExternalReferenceExpression(Worksheet worksheet)
		{
			var externalWorkbook = this.GetExternalWorkbook(worksheet._workbook);
			return new ExternalReferenceSourceExpression(externalWorkbook.GetExternalWorksheet(worksheet, true));
		}

		internal ExternalWorksheet GetExternalWorksheet(Worksheet worksheet)
		{
			ExternalWorkbook extWorkbook = this.GetExternalWorkbook(worksheet._workbook);
			return extWorkbook.GetExternalWorksheet(worksheet, true);
		}

		internal ExternalWorksheet GetExternalWorksheet(int workbookIndex, string worksheetName)
		{
			if (workbookIndex >= _externalLinkLength) return null;
			return _externalLinks[workbookIndex].Workbook.GetWorksheet(worksheetName);
		}

		/// <summary>
		/// Finds the link whose associated workbook is referredWorkbook, or appends a new link, so
		/// repeated calls reuse one entry.
		/// </summary>
		internal ExternalWorkbook GetExternalWorkbook(Workbook referredWorkbook)
		{
			int cnt = _externalLinkLength;
			if (cnt != 0)
			{
				var links = _externalLinks;
				for (int i = 0; i < cnt; i++)
				{
					if (links[i].Workbook._associatedWorkbook == referredWorkbook)
						return links[i].Workbook;
				}
			}
			int index = CreateExternalLink(referredWorkbook);
			return _externalLinks[index].Workbook;
		}

		/// <summary>
		/// Appends a slot, doubling the array (1, 2, 4, ...) when it is full, and returns the index
		/// that the new ExternalWorkbook also stores.
		/// </summary>
		internal int CreateExternalLink(Workbook associatedWorkbook = null)
		{
			int index = _externalLinkLength++;
			if (_externalLinks == null || index == _externalLinks.Length)
				Array.Resize(ref _externalLinks, Math.Max(1, index << 1));
			_externalLinks[index].Workbook = new ExternalWorkbook(this, index, associatedWorkbook);
			return index;
		}

		/// <summary>
		/// The path must name an existing file; otherwise it returns -1 and adds nothing.
		/// </summary>
		internal int CreateExternalLink(string path)
		{
			if (File.Exists(path))
			{
				int index = _externalLinkLength++;
				if (_externalLinks == null || index == _externalLinks.Length)
					Array.Resize(ref _externalLinks, Math.Max(1, index << 1));
				_externalLinks[index].Workbook = new ExternalWorkbook(this, index, null);
				_externalLinks[index].FullName = path;
				return index;
			}
			return -1;
		}

		internal void RemoveExternalWorkbook(ExternalWorkbook externalWorkbook)
		{
			// Closes the gap by shifting later links down one slot and decrementing their stored
			// indices, so slot and index stay equal. Example: removing index 1 of 4 moves 2 and 3
			// to 1 and 2. The freed tail slot is cleared, and when none remain the array is
			// dropped.
			int cnt = _externalLinkLength;
			if (cnt != 0)
			{
				var links = _externalLinks;
				for (int i = 0; i < cnt; i++)
				{
					if (links[i].Workbook == externalWorkbook)
					{
						cnt--;
						if (cnt == 0)
						{
							_externalLinks = null;
							_externalLinkLength = 0;
						}
						else
						{
							int moved = cnt - i;
							if (moved != 0)
							{
								Array.Copy(links, i + 1, links, i, moved);
								for (int j = 0; j < moved; j++)
									links[i + j].Workbook._workbookIndex--;
							}
							links[cnt] = default(ExternalLink);
							_externalLinkLength = cnt;
						}
						// Also removes the entry from the referred workbook's list of
						// ExternalWorkbooks that point at it.
						externalWorkbook._associatedWorkbook?._externalWorkbooks.Remove(externalWorkbook);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Compares ignoring case, first against the link's Name and then, when it differs, against
		/// its FullName.
		/// </summary>
		internal ExternalWorkbook GetExternalWorkbook(string workbookName)
		{
			int cnt = _externalLinkLength;
			if (cnt != 0)
			{
				var links = _externalLinks;
				for (int i = 0; i < cnt; i++)
				{
					if (CoreRT.EqualsOrdinalIgnoreCase(links[i].Workbook.Name, workbookName))
						return links[i].Workbook;
					var fullName = links[i].Workbook.FullName;
					if (fullName != links[i].Workbook.Name && CoreRT.EqualsOrdinalIgnoreCase(fullName, workbookName))
						return links[i].Workbook;
				}
			}
			return null;
		}

		/// <summary>
		/// With create, a workbook opened in the set under that name becomes the link's associated
		/// workbook; when the lookup finds no workbook, the name is stored on the new link instead.
		/// </summary>
		internal ExternalWorkbook GetExternalWorkbook(string workbookName, bool create)
		{
			var externalWorkbook = GetExternalWorkbook(workbookName);
			if (externalWorkbook == null && create)
			{
				var workbook = _workbookSet._workbooks[workbookName];
				int index = CreateExternalLink(workbook);
				externalWorkbook = _externalLinks[index].Workbook;
				if (externalWorkbook._associatedWorkbook == null)
					externalWorkbook.Name = workbookName;
			}
			return externalWorkbook;
		}

		/// <summary>
		/// Looks for a library-type link with the fixed file name, by Name or FullName. If it
		/// exists and already defines the fixed name, it is returned as is. Otherwise the link is
		/// created when missing, and the defined name is added before the link is returned.
		/// </summary>
		internal ExternalWorkbook GetEuroConvertLibraryWorkbook()
		{
			ExternalWorkbook library = null;
			int cnt = _externalLinkLength;
			if (cnt != 0)
			{
				var links = _externalLinks;
				for (int i = 0; i < cnt; i++)
				{
					if (links[i].RelationshipType == "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlLibrary")
					{
						if (CoreRT.EqualsOrdinalIgnoreCase(links[i].Workbook.Name, "EUROTOOL.XLAM"))
						{
							library = links[i].Workbook;
							break;
						}
						var fullName = links[i].Workbook.FullName;
						if (fullName != links[i].Workbook.Name && CoreRT.EqualsOrdinalIgnoreCase(fullName, "EUROTOOL.XLAM"))
						{
							library = links[i].Workbook;
							break;
						}
					}
				}
				if (library != null && library._names.TryGetDefinedName(null, "EUROCONVERT", out DefinedName _))
					return library;
			}

			if (library == null)
			{
				int index = CreateExternalLink((Workbook)null);
				_externalLinks[index].RelationshipType = "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlLibrary";
				library = _externalLinks[index].Workbook;
				library.Name = "EUROTOOL.XLAM";
			}

			var definedName = new ExternalDefinedName();
			definedName.Name = "EUROCONVERT";
			library._names.AddDefinedName((WorksheetBase)null, definedName);
			return library;
		}

		/// <summary>
		/// Unknown names are ignored; known links are broken by the calculation engine.
		/// </summary>
		public void BreakLink(string name)
		{
			var externalWorkbook = GetExternalWorkbook(name);
			if (externalWorkbook != null)
				_workbookSet._calcEngine.BreakLink(externalWorkbook);
		}

		public UpdateLinks UpdateLinks
		{
			get => _updateLinks;
			set => _updateLinks = value;
		}

		/// <summary>
		/// Matches by FullName only, unlike GetExternalWorkbook, which also accepts the short name.
		/// </summary>
		public bool UpdateLink(string name, Func<IWorkbook, string, IWorksheet> missingWorksheetResolver = null)
		{
			var externalWorkbook = FindExternalWorkbookByFullName(name);
			return externalWorkbook != null && UpdateLink(externalWorkbook, true, missingWorksheetResolver);
		}

		internal bool UpdateLink(ExternalWorkbook externalWorkbook, bool notifyCalcEngine, Func<IWorkbook, string, IWorksheet> missingWorksheetResolver = null)
		{
			// A link whose workbook is open needs no update and reports success.
			if (externalWorkbook._associatedWorkbook != null)
				return true;

			var fullName = externalWorkbook.FullName;
			// Opens the linked file into the set as a data-only, formula-free import, copies its
			// values into the link's sheets, then closes that temporary workbook and disposes its
			// associators. False when the file is missing or the open returns null.
			if (File.Exists(fullName))
			{
				var context = new ImportContext();
				context.Options = ImportOptions.DataOnly | ImportOptions.NoFormulas;
				context._pureWorkbook = true;
				context._updatingExternalWorkbookValues = true;
				var source = _workbookSet._workbooks.Open(fullName, context);
				if (source != null)
				{
					bool updated = source.UpdateValues(externalWorkbook, notifyCalcEngine, missingWorksheetResolver);
					source.Close(false, null, true);
					if (updated)
					{
						var ws = _workbookSet;
						if (ws._isUIManagerAttached)
							ws._uiManager.Invalidate(ActiveSheet, -1, -1, -1, -1, ActionCategory.General, null);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs on the opened source workbook. Each unlinked external sheet takes the same-named
		/// sheet, or the resolver's answer; sheets that stay unresolved are skipped. Returns true
		/// if any sheet was copied.
		/// </summary>
		internal bool UpdateValues(ExternalWorkbook externalWorkbook, bool notifyCalcEngine, Func<IWorkbook, string, IWorksheet> missingWorksheetResolver = null)
		{
			var worksheets = _worksheets;
			var externalWorksheets = externalWorkbook._externalWorksheets;
			int cnt = externalWorkbook.GetWorksheetCount();
			bool updated = false;
			for (int i = 0; i < cnt; i++)
			{
				var externalWorksheet = externalWorksheets[i];
				if (externalWorksheet.IsLinked())
					continue;

				var worksheet = worksheets[externalWorksheet.Name];
				if (worksheet == null)
				{
					if (missingWorksheetResolver == null)
						continue;
					worksheet = (Worksheet)missingWorksheetResolver(this, externalWorksheet.Name);
					if (worksheet == null)
						continue;
				}
				externalWorksheet.UpdateValuesFrom(worksheet, notifyCalcEngine);
				updated = true;
			}
			return updated;
		}

		public bool UpdateLink(string[] names = null, Func<IWorkbook, string, IWorksheet> missingWorksheetResolver = null)
		{
			// A null list updates every link without the resolver. &= keeps updating after a
			// failure, so the result is true only when every update succeeded.
			bool result = true;
			if (names == null)
			{
				int cnt = _externalLinkLength;
				if (cnt != 0)
				{
					var links = _externalLinks;
					for (int i = 0; i != cnt; i++)
						result &= UpdateLink(links[i].Workbook, true, null);
				}
			}
			else
			{
				foreach (var name in names)
					result &= UpdateLink(name, missingWorksheetResolver);
			}
			return result;
		}

		internal bool ChangeLink(string name, string newName)
		{
			// The target is found by FullName or created from an existing file path. Returns false
			// when the source is unknown or the new file does not exist.
			var source = FindExternalWorkbookByFullName(name);
			if (source != null)
			{
				var target = FindExternalWorkbookByFullName(newName);
				if (target == null)
				{
					int index = CreateExternalLink(newName);
					if (index < 0)
						return false;
					target = _externalLinks[index].Workbook;
					if (target == null)
						return false;
				}
				_workbookSet._calcEngine.ChangeLink(source, target);
				return true;
			}
			return false;
		}

		private ExternalWorkbook FindExternalWorkbookByFullName(string fullName)
		{
			int cnt = _externalLinkLength;
			if (cnt != 0)
			{
				var links = _externalLinks;
				for (int i = 0; i != cnt; i++)
				{
					if (string.Equals(links[i].Workbook.FullName, fullName, StringComparison.OrdinalIgnoreCase))
						return links[i].Workbook;
				}
			}
			return null;
		}

		public string[] LinkSources
		{
			get
			{
				// One full name per link in slot order, or a shared empty array when there are no
				// links.
				int cnt = _externalLinkLength;
				if (cnt != 0)
				{
					var links = _externalLinks;
					var result = new string[cnt];
					for (int i = 0; i != cnt; i++)
						result[i] = links[i].Workbook.FullName;
					return result;
				}
				return EmptyArray<string>.Instance;
			}
		}

		#endregion

		Expression ICalcWorkbook.GetActiveSheetExpression()
		{
			var activeSheet = ActiveSheet;
			return activeSheet != null ? new ReferenceSourceExpression(activeSheet) : null;
		}

		FormulaEngine ICalcWorkbook.FormulaEngine => this.FormulaEngine;
		ICalcWorksheet ICalcWorkbook.ActiveSheet => ActiveSheet;

		bool ICalcWorkbook.TryGetDefinedName(ICalcWorksheet s, string name, out IDefinedName definedName)
		{
			// Delegates to the names collection, which is given the sheet to search.
			if(_names.TryGetDefinedName((WorksheetBase)s, name, out DefinedName dn))
            {
				definedName = dn;
				return true;
            }
			definedName = null;
			return false;
		}

		ICalcWorkbook ICalcWorkbook.AssociatedWorkbook => this;
		EvaluationContext ICalcWorkbook.EvaluationContext => WorkbookSet._calcEngine._evaluationContext;

		public static bool IsValidName(string name, GrapeCity.Spreadsheet.IWorksheet worksheet, ReferenceStyle? style = null)
		{
			var ws = (Worksheet)worksheet;
			// An explicit style wins; otherwise the sheet's engine setting decides, and with no
			// sheet A1 is assumed. The name is valid when the engine returns 0.
			return GrapeCity.CalcEngine.FormulaEngine.IsValidName(name, ws, style != null ? style.Value == ReferenceStyle.A1 : (ws == null || ws._workbookSet._calcEngine.IsA1Reference), 0) == 0;
		}

		ICalcWorksheet ICalcWorkbook.GetReferenceSource(int i)
		{
			if (i >= 0 && _worksheets != null && i < _worksheets.Count)
			{
				return _worksheets[i];
			}
			return null;
		}

		IPivotCaches IWorkbook.PivotCaches => this._pivotCaches ?? (this._pivotCaches = new PivotCaches(this));

		public GrapeCity.Core.Theme Theme
		{
			get
			{
				return _styles._theme;
			}
			set
			{
				// A null value becomes the default theme. Assigning the current instance again
				// does nothing.
				if (value != _styles._theme)
				{
					if (value == null) value = GrapeCity.Core.Theme.Default;
					UpdateTheme(value);
				}
			}
		}

		bool IWorkbook.ApplyTheme(string path)
		{
			// An empty path restores the default theme. Reading an existing file delegates to the
			// stream overload, and any exception there yields false.
			if (string.IsNullOrEmpty(path))
			{
				UpdateTheme(null);
				return true;
			}
			else if (File.Exists(path))
			{
				try
				{
					using (var fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						return ((IWorkbook)this).ApplyTheme(fs);
					}
				}
				catch
				{
				}
			}
			return false;
		}

		bool IWorkbook.ApplyTheme(Stream stream)
		{
			// Follows the package's office-document relationship to the workbook part, then that
			// part's theme relationship, and applies the first theme found. False when there is
			// none.
			var pkg = (PackageArchive)Package.Open(stream, FileMode.Open, FileAccess.Read);
			foreach (var i in pkg.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument"))
			{
				var p = pkg.GetPart(PackUriHelper.ResolvePartUri(i.SourceUri, new Uri(i.TargetUri, UriKind.RelativeOrAbsolute)));
				foreach (var r in p.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme"))
				{
					var p2 = pkg.GetPart(PackUriHelper.ResolvePartUri(r.SourceUri, new Uri(r.TargetUri, UriKind.RelativeOrAbsolute)));
					var reader = new GrapeCity.Spreadsheet.IO.OpenXml.Readers.ThemeReader();
					return UpdateTheme(reader.Load(p2, new ImportContext(), null));
				}
			}
			return false;
		}

		bool IWorkbook.ApplyTheme(GrapeCity.Core.Theme theme)
		{
			return UpdateTheme(theme);
		}

		/// <summary>
		/// Recomputes style information, clears cached drawing layouts and notifies the engine
		/// before the UI is invalidated; the theme passed to the UI may still be null. Always true.
		/// </summary>
		private bool UpdateTheme(GrapeCity.Core.Theme theme)
		{
			var styles = _styles;
			styles._theme = theme != null ? theme : GrapeCity.Core.Theme.Default;
			styles.UpdateStyleInfomation(true);
			NotifyVisualChanged();
			var ws = WorkbookSet;

			if (ws._isUIManagerAttached)
			{
				ws.UIManager.Invalidate(this.ActiveSheet, -1, -1, -1, -1, ActionCategory.Theme | ActionCategory.Layout, theme);
			}
			return true;
		}

		/// <summary>
		/// Clears cached painting layouts only on sheets that already have drawing objects, then
		/// tells the calculation engine that visuals changed.
		/// </summary>
		internal void NotifyVisualChanged()
		{
			var worksheets = _worksheets;
			for (int i = 0, cnt = worksheets.Count; i < cnt; i++)
			{
				var ws = worksheets[i];
				if (ws.IsDrawingObjectAvailable())
				{
					ws.Drawing.ClearCachePaintingLayout(null, true, false, false);
				}
			}
			WorkbookSet.CalculationEngine.NotifyVisualChanged(this);
		}

		internal void RebuildLocalizedNames()
		{
			_styles.RebuildLocalizedNames(true);
		}

		#region FileVersion

		/// <summary>
		/// The clipboard marker is stored in LastEditedVersion, so IsClipboardWorkbook tests that
		/// same field.
		/// </summary>
		internal struct FileVersion
		{
			public const string ApplicationName = "xl";

			public string LastEditedVersion;
			public string LowestEditedVersion;
			public string BuildVersion;
			public Guid CodeName;

			public void SetClipboardWorkbook()
			{
				LastEditedVersion = "Clipboard";
			}

			public bool IsClipboardWorkbook()
			{
				return LastEditedVersion == "Clipboard";
			}
		}
		#endregion
	}
}
