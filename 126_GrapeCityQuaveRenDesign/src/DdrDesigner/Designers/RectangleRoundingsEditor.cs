/*
 * Provides the smart-panel editor for the corner rounding of a rectangle report item: a preview
 * surface with draggable grab handles, four corner check boxes and a choice between one shared
 * radius and separate radii. The constructor first clamps any radius larger than half the shorter
 * side, then builds the controls, links each check box to its grab handle through Tag, and only
 * then subscribes to events, so that setting the initial state writes nothing back. A drag on a
 * handle reaches RoundingChanged through the controller. Check-box and mode changes write radius
 * expressions into the design through SetCornerValue, then refresh the controller and redraw the
 * preview.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class RectangleRoundingsEditor : DesignerActionContainer
    {
        #region Fields

        private RadioButtonEx _sameRadiusButton;
        private RadioButtonEx _differentRadiusButton;
        private Panel _roundingsEditorPanel;
        private Panel _rectanglePanel;
        /// <summary>
        /// Side length of each corner check box before DPI scaling.
        /// </summary>
        private const int DefaultCheckBoxSize = 15;
        private const int RoundingsEditorIndent = 5;
        /// <summary>
        /// Height of the preview panel before DPI scaling.
        /// </summary>
        private const int RoundingsEditorPanelHeight = 100;

        /// <summary>
        /// Holds five handles: the shared one under CornerType.All plus one per corner.
        /// ManageGlyphs shows either the shared handle or the four corner handles, never both.
        /// </summary>
        private readonly Dictionary<CornerType, GrabHandleGlyph> _grabHandles = new Dictionary<CornerType, GrabHandleGlyph>(5);
        /// <summary>
        /// Filled in InitializeComponent in the order of _corners. Each box's Tag later holds the
        /// matching grab handle, which GetCornerType reads.
        /// </summary>
        private readonly Dictionary<CornerType, CheckBoxEx> _cornerBoxes = new Dictionary<CornerType, CheckBoxEx>(4);
        private readonly SmartPanelBehaviorService _behaviorService;
        private readonly ReportItemDesigner _rectangleDesigner;
        private LengthExpressionInfoConverter _lengthExpressionInfoConverter;
        private readonly CornerType[] _corners = new[] { CornerType.TopLeft, CornerType.TopRight, CornerType.BottomLeft, CornerType.BottomRight };
        private readonly RectangleRoundingsController _roundingsController;
        /// <summary>
        /// The same designer object as _rectangleDesigner, cast to the interface that
        /// RectangleRoundingsEditorUtils uses to read radius expressions.
        /// </summary>
        private readonly Win.Internal.IReportItemDesigner _roundedShapeDesigner;
        #endregion Fields

        #region Constructors

#pragma warning disable CA1061 // Do not hide base class methods
        public RectangleRoundingsEditor(IServiceProvider serviceProvider, ReportItemDesigner rectangleDesigner) : base(serviceProvider, false)
#pragma warning restore CA1061 // Do not hide base class methods
        {
            // With a null designer the constructor returns at once, so no controller, handles or
            // controls are created and every field stays at its default.
            if (rectangleDesigner == null)
            {
                return;
            }

            _rectangleDesigner = rectangleDesigner;
            _roundedShapeDesigner = (Win.Internal.IReportItemDesigner)rectangleDesigner;
            _behaviorService = new SmartPanelBehaviorService();
            _roundingsController = new RectangleRoundingsController(_behaviorService, _rectangleDesigner);
            _roundingsController.RoundingChanged += RoundingChanged;

            _grabHandles.Add(CornerType.All, new AllCornersHandleGlyph(_behaviorService, _roundingsController));
            _grabHandles.Add(CornerType.TopLeft, new SingleCornerHandleGlyph(_behaviorService, _roundingsController, CornerType.TopLeft));
            _grabHandles.Add(CornerType.TopRight, new SingleCornerHandleGlyph(_behaviorService, _roundingsController, CornerType.TopRight));
            _grabHandles.Add(CornerType.BottomLeft, new SingleCornerHandleGlyph(_behaviorService, _roundingsController, CornerType.BottomLeft));
            _grabHandles.Add(CornerType.BottomRight, new SingleCornerHandleGlyph(_behaviorService, _roundingsController, CornerType.BottomRight));

            _behaviorService.AddToDefaultAdorner(new RectangleDashedBorderGlyph(_behaviorService, _roundingsController));
            _behaviorService.AddToDefaultAdorner(new RectangleSolidBorderGlyph(_behaviorService, _roundingsController));

            // Clamping runs before the controls exist, so the check-box state computed later
            // already reflects the clamped radii.
            AdjustRoundings();

            // InitializeComponent fills _cornerBoxes, so the Tag loop below must come after it.
            InitializeComponent();

            foreach (var cornerBox in _cornerBoxes)
            {
                cornerBox.Value.Tag = _grabHandles[cornerBox.Key];
            }

            // The boxes get checked here before CheckedChanged is subscribed, so CornerBoxChanged
            // does not fire and overwrite stored radii with default values. The loop below then
            // copies the final check state into the controller.
            InitializeCornerBoxes();

            foreach (var box in _cornerBoxes.Values)
            {
                _roundingsController.SetRoundingEnabled(GetCornerType(box), box.Checked);
                box.CheckedChanged += CornerBoxChanged;
            }

            // Subscribed last, so the mode set inside InitializeCornerBoxes does not trigger this
            // handler. That method calls ManageGlyphs itself instead.
            _sameRadiusButton.CheckedChanged += RadiusUsageChanged;
        }

        #endregion

        /// <summary>
        /// The largest allowed radius is half the shorter side. For example, a 2in by 1in rectangle
        /// gives 1in / 2 = 0.5in (720 twips). The shared radius and each corner radius that
        /// evaluates above that value are rewritten to it. Values equal to it are kept.
        /// </summary>
        private void AdjustRoundings()
        {
            var size = _rectangleDesigner.ComponentWidth;

            if (size > _rectangleDesigner.ComponentHeight)
            {
                size = _rectangleDesigner.ComponentHeight;
            }

            var radius = Length.FromTwips(size.ToTwips() / 2f, RectangleRoundingsEditorUtils.GetOriginalUnit());
            var globalRadiusExpression = RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, CornerType.All);
            if (_rectangleDesigner.Evaluator.EvaluateAsLength(globalRadiusExpression) > radius)
            {
                SetCornerValue(radius, CornerType.All);
            }

            foreach (var corner in _corners)
            {
                var expr = RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, corner);
                if (_rectangleDesigner.Evaluator.EvaluateAsLength(expr) <= radius)
                {
                    continue;
                }

                SetCornerValue(radius, corner);
            }
        }

        #region Events Handling

        /// <summary>
        /// Swaps the visible handles first. When switching to the shared radius with at least two
        /// enabled corners, the radius of the first enabled corner in the order TopLeft, TopRight,
        /// BottomLeft is copied to the enabled corners after it. For example, with TopRight at 10pt
        /// and BottomRight at 5pt enabled, BottomRight becomes 10pt. With two or more enabled
        /// corners, one of the first three is always enabled, so one branch always runs.
        /// </summary>
        private void RadiusUsageChanged(object sender, EventArgs e)
        {
            ManageGlyphs();

            if (_sameRadiusButton.Checked)
            {
                var selectedCornersCount = SelectedCornersCount;
                if (selectedCornersCount >= 2)
                {
                    if (_roundingsController.IsEnabledRounding(CornerType.TopLeft))
                    {
                        SetRoundings(GetRoundingRadius(CornerType.TopLeft), new[] { CornerType.TopRight, CornerType.BottomLeft, CornerType.BottomRight });
                    }
                    else
                    {
                        if (_roundingsController.IsEnabledRounding(CornerType.TopRight))
                        {
                            SetRoundings(GetRoundingRadius(CornerType.TopRight), new[] { CornerType.BottomLeft, CornerType.BottomRight });
                        }
                        else
                        {
                            if (_roundingsController.IsEnabledRounding(CornerType.BottomLeft))
                            {
                                SetRoundings(GetRoundingRadius(CornerType.BottomLeft), new[] { CornerType.BottomRight });
                            }
                        }
                    }
                }
                else
                {
                    _roundingsController.UpdateRoundings();
                }
            }
            else
            {
                _roundingsController.UpdateRoundings();
            }
        }

        /// <summary>
        /// Writes only to corners the controller reports as enabled, then rebuilds the controller's
        /// roundings and repaints the preview.
        /// </summary>
        private void SetRoundings(Length radius, IEnumerable<CornerType> corners)
        {
            foreach (var corner in corners.Where(cornerType => _roundingsController.IsEnabledRounding(cornerType)))
            {
                SetCornerValue(radius, corner);
            }

            _roundingsController.UpdateRoundings();
            _behaviorService.Invalidate();
        }

        /// <summary>
        /// Uses the corner's own expression. If that is empty, it falls back to the shared
        /// expression, and if both are empty it returns zero in the original unit.
        /// </summary>
        private Length GetRoundingRadius(CornerType cornerType)
        {
            var unit = RectangleRoundingsEditorUtils.GetOriginalUnit();
            var value = Length.FromTwips(0, unit);

            var expr = RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, cornerType);

            if (cornerType != CornerType.All && DesignerHelpers.IsEmptyExpression(expr))
            {
                expr = RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, CornerType.All);
            }

            return DesignerHelpers.IsEmptyExpression(expr) ? value : _rectangleDesigner.Evaluator.EvaluateAsLength(expr);
        }

        /// <summary>
        /// Counts enabled corners in the controller, not in the check boxes. CornerBoxChanged keeps
        /// the two in step.
        /// </summary>
        private int SelectedCornersCount
        {
            get
            {
                var count = 0;
                foreach (var corner in _corners)
                {
                    if (_roundingsController.IsEnabledRounding(corner))
                    {
                        ++count;
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Occurs when one of the corner roundings has changed. Updates the radii of the checked corners.
        /// </summary>
        private void RoundingChanged(RoundingChangedEventArgs args)
        {
            // A null argument is ignored.
            if (args == null)
            {
                return;
            }

            // A drag on the shared handle updates every checked corner. A single-corner drag
            // updates only that corner, and only if its box is checked. Each rounding is converted
            // from preview coordinates to a design radius before it is written.
            switch (args.CornerType)
            {
                case CornerType.All:
                    foreach (var cornerBox in _cornerBoxes.Values)
                    {
                        if (cornerBox.Checked)
                        {
                            var rounding = args.RectangleRoundings.GetRounding(GetCornerType(cornerBox));
                            var roundingRadius = RectangleRoundingsEditorUtils.ToDesignCornerRadius(_behaviorService, _rectangleDesigner, rounding);
                            SetCornerValue(roundingRadius, GetCornerType(cornerBox));
                        }
                    }
                    break;
                default:
                    var checkBox = _cornerBoxes[args.CornerType];
                    if (checkBox.Checked)
                    {
                        var cornerRounding = args.RectangleRoundings.GetRounding(GetCornerType(checkBox));
                        var cornerRadius = RectangleRoundingsEditorUtils.ToDesignCornerRadius(_behaviorService, _rectangleDesigner, cornerRounding);
                        SetCornerValue(cornerRadius, GetCornerType(checkBox));
                    }
                    break;
            }
        }
        #endregion Events Handling

        #region Helper Methods

        /// <summary>
        /// Starts in separate-radius mode and switches to shared mode only when GetEqualCorners
        /// returns exactly one entry. A corner gets checked when its own radius or the shared
        /// radius is above zero, so a positive shared radius checks all four. No box is unchecked
        /// here.
        /// </summary>
        private void InitializeCornerBoxes()
        {
            var equalCorners = RectangleRoundingsEditorUtils.GetEqualCorners(_corners, _rectangleDesigner);

            _differentRadiusButton.Checked = true;
            if (equalCorners.Count == 1)
            {
                _sameRadiusButton.Checked = true;
            }

            var cornerExpr = _rectangleDesigner.Evaluator.EvaluateAsLength(RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, CornerType.All));
            foreach (var corner in _corners)
            {
                var radiusExpr = _rectangleDesigner.Evaluator.EvaluateAsLength(RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, corner));
                var zeroExpr = Length.FromTwips(0, RectangleRoundingsEditorUtils.GetOriginalUnit());
                if (radiusExpr > Length.FromTwips(0, RectangleRoundingsEditorUtils.GetOriginalUnit()) || cornerExpr > zeroExpr)
                {
                    SetCornerCheckBox(corner, true);
                }
            }
            ManageGlyphs();
        }

        /// <summary>
        /// Every handle is removed before the new set is added, so switching modes never leaves
        /// handles from the other mode on the preview.
        /// </summary>
        private void ManageGlyphs()
        {
            RemoveAdorners();

            if (_sameRadiusButton.Checked)
            {
                _behaviorService.AddToDefaultAdorner(_grabHandles[CornerType.All]);
            }
            else
            {
                foreach (var corner in _cornerBoxes.Keys)
                {
                    _behaviorService.AddToDefaultAdorner(_grabHandles[corner]);
                }
            }

            _behaviorService.Invalidate();
        }

        /// <summary>
        /// CornerType.All sets all four boxes. Any other value sets just that corner's box.
        /// </summary>
        private void SetCornerCheckBox(CornerType corner, bool value)
        {
            if (corner == CornerType.All)
            {
                foreach (var cornerBox in _cornerBoxes.Values)
                {
                    cornerBox.Checked = value;
                }
            }
            else
            {
                _cornerBoxes[corner].Checked = value;
            }
        }

        /// <summary>
        /// Valid only after the constructor has stored the grab handles in the Tag values.
        /// </summary>
        private static CornerType GetCornerType(CheckBoxEx box)
        {
            return ((GrabHandleGlyph)box.Tag).CornerType;
        }

        /// <summary>
        /// Sets corner value into the design
        /// </summary>
        private void SetCornerValue(Length length, CornerType cornerType)
        {
            // Turns the length into its string form and parses that into an expression through the
            // lazily created converter.
            var expr = (ExpressionInfo)LengthConverter.ConvertFromString(length.ToString());
            SetCornerValue(expr, cornerType);
        }

        /// <summary>
        /// Sets corner value into the design
        /// </summary>
        private void SetCornerValue(ExpressionInfo expressionInfo, CornerType cornerType)
        {
            // Every radius write from this editor goes through this call.
            RectangleRoundingsEditorUtils.SetCornersRadius(ServiceProvider, _behaviorService, _rectangleDesigner, cornerType, expressionInfo);
        }

        /// <summary>
        /// Created on first use and reused afterwards.
        /// </summary>
        private LengthExpressionInfoConverter LengthConverter => _lengthExpressionInfoConverter ?? (_lengthExpressionInfoConverter = new LengthExpressionInfoConverter());

        #endregion Helper Methods

        #region View

        /// <summary>
        /// Builds a 3-by-3 table. The preview panel spans all three rows of the middle column,
        /// which takes the leftover width through its percent style. The check boxes sit in the
        /// four corner cells. The behavior service's adorner window fills the preview panel, and
        /// the grab handles and border glyphs are drawn there.
        /// </summary>
        private void InitializeComponent()
        {
            using (new SuspendLayoutTransaction(this, true))
            {
                AutoSize = true;

                Controls.Clear();

                _sameRadiusButton = new RadioButtonEx(ServiceProvider) { Text = CommonSmartPanel.UseSameRadius, Indentions = 1 };
                _differentRadiusButton = new RadioButtonEx(ServiceProvider) { Text = CommonSmartPanel.UseDifferentRadius, Indentions = 1 };

                _roundingsEditorPanel = new PanelEx()
                {
                    AutoSize = true,
                    Padding = Padding.Empty,
                    Margin = Padding.Empty,
                    Dock = DockStyle.Top
                };

                _rectanglePanel = new PanelEx()
                {
                    Padding = Padding.Empty,
                    Margin = Padding.Empty,
                    Dock = DockStyle.Top,
                    Height = Win.Internal.DpiHelper.ScaleToCurrentDpiY(RoundingsEditorPanelHeight),
                };

                var grid = new TableLayoutPanel
                {
                    AutoSize = true,
                    Padding = Padding.Empty,
                    Margin = Padding.Empty,
                    Dock = DockStyle.Top,
                    ColumnCount = 3,
                    RowCount = 3
                };
                grid.RowStyles.Add(new RowStyle());
                grid.RowStyles.Add(new RowStyle());
                grid.RowStyles.Add(new RowStyle());
                grid.ColumnStyles.Add(new ColumnStyle());
                grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 1));
                grid.ColumnStyles.Add(new ColumnStyle());

                grid.Controls.Add(_rectanglePanel, 1, 0);
                grid.SetRowSpan(_rectanglePanel, 3);

                foreach (var cornerType in _corners)
                {
                    var checkBox = new CheckBoxEx(ServiceProvider)
                    {
                        Size = Win.Internal.DpiHelper.ScaleToCurrentDpi(new System.Drawing.Size(DefaultCheckBoxSize, DefaultCheckBoxSize)),
                        Margin = new Padding(Win.Internal.DpiHelper.ScaleToCurrentDpiX(RoundingsEditorIndent)),
                        Padding = Padding.Empty
                    };
                    _cornerBoxes.Add(cornerType, checkBox);
                    switch (cornerType)
                    {
                        case CornerType.TopLeft:
                            grid.Controls.Add(checkBox, 0, 0);
                            break;
                        case CornerType.TopRight:
                            grid.Controls.Add(checkBox, 2, 0);
                            break;
                        case CornerType.BottomLeft:
                            grid.Controls.Add(checkBox, 0, 2);
                            break;
                        case CornerType.BottomRight:
                            grid.Controls.Add(checkBox, 2, 2);
                            break;
                    }
                }

                _roundingsEditorPanel.Controls.Add(grid);

                _rectanglePanel.Controls.Add(_behaviorService.AdornerWindowControl);
                _behaviorService.AdornerWindowControl.Dock = DockStyle.Fill;
                _behaviorService.AdornerWindowControl.BackColor = System.Drawing.Color.White;

                var category = Category(CommonSmartPanel.RoundedRectangle, _sameRadiusButton, _differentRadiusButton, _roundingsEditorPanel);
                Controls.Add(category);
            }
        }

        /// <summary>
        /// Checking a box in shared mode writes the default radius, but only when it differs from
        /// the corner's current expression. In separate mode the corner keeps its stored
        /// expression. Unchecking writes a zero radius before disabling the corner. In both cases
        /// the controller is then refreshed and the preview repainted.
        /// </summary>
        private void CornerBoxChanged(object sender, EventArgs e)
        {
            var box = (CheckBoxEx)sender;
            if (box.Checked)
            {
                if (_sameRadiusButton.Checked)
                {
                    var expr = RectangleRoundingsEditorUtils.GetDefaultRadius(_rectangleDesigner);
                    if (expr != RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, GetCornerType(box)))
                    {
                        SetCornerValue(expr, GetCornerType(box));
                    }
                }
                _roundingsController.SetRoundingEnabled(GetCornerType(box), box.Checked);
            }
            else
            {
                var unit = RectangleRoundingsEditorUtils.GetOriginalUnit();
                SetCornerValue(Length.FromTwips(0, unit), GetCornerType(box));
                _roundingsController.SetRoundingEnabled(GetCornerType(box), box.Checked);
            }
            _roundingsController.UpdateRoundings();
            _behaviorService.Invalidate();
        }

        /// <summary>
        /// Removes all five handles, whichever mode added them.
        /// </summary>
        private void RemoveAdorners()
        {
            foreach (var grabHandle in _corners)
            {
                _behaviorService.RemoveFromDefaultAdorner(_grabHandles[grabHandle]);
            }
            _behaviorService.RemoveFromDefaultAdorner(_grabHandles[CornerType.All]);
        }

        /// <summary>
        /// The behavior service is disposed only on an explicit dispose. It is null when the
        /// constructor received no designer. base.Dispose runs in the finally block, so it still
        /// runs if that dispose throws.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            try
            {
                if (isDisposing)
                {
                    _behaviorService?.Dispose();
                }
            }
            finally
            {
                base.Dispose(isDisposing);
            }
        }

        #endregion
    }
}
