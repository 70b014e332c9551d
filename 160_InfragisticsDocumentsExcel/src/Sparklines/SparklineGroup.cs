using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.Excel2007;

namespace Infragistics.Documents.Excel.Sparklines
{
    /// <summary>
    /// Represents a grouping of sparklines with shared properties.
    /// </summary>
    public class SparklineGroup : IChangeInfoContext, IWorkbookProvider, ISheetProvider, INotifyPropertyChanged, IRaisePropChangeEvent
    {
        #region Private Vars

        private WorksheetRegionAddress _dateRangeAddress = WorksheetRegionAddress.InvalidReference;
        private Worksheet _worksheet;
        private SparklineCollection _sparklines;
        private WorkbookColorInfo _colorSeries;
        private WorkbookColorInfo _colorNegativePoints;
        private WorkbookColorInfo _colorAxis;
        private WorkbookColorInfo _colorMarkers;
        private WorkbookColorInfo _colorFirstPoint;
        private WorkbookColorInfo _colorLastPoint;
        private WorkbookColorInfo _colorHighPoint;
        private WorkbookColorInfo _colorLowPoint;
        private Worksheet _dateRangeWS;
        private Formula _dateRangeFormula;
        private double _verticalAxisMax;
        private double _verticalAxisMin;
        private double _lineWeight;
        private SparklineType _type;
        private SparklineDisplayBlanksAs _displayBlanksAs;
        private SparklineAxisMinMax _verticalAxisMaxType;
        private SparklineAxisMinMax _verticalAxisMinType;
        private Guid? _guid;
        private BitValues _bits;

        [Flags()]
        private enum BitValues : short
        {
            DateAxis = 0x0001,
            Markers = 0x0002,
            HighPoint = 0x0004,
            LowPoint = 0x0008,
            FirstPoint = 0x0010,
            LastPoint = 0x0020,
            NegativePoints = 0x0040,
            DisplayXAxis = 0x0080,
            DisplayHidden = 0x0100,
            RightToLeft = 0x0200,
            /// <summary>
            /// Once this bit is set, property changes go through ChangeInfo and become undoable.
            /// </summary>
            Isinitialized = 0x0400,
            IsRemovedFromColection = 0x0800,
        }

        #endregion // Private Vars

        #region Private/internal

        internal SparklineGroup(Worksheet worksheet)
        {
            _worksheet = worksheet;
            // The series colour defaults to an opaque colour built from these RGB components.
            _colorSeries = new WorkbookColorInfo(Color.FromArgb(0xff, (int)55, (int)96, (int)146));
            _colorAxis = new WorkbookColorInfo(Color.FromArgb(0xff, 0, 0, 0), null, null, false, true);
            // All six marker colours start as the same instance. Their setters replace the
            // reference, so changing one colour does not affect the others.
            _colorFirstPoint = _colorHighPoint = _colorLastPoint = _colorLowPoint = _colorMarkers = _colorNegativePoints = new WorkbookColorInfo(Color.FromArgb(0xff, 208, 0, 0));
        }

        internal SparklineGroup(Worksheet worksheet, SparklineType type)
            : this(worksheet)
        {
            _type = type;
        }

        #endregion // Private/internal

        #region Private/internal methods

        #region BitValue Methods

        /// <summary>
        /// This is true only when every bit in val is set. All callers pass a single flag.
        /// </summary>
        private bool GetBit(BitValues val)
        {
            return (_bits & val) == val;
        }

        internal void RaisePropertyChangedNotification(string propname)
        {
            // The handler is raised only when at least one subscriber is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propname));
            }
        }

        /// <summary>
        /// Each flag-backed property, and the initialized and removed states, share one short.
        /// </summary>
        private void SetBit(BitValues bit, bool val)
        {
            if (val)
            {
                _bits |= bit;
            }
            else
            {
                // The complement is taken on short values because the enum is short-backed. Only
                // the given bit is cleared.
                _bits = (BitValues)((short)_bits & (short)~bit);
            }
        }

        /// <summary>
        /// This is the shared setter for every flag-backed property. Assigning the same value does
        /// nothing, so no undo entry or notification is produced.
        /// </summary>
        private void SetBooleanProperty(int propId, BitValues propBit, bool value)
        {
            bool previous = this.GetBit(propBit);

            if (previous == value)
                return;

            // Before initialization the bit is written directly, with no undo record and no
            // notification.
            if (!this.IsInitialized)
            {
                this.SetBit(propBit, value);
                return;
            }

            // The bit cannot be passed by reference, so a local copy of the old value goes to
            // UpdateField for recording. The real bit is written afterwards.
            ChangeInfo change = _ChangeInfos[propId];
            change.UpdateField(this, ref previous, value);

            this.SetBit(propBit, value);
        }

        #endregion // BitValue Methods

        /// <summary>
        /// This is the shared setter for the colour properties. Assigning the same instance returns
        /// early, before any validation runs.
        /// </summary>
        private void SetColorProperty(int propId, WorkbookColorInfo newColor, ref WorkbookColorInfo existingColor)
        {
            if (existingColor == newColor)
                return;

            // After the same-instance check, null is rejected.
            Infragistics.Documents.Core.Utilities.VerifyNotNull(newColor, "color");

            // Automatic colours are rejected because every sparkline colour must be explicit.
            if (newColor.IsAutomatic)
                throw new ArgumentException(Utilities.GetString("LE_AutoColorNotAllowed"));

            // Before initialization the reference is replaced directly, with no undo record.
            if (!this.IsInitialized)
            {
                existingColor = newColor;
                return;
            }

            ChangeInfo change = _ChangeInfos[propId];
            // After initialization, UpdateField assigns the new colour through the reference and
            // records the change.
            change.UpdateField<SparklineGroup, WorkbookColorInfo>(this, ref existingColor, newColor);
        }

        /// <summary>
        /// The second parameter is the group handed to the setter. The context already holds
        /// everything needed to restore the range.
        /// </summary>
        private static void UndoDateRange(RegionChangeContext context, SparklineGroup oldgroup)
        {
            // The saved text was produced in A1 mode, so it has to be parsed back in A1 mode. The
            // stored redo flag decides whether re-applying it records a new undo unit.
            context._group.SetDateRangeHelper(context._oldDateRange, Excel.CellReferenceMode.A1, context._supportsRedo);
        }

        #region ChangeInfo

        #region Constants

        /// <summary>
        /// These IDs index into _ChangeInfos, and each one is the previous ID plus one. A new
        /// property needs its own constant placed before NextID, which sizes the array.
        /// </summary>
        private const int ColorAxisID = 0;
        private const int ColorFirstID = ColorAxisID + 1;
        private const int ColorHighID = ColorFirstID + 1;
        private const int ColorLastID = ColorHighID + 1;
        private const int ColorLowID = ColorLastID + 1;
        private const int ColorMarkersID = ColorLowID + 1;
        private const int ColorNegativeID = ColorMarkersID + 1;
        private const int ColorSeriesID = ColorNegativeID + 1;
        private const int DateAxisID = ColorSeriesID + 1;
        private const int DateRangeID = DateAxisID + 1;
        private const int DisplayBlanksAsID = DateRangeID + 1;
        private const int DisplayHiddenID = DisplayBlanksAsID + 1;
        private const int DisplayXAxisID = DisplayHiddenID + 1;
        private const int FirstID = DisplayXAxisID + 1;
        private const int HighID = FirstID + 1;
        private const int LastID = HighID + 1;
        private const int LineWeightID = LastID + 1;
        private const int LowID = LineWeightID + 1;
        private const int MarkersID = LowID + 1;
        private const int NegativeID = MarkersID + 1;
        private const int RightToLeftID = NegativeID + 1;
        private const int TypeID = RightToLeftID + 1;
        private const int VerticalAxisMaxID = TypeID + 1;
        private const int VerticalAxisMaxTypeID = VerticalAxisMaxID + 1;
        private const int VerticalAxisMinID = VerticalAxisMaxTypeID + 1;
        private const int VerticalAxisMinTypeID = VerticalAxisMinID + 1;
        /// <summary>
        /// NextID must stay one past the last ID, or the array is too small for the entries that
        /// CreateChangeInfos populates.
        /// </summary>
        private const int NextID = VerticalAxisMinTypeID + 1;

        #endregion // Constants

        /// <summary>
        /// This context carries the group together with the date range text as it was before the
        /// change, and exposes the group's workbook, sheet and source for change tracking.
        /// </summary>
        private struct RegionChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
        {
            internal readonly SparklineGroup _group;
            internal readonly string _oldDateRange;
            /// <summary>
            /// This flag is passed on when undo re-applies the old range, and it decides whether
            /// that step records its own undo unit.
            /// </summary>
            internal readonly bool _supportsRedo;

            internal RegionChangeContext(SparklineGroup group, bool supportsRedo)
            {
                _group = group;
                _supportsRedo = supportsRedo;

                // The old formula is stored as A1 text so undo can parse it again through
                // SetDateRangeHelper. When no date range was set, the text stays null and undo
                // clears the range.
                _oldDateRange = group.DateRangeFormula != null
                    ? group.DateRangeFormula.ToString(Excel.CellReferenceMode.A1)
                    : null;
                // A leading '=' is removed so the saved text is a bare region address that the
                // parser accepts. For example, "=Sheet1!A1:A5" is saved as "Sheet1!A1:A5".
                if (_oldDateRange != null && _oldDateRange.Length > 0 && _oldDateRange[0] == '=')
                    _oldDateRange = _oldDateRange.Substring(1);
            }

            #region IWorkbookProvider Members

            public Workbook Workbook
            {
                get { return _group.Workbook; }
            }

            #endregion // IWorkbookProvider Members

            #region ISheetProvider Members

            public Sheet Sheet
            {
                get { return _group.Worksheet; }
            }

            #endregion // ISheetProvider Members

            #region IChangeInfoContext Members

            public object Source
            {
                get { return _group; }
            }

            #endregion // IChangeInfoContext Members
        }

        /// <summary>
        /// This creates an entry for a plain property. It is undoable by default and requires
        /// FormatCells permission.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(
            string name,
            ExcelChangeAction changeType,
            Func<SparklineGroup, TValue> getter,
            Action<SparklineGroup, TValue> setter,
            Action<SparklineGroup, TValue> setterCore = null,
            bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells
            )
        {
            return new ChangeInfo<SparklineGroup, TValue>(
                name,
                changeType,
                getter,
                setter,
                setterCore,
                isUndoable,
                permissionsRequired);
        }

        /// <summary>
        /// This creates an entry for the date range. It is transactional and undoable by default,
        /// and requires FormatCells permission.
        /// </summary>
        private static ChangeInfo CreateRegionChangeInfo<TValue>(
            string name,
            ExcelChangeAction changeType,
            Func<RegionChangeContext, TValue> getter,
            Action<RegionChangeContext, TValue> setter,
            Action<RegionChangeContext, TValue> setterCore = null,
            bool isUndoable = true,
            bool isTransactional = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells
            )
        {
            return new ChangeInfo<RegionChangeContext, TValue>(
                name,
                changeType,
                getter,
                setter,
                setterCore,
                isUndoable,
                permissionsRequired,
                isTransactional);
        }

        /// <summary>
        /// The table is built once per type and shared by all groups. Each entry takes the group as
        /// an argument, so it holds no per-instance state.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        /// <summary>
        /// Every ID from ColorAxisID to VerticalAxisMinTypeID must be populated here. The setters
        /// look entries up by ID and use them without a null check.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] changeInfos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, ColorAxisID, CreateChangeInfo(
                "ColorAxis", ExcelChangeAction.SparklineColor,
                d => d.ColorAxis,
                (d, v) => d.ColorAxis = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, ColorFirstID, CreateChangeInfo(
                "ColorFirstPoint", ExcelChangeAction.SparklineColor,
                d => d.ColorFirstPoint,
                (d, v) => d.ColorFirstPoint = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, ColorHighID, CreateChangeInfo(
                "ColorHighPoint", ExcelChangeAction.SparklineColor,
                d => d.ColorHighPoint,
                (d, v) => d.ColorHighPoint = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, ColorLastID, CreateChangeInfo(
                "ColorLastPoint", ExcelChangeAction.SparklineColor,
                d => d.ColorLastPoint,
                (d, v) => d.ColorLastPoint = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, ColorLowID, CreateChangeInfo(
                "ColorLowPoint", ExcelChangeAction.SparklineColor,
                d => d.ColorLowPoint,
                (d, v) => d.ColorLowPoint = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, ColorMarkersID, CreateChangeInfo(
                "ColorMarkers", ExcelChangeAction.SparklineColor,
                d => d.ColorMarkers,
                (d, v) => d.ColorMarkers = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, ColorNegativeID, CreateChangeInfo(
                "ColorNegativePoints", ExcelChangeAction.SparklineColor,
                d => d.ColorNegativePoints,
                (d, v) => d.ColorNegativePoints = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, ColorSeriesID, CreateChangeInfo(
                "ColorSeries", ExcelChangeAction.SparklineColor,
                d => d.ColorSeries,
                (d, v) => d.ColorSeries = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, DateAxisID, CreateChangeInfo(
                "DateAxis", ExcelChangeAction.SparklineGroup,
                d => d.DateAxis,
                (d, v) => d.DateAxis = v
            ));

            // Unlike the other entries, the date range is tracked through RegionChangeContext. Its
            // setter restores the range from the context's saved text.
            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, DateRangeID, CreateRegionChangeInfo(
                "DateRange", ExcelChangeAction.SparklineDateRange,
                d => d._group,
                (d, v) => UndoDateRange(d, v)
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, DisplayBlanksAsID, CreateChangeInfo(
                "DisplayBlanksAs", ExcelChangeAction.SparklineGroup,
                d => d.DisplayBlanksAs,
                (d, v) => d.DisplayBlanksAs = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, DisplayHiddenID, CreateChangeInfo(
                "DisplayHidden", ExcelChangeAction.SparklineGroup,
                d => d.DisplayHidden,
                (d, v) => d.DisplayHidden = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, DisplayXAxisID, CreateChangeInfo(
                "DisplayXAxis", ExcelChangeAction.SparklineGroup,
                d => d.DisplayXAxis,
                (d, v) => d.DisplayXAxis = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, FirstID, CreateChangeInfo(
                "FirstPoint", ExcelChangeAction.SparklineGroup,
                d => d.FirstPoint,
                (d, v) => d.FirstPoint = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, HighID, CreateChangeInfo(
                "HighPoint", ExcelChangeAction.SparklineGroup,
                d => d.HighPoint,
                (d, v) => d.HighPoint = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, LastID, CreateChangeInfo(
                "LastPoint", ExcelChangeAction.SparklineGroup,
                d => d.LastPoint,
                (d, v) => d.LastPoint = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, LineWeightID, CreateChangeInfo(
                "LineWeight", ExcelChangeAction.SparklineGroup,
                d => d.LineWeight,
                (d, v) => d.LineWeight = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, LowID, CreateChangeInfo(
                "LowPoint", ExcelChangeAction.SparklineGroup,
                d => d.LowPoint,
                (d, v) => d.LowPoint = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, MarkersID, CreateChangeInfo(
                "Markers", ExcelChangeAction.SparklineGroup,
                d => d.Markers,
                (d, v) => d.Markers = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, NegativeID, CreateChangeInfo(
                "NegativePoints", ExcelChangeAction.SparklineGroup,
                d => d.NegativePoints,
                (d, v) => d.NegativePoints = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, RightToLeftID, CreateChangeInfo(
                "RightToLeft", ExcelChangeAction.SparklineGroup,
                d => d.RightToLeft,
                (d, v) => d.RightToLeft = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, TypeID, CreateChangeInfo(
                "Type", ExcelChangeAction.SparklineType,
                d => d.Type,
                (d, v) => d.Type = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, VerticalAxisMaxID, CreateChangeInfo(
                "VerticalAxisMax", ExcelChangeAction.SparklineGroup,
                d => d.VerticalAxisMax,
                (d, v) => d.VerticalAxisMax = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, VerticalAxisMaxTypeID, CreateChangeInfo(
                "VerticalAxisMaxType", ExcelChangeAction.SparklineGroup,
                d => d.VerticalAxisMaxType,
                (d, v) => d.VerticalAxisMaxType = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, VerticalAxisMinID, CreateChangeInfo(
                "VerticalAxisMin", ExcelChangeAction.SparklineGroup,
                d => d.VerticalAxisMin,
                (d, v) => d.VerticalAxisMin = v
            ));

            ChangeInfo.PopulateArray<SparklineGroup>(changeInfos, VerticalAxisMinTypeID, CreateChangeInfo(
                "VerticalAxisMinType", ExcelChangeAction.SparklineGroup,
                d => d.VerticalAxisMinType,
                (d, v) => d.VerticalAxisMinType = v
            ));

            return changeInfos;
        }

        #endregion // ChangeInfo

        #endregion // Private methods

        #region Internal methods

        internal WorksheetRegionAddress DateRangeAddress
        {
            get { return _dateRangeAddress; }
        }

        internal Worksheet DateRangeWorksheet
        {
            get { return _dateRangeWS; }
        }

        /// <summary>
        /// A null region resets the worksheet, the address and the formula. A non-null region
        /// updates only the worksheet and the address, and leaves the current formula as it is.
        /// </summary>
        internal void InitializeDateRegion(WorksheetRegion region)
        {
            _dateRangeWS = region != null ? region.Worksheet : null;
            _dateRangeAddress = region != null ? region.Address : WorksheetRegionAddress.InvalidReference;

            if (region == null)
                _dateRangeFormula = null;
        }

        internal bool IsInitialized
        {
            get { return this.GetBit(BitValues.Isinitialized); }
        }

        /// <summary>
        /// Once this is called, later setter calls record undo information. Nothing in this class
        /// clears the bit again.
        /// </summary>
        internal void OnInitialized()
        {
            this.SetBit(BitValues.Isinitialized, true);
        }

        internal bool IsRemovedFromColection
        {
            get { return this.GetBit(BitValues.IsRemovedFromColection); }
        }

        internal void NotifyWorkbookOnSparklineChanged()
        {
        }

        /// <summary>
        /// The address is assigned first. When the formula is non-empty, the helper parses it
        /// without undo and replaces the address with the one the parse resolves.
        /// </summary>
        internal void ResetDateRange(string formula, WorksheetRegionAddress newAddress)
        {
            _dateRangeAddress = newAddress;

            // A null or empty formula clears only the formula. The address passed in is kept.
            if (string.IsNullOrEmpty(formula))
                _dateRangeFormula = null;
            else
                this.SetDateRangeHelper(formula, CellReferenceMode.A1, false);
        }
        /// <summary>
        /// Takes the settings, colours, date range and sparklines of a group read from a worksheet
        /// part. The group is not initialized yet, so nothing is recorded for undo.
        /// </summary>
        internal void InitializeFrom(CT_SparklineGroup source, Worksheet worksheet, WorkbookLoadManagerExcel2007 loadManager)
        {
            if (source.Type.HasValue) this.Type = (SparklineType)Enum.Parse(typeof(SparklineType), source.Type.Value.ToString(), true);
            if (source.DisplayEmptyCellsAs.HasValue) this.DisplayBlanksAs = (SparklineDisplayBlanksAs)Enum.Parse(typeof(SparklineDisplayBlanksAs), source.DisplayEmptyCellsAs.Value.ToString(), true);
            if (source.MinAxisType.HasValue) this.VerticalAxisMinType = (SparklineAxisMinMax)Enum.Parse(typeof(SparklineAxisMinMax), source.MinAxisType.Value.ToString(), true);
            if (source.MaxAxisType.HasValue) this.VerticalAxisMaxType = (SparklineAxisMinMax)Enum.Parse(typeof(SparklineAxisMinMax), source.MaxAxisType.Value.ToString(), true);
            if (source.ManualMin.HasValue) this.VerticalAxisMin = source.ManualMin.Value;
            if (source.ManualMax.HasValue) this.VerticalAxisMax = source.ManualMax.Value;
            if (source.LineWeight.HasValue) this.LineWeight = source.LineWeight.Value;
            this.DateAxis = source.DateAxis ?? false;
            this.Markers = source.Markers ?? false;
            this.HighPoint = source.High ?? false;
            this.LowPoint = source.Low ?? false;
            this.FirstPoint = source.First ?? false;
            this.LastPoint = source.Last ?? false;
            this.NegativePoints = source.Negative ?? false;
            this.DisplayXAxis = source.DisplayXAxis ?? false;
            this.DisplayHidden = source.DisplayHidden ?? false;
            this.RightToLeft = source.RightToLeft ?? false;

            WorkbookColorInfo color;
            if (TryResolveColor(source.ColorSeries, loadManager, out color)) this.ColorSeries = color;
            if (TryResolveColor(source.ColorNegative, loadManager, out color)) this.ColorNegativePoints = color;
            if (TryResolveColor(source.ColorAxis, loadManager, out color)) this.ColorAxis = color;
            if (TryResolveColor(source.ColorMarkers, loadManager, out color)) this.ColorMarkers = color;
            if (TryResolveColor(source.ColorFirst, loadManager, out color)) this.ColorFirstPoint = color;
            if (TryResolveColor(source.ColorLast, loadManager, out color)) this.ColorLastPoint = color;
            if (TryResolveColor(source.ColorHigh, loadManager, out color)) this.ColorHighPoint = color;
            if (TryResolveColor(source.ColorLow, loadManager, out color)) this.ColorLowPoint = color;

            // Each sparkline stands in the first cell of its sqref and shows the data its formula names.
            if (source.Sparklines != null)
            {
                foreach (CT_Sparkline sparkline in source.Sparklines)
                {
                    int row;
                    short column;
                    if (sparkline.Sqref == null || sparkline.Sqref.Text == null || sparkline.Sqref.Text.Count == 0
                        || !Utilities.TryParseCellAddress(sparkline.Sqref.Text[0], out row, out column))
                        continue;

                    this.Sparklines.Add(row, column, sparkline.F, CellReferenceMode.A1);
                }
            }

            if (!string.IsNullOrEmpty(source.F))
                this.SetDateRangeHelper(source.F, CellReferenceMode.A1, false);
        }

        // A colour the element gives; an automatic one leaves the group's colour as it is.
        private static bool TryResolveColor(ColorInfo colorInfo, WorkbookLoadManagerExcel2007 loadManager, out WorkbookColorInfo color)
        {
            color = colorInfo != null ? colorInfo.ResolveColorInfo(loadManager) : null;
            return color != null && !color.IsAutomatic;
        }
        #endregion // Internal methods

        #region Public Properties
        /// <summary>
        /// Gets or sets the color of the horizontal axis on the sparkline when axis display is enabled.
        /// </summary>
        /// <exception cref="ArgumentException">Attempting to set this property's value to a color that <see cref="WorkbookColorInfo.IsAutomatic">IsAutomatic</see> is true.</exception>
        /// <seealso cref="DisplayXAxis"/>
        public WorkbookColorInfo ColorAxis
        {
            get
            {
                return _colorAxis;
            }
            set
            {
                this.SetColorProperty(ColorAxisID, value, ref _colorAxis);
            }
        }

        /// <summary>
        /// Gets or sets the color of the first point's marker.
        /// </summary>
        /// <remarks>
        /// <p class="note">
        /// <b>NOTE:</b> To hide the first point marker, the <see cref="FirstPoint">FirstPoint</see> property should be set to false.
        /// </p>
        /// </remarks>
        /// <exception cref="ArgumentException">Attempting to set this property's value to a color that <see cref="WorkbookColorInfo.IsAutomatic">IsAutomatic</see> is true.</exception>
        /// <seealso cref="FirstPoint"/>
        public WorkbookColorInfo ColorFirstPoint
        {
            get
            {
                return _colorFirstPoint;
            }
            set
            {
                this.SetColorProperty(ColorFirstID, value, ref _colorFirstPoint);
            }
        }

        /// <summary>
        /// Gets or sets the color of the highest point's marker.
        /// </summary>
        /// <exception cref="ArgumentException">Attempting to set this property's value to a color that <see cref="WorkbookColorInfo.IsAutomatic">IsAutomatic</see> is true.</exception>
        /// <remarks>
        /// <p class="note">
        /// <b>NOTE:</b> To hide the high point marker, the <see cref="HighPoint">HighPoint</see> property should be set to false.
        /// </p>
        /// </remarks>
        /// <seealso cref="HighPoint"/>
        public WorkbookColorInfo ColorHighPoint
        {
            get
            {
                return _colorHighPoint;
            }
            set
            {
                this.SetColorProperty(ColorHighID, value, ref _colorHighPoint);
            }
        }

        /// <summary>
        /// Gets or sets the color of the last point's marker.
        /// </summary>
        /// <remarks>
        /// <p class="note">
        /// <b>NOTE:</b> To hide the last point marker, the <see cref="LastPoint">LastPoint</see> property should be set to false.
        /// </p>
        /// </remarks>
        /// <exception cref="ArgumentException">Attempting to set this property's value to a color that <see cref="WorkbookColorInfo.IsAutomatic">IsAutomatic</see> is true.</exception>
        /// <seealso cref="LastPoint"/>
        public WorkbookColorInfo ColorLastPoint
        {
            get
            {
                return _colorLastPoint;
            }
            set
            {
                this.SetColorProperty(ColorLastID, value, ref _colorLastPoint);
            }
        }

        /// <summary>
        /// Gets or sets the color of the minimum point's marker.
        /// </summary>
        /// <remarks>
        /// <p class="note">
        /// <b>NOTE:</b> To hide the minimum point marker, the <see cref="LowPoint">LowPoint</see> property should be set to false.
        /// </p>
        /// </remarks>
        /// <exception cref="ArgumentException">Attempting to set this property's value to a color that <see cref="WorkbookColorInfo.IsAutomatic">IsAutomatic</see> is true.</exception>
        /// <seealso cref="LowPoint"/>
        public WorkbookColorInfo ColorLowPoint
        {
            get
            {
                return _colorLowPoint;
            }
            set
            {
                this.SetColorProperty(ColorLowID, value, ref _colorLowPoint);
            }
        }

        /// <summary>
        /// Gets or sets the color of the sparkline markers when markers are enabled.
        /// </summary>
        /// <exception cref="ArgumentException">Attempting to set this property's value to a color that <see cref="WorkbookColorInfo.IsAutomatic">IsAutomatic</see> is true.</exception>
        /// <seealso cref="Markers"/>
        public WorkbookColorInfo ColorMarkers
        {
            get
            {
                return _colorMarkers;
            }
            set
            {
                this.SetColorProperty(ColorMarkersID, value, ref _colorMarkers);
            }
        }
    
        /// <summary>
        /// Gets or sets the color that will be used in drawing negative points.
        /// </summary>
        /// <exception cref="ArgumentException">Attempting to set this property's value to a color that <see cref="WorkbookColorInfo.IsAutomatic">IsAutomatic</see> is true.</exception>
        /// <seealso cref="NegativePoints"/>
        public WorkbookColorInfo ColorNegativePoints
        {
            get
            {
                return _colorNegativePoints;
            }
            set
            {
                this.SetColorProperty(ColorNegativeID, value, ref _colorNegativePoints);
            }
        }

        /// <summary>
        /// Gets or sets the color of sparklines in the associated group.
        /// </summary>
        /// <exception cref="ArgumentException">Attempting to set this property's value to a color that <see cref="WorkbookColorInfo.IsAutomatic">IsAutomatic</see> is true.</exception>
        public WorkbookColorInfo ColorSeries
        {
            get
            {
                return _colorSeries;
            }
            set
            {
                this.SetColorProperty(ColorSeriesID, value, ref _colorSeries);
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to plot data along a scaled axis.
        /// </summary>
        public bool DateAxis
        {
            get
            {
                return this.GetBit(BitValues.DateAxis);
            }
            set
            {
                this.SetBooleanProperty(DateAxisID, BitValues.DateAxis, value);
            }
        }

        /// <summary>
        /// Gets the date range for this sparkline group, or null if not set.
        /// </summary>
        /// <seealso cref="DateAxis"/>
        /// <seealso cref="SetDateRange"/>
        public WorksheetRegion DateRange
        {
            get
            {
                // DateRange is null unless there is a worksheet and a valid address. It does not
                // look at the formula.
                return _dateRangeWS != null && _dateRangeAddress.IsValid ? _dateRangeWS.GetCachedRegion(_dateRangeAddress) : null;
            }
        }

        /// <summary>
        /// Gets the formula that describes the region that describes the date range, or null if not set.
        /// </summary>
        public Formula DateRangeFormula
        {
            get
            {
                return _dateRangeFormula;
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies how to handle blank cells.
        /// </summary>
        public SparklineDisplayBlanksAs DisplayBlanksAs
        {
            get
            {
                return _displayBlanksAs;
            }
            set
            {
                // Assigning the current value does nothing. A new value is checked as a defined
                // enum member before it is stored.
                if (value != _displayBlanksAs)
                {
                    Utilities.VerifyEnumValue(value);

                    // After initialization, UpdateField stores the value and records the change.
                    if (this.IsInitialized)
                    {
                        ChangeInfo change = _ChangeInfos[DisplayBlanksAsID];
                        change.UpdateField(this, ref _displayBlanksAs, value);
                    }
                    else
                    {
                        _displayBlanksAs = value;

                        if (this.IsInitialized)
                            this.RaisePropertyChangedNotification("DisplayBlanksAs");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to show data in hidden rows or columns in the sparkline.
        /// </summary>
        public bool DisplayHidden
        {
            get
            {
                return this.GetBit(BitValues.DisplayHidden);
            }
            set
            {
                this.SetBooleanProperty(DisplayHiddenID, BitValues.DisplayHidden, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to display the horizontal axis on the sparklines.
        /// </summary>
        /// <seealso cref="ColorAxis"/>
        public bool DisplayXAxis
        {
            get
            {
                return this.GetBit(BitValues.DisplayXAxis);
            }
            set
            {
                this.SetBooleanProperty(DisplayXAxisID, BitValues.DisplayXAxis, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to mark the first point in each sparkline with a marker.
        /// </summary>
        /// <seealso cref="ColorFirstPoint"/>
        public bool FirstPoint
        {
            get
            {
                return this.GetBit(BitValues.FirstPoint);
            }
            set
            {
                this.SetBooleanProperty(FirstID, BitValues.FirstPoint, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that uniquely identifies this sparkline in the Workbook.
        /// </summary>
        /// <remarks>
        /// <p class="note">
        /// <b>NOTE:</b> Excel uses this to identify sparklines and sparkline groups when merging changes from two or more applications.
        /// </p>
        /// </remarks>
        public Guid? Guid
        {
            get
            {
                return _guid;
            }
            // Only library code can assign the identifier. A null value means none is set.
            internal set
            {
                _guid = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to mark the highest point in each sparkline with a marker.
        /// </summary>
        /// <seealso cref="ColorHighPoint"/>
        public bool HighPoint
        {
            get
            {
                return this.GetBit(BitValues.HighPoint);
            }
            set
            {
                this.SetBooleanProperty(HighID, BitValues.HighPoint, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to mark the last point in each sparkline with a marker.
        /// </summary>
        /// <seealso cref="ColorLastPoint"/>
        public bool LastPoint
        {
            get
            {
                return this.GetBit(BitValues.LastPoint);
            }
            set
            {
                this.SetBooleanProperty(LastID, BitValues.LastPoint, value);
            }
        }

        /// <summary>
        /// Gets or sets the weight of the sparkline line in points.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if attempting to set the value to a negative number or to a number greater than 1584.</exception>
        public double LineWeight
        {
            get
            {
                return _lineWeight;
            }
            set
            {
                // Assigning the current weight is a no-op and is not range-checked.
                if (value != _lineWeight)
                {
                    // The valid range is 0 to 1584 inclusive. For example, 0 is accepted and
                    // 1584.5 is rejected.
                    if (value < 0 || value > 1584)
                        throw new ArgumentOutOfRangeException("LineWeight", Utilities.GetString("LE_InvalidLineWeight"));

                    if (this.IsInitialized)
                    {
                        ChangeInfo change = _ChangeInfos[LineWeightID];
                        change.UpdateField(this, ref _lineWeight, value);
                    }
                    else
                    {
                        _lineWeight = value;

                        if (this.IsInitialized)
                            this.RaisePropertyChangedNotification("LineWeight");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to mark the lowest point in each sparkline with a marker.
        /// </summary>
        /// <seealso cref="ColorLowPoint"/>
        public bool LowPoint
        {
            get
            {
                return this.GetBit(BitValues.LowPoint);
            }
            set
            {
                this.SetBooleanProperty(LowID, BitValues.LowPoint, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to mark each point in the sparklines with a marker.
        /// </summary>
        /// <seealso cref="ColorMarkers"/>
        public bool Markers
        {
            get
            {
                return this.GetBit(BitValues.Markers);
            }
            set
            {
                this.SetBooleanProperty(MarkersID, BitValues.Markers, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to mark negative values in each sparkline with a marker.
        /// </summary>
        /// <seealso cref="ColorNegativePoints"/>
        public bool NegativePoints
        {
            get
            {
                return this.GetBit(BitValues.NegativePoints);
            }
            set
            {
                this.SetBooleanProperty(NegativeID, BitValues.NegativePoints, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the sparklines are plotted from right to left.
        /// </summary>
        public bool RightToLeft
        {
            get
            {
                return this.GetBit(BitValues.RightToLeft);
            }
            set
            {
                this.SetBooleanProperty(RightToLeftID, BitValues.RightToLeft, value);
            }
        }

        /// <summary>
        /// Gets the collection of sparklines in this sparkline group.
        /// </summary>
        public SparklineCollection Sparklines
        {
            get
            {
                // The collection is created lazily on first access and then reused.
                if (_sparklines == null)
                    _sparklines = new SparklineCollection(this);
                return _sparklines;
            }
        }

        /// <summary>
        /// Gets or sets the sparkline type.
        /// </summary>
        public SparklineType Type
        {
            get
            {
                return _type;
            }
            set
            {
                // Assigning the current type does nothing. A new type is checked as a defined enum
                // member before it is stored.
                if (value != _type)
                {
                    Utilities.VerifyEnumValue(value);

                    if (this.IsInitialized)
                    {
                        ChangeInfo change = _ChangeInfos[TypeID];
                        change.UpdateField(this, ref _type, value);
                    }
                    else
                    {
                        _type = value;

                        if (this.IsInitialized)
                            this.RaisePropertyChangedNotification("Type");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the maximum vertical value within each sparkline when the <see cref="VerticalAxisMaxType"/> property is set as <see cref="Infragistics.Documents.Excel.Sparklines.SparklineAxisMinMax">SparklineAxisMinMax</see>.<see cref="Infragistics.Documents.Excel.Sparklines.SparklineAxisMinMax.Custom">Custom</see>.
        /// </summary>
        /// <remarks>
        /// <p class="note">
        /// <b>Note:</b> Excel will not accept a value less than maximum value within a sparkline.
        /// </p>
        /// </remarks>
        public double VerticalAxisMax
        {
            get
            {
                return _verticalAxisMax;
            }
            set
            {
                // Values are not validated here. Any double, including one outside the data range,
                // is stored as given.
                if (value != _verticalAxisMax)
                {
                    if (this.IsInitialized)
                    {
                        ChangeInfo change = _ChangeInfos[VerticalAxisMaxID];
                        change.UpdateField(this, ref _verticalAxisMax, value);
                    }
                    else
                    {
                        _verticalAxisMax = value;

                        if (this.IsInitialized)
                            this.RaisePropertyChangedNotification("VerticalAxisMax");
                    }
                }
            }
        }

        /// <summary>
        ///  Gets or sets a value that indicates whether the maximum value of the vertical axis is the largest value within the associated sparklines or a custom value specified by the user.
        /// </summary>
        public SparklineAxisMinMax VerticalAxisMaxType
        {
            get
            {
                return _verticalAxisMaxType;
            }
            set
            {
                // Assigning the current value does nothing. A new value is checked as a defined
                // enum member before it is stored.
                if (value != _verticalAxisMaxType)
                {
                    Utilities.VerifyEnumValue(value);

                    if (this.IsInitialized)
                    {
                        ChangeInfo change = _ChangeInfos[VerticalAxisMaxTypeID];
                        change.UpdateField(this, ref _verticalAxisMaxType, value);
                    }
                    else
                    {
                        _verticalAxisMaxType = value;

                        if (this.IsInitialized)
                            this.RaisePropertyChangedNotification("VerticalAxisMaxType");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the minimum vertical value within each sparkline when the <see cref="VerticalAxisMinType"/> property is set as <see cref="Infragistics.Documents.Excel.Sparklines.SparklineAxisMinMax">SparklineAxisMinMax</see>.<see cref="Infragistics.Documents.Excel.Sparklines.SparklineAxisMinMax.Custom">Custom</see>.
        /// </summary>
        /// <remarks>
        /// <p class="note">
        /// <b>Note:</b> Excel will not accept a value greater than the minimum value within a sparkline.
        /// </p>
        /// </remarks>
        public double VerticalAxisMin
        {
            get
            {
                return _verticalAxisMin;
            }
            set
            {
                // Values are not validated here. Any double is stored as given.
                if (value != _verticalAxisMin)
                {
                    if (this.IsInitialized)
                    {
                        ChangeInfo change = _ChangeInfos[VerticalAxisMinID];
                        change.UpdateField(this, ref _verticalAxisMin, value);
                    }
                    else
                    {
                        _verticalAxisMin = value;

                        if (this.IsInitialized)
                            this.RaisePropertyChangedNotification("VerticalAxisMin"); 
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the minimum value of the vertical axis is the smallest value within the associated sparklines or a custom value specified by the user.
        /// </summary>
        public SparklineAxisMinMax VerticalAxisMinType
        {
            get
            {
                return _verticalAxisMinType;
            }
            set
            {
                // Assigning the current value does nothing. A new value is checked as a defined
                // enum member before it is stored.
                if (value != _verticalAxisMinType)
                {
                    Utilities.VerifyEnumValue(value);

                    if (this.IsInitialized)
                    {
                        ChangeInfo change = _ChangeInfos[VerticalAxisMinTypeID];
                        change.UpdateField(this, ref _verticalAxisMinType, value);
                    }
                    else
                    {
                        _verticalAxisMinType = value;

                        if (this.IsInitialized)
                            this.RaisePropertyChangedNotification("VerticalAxisMinType");
                    }
                }
            }
        }

        /// <summary>
        /// Gets the worksheet to which this object is associated with.
        /// </summary>
        public Worksheet Worksheet
        {
            get
            {
                return _worksheet;
            }
        }

        /// <summary>
        /// Gets the <see cref="Workbook"/> to which this instance is associated
        /// with, as dictated by the worksheet instance passed to this instance's
        /// constructor, or null if not associated with any Workbook.
        /// </summary>
        /// <seealso cref="Worksheet.Workbook"/>
        public Workbook Workbook
        {
            // This is null when the group has no worksheet.
            get { return _worksheet != null ? _worksheet.Workbook : null; }
        }

        #endregion // Public Properties
        #region Public Methods

        /// <summary>
        /// Sets a region that contains the date interval to be used for sparkline group's dates axis.
        /// </summary>
        /// <param name="dateRange">A string representation of the date range to be used for the sparkline dates axis.</param>
        /// <param name="cellReferenceMode">An optional parameter that specifies the formatting for how the worksheet region is formatted.</param>
        public void SetDateRange(string dateRange, CellReferenceMode? cellReferenceMode = null)
        {
            // When no reference mode is passed, the workbook's mode is used. In that case the
            // group must belong to a worksheet that has a workbook.
            CellReferenceMode referenceMode = cellReferenceMode != null ? cellReferenceMode.GetValueOrDefault() : this.Workbook.CellReferenceMode;
            // An undo unit is recorded only once the group is initialized. Settings applied while
            // loading are stored directly.
            this.SetDateRangeHelper(dateRange, referenceMode, this.IsInitialized);
        }
        private void SetDateRangeHelper(string dateRange, CellReferenceMode cellReferenceMode, bool createUndoUnit)
        {
            // Relative references in the date range are resolved against the first sparkline's
            // location. With no sparklines, the anchor is row 0 and column 0.
            int anchorRow = 0;
            short anchorCol = 0;

            // Reading Sparklines creates an empty collection on first access, so this count check
            // never sees null.
            if (this.Sparklines.Count > 0)
            {
                Sparkline sparkline = this.Sparklines[0];
                anchorRow = sparkline.Location.FirstRow;
                anchorCol = sparkline.Location.FirstColumnInternal;
            }

            Formula newFormula = null;
            WorksheetRegion newRegion = null;
            Worksheet newWorksheet = null;

            if (!string.IsNullOrEmpty(dateRange))
            {
                List<Tuple<Worksheet, WorksheetRegionAddress, string>> worksheetRegions = new List<Tuple<Worksheet, WorksheetRegionAddress, string>>();

                newFormula = Utilities.ParseRegionAddressAsFormula(dateRange, this.Worksheet, anchorRow, anchorCol, cellReferenceMode, "dateRange", "LE_InvalidRegion", worksheetRegions, null,
                    FormulaType.Formula);


                // Only a single region on a single worksheet is accepted. A formula that fails to
                // parse, or one that names several regions, is rejected with the same exception.
                if (newFormula == null || worksheetRegions.Count > 1)
                {
                    // only a single region on a single worksheet is accepted
                    //
                    throw new ArgumentException(Utilities.GetString("LE_InvalidRegion"), "dateRange");
                }

                // A formula that parses but yields no region leaves the current date range
                // untouched.
                if (worksheetRegions.Count == 0)
                    return; // no change

                newWorksheet = worksheetRegions[0].Item1;
                // The region is taken from the worksheet's cache for the parsed address. It stays
                // null when the parse gave no worksheet.
                newRegion = newWorksheet != null ? newWorksheet.GetCachedRegion(worksheetRegions[0].Item2) : null;
            }

            // nothing changed
            if (ReferenceEquals(newFormula, _dateRangeFormula))
                return;

            // Without an undo unit, the three date range fields are replaced together and only a
            // property notification is raised.
            if (!createUndoUnit)
            {
                // The worksheet, address and formula are kept in step. A null region leaves the
                // worksheet null and the address set to InvalidReference.
                _dateRangeWS = newRegion != null ? newRegion.Worksheet : null;
                _dateRangeAddress = newRegion != null ? newRegion.Address : WorksheetRegionAddress.InvalidReference;
                _dateRangeFormula = newFormula;

                this.RaisePropertyChangedNotification("DateRange");

                return;
            }

            ChangeInfo change = _ChangeInfos[DateRangeID];

            // The context must be built before the fields below are overwritten. Its constructor
            // reads DateRangeFormula to save the old range text for undo.
            RegionChangeContext context = new RegionChangeContext(this, true);

            // OnBeforeChange is called before the fields change and OnAfterChange after them. It
            // may return null, and then the after-change step is skipped.
            object oldData = change.OnBeforeChange(_worksheet.Workbook, _worksheet, change.Name);

            _dateRangeWS = newRegion != null ? newRegion.Worksheet : null;
            _dateRangeAddress = newRegion != null ? newRegion.Address : WorksheetRegionAddress.InvalidReference;
            _dateRangeFormula = newFormula;

            // The change is reported with the context, so undo receives the saved old text rather
            // than the group's current state.
            change.OnChangeProcessed<RegionChangeContext, SparklineGroup>(context, this);

            if (oldData != null)
                change.OnAfterChange(_worksheet.Workbook, oldData);
        }

        #endregion // Public methods

        #region IChangeInfoContext Members

        object IChangeInfoContext.Source
        {
            get { return this; }
        }

        #endregion // IChangeInfoContext Members

        #region ISheetProvider and IWorkbookProvider members

        Sheet ISheetProvider.Sheet
        {
            get { return this.Worksheet; }
        }

        #endregion // ISheetProvider and IWorkbookProvider members

        #region INotifyPropertyChanged members
        /// <summary>
        /// Occurs when a property value is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion // INotifyPropertyChanged members

        #region IRaisePropChangeEvent Members

        /// <summary>
        /// The change-tracking code raises property notifications through this method.
        /// </summary>
        void IRaisePropChangeEvent.RaisePropertyChanged(string property)
        {
            RaisePropertyChangedNotification(property);
        }

        #endregion // IRaisePropChangeEvent Members


    }
}
