/*
 * Builds a caption strip from three child elements: an icon, a text label and a close-style
 * button. It lays them out in a row or in a column depending on Orientation. The children are
 * created lazily by their properties, added to Children once in the constructor, and disposed
 * through their backing fields. A visibility change on the icon or the button, a new orientation
 * or a new font triggers PerformLayout, and OnLayout gives the label whatever space the visible
 * icon and button leave. GetPreferredSize supplies the size used when AutoSize is on, and a click
 * on the button is raised again as CaptionButtonClick with the bar as sender.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views.Controls;

/// <summary>
/// 题注栏
/// 由题注图标、题注文本和题注按钮组成
/// </summary>
internal class CaptionBar: ControlBase
{
    #region 字段
    private TextLabel _caption;
    private ImagePanel _captionIcon;
    private CaptionButtonControl _captionButton;
    /// <summary>
    /// The icon size is also used for the button and for the space taken from the label in
    /// OnLayout.
    /// </summary>
    private readonly static int CAPTION_ICON_WIDTH = 16; // 题注图标的宽度
    private readonly static int CAPTION_ICON_HEIGHT = 16; // 题注图标的高度
    private readonly static int CAPTION_CLOSE_BUTTON_WIDTH = 5; // 关闭按钮的宽度
    private readonly static int CAPTION_CLOSE_BUTTON_HEIGHT = 5; // 关闭按钮的高度
    /// <summary>
    /// Both margins and DEFAULT_WIDTH only feed GetPreferredSize; OnLayout places children inside
    /// Padding instead.
    /// </summary>
    private readonly static int CAPTION_LEFT_MARGIN = 5; // 题注距离左边的大小
    private readonly static int CAPTION_RIGHT_MARGIN = 5; // 题注距离右边的大小
    private readonly static int DEFAULT_WIDTH = 20; // 默认宽度
    private readonly static int DEFAULT_CAPTIONBUTTON_WIDTH = 16; // 题注按钮的宽度
    private readonly static int DEFAULT_CAPTIONBUTTON_HEIGHT = 16; // 题注按钮的高度
    #endregion

    #region 属性
    /// <summary>
    /// 题注
    /// </summary>
    protected TextLabel Caption
    {
        get
        {
            // Created on first access, so the constructor's first use of Caption creates the label
            // that every later call returns.
            if (_caption == null)
                _caption = new TextLabel();
            return _caption;
        }
    }

    /// <summary>
    /// 题注图标
    /// </summary>
    public ImagePanel Icon
    {
        get
        {
            if (_captionIcon == null)
                _captionIcon = new ImagePanel();
            return _captionIcon;
        }
    }

    /// <summary>
    /// 题注按钮
    /// </summary>
    public CaptionButtonControl Button
    {
        get
        {
            if (_captionButton==null)
                _captionButton = new CaptionButtonControl();
            return _captionButton;
        }
    }

    /// <summary>
    /// 获取或设置题注条两侧对齐方式
    /// </summary>
    public CaptionOrientation Orientation
    {
        get
        {
            return this._orientation;
        }
        set
        {
            // Equal values return early, so assigning the current orientation again costs no
            // layout pass.
            if (this._orientation == value)
                return;
            this._orientation = value;
            this.PerformLayout();
        }
    }

    /// <summary>
    /// 题注条标题文本
    /// <para>与Caption.Text一样，但用于和Designer交互时不能使用Caption.Text，故增加该属性</para>
    /// </summary>
    public override string Text
    {
        get
        {
            // The bar keeps no text of its own; reads and writes go straight to the label that
            // OnLayout sizes.
            return this.Caption.Text;
        }
        set
        {
            Caption.Text = value;
        }
    }

    /// <summary>
    /// 获取默认大小
    /// </summary>
    protected override Size DefaultSize
    {
        get
        {
            return new Size(120, 16);
        }
    }
    
    /// <summary>
    /// 设置或获取控件的文本字体
    /// </summary>
    public override Font Font
    {
        get
        {
            // Font is the label's font, so this.Font.Height in GetPreferredSize measures the
            // caption text font.
            return Caption.Font;
        }
        set
        {
            Caption.Font = value;
            // A new font changes the label's preferred size, so layout is redone before the
            // repaint.
            PerformLayout();
            Refresh();
        }
    }

    private CaptionOrientation _orientation;

    /// <summary>
    /// 当单击题注按钮时发生
    /// </summary>
    public event EventHandler CaptionButtonClick;
    #endregion

    /// <summary>
    /// 构造函数
    /// </summary>
    public CaptionBar():base()
    {
		this.SetStyle(GrapeCity.Framework.Views.Controls.ControlStyles.Selectable, false);
        this.Caption.BackColor = Color.Transparent;
        // AutoEllipsis lets the label shorten text that does not fit the span left between icon
        // and button.
        this.Caption.Font = AppFonts.SystemTipCaptionFont;
        this.Caption.AutoEllipsis = true;
        this.Children.Add(this.Caption);

        this.Icon.Image = SystemIcons.Information.ToBitmap();
        this.Icon.BackColor = Color.Transparent;
        this.Children.Add(this.Icon);

        this.Button.ButtonType = CaptionButton.Close;
        this.Children.Add(this.Button);

        ResumeLayout(true);
		((VisualElement)this.Button).VisibleChanged += this.OnCaptionSizeChanged;
        // The button's Click is passed on through OnCaptionButtonClick, and the VisibleChanged
        // subscriptions on the icon and the button rerun layout because the label's span depends
        // on which of them is visible.
        this.Button.Click += this.OnCaptionButtonClick;
		((VisualElement)this.Icon).VisibleChanged += this.OnCaptionSizeChanged;
    }
    /// <summary>
    /// 当题注按钮单击方法
    /// </summary>
    /// <param name="sender">事件源</param>
    /// <param name="e">事件参数</param>
	private void OnCaptionButtonClick(object sender, System.EventArgs e)
	{
        // Subscribers are checked first, and the sender is replaced by the bar, so handlers see
        // the CaptionBar rather than the inner button.
        if (this.CaptionButtonClick != null)
            this.CaptionButtonClick((object)this, e);
	}
    /// <summary>
    /// 题注大小改变方法
    /// </summary>
    /// <param name="sender">事件源</param>
    /// <param name="eventArgs">事件参数</param>
	private void OnCaptionSizeChanged(object sender, System.EventArgs eventArgs)
	{
		// Layout comes before Refresh so the label is resized for the icon or button that appeared
		// or vanished before the bar is redrawn.
		this.PerformLayout();
		this.Refresh();
	}
    /// <summary>
    /// 释放资源
    /// </summary>
    /// <param name="disposing">如果为true，释放托管资源和非托管资源；如果为false，则仅释放非托管资源。</param>
	protected override void Dispose(bool disposing)
	{
        // The backing fields are tested instead of the properties, so disposal never creates a
        // child through the lazy getters.
        if (this._caption != null)
            this._caption.Dispose();
        if (this._captionButton != null)
            this._captionButton.Dispose();
		if(this._captionIcon != null)
			_captionIcon.Dispose();
        base.Dispose(disposing);
    }
	#region 布局、尺寸
    /// <summary>
    /// 进行布局
    /// </summary>
    /// <param name="layoutEventArgs">布局事件状态</param>
	protected override void OnLayout(System.EventArgs layoutEventArgs)
	{
		// With AutoSize on, the bar is resized first so the deflated rectangle below reflects the
		// new size.
		if (this.AutoSize)
			this.SetSize(this.GetPreferredSize(this.Size));
		Rectangle rt = AlignmentHelper.DeflateRectangle(this.ClientRectangle, this.Padding);
		
		// Horizontal arrangement: the icon sits vertically centred at the left edge, the button at
		// the right edge, and the label between them.
		if(this.Orientation == CaptionOrientation.Left)
		{
            this.Icon.Size = new Size(CAPTION_ICON_WIDTH, CAPTION_ICON_HEIGHT);
            this.Icon.SizeMode = PictureBoxSizeMode.Zoom;
            this.Icon.Location = AlignmentHelper.Align(rt, new Rectangle(Point.Empty, this.Icon.Size), System.Drawing.ContentAlignment.MiddleLeft).Location;

            this.Button.Size = new Size(CAPTION_ICON_WIDTH, CAPTION_ICON_HEIGHT);
			this.Button.Location = AlignmentHelper.Align(rt, new Rectangle(Point.Empty, this.Button.Size), System.Drawing.ContentAlignment.MiddleRight).Location;

            this.Caption.Top = rt.Top;
            this.Caption.Height = rt.Height;
            // Example: if rt is 120 wide and both icon and button are visible, the label starts
            // right after the 16-pixel icon and is 120 - 16 - 16 = 88 wide. A hidden icon or
            // button gives its 16 pixels back to the label.
            this.Caption.Left = this.Icon.Left + (this.Icon.Visible ? this.Icon.Width : 0);
            this.Caption.Width = rt.Width - (this.Icon.Visible ? CAPTION_ICON_WIDTH : 0) - (this.Button.Visible ? CAPTION_ICON_WIDTH : 0);
            this.Caption.Padding = new Padding(3, 0, 0, 0); //题注标题左边留有间距，离title icon 3 像素
            this.Caption.TextAlignment = ContentAlignment.MiddleLeft; //题注标题文本垂直居中
		}
		else
		{
			// Vertical arrangement: the icon sits at top centre, the button at bottom centre, and
			// the label is stacked between them across the full inner width.
			this.Icon.Size = new Size(CAPTION_ICON_WIDTH, CAPTION_ICON_HEIGHT);
			this.Icon.SizeMode = PictureBoxSizeMode.Zoom;
			this.Icon.Location = AlignmentHelper.Align(rt, new Rectangle(Point.Empty, this.Icon.Size), System.Drawing.ContentAlignment.TopCenter).Location;

			this.Button.Size = new Size(CAPTION_ICON_WIDTH, CAPTION_ICON_HEIGHT);
			this.Button.Location = AlignmentHelper.Align(rt, new Rectangle(Point.Empty, this.Button.Size), System.Drawing.ContentAlignment.BottomCenter).Location;
			
			this.Caption.Left = rt.Left;
            this.Caption.Width = rt.Width;
            // The same arithmetic as the horizontal case on the other axis: with both icon and
            // button visible, a 100-high rt leaves 68 for the label.
            this.Caption.Top = this.Icon.Top + (this.Icon.Visible ? this.Icon.Height : 0);
            this.Caption.Height = rt.Height - (this.Icon.Visible ? CAPTION_ICON_WIDTH : 0) - (this.Button.Visible ? CAPTION_ICON_WIDTH : 0);
            this.Caption.Padding = new Padding(0, 3, 0, 0); //题注标题上边留有间距，离title icon 3 像素
            this.Caption.TextAlignment = ContentAlignment.TopCenter; //题注标题文本水平居中
		}
		base.OnLayout(layoutEventArgs);
    }

    /// <summary>
    /// 返回自动调整大小时的最佳大小（高度或宽度>=16）
    /// </summary>
    /// <param name="constraintSize">自动调整大小的边界大小</param>
    /// <returns>返回自动调整大小时大小</returns>
	protected override Size GetPreferredSize(Size constraintSize)
	{
		int width;
		// The horizontal preferred width adds the fixed parts 16 + 16 + 5 + 5 = 42 to the text
		// width. An empty caption gets the 20-pixel placeholder instead, so the minimum is 62.
		if (this.Orientation == CaptionOrientation.Left)
		{
			width = CAPTION_ICON_WIDTH + DEFAULT_CAPTIONBUTTON_WIDTH + CAPTION_LEFT_MARGIN + CAPTION_RIGHT_MARGIN;
			if (this.Caption.Text == string.Empty)
				width = width + DEFAULT_WIDTH;
			else
				width = width + Caption.PreferredSize.Width;
			// The height is the caption font height, but never below 16, the icon and button size.
			return new Size(width, this.Font.Height>16?this.Font.Height:16);
		}
		else
		{
			// In the vertical layout the text width is used as height. A label that prefers 60
			// pixels yields a height of 42 + 60 = 102.
			int height = CAPTION_ICON_WIDTH + DEFAULT_CAPTIONBUTTON_WIDTH + CAPTION_LEFT_MARGIN + CAPTION_RIGHT_MARGIN;
			if (this.Caption.Text == string.Empty)
				height = height + DEFAULT_WIDTH;
			else
				height = height + Caption.PreferredSize.Width;
            // The width is one "W" measured in the caption font, again at least 16.
            int textWidth = TextRenderer.MeasureText("W", this.Caption.Font).Width;
            return new Size((textWidth > 16 ? textWidth : 16), height);
		}
    }
	#endregion
}
