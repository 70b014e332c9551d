/*
 * Holds a GDI geometric solid pen with a color, width, end cap and line join. The handle is built
 * in the constructor and rebuilt by each setter whose value changes. The parameterless constructor
 * gives black, width 0, flat caps and bevel joins. CreateHandle chooses between two ExtCreatePen
 * calls: flat caps with bevel joins pass those flags directly, and other pairs are mapped from the
 * enum values. Clone builds a new pen, so the copy has its own handle.
 */
using System;
using System.Linq;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
  /// <summary>
  /// 实线画笔。
  /// </summary>
  internal sealed class SolidPen : Pen
  {

    private Color _color;
    private int _width;
    private DashCap _cap;
    private LineJoin _join;

    /// <summary>
    /// 创建一个 Gdi.Pens.Solid 画笔对象。
    /// </summary>
    public SolidPen() : this(Color.Black, 0, DashCap.Flat, LineJoin.Bevel) { }

    /// <summary>
    /// 创建一个SolidPen画笔实例。
    /// </summary>
    /// <param name="color">画笔颜色。</param>
    public SolidPen(Color color) : this(color, 0, DashCap.Flat, LineJoin.Bevel) { }

    /// <summary>
    /// 创建一个SolidPen画笔实例。。
    /// </summary>
    /// <param name="color">画笔颜色。</param>
    /// <param name="width">画笔宽度。</param>
    public SolidPen(Color color, int width) : this(color, width, DashCap.Flat, LineJoin.Bevel) { }

    /// <summary>
    /// 创建一个SolidPen画笔实例。
    /// </summary>
    /// <param name="color">画笔颜色。</param>
    /// <param name="width">画笔宽度。</param>
    /// <param name="cap">线端的样式。</param>
    /// <param name="join">线条相接处的样式。</param>
    public SolidPen(Color color, int width, DashCap cap, LineJoin join) {
      _color = color;
      _width = width;
      _cap = cap;
      _join = join;
      // Must come after the fields are assigned, because CreateHandle reads them through the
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
        // Setting an equal color skips the rebuild; a different one replaces Handle at once.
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
        // Validation runs before the equality check, so a rejected value leaves both the field and
        // the handle as they were.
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

    #region Handle
    //用当前属性设置创建 GDI 句柄
    private IntPtr CreateHandle() {
      IntPtr handle;
      // Flat ends with bevel joins is the default combination, and it takes its own path with the
      // flat cap and bevel join bits.
      if (this.Cap == DashCap.Flat && this.Join == LineJoin.Bevel) {
        //如果是普通的画笔（线端平，线条相接开放），用CreatePen创建
        Platform.NativeMethods.LOGBRUSH lb;
        lb = new Platform.NativeMethods.LOGBRUSH();
        // ToWin32 keeps only red, green and blue. A half-transparent red such as
        // Color.FromArgb(128, 255, 0, 0) becomes 0x0000FF and draws fully opaque.
        lb.Color = ColorTranslator.ToWin32(this.Color);
        handle = Platform.UnsafeNativeMethods.ExtCreatePen(Platform.PenStyles.PS_GEOMETRIC | Platform.PenStyles.PS_SOLID | Platform.PenStyles.PS_ENDCAP_FLAT | Platform.PenStyles.PS_JOIN_BEVEL, Width, ref lb, 0, null);
      } else {
        // Reached when the cap or the join differs from the Flat and Bevel pair. Each switch maps
        // its own value and keeps the default otherwise; for example, Round caps with Bevel joins
        // give PS_ENDCAP_ROUND | PS_JOIN_BEVEL.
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

        //用 myPen.Join = LineJoin.Miter; 设置LineJoin后会禁用画笔的Cap属性
        //而用ExtCreatePen可以不受限制地创建画笔，系统依然会根据情况选择忽略属性
        Platform.NativeMethods.LOGBRUSH lb;
        lb = new Platform.NativeMethods.LOGBRUSH();
        lb.Color = ColorTranslator.ToWin32(this.Color);

        // The width goes to ExtCreatePen unchanged, so the default of 0 from the shorter
        // constructors is what GDI receives.
        handle = Platform.UnsafeNativeMethods.ExtCreatePen(Platform.PenStyles.PS_GEOMETRIC | Platform.PenStyles.PS_SOLID | dashCapStyle | lineJoinStyle,
          Width, ref lb, 0, null);
      }

      // Either branch can fail, so both share this check, which turns a zero handle into
      // SystemErrorException.
      if (handle == IntPtr.Zero) {
        throw new SystemErrorException();
      }
      return handle;
    }
    #endregion

    public override object Clone() {
      // Passes every current setting, so the copy is rebuilt with identical settings through the
      // full constructor.
      return new SolidPen(this.Color, this.Width, this.Cap, this.Join);
    }

  }
}
