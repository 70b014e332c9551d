/*
 * Base view for text box editors that wraps the editor element's TextBox, draws state-dependent
 * borders and backgrounds, and can underline an empty, unfocused box. ApplyStyle turns a
 * TextBoxStyles theme into named styles for default, hot, focused, disabled and three read-only
 * variants. GetActualStyle picks one of them from the enabled, focus, hot and read-only state, and
 * UpdateStyle copies it into the "TextBox" dynamic style. ReadOnly passes through to the text box
 * element and toggles the buttons' enabled state.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Input;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using C1.Win.C1Themes;

internal abstract class TextBoxView : InputEditorViewBase, ITextBoxBaseView, IInputEditorViewBase, IAccessibleElementsHolder
{
    /// <summary>
    /// Taken from EditorElement with as, and the members below use it without null checks, so the
    /// editor element must implement IInputTextBoxElement.
    /// </summary>
    private readonly IInputTextBoxElement _inputTextBoxElement;

    private bool _markEmpty;

    /// <summary>
    /// Red until ApplyStyle replaces it with the theme's MarkEmptyColor.
    /// </summary>
    private Color _markEmptyColor = Color.Red;

    /// <summary>
    /// Read only by ApplyStyle, where None gives zero border thickness to every state style; a
    /// change takes effect on the next ApplyStyle.
    /// </summary>
    public System.Windows.Forms.BorderStyle BorderStyle { get; set; } = System.Windows.Forms.BorderStyle.FixedSingle;

    public TextBoxView(ButtonsSettings buttonsSettings = null)
        : base(buttonsSettings)
    {
        _inputTextBoxElement = EditorElement as IInputTextBoxElement;
    }

    public System.Windows.Forms.TextBox GetTextBox()
    {
        return _inputTextBoxElement.TextBox;
    }

    public bool MarkEmpty
    {
        get
        {
            return _markEmpty;
        }
        set
        {
            if (_markEmpty != value)
            {
                _markEmpty = value;
                Invalidate();
            }
        }
    }

    public bool ReadOnly
    {
        get
        {
            return _inputTextBoxElement.ReadOnly;
        }
        set
        {
            if (_inputTextBoxElement.ReadOnly != value)
            {
                _inputTextBoxElement.ReadOnly = value;
                if (!value)
                {
                    GetForegroundWindow();
                }

                ChangeEnabledButtonState(!value);
                Invalidate();
            }
        }
    }

    /// <summary>
    /// After normal rendering, draws a dotted line along the bottom edge of the text element only
    /// while MarkEmpty is on, the inner TextBox lacks focus and its text is null or empty.
    /// </summary>
    public override void Render(Graphics graphics, Rectangle bounds)
    {
        base.Render(graphics, bounds);
        if (MarkEmpty && !_inputTextBoxElement.TextBox.Focused && string.IsNullOrEmpty(_inputTextBoxElement.TextBox.Text))
        {
            Rectangle inputBounds = _inputTextBoxElement.Bounds;
            Pen pen = new Pen(_markEmptyColor);
            pen.DashStyle = DashStyle.Dot;
            using (Pen drawPen = pen)
            {
                graphics.DrawLine(drawPen, inputBounds.X, inputBounds.Bottom, inputBounds.Right, inputBounds.Bottom);
            }
        }
    }

    public override void ApplyStyle(BaseStyle newBaseStyle)
    {
        base.ApplyStyle(newBaseStyle);
        TextBoxStyles baseStyle = newBaseStyle as TextBoxStyles;
        Style.Name = "TextBox";
        Style.Font = baseStyle.Font;
        // One thickness is applied to all seven state styles, so the border width never changes
        // with state. HotReadonly and FocusedReadonly take the read-only colors but the Hot and
        // Focused border colors.
        Thickness thickness = ((BorderStyle == System.Windows.Forms.BorderStyle.None) ? ((Thickness)0) : baseStyle.Border);
        Style.Border = thickness;
        // The TextArea style is created only on the first call; later calls just update its
        // padding.
        if (_inputTextBoxElement.Style == null)
        {
            _inputTextBoxElement.Style = new Style
            {
                Name = "TextArea"
            };
        }

        _inputTextBoxElement.Style.Padding = baseStyle.Padding;
        _markEmptyColor = baseStyle.MarkEmptyColor;
        _inputTextBoxElement.PlaceHolderColor = baseStyle.Disabled.ForeColor;
        Style style = CreateStyle("Default");
        baseStyle.Default.ApplyToStyle(style);
        style.Border = thickness;
        Style style2 = CreateStyle("Hot");
        baseStyle.Hot.ApplyToStyle(style2);
        style2.Border = thickness;
        Style style3 = CreateStyle("Focused");
        baseStyle.Focused.ApplyToStyle(style3);
        style3.Border = thickness;
        Style style4 = CreateStyle("Disabled");
        baseStyle.Disabled.ApplyToStyle(style4);
        style4.Border = thickness;
        Style style5 = CreateStyle("Readonly");
        baseStyle.Readonly.ApplyToStyle(style5);
        style5.Border = thickness;
        Style style6 = CreateStyle("HotReadonly");
        baseStyle.Readonly.ApplyToStyle(style6);
        style6.BorderColor = style2.BorderColor;
        style6.Border = thickness;
        Style style7 = CreateStyle("FocusedReadonly");
        baseStyle.Readonly.ApplyToStyle(style7);
        style7.BorderColor = style3.BorderColor;
        style7.Border = thickness;
    }

    /// <summary>
    /// Precedence is disabled, then focused, then hot, then plain read-only, then Default. The
    /// focused and hot branches pick the read-only variant when IsReadOnlyStyle is set, so an
    /// enabled, unfocused, hot, read-only box gets HotReadonly. Other names yield null.
    /// </summary>
    protected override Style GetActualStyle(string styleName)
    {
        if (styleName == "TextBox")
        {
            Style result = GetStyle("Default");
            if (!IsEnabled)
            {
                result = GetStyle("Disabled");
            }
            else if (_inputTextBoxElement.TextBox.Focused)
            {
                result = (_inputTextBoxElement.IsReadOnlyStyle ? GetStyle("FocusedReadonly") : GetStyle("Focused"));
            }
            else if (IsHot)
            {
                result = (_inputTextBoxElement.IsReadOnlyStyle ? GetStyle("HotReadonly") : GetStyle("Hot"));
            }
            else if (_inputTextBoxElement.IsReadOnlyStyle)
            {
                result = GetStyle("Readonly");
            }

            return result;
        }

        return null;
    }

    /// <summary>
    /// Only the "TextBox" dynamic style is filled here; every other name goes to the base.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle dynamic, Element element)
    {
        if (dynamic.Name == "TextBox")
        {
            Style actualStyle = GetActualStyle(dynamic.Name);
            dynamic.BackBrushProvider = actualStyle.BackBrushProvider;
            dynamic.ForeColor = actualStyle.ForeColor;
            dynamic.Border = actualStyle.Border;
            dynamic.BorderBrush = actualStyle.BorderBrush;
            return true;
        }

        return base.UpdateStyle(dynamic, element);
    }

    bool ITextBoxBaseView.Focused
    {
        get
        {
            return Focused;
        }
    }
}
