/*
 * Holds a GDI geometric pen whose dashes follow a caller-supplied array of alternating dash and
 * gap lengths, along with a color, width, end cap and line join. The constructor stores the
 * settings and builds the handle right away. Each setter rebuilds Handle when its value changes.
 * CreateHandle passes the array to ExtCreatePen as a user style. The static pattern properties
 * supply ready-made arrays for common line kinds.
 */
using System;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
  /// <summary>
  /// 样式画笔。
  /// </summary>
  internal sealed class PatternPen : Pen
  {

    private Color _color;
    private int _width;
    private DashCap _cap;
    private LineJoin _join;
    /// <summary>
    /// Kept by reference: the array passed in is the one handed to ExtCreatePen. Later changes to
    /// its contents reach GDI only when a new handle is built.
    /// </summary>
    private int[] _pattern;


    /// <summary>
    /// 获取实线Pattern数组。
    /// </summary>
    public static int[] SolidPattern
    {
      // Entries alternate a dash length and then a gap length, starting with a dash; here that is
      // a 1-unit dash and a 0-unit gap. Each property returns a new array, so a caller changing
      // one cannot alter the others.
      get { return new int[] { 1, 0 }; }
    }
    /// <summary>
    /// 获取虚线Pattern数组。
    /// </summary>
    public static int[] DashPattern
    {
      // A 3-unit dash then a 1-unit gap, repeated. DashD3S1Pattern returns the same values.
      get { return new int[] { 3, 1 }; }
    }
    /// <summary>
    /// 获取点线Pattern数组。
    /// </summary>
    public static int[] DotPattern
    {
      get { return new int[] { 1, 1 }; }
    }
    /// <summary>
    /// 获取点画线Pattern数组。
    /// </summary>
    public static int[] DashDotPattern
    {
      // Dash 3, gap 1, dot 1, gap 1, so one cycle is 6 units long.
      get { return new int[] { 3, 1, 1, 1 }; }
    }
    /// <summary>
    /// 获取双点画线Pattern数组。
    /// </summary>
    public static int[] DashDotDotPattern
    {
      // Dash 3 followed by two dot-and-gap pairs, giving a cycle of 8 units.
      get { return new int[] { 3, 1, 1, 1, 1, 1 }; }
    }
    /// <summary>
    /// 获取D9 S3 线Pattern数组。
    /// </summary>
    public static int[] DashD9S3Pattern
    {
      get { return new int[] { 9, 3 }; }
    }
    /// <summary>
    /// 获取D3 S1线Pattern数组。
    /// </summary>
    public static int[] DashD3S1Pattern
    {
      get { return new int[] { 3, 1 }; }
    }
    /// <summary>
    /// 获取D9 S3 D3 S3线Pattern数组。
    /// </summary>
    public static int[] DashD9S3D3S3Pattern
    {
      get { return new int[] { 9, 3, 3, 3 }; }
    }
    /// <summary>
    /// 获取D3 S3 D3 S3 D9 S3线Pattern数组。
    /// </summary>
    public static int[] DashD3S3D3S3D9S3Pattern
    {
      get { return new int[] { 3, 3, 3, 3, 9, 3 }; }
    }

    /// <summary>
    /// 创建一个PatternPen画笔实例。
    /// </summary>
    /// <param name="pattern">画笔实线/空白 Pattern。</param>
    /// <param name="color">画笔颜色。</param>
    public PatternPen(int[] pattern, Color color) : this(pattern, color, 0, DashCap.Flat, LineJoin.Bevel) { }

    /// <summary>
    /// 创建一个PatternPen画笔实例。
    /// </summary>
    /// <param name="pattern">画笔实线/空白 Pattern。</param>
    /// <param name="color">画笔颜色。</param>
    /// <param name="width">画笔宽度。</param>
    public PatternPen(int[] pattern, Color color, int width) : this(pattern, color, width, DashCap.Flat, LineJoin.Bevel) { }

    /// <summary>
    /// 创建一个PatternPen画笔实例。
    /// </summary>
    /// <param name="pattern">画笔实线/空白 Pattern。</param>
    /// <param name="color">画笔颜色。</param>
    /// <param name="width">画笔宽度。</param>
    /// <param name="cap">线端的样式。</param>
    /// <param name="join">线条相接处的样式。</param>
    public PatternPen(int[] pattern, Color color, int width, DashCap cap, LineJoin join) {
      _pattern = pattern;
      _color = color;
      _width = width;
      _cap = cap;
      _join = join;
      // Runs last, because CreateHandle reads the pattern and the other settings from the fields
      // just assigned.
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
        // A rejected value throws before anything is stored, so the current handle stays in place.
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
    /// 获取或设置画笔实线/空白 Pattern。
    /// </summary>
    public int[] Pattern
    {
      get { return _pattern; }
      set
      {
        // Compares references, not contents. Assigning the same array after editing it keeps the
        // old handle, while assigning a new array with equal values still rebuilds.
        if (_pattern != value) {
          _pattern = value;
          Handle = CreateHandle();
        }
      }
    }

    #region Handle
    //用当前属性设置创建 GDI 句柄
    private IntPtr CreateHandle() {
      // Caps other than Round or Square map to flat, and joins other than Miter or Round map to
      // bevel.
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
      Platform.NativeMethods.LOGBRUSH lb;
      lb = new Platform.NativeMethods.LOGBRUSH();
      lb.Color = ColorTranslator.ToWin32(this.Color);
      // The count comes from the array itself, so a null pattern sends a count of 0 and a null
      // array.
      IntPtr handle = Platform.UnsafeNativeMethods.ExtCreatePen(Platform.PenStyles.PS_GEOMETRIC | Platform.PenStyles.PS_USERSTYLE | dashCapStyle | lineJoinStyle,
        Width, ref lb, _pattern == null ? 0 : _pattern.Length, _pattern);

      if (handle == IntPtr.Zero) {
        throw new SystemErrorException();
      }
      return handle;
    }
    #endregion

    public override object Clone() {
      // The clone gets a fresh handle but shares this pen's pattern array, so editing that array
      // affects both pens at their next rebuild.
      return new PatternPen(this.Pattern, this.Color, this.Width, this.Cap, this.Join);
    }

  }
}
