/*
 * Turns a C1Icon into a cached bitmap sized for a given device DPI. CreateRenderer picks a
 * concrete renderer from the icon's runtime type. The constructor subscribes to the icon's
 * PropertyChanged, and any icon change drops the cached image. So does any setter that changes the
 * effective color, back color, padding, size or DPI. Each appearance property returns the icon's
 * own value and uses the renderer-set fallback only when the icon's value is empty. Dispose
 * releases the cached image and unsubscribes from the icon.
 */
using System;
using System.ComponentModel;
using System.Drawing;

#nullable enable
namespace C1.Framework
{
  internal abstract class IconRenderer : IDisposable
  {
    protected const int DefaultDpi = 96;
    private bool _disposed;
    private Color? _fallbackColor;
    private Color? _fallbackBackColor;
    private Thickness? _fallbackPadding;
    private Size? _fallbackSize;

    public abstract System.Drawing.Image? GetImage();

    /// <summary>
    /// Type patterns never match null, so a null icon or any icon type not listed here falls to the
    /// default branch and yields no renderer.
    /// </summary>
    public static IconRenderer? CreateRenderer(C1Icon icon, int deviceDpi = 96)
    {
      switch (icon)
      {
        case C1FontIcon fontIcon:
          return (IconRenderer) new FontIconRenderer(fontIcon, deviceDpi);
        case C1BitmapIcon bitmap:
          return (IconRenderer) new BitmapIconRenderer(bitmap, deviceDpi);
        case C1PolygonIcon polygon:
          return (IconRenderer) new PolygonIconRenderer(polygon, deviceDpi);
        case C1PathIcon path:
          return (IconRenderer) new PathIconRenderer(path, deviceDpi);
        case C1CompositeIcon composite:
          return (IconRenderer) new CompositeIconRenderer(composite, deviceDpi);
        default:
          return (IconRenderer) null;
      }
    }

    private int _deviceDpi = 96;

    protected IconRenderer(C1Icon icon, int deviceDpi)
    {
      this.Icon = icon;
      this.DeviceDpi = deviceDpi;
      // The icon must not be null here. The subscription lets the icon reach this renderer until
      // Dispose removes it.
      this.Icon.PropertyChanged += new PropertyChangedEventHandler(this.OnIconPropertyChanged);
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
    }

    /// <summary>
    /// The _disposed flag makes repeated calls do nothing. Managed resources are released only when
    /// called from Dispose().
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (this._disposed)
        return;
      if (disposing)
      {
        this.CachedImage?.Dispose();
        if (this.Icon != null)
          this.Icon.PropertyChanged -= new PropertyChangedEventHandler(this.OnIconPropertyChanged);
      }
      this._disposed = true;
    }

    protected C1Icon Icon { get; }

    public bool RightToLeft { get; set; }

    public Color Color
    {
      get
      {
        C1Icon icon = this.Icon;
        if (icon == null)
          return Color.Empty;
        // For example, an icon with an empty color and a fallback of Red yields Red; an icon whose
        // own color is Blue yields Blue whatever fallback is stored.
        return !icon.IsEmptyColor ? icon.Color : (this._fallbackColor ?? Color.Empty);
      }
      set
      {
        // The comparison is against the effective value. A value that differs from the icon's own
        // non-empty color is stored as the fallback and resets the cache, yet the getter keeps
        // returning the icon's color.
        if (this.Color == value)
          return;
        this._fallbackColor = new Color?(value);
        this.ResetCache();
      }
    }

    public Color BackColor
    {
      get
      {
        C1Icon icon = this.Icon;
        if (icon == null)
          return Color.Empty;
        return !icon.IsEmptyBackColor ? icon.BackColor : (this._fallbackBackColor ?? Color.Empty);
      }
      set
      {
        if (this.BackColor == value)
          return;
        this._fallbackBackColor = new Color?(value);
        this.ResetCache();
      }
    }

    public Thickness Padding
    {
      get
      {
        C1Icon icon = this.Icon;
        if (icon == null)
          return Thickness.Empty;
        Thickness padding = icon.Padding;
        return !padding.IsEmpty ? padding : (this._fallbackPadding ?? Thickness.Empty);
      }
      set
      {
        if (this.Padding == value)
          return;
        this._fallbackPadding = new Thickness?(value);
        this.ResetCache();
      }
    }

    public virtual Size Size
    {
      get
      {
        C1Icon icon = this.Icon;
        if (icon == null)
          return Size.Empty;
        Size size = icon.Size;
        return !size.IsEmpty ? size : (this._fallbackSize ?? Size.Empty);
      }
      set
      {
        if (this.Size == value)
          return;
        this._fallbackSize = new Size?(value);
        this.ResetCache();
      }
    }

    public int DeviceDpi
    {
      get => this._deviceDpi;
      set
      {
        if (this.DeviceDpi == value)
          return;
        this._deviceDpi = value;
        this.ResetCache();
      }
    }

    /// <summary>
    /// 96 DPI is scale 1. For example, 144 DPI gives 1.5.
    /// </summary>
    private float Scale => Convert.ToSingle(this.DeviceDpi) / 96f;

    public Size ScaledSize
    {
      get
      {
        float scale = this.Scale;
        Size size = this.Size;
        // Convert.ToInt32 rounds to nearest, with halves going to the even number. A 13x13 size at
        // 144 DPI gives 19.5, which becomes 20x20.
        return new Size(Convert.ToInt32((float) size.Width * scale), Convert.ToInt32((float) size.Height * scale));
      }
    }

    protected System.Drawing.Image? CachedImage { get; set; }

    /// <summary>
    /// Subclasses hand out the cached instance itself, so anyone still holding an image from
    /// GetImage is left with a disposed image after this runs.
    /// </summary>
    protected void ResetCache()
    {
      this.CachedImage?.Dispose();
      this.CachedImage = (System.Drawing.Image) null;
    }

    /// <summary>
    /// Any property change on the icon, whatever its name, discards the rendered image so the next
    /// GetImage redraws it.
    /// </summary>
    private void OnIconPropertyChanged(object sender, PropertyChangedEventArgs e) => this.ResetCache();
  }
}
