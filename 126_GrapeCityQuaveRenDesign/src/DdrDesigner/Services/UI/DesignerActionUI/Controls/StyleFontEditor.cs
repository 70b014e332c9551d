/*
 * Edits a report item's font (family, size, style, weight, an optional color row and text
 * decoration) inside a designer action panel. The style being edited comes from either a
 * StyleDesigner or a StyleDesignerEx, and the methods that touch the style branch on which one is
 * set. InitializeComponent builds the child editors and fills the family combo. Every editor
 * change funnels into OnExpressionEditorChangedCallback, which writes the font or the single
 * property back and can raise a component-changed notification for the owner. DoLayout arranges
 * the editors in three rows of two and caches the result until the next OnLayout.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Core.Document.Style;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using ExpressionUtils = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ExpressionUtils;
using CommonResources = GrapeCity.QuaveRen.Design.Resources.CommonResources;
using CommonSmartPanel = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal class StyleFontEditor : DesignerActionContainer
    {
        //Constants
        private const int AbWidth = 30;

        //Fields
        private readonly IServiceProvider _serviceProvider = null;
        private readonly IDesignerHost _host;
        /// <summary>
        /// False while InitializeComponent rebuilds the controls, so ValueChanged events raised
        /// during setup are ignored by the callback and DoLayout does nothing.
        /// </summary>
        private bool _isInitialized;

        // Stored Components
        private ControlGroupHeadingLabel _label = null;
        private LabelEx _labelFontFamily = null;
        private ComboBoxEx _fontFamily = null;
        private AssociatedControlGroup _fontFamilyControlGroup = null;
        private FontFamilyExpressionInfoConverter _fontFamilyConverter = null;
        /// <summary>
        /// Family value written into the font whenever any font part changes; set from the style in
        /// PopulateFontFamily and from the selected combo item when a selection is committed.
        /// </summary>
        private ExpressionInfo _fontFamilyExpression = null;

        private TypedValueEditor _fontSize = null;
        private TypedValueEditor _fontStyle = null;
        private TypedValueEditor _fontWeight = null;
        private TypedValueEditor _fontColor = null;
        private TypedValueEditor _fontDecoration = null;

        /// <summary>
        /// Constructors set one of these two; the code uses _styleDesigner whenever it is non-null
        /// and otherwise falls back to _styleDesignerEx.
        /// </summary>
        private StyleDesigner _styleDesigner = null;
        private StyleDesignerEx _styleDesignerEx = null;
        /// <summary>
        /// Size.Empty marks the layout as stale; OnLayout resets it and DoLayout recomputes and
        /// stores it.
        /// </summary>
        private Size _cachedLayoutSize = Size.Empty;
        /// <summary>
        /// Object from which styles will be read and applied.
        /// </summary>
        private readonly ReportItem _owner;
        /// <summary>
        /// When true, each applied edit raises ComponentChanged for _owner through
        /// RaiseComponentChanged.
        /// </summary>
        private readonly bool _handleComponentChanged;
        private readonly bool _showFontColor;
        private readonly bool _showTopLabel;

        /// <summary>
        /// Shorthand that shows the heading and the color row and raises change notifications.
        /// </summary>
        public StyleFontEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner)
            : this(serviceProvider, styleDesigner, owner, true, true, true) { }

        public StyleFontEditor(IServiceProvider serviceProvider, StyleDesignerEx styleDesigner, ReportItem owner)
            : this(serviceProvider, styleDesigner, owner, true, true, true) { }

        // --- Constructors --------
        public StyleFontEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner
            , bool handleComponentChanged, bool showFontColor, bool showTopLabel)
            : base(serviceProvider, false)
        {
            // All option fields and the style designer must be assigned before
            // InitializeComponent, which reads them to decide which controls to create; a host
            // without IDesignerHost fails with ArgumentException.
            _showTopLabel = showTopLabel;
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));

            _host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost
                                    ?? throw new ArgumentException("IDesignerHost is not available.", nameof(serviceProvider));

            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
            _styleDesigner = styleDesigner ?? throw new ArgumentNullException(nameof(styleDesigner));

            _showFontColor = showFontColor;

            _handleComponentChanged = handleComponentChanged;
            InitializeComponent();
            AccessibleName = "FontStylePanel";
        }

        /// <summary>
        /// Same setup as the StyleDesigner constructor, but the style is held in _styleDesignerEx
        /// and _styleDesigner stays null.
        /// </summary>
        public StyleFontEditor(IServiceProvider serviceProvider, StyleDesignerEx styleDesigner, ReportItem owner
      , bool handleComponentChanged, bool showFontColor, bool showTopLabel)
      : base(serviceProvider, false)
        {
            _showTopLabel = showTopLabel;
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));

            _host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost ?? throw new ArgumentException("IDesignerHost is not available.", nameof(serviceProvider));

            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
            _styleDesignerEx = styleDesigner ?? throw new ArgumentNullException(nameof(styleDesigner));

            _showFontColor = showFontColor;

            _handleComponentChanged = handleComponentChanged;
            InitializeComponent();
            AccessibleName = "FontStylePanel";
        }


        /// <summary>
        /// Clears and recreates every child control on each call, so rebinding replaces the editors
        /// instead of updating them. Size, style and weight editors bind to the font object, while
        /// color and decoration bind to the style designer itself. The left-column controls get one
        /// indention only when the heading is shown. PopulateFontFamily runs last because it needs
        /// the new combo.
        /// </summary>
        private void InitializeComponent()
        {
            _isInitialized = false;
            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();

                // FontFamily converter
                _fontFamilyConverter = new FontFamilyExpressionInfoConverter();

                // Create the controls
                _label = new ControlGroupHeadingLabel(ServiceProvider);
                _label.Dock = DockStyle.Top;
                _label.Text = CommonSmartPanel.Font;
                // FontFamily
                _labelFontFamily = new LabelEx(ServiceProvider);
                _labelFontFamily.Text = CommonSmartPanel.FontFamily;
                _labelFontFamily.TextAlign = ContentAlignment.MiddleRight;

                _fontFamily = new ComboBoxEx(ServiceProvider);
                _fontFamily.SelectionChangeCommitted += OnFontFamilySelectionChangeCommitted;
                _fontFamily.DrawItem += OnFontFamilyDrawItem;

                _fontFamilyControlGroup = new AssociatedControlGroup(_labelFontFamily, _fontFamily, ServiceProvider);
                if (_showTopLabel)
                {
                    _fontFamilyControlGroup.Indentions = 1;
                }

                object fontProperty = _styleDesigner != null ? (object)_styleDesigner.Font : _styleDesignerEx.Font;
                object styleDesignerBase = _styleDesigner != null ? (object)_styleDesigner : _styleDesignerEx;

                // FontSize
                _fontSize = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.FontSize, fontProperty, "FontSize");
                _fontSize.ValueChanged += OnExpressionEditorChangedCallback;
                _fontSize.AccessibleName = "FontSizePanel";

                // FontStyle
                _fontStyle = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.FontStyle, fontProperty, "FontStyle");
                _fontStyle.ValueChanged += OnExpressionEditorChangedCallback;
                if (_showTopLabel)
                {
                    _fontStyle.Indentions = 1;
                }

                // FontWeight
                _fontWeight = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.FontWeight, fontProperty, "FontWeight");
                _fontWeight.ValueChanged += OnExpressionEditorChangedCallback;

                // ForeColor
                if (_showFontColor)
                {
                    _fontColor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.FontColor, styleDesignerBase, "Color");
                    _fontColor.ValueChanged += OnExpressionEditorChangedCallback;
                    if (_showTopLabel)
                    {
                        _fontColor.Indentions = 1;
                    }
                }

                // TextDecoration
                _fontDecoration = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.FontDecoration, styleDesignerBase, "TextDecoration");
                _fontDecoration.ValueChanged += OnExpressionEditorChangedCallback;
                if (_showTopLabel)
                {
                    _fontDecoration.Indentions = 1;
                }

                if (_showTopLabel)
                {
                    Controls.Add(_label);
                }
                Controls.Add(_fontFamilyControlGroup);
                Controls.Add(_fontSize);
                Controls.Add(_fontStyle);
                Controls.Add(_fontWeight);
                if (_showFontColor)
                {
                    Controls.Add(_fontColor);
                }
                Controls.Add(_fontDecoration);

                PopulateFontFamily(_styleDesigner == null ? _styleDesignerEx.Font.FontFamily : _styleDesigner.ComputedStyle.Font.FontFamily);

                _isInitialized = true;
            }
        }

        /// <summary>
        /// Does nothing when the owner is not sited or no IComponentChangeService is available.
        /// Member and old/new values are passed as null, so listeners learn only that the owner
        /// changed.
        /// </summary>
        private void RaiseComponentChanged()
        {
            if (_owner == null || _owner.Site == null)
                return;

            if (!(_owner.Site.GetService(typeof(IComponentChangeService))
                    is IComponentChangeService componentChangeService))
                return;

            componentChangeService.OnComponentChanged(_owner, null, null, null);
        }

        // ExpressionEditor value has changed callback
        private void OnExpressionEditorChangedCallback(object sender, EventArgs e)
        {
            // Skips events raised while the editors are being created and bound.
            if (!_isInitialized)
                return;
            if (_styleDesigner != null)
            {
                // Any of the four font parts rebuilds the whole font from all four current values,
                // because the font is set as one value; the family comes from
                // _fontFamilyExpression rather than from an editor.
                if (sender == _fontStyle || sender == _fontFamily || sender == _fontSize || sender == _fontWeight)
                {
                    FontDesigner font = new FontDesigner(_fontStyle.ValueAsExpression, _fontFamilyExpression, _fontSize.ValueAsExpression, _fontWeight.ValueAsExpression);
                    _styleDesigner.FontProperty.SetValue(_styleDesigner, font);
                }
                else if (sender == _fontColor)
                    _styleDesigner.ColorProperty.SetValue(_styleDesigner, _fontColor.ValueAsExpression);
                else if (sender == _fontDecoration)
                    _styleDesigner.TextDecorationProperty.SetValue(_styleDesigner, _fontDecoration.ValueAsExpression);
            }
            else //use styleDesignerEx
            {
                if (sender == _fontStyle || sender == _fontFamily || sender == _fontSize || sender == _fontWeight)
                {
                    // Updates the existing font object of the StyleDesignerEx with all four
                    // current values.
                    _styleDesignerEx.Font.Update(_fontStyle.ValueAsExpression, _fontFamilyExpression, _fontSize.ValueAsExpression, _fontWeight.ValueAsExpression);
                }
                else if (sender == _fontColor)
                    _styleDesignerEx.Color = _fontColor.ValueAsExpression;
                else if (sender == _fontDecoration)
                    _styleDesignerEx.TextDecoration = _fontDecoration.ValueAsExpression;
            }
            
            // Embedding panels that pass false get no ComponentChanged notification from here.
            if (!_handleComponentChanged)
                return;

            RaiseComponentChanged();
        }


        // --- RebindStyle ----------
        public void RebindStyle(StyleDesigner styleDesigner)
        {
            // Rebuilds the whole panel against the new style; the recreated combo starts empty, so
            // PopulateFontFamily fills it again.
            _styleDesigner = styleDesigner;
            InitializeComponent();
        }

        public void RebindStyle(StyleDesignerEx styleDesigner)
        {
            _styleDesignerEx = styleDesigner;
            InitializeComponent();
        }

        /// <summary>
        /// Clears the cache before the base layout so that DoLayout recomputes positions for the
        /// current client size.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            LayoutEventArgs args = levent;

            _cachedLayoutSize = Size.Empty;

            base.OnLayout(args);

            DoLayout();
        }

        /// <summary>
        /// Computes positions only when initialized and the cache is empty, otherwise returns the
        /// cached size. Each row splits the width left of the indention into two halves minus half
        /// the gutter. For example, with a client width of 300, an indention of 10 and a gutter of
        /// 8, lineWidth = 290 / 2 - 4 = 141, so the left control spans 10..151 and the right one
        /// starts at 159 and ends at 300.
        /// </summary>
        Size DoLayout()
        {
            if (_isInitialized && _cachedLayoutSize.IsEmpty)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    Size desiredSize = _fontFamilyControlGroup.GetDesiredSize(Size);
                    int tmaxIndention = LayoutUtils.GetIndention(ControlRendering, _fontFamilyControlGroup);
                    int maxIndention = tmaxIndention;

                    int localGutter;
                    int localGap;
                    int lineWidth;
                    int top;

                    // 1 line
                    localGutter = LayoutUtils.GetGutter(ControlRendering, _fontFamilyControlGroup, _fontSize);
                    // The heading label always exists, so its gap is used as the top margin even
                    // when the heading is hidden.
                    localGap = LayoutUtils.GetGap(ControlRendering, _label, _fontFamilyControlGroup);
                    lineWidth = ((ClientSize.Width - maxIndention) / 2) - (localGutter / 2);
                    top = localGap;
                    if (_showTopLabel)
                    {
                        // The heading's height is added only when the heading is part of Controls.
                        top += _label.Bottom;
                    }

                    _fontFamilyControlGroup.SetBounds(maxIndention, top, lineWidth, desiredSize.Height);
                    // Height is 0 but not in BoundsSpecified, so the editor keeps its own height;
                    // the next row is placed from its Bottom.
                    _fontSize.SetBounds(_fontFamilyControlGroup.Right + localGutter, top, lineWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

                    // 2 line
                    top = _fontSize.Bottom + LayoutUtils.GetGap(ControlRendering, _fontSize, _fontStyle);
                    localGutter = LayoutUtils.GetGutter(ControlRendering, _fontStyle, _fontWeight);
                    lineWidth = ((ClientSize.Width - maxIndention) / 2) - (localGutter / 2);
                    _fontStyle.SetBounds(maxIndention, top, lineWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                    _fontWeight.SetBounds(_fontStyle.Right + localGutter, top, lineWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

                    // 3 line
                    if (_showFontColor)
                    {
                        top = _fontWeight.Bottom + LayoutUtils.GetGap(ControlRendering, _fontWeight, _fontColor);
                        localGutter = LayoutUtils.GetGutter(ControlRendering, _fontColor, _fontDecoration);
                    }
                    else
                    {
                        // Without the color row, the decoration editor takes the full width, so no
                        // gutter is needed.
                        top = _fontWeight.Bottom + LayoutUtils.GetGap(ControlRendering, _fontWeight, _fontDecoration);
                        localGutter = 0;
                    }

                    lineWidth = ((ClientSize.Width - maxIndention) / 2) - (localGutter / 2);
                    if (_showFontColor)
                    {
                        _fontColor.SetBounds(maxIndention, top, lineWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                        _fontDecoration.SetBounds(_fontColor.Right + localGutter, top, lineWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                    }
                    else
                    {
                        _fontDecoration.SetBounds(maxIndention, top, ClientSize.Width - maxIndention, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                    }

                    top = _fontDecoration.Bottom;

                    // Reported size keeps the current width; the height is the bottom of the last
                    // row.
                    _cachedLayoutSize = new Size(Width, top);
                }
            }
            return _cachedLayoutSize;
        }

        /// <summary>
        /// Ignores availableSize and returns the layout result, which is Size.Empty before
        /// initialization finishes.
        /// </summary>
        public override Size GetDesiredSize(Size availableSize)
        {
            return DoLayout();
        }

        // --- FontFamily preview functions ----------
        private void OnFontFamilyDrawItem(object sender, DrawItemEventArgs e)
        {
            // A selected item gets the selection color, an outline and a vertical divider at
            // AbWidth - 1 that separates the sample strip from the name.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                Rectangle rectangle = e.Bounds;

                using (Brush standardBrush = new SolidBrush(ControlRendering.Colors.Selected))
                {
                    e.Graphics.FillRectangle(standardBrush, rectangle);
                }

                // Shrinking by one pixel keeps the outline's right and bottom edges inside the
                // item bounds.
                rectangle.Height--;
                rectangle.Width--;

                using (Pen standardPen = new Pen(ControlRendering.Colors.SelectedText))
                {
                    e.Graphics.DrawRectangle(standardPen, rectangle);
                    e.Graphics.DrawLine(standardPen, AbWidth - 1, rectangle.Location.Y, AbWidth - 1, rectangle.Location.Y + rectangle.Height);
                }
            }
            else
            {
                e.DrawBackground();
            }

            // Guards against index -1 and against items that are not ExpressionInfo.
            if (e.Index >= 0
                    && e.Index < _fontFamily.Items.Count
                    && _fontFamily.Items[e.Index] is ExpressionInfo expressionInfoItem)
            {
                string name = "";
                var service = _serviceProvider.GetService<IExpressionEvaluatorService>();
                // The name used for the sample font is the evaluated expression when an evaluator
                // service exists, else the converter's text.
                if (service != null)
                {
                    name = Convert.ToString(service.Evaluate(expressionInfoItem));
                }
                else
                {
                    name = _fontFamilyConverter.ConvertToString(expressionInfoItem);
                }

                // Index 0 is the expression entry: it gets no sample and shows the localized
                // expression label. Other items draw "ab" in their font and then show the
                // converter's text.
                if (e.Index != 0)

                {
                    using (Brush standardBrush = new SolidBrush(ControlRendering.Colors.SelectedText))
                    {
                        e.Graphics.TextRenderingHint = TextRenderingHint.SystemDefault;
                        RectangleF abRect = new RectangleF(e.Bounds.X, e.Bounds.Y, AbWidth, e.Bounds.Height);
                        DrawSampleText(name, e, "ab", standardBrush, abRect);
                    }

                    name = _fontFamilyConverter.ConvertToString(expressionInfoItem);
                }
                else
                {
                    name = CommonResources.ValueExpression;
                }

                using (Brush standardBrush = new SolidBrush(ControlRendering.Colors.WindowText))
                {
                    RectangleF textRect = new RectangleF(AbWidth, e.Bounds.Y, e.Bounds.Width - AbWidth, e.Bounds.Height);
                    e.Graphics.DrawString(name, e.Font, standardBrush, textRect);
                }
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Draws the sample centered in the given strip, using right-to-left order when the control
        /// is right-to-left. Nothing is drawn if the name is not in FontFamilyHelper.NameList. The
        /// style is passed through ValidateStyle before the 10 pt preview font is built.
        /// </summary>
        private void DrawSampleText(string name, DrawItemEventArgs e, string sampleText, Brush abBrush, RectangleF abBounds)
        {
            using StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Center;
            format.FormatFlags = StringFormatFlags.NoWrap;

            if (RightToLeft == RightToLeft.Yes)
            {
                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }

            // Draw characters in the drawn font if the font exists on client
            // system.
            if (!FontFamilyHelper.NameList.Contains(name))
            {
                return;
            }
            FontStyle style = FontFamilyHelper.ValidateStyle(name, FontStyle.Regular);

            using Font previewFont = new Font(name, 10, style);
            e.Graphics.DrawString(sampleText, previewFont, abBrush, abBounds, format);
        }

        // -- OnFontFamilySelectionChangeCommitted ----------
        private void OnFontFamilySelectionChangeCommitted(object sender, EventArgs e)
        {
            // If the FontFamily is expression - prepare expression to see it
            if (_fontFamily.SelectedIndex == 0)
            {
                // Choosing index 0 opens the expression dialog, seeded with the current family
                // expression unless the combo text is null.
                ExpressionForm expressionForm = new ExpressionForm(_host);
                string oldExpression = _fontFamilyConverter.ConvertToString(_fontFamilyExpression);

                string oldText = _fontFamily.Text;
                if (oldText == null)
                {
                    expressionForm.Expression = string.Empty;
                }
                else
                {
                    expressionForm.Expression = oldExpression;
                }

                string result;
                // On OK, the parsed expression replaces item 0. On cancel, the old text is
                // restored and the method returns without changing the font.
                if ((_host.GetService(typeof(IUIService)) as IUIService).ShowDialog(expressionForm) == DialogResult.OK)
                {
                    result = expressionForm.Expression;
                    _fontFamily.Items[0] = _fontFamilyConverter.ConvertFrom(result) as ExpressionInfo;
                }
                else
                {
                    result = oldExpression;
                    _fontFamily.Text = result;
                    _fontFamily.Focus();
                    return;
                }

                _fontFamily.Text = result;
            }

            // The selected entry becomes the family written to the font. Index 0 holds the
            // expression entry, so after the dialog this reads the new expression.
            _fontFamilyExpression = _fontFamily.Items[_fontFamily.SelectedIndex] as ExpressionInfo;
            // Passing _fontFamily as sender makes the callback rebuild the font with the new
            // family.
            _fontFamily.Focus();
            OnExpressionEditorChangedCallback(_fontFamily, null);
        }

        // -- Populate ----------
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Checked in _fontFamily")]
        private void PopulateFontFamily(ExpressionInfo initialValue)
        {
            // The initial value is stored even when the combo is already filled; filling happens
            // only once for each new combo.
            _fontFamilyExpression = initialValue;
            if (_fontFamily == null)
                return;
            if (_fontFamily.Items.Count > 0)
                return;

            // Index 0 is reserved for the expression entry and starts as an empty string
            // expression.
            _fontFamily.Items.Add(ExpressionInfo.Parse(string.Empty, ExpressionResultType.String));

            var typeConverter = _fontFamilyConverter.GetStandardValues();

            // Go the the list control and populate the control with values
            bool fontFamilyExpressionFound = false;
            foreach (ExpressionInfo item in typeConverter)
            {
                _fontFamily.Items.Add(item);
                // Items are compared to the initial value with ==.
                if (item == _fontFamilyExpression)
                {
                    fontFamilyExpressionFound = true;
                }
            }

            // A family not among the standard values takes the place of the placeholder, so it
            // shows as the expression entry.
            if (!fontFamilyExpressionFound)
            {
                _fontFamily.Items[0] = _fontFamilyExpression;
            }
            _fontFamily.Text = _fontFamilyConverter.ConvertToString(_fontFamilyExpression);
        }

        /// <summary>
        /// A new ControlRendering is created on every access, so each layout or drawing call works
        /// with a fresh instance.
        /// </summary>
        private ControlRendering ControlRendering
        {
            get
            {
                return new ControlRendering(ServiceProvider, null);
            }
        }
        private IServiceProvider ServiceProvider
        {
            get
            {
                return _serviceProvider;
            }
        }

    }
}
