/*
 * Models the CSS style text of a VML shape: position, four lengths, z-index, visibility, and
 * optional wrap, layout-flow and extra entries. The constructor fills defaults so a new style
 * serializes completely. ToStyleString joins the values into semicolon-separated name:value pairs,
 * and Clone duplicates the CssLength objects that a member copy would otherwise share.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// VML形状的CSSStyle
  /// </summary>
  internal class ShapeStyle
  {
    /// <summary>
    /// The defaults are absolute position, 59.25 left, 1.5 top, 96 wide by 55.5 high, z-index 1 and
    /// visible. Each CssLength keeps its default pt unit.
    /// </summary>
    public ShapeStyle()
    {
      Position = "absolute";
      MarginLeft = new CssLength { Value = 59.25 };
      MarginTop = new CssLength { Value = 1.5 };
      Width = new CssLength { Value = 96 };
      Height = new CssLength { Value = 55.5 };
      ZIndex = 1;
      Visible = true;
    }
    private bool visible;
    /// <summary>
    /// 是否显示
    /// </summary>
    internal bool Visible
    {
      get { return visible; }
      set { visible = value; }
    }

    /// <summary>
    /// 定位模式
    /// </summary>
    private string position;
    internal string Position
    {
      get { return position; }
      set { position = value; }
    }

    /// <summary>
    /// 左边坐标
    /// </summary>
    private CssLength marginLeft;
    internal CssLength MarginLeft
    {
      get { return marginLeft; }
      set { marginLeft = value; }
    }

    /// <summary>
    /// 上边坐标
    /// </summary>
    private CssLength marginTop;
    internal CssLength MarginTop
    {
      get { return this.marginTop; }
      set { this.marginTop = value; }
    }

    /// <summary>
    /// 宽度
    /// </summary>
    private CssLength width;
    internal CssLength Width
    {
      get { return width; }
      set { width = value; }
    }
    /// <summary>
    /// 高度
    /// </summary>
    private CssLength height;
    internal CssLength Height
    {
      get { return height; }
      set { height = value; }
    }

    /// <summary>
    /// Z轴坐标
    /// </summary>
    private int zIndex;
    internal int ZIndex
    {
      get { return zIndex; }
      set { zIndex = value; }
    }

    /// <summary>
    /// For each of the four optional strings, null means the entry is left out of the style text.
    /// </summary>
    private string wrapStyle = null;
    internal string WrapStyle
    {
      get { return wrapStyle; }
      set { wrapStyle = value; }
    }

    private string extraStyle = null;
    internal string ExtraStyle
    {
      get { return extraStyle; }
      set { extraStyle = value; }
    }

    private string layoutFlow = null;
    public string LayoutFlow
    {
      get { return layoutFlow; }
      set { layoutFlow = value; }
    }

    private string layoutFlowAlt = null;
    public string LayoutFlowAlt
    {
      get { return layoutFlowAlt; }
      set { layoutFlowAlt = value; }
    }

    #region 公开方法
    public override string ToString()
    {
      return ToStyleString(InvariantFormats.e);
    }

    public string ToStyleString(InvariantFormats formatProvider)
    {
      // If any required value is missing, the result is an empty string, not partial style text.
      if (Position == null || MarginLeft == null || MarginTop == null
        || Width == null || Height == null)
      {
        return string.Empty;
      }
      // Only Width uses the given provider; the other lengths go through CssLength.ToString, which
      // always uses InvariantFormats.e. Visibility is written as visible or hidden.
      string style = "position:" + Position + ";margin-left:" + MarginLeft.ToString()
        + ";margin-top:" + MarginTop.ToString()
        + ";width:" + Width.Format(formatProvider) + ";height:" + Height.ToString()
        + ";z-index:" + ZIndex.ToString() + ";visibility:" +
        (Visible ? "visible" : "hidden");
      // Optional entries follow in a fixed order: mso-wrap-style, layout-flow,
      // mso-layout-flow-alt, then ExtraStyle. ExtraStyle is appended as-is after a semicolon, so
      // it must already be in name:value form.
      if (WrapStyle != null)
      {
        style = style + ";mso-wrap-style:" + WrapStyle;
      }
      if (LayoutFlow != null)
      {
        style = style + ";layout-flow:" + LayoutFlow;
      }
      if (LayoutFlowAlt != null)
      {
        style = style + ";mso-layout-flow-alt:" + LayoutFlowAlt;
      }
      if (ExtraStyle != null)
      {
        style = style + ";" + ExtraStyle;
      }
      return style;
    }
    #endregion

    public ShapeStyle Clone()
    {
      // The member copy shares the four CssLength objects. Each non-null one is replaced by its
      // own copy, so changing a length on the clone leaves the original alone.
      var copy = (ShapeStyle)MemberwiseClone();
      if (MarginLeft != null)
      {
        copy.MarginLeft = MarginLeft.Clone();
      }
      if (MarginTop != null)
      {
        copy.MarginTop = MarginTop.Clone();
      }
      if (Width != null)
      {
        copy.Width = Width.Clone();
      }
      if (Height != null)
      {
        copy.Height = Height.Clone();
      }
      return copy;
    }

    /// <summary>
    /// 对所有相关属性执行单位转换
    /// </summary>
    internal void ConvertToPoints()
    {
      // All four lengths must be non-null, or this throws. Each value is passed through
      // FormulaUtil.PointsToPixels with -1 and then relabeled pt.
      MarginLeft.Value = FormulaUtil.PointsToPixels(MarginLeft.Value, -1);
      MarginLeft.Unit = "pt";
      MarginTop.Value = FormulaUtil.PointsToPixels(MarginTop.Value, -1);
      MarginTop.Unit = "pt";
      Width.Value = FormulaUtil.PointsToPixels(Width.Value, -1);
      Width.Unit = "pt";
      Height.Value = FormulaUtil.PointsToPixels(Height.Value, -1);
      Height.Unit = "pt";
    }
  }
}
