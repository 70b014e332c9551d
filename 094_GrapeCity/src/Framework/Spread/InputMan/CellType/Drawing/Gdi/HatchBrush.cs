/*
 * Hatched GDI brush whose native handle is built from the hatch style and foreground color, and
 * rebuilt whenever a property setter receives a different value. The background color is not part
 * of the handle. Instead, each fill override adjusts the device context before calling the Brush
 * base and restores it afterward. Color.Transparent switches the background mode to transparent,
 * any other non-empty color becomes the background color, and Color.Empty leaves the device
 * context unchanged.
 */
using System;
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
  internal sealed class HatchBrush : Brush
  {
    // Fields
    private Color _backgroundColor;
    private Color _foregroundColor;
    private HatchStyle _hatchStyle;

    // Methods
    public HatchBrush(HatchStyle style) : this(style, Color.Empty, Color.Empty)
    {
    }

    /// <summary>
    /// Both shorter constructors pass Color.Empty for the omitted colors, and an empty background
    /// means fills leave the device context's background untouched.
    /// </summary>
    public HatchBrush(HatchStyle style, Color foregroundColor) : this(style, foregroundColor, Color.Empty)
    {
    }

    public HatchBrush(HatchStyle style, Color foregroundColor, Color backgroundColor)
    {
      this._hatchStyle = style;
      this._foregroundColor = foregroundColor;
      this._backgroundColor = backgroundColor;
      // The handle is created here rather than on first fill, so a failed native call surfaces as
      // a SystemErrorException from the constructor.
      this.Handle = this.CreateHandle();
    }


    private IntPtr CreateHandle()
    {
      // ToWin32 packs only the RGB channels, e.g. Color.Red becomes 0x000000FF, so foreground
      // alpha has no effect on the hatch lines.
      IntPtr ptr = UnsafeNativeMethods.CreateHatchBrush((int) this.Style, System.Drawing.ColorTranslator.ToWin32(this.ForegroundColor));
      if (ptr == IntPtr.Zero)
      {
        throw new SystemErrorException();
      }
      return ptr;
    }

    // Properties
    public Color BackgroundColor
    {
      get
      {
        return this._backgroundColor;
      }
      set
      {
        // Assigning an equal color skips rebuilding the handle.
        if (this._backgroundColor != value)
        {
          this._backgroundColor = value;
          this.Handle = this.CreateHandle();
        }
      }
    }

    public Color ForegroundColor
    {
      get
      {
        return this._foregroundColor;
      }
      set
      {
        if (this._foregroundColor != value)
        {
          this._foregroundColor = value;
          this.Handle = this.CreateHandle();
        }
      }
    }

    public HatchStyle Style
    {
      get
      {
        return this._hatchStyle;
      }
      set
      {
        // EnumHelper.IsValid is called with the range 0 to 5, and an ArgumentException is thrown
        // when it returns false.
        if (!EnumHelper.IsValid((int) value, 0, 5))
        {
          throw new ArgumentException();
        }
        if (this._hatchStyle != value)
        {
          this._hatchStyle = value;
          this.Handle = this.CreateHandle();
        }
      }
    }

    // Methods
    public override object Clone()
    {
      // Clone builds a new native handle from the same three values instead of sharing this
      // brush's handle.
      return new HatchBrush(this.Style, this.ForegroundColor, this.BackgroundColor);
    }

    internal override void FillEllipse(DeviceContext deviceContext, Rectangle rectangle)
    {
      Color empty = Color.Empty;
      BackgroundMode opaque = BackgroundMode.Opaque;
      // Color == compares known-color identity as well as ARGB, so only Color.Transparent itself
      // takes this branch; a FromArgb color with zero alpha is set as the background color
      // instead.
      if (this.BackgroundColor == Color.Transparent)
      {
        opaque = deviceContext.SetBackgroundMode(BackgroundMode.Transparent);
      }
      else if (this.BackgroundColor != Color.Empty)
      {
        empty = deviceContext.SetBackgroundColor(this.BackgroundColor);
      }
      // The test on BackgroundColor is repeated after the fill so that only the state that was
      // changed is put back; the initial values of the two locals are never written to the device
      // context.
      base.FillEllipse(deviceContext, rectangle);
      if (this.BackgroundColor == Color.Transparent)
      {
        deviceContext.BackgroundMode = opaque;
      }
      else if (this.BackgroundColor != Color.Empty)
      {
        deviceContext.BackgroundColor = empty;
      }
    }

    /// <summary>
    /// Same pattern around the base pie fill; when the base returns early for a narrow slice, the
    /// state is still restored here.
    /// </summary>
    internal override void FillPie(DeviceContext deviceContext, Rectangle rectangle, float startAngle, float sweepAngle)
    {
      Color empty = Color.Empty;
      BackgroundMode opaque = BackgroundMode.Opaque;
      if (this.BackgroundColor == Color.Transparent)
      {
        opaque = deviceContext.SetBackgroundMode(BackgroundMode.Transparent);
      }
      else if (this.BackgroundColor != Color.Empty)
      {
        empty = deviceContext.SetBackgroundColor(this.BackgroundColor);
      }
      base.FillPie(deviceContext, rectangle, startAngle, sweepAngle);
      if (this.BackgroundColor == Color.Transparent)
      {
        deviceContext.BackgroundMode = opaque;
      }
      else if (this.BackgroundColor != Color.Empty)
      {
        deviceContext.BackgroundColor = empty;
      }
    }

    /// <summary>
    /// Same background handling as FillEllipse, wrapped around the base polygon fill.
    /// </summary>
    internal override void FillPolygon(DeviceContext deviceContext, Point[] points)
    {
      Color empty = Color.Empty;
      BackgroundMode opaque = BackgroundMode.Opaque;
      if (this.BackgroundColor == Color.Transparent)
      {
        opaque = deviceContext.SetBackgroundMode(BackgroundMode.Transparent);
      }
      else if (this.BackgroundColor != Color.Empty)
      {
        empty = deviceContext.SetBackgroundColor(this.BackgroundColor);
      }
      base.FillPolygon(deviceContext, points);
      if (this.BackgroundColor == Color.Transparent)
      {
        deviceContext.BackgroundMode = opaque;
      }
      else if (this.BackgroundColor != Color.Empty)
      {
        deviceContext.BackgroundColor = empty;
      }
    }

    /// <summary>
    /// Even the rectangle fill, which the base passes straight to the device context, gets the
    /// background handling, since GDI paints the gaps of a hatch using the device context's
    /// background mode and color.
    /// </summary>
    internal override void FillRectangle(DeviceContext deviceContext, Rectangle rectangle)
    {
      Color empty = Color.Empty;
      BackgroundMode opaque = BackgroundMode.Opaque;
      if (this.BackgroundColor == Color.Transparent)
      {
        opaque = deviceContext.SetBackgroundMode(BackgroundMode.Transparent);
      }
      else if (this.BackgroundColor != Color.Empty)
      {
        empty = deviceContext.SetBackgroundColor(this.BackgroundColor);
      }
      base.FillRectangle(deviceContext, rectangle);
      if (this.BackgroundColor == Color.Transparent)
      {
        deviceContext.BackgroundMode = opaque;
      }
      else if (this.BackgroundColor != Color.Empty)
      {
        deviceContext.BackgroundColor = empty;
      }
    }

    /// <summary>
    /// Region fills follow the same background handling as the other overrides.
    /// </summary>
    internal override void FillRegion(DeviceContext deviceContext, Gdi.Region region)
    {
      Color empty = Color.Empty;
      BackgroundMode opaque = BackgroundMode.Opaque;
      if (this.BackgroundColor == Color.Transparent)
      {
        opaque = deviceContext.SetBackgroundMode(BackgroundMode.Transparent);
      }
      else if (this.BackgroundColor != Color.Empty)
      {
        empty = deviceContext.SetBackgroundColor(this.BackgroundColor);
      }
      base.FillRegion(deviceContext, region);
      if (this.BackgroundColor == Color.Transparent)
      {
        deviceContext.BackgroundMode = opaque;
      }
      else if (this.BackgroundColor != Color.Empty)
      {
        deviceContext.BackgroundColor = empty;
      }
    }
  }
}
