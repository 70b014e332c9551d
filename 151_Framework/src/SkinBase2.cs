/*
 * Base for skins that declare scrollbar, edit box, side button, symbol and editor colors and hold
 * the arrow and check box images drawn with them. The constructor calls the abstract
 * InitializeSkin, where a derived skin passes one source strip to InitializeScrollbarArrowImage
 * and one to InitializeSpinButtonImage. Each helper cuts four frames of a base arrow from its
 * strip, then makes the other three directions from rotated copies of those frames. The arrays are
 * exposed through public getters with protected setters, and ScaleImages may later rewrite their
 * elements in place.
 */
using System.Drawing;
using System.IO;
using System.Linq;

abstract class SkinBase2
{
    /// <summary>
    /// Each direction array holds four frames cut from one strip. These fields are filled only
    /// through the protected setters during InitializeSkin.
    /// </summary>
    Image[] upArrowImages;
    Image[] downArrowImages;
    Image[] leftArrowImages;
    Image[] rightArrowImages;
    Image checkBoxImage;
    Image[] upButtonImages;
    Image[] downButtonImages;
    Image[] leftButtonImages;
    Image[] rightButtonImages;

    public abstract Color ScrollbarTrackBackColor { get; }
    public abstract Color ScrollbarThumbButtonNormalBackColor { get; }
    public abstract Color ScrollbarThumbButtonHoverBackColor { get; }
    public abstract Color ScrollbarThumbButtonActiveBackColor { get; }
    public abstract Color ScrollbarThumbButtonDisabledBackColor { get; }
    public abstract Color ScrollbarCornerBackColor { get; }
    public abstract Color EditBorderNormalColor { get; }
    public abstract Color EditBorderHoverColor { get; }
    public abstract Color EditBorderActiveColor { get; }
    public abstract Color EditBorderDisabledColor { get; }
    public abstract Color EditBackColor { get; }
    public abstract Color EditDisabledBackColor { get; }
    public abstract Color SideButtonNormalBackColor { get; }
    public abstract Color SideButtonHoverBackColor { get; }
    public abstract Color SideButtonActiveBackColor { get; }
    public abstract Color SideButtonDisabledBackColor { get; }
    public abstract Color SymbolColor { get; }
    public abstract Color SymbolDisabledColor { get; }
    public abstract Color EditorForeColor { get; }
    public abstract Color EditorDisabledForeColor { get; }

    protected abstract void InitializeSkin();
    /// <summary>
    /// InitializeSkin runs here, before any derived constructor body. Overrides therefore must not
    /// rely on state that a derived constructor sets.
    /// </summary>
    protected SkinBase2()
    {
        InitializeSkin();
    }

    public Image[] ScrollbarUpArrowImage
    {
        get
        {
            return upArrowImages;
        }
        protected set
        {
            upArrowImages = value;
        }
    }

    public Image[] ScrollbarDownArrowImage
    {
        get
        {
            return downArrowImages;
        }
        protected set
        {
            downArrowImages = value;
        }
    }

    public Image[] ScrollbarLeftArrowImage
    {
        get
        {
            return leftArrowImages;
        }
        protected set
        {
            leftArrowImages = value;
        }
    }

    public Image[] ScrollbarRightArrowImage
    {
        get
        {
            return rightArrowImages;
        }
        protected set
        {
            rightArrowImages = value;
        }
    }

    /// <summary>
    /// Side button borders reuse the edit border colors, so a skin defines those colors only once.
    /// </summary>
    public Color SideButtonBorderNormalColor => EditBorderNormalColor;
    public Color SideButtonBorderDisabledColor => EditBorderDisabledColor;

    /// <summary>
    /// Returns the very array held by SpinDownButtonImage, so scaling that array also changes the
    /// drop-down images.
    /// </summary>
    public Image[] DropDownButtonImage => SpinDownButtonImage;

    public Image[] SpinUpButtonImage
    {
        get
        {
            return upButtonImages;
        }
        protected set
        {
            upButtonImages = value;
        }
    }

    public Image[] SpinDownButtonImage
    {
        get
        {
            return downButtonImages;
        }
        protected set
        {
            downButtonImages = value;
        }
    }

    public Image[] SpinLeftButtonImage
    {
        get
        {
            return leftButtonImages;
        }
        protected set
        {
            leftButtonImages = value;
        }
    }

    public Image[] SpinRightButtonImage
    {
        get
        {
            return rightButtonImages;
        }
        protected set
        {
            rightButtonImages = value;
        }
    }

    public Image CheckBoxImage
    {
        get
        {
            return checkBoxImage;
        }
        protected set
        {
            checkBoxImage = value;
        }
    }

    /// <summary>
    /// Replaces each element with the DpiScaler result inside the same array, so every property
    /// returning that array sees the scaled images. A null array throws when Length is read.
    /// </summary>
    protected void ScaleImages(Image[] images)
    {
        for (int temp = 0; temp < images.Length; temp++)
        {
            images[temp] = DpiScaler.Scale(images[temp]);
        }
    }

    /// <summary>
    /// Builds all four spin directions from one strip. Each turn works on a Clone because
    /// RotateFlip alters the bitmap it is called on; without the copy, the down frames themselves
    /// would be turned. Up is a vertical flip of down, left a 90 degree clockwise turn, and right a
    /// 270 degree turn.
    /// </summary>
    protected void InitializeSpinButtonImage(Bitmap image)
    {
        CreateSpinDownButtonImages(image);
        Image[] upImages = SpinDownButtonImage.Select(delegate(Image i)
        {
            Bitmap i2 = i.Clone() as Bitmap;
            i2.RotateFlip(RotateFlipType.RotateNoneFlipY);
            return i2;
        }).ToArray();
        SpinUpButtonImage = upImages;
        upImages = SpinDownButtonImage.Select(delegate(Image i)
        {
            Bitmap i3 = i.Clone() as Bitmap;
            i3.RotateFlip(RotateFlipType.Rotate90FlipNone);
            return i3;
        }).ToArray();
        SpinLeftButtonImage = upImages;
        upImages = SpinDownButtonImage.Select(delegate(Image i)
        {
            Bitmap i3 = i.Clone() as Bitmap;
            i3.RotateFlip(RotateFlipType.Rotate270FlipNone);
            return i3;
        }).ToArray();
        SpinRightButtonImage = upImages;
    }

    /// <summary>
    /// Cuts four 8 by 5 frames. Frame j starts at x = j * 10 + 2, y = 1, so frame 2 is copied from
    /// (22, 1) and frame 3 ends at x 40. The strip must therefore be at least 40 by 6 pixels for
    /// every frame to come from inside it.
    /// </summary>
    private void CreateSpinDownButtonImages(Bitmap image)
    {
        SpinDownButtonImage = new Image[4];
        Size arrowSize = new Size(8, 5);
        for (int j = 0; j < 4; j++)
        {
            SpinDownButtonImage[j] = new Bitmap(arrowSize.Width, arrowSize.Height);
            Rectangle srcRect = new Rectangle(new Point(j * 10 + 2, 1), arrowSize);
            using (Graphics g = Graphics.FromImage(SpinDownButtonImage[j]))
            {
                g.DrawImage(image, 0, 0, srcRect, GraphicsUnit.Pixel);
            }
        }
    }

    /// <summary>
    /// Uses the same scheme as the spin buttons but starts from an up arrow. Down is a vertical
    /// flip, left a 270 degree clockwise turn and right a 90 degree turn, each applied to a clone
    /// so the up frames stay unchanged.
    /// </summary>
    protected void InitializeScrollbarArrowImage(Bitmap image)
    {
        CreateScrollbarUpArrowImages(image);
        Image[] upImages = ScrollbarUpArrowImage.Select(delegate(Image i)
        {
            Bitmap i2 = i.Clone() as Bitmap;
            i2.RotateFlip(RotateFlipType.RotateNoneFlipY);
            return i2;
        }).ToArray();
        ScrollbarDownArrowImage = upImages;
        upImages = ScrollbarUpArrowImage.Select(delegate(Image i)
        {
            Bitmap i3 = i.Clone() as Bitmap;
            i3.RotateFlip(RotateFlipType.Rotate270FlipNone);
            return i3;
        }).ToArray();
        ScrollbarLeftArrowImage = upImages;
        upImages = ScrollbarUpArrowImage.Select(delegate(Image i)
        {
            Bitmap i3 = i.Clone() as Bitmap;
            i3.RotateFlip(RotateFlipType.Rotate90FlipNone);
            return i3;
        }).ToArray();
        ScrollbarRightArrowImage = upImages;
    }

    /// <summary>
    /// Cuts four 9 by 7 frames at x = j * 15 + 3, y = 6. Frame 3 starts at (48, 6) and ends at x
    /// 57, y 13, so the strip needs at least that size to supply every frame.
    /// </summary>
    private void CreateScrollbarUpArrowImages(Bitmap image)
    {
        ScrollbarUpArrowImage = new Image[4];
        Size arrowSize = new Size(9, 7);
        for (int j = 0; j < 4; j++)
        {
            ScrollbarUpArrowImage[j] = new Bitmap(arrowSize.Width, arrowSize.Height);
            Rectangle srcRect = new Rectangle(new Point(j * 15 + 3, 6), arrowSize);
            using (Graphics g = Graphics.FromImage(ScrollbarUpArrowImage[j]))
            {
                g.DrawImage(image, 0, 0, srcRect, GraphicsUnit.Pixel);
            }
        }
    }

    /// <summary>
    /// Looks the name up in the assembly that defines SkinBase2, not the derived skin's assembly.
    /// GetManifestResourceStream returns null for an unknown name, so a misspelled resource makes
    /// the Bitmap construction in the skins fail.
    /// </summary>
    internal Stream GetResourceStream(string name)
    {
        return typeof(SkinBase2).Assembly.GetManifestResourceStream(name);
    }
}
