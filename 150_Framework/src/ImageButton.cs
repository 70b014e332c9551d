/*
 * Draws a Windows Forms button whose face shows an image and text, either laid out together along
 * an attachment side or aligned separately. Each appearance property stores its value and usually
 * repaints when the value changes; some setters also call hh. Painting starts in gs, which builds
 * a ButtonRenderState from the renderer returned by GetTheme and the palette from gw(aq). It then
 * passes the client rectangle through state.oq and state.or, and PaintContent draws the
 * background, image and text. GetPreferredSize repeats the same image choice and text style to
 * measure the content. The Return key raises Click in OnKeyDown and is dropped in OnKeyPress.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Views.Controls;
using GrapeCity.Framework.Drawing.Renders;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Drawing;
using ButtonState = GrapeCity.Framework.Views.Controls.ButtonState;

/// <summary>
/// 封装一个普通的按钮
/// </summary>
internal class ImageButton : ButtonBase
{
    /// <summary>
    /// ButtonAccessibleObject
    /// </summary>
    public class ButtonAccessibleObject : ButtonBase.ButtonBaseAccessibleObject
    {
        /// <summary>
        /// public ButtonAccessibleObject
        /// </summary>
        public ButtonAccessibleObject(ImageButton owner) : base(owner) { }

        /// <summary>Gets the role for the accessible object.</summary>
        public override AccessibleRole Role
        {
            get
            {
                return AccessibleRole.PushButton;
            }
        }

        /// <summary>Gets the default action for the button.</summary>
        public override string DefaultAction
        {
            get
            {
                return "Press";
            }
        }
    }
    /// <summary>
    /// Each call builds a fresh ButtonAccessibleObject bound to this button.
    /// </summary>
    protected override System.Windows.Forms.AccessibleObject gr()
    {
        return new ImageButton.ButtonAccessibleObject(this);
    }

    private bool isChecked;

    /// <summary>
    /// Checked is read by CreateTextFormat, which makes the painted text italic. GetPreferredSize
    /// builds its own style without Italic, so toggling Checked changes the look but not the
    /// measured size.
    /// </summary>
    public bool Checked
    {
        get
        {
            return this.isChecked;
        }
        set
        {
            if (this.isChecked != value)
            {
                this.isChecked = value;
                this.Refresh();
            }
        }
    }

    private System.Drawing.Image buttonImage;

    /// <summary>
    /// 图片
    /// </summary>
    public Image ButtonImage
    {
        get
        {
            // With no direct image, the getter falls back to the list image at ImageIndex, so it
            // reports the list image when only a list is set.
            if (this.buttonImage == null && this.imageList != null && this.ImageIndex != -1)
            {
                return this.imageList.Images[this.ImageIndex];
            }
            return this.buttonImage;
        }

        set
        {
            if (this.buttonImage != value)
            {
                this.buttonImage = value;
                // A non-null direct image takes over from the list. The list is cleared first, and
                // that setter sets the index to 0; only then is the index set to -1, so this order
                // leaves it at -1. Assigning null leaves any list settings as they are.
                if (this.buttonImage != null)
                {
                    ImageListSource = null;
                    this.ImageIndex = -1;
                }
                this.hh(EventArgs.Empty);
                this.Refresh();
            }
        }
    }

    private int imageIndex;

    /// <summary>
    /// 列表中图像的索引
    /// </summary>
    public int ImageIndex
    {
        get
        {
            return this.imageIndex;
        }
        set
        {
            // Any negative value is stored as -1, meaning no list image, and returns before hh or
            // Refresh run.
            if (value <= -1)
            {
                this.imageIndex = -1;
                return;
            }
            if (this.imageIndex != value)
            {
                // With a list attached, the index is clamped to the list: an empty list gives -1,
                // and for a list of 3 images a value of 7 is stored as 2. Without a list, the
                // value is kept as given and nothing is repainted.
                if (this.imageList != null)
                {
                    if (this.imageList.Images.Count == 0)
                    {
                        this.imageIndex = -1;
                        return;
                    }
                    if (value >= this.imageList.Images.Count)
                    {
                        this.imageIndex = this.imageList.Images.Count - 1;
                    }
                    else
                    {
                        this.imageIndex = value;
                    }
                    this.hh(EventArgs.Empty);
                    this.Refresh();
                    return;
                }
                this.imageIndex = value;
            }
        }
    }

    /// <summary>
    /// NonSerialized keeps the image list out of binary serialization of the button.
    /// </summary>
    [NonSerialized]
    private ImageList imageList;

    /// <summary>
    /// 图像列表
    /// </summary>
    public ImageList ImageListSource
    {
        get
        {
            return this.imageList;
        }
        set
        {
            if (this.imageList != value)
            {
                this.imageList = value;
                // Removing the list resets the index to 0. A new list pulls an out-of-range index
                // down to its last position: index 5 with 2 images becomes 1, and an empty list
                // gives -1.
                if (this.imageList == null)
                {
                    this.imageIndex = 0;
                }
                else if (this.imageIndex >= this.imageList.Images.Count)
                {
                    this.imageIndex = this.imageList.Images.Count - 1;
                }
                // Attaching a list clears the direct image, so the list image is what PaintContent
                // draws.
                if (this.imageList != null)
                {
                    this.buttonImage = null;
                }
                this.hh(EventArgs.Empty);
                this.Refresh();
            }
        }
    }

    /// <summary>
    /// Selects between two layouts. The combined layout uses ImageTextAlign, ImageAttach and
    /// ImageSpacing; the separate layout uses ImageAlign and TextAlign. Each of those setters
    /// repaints only while the layout that reads its value is active.
    /// </summary>
    private bool imageWithText = true;

    /// <summary>
    /// 是否使用文本图像相对线
    /// </summary>
    public virtual bool ImageWithText
    {
        get
        {
            return this.imageWithText;
        }
        set
        {
            if (this.imageWithText != value)
            {
                this.imageWithText = value;
                this.hh(EventArgs.Empty);
                this.Refresh();
            }
        }
    }

    private ContentAlignment imageAlign = ContentAlignment.MiddleCenter;

    /// <summary>
    /// 前景图像与给定按钮控件的水平方向对齐方式
    /// </summary>
    public virtual ContentAlignment ImageAlign
    {
        get
        {
            return this.imageAlign;
        }
        set
        {
            if (this.imageAlign != value)
            {
                this.imageAlign = value;
                // Only the separate layout reads ImageAlign, so no repaint happens in combined
                // mode. The stored value shows once ImageWithText is set to false, since that
                // setter repaints.
                if (!this.ImageWithText)
                {
                    this.Refresh();
                }
            }
        }
    }

    private ContentAlignment textAlign = ContentAlignment.MiddleCenter;

    /// <summary>
    /// 文本与按钮的对齐方式
    /// </summary>
    public virtual ContentAlignment TextAlign
    {
        get
        {
            return this.textAlign;
        }
        set
        {
            if (this.textAlign != value)
            {
                this.textAlign = value;
                if (!this.ImageWithText)
                {
                    this.Refresh();
                }
            }
        }
    }

    private ContentAlignment imageTextAlign = ContentAlignment.MiddleCenter;

    /// <summary>
    /// 前景图像与给定按钮控件的垂直对齐方式
    /// </summary>
    public virtual ContentAlignment ImageTextAlign
    {
        get
        {
            return this.imageTextAlign;
        }
        set
        {
            if (this.imageTextAlign != value)
            {
                this.imageTextAlign = value;
                if (this.ImageWithText)
                {
                    this.Refresh();
                }
            }
        }
    }

    private GrapeCity.Framework.Drawing.AttachAlignment imageAttach = AttachAlignment.Bottom;

    /// <summary>
    /// 图像与文本的关联对齐方式
    /// </summary>
    public virtual AttachAlignment ImageAttach
    {
        get
        {
            return this.imageAttach;
        }
        set
        {
            if (this.imageAttach != value)
            {
                this.imageAttach = value;
                // ImageAttach and ImageSpacing also feed MeasureImageWithText in GetPreferredSize,
                // and their setters call hh. ImageTextAlign does not feed it, and its setter calls
                // no hh.
                if (this.ImageWithText)
                {
                    this.hh(EventArgs.Empty);
                    this.Refresh();
                }
            }
        }
    }

    private int imageSpacing = 2;

    /// <summary>
    /// 图像与文本的关联间距
    /// </summary>
    public virtual int ImageSpacing
    {
        get
        {
            return this.imageSpacing;
        }
        set
        {
            if (this.imageSpacing != value)
            {
                this.imageSpacing = value;
                if (this.ImageWithText)
                {
                    this.hh(EventArgs.Empty);
                    this.Refresh();
                }
            }
        }
    }

    /// <summary>
    /// Declared with new, so it hides the Control member of the same name for code holding an
    /// ImageButton reference. Painting and measuring both map it to HotkeyPrefix.Show or
    /// HotkeyPrefix.None.
    /// </summary>
    private bool showKeyboardCues = true;

    /// <summary>
    /// 是否显示助记符
    /// </summary>
    public new virtual bool ShowKeyboardCues
    {
        get
        {
            return this.showKeyboardCues;
        }
        set
        {
            if (this.showKeyboardCues != value)
            {
                this.showKeyboardCues = value;
                this.hh(EventArgs.Empty);
                this.Refresh();
            }
        }
    }

    /// <summary>
    /// CreateRenderState ORs IsDefault with ba into state.cay, while GetPreferredSize copies only
    /// ba.
    /// </summary>
    private bool isDefault = false;

    [DefaultValue(false)]
    public bool IsDefault
    {
        get
        {
            return this.isDefault;
        }
        set
        {
            if (this.isDefault != value)
            {
                this.isDefault = value;
                this.Refresh();
            }
        }
    }

    /// <summary>
    /// Within this class, only PaintContent reads this, and only when the state's renderer is a
    /// ThemedRenderer. In that case a false value makes it pass BackColor and the bounds to
    /// BackgroundRenderer.h before the background image is drawn.
    /// </summary>
    private bool showBackground = true;

    /// <summary>
    /// 是否背景透明
    /// </summary>
    public bool ShowBackground
    {
        get
        {
            return this.showBackground;
        }
        set
        {
            if (this.showBackground != value)
            {
                this.showBackground = value;
                this.Refresh();
            }
        }
    }

    /// <summary>
    /// When set, PaintContent moves the content rectangle one pixel right and down whenever the
    /// palette contains BorderColors.b. gw produces that value for the Checked and Pushed states.
    /// </summary>
    private bool shiftOnPress = false;

    /// <summary>
    /// 按下时是否偏移内容
    /// </summary>
    public bool ShiftOnPress
    {
        get
        {
            return this.shiftOnPress;
        }
        set
        {
            if (this.shiftOnPress != value)
            {
                this.shiftOnPress = value;
                this.Refresh();
            }
        }
    }

    /// <summary>
    /// Copied into style.Effect by both CreateTextFormat and GetPreferredSize.
    /// </summary>
    private TextEffect textEffectStyle = TextEffect.Both;

    /// <summary>
    /// 文字效果
    /// </summary>
    public TextEffect TextEffectStyle
    {
        get
        {
            return this.textEffectStyle;
        }
        set
        {
            if (this.textEffectStyle != value)
            {
                this.textEffectStyle = value;
                this.Refresh();
            }
        }
    }

    /// <summary>
    /// 重写的引发 KeyDown 事件
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        // Return raises Click after the base handling unless Alt or Control is held. Shift is not
        // checked, so Shift+Return also clicks.
        if (e.KeyCode == Keys.Return && !e.Alt && !e.Control)
        {
            OnClick(EventArgs.Empty);
        }
    }

    /// <summary>
    /// 重写的引发 KeyPress 事件
    /// </summary>
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        // Returning before base.OnKeyPress keeps the KeyPress event from being raised for the
        // Return character, which OnKeyDown has already turned into a click.
        if (e.KeyChar == '\r')
        {
            return;
        }
        base.OnKeyPress(e);
    }

    /// <summary>
    /// 绘制
    /// </summary>
    protected override void gs(PaintContextEventArgs e)
    {
        // The renderer and the palette from gw(aq) are set on the state before any drawing,
        // because PaintContent reads state.a and state.cbb.
        ButtonRenderState state = this.CreateRenderState(this.GetTheme());
        state.cbb = this.gw(aq);
        // Starts from the whole client area; state.oq receives this full rectangle, and state.or
        // returns the rectangle PaintContent draws into.
        Rectangle bounds = new Rectangle(0, 0, Width, Height);

        state.oq(e.Context.e, bounds);
        bounds = state.or(bounds);

        this.PaintContent(state, e.Context.e, bounds);
    }

    /// <summary>
    /// 获取按钮渲染器
    /// </summary>
    protected virtual ItemRenderer GetTheme()
    {
        // Overriding this changes the renderer used for painting only, because gw and
        // GetPreferredSize call w.a(this) directly.
        return this.w.a(this);
    }

    private void PaintContent(ButtonRenderState state, Graphics graphics, Rectangle bounds)
    {
        // 不支持背景透明
        if (!this.ShowBackground && state.a is ThemedRenderer)
        {
            BackgroundRenderer.h(graphics, BackColor, bounds);
        }
        // The background image is laid out over the bounds as received, before the bi adjustment
        // and the press offset that follow.
        ImageHelper.DrawImageLayout(graphics, BackgroundImage, bounds, BackgroundImageLayout);

        bounds = RectangleHelper.b(bounds, bi);

        if ((state.cbb & BorderColors.b) == BorderColors.b && ShiftOnPress)
        {
            bounds.Offset(1, 1);
        }

        // 只绘制可有的维数
        if (!BackgroundRenderer.a(bounds))
        {
            // When BackgroundRenderer.a rejects the adjusted rectangle, neither the image nor the
            // text is drawn.
            return;
        }

        System.Drawing.Image image = ButtonImage;
        // The list entry at ImageIndex is used whenever the index lies within the list; otherwise
        // the ButtonImage result stands.
        if (ImageListSource != null && ImageIndex >= 0 && ImageIndex < ImageListSource.Images.Count)
        {
            image = ImageListSource.Images[this.ImageIndex];
        }

        // 使图像启用时为常规版本，不启用时为灰度版本
        if (!bf && (image != null))
        {
            image = ImageHelper.ToGrayscale(image);
        }

        // The text style carries the hotkey, bold, italic and effect settings into whichever
        // layout runs below.
        TextStyle style = this.CreateTextFormat();

        // 使用相对线的图像文本布局
        if (ImageWithText)
        {
            // Combined mode draws the image and text in one call and returns, so ImageAlign and
            // TextAlign are not consulted in this mode.
            global::ImageWithText.DrawImageWithText(graphics, bounds, image, Text, Font, style, gz(), ImageTextAlign, ImageAttach, ImageSpacing);
            return;
        }

        // 绘制图像
        ImageHelper.DrawImageAligned(graphics, image, bounds, ImageAlign, ImageSizeMode.Normal);

        // 绘制文本
        TextRenderer2.a(graphics, Text, Font, bounds, TextAlign, style, gz());
    }

    /// <summary>
    /// 创建绘制状态
    /// </summary>
    protected virtual ButtonRenderState CreateRenderState(ItemRenderer parent)
    {
        ButtonRenderState state = new ButtonRenderState();
        // Either ba or IsDefault sets state.cay. PaintContent later tests state.a for
        // ThemedRenderer, so the renderer passed in here decides the ShowBackground branch.
        state.cay = this.ba || IsDefault;
        state.b = this.au;
        state.h = this.bi;
        state.a = parent;
        return state;
    }

    /// <summary>
    /// 获取文本绘制格式
    /// </summary>
    protected virtual TextStyle CreateTextFormat()
    {
        TextStyle style = TextStyle.Default;
        // Text is always bold. ShowKeyboardCues picks the hotkey prefix, and Checked adds italic.
        style.HotkeyPrefix = this.ShowKeyboardCues ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
        style.Visible = true;
        style.Bold = true;

        style.Italic = this.Checked;
        style.Effect = this.TextEffectStyle;           // 启用文字效果

        return style;
    }

    /// <summary>
    /// 重写的引发 TextChanged 事件
    /// </summary>
    protected override void OnTextChanged(EventArgs e)
    {
        // OnLayout runs before base.OnTextChanged, so Layout is raised before TextChanged
        // subscribers run.
        OnLayout(EventArgs.Empty);
        base.OnTextChanged(e);
    }

    /// <summary>
    /// 获取控件占用的显示维数
    /// </summary>
    protected override Size GetPreferredSize(Size proposedSize)
    {
        Size sz = Size.Empty;
        Image image = this.ButtonImage;

        // Uses the same image choice as PaintContent, so the measured image matches the painted
        // one.
        if (ImageListSource != null && ImageIndex >= 0 && ImageIndex < ImageListSource.Images.Count)
        {
            image = ImageListSource.Images[this.ImageIndex];
        }

        // Mirrors CreateTextFormat except that Italic is not set, so Checked does not enter the
        // measurement.
        TextStyle style = TextStyle.Default;
        style.HotkeyPrefix = this.ShowKeyboardCues ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
        style.Visible = true;
        style.Bold = true;
        style.Effect = this.TextEffectStyle;

        // 使用相对线的图像文本布局
        if (ImageWithText)
        {
            sz = global::ImageWithText.MeasureImageWithText(sz, image, Text, Font, style, ImageAttach, ImageSpacing);
        }
        else
        {
            // Separate layout takes the larger of each dimension: a 16x16 image with 40x12 text
            // gives 40x16.
            Size s1 = (image != null) ? image.Size : Size.Empty;
            Size s2 = TextRenderer2.g(Text, Font, style);

            sz.Width = s2.Width > s1.Width ? s2.Width : s1.Width;
            sz.Height = s2.Height > s1.Height ? s2.Height : s1.Height;
        }

        ButtonRenderState state = new ButtonRenderState();
        // Here the palette is chosen by plain assignment, so the last matching test wins. Hover
        // overrides Checked and Inactive, and Pushed counts only together with Hover, giving
        // BorderColors.b.
        if ((aq & ButtonState.Inactive) == ButtonState.Inactive)
        {
            state.cbb = BorderColors.d;
        }
        if ((aq & ButtonState.Checked) == ButtonState.Checked)
        {
            state.cbb = BorderColors.b;
        }
        if ((aq & ButtonState.Hover) == ButtonState.Hover)
        {
            state.cbb = BorderColors.c;
        }
        if ((aq & ButtonState.Pushed) == ButtonState.Pushed && (aq & ButtonState.Hover) == ButtonState.Hover)
        {
            state.cbb = BorderColors.b;
        }
        state.cay = ba;
        state.b = au;
        state.h = bi;
        state.a = w.a(this);

        // The content size is passed through state.os and then RectangleHelper.a with bi, and the
        // resulting size is returned.
        Rectangle r = new Rectangle(Point.Empty, sz);
        r = state.os(r);
        r = RectangleHelper.a(r, bi);
        return r.Size;
    }

    /// <summary>
    /// 获取绘图使用的调色板
    /// </summary>
    protected override BorderColors gw(ButtonState buttonState)
    {
        BorderColors colors = BorderColors.a;
        ItemRenderer renderer = this.w.a(this);

        // Gradient and pressed painters get combined flags: starting from BorderColors.a, each
        // matching state is ORed in, so Hover plus Pushed yields a | c | b.
        if (renderer is GradientPainter || renderer is PressedPainter)
        {
            if ((buttonState & ButtonState.Inactive) == ButtonState.Inactive)
            {
                colors |= BorderColors.d;
            }
            if ((buttonState & ButtonState.Checked) == ButtonState.Checked)
            {
                colors |= BorderColors.b;
            }
            if ((buttonState & ButtonState.Hover) == ButtonState.Hover)
            {
                colors |= BorderColors.c;
            }
            if ((buttonState & ButtonState.Pushed) == ButtonState.Pushed)
            {
                colors |= BorderColors.b;
            }
        }
        else
        {
            // Other renderers get a single value, and the last matching test wins in the order
            // Inactive, Checked, Hover, Pushed. So Hover plus Pushed gives b, and no flags leaves
            // a.
            if ((buttonState & ButtonState.Inactive) == ButtonState.Inactive)
            {
                colors = BorderColors.d;
            }
            if ((buttonState & ButtonState.Checked) == ButtonState.Checked)
            {
                colors = BorderColors.b;
            }
            if ((buttonState & ButtonState.Hover) == ButtonState.Hover)
            {
                colors = BorderColors.c;
            }
            if ((buttonState & ButtonState.Pushed) == ButtonState.Pushed)
            {
                colors = BorderColors.b;
            }
        }
        return colors;
    }
}
