#region Using Directives

using System.Drawing;

#endregion

/// <summary>
/// 图形绘制上下文
/// </summary>
class ImageGraphicsHandle : GraphicsHdcHandle
{
    #region Variables

    Image image;

    #endregion

    #region Properties

    internal Image Image => image;

    #endregion

    #region Constructor And Destructor

    /// <summary>
    /// 创建 ImageGraphicsHandle 的新实例。
    /// </summary>
    /// <param name="image"></param>
    public ImageGraphicsHandle(Image image)
        : base(Graphics.FromImage(image))
    {
        this.image = image;
    }

    #region Dispose Methods

    /// <summary>
    /// Realeases all resources used by this <see cref="ImageGraphicsHandle"/>.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // Captured before base disposal, which nulls the field this property reads.
        Graphics graphics = base.GdiplusGraphics;
        base.Dispose(disposing);

        if (disposing)
        {
            if (graphics != null)
            {
                // This class created the Graphics via FromImage, so it owns and disposes it after
                // the HDC is released.
                graphics.Dispose();
            }
            if (image != null)
            {
                // not really dispose - just release reference
                image = null;
            }
        }
    }

    #endregion
    #endregion
}

/// <summary>
/// 1*1大小的图形设备上下文
/// </summary>
sealed class PlaceholderImageGraphics : ImageGraphicsHandle
{
    #region Constructor And Destructor

    /// <summary>
    /// 创建一个 PlaceholderImageGraphics 的新实例。
    /// </summary>
    public PlaceholderImageGraphics()
        : base(new Bitmap(1, 1))
    {
    }

    #region Dispose Methods

    /// <summary>
    /// Realeases all resources used by this <see cref="PlaceholderImageGraphics"/>.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // Read before base disposal, which clears the Image reference.
        Image image = this.Image;
        base.Dispose(disposing);

        if (disposing && image != null)
        {
            // This class created the 1x1 bitmap itself, so it disposes it.
            image.Dispose();
        }
    }

    #endregion

    #endregion
}
