/*
 * Defines the shared base for workbook sheets and a chart-only sheet built on it. Sheet holds the
 * name, tab state, tab color and a fixed id. User-visible property writes go through a static
 * table of ChangeInfo entries indexed by constant ids, and apply delegates such as SetNameImpl do
 * the validation and workbook updates. While a sheet is detached (workbook null), its derived
 * properties fall back to defaults. Chartsheet supplies the display, print, protection and shape
 * objects the base asks for. Outside of loading, it accepts only a first shape into its
 * collection, normally the chart its constructor adds.
 */
namespace Infragistics.Documents.Excel
{
    using System;
    using System.Text;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using Infragistics.Documents.Excel.Serialization;
    using Infragistics.Documents.Excel.Serialization.Biff8;
    using System.IO;
    using Infragistics.Documents.Excel.Serialization.OOXML;
    using Imaging;
    using Infragistics.Documents.Excel.FileFormat;
    using Infragistics.Documents.Excel.CalcEngine.CellValues;
    using Infragistics.Documents.Excel.Serialization.Excel2007;
    using Security;
    using Infragistics.Documents.Excel.Serialization.Noxl9;
    using System.Security;
    using Infragistics.Documents.Excel.CalcEngine;
    using Infragistics.Documents.Excel.MarkupElementSerializers;
    using Infragistics.Documents.Excel.Serialization.Excel2007.Chart;
    using Infragistics.Documents.Core;
    using Infragistics.Documents.Core.Packaging;

    #region Sheet Class

    [DebuggerDisplay("Sheet: {name}")]
    public abstract partial class Sheet : INotifyPropertyChanged, IRaisePropChangeEvent, IWorkbookProvider
    {
        #region Sheet ChangeInfos

        /// <summary>
        /// Indexes into _ChangeInfos: each property's entry sits at its id, and NextID, one past
        /// the last id, sizes the array. A new entry therefore needs a new id chained in before
        /// NextID.
        /// </summary>
        private const int NameID = 0;
        private const int IsProtectedID = NameID + 1;
        private const int IsTabSelectedID = IsProtectedID + 1;
        private const int TabColorInfoID = IsTabSelectedID + 1;

        private const int NextID = TabColorInfoID + 1;

        /// <summary>
        /// Built once by CreateChangeInfos and shared by every Sheet instance; the per-sheet state
        /// reaches it through _changeInfoContext.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        #endregion

        #region Member Variables

        private Workbook workbook;
        private string name;
       
        private bool isTabSelected;
        private bool hasLoadedSheetView;

        private WorkbookColorInfo tabColorInfo;

        // Added sheetId instead of just protecting index since index could change after the sheet is added (sheets can be reordered)
        private readonly ushort _sheetId;

        private string vbaObjectName;

        /// <summary>
        /// Passed to every ChangeInfo call so the shared static entries know which sheet they act
        /// on; it is created first in the constructor.
        /// </summary>
        internal readonly SheetChangeInfoContext _changeInfoContext;

        #endregion //Member Variables

        #region Constructor

        internal Sheet(string name, Workbook workbook, ushort sheetId)
        {
            this._changeInfoContext = new SheetChangeInfoContext(this);
            this.workbook = workbook;
            this.name = name;

            _sheetId = sheetId;
        }

        #endregion //Constructor

        #region Private/Internal Properties

        internal abstract DisplayOptionsBase DisplayOptionsInternal { get; }

        /// <summary>
        /// A detached sheet reports A1 rather than failing, since there is no workbook setting to
        /// read.
        /// </summary>
        internal CellReferenceMode CellReferenceMode
        {
            get
            {
                if (this.Workbook == null)
                    return CellReferenceMode.A1;

                return this.Workbook.CellReferenceMode;
            }
        }

        internal CultureInfo Culture
        {
            get
            {				
                if (this.workbook == null)
                    return Utilities.CurrentCulture;


                return this.workbook.CultureResolved;
            }
        }

        /// <summary>
        /// Defaults to Excel2007 when no workbook is attached.
        /// </summary>
        internal WorkbookFormat CurrentFormat
        {
            get
            {
                if (this.workbook != null)
                    return this.workbook.CurrentFormat;

                return WorkbookFormat.Excel2007;
            }
        }

        internal bool HasLoadedSheetView
        {
            get { return this.hasLoadedSheetView; }
            set { this.hasLoadedSheetView = value; }
        }


        /// <summary>
        /// False whenever the sheet is detached; OnVisibilityChanged uses it to leave the stored
        /// tab-selection flag alone while a file is being read.
        /// </summary>
        internal bool IsLoading
        {
            get { return (this.workbook == null) == false && this.workbook.IsLoading; }
        }


        internal bool IsTabSelected
        {
            get
            {
                return this.isTabSelected;
            }
            set
            {
                // Goes through the IsTabSelected ChangeInfo rather than assigning the field
                // directly, so this change is handled like the other sheet properties.
                _ChangeInfos[IsTabSelectedID].UpdateField(this._changeInfoContext, ref this.isTabSelected, value);
            }
        }

        internal ushort SheetId { get { return _sheetId; } }



        internal string VBAObjectName
        {
            get { return this.vbaObjectName; }
            set { this.vbaObjectName = value; }
        }

        internal abstract PrintOptionsBase PrintOptionsBase { get; }

        internal abstract WorksheetShapeCollection ShapesInternal { get; }

        internal abstract SheetProtection SheetProtection { get; }

        internal virtual int WorksheetIndex { get { return -1; } }
        #endregion

        #region Public Properties

        /// <summary>
        /// Both properties read the derived class's SheetProtection, so they throw if a derived
        /// class returns null there.
        /// </summary>
        public bool HasProtectionPassword => this.SheetProtection.PasswordInfo.HasPassword;

        public bool IsProtected => this.SheetProtection.PasswordInfo.IsProtected;

        public string Name
        {
            get { return this.name; }
            set
            {
                // Skips the ChangeInfo when the name is unchanged, so re-setting the same name
                // causes no validation, no recalculation and no rename notification.
                if (this.name != value)
                    _ChangeInfos[NameID].UpdateProperty(this._changeInfoContext, value);
            }
        }

        /// <summary>
        /// Registered as the Name entry's apply delegate in CreateChangeInfos. Both checks run
        /// before the field changes, so a rejected name, such as "Sales:Q1" or one the workbook's
        /// VerifySheetName refuses, throws and leaves the old name in place.
        /// </summary>
        private void SetNameImpl(string value)
        {
            VerifyNameIsValid(value, "value");

            if (this.workbook != null)
                this.workbook.VerifySheetName(this, value, "value");

            string oldName = this.name;
            this.name = value;

            // Runs only after the field holds the new name; OnSheetRenamed comes last and receives
            // the previous name.
            if (this.workbook != null)
                this.workbook.CalcEngine.DirtyVolatileFormulasDelayed(sizeChanged: true);

            if (this.workbook != null)
                this.workbook.OnSheetRenamed(this, oldName);
        }

        public bool Selected
        {
            get
            {
                if (this.workbook == null)
                    return false;

                // Selection is stored on the workbook's window options rather than on the sheet,
                // so this compares against WindowOptions.SelectedSheet.
                return this == this.workbook.WindowOptions.SelectedSheet;
            }
        }

        public int SheetIndex
        {
            get
            {
                if (this.workbook == null)
                    return -1;

                // Recomputed from the collection on every read because sheets can be reordered;
                // returns -1 when detached.
                return this.workbook.Sheets.IndexOf(this);
            }
        }

        public WorkbookColorInfo TabColorInfo
        {
            get
            {
                return this.tabColorInfo;
            }
            set
            {
                _ChangeInfos[TabColorInfoID].UpdateField(this._changeInfoContext, ref this.tabColorInfo, value);
            }
        }

        public abstract SheetType Type { get; }

        public Workbook Workbook => this.workbook;

        #endregion

        #region Static Methods

        /// <summary>
        /// Fills one entry per id. Each entry is given a name, an action, a getter, a setter, an
        /// optional apply delegate, two flags and the required permissions. Among the base entries,
        /// only Name has an apply delegate.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            var arr = new ChangeInfo[NextID];
            ChangeInfo.PopulateArray(arr, NameID, SheetChangeInfoContext.Create<Sheet, string>(
                "Name",
                ExcelChangeAction.SetSheetProperty,
                d => d.Name,
                (d, v) => d.Name = v,
                (d, v) => d.SetNameImpl(v),
                true, true, WorksheetPermissions.None));
            // The getter returns the sheet itself and the setter does nothing, so this entry
            // stores no value; OnIsProtectedChanged uses it only to report that protection
            // changed.
            ChangeInfo.PopulateArray(arr, IsProtectedID, SheetChangeInfoContext.Create<Sheet, Sheet>(
                "IsProtected",
                ExcelChangeAction.SetSheetProperty,
                d => d,
                (d, v) => { },
                null,
                false, true, WorksheetPermissions.None));
            ChangeInfo.PopulateArray(arr, IsTabSelectedID, SheetChangeInfoContext.Create<Sheet, bool>(
                "IsTabSelected",
                ExcelChangeAction.SetSheetProperty,
                d => d.IsTabSelected,
                (d, v) => d.IsTabSelected = v,
                null,
                false, false, WorksheetPermissions.None));
            ChangeInfo.PopulateArray(arr, TabColorInfoID, SheetChangeInfoContext.Create<Sheet, WorkbookColorInfo>(
                "TabColorInfo",
                ExcelChangeAction.SetSheetProperty,
                d => d.TabColorInfo,
                (d, v) => d.TabColorInfo = v,
                null,
                true, false, WorksheetPermissions.None));

            return arr;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Valid targets run from 0 through Count-1, so with three sheets an index of 3 or -1
        /// throws ArgumentOutOfRangeException. A detached sheet throws InvalidOperationException
        /// first, since there is no collection to move within.
        /// </summary>
        public void MoveToSheetIndex(int index)
        {
            if (this.Workbook == null)
                throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_CannotMoveDisconnectedWorksheet"));

            if (index < 0 || this.Workbook.Sheets.Count <= index)
                throw new ArgumentOutOfRangeException("index");

            // Uses the current position from SheetIndex as the source of the move.
            this.Workbook.Sheets.MoveSheet(this.SheetIndex, index);
        }

        public void Unprotect() => this.SheetProtection.PasswordInfo.Unprotect();

        public void Unprotect(string password) => this.SheetProtection.PasswordInfo.Unprotect(password: password);

        public void Unprotect(SecureString password) => this.SheetProtection.PasswordInfo.Unprotect(password: password);

        #endregion

        #region Internal Methods

        internal abstract DisplayOptionsBase CreateCustomViewDisplayOptions(CustomView owner);

        internal abstract PrintOptionsBase CreateCustomViewPrintOptions();

        internal virtual void OnCurrentFormatChanged(WorkbookFormat oldFormat)
        {
        }


        /// <summary>
        /// Reports the change through the IsProtected ChangeInfo first, then raises
        /// PropertyChanged.
        /// </summary>
        internal void OnIsProtectedChanged()
        {
            _ChangeInfos[IsProtectedID].OnChangeProcessed(this._changeInfoContext, this, this);
            this.RaisePropertyChanged("Protected");
        }


        /// <summary>
        /// Afterwards Workbook is null, and the sheet uses detached defaults: Selected false,
        /// SheetIndex -1, A1 references and the current culture.
        /// </summary>
        internal virtual void OnRemovedFromCollection()
        {
            this.workbook = null; 
        }

  


        internal void OnSelectedChanged()
        {
            this.RaisePropertyChanged("Selected");
        }


        /// <summary>
        /// A sheet that becomes hidden cannot keep its tab selected, so the flag is cleared. During
        /// loading, the flag is left as read.
        /// </summary>
        internal virtual void OnVisibilityChanged(
            WorksheetVisibility oldValue,
            WorksheetVisibility newValue)
        {
            if (newValue != WorksheetVisibility.Visible && this.IsTabSelected && !this.IsLoading)
                this.IsTabSelected = false;
        }


        /// <summary>
        /// Limit enforced by VerifyNameIsValid.
        /// </summary>
        internal const int MaxWorksheetNameLength = 31;

        /// <summary>
        /// Checks the name's form only, not whether it is unique. Null and "" both throw
        /// ArgumentNullException. Otherwise, any of : \ / ? * [ ] throws, as does a leading or
        /// trailing apostrophe such as "'Q1", or a length over 31 characters.
        /// </summary>
        internal static void VerifyNameIsValid(string name, string paramName)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(paramName, Utilities.GetString("LE_ArgumentNullException_WorksheetName"));

            if (name.IndexOfAny(new char[] { ':', '\\', '/', '?', '*', '[', ']' }) >= 0)
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidWorksheetName"), paramName);

            // We need to check the name's first and last characters to comply with Excel rules
            if (name.StartsWith("'") || name.EndsWith("'"))
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidWorksheetNameStartingQuote"), paramName);

            // We need to check the name character count to comply with Excel rule
            // The maximum character count of worksheet names is set to 31
            if (name.Length > Sheet.MaxWorksheetNameLength)
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_WorksheetNameTooLong"), paramName);
        }


        /// <summary>
        /// Hook for derived sheets; the base adds nothing to limitErrors.
        /// </summary>
        internal virtual void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat testFormat)
        {

        }



        #endregion

        #region Overrides

        public override string ToString()
        {
            return this.Name;
        }

        #endregion

        #region INotifyPropertyChanged and related Methods

        public event PropertyChangedEventHandler PropertyChanged;

        void IRaisePropChangeEvent.RaisePropertyChanged(string property) => this.RaisePropertyChanged(property);

        /// <summary>
        /// Raises only when a handler is attached, with this sheet as the sender; derived classes
        /// may override it.
        /// </summary>
        internal virtual void RaisePropertyChanged(string propname)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propname));
        }

        #endregion

        Workbook IWorkbookProvider.Workbook => this.Workbook;
    } 
    #endregion //Sheet


    #region Chartsheet Class

    /// <summary>
    /// Represents a <see cref="Sheet"/> that only displays a chart.
    /// </summary>    
    public class Chartsheet : Sheet, IWorksheetShapeOwner, ISheetProvider, ISheetBackground
    {
        #region ChangeInfo

        /// <summary>
        /// Chartsheet's own table, separate from Sheet's private one, so its ids start again at 0.
        /// </summary>
        private const int ImageBackgroundID = 0;
        private const int NextID = ImageBackgroundID + 1;
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        #endregion //ChangeInfo

        #region Member Variables

        /// <summary>
        /// Holds the sheet's shapes. The IWorksheetShapeOwner members below accept only a first
        /// shape outside of loading, and Chart casts index 0 to a chart, throwing if that shape is
        /// not a WorksheetChart.
        /// </summary>
        private readonly WorksheetShapeCollection _shapes;

        private ExcelImage imageBackground;
        private Infragistics.Documents.Excel.Charts.ChartsheetDisplayOptions _displayOptions;
        private Infragistics.Documents.Excel.Charts.ChartsheetPrintOptions printOptions;
        private readonly Infragistics.Documents.Excel.Charts.ChartsheetProtection _protection;

        private object _legacyDrawingHFInfo;

        #endregion //Member Variables

        #region Constructor


        /// <summary>
        /// Needs a non-null workbook, because IsLoading is read from it directly. Outside of
        /// loading, a new sheet gets a clustered column chart at once; during loading, no chart is
        /// added here.
        /// </summary>
        internal Chartsheet(string name, Workbook workbook, ushort sheetId)
            : base(name, workbook, sheetId)
        {
            _protection = new Infragistics.Documents.Excel.Charts.ChartsheetProtection(this);            
            _shapes = new WorksheetShapeCollection(owner: this);

            if (workbook.IsLoading == false)
            {
                _shapes.AddChart(Charts.ChartType.ColumnClustered, bounds: new Rectangle(0, 0, 13650, 9915));
            }
        }

        #endregion //Constructor

        #region Internal methods

        internal override DisplayOptionsBase CreateCustomViewDisplayOptions(CustomView owner)
        {
            return new Infragistics.Documents.Excel.Charts.CustomViewChartDisplayOptions(this, owner);
        }

        internal override PrintOptionsBase CreateCustomViewPrintOptions()
        {
            return new Infragistics.Documents.Excel.Charts.ChartsheetPrintOptions(this, true);
        }

        /// <summary>
        /// Forwards only if the display options have already been created, then defers to the base.
        /// </summary>
        internal override void OnCurrentFormatChanged(WorkbookFormat oldFormat)
        {
            if (_displayOptions != null)
                _displayOptions.OnCurrentFormatChanged();

            base.OnCurrentFormatChanged(oldFormat);
        }
        #endregion //Internal methods

        #region Static Methods

        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] arr = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(arr, ImageBackgroundID, SheetChangeInfoContext.Create<Chartsheet, System.Drawing.Bitmap>(
                "ImageBackground",
                ExcelChangeAction.SetSheetBackground,
                d => d.ImageBackground,
                (d, v) => d.ImageBackground = v,
                (d, v) => d.SetImageBackgroundImpl(v),
                true, true, WorksheetPermissions.None));

            return arr;
        }

        #endregion //Static Methods

        #region Public Properties


        /// <summary>
        /// Returns the first chart on the sheet, or null if the sheet holds no shapes.
        /// </summary>
        public WorksheetChart Chart=> this._shapes.Count == 0 ? null : (WorksheetChart)this._shapes[0];

        /// <summary>
        /// Created on first read and kept for later reads.
        /// </summary>
        public Infragistics.Documents.Excel.Charts.ChartsheetDisplayOptions DisplayOptions
        {
            get
            {
                if (_displayOptions == null)
                    _displayOptions = new Infragistics.Documents.Excel.Charts.ChartsheetDisplayOptions(this);

                return _displayOptions;
            }
        }


        /// <summary>
        /// Returns or sets the background image.
        /// </summary>
        [Browsable(false)]
        public System.Drawing.Bitmap ImageBackground
        {
            // Converts the stored internal image to a public Bitmap on every read.
            get { return Utilities.InternalBitmapToPublicBitmap(this.imageBackground); }
            set
            {
                // Calls the ChangeInfo only when the value differs, by reference, from the
                // converted current image.
                if (value != Utilities.InternalBitmapToPublicBitmap(this.imageBackground))
                    _ChangeInfos[ImageBackgroundID].UpdateProperty(this._changeInfoContext, value);
            }
        }

        /// <summary>
        /// Apply delegate for the ImageBackground ChangeInfo entry.
        /// </summary>
        private void SetImageBackgroundImpl(System.Drawing.Bitmap value)
        {
            this.imageBackground = Utilities.InternalBitmapFromPublicBitmap(value);
            // To ensure we know the image is not in a direct color format,
            // we'll want to ignore any value in this preferred property.
            //
            this.PreferredImageBackgroundFormat = null;
        }

        // CHARTLEGACY
        internal object LegacyDrawingHFInfo
        {
            get { return this._legacyDrawingHFInfo; }
            set { this._legacyDrawingHFInfo = value; }
        }


        /// <summary>
        /// Cleared whenever ImageBackground is set through the public property;
        /// ISheetBackground.SheetBackground leaves it unchanged.
        /// </summary>
        internal ImageFormat PreferredImageBackgroundFormat{  get; set; }


        /// <summary>
        /// Created on first read with false as the second argument, while
        /// CreateCustomViewPrintOptions passes true.
        /// </summary>
        public Infragistics.Documents.Excel.Charts.ChartsheetPrintOptions PrintOptions
        {
            get
            {
                if (printOptions == null)
                    printOptions = new Infragistics.Documents.Excel.Charts.ChartsheetPrintOptions(this, false);

                return printOptions;
            }
        }

        public Infragistics.Documents.Excel.Charts.ChartsheetProtection Protection
            { get { return _protection; } }

        #endregion //Public Properties

        #region Base class overrides


        internal override DisplayOptionsBase DisplayOptionsInternal => this.DisplayOptions;

        internal override PrintOptionsBase PrintOptionsBase => this.PrintOptions;

        internal override WorksheetShapeCollection ShapesInternal => this._shapes;

        internal override SheetProtection SheetProtection => this.Protection;


        public override SheetType Type => SheetType.Chartsheet;
        #endregion //Base class overrides

        #region Protect

        /// <summary>
        /// All three overloads forward to Protection.Protect, and null allow flags are passed on as
        /// null.
        /// </summary>
        public void Protect(string password,
            bool? allowEditObjects = null,
            bool? allowEditContents = null)
        {
            this.Protection.Protect(
                password: password,
                allowEditObjects: allowEditObjects,
                allowEditContents: allowEditContents);
        }

        public void Protect(SecureString password,
            bool? allowEditObjects = null,
            bool? allowEditContents = null)
        {
            this.Protection.Protect(
                password: password,
                allowEditObjects: allowEditObjects,
                allowEditContents: allowEditContents);
        }

        public void Protect(bool? allowEditObjects = null, bool? allowEditContents = null)
        {
            this.Protection.Protect(
                password: null,
                allowEditObjects: allowEditObjects,
                allowEditContents: allowEditContents);
        }

        #endregion //Protect

        #region IWorksheetShapeOwner implementation

        void IWorksheetShapeOwner.OnChildShapeBoundsChanged(WorksheetShape childShape, WorksheetCellAddress oldTopLeftCell, WorksheetCellAddress oldBottomRightCell, bool isNotifyOnly)
        {
            // Any bounds-change notification from a child shape throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Outside of loading, only the shape at index 0 is accepted, which is the chart the
        /// constructor adds; any other shape throws. While loading, only the debug assertion checks
        /// this.
        /// </summary>
        void IWorksheetShapeOwner.OnShapeAdded(WorksheetShape shape)
        {
            Debug.Assert(this.Workbook.IsLoading == false || this._shapes[0] == shape);

            if (!this.Workbook.IsLoading && this._shapes[0] != shape)
                throw new InvalidOperationException();
        }

        void IWorksheetShapeOwner.OnShapeRemoved(WorksheetShape shape)
        {
            // Removing a shape is always refused.
            throw new InvalidOperationException();
        }


        bool IWorksheetShapeOwner.AreChildrenTopMost => true;

        WorksheetShapeCollection IWorksheetShapeOwner.Shapes => this._shapes;

        #endregion //IWorksheetShapeOwner implementation

        #region ISheetProvider Members

        Sheet ISheetProvider.Sheet => this;
        #endregion

        #region ISheetBackground Members

        /// <summary>
        /// Reads and writes the raw image directly, bypassing the ChangeInfo and leaving
        /// PreferredImageBackgroundFormat unchanged.
        /// </summary>
        ExcelImage ISheetBackground.SheetBackground
        {
            get { return this.imageBackground; }
            set { this.imageBackground = value; }
        }

        #endregion
    }

    #endregion //Chartsheet Class

}
