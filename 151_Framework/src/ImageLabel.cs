/*
 * Draws a label made of an image plus text. The image comes either from a direct Image or from an
 * ImageList entry picked by ImageIndex, and assigning one source clears the other. When Classic is
 * true, ImageTextRenderer places image and text together using ContentAlignment,
 * TextAttachAlignment and ImageTextSpace. Otherwise the image and the text are drawn independently
 * at ImageAlignment and TextAlignment. Setters act only on real changes, repaint when the value
 * matters in the current mode, and raise OnPreferredSizeChanged when the value feeds
 * GetPreferredSize, so painting and measuring stay in step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Drawing;
using TextRenderOptions = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat;
using TextPainter = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender;
using AttachAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment;

/// <summary>
/// 带图像的标签控件
/// </summary>
internal class ImageLabel : TextLabel
{
    private Image _image;
    /// <summary>
    /// Index into _images, where -1 means no list image; it starts at 0, so a list assigned later
    /// shows its first entry.
    /// </summary>
    private int _imageIndex;
    /// <summary>
    /// Marked NonSerialized, so field-based serialization skips the image list.
    /// </summary>
    [NonSerialized]
    private ImageList _images;
    /// <summary>
    /// Chooses the layout branch in both OnPaintControl and GetPreferredSize; true by default.
    /// </summary>
    private bool _classic = true;
    private ContentAlignment _imageAlignment = ContentAlignment.MiddleCenter;
    private ContentAlignment _textAlignment = ContentAlignment.MiddleCenter;
    private ContentAlignment _contentAlignment = ContentAlignment.MiddleCenter;
    private AttachAlignment _textAttachAlignment = AttachAlignment.Bottom;
    /// <summary>
    /// Gap in pixels between image and text in Classic layout; 2 by default.
    /// </summary>
    private int _imageTextSpace = 2;        

    /// <summary>
    /// 构造
    /// </summary>
    public ImageLabel()
    {
    }

    /// <summary>
    /// 控件上显示的图像
    /// </summary>
    public Image Image
    {
        get
        {
            // A directly assigned Image wins; the list entry is used only when no Image is set, a
            // list exists and an index is selected.
            if (_image == null && _images != null && this.ImageIndex != -1)
            {
                return _images.Images[this.ImageIndex];
            }
            return _image;
        }
        set
        {
            if (_image != value)
            {
                _image = value;
                if (_image != null)
                {
                    // Assigning a real image detaches any list so only one source is active;
                    // assigning null leaves the list and index as they were.
                    this.ImageList = null;
                    this.ImageIndex = -1;
                }
                // The image size feeds GetPreferredSize, so layout is notified before the repaint.
                this.OnPreferredSizeChanged(EventArgs.Empty);
                Refresh();
            }
        }
    }

    /// <summary>
    /// ImageList 中为此控件显示图像的索引。
    /// </summary>
    public int ImageIndex
    {
        get
        {
            return _imageIndex;
        }
        set
        {
            // Any negative value collapses to -1, meaning no list image; a change from another
            // index raises a size change and repaint.
            if (value <= -1)
            {
                if (_imageIndex != -1)
                {
                    _imageIndex = -1;
                    this.OnPreferredSizeChanged(EventArgs.Empty);
                    Refresh();
                }
                return;
            }

            if (_imageIndex != value)
            {
                // With a list present the index is clamped to its range: 7 with three images
                // stores 2, and an empty list forces -1 without a repaint.
                if (_images != null)
                {
                    if (_images.Images.Count == 0)
                    {
                        _imageIndex = -1;
                        return;
                    }
                    if (value >= _images.Images.Count)
                    {
                        _imageIndex = _images.Images.Count - 1;
                    }
                    else
                    {
                        _imageIndex = value;
                    }
                    this.OnPreferredSizeChanged(EventArgs.Empty);
                    Refresh();
                    return;
                }
                // With no list yet, the value is stored as given without a refresh, because the
                // Image getter ignores the index until a list is assigned.
                _imageIndex = value;
            }
        }
    }

    /// <summary>
    /// 包含此控件的提供的图像的图象列表
    /// </summary>
    public ImageList ImageList
    {
        get
        {
            return _images;
        }
        set
        {
            // A new list drops any direct Image and pulls an out-of-range index back to the last
            // entry: index 5 with a two-image list becomes 1, and with an empty list it becomes
            // -1.
            if (_images != value)
            {
                _images = value;
                if (_images == null)
                {
                    _imageIndex = 0;
                }
                else if (_imageIndex >= _images.Images.Count)
                {
                    _imageIndex = this._images.Images.Count - 1;
                }
                if (_images != null)
                {
                    _image = null;
                }
                OnPreferredSizeChanged(EventArgs.Empty);
                Refresh();
            }
        }
    }

    /// <summary>
    /// 是否使用标准算法来绘制标签内容
    /// </summary>
    public virtual bool Classic
    {
        get
        {
            return _classic;
        }
        set
        {
            // Switching mode changes both how content is placed and how it is measured, hence the
            // size notification.
            if (_classic != value)
            {
                _classic = value;
                OnPreferredSizeChanged(EventArgs.Empty);
                Refresh();
            }
        }
    }

    /// <summary>
    /// 图像相对于渲染控件的边界的位置
    /// </summary>
    public virtual ContentAlignment ImageAlignment
    {
        get
        {
            return _imageAlignment;
        }
        set
        {
            // ImageAlignment is read only on the non-Classic paint path, so in Classic mode the
            // value is stored silently and takes effect after switching.
            if (_imageAlignment != value)
            {
                _imageAlignment = value;
                if (!Classic)
                {
                    Refresh();
                }
            }
        }
    }

    /// <summary>
    /// 文本相对于渲染控件的边界的对齐方式
    /// </summary>
    public override ContentAlignment TextAlignment
    {
        get
        {
            return _textAlignment;
        }
        set
        {
            // This override keeps its own field rather than the base value and, like
            // ImageAlignment, affects only non-Classic painting.
            if (_textAlignment != value)
            {
                _textAlignment = value;
                if (!Classic)
                {
                    Refresh();
                }
            }
        }
    }

    /// <summary>
    /// 文本和图像相对于边界的位置（Classic 模式下使用）
    /// </summary>
    public virtual ContentAlignment ContentAlignment
    {
        get
        {
            return _contentAlignment;
        }
        set
        {
            // Used only by the Classic draw and not by GetPreferredSize, so no size change is
            // raised.
            if (_contentAlignment != value)
            {
                _contentAlignment = value;
                if (Classic)
                {
                    this.Refresh();
                }
            }
        }
    }

    /// <summary>
    /// 文本相对于图象的位置（Classic 模式下使用）
    /// </summary>
    public virtual AttachAlignment TextAttachAlignment
    {
        get
        {
            return _textAttachAlignment;
        }
        set
        {
            if (_textAttachAlignment != value)
            {
                // The attachment side changes the combined footprint that ImageTextRenderer
                // measures, so Classic mode re-reports the preferred size.
                _textAttachAlignment = value;
                if (Classic)
                {
                    OnPreferredSizeChanged(EventArgs.Empty);
                    Refresh();
                }
            }
        }
    }

    /// <summary>
    /// 图标和文本之间的间距（Classic 模式下使用）：
    /// TextAttachAlignment 为 Left 或 Right 时是水平像素数，
    /// 为 Top 或 Bottom 时是垂直像素数
    /// </summary>
    public virtual int ImageTextSpace
    {
        get
        {
            return _imageTextSpace;
        }
        set
        {
            if (_imageTextSpace != value)
            {
                _imageTextSpace = value;
                if (Classic)
                {
                    OnPreferredSizeChanged(EventArgs.Empty);
                    Refresh();
                }
            }
        }
    }
    
    #region 绘制与度量

    /// <summary>
    /// 呈现标签
    /// </summary>
    /// <param name="e">ClipPaintEventArgs 数据</param>
    protected override void OnPaintControl(ClipPaintEventArgs e)
    {
        Rectangle rect = this.ClientRectangle;

        // Paint order matters: the back color first, then the background image, both over the full
        // client area before Padding is removed, and then the content.
        BoundsHelper.FillRectangle(e.Context.GdiplusGraphics, GetRenderedBackColor(), rect);

        ImageUtilities.Draw(e.Context.GdiplusGraphics, this.BackgroundImage, rect, this.BackgroundImageLayout);

        rect = AlignmentHelper.DeflateRectangle(rect, this.Padding);
        // If Padding leaves no valid area, the background is still painted but the image and text
        // are skipped.
        if (!BoundsHelper.IsValidBounds(rect))
        {
            return;
        }
        
        Image img = this.Image;
        // The list entry overrides the Image property whenever a list is set and the index is
        // within its range.
        if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
        {
            img = this.ImageList.Images[this.ImageIndex];
        }
        // A disabled control draws a grayed copy from ImageUtilities.GrayImage instead of the
        // original image.
        if (!this.Enabled && img != null)
        {
            img = ImageUtilities.GrayImage(img);
        }

        TextRenderOptions format = this.CreateTextFormat();

        // Classic lays image and text out as one block; otherwise both are drawn into the same
        // rectangle with their own alignments and can overlap.
        if (Classic)
        {
            ImageTextRenderer.Draw(e.Context.GdiplusGraphics, rect, img, this.Text, Font, format, GetRenderedForeColor(), 
                ContentAlignment, TextAttachAlignment, ImageTextSpace);
        }
        else
        {
            ImageUtilities.Draw(e.Context.GdiplusGraphics, img, rect, ImageAlignment,
                GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ImageSizeMode.Normal);
            TextPainter.Draw(e.Context.GdiplusGraphics , Text, Font, rect, TextAlignment, format, GetRenderedForeColor());
        }
    }

    /// <summary>
    /// 获取首选大小
    ///返回指定的边界内的首选大小
    /// </summary>
    /// <param name="proposedSize">指定的大小</param>
    /// <returns>返回的首选大小</returns>
    protected override Size GetPreferredSize(Size proposedSize)
    {
        // Starts unbounded; the Classic branch passes it as the available size, and the other
        // branch overwrites it.
        Size tmpSize = new Size(int.MaxValue, int.MaxValue);

        Image img = this.Image;
        // Uses the same image choice as painting, so the measured size matches what is drawn.
        if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
        {
            img = this.ImageList.Images[this.ImageIndex];
        }

        // The measuring format is built here from AutoEllipsis, UseMnemonic and TextEffect, with
        // multiline word wrapping enabled.
        TextRenderOptions format = TextRenderOptions.Default;
        format.AutoEllipsis = this.AutoEllipsis;
        format.HotkeyPrefix = this.UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
        format.Multiline = true;
        format.WordWrap = true;

        format.Effect = TextEffect;

        if (Classic)
        {
            tmpSize = ImageTextRenderer.Measure(tmpSize, img, this.Text, base.Font, format,
                this.TextAttachAlignment, this.ImageTextSpace);
        }
        else
        {
            // Outside Classic mode, image and text overlap, so each dimension is the larger of the
            // two: text 80x16 with a 32x32 image gives 80x32.
            Size imgSize = img != null ? img.Size : Size.Empty;
            Size textSize = TextPainter.Measure(Text, Font, format);

            tmpSize.Width = textSize.Width > imgSize.Width ? textSize.Width : imgSize.Width;
            tmpSize.Height = textSize.Height > imgSize.Height ? textSize.Height : imgSize.Height;
        }
        // Padding is added last: 80x32 with 3 pixels on every side returns 86x38.
        return new Size(tmpSize.Width + Padding.Horizontal,
                        tmpSize.Height + Padding.Vertical);   
    }
    #endregion
}
