/*
 * Frames a content element with a CaptionBar docked on the side chosen by CaptionBarAlignment. Top
 * or bottom docking makes the bar horizontal, and any other alignment makes it vertical; in both
 * cases its thickness is fixed to its preferred size. OnLayout then stretches the bar along that
 * side and sizes a ControlBase content to the remainder minus CaptionContentSpace. It hands both
 * elements to a GridLayoutEngine inside the padding. GetPreferredSize combines the bar's and the
 * content's preferred sizes the same way for AutoSize. The parameterless constructor uses a
 * TextLabel as content, and Text also writes into that content.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Controls;

/// <summary>
/// 有题注的容器，容器四周由题注条组成．
/// </summary>
internal class CaptionedContainer: ControlBase
{
    #region 字段
    /// <summary>
    /// Created once in the constructor and added to Children before the content.
    /// </summary>
    private CaptionBar _captionBar;
    private IElement _content;
    private CaptionAlignment _captionBarAlignment;
    #endregion

	#region 属性
    /// <summary>
    /// 题注栏
    /// </summary>
    public CaptionBar CaptionBar
    {
        get { return this._captionBar; }
    }

    /// <summary>
    /// 内容元素
    /// </summary>
    public IElement Content
    {
        get
        {
            return this._content;
        }
        set
        {
            // Assigning the same element returns early, which keeps it from being added to
            // Children a second time.
            if (this._content == value)
                return;
            // An earlier content is removed from Children before the new one is added.
            if (this._content != null)
                this.Children.Remove(this._content);
            this._content = value;
            this.Children.Add(this._content);
        }
    }
    /// <summary>
    /// 标题栏文本
    /// </summary>
    public override string Text
    {
        get
        {
            return base.Text;
        }
        set
        {
            base.Text = value;
            // Only ControlBase content receives the text and triggers a layout; for other elements
            // the value stays on the container alone.
            if (this.Content is ControlBase)
            {
                (this.Content as ControlBase).Text = value;
                this.PerformLayout();
            }
        }
    }

    /// <summary>
    /// 题注条的方向
    /// </summary>
    public CaptionAlignment CaptionBarAlignment
    {
        get
        {
            return this._captionBarAlignment;
        }
        set
        {
            if (this._captionBarAlignment == value)
                return;
            this._captionBarAlignment = value;
            // Top and Bottom get the row layout of CaptionBar; every other alignment gets the
            // column layout.
            if (value == CaptionAlignment.Top || value == CaptionAlignment.Bottom)
            {
                this.CaptionBar.Orientation = CaptionOrientation.Left;
                this.CaptionBar.Height = this.CaptionBar.PreferredSize.Height; //当题注条靠上下对齐时，题注条的高度固定为PreferredSize.Height
            }
            else
            {
                this.CaptionBar.Orientation = CaptionOrientation.Top;
                this.CaptionBar.Width = this.CaptionBar.PreferredSize.Width; //当题注条靠两端对齐时，题注条的宽度固定为PreferredSize.Width
            }
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Pixels between bar and content, subtracted from the content size in OnLayout and added in
    /// GetPreferredSize.
    /// </summary>
    private int _captionContentSpace=3;

    /// <summary>
    /// 获取或设置题注和内容之间的间距
    /// </summary>
    public int CaptionContentSpace
    {
        get
        {
            return this._captionContentSpace;
        }
        set
        {
            if (this._captionContentSpace != value)
            {
                this._captionContentSpace = value;
                this.PerformLayout();
            }
        }
    }

    #endregion

	///<summary>
	///构造函数
	///</summary>
    public CaptionedContainer() : this(new TextLabel())
    {
        (this.Content as TextLabel).Font = AppFonts.SystemTipFont;
        (this.Content as TextLabel).TextAlignment = ContentAlignment.TopLeft;
        (this.Content as TextLabel).BackColor = Color.Transparent;
    }

    /// <summary>
    /// Any IElement can be content, but only a ControlBase is sized here in OnLayout and measured
    /// in GetPreferredSize.
    /// </summary>
    public CaptionedContainer(IElement content)
    {
        this.SetStyle(GrapeCity.Framework.Views.Controls.ControlStyles.Selectable, false);
        
        this._captionBar = new CaptionBar();
        this._captionBar.BackColor = Color.Transparent;
        Children.Add(this._captionBar);

        // This goes through the Content setter, so the element joins Children after the bar.
        this.Content = content;
        this.Padding = new Padding(3);
        
        ResumeLayout(true);
    }

    /// <summary>
    /// 重新计算子元素布局
    /// </summary>
    /// <param name="layoutEventArgs">布置事件参数</param>
    protected override void OnLayout(System.EventArgs layoutEventArgs)
	{
		// AutoSize resizes the container first so the sizes below are based on the preferred size.
		if(this.AutoSize)
			this.SetSize(this.GetPreferredSize(this.Size));
        //---题注在上下的情况--------
        if (_captionBarAlignment == CaptionAlignment.Top || _captionBarAlignment == CaptionAlignment.Bottom)
        {
            // Example: a 200 x 100 container with Padding 3, a 16-high bar and the default spacing
            // of 3 gives bar and content a width of 194. The content height is 100 - 16 - 3 - 3 -
            // 3 = 75.
            this.CaptionBar.Width = this.Width - this.Padding.Left - this.Padding.Right;
            if (this.Content != null && this.Content is ControlBase)
            {
                (this.Content as ControlBase).Width = CaptionBar.Width;
                (this.Content as ControlBase).Height = this.Height - CaptionBar.Height - this.Padding.Top - this.Padding.Bottom - CaptionContentSpace;
                Padding pagging = (this.Content as ControlBase).Margin;
                pagging.Top = pagging.Top + CaptionContentSpace;
            }
        }
        else
        {
            // Side docking mirrors this: the bar takes the full inner height, and the content
            // takes the width left after the bar and the spacing.
            this.CaptionBar.Height = this.Height - this.Padding.Top - this.Padding.Bottom;
            if (this.Content != null && this.Content is ControlBase)
            {
                (this.Content as ControlBase).Height = CaptionBar.Height;
                (this.Content as ControlBase).Width = this.Width - CaptionBar.Width - this.Padding.Left - this.Padding.Right - CaptionContentSpace;
                Padding pagging = (this.Content as ControlBase).Margin;
                pagging.Left = pagging.Left + CaptionContentSpace;
            }
        }

        // 停靠到四周，Bounds为指定的值
        // 内容剩余区域的默认布局为CenterContent
        GridLayoutEngine.SetLocality(this.CaptionBar, (LocalityKind)this.CaptionBarAlignment);
        GridLayoutEngine.SetLocality(this.Content, LocalityKind.CenterContent);
		// A fresh GridLayoutEngine places both children inside the client rectangle minus Padding,
		// using the sizes set above.
		new GridLayoutEngine().Layout(this, AlignmentHelper.DeflateRectangle(this.ClientRectangle, this.Padding), null);
		base.OnLayout(layoutEventArgs);
    }
    /// <summary>
    /// 获取自动调整大小时的最佳大小，基于当前的题注，字体，文本
    /// </summary>
    /// <param name="constraintSize">自动调整大小的边界大小</param>
    /// <returns>返回自动调整大小时的大小</returns>
	protected override Size GetPreferredSize(Size constraintSize)
	{
        // Starts from the bar's preferred size and grows it by the content along the docking axis.
        Size capSize = this.CaptionBar.PreferredSize;
        if (this.CaptionBarAlignment == CaptionAlignment.Top || this.CaptionBarAlignment == CaptionAlignment.Bottom)
        {
            if (this.Content is ControlBase)
            {
                Size size = (this.Content as ControlBase).PreferredSize;
                // Example for Top docking: a 102 x 16 bar, 80 x 40 content, spacing 3 and Padding
                // 3 give a width of max(102, 80) + 6 = 108 and a height of 16 + 40 + 3 + 6 = 65.
                capSize.Width = size.Width > capSize.Width ? size.Width : capSize.Width;
                capSize.Height = capSize.Height + size.Height;
            }

            capSize.Height += CaptionContentSpace;
        }
        else
        {
            if (this.Content is ControlBase)
            {
                Size size = (this.Content as ControlBase).PreferredSize;
                capSize.Width = capSize.Width + size.Width;
                capSize.Height = (size.Height > capSize.Height ? size.Height : capSize.Height);
            }
            // The spacing is added even when the content is not a ControlBase and adds no size.
            capSize.Width += CaptionContentSpace;
        }

        capSize.Width = capSize.Width + (this.Padding.Left + this.Padding.Right);
		capSize.Height = capSize.Height + (this.Padding.Top + this.Padding.Bottom);
        return capSize;
    }
}
