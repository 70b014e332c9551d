/*
 * Lays out a caption box and one main element inside a padded control, with the caption on the
 * side chosen by Orientation and the main element filling the rest. Orientation sets the caption's
 * placement and fixes its height or width. OnLayout stretches the caption along its side, sizes a
 * ControlBase main element to the remaining space minus Gap, and hands positioning to a
 * BorderLayout. GetPreferredSize adds both parts along the orientation axis and takes the larger
 * across it, then adds Gap and Padding.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// 地址栏控件
/// </summary>
internal class LabeledElementPanel : ControlBase
{
    // Fields
    private CaptionedTextBox _caption;
    /// <summary>
    /// Kept in Children while set; the Content setter swaps it there.
    /// </summary>
    private GrapeCity.Framework.Views.IElement _mainElement;
    private PanelOrientation _orientation;
    /// <summary>
    /// Pixels between the caption and the main element; the constructor sets 3.
    /// </summary>
    private int _space;
    
    /// <summary>
    /// 地址控件
    /// </summary>
    public CaptionedTextBox Header
    {
        get { return _caption; }
    }

    /// <summary>
    /// 主控件
    /// </summary>
    public GrapeCity.Framework.Views.IElement Content
    {
        get
        {
            return this._mainElement;
        }
        set
        {
            // The previous element is removed from Children before the new one is added.
            if (this._mainElement != value)
            {
                if (this._mainElement != null)
                {
                    base.Children.Remove(this._mainElement);
                }
                this._mainElement = value;
                base.Children.Add(this._mainElement);
            }
        }
    }

    /// <summary>
    /// 文本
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
            // Text is copied into a ControlBase main element and triggers layout; for other
            // element types, only this control's text changes.
            if (this.Content is ControlBase)
            {
                (this.Content as ControlBase).Text = value;
                this.PerformLayout();
            }
        }
    }
    
    /// <summary>
    /// 对齐
    /// </summary>
    public PanelOrientation Orientation
    {
        get
        {
            return this._orientation;
        }
        set
        {
            if (this._orientation != value)
            {
                this._orientation = value;
                // Top or Bottom stacks the caption above or below the element, so its height is
                // fixed to the preferred height; Left or Right fixes its width instead, and
                // OnLayout sets the other dimension.
                if (value == PanelOrientation.Top || value == PanelOrientation.Bottom)
                {
                    this.Header.Placement = CaptionPlacement.Horizontal;
                    this.Header.Height = this.Header.PreferredSize.Height;
                }
                else
                {
                    this.Header.Placement = CaptionPlacement.Vertical;
                    this.Header.Width = this.Header.PreferredSize.Width;
                }
                this.PerformLayout();
            }
        }
    }
    
    /// <summary>
    /// 空白大小
    /// </summary>
    public int Gap
    {
        get { return this._space; }
        set
        {
            if (this._space != value)
            {
                this._space = value;
                this.PerformLayout();
            }
        }
    }

    // Methods
    public LabeledElementPanel() : this(new CaptionLabel())
    {
        (this.Content as CaptionLabel).Font = DefaultFonts.Caption;
        (this.Content as CaptionLabel).TextAlign = System.Drawing.ContentAlignment.TopLeft;
        (this.Content as CaptionLabel).BackColor = System.Drawing.Color.Transparent;
    }

    /// <summary>
    /// 地址栏构造
    /// </summary>
    public LabeledElementPanel(GrapeCity.Framework.Views.IElement mainElement)
    {
        this._space = 3;
        this.SetStyle(GrapeCity.Framework.Views.Controls.ControlStyles.Selectable, false);
        this._caption = new CaptionedTextBox();
        this._caption.BackColor = System.Drawing.Color.Transparent;
        // The caption is added to Children before the main element, and each side gets 3 pixels of
        // padding.
        this.Children.Add(this._caption);
        this.Content = mainElement;
        this.Padding = new Padding(3);
        this.ResumeLayout(true);
    }

    /// <summary>
    /// 设置参数:控件布局处理
    /// </summary>
    protected override void OnLayout(EventArgs levent)
    {
        if (this.AutoSize)
        {
            // With AutoSize, the control first resizes to its preferred size, so the sizing below
            // works from that size.
            this.SetSize(this.GetPreferredSize(this.Size));
        }
        if ((this.Orientation == PanelOrientation.Top) || (this.Orientation == PanelOrientation.Bottom))
        {
            // Example for Top: Width 200, Height 100, Padding 3, Gap 3 and caption height 20 give
            // a caption 194 wide and a main element of 194 by 100-20-3-3-3 = 71.
            this.Header.Width = this.Width - Padding.Left - Padding.Right;
            if ((this._mainElement != null) && (this._mainElement is ControlBase))
            {
                ((ControlBase)this._mainElement).Width = this.Header.Width;
                ((ControlBase)this._mainElement).Height = Height - this.Header.Height - this.Padding.Top - this.Padding.Bottom - this._space;
            }
        }
        else
        {
            // Side placement: the caption takes the full inner height, and the main element gets
            // the width left after the caption, padding and Gap.
            this.Header.Height = this.Height - Padding.Top - Padding.Bottom;
            if ((this._mainElement != null) && (this._mainElement is ControlBase))
            {
                ((ControlBase)this._mainElement).Height = this.Header.Height;
                ((ControlBase)this._mainElement).Width = Width - this.Header.Width - this.Padding.Left - this.Padding.Right - this._space;
            }
        }
        // The Orientation value is reused as the caption's anchor and the main element takes the
        // center; BorderLayout places both within the client area less Padding.
        BorderLayout.SetLocality(this.Header, (AnchorStyle)this.Orientation);
        BorderLayout.SetLocality(this.Content, AnchorStyle.Center2);
        new BorderLayout().ArrangeChildren(this, RectangleHelper.Deflate(this.ClientRectangle, Padding), null);
        base.OnLayout(levent);
    }
    
    /// <summary>
    /// 获取边框大小
    /// </summary>
    protected override System.Drawing.Size GetPreferredSize(System.Drawing.Size size)
    {
        // Example for Top: a caption of 80x20, a main element of 150x60, Gap 3 and Padding 3 give
        // a width of max(80,150)+6 = 156 and a height of 20+60+3+6 = 89.
        Size result = this._caption.PreferredSize;
        if ((this._orientation == PanelOrientation.Top) || (this._orientation == PanelOrientation.Bottom))
        {
            if (this._mainElement is ControlBase)
            {
                Size size2 = ((ControlBase)this._mainElement).PreferredSize;
                result.Width = (size2.Width > result.Width) ? size2.Width : result.Width;
                result.Height += size2.Height;
            }
            result.Height += this._space;
        }
        else
        {
            if (this._mainElement is ControlBase)
            {
                Size size3 = ((ControlBase)this._mainElement).PreferredSize;
                result.Width += size3.Width;
                result.Height = (size3.Height > result.Height) ? size3.Height : result.Height;
            }
            result.Width += this._space;
        }
        result.Width = result.Width + (this.Padding.Left + this.Padding.Right);
        result.Height = result.Height + (this.Padding.Top + this.Padding.Bottom);
        return result;
    }
}
