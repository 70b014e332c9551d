/*
 * Holds a GDI geometric pen that draws in one of the built-in dash styles, with a chosen color,
 * width, end cap and line join. The constructor stores all five settings and builds the handle at
 * once. Each property setter validates where needed, stores the new value and rebuilds Handle only
 * when the value actually changed. CreateHandle reads the settings back through the properties and
 * combines them into one ExtCreatePen style word. Clone creates a new pen, so the copy gets a
 * handle of its own.
 */
using System;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi {
  /// <summary>
  /// 虚线画笔。
  /// </summary>
  internal sealed class DashPen : Pen {

    private Color _color;
    private int _width;
    private DashCap _cap;
    private LineJoin _join;
    private DashStyle _dashStyle;

    /// <summary>
    /// 创建一个DashPen画笔实例。
    /// </summary>
    /// <param name="dashStyle">虚线样式。</param>
    /// <param name="color">画笔颜色。</param>
    public DashPen(DashStyle dashStyle, Color color) : this(dashStyle, color, 1, DashCap.Flat, LineJoin.Bevel) { }

    /// <summary>
    /// 创建一个DashPen画笔实例。
    /// </summary>
    /// <param name="dashStyle">虚线样式。</param>
    /// <param name="color">画笔颜色。</param>
    /// <param name="width">画笔宽度。</param>
    public DashPen(DashStyle dashStyle, Color color, int width) : this(dashStyle, color, width, DashCap.Flat, LineJoin.Bevel) { }

    /// <summary>
    /// 创建一个DashPen画笔实例。
    /// </summary>
    /// <param name="dashStyle">虚线样式。</param>
    /// <param name="color">画笔颜色。</param>
    /// <param name="width">画笔宽度。</param>
    /// <param name="cap">线端的样式。</param>
    /// <param name="join">线条相接处的样式。</param>
    public DashPen(DashStyle dashStyle, Color color, int width, DashCap cap, LineJoin join) {
      _dashStyle = dashStyle;
      _color = color;
      _width = width;
      _cap = cap;
      _join = join;
      // Runs after every field is assigned, because CreateHandle reads all of them through the
      // properties.
      Handle = CreateHandle();
    }

    /// <summary>
    /// 获取或设置画笔颜色。
    /// </summary>
    public Color Color
    {
      get { return _color; }
      set
      {
        if (_color != value) {
          _color = value;
          Handle = CreateHandle();
        }
      }
    }

    /// <summary>
    /// 获取或设置画笔宽度。
    /// </summary>
    public int Width
    {
      get { return _width; }
      set
      {
        if (_width != value) {
          _width = value;
          Handle = CreateHandle();
        }
      }
    }
    /// <summary>
    /// 获取或设置画笔线端的样式。
    /// </summary>
    /// <exception cref="System.ArgumentException">DashCap参数错误。</exception>
    public DashCap Cap
    {
      get { return _cap; }
      set
      {
        // A value that EnumHelper.IsValid rejects for the range 0 to 2 throws before any field
        // changes, so the pen keeps its last handle.
        if (!EnumHelper.IsValid((int)value, 0, 2)) {
          throw new ArgumentException();
        }
        if (_cap != value) {
          _cap = value;
          Handle = CreateHandle();
        }
      }
    }
    /// <summary>
    /// 获取或设置画笔线条相接处的样式。
    /// </summary>
    /// <exception cref="System.ArgumentException">LineJoin参数错误。</exception>
    public LineJoin Join
    {
      get { return _join; }
      set
      {
        if (!EnumHelper.IsValid((int)value, 0, 2)) {
          throw new ArgumentException();
        }
        if (_join != value) {
          _join = value;
          Handle = CreateHandle();
        }
      }
    }

    /// <summary>
    /// 获取或设置虚线的类型。
    /// </summary>
    public DashStyle DashStyle
    {
      get { return _dashStyle; }
      set
      {
        // The DashStyle value is ORed straight into the pen-style bits in CreateHandle, so only 0
        // to 7 are let through.
        if (!EnumHelper.IsValid((int)value, 0, 7)) {
          throw new ArgumentException();
        }
        if (_dashStyle != value) {
          _dashStyle = value;
          Handle = CreateHandle();
        }
      }
    }

    #region Handle
    //用当前属性设置创建 GDI 句柄
    private IntPtr CreateHandle() {
      Platform.NativeMethods.LOGBRUSH lb;
      lb = new Platform.NativeMethods.LOGBRUSH();
      lb.Color = ColorTranslator.ToWin32(this.Color);
      // Any cap other than Round or Square, Flat included, falls back to the flat end cap. Joins
      // below fall back to bevel in the same way.
      int dashCapStyle = Platform.PenStyles.PS_ENDCAP_FLAT;
      switch (this.Cap) {
        case DashCap.Round:
          dashCapStyle = Platform.PenStyles.PS_ENDCAP_ROUND;
          break;
        case DashCap.Square:
          dashCapStyle = Platform.PenStyles.PS_ENDCAP_SQUARE;
          break;
      }
      int lineJoinStyle = Platform.PenStyles.PS_JOIN_BEVEL;
      switch (this.Join) {
        case LineJoin.Miter:
          lineJoinStyle = Platform.PenStyles.PS_JOIN_MITER;
          break;
        case LineJoin.Round:
          lineJoinStyle = Platform.PenStyles.PS_JOIN_ROUND;
          break;
      }
      // Built-in dash styles need no custom dash array, so the style count is 0 and the array is
      // null.
      IntPtr handle = Platform.UnsafeNativeMethods.ExtCreatePen(Platform.PenStyles.PS_GEOMETRIC | (int)this.DashStyle | dashCapStyle | lineJoinStyle,
        Width, ref lb, 0, null);
      if (handle == IntPtr.Zero) {
        throw new SystemErrorException();
      }
      return handle;
    }
    #endregion

    public override object Clone() {
      return new DashPen(this.DashStyle, this.Color, this.Width, this.Cap, this.Join);
    }

  }
}
