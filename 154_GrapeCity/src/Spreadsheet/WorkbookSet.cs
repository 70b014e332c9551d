/*
 * Keeps a group of workbooks that share one calculation engine, culture, language package,
 * localizer, command manager, custom fill lists and an optional UI manager. Changes to the culture
 * or language package are pushed down to each workbook's formula engine. It links workbooks that
 * name each other as external workbooks and tracks the cell ranges changed during calculation.
 * Those ranges are merged and reported in one CellValueChanged event when the outermost tracking
 * level ends. It also holds the clipboard copy or cut state, and BeginUpdate and EndUpdate calls
 * must be paired because they detach and then restore the registered UI manager.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Container for the workbooks of one set. It also serves as the container of the
    /// NamedObjectCollection that holds them, exposed through the explicit IContainer.Items
    /// implementation below.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class WorkbookSet : NamedObjectCollection<Workbook, WorkbookSet>.IContainer, System.IDisposable, GrapeCity.Spreadsheet.IWorkbookSet
    {

        internal WorkbookSetShareData shareData;

        /// <summary>
        /// Supplies the names collection when the shared workbook is first built.
        /// </summary>
        internal Factory _factory;

        internal GrapeCity.Core.ColorSchemeSet _colorSchemeSet;

        internal GrapeCity.Core.FormatSchemeSet _formatSchemeSet;


        /// <summary>
        /// Workbooks of the set; the Culture and LanguagePackage setters, Link, Calculate and
        /// ReInitialize all walk this collection.
        /// </summary>
        internal WorkbookCollection _workbooks;

        /// <summary>
        /// Built lazily by SharedWorkbook and never added to _workbooks; ReInitialize sets it back
        /// to null so the next read builds a fresh one.
        /// </summary>
        private Workbook _sharedWorkbook;


        /// <summary>
        /// Replaced by ReInitialize and set to null by Dispose, which treats null as meaning it is
        /// already disposed.
        /// </summary>
        internal CalculationEngine _calcEngine;

        internal ColorManager _colorManager;

        // The action codes of a clear and of a fill (ActionData._actionDetails) under the names the grid's bridge (046) reads;
        // no ActionData name has a fill: the next free number of the worksheet group.
        internal const int ACTION_NAME_CLEAR = ActionData.WORKSHEET_ACTION_CLEAR;
        internal const int ACTION_NAME_FILL = ActionData.ACTION_GROUP_WORKSHEET | 29;

        /// <summary>
        /// Never null once the constructor has run: both the constructor and the setter fall back
        /// to the culture's package and then to English.
        /// </summary>
        private GrapeCity.Spreadsheet.Localization.LanguagePackage _languagePackage;

        /// <summary>
        /// Null means not yet resolved; the UserName getter fills and caches it.
        /// </summary>
        private string _userName;



        private WorksheetFunction _worksheetFunction;

        /// <summary>
        /// Entries below _builtInCustomListCount are the day and month name lists built from the
        /// culture and cannot be deleted; user lists follow them.
        /// </summary>
        private DynamicArray<string[]> _customLists;

        /// <summary>
        /// Set once by InitializeCustomLists; used as the lower bound for deletable list numbers.
        /// </summary>
        private int _builtInCustomListCount;


        private System.EventHandler<CellValueChangedEventArgs> _cellValueChanged;

        /// <summary>
        /// Nesting depth of value-change tracking; tracked ranges are reported only when it falls
        /// from 1 back to 0.
        /// </summary>
        internal int _trackingValueChangedCellsLevel;

        /// <summary>
        /// Kept in the order BinarySearch expects, so that a new range can be merged with its
        /// neighbours at the insertion point.
        /// </summary>
        private DynamicArray<WorksheetReference> _trackedCells;

        internal GrapeCity.Spreadsheet.Commands.CommandManager _commandManager;

        /// <summary>
        /// The active UI manager; BeginUpdate sets it to null while updates are pending, and
        /// _isUIManagerAttached mirrors whether it is non-null.
        /// </summary>
        internal GrapeCity.Spreadsheet.UI.UIManager _uiManager;

        /// <summary>
        /// The UI manager passed to RegisterUIManager; EndUpdate copies it back into _uiManager.
        /// </summary>
        internal GrapeCity.Spreadsheet.UI.UIManager _uiManagerOrigin;

        /// <summary>
        /// Nesting depth of BeginUpdate calls.
        /// </summary>
        private int _updateCount;

        internal bool _isUIManagerAttached;

        internal GrapeCity.Spreadsheet.Localization.Localizer _localizer;

        private System.Globalization.CultureInfo _culture;
        /// <summary>
        /// GenerateWorkbookId increments this before returning it, so the first id handed out is 1.
        /// </summary>
        private int _lastWorkbookId;

        /// <summary>
        /// Built on first read of BuiltInThemes, using the language package current at that moment.
        /// </summary>
        private GrapeCity.Core.Theme[] _builtInThemes;

        private GrapeCity.Core.ThemeColorScheme[] _builtInThemeColorSchemes;


        /// <summary>
        /// Static, so one value is shared by every WorkbookSet; the static constructor starts it at
        /// Compatibility.Default.
        /// </summary>
        private static GrapeCity.Spreadsheet.Compatibility _compatibility;

        internal bool _isRequiredRecalculate;

        private System.EventHandler<ConfirmationEventArgs> _updateLinks;

        /// <summary>
        /// The base class reports every feature as supported; derived sets can override this to
        /// narrow it.
        /// </summary>
        protected internal virtual bool IsSupported(GrapeCity.Spreadsheet.SupportedFeatures feature)
        {
            return true;
        }



        /// <summary>
        /// Process-wide setting: assigning it affects all workbook sets, not just this one.
        /// </summary>
        public static GrapeCity.Spreadsheet.Compatibility Compatibility
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                return _compatibility;
            }
            set
            {
                _compatibility = value;
            }
        }

        /// <summary>
        /// ShouldNotifiedAllCellValueChanges checks the ReportAllCellValueChanges bit of this
        /// value.
        /// </summary>
        public GrapeCity.Spreadsheet.Behaviors DefaultBehaviors
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                return this._defaultBehaviors;
            }
            set
            {
                this._defaultBehaviors = value;
            }
        }

        internal bool Experimental
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Runs once, before the first use of the type, and registers the RTD function with the
        /// calc engine's built-in function table.
        /// </summary>
        static WorkbookSet()
        {
            Compatibility = GrapeCity.Spreadsheet.Compatibility.Default;
            GrapeCity.CalcEngine.BuiltInDatas.AddFunction(new GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions.RTDFunction());
        }

        /// <summary>
        /// The field initializer runs before any constructor body, so DefaultBehaviors starts as
        /// Behaviors.Default.
        /// </summary>
        private GrapeCity.Spreadsheet.Behaviors _defaultBehaviors = GrapeCity.Spreadsheet.Behaviors.Default;

        /// <summary>
        /// Returns the argument unchanged when it is already a WorkbookBase1; otherwise it wraps
        /// it. The explicit cast throws InvalidCastException for any other IWorkbook that is not a
        /// Workbook.
        /// </summary>
        public static IWorkbook CreateBase1Object(
          IWorkbook workbook)
        {
            if (workbook is GrapeCity.Spreadsheet.API.Base1Index.WorkbookBase1)
                return workbook;
            return (IWorkbook)new GrapeCity.Spreadsheet.API.Base1Index.WorkbookBase1((Workbook)workbook);
        }

        /// <summary>
        /// Chooses format flags from two inputs: whether the workbook uses the 1904 date system,
        /// and whether the engine is ExcelDateTimeCompatible. A null workbook counts as non-1904.
        /// For example, a 1904 workbook with the engine flag on gives Date1904 | ExcelCompatible,
        /// while a null workbook with the flag off gives None.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal FormatOptions GetFormatOptions(Workbook workbook)
        {
            return workbook == null || !workbook._date1904 ? (!this._calcEngine._evaluationContext.ExcelDateTimeCompatible ? FormatOptions.None : FormatOptions.ExcelCompatible) : (!this._calcEngine._evaluationContext.ExcelDateTimeCompatible ? FormatOptions.Date1904 : FormatOptions.Date1904 | FormatOptions.ExcelCompatible);
        }

        /// <summary>
        /// Connects targetWorkbook to every other workbook in the set that holds external links
        /// pointing at it by full name. If only a not-yet-associated external record is found, that
        /// record is linked to the target and UpdateValues is called on the target with it. If both
        /// an associated and a not-yet-associated record exist, both are passed to
        /// RetargetExternalWorkbook. When a UI manager is attached, it then invalidates the active
        /// sheet of each workbook owning one of the target's external workbook entries.
        /// </summary>
        internal void Link(Workbook targetWorkbook, bool notifyCalcEngine)
        {
            // An empty set returns here, which also skips the UI invalidation below.
            if (this._workbooks.Count <= 0)
                return;
            foreach (Workbook workbook in this._workbooks)
            {
                if (workbook == targetWorkbook)
                    continue;
                // Workbooks without external links cannot refer to the target.
                int linkCount = workbook._externalLinkLength;
                if (linkCount == 0)
                    continue;
                ExternalWorkbook associatedWorkbook;
                ExternalWorkbook unassociatedWorkbook;
                this.FindExternalWorkbooks(workbook._externalLinks, linkCount, targetWorkbook, out associatedWorkbook, out unassociatedWorkbook);
                // When only an associated record is found, the link already exists and nothing is
                // done.
                if (associatedWorkbook == null && unassociatedWorkbook != null)
                {
                    unassociatedWorkbook.Link(targetWorkbook);
                    targetWorkbook.UpdateValues(unassociatedWorkbook, notifyCalcEngine, null);
                }
                else if (associatedWorkbook != null && unassociatedWorkbook != null)
                {
                    GrapeCity.Spreadsheet.CalculationEngine.RetargetExternalWorkbook(workbook, unassociatedWorkbook, associatedWorkbook);
                }
            }
            // Invalidation is done only when a UI manager is attached.
            if (!this._isUIManagerAttached)
                return;
            GrapeCity.Spreadsheet.UI.UIManager uiManager = this._uiManager;
            int externalCount = targetWorkbook._externalWorkbooks._size;
            if (externalCount == 0)
                return;
            ExternalWorkbook[] externalWorkbooks = targetWorkbook._externalWorkbooks._innerArray;
            for (int index = 0; index < externalCount; ++index)
            {
                IWorksheet activeSheet = externalWorkbooks[index]._ownerWorkbook.ActiveSheet;
                // Passing -1 for all four bounds, as used here, invalidates the sheet as a whole.
                uiManager.Invalidate(activeSheet, -1, -1, -1, -1, GrapeCity.Spreadsheet.UI.ActionCategory.General, null);
            }
        }

        /// <summary>
        /// Scans the first count links for external workbooks whose FullName equals the workbook's
        /// FullName, using the ordinal, case-sensitive string.Equals. Entries with a null or empty
        /// name are skipped. It reports one record already associated with the workbook and one
        /// that is not, and returns as soon as both are known. Until then, a later match of the
        /// same kind replaces an earlier one.
        /// </summary>
        private void FindExternalWorkbooks(ExternalLink[] externalLinks, int count, Workbook workbook, out ExternalWorkbook associatedWorkbook, out ExternalWorkbook unassociatedWorkbook)
        {
            string fullName = workbook.FullName;
            associatedWorkbook = unassociatedWorkbook = null;
            for (int index = 0; index != count; ++index)
            {
                ExternalWorkbook externalWorkbook = externalLinks[index].Workbook;
                string externalName = externalWorkbook.FullName;
                if (string.IsNullOrEmpty(externalName) || !fullName.Equals(externalName))
                    continue;
                if (externalWorkbook._associatedWorkbook == workbook)
                {
                    associatedWorkbook = externalWorkbook;
                    if (unassociatedWorkbook != null)
                        return;
                }
                else
                {
                    unassociatedWorkbook = externalWorkbook;
                    if (associatedWorkbook != null)
                        return;
                }
            }
        }

        /// <summary>
        /// Setting null falls back to the thread's current culture. The new culture goes to the
        /// evaluation context and to each workbook's formula engine; the language package and the
        /// built-in custom lists are not rebuilt by this setter.
        /// </summary>
        public System.Globalization.CultureInfo Culture
        {
            get
            {
                return this._culture;
            }
            [EditorBrowsable(EditorBrowsableState.Never)]
            set
            {
                this._culture = value ?? System.Globalization.CultureInfo.CurrentCulture;
                this._calcEngine._evaluationContext.Culture = this._culture;
                foreach (Workbook workbook in this._workbooks)
                    workbook._formulaEngine._culture = this._culture;
            }
        }

        /// <summary>
        /// Empty hook for derived sets.
        /// </summary>
        protected internal virtual void OnWorkbookRemoved(Workbook removedWorkbook, bool disposeAssociators)
        {
        }

        /// <summary>
        /// Assigning the same instance does nothing. Null resolves to the package for the current
        /// culture, or English if there is none. The result is pushed to the evaluation context,
        /// its data formatter and each workbook's formula engine, and each workbook rebuilds its
        /// localized names. Built-in theme arrays that were already created keep their old names.
        /// </summary>
        public GrapeCity.Spreadsheet.Localization.LanguagePackage LanguagePackage
        {
            get
            {
                return this._languagePackage;
            }
            set
            {
                if (this._languagePackage == value)
                    return;
                if (value == null)
                {
                    this._languagePackage = GrapeCity.Spreadsheet.Localization.LanguagePackage.FromCulture(this._culture);
                    if (this._languagePackage == null)
                        this._languagePackage = GrapeCity.Spreadsheet.Localization.LanguagePackage.English;
                }
                else
                    this._languagePackage = value;
                GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext evaluationContext = this._calcEngine._evaluationContext;
                evaluationContext._dataFormatter._languagePackage = this._languagePackage;
                evaluationContext.LanguagePackage = (ICalcEngineLanguagePackage)this._languagePackage;
                WorkbookCollection workbooks = this._workbooks;
                int count = workbooks.Count;
                for (int index = 0; index != count; ++index)
                {
                    Workbook workbook = workbooks[index];
                    workbook._formulaEngine._languagePackage = this._languagePackage;
                    workbook.RebuildLocalizedNames();
                }
                // The active sheets are repainted only when a UI manager is attached, using the
                // LanguagePackage action category.
                if (!this._isUIManagerAttached)
                    return;
                GrapeCity.Spreadsheet.UI.UIManager uiManager = this._uiManager;
                for (int index = 0; index != count; ++index)
                {
                    IWorksheet activeSheet = workbooks[index].ActiveSheet;
                    // A workbook with no active sheet is skipped.
                    if (activeSheet != null)
                        uiManager.Invalidate(activeSheet, -1, -1, -1, -1, GrapeCity.Spreadsheet.UI.ActionCategory.LanguagePackage, null);
                }
            }
        }

        public ColorManager ColorManager
        {
            get
            {
                return this._colorManager;
            }
        }

        public GrapeCity.Spreadsheet.Commands.CommandManager CommandManager
        {
            get
            {
                return this._commandManager;
            }
        }

        /// <summary>
        /// Built on first access with a back-reference to this set and a names collection from the
        /// factory. It is kept outside _workbooks, so it is not counted, calculated or linked with
        /// them.
        /// </summary>
        internal Workbook SharedWorkbook
        {
            get
            {
                Workbook workbook = this._sharedWorkbook;
                if (workbook == null)
                {
                    workbook = new Workbook() { _workbookSet = this };
                    workbook._names = this._factory.GetNames(workbook);
                    return this._sharedWorkbook = workbook;
                }
                return workbook;
            }
        }

        /// <summary>
        /// Assigning null installs a new default Localizer instead of storing null.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public GrapeCity.Spreadsheet.Localization.Localizer Localizer
        {
            get
            {
                return this._localizer;
            }
            set
            {
                if (value == null)
                {
                    this._localizer = new GrapeCity.Spreadsheet.Localization.Localizer();
                    return;
                }
                this._localizer = value;
            }
        }

        /// <summary>
        /// The culture must be set before InitializeCustomLists, which reads _culture.
        /// DefaultCompatibleCalcFeatures and CreateCommandManager are virtual and are called from
        /// this constructor, so a derived override runs before the derived constructor body. The
        /// code-pages encoding provider is registered with System.Text.Encoding on every
        /// construction.
        /// </summary>
        protected internal WorkbookSet(Factory factory, System.Globalization.CultureInfo culture)
        {
            this._factory = factory;
            WorkbookSet workbookSet = this;
            System.Globalization.CultureInfo culture1 = culture ?? System.Globalization.CultureInfo.CurrentCulture;
            GrapeCity.Spreadsheet.Localization.LanguagePackage languagePackage;
            workbookSet._culture = culture1;
            languagePackage = GrapeCity.Spreadsheet.Localization.LanguagePackage.FromCulture(culture1);
            this._languagePackage = languagePackage ?? GrapeCity.Spreadsheet.Localization.LanguagePackage.English;
            this._localizer = new GrapeCity.Spreadsheet.Localization.Localizer();
            this._workbooks = new WorkbookCollection(this);
            // If DefaultCompatibleCalcFeatures is true (the base value), the engine starts with
            // default(_CalcFeatures); otherwise it starts with _CalcFeatures.DefaultCalcFeatures.
            this._calcEngine = new CalculationEngine(this, this.DefaultCompatibleCalcFeatures ? default(_CalcFeatures) : _CalcFeatures.DefaultCalcFeatures);
            this._colorManager = new ColorManager();
            this._colorSchemeSet = new GrapeCity.Core.ColorSchemeSet();
            this._formatSchemeSet = new GrapeCity.Core.FormatSchemeSet();
            this._trackedCells = new DynamicArray<WorksheetReference>(0);
            this.InitializeCustomLists();
            this._commandManager = this.CreateCommandManager();
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Chooses the calc features passed to the engine in the constructor; derived sets override
        /// this to pick the other set.
        /// </summary>
        protected virtual bool DefaultCompatibleCalcFeatures
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Factory hook called from the constructor; derived sets can return their own
        /// CommandManager.
        /// </summary>
        protected virtual GrapeCity.Spreadsheet.Commands.CommandManager CreateCommandManager()
        {
            return new GrapeCity.Spreadsheet.Commands.CommandManager(this);
        }

        /// <summary>
        /// Adds four lists for the set's culture and, when the culture's LCID is not 1033 (en-US),
        /// four more for en-US. For example, a fr-FR set gets eight built-in lists: French
        /// abbreviated days, days, abbreviated months and months, then the English ones. An en-US
        /// set gets only four.
        /// </summary>
        private void InitializeCustomLists()
        {
            this._customLists = new DynamicArray<string[]>(8);
            System.Globalization.CultureInfo culture = this._culture;
            this.AddCultureCustomLists(culture);
            if (culture.LCID != 1033)
                this.AddCultureCustomLists(System.Globalization.CultureInfo.GetCultureInfo(1033));
            this._builtInCustomListCount = this._customLists._size;
        }

        /// <summary>
        /// Adds, in order, abbreviated day names, day names, abbreviated month names and month
        /// names. Empty items are removed, such as the 13th empty entry that .NET month arrays
        /// carry.
        /// </summary>
        private void AddCultureCustomLists(System.Globalization.CultureInfo culture)
        {
            System.Globalization.DateTimeFormatInfo dateTimeFormat = culture.DateTimeFormat;
            this._customLists.Add(ArrayHelper.RemoveNullOrEmptyItems(dateTimeFormat.AbbreviatedDayNames));
            this._customLists.Add(ArrayHelper.RemoveNullOrEmptyItems(dateTimeFormat.DayNames));
            this._customLists.Add(ArrayHelper.RemoveNullOrEmptyItems(dateTimeFormat.AbbreviatedMonthNames));
            this._customLists.Add(ArrayHelper.RemoveNullOrEmptyItems(dateTimeFormat.MonthNames));
        }

        public int CustomListCount
        {
            get
            {
                return this._customLists._size;
            }
        }

        /// <summary>
        /// Returns the index of the first stored list with the same length whose items match in
        /// order, ignoring case under the thread's current culture rather than _culture. Returns -1
        /// when no list matches. For example, {"mon","tue"} matches a stored {"Mon","Tue"}, but not
        /// a stored {"Tue","Mon"}.
        /// </summary>
        public int GetCustomListNum(string[] listArray)
        {
            int length = listArray.Length;
            string[][] _innerArray = this._customLists._innerArray;
            int num = 0;
            for (; num < this._customLists._size; ++num)
            {
                string[] strArray = _innerArray[num];
                if (length == strArray.Length)
                {
                    bool flag = true;
                    for (int index2 = 0; index2 < length; ++index2)
                    {
                        if (!string.Equals(strArray[index2], listArray[index2], System.StringComparison.CurrentCultureIgnoreCase))
                        {
                            flag = false;
                            break;
                        }
                    }
                    if (flag)
                        return num;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns null for an out-of-range number. Otherwise it returns the stored array itself,
        /// so changes a caller makes to it change the list.
        /// </summary>
        public string[] GetCustomListContents(int listNum)
        {
            return listNum < 0 || listNum >= this._customLists._size ? (string[])null : this._customLists._innerArray[listNum];
        }

        /// <summary>
        /// Built-in lists and out-of-range numbers are refused with false. A successful removal
        /// shifts every later list number down by one.
        /// </summary>
        public bool DeleteCustomList(int listNum)
        {
            if (listNum < this._builtInCustomListCount || listNum >= this._customLists._size)
                return false;
            this._customLists.RemoveAt(listNum);
            return true;
        }

        /// <summary>
        /// Returns false for null, for a list that is empty once null and empty items are removed,
        /// or for a duplicate found by GetCustomListNum. New lists are appended after all existing
        /// ones.
        /// </summary>
        public bool AddCustomList(string[] listArray)
        {
            if (listArray != null)
            {
                listArray = ArrayHelper.RemoveNullOrEmptyItems(listArray);
                if (listArray.Length != 0 && this.GetCustomListNum(listArray) < 0)
                {
                    this._customLists.Add(listArray);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts only API.Range instances; any other IRange returns false. The cell text is read
        /// from the range's accessible reference, and the result goes through the string-array
        /// overload, so an all-blank or duplicate list is rejected. For example, a 2-row by
        /// 3-column range with no byRow argument is read along its top row.
        /// </summary>
        public bool AddCustomList(GrapeCity.Spreadsheet.IRange listArray, bool? byRow = null)
        {
            if (listArray is GrapeCity.Spreadsheet.API.Range range)
            {
                Reference range1 = range.GetAccessibleRangeRef();
                Worksheet worksheet = range._worksheet;
                int num1 = range1.RowCount;
                int num2 = range1.ColumnCount;
                DynamicArray<string> dynamicArray;
                int num3;
                // Without byRow, a range wider than it is tall is read across its first row;
                // otherwise it is read down its first column. byRow true forces the row and
                // false forces the column. Only that one row or column is read, and blank cells
                // are skipped.
                if ((!byRow.HasValue && num1 < num2) || (byRow.HasValue && byRow.Value))
                {
                    int row = range1.Row;
                    dynamicArray = new DynamicArray<string>(num2);
                    int column = range1.Column;
                    num3 = range1.Column2;
                    for (; column <= num3; ++column)
                    {
                        string text = worksheet.GetText(row, column, false);
                        if (!string.IsNullOrEmpty(text))
                            dynamicArray.Add(text);
                    }
                }
                else
                {
                    int column = range1.Column;
                    num3 = range1.Row;
                    int row2 = range1.Row2;
                    dynamicArray = new DynamicArray<string>(num1);
                    for (; num3 <= row2; ++num3)
                    {
                        string text = worksheet.GetText(num3, column, false);
                        if (!string.IsNullOrEmpty(text))
                            dynamicArray.Add(text);
                    }
                }
                return this.AddCustomList(dynamicArray.ToArray());
            }
            return false;
        }

        /// <summary>
        /// Disposes the data storage of every worksheet and empties the workbook collection. It
        /// then swaps in a new calculation engine with the same features and on-demand mode, and
        /// drops the shared workbook so it is rebuilt on next use.
        /// </summary>
        internal virtual void ReInitialize()
        {
            int workbookCount = this._workbooks.Count;
            for (int index = 0; index < workbookCount; ++index)
            {
                WorksheetCollection worksheetCollection = this._workbooks[index]._worksheets;
                int size = worksheetCollection._itemList._size;
                Worksheet[] innerArray = worksheetCollection._itemList._innerArray;
                // Walks each workbook's worksheets from last to first.
                for (int index1 = size - 1; index1 != -1; --index1)
                    innerArray[index1]._dataStorage.Dispose();
            }
            this._workbooks.Clear();
            GrapeCity.Spreadsheet.CalculationOnDemandMode andDemandMode = this._calcEngine.CalculationOnDemandMode;
            CalculationEngine calculationEngine = new CalculationEngine(this, this._calcEngine._CalcFeatures);
            calculationEngine.CalculationOnDemandMode = andDemandMode;
            this._calcEngine = calculationEngine;
            this._sharedWorkbook = (Workbook)null;
        }

        /// <summary>
        /// On first read it tries UserPrincipal.Current.DisplayName through reflection, so there is
        /// no compile-time reference to System.DirectoryServices.AccountManagement. If the type is
        /// missing, Current is null, or any exception is thrown, it falls back to
        /// Environment.UserName. The result is cached. Setting null makes the next read resolve the
        /// name again.
        /// </summary>
        public string UserName
        {
            get
            {
                string str = this._userName;
                if (str == null)
                {
                    try
                    {
                        System.Type type = System.Type.GetType("System.DirectoryServices.AccountManagement.UserPrincipal, System.DirectoryServices.AccountManagement", false);
                        if (type != (System.Type)null)
                        {
                            object obj1 = type.GetProperty("Current")?.GetValue((object)null);
                            if (obj1 != null)
                                return this._userName = type.GetProperty("DisplayName").GetValue(obj1).ToString();
                        }
                    }
                    catch
                    {
                    }
                    return this._userName = System.Environment.UserName;
                }
                return str;
            }
            set
            {
                this._userName = value;
            }
        }

        public CalculationEngine CalculationEngine
        {
            get
            {
                return this._calcEngine;
            }
        }

        public GrapeCity.Spreadsheet.IWorkbooks Workbooks
        {
            get
            {
                return (GrapeCity.Spreadsheet.IWorkbooks)this._workbooks;
            }
        }

        /// <summary>
        /// Workbook whose ranges are currently marked for copy or cut; null when there is none.
        /// CutCopyMode derives from it.
        /// </summary>
        public Workbook CopyingWorkbook { get; private set; }

        /// <summary>
        /// The workbook of the first reference receives the cut flag and the whole reference array,
        /// and becomes CopyingWorkbook. An empty array makes references[0] throw
        /// IndexOutOfRangeException.
        /// </summary>
        public void StartClipboardUI(WorksheetReference[] references, bool cutting)
        {
            Workbook workbook = references[0].WorksheetInternal._workbook;
            workbook.IsClipboardCutting = cutting;
            workbook.CopyingRanges = references;
            this.CopyingWorkbook = workbook;
            this.NotifyClipboardStateChanged();
        }

        /// <summary>
        /// Does nothing when no workbook is copying, so no state-changed notification is raised in
        /// that case.
        /// </summary>
        public void StopClipboardUI()
        {
            Workbook workbook = this.CopyingWorkbook;
            if (workbook != null)
            {
                workbook.IsClipboardCutting = false;
                workbook.CopyingRanges = (WorksheetReference[])null;
                this.CopyingWorkbook = (Workbook)null;
                this.NotifyClipboardStateChanged();
            }
        }

        NamedObjectCollection<Workbook, WorkbookSet> NamedObjectCollection<Workbook, WorkbookSet>.IContainer.Items
        {
            get
            {
                return (NamedObjectCollection<Workbook, WorkbookSet>)this._workbooks;
            }
        }

        /// <summary>
        /// EnforceCalculation returns a flag that is handed back to RestoreCalculation once every
        /// workbook has been calculated with force set to true.
        /// </summary>
        void GrapeCity.Spreadsheet.IWorkbookSet.Calculate()
        {
            CalculationEngine calcEngine = this._calcEngine;
            bool num = calcEngine.EnforceCalculation();
            foreach (Workbook workbook in this._workbooks)
                workbook.Calculate(true);
            calcEngine.RestoreCalculation(num);
        }

        event System.EventHandler<GrapeCity.Spreadsheet.CellValueChangedEventArgs> GrapeCity.Spreadsheet.IWorkbookSet.CellValueChanged
        {
            add
            {
                this._cellValueChanged += value;
            }
            remove
            {
                this._cellValueChanged -= value;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsCellValueChangedEventAvailable()
        {
            return this._cellValueChanged != null;
        }

        /// <summary>
        /// Requires both a subscribed handler and the ReportAllCellValueChanges bit in
        /// DefaultBehaviors.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool ShouldNotifiedAllCellValueChanges()
        {
            return this._cellValueChanged != null && (this.DefaultBehaviors & GrapeCity.Spreadsheet.Behaviors.ReportAllCellValueChanges) != 0;
        }

        /// <summary>
        /// Calls nest; each must be matched by StopTrackingValueChangedCells.
        /// </summary>
        internal void StartTrackingValueChangedCells()
        {
            ++this._trackingValueChangedCellsLevel;
        }

        /// <summary>
        /// The post-decrement compares the old level, so only the call that brings the level from 1
        /// to 0 reports anything; inner calls just decrement. The array and count are captured
        /// before the list is cleared. If nothing was tracked, no event is raised.
        /// </summary>
        internal void StopTrackingValueChangedCells()
        {
            if (this._trackingValueChangedCellsLevel-- != 1)
                return;
            int size = this._trackedCells._size;
            if (size == 0)
                return;
            WorksheetReference[] innerArray = this._trackedCells._innerArray;
            this._trackedCells.Clear();
            this.OnCellValueChanged(innerArray, size);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsTrackingCellValueChanges()
        {
            return this._trackingValueChangedCellsLevel != 0;
        }

        /// <summary>
        /// Walks from the end so that RemoveAt does not shift entries not yet visited.
        /// </summary>
        internal void RemoveTrackedCells(Worksheet worksheet)
        {
            int index = this._trackedCells._size;
            if (index <= 0)
                return;
            WorksheetReference[] innerArray = this._trackedCells._innerArray;
            --index;
            while (index >= 0)
            {
                if ((Worksheet)innerArray[index].WorksheetInternal == worksheet)
                    this._trackedCells.RemoveAt(index);
                --index;
            }
        }

        /// <summary>
        /// A range equal to one already tracked is ignored. Otherwise the complement of the
        /// BinarySearch result gives the insertion point. If the entry before it is on the same
        /// sheet and TryMerge combines the two, that entry grows in place and later entries
        /// overlapping the merged range are dropped. The entry after the insertion point is tried
        /// the same way. Only when neither merges is the new range inserted, keeping the list in
        /// search order.
        /// </summary>
        internal void TrackCalculatedCell(
          Worksheet worksheet,
          int row,
          int column,
          int row2,
          int column2)
        {
            WorksheetReference item = new WorksheetReference(worksheet, row, column, row2, column2);
            int index = this._trackedCells.BinarySearch(ref item);
            if (index >= 0)
                return;
            int itemIndex = ~index;
            WorksheetReference[] innerArray = this._trackedCells._innerArray;
            if (itemIndex > 0)
            {
                WorksheetReference range2 = innerArray[itemIndex - 1];
                Reference merge;
                if ((Worksheet)range2.WorksheetInternal == (Worksheet)item.WorksheetInternal && item._range.TryMerge(ref range2._range, out merge))
                {
                    innerArray[itemIndex - 1]._range = merge;
                    // The scan for overlaps starts at itemIndex, the first entry after the grown
                    // predecessor.
                    this.RemoveOverlappingTrackedCells(ref merge, (Worksheet)range2.WorksheetInternal, itemIndex);
                    return;
                }
            }
            if (itemIndex < this._trackedCells._size)
            {
                WorksheetReference range2 = innerArray[itemIndex];
                if ((Worksheet)range2.WorksheetInternal == (Worksheet)item.WorksheetInternal)
                {
                    Reference merge;
                    if (item._range.TryMerge(ref range2._range, out merge))
                    {
                        innerArray[itemIndex]._range = merge;
                        // Here the grown entry sits at itemIndex, so overlapping entries are
                        // searched from itemIndex + 1.
                        this.RemoveOverlappingTrackedCells(ref merge, (Worksheet)range2.WorksheetInternal, itemIndex + 1);
                        return;
                    }
                }
            }
            this._trackedCells.Insert(itemIndex, item);
        }

        /// <summary>
        /// Removes the run of entries, starting at startIndex, that are on the same worksheet and
        /// overlap range. The run ends at the first entry that fails either test. If the entry at
        /// startIndex fails, or startIndex is past the end, nothing is removed.
        /// </summary>
        private void RemoveOverlappingTrackedCells(ref Reference range, Worksheet worksheet, int startIndex)
        {
            WorksheetReference[] innerArray = this._trackedCells._innerArray;
            int size = this._trackedCells._size;
            if (startIndex >= size || (Worksheet)worksheet != (Worksheet)innerArray[startIndex].WorksheetInternal || !range.Overlaps(ref innerArray[startIndex]._range))
                return;
            int itemIndex = startIndex + 1;
            for (; itemIndex < size && (Worksheet)worksheet == (Worksheet)innerArray[itemIndex].WorksheetInternal && range.Overlaps(ref innerArray[itemIndex]._range); ++itemIndex)
            {
            }
            this._trackedCells.RemoveRange(startIndex, itemIndex - startIndex);
        }

        /// <summary>
        /// Ignores expressions with no container and view nodes. Otherwise it tracks a one-column
        /// range from the start row to the end row in the container's column.
        /// </summary>
        internal void TrackCalculatedCell(ref ExpressionRange exprRange)
        {
            if (exprRange.Container == null || exprRange.CalcNodeType == CalcNodeType.View)
                return;
            Worksheet worksheet = exprRange.Container.GetWorksheet();
            if (worksheet == null)
                return;
            int column = exprRange.Container.GetColumnIndex();
            this.TrackCalculatedCell(worksheet, exprRange._startRow, column, exprRange._endRow, column);
        }

        /// <summary>
        /// Tracks a single cell as a one-by-one range.
        /// </summary>
        internal void TrackCalculatedCell(Worksheet worksheet, int row, int column)
        {
            this.TrackCalculatedCell(worksheet, row, column, row, column);
        }

        /// <summary>
        /// Raises CellValueChanged with the first count references of the array.
        /// </summary>
        internal void OnCellValueChanged(WorksheetReference[] references, int count)
        {
            CellValueChangedEventArgs e = new CellValueChangedEventArgs(references, count);
            this._cellValueChanged(this, e);
        }

        /// <summary>
        /// Starts a tracking level only when a CellValueChanged handler exists, so batching costs
        /// nothing without subscribers.
        /// </summary>
        public void InitializeBatching()
        {
            if (!this.IsCellValueChangedEventAvailable())
                return;
            this.StartTrackingValueChangedCells();
        }

        /// <summary>
        /// Does nothing when no tracking level is open, which keeps the level from going negative.
        /// </summary>
        public void TerminateBatching()
        {
            if (this._trackingValueChangedCellsLevel <= 0)
                return;
            this.StopTrackingValueChangedCells();
        }

        /// <summary>
        /// A second non-null manager throws ArgumentException; passing null clears the
        /// registration. The new manager is initialized immediately, but it becomes active only
        /// when no BeginUpdate is pending; otherwise EndUpdate activates it.
        /// </summary>
        public void RegisterUIManager(GrapeCity.Spreadsheet.UI.UIManager uiManager)
        {
            if (this._uiManagerOrigin != null && uiManager != null)
                throw new System.ArgumentException("Only single UIManager can be attached to WorkbookSet");
            this._uiManagerOrigin = uiManager;
            uiManager?.Init(this);
            if (this._updateCount != 0)
                return;
            this._isUIManagerAttached = (this._uiManager = uiManager) != null;
        }

        public GrapeCity.Spreadsheet.UI.UIManager UIManager
        {
            get
            {
                return this._uiManager;
            }
        }

        /// <summary>
        /// Nests; while the count is above zero the UI manager is detached, so UI invalidation and
        /// state notifications in this class are skipped.
        /// </summary>
        public void BeginUpdate()
        {
            ++this._updateCount;
            this._uiManager = (GrapeCity.Spreadsheet.UI.UIManager)null;
            this._isUIManagerAttached = false;
        }

        /// <summary>
        /// Extra calls with no update pending are ignored. Only the outermost call restores the
        /// registered manager and calls Awake on it.
        /// </summary>
        public void EndUpdate()
        {
            if (this._updateCount == 0)
                return;
            WorkbookSet workbookSet = this;
            int num1 = this._updateCount - 1;
            int num2;
            workbookSet._updateCount = num2 = num1;
            if (num2 != 0)
                return;
            this._isUIManagerAttached = (this._uiManager = this._uiManagerOrigin) != null;
            if (this._isUIManagerAttached)
                this._uiManager.Awake();
        }

        /// <summary>
        /// A second call returns early because the engine is already null.
        /// </summary>
        public void Dispose()
        {
            if (this._calcEngine == null)
                return;
            this._calcEngine.Dispose();
            this._calcEngine = null;
            System.GC.SuppressFinalize((object)this);
        }

        /// <summary>
        /// Each accessor retries the compare-exchange until no other thread has changed the handler
        /// list between the read and the write.
        /// </summary>
        public event System.EventHandler<GrapeCity.Spreadsheet.ConfirmationEventArgs> UpdateLinks
        {
            add
            {
                System.EventHandler<ConfirmationEventArgs> eventHandler1 = this._updateLinks;
                System.EventHandler<ConfirmationEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler1;
                    System.EventHandler<ConfirmationEventArgs> value1 = (System.EventHandler<ConfirmationEventArgs>)System.Delegate.Combine((System.Delegate)eventHandler2, (System.Delegate)value);
                    eventHandler1 = System.Threading.Interlocked.CompareExchange<System.EventHandler<ConfirmationEventArgs>>(ref this._updateLinks, value1, eventHandler2);
                }
                while (eventHandler1 != eventHandler2);
            }
            remove
            {
                System.EventHandler<ConfirmationEventArgs> eventHandler1 = this._updateLinks;
                System.EventHandler<ConfirmationEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler1;
                    System.EventHandler<ConfirmationEventArgs> value1 = (System.EventHandler<ConfirmationEventArgs>)System.Delegate.Remove((System.Delegate)eventHandler2, (System.Delegate)value);
                    eventHandler1 = System.Threading.Interlocked.CompareExchange<System.EventHandler<ConfirmationEventArgs>>(ref this._updateLinks, value1, eventHandler2);
                }
                while (eventHandler1 != eventHandler2);
            }
        }

        /// <summary>
        /// Raises UpdateLinks with a fresh argument object and returns its Accepted value. With no
        /// handler, or with Accepted left null, the answer is false. All handlers share the same
        /// arguments, so the last one to set Accepted decides.
        /// </summary>
        internal bool IsRequiredUpdateLinks()
        {
            if (this._updateLinks != null)
            {
                ConfirmationEventArgs e = new ConfirmationEventArgs();
                this._updateLinks((object)this, e);
                bool? accepted = e.Accepted;
                if (accepted.HasValue)
                    return accepted.GetValueOrDefault();
            }
            return false;
        }


        /// <summary>
        /// Virtual entry point; the base class goes straight to LoadInternal.
        /// </summary>
        internal virtual GrapeCity.Spreadsheet.IO.OpenXml.OpenResult Load(System.IO.Stream stream, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context = null, bool closing = true)
        {
            return this.LoadInternal(stream, context, closing);
        }

        /// <summary>
        /// A null context is replaced by a default ImportContext. After opening, volatile cells are
        /// triggered unless no workbook was produced, external workbook values are being refreshed,
        /// or the StopRecalculate option is set. The command manager is cleared in every case.
        /// </summary>
        internal GrapeCity.Spreadsheet.IO.OpenXml.OpenResult LoadInternal(System.IO.Stream stream, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context = null, bool closing = true)
        {
            if (context == null)
                context = new GrapeCity.Spreadsheet.IO.OpenXml.ImportContext((GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter)null, (System.Func<string>)null);
            GrapeCity.Spreadsheet.IO.OpenXml.OpenResult stream1 = new GrapeCity.Spreadsheet.IO.ExcelPackageReader(this, GrapeCity.Spreadsheet.IO.ExcelPackageFormat.SpreadsheetDocument).Open(stream, context, closing);
            Workbook workbook = stream1.Workbook;
            if (workbook != null && !context._updatingExternalWorkbookValues && (context._options & GrapeCity.Spreadsheet.IO.OpenXml.ImportOptions.StopRecalculate) == GrapeCity.Spreadsheet.IO.OpenXml.ImportOptions.Default)
                this.CalculationEngine.TriggerVolatileCells();
            this.CommandManager.Clear();
            return stream1;
        }

        /// <summary>
        /// Base sets do not support circular-cell detection; derived sets can override this.
        /// </summary>
        protected internal virtual bool IsDetectCircularCellsSupported()
        {
            return false;
        }

        protected internal virtual bool CombineCircularCellChangedEvents
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Delegates to the calculation engine to update its behaviors.
        /// </summary>
        public void UpdateBehaviors()
        {
            this._calcEngine.UpdateCalculationEngineBehaviors();
        }

        /// <summary>
        /// Ids count up from 1 and are never reused within the set.
        /// </summary>
        internal int GenerateWorkbookId()
        {
            WorkbookSet workbookSet = this;
            int num = this._lastWorkbookId + 1;
            workbookSet._lastWorkbookId = num;
            return num;
        }

        /// <summary>
        /// The getter reads Cut or Copy from the copying workbook's flag, and None when there is
        /// none. Setting the current value does nothing. None asks the copying workbook to clear
        /// its copy marks. Copy or Cut marks the active workbook's active sheet; since the base
        /// GetActiveWorkbook returns null, that marking happens only in derived sets. The
        /// state-changed notification is raised in either case.
        /// </summary>
        public GrapeCity.Spreadsheet.CutCopyMode CutCopyMode
        {
            get
            {
                Workbook copyingWorkbook = this.CopyingWorkbook;
                return copyingWorkbook != null ? (copyingWorkbook.IsClipboardCutting ? GrapeCity.Spreadsheet.CutCopyMode.Cut : GrapeCity.Spreadsheet.CutCopyMode.Copy) : GrapeCity.Spreadsheet.CutCopyMode.None;
            }
            set
            {
                if (value == this.CutCopyMode)
                    return;
                switch (value)
                {
                    case GrapeCity.Spreadsheet.CutCopyMode.None:
                        this.CopyingWorkbook?.ShowCopyingUI((Worksheet)null, GrapeCity.Spreadsheet.CutCopyMode.None);
                        break;
                    default:
                        Workbook activeWorkbook = this.GetActiveWorkbook();
                        Worksheet activeSheet;
                        if (activeWorkbook != null && (activeSheet = activeWorkbook.ActiveSheet) != null)
                        {
                            activeWorkbook.ShowCopyingUI(activeSheet, value);
                            break;
                        }
                        break;
                }
                this.NotifyClipboardStateChanged();
            }
        }

        /// <summary>
        /// Notifies only when a UI manager is attached and agrees to fire; the event marks only the
        /// clipboard as changed.
        /// </summary>
        private void NotifyClipboardStateChanged()
        {
            if (!this._isUIManagerAttached || !this._uiManager.ShouldFireStateChanged())
                return;
            GrapeCity.Spreadsheet.UI.SystemStateEventArgs e = new GrapeCity.Spreadsheet.UI.SystemStateEventArgs();
            e.Clipboard = true;
            this._uiManager.OnStateChanged(e);
        }

        /// <summary>
        /// The base set has no active workbook; derived sets supply one.
        /// </summary>
        protected internal virtual Workbook GetActiveWorkbook()
        {
            return (Workbook)null;
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public WorksheetFunction WorksheetFunction
        {
            get
            {
                WorksheetFunction worksheetFunction = this._worksheetFunction;
                return worksheetFunction != null ? worksheetFunction : (this._worksheetFunction = new WorksheetFunction(this));
            }
        }

        /// <summary>
        /// For English, the static array on Theme is used directly and shared with other sets. For
        /// any other package, each theme is cloned and renamed with the package's name for it, so
        /// the shared themes keep their names.
        /// </summary>
        private void InitializeBuiltInThemes()
        {
            GrapeCity.Spreadsheet.Localization.LanguagePackage languagePackage = this._languagePackage;
            GrapeCity.Core.Theme[] builtInThemes = GrapeCity.Core.Theme.p_b;
            if (languagePackage != GrapeCity.Spreadsheet.Localization.LanguagePackage.English)
            {
                this._builtInThemes = new GrapeCity.Core.Theme[builtInThemes.Length];
                for (int index = 0; index < this._builtInThemes.Length; ++index)
                {
                    GrapeCity.Core.Theme theme = builtInThemes[index].Clone();
                    theme.Name = languagePackage.GetThemeName(builtInThemes[index].Name);
                    this._builtInThemes[index] = theme;
                }
            }
            else
                this._builtInThemes = builtInThemes;
        }

        /// <summary>
        /// Same approach as InitializeBuiltInThemes, applied to the theme colour schemes and
        /// renamed through GetThemeColorSchemeName.
        /// </summary>
        private void InitializeBuiltInThemeColorSchemes()
        {
            GrapeCity.Spreadsheet.Localization.LanguagePackage languagePackage = this._languagePackage;
            GrapeCity.Core.ThemeColorScheme[] builtIn = GrapeCity.Core.ThemeColorScheme.p_a;
            if (languagePackage != GrapeCity.Spreadsheet.Localization.LanguagePackage.English)
            {
                this._builtInThemeColorSchemes = new GrapeCity.Core.ThemeColorScheme[builtIn.Length];
                for (int index = 0; index < this._builtInThemeColorSchemes.Length; ++index)
                {
                    GrapeCity.Core.ThemeColorScheme themeColorScheme = builtIn[index].Clone();
                    themeColorScheme.Name = languagePackage.GetThemeColorSchemeName(builtIn[index].Name);
                    this._builtInThemeColorSchemes[index] = themeColorScheme;
                }
            }
            else
                this._builtInThemeColorSchemes = builtIn;
        }

        /// <summary>
        /// Built once; a later language package change does not rebuild it.
        /// </summary>
        public GrapeCity.Core.Theme[] BuiltInThemes
        {
            get
            {
                if (this._builtInThemes == null)
                    this.InitializeBuiltInThemes();
                return this._builtInThemes;
            }
        }

        /// <summary>
        /// Built once on first read, like BuiltInThemes.
        /// </summary>
        public GrapeCity.Core.ThemeColorScheme[] BuiltInThemeColorSchemes
        {
            get
            {
                if (this._builtInThemeColorSchemes == null)
                    this.InitializeBuiltInThemeColorSchemes();
                return this._builtInThemeColorSchemes;
            }
        }

        /// <summary>
        /// Returns the static array on ThemeFontScheme unchanged; font scheme names are not
        /// localized here.
        /// </summary>
        public GrapeCity.Core.ThemeFontScheme[] BuiltInFontSchemes
        {
            get
            {
                return GrapeCity.Core.ThemeFontScheme.p_a;
            }
        }
    }
}
