using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.ConditionalFormatting;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Represents an area that contains text in an <see cref="Chart"/>.
    /// </summary>
    /// <remarks>
    /// <para class="body">
    /// Use the <see cref="ChartTextAreaBase"/> class to customize the look, functionality, and position of a chart text area.
    /// </para>
    /// </remarks>
    /// <seealso cref="ChartObject"/>
    public class ChartTextAreaBase : ChartObject, IFormattedStringOwner, ISheetProvider
    {
        #region Constants

        /// <summary>
        /// Each ID indexes _ChangeInfos; the IDs run consecutively from zero and NextID gives the
        /// array length, so a subclass can continue numbering from NextID.
        /// </summary>
        private const int BorderID = 0;
        private const int FillID = BorderID + 1;
        private const int FormulaID = FillID + 1;
        private const int HorizontalAlignmentID = FormulaID + 1;
        private const int HorizontalOverflowID = HorizontalAlignmentID + 1;
        private const int LeftID = HorizontalOverflowID + 1;
        private const int PositionID = LeftID + 1;
        private const int ReadingOrderID = PositionID + 1;
        private const int RotationID = ReadingOrderID + 1;
        private const int TextID = RotationID + 1;
        private const int TextDirectionID = TextID + 1;
        private const int TopID = TextDirectionID + 1;
        private const int VerticalAlignmentID = TopID + 1;
        private const int VerticalOverflowID = VerticalAlignmentID + 1;
        private const int WrapTextID = VerticalOverflowID + 1;
        internal const int NextID = WrapTextID + 1;

        internal const HorizontalTitleAlignment DefaultHorizontalAlignment = HorizontalTitleAlignment.Center;
        internal const TextHorizontalOverflow DefaultHorizontalOverflow = TextHorizontalOverflow.Clip;
        internal const double DefaultBounds = 0;
        internal const ElementPosition DefaultPosition = ElementPosition.Automatic;
        internal const ReadingOrder DefaultReadingOrder = ReadingOrder.Context;
        internal const double DefaultRotation = 0;
        internal const TextDirection DefaultTextDirection = TextDirection.Horizontal;
        internal const VerticalTitleAlignment DefaultVerticalAlignment = VerticalTitleAlignment.Center;
        internal const TextVerticalOverflow DefaultVerticalOverflow = TextVerticalOverflow.Ellipsis;
        internal const bool DefaultWrapText = true;


        #endregion Constants

        #region Member Variables

        private ChartBorder _border;
        private WorkbookFontProxy _defaultFont;
        private ChartFillBase _fill;
        private SingleTargetFormula _formula;
        private string _formulaValue;
        private HorizontalTitleAlignment _horizontalAlignment = HorizontalTitleAlignment.Center;
        private TextHorizontalOverflow _horizontalOverflow = TextHorizontalOverflow.Clip;
        private double _left = 0;
        private ElementPosition _position = ElementPosition.Automatic;
        private ReadingOrder _readingOrder = ReadingOrder.Context;
        private double _rotation = 0;
        private FormattedString _text;
        private TextDirection _textDirection = TextDirection.Horizontal;
        private double _top;
        private VerticalTitleAlignment _verticalAlignment = VerticalTitleAlignment.Center;
        private TextVerticalOverflow _verticalOverflow = TextVerticalOverflow.Ellipsis;
        private bool _wrapText = true;

        #endregion Member Variables

        #region Constructor

        /// <summary>
        /// The change table is built once per type and shared by all instances; GetChangeInfo
        /// indexes it by the IDs above.
        /// </summary>
        static ChartTextAreaBase()
        {
            _ChangeInfos = CreateChangeInfos();
        }

        internal ChartTextAreaBase(IChartObject owner) : base(owner) { }

        #endregion Constructor

        #region Base Class Overrides

        internal override ChangeInfo GetChangeInfo(int index)
        {
            return _ChangeInfos[index];
        }

        internal override void IterateFormulasImpl(Action<Sheet, Formula> callback)
        {
            if (_formula != null)
            {
                callback(Sheet, _formula);
            }
        }

        internal override bool IsReferencingAnythingInRegionImpl(Worksheet ws, WorksheetRegionAddress region)
        {
            if (_formula != null && _formula.IsReferencingAnythingInRegion(ws.Workbook, ws, region))
            {
                return true;
            }

            return false;
        }

        internal override void OnShiftRegionImpl(
            Action<IChartObject, object> callback,
            CellShiftOperation shiftOperation,
            ICellShiftOperationOverride operationOverride)
        {
            if (_formula != null)
            {
                Sheet sheet = Sheet;

                if (sheet != null)
                {
                    string oldValue = _formula.ToString(CellReferenceMode.A1, sheet.Workbook.CultureResolved);
                    // A1 text is captured before the shift mutates the formula in place; it is
                    // what the callback records so the shift can be undone.
                    bool modified = _formula.OnCellsShifted(sheet, shiftOperation, ReferenceShiftType.MaintainReference);

                    // The callback only fires when the shift actually changed a reference, so
                    // unaffected text areas add nothing to the undo record.
                    if (modified)
                    {
                        callback(this, oldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Receives the A1 formula text captured during a shift, restores it, and returns the
        /// current formula text so the undo can itself be reversed. Any non-string context is
        /// ignored and yields null.
        /// </summary>
        internal override object UndoShiftImpl(object context)
        {
            string s = context as string;

            if (s != null)
            {
                Workbook wb = Workbook;
                // With no workbook the invariant culture is used, so the returned text still
                // parses back in A1 mode.
                System.Globalization.CultureInfo culture =
                    wb != null ? wb.CultureResolved : System.Globalization.CultureInfo.InvariantCulture;

                string oldFormula = _formula != null ?
                    _formula.ToString(CellReferenceMode.A1, culture) :
                    null;

                // Reparsing goes through SetFormula and therefore FormulaInternal, so the restore
                // is itself recorded as a property change.
                SetFormula(s, CellReferenceMode.A1);

                return oldFormula;
            }

            return null;
        }

        /// <summary>
        /// A formula whose sheet is being removed is dropped outright, without a change record, so
        /// the text area no longer points at a deleted worksheet.
        /// </summary>
        internal override void VerifyFormulasImpl(Worksheet removedWorksheet)
        {
            if (_formula != null && _formula.Sheet == removedWorksheet)
            {
                _formula = null;
            }
        }

        #endregion Base Class Overrides

        #region Public Properties

        #region Border...

        /// <summary>
        /// Returns or sets the border object representing the border of this <see cref="ChartTextAreaBase"/>.
        /// </summary>
        /// <value>The border object representing the border of this <see cref="ChartTextAreaBase"/>.</value>
        public ChartBorder Border
        {
            get { return _border; }
            // Order matters: the new border is checked against this area's owner and attached
            // before the old one is detached, and the assignment happens last through SetProperty
            // so it is recorded for undo.
            set
            {
                if (value != _border)
                {
                    if (value != null)
                    {
                        VerifyOwner(value.Owner, Owner);
                        value.Initialize(this);
                    }

                    if (_border != null)
                        _border.Initialize(null);

                    SetProperty(this, BorderID, ref _border, value, null);
                }
            }
        }

        #endregion Border

        #region DefaultFont...

        /// <summary>
        /// Gets the default font for text in this <see cref="ChartTextAreaBase"/>.
        /// </summary>
        public IWorkbookFont DefaultFont
        {
            get
            {
                // The font is created lazily on first access; with no workbook reachable it stays
                // null and this getter returns null.
                CreateFont(Workbook);

                return _defaultFont;
            }
        }

        /// <summary>
        /// Returns the cached proxy once one exists. The area's own workbook takes precedence over
        /// the one passed in, which is only used while this area is not yet attached to a workbook.
        /// </summary>
        internal override WorkbookFontProxy CreateFont(Workbook wb)
        {
            if (_defaultFont != null)
                return _defaultFont;

            Workbook containingWorkbook = Workbook != null ? Workbook : wb;

            if (containingWorkbook == null)
                return null;

            _defaultFont = GetWorkbookFont(containingWorkbook, true);

            return _defaultFont;
        }

        internal WorkbookColorInfo DefaultFontColorResolved
        {
            get
            {
                // Falls back to the theme's Dark1 color when the default font sets no color of its
                // own.
                return Utilities.ResolveFontColor(DefaultFont, WorkbookThemeColorType.Dark1);
            }
        }
        #endregion //DefaultFont

        #region Fill...

        /// <summary>
        /// Returns or sets the fill object representing the fill of this <see cref="ChartTextAreaBase"/>.
        /// </summary>
        /// <value>The fill object representing the fill of this <see cref="ChartTextAreaBase"/>.</value>
        public ChartFillBase Fill
        {
            get { return _fill; }
            // Follows the same attach, detach and record order as Border.
            set
            {
                if (value != _fill)
                {
                    if (value != null)
                    {
                        VerifyOwner(value.Owner, Owner);
                        value.Initialize(this);
                    }

                    if (_fill != null)
                        _fill.Initialize(null);

                    SetProperty(this, FillID, ref _fill, value, null);
                }
            }
        }

        /// <summary>
        /// Returns the resolved fill for this text area.
        /// </summary>
        internal virtual ChartFillBase FillResolved
        {
            get
            {
                ChartFillBase fill = this.Fill;

                // A missing fill resolves to a new empty fill object on every call, and Fill
                // itself stays null.
                if (fill == null) { fill = new ChartEmptyFill(); }
                return fill;
            }
        }
        #endregion Fill

        #region Formula...

        /// <summary>
        /// Gets the chart text area's formula.
        /// </summary>
        public virtual Formula Formula { get { return _formula; } }
        internal SingleTargetFormula FormulaInternal
        {
            get { return _formula; }
            // A formula arriving without a target reference is bound to cell A1 of this area's
            // sheet before it is stored, so it can be evaluated.
            set
            {
                if (value != _formula)
                {
                    if (value != null && value.TargetReference == null)
                    {
                        InitializeTargetReference(this.Sheet, value);
                    }

                    SetProperty(this, FormulaID, ref _formula, value, null);
                }
            }
        }

        #endregion Formula

        #region HorizontalAlignment...

        /// <summary>
        /// Returns or sets the position of the text in this <see cref="ChartTextAreaBase"/> relative to the horizontal border of the element.
        /// </summary>
        /// <value>The position of the text in this <see cref="ChartTextAreaBase"/> relative to the horizontal border of the element.</value>
        internal HorizontalTitleAlignment HorizontalAlignment
        {
            get { return _horizontalAlignment; }
            set
            {
                if (value != _horizontalAlignment)
                {
                    SetEnumProperty(this, HorizontalAlignmentID, ref _horizontalAlignment, value);
                }
            }
        }

        #region HorizontalOverflow...

        /// <summary>
        /// Gets or sets the action to perform on text in this <see cref="ChartTextAreaBase"/> when the text exceeds the width.
        /// </summary>
        /// <returns>One of the <see cref="TextHorizontalOverflow"/> values.</returns>
        public TextHorizontalOverflow HorizontalOverflow
        {
            get { return _horizontalOverflow; }
            set
            {
                if (value != _horizontalOverflow)
                {
                    SetEnumProperty(this, HorizontalOverflowID, ref _horizontalOverflow, value);
                }
            }
        }

        #endregion HorizontalOverflow

        #endregion HorizontalAlignment

        #region Left...

        /// <summary>
        /// Returns or sets the distance between the left border of the <see cref="ChartTextAreaBase"/> object and the left border of the chart.
        /// </summary>
        /// <value>Distance between the left border of the <see cref="ChartTextAreaBase"/> object and the left border of the chart.</value>
        public virtual double Left
        {
            get { return _left; }
            set
            {
                if (value != _left)
                {
                    SetProperty(this, LeftID, ref _left, value, null);
                }
            }
        }

        #endregion Left

        #region Position

        /// <summary>
        /// Specifies whether to position the element automatically, or whether to specify the exact location for the element.
        /// </summary>
        /// <value>One of the <see cref="ElementPosition"/> constants.</value>
        public virtual ElementPosition Position
        {
            get { return _position; }
            set
            {
                if (value != _position)
                {
                    SetEnumProperty(this, PositionID, ref _position, value);
                }
            }
        }

        #endregion Position

        #region ReadingOrder...

        /// <summary>
        /// Gets or sets the reading order text direction.
        /// </summary>
        /// <value>One of the <see cref="ReadingOrder"/> values.</value>
        public ReadingOrder ReadingOrder
        {
            get { return _readingOrder; }
            set
            {
                if (value != _readingOrder)
                {
                    SetEnumProperty(this, ReadingOrderID, ref _readingOrder, value);
                }
            }
        }

        #endregion ReadingOrder

        #region Rotation

        /// <summary>
        /// Sets the rotation angle for the element.
        /// </summary>
        /// <value>The rotation angle for the element.</value>
        public double Rotation
        {
            get { return _rotation; }
            set
            {
                if (value != _rotation)
                {
                    SetProperty(this, RotationID, ref _rotation, value, null);
                }
            }
        }

        #endregion Rotation

        #region Text...

        /// <summary>
        /// Returns or sets the containing <see cref="Chart"/> object text.
        /// </summary>
        /// <returns>The <see cref="FormattedString"/> of the containing <see cref="Chart"/> object text.</returns>
        public virtual FormattedString Text
        {
            // When a formula exists its result replaces the stored text, but a new FormattedString
            // is created only when the evaluated string differs from the cached one. Any
            // formatting on the previous string is then lost. An error result leaves the last good
            // text in place.
            get
            {
                // Evaluate the formula, if there is one.

                if (_formula != null)
                {
                    ExcelCalcValue value = _formula.EvaluateHelper(Workbook);

                    if (!value.IsError)
                    {
                        string formulaValue = value.ToString();

                        if (formulaValue != _formulaValue)
                        {
                            _formulaValue = formulaValue;
                            // This assignment bypasses SetProperty, so a value produced by
                            // evaluation is never recorded as an undoable change.
                            _text = new FormattedString(formulaValue);
                            _text.Owner = this;
                        }
                    }
                }

                return _text;
            }
            // The old string is released and the new one claimed before the change is recorded, so
            // formatting edits report to whichever area currently owns the string.
            set
            {
                if (value != _text)
                {
                    if (_text != null)
                        _text.Owner = null;

                    if (value != null)
                        value.Owner = this;

                    SetProperty(this, TextID, ref _text, value, null);
                }
            }
        }

        #endregion Text

        #region TextDirection...

        /// <summary>
        /// Returns or sets the direction in which Microsoft Office Excel displays the text in this <see cref="ChartTextAreaBase"/>.
        /// </summary>
        /// <value>The direction in which Microsoft Office Excel displays the text in this <see cref="ChartTextAreaBase"/>.</value>
        public TextDirection TextDirection
        {
            get { return _textDirection; }
            set
            {
                if (value != _textDirection)
                {
                    SetEnumProperty(this, TextDirectionID, ref _textDirection, value);
                }
            }
        }

        #endregion TextDirection

        #region Top...

        /// <summary>
        /// Returns or sets the distance between the top border of the <see cref="ChartTextAreaBase"/> object and the top border of the chart.
        /// </summary>
        /// <value>Distance between the top border of the <see cref="ChartTextAreaBase"/> object and the top border of the chart.</value>
        public virtual double Top
        {
            get { return _top; }
            set
            {
                if (value != _top)
                {
                    SetProperty(this, TopID, ref _top, value, null);
                }
            }
        }

        #endregion Top

        #region VerticalAlignment...

        /// <summary>
        /// Gets or sets the position of the text in this <see cref="ChartTextAreaBase"/> relative to the vertical border of the element.
        /// </summary>
        /// <value>One of the <see cref="VerticalTitleAlignment"/> constants.</value>
        public VerticalTitleAlignment VerticalAlignment
        {
            get { return _verticalAlignment; }
            set
            {
                if (value != _verticalAlignment)
                {
                    SetEnumProperty(this, VerticalAlignmentID, ref _verticalAlignment, value);
                }
            }
        }

        #endregion VerticalAlignment

        #region VerticalOverflow...

        /// <summary>
        /// Gets or sets the action to perform on text in this <see cref="ChartTextAreaBase"/> when the text exceeds the height.
        /// </summary>
        /// <returns>One of the <see cref="TextVerticalOverflow"/> values.</returns>
        public TextVerticalOverflow VerticalOverflow
        {
            get { return _verticalOverflow; }
            set
            {
                if (value != _verticalOverflow)
                {
                    SetEnumProperty(this, VerticalOverflowID, ref _verticalOverflow, value);
                }
            }
        }

        #endregion VerticalOverflow

        #region WrapText...

        /// <summary>
        /// Returns or sets whether to display text on multiple lines (that is, wrap lines that exceed the width of the <see cref="ChartTextAreaBase"/>).
        /// </summary>
        /// <value>true if <see cref="FormattedString"/> wraps to <see cref="ChartTextAreaBase"/>; false otherwise.</value>
        /// <returns><b>true</b> if <see cref="FormattedString"/> object wraps to <see cref="ChartTextAreaBase"/>, <b>false</b> otherwise.</returns>
        public bool WrapText
        {
            get { return _wrapText; }
            set
            {
                if (value != _wrapText)
                {
                    SetProperty(this, WrapTextID, ref _wrapText, value, null);
                }
            }
        }

        #endregion WrapText

        #endregion Public Properties

        #region Internal Methods

        #region SetFormula



        /// <summary>
        /// Sets the formula for this object
        /// </summary>
        /// <param name="formula">The formula to set</param>
        /// <param name="cellReferenceMode">
        /// A <see cref="CellReferenceMode"/>, if formula references a cell or range it determines if the lookup is <see cref="CellReferenceMode.A1"/> or <see cref="CellReferenceMode.R1C1"/> reference style.
        /// </param>
        public virtual void SetFormula(string formula, CellReferenceMode? cellReferenceMode = default)
        {
            // Check that it has a formula
            if (formula != null && formula.Length > 0 && formula[0] != '=')
                formula = "=" + formula;
            this.FormulaInternal = ConditionBase.ParseSingleTargetFormula(formula, this.Workbook, cellReferenceMode);
        }

        /// <summary>
        /// Used when the formula is loaded: it writes the field directly, with no change record,
        /// and binds the target reference to the given sheet.
        /// </summary>
        internal void SetFormula(Sheet sheet, SingleTargetFormula formula)
        {
            _formula = formula;
            InitializeTargetReference(sheet, formula);
        }

        #endregion SetFormula

        #region GetResolvedFont

        /// <summary>
        /// Merges the font of the first formatting run, if any, with the default font; the run is
        /// listed first. Reading Text here may evaluate the formula.
        /// </summary>
        internal IWorkbookFont GetResolvedFont(bool includeFirstFormattingRun = true)
        {
            FormattedString fs = this.Text;
            FormattedStringFont firstStringFont = null;

            if (fs != null && includeFirstFormattingRun)
            {
                IEnumerable<FormattedStringFont> formattingRuns = fs.GetFormattingRuns();

                if (formattingRuns != null)
                {
                    // Only the first run is wanted, so the loop stops after one item.
                    foreach (FormattedStringFont fsFont in formattingRuns)
                    {
                        firstStringFont = fsFont;
                        break;
                    }
                }
            }

            if (null == firstStringFont)
                return this.DefaultFont;

            IWorkbookFont[] fonts = new IWorkbookFont[2]
            {
                firstStringFont,
                this.DefaultFont
            };

            return Utilities.MergeWorkbookFont(fonts, this.Workbook);
        }

        #endregion // GetResolvedFont

        #region ShouldSerialize

        /// <summary>
        /// Any member that differs from its default makes the area worth saving. Bounds are checked
        /// only when includeBounds is set, and the position default comes from the caller, so each
        /// kind of text area can use its own.
        /// </summary>
        internal bool ShouldSerialize(bool includeBounds, ElementPosition defaultPosition = ElementPosition.Automatic)
        {
            if (_border != null)
                return true;

            // A font that was merely created by reading DefaultFont does not count; it must itself
            // report content to save.
            if (_defaultFont != null && _defaultFont.ShouldSerialize())
                return true;

            if (_fill != null)
                return true;

            if (_formula != null)
                return true;

            // A cached formula result also counts, even when the formula has since been removed.
            if (false == string.IsNullOrEmpty(_formulaValue))
                return true;

            if (_horizontalAlignment != HorizontalTitleAlignment.Center)
                return true;

            if (_horizontalOverflow != TextHorizontalOverflow.Clip)
                return true;

            if (includeBounds)
            {
                if (_left != 0 || _top != 0)
                    return true;
            }

            if (_position != defaultPosition)
                return true;

            if (_readingOrder != ReadingOrder.Context)
                return true;

            if (_rotation != 0)
                return true;

            if (_text != null)
                return true;

            if (_textDirection != TextDirection.Horizontal)
                return true;

            if (_verticalAlignment != VerticalTitleAlignment.Center)
                return true;

            if (_verticalOverflow != TextVerticalOverflow.Ellipsis)
                return true;

            if (_wrapText != true)
                return true;

            return false;
        }

        #endregion // ShouldSerialize

        #endregion // Internal Methods

        #region Private Static Methods

        private static ChangeInfo CreateChangeInfo<TValue>(
            string name,
            ExcelChangeAction changeType,
            Func<ChartTextAreaBase, TValue> getter,
            Action<ChartTextAreaBase, TValue> setter,
            Action<ChartTextAreaBase, TValue> setterCore = null,
            bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells
            )
        {
            return new ChangeInfo<ChartTextAreaBase, TValue>(
                name,
                changeType,
                getter,
                setter,
                setterCore,
                isUndoable,
                permissionsRequired
                );
        }

        /// <summary>
        /// Every ID below NextID needs an entry. All entries use the Complex action and, by
        /// default, are undoable and require FormatCells permission.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] infos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(infos, BorderID,
                CreateChangeInfo(
                "Border",
                ExcelChangeAction.Complex,
                d => d.Border,
                (d, v) => d.Border = v
                ));

            ChangeInfo.PopulateArray(infos, FillID,
                CreateChangeInfo(
                "Fill",
                ExcelChangeAction.Complex,
                d => d.Fill,
                (d, v) => d.Fill = v
                ));

            ChangeInfo.PopulateArray(infos, FormulaID,
                CreateChangeInfo(
                "FormulaInternal",
                ExcelChangeAction.Complex,
                d => d.FormulaInternal,
                (d, v) => d.FormulaInternal = v
                ));

            ChangeInfo.PopulateArray(infos, HorizontalAlignmentID,
                CreateChangeInfo(
                "HorizontalAlignment",
                ExcelChangeAction.Complex,
                d => d.HorizontalAlignment,
                (d, v) => d.HorizontalAlignment = v
                ));

            ChangeInfo.PopulateArray(infos, HorizontalOverflowID,
                CreateChangeInfo(
                "HorizontalOverflow",
                ExcelChangeAction.Complex,
                d => d.HorizontalOverflow,
                (d, v) => d.HorizontalOverflow = v
                ));

            ChangeInfo.PopulateArray(infos, LeftID,
                CreateChangeInfo(
                "Left",
                ExcelChangeAction.Complex,
                d => d.Left,
                (d, v) => d.Left = v
                ));

            ChangeInfo.PopulateArray(infos, PositionID,
                CreateChangeInfo(
                "Position",
                ExcelChangeAction.Complex,
                d => d.Position,
                (d, v) => d.Position = v
                ));

            ChangeInfo.PopulateArray(infos, ReadingOrderID,
                CreateChangeInfo(
                "ReadingOrder",
                ExcelChangeAction.Complex,
                d => d.ReadingOrder,
                (d, v) => d.ReadingOrder = v
                ));

            ChangeInfo.PopulateArray(infos, RotationID,
                CreateChangeInfo(
                "Rotation",
                ExcelChangeAction.Complex,
                d => d.Rotation,
                (d, v) => d.Rotation = v
                ));

            ChangeInfo.PopulateArray(infos, TextID,
                CreateChangeInfo(
                "Text",
                ExcelChangeAction.Complex,
                d => d.Text,
                (d, v) => d.Text = v
                ));

            ChangeInfo.PopulateArray(infos, TextDirectionID,
                CreateChangeInfo(
                "TextDirection",
                ExcelChangeAction.Complex,
                d => d.TextDirection,
                (d, v) => d.TextDirection = v
                ));

            ChangeInfo.PopulateArray(infos, TopID,
                CreateChangeInfo(
                "Top",
                ExcelChangeAction.Complex,
                d => d.Top,
                (d, v) => d.Top = v
                ));

            ChangeInfo.PopulateArray(infos, VerticalAlignmentID,
                CreateChangeInfo(
                "VerticalAlignment",
                ExcelChangeAction.Complex,
                d => d.VerticalAlignment,
                (d, v) => d.VerticalAlignment = v
                ));

            ChangeInfo.PopulateArray(infos, VerticalOverflowID,
                CreateChangeInfo(
                "VerticalOverflow",
                ExcelChangeAction.Complex,
                d => d.VerticalOverflow,
                (d, v) => d.VerticalOverflow = v
                ));

            ChangeInfo.PopulateArray(infos, WrapTextID,
                CreateChangeInfo(
                "WrapText",
                ExcelChangeAction.Complex,
                d => d.WrapText,
                (d, v) => d.WrapText = v
                ));

            return infos;
        }

        /// <summary>
        /// The target is a temporary reference to cell (0, 0) on the given sheet. The sheet must
        /// not be null when the formula is not null, since its workbook is read.
        /// </summary>
        private static SingleTargetFormula InitializeTargetReference(Sheet sheet, SingleTargetFormula f)
        {
            if (f != null)
            {
                Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.TempCellCalcReference r =
                    new Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.TempCellCalcReference(true, sheet, new WorksheetCellAddress(0, 0));

                f.SetTargetReference(r, sheet.Workbook, false);
            }

            return f;
        }            

        #endregion Private Static Methods

        #region IFormattedStringOwner Members

        /// <summary>
        /// Default values are allowed in this area's formatted strings, and they resolve against
        /// DefaultFont with no separate defaults resolver.
        /// </summary>
        bool IFormattedStringOwner.AllowDefaultValues
        {
            get { return true; }
        }

        IWorkbookFont IFormattedStringOwner.GetDefaultFont()
        {
            return DefaultFont;
        }

        IWorkbookFontDefaultsResolver IFormattedStringOwner.GetFontDefaultsResolver()
        {
            return null;
        }

        void IFormattedStringOwner.OnUnformattedStringChanged(FormattedString sender)
        {
        }

        /// <summary>
        /// A formatting change inside the text is reported to the resolved owner as a property
        /// change; plain text edits are not reported.
        /// </summary>
        void IFormattedStringOwner.OnFormattingChanged()
        {
            IChartObject owner = OwnerResolved;

            if (owner != null)
            {
                owner.OnPropertyChanged();
            }
        }

        #endregion

        #region Member Variables

        private static readonly ChangeInfo[] _ChangeInfos;

        #endregion Member Variables
    }
}
