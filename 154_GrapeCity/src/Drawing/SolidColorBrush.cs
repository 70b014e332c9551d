/*
 * Implements a single-color fill whose color, including its transparency held in p_f, is one
 * SchemeColor field. The style and transform methods (ApplyColor, ApplyColorTransform,
 * ApplyColorStyle, ApplyStyleColors, WithSchemeColor) return a new brush built around a changed
 * color, or this brush when nothing applies. PresetBrush and NoColorBrush are shared instances:
 * their Color and Transparency setters do nothing and their Clone returns the same object.
 * ReadFromXml fills the color from child elements, and WriteXml emits solidFill, or noFill when
 * the brush is hidden and not forced.
 */
#nullable disable

namespace GrapeCity.Drawing
{
  using GrapeCity.Core;
  using GrapeCity.Spreadsheet.Charts;
  using GrapeCity.Spreadsheet.IO.OpenXml;

  /// <summary>
  /// <see cref="SolidColorBrush"/> は均一なブラシを表します。
  /// </summary>
  public sealed class SolidColorBrush : Brush
  {
    #region fixed fields

    /// <summary>
    /// Set once by the static constructor. IsPredefined matches them by reference, which turns
    /// their color and transparency setters into no-ops.
    /// </summary>
    internal static SolidColorBrush PresetBrush;
    internal static SolidColorBrush NoColorBrush;

    #endregion

    #region field

    /// <summary>
    /// 色
    /// </summary>
    internal SchemeColor color;

    #endregion

    /// <summary>
    /// 指定した色で <see cref="SolidColorBrush"/> クラスの新しいインスタンスを生成します。
    /// </summary>
    /// <param name="color">ブラシの色。</param>
    public SolidColorBrush(SchemeColor color)
    {
      this.color = color;
    }

    internal SolidColorBrush()
    {
    }

    internal override Brush Intersect(Brush a)
    {
      var br = (a as SolidColorBrush);
      // Returns this brush when a is also a SolidColorBrush whose color passes color.m_x with
      // false, and null otherwise, including when a is of another type.
      return br != null && color.m_x(ref br.color, false) ? this : null;
    }

    static SolidColorBrush()
    {
      PresetBrush = new SolidColorBrush(SchemeColor.CreateSystemColor(26));
      NoColorBrush = new SolidColorBrush(SchemeColor.Transparent);
    }

    /// <summary>
    /// ブラシの透明度。
    /// </summary>
    /// <value>
    /// 0.0～1.0の値で指定します。 既定値は 0.0 です。
    /// 指定可能な範囲は、0 <= value <= 1 です。
    /// </value>
    public override double Transparency
    {
      // There is no separate field here: the value lives in color.p_f. Assigning Color therefore
      // also replaces the transparency, and the base class field is left unused.
      get => color.p_f;
      set
      {
        // Shared predefined brushes ignore the write.
        if (!IsPredefined())
          color.p_f = value;
      }
    }

    /// <summary>
    /// ブラシに設定されている色を取得します
    /// </summary>
    /// <returns><see cref="SchemeColor"/>オブジェクト。</returns>
    public override SchemeColor GetColor() => color;

    /// <summary>
    /// ブラシの色
    /// </summary>
    public SchemeColor Color
    {
      get => color;
      set
      {
        if (!IsPredefined())
          color = value;
      }
    }

    internal override Brush WithSchemeColor(ref SchemeColor color)
    {
      // The new brush combines the given color into this color through m_ae, and this brush's
      // transparency is written onto it after construction.
      var c = Color.m_ae(color);
      Brush brush = new SolidColorBrush(c);
      brush.Transparency = Transparency;
      return brush;
    }

    internal override bool IsSameKind(Brush a)
    {
      return a is SolidColorBrush;
    }

    /// <summary>
    /// カラーオブザクトを使用して、ブラシの色を設定します。
    /// </summary>
    /// <param name="colorTransform">ブラシに適用する <see cref="ColorTransform"/> オブジェクト。</param>
    /// <returns>カラーオブザクトが設定されたブラシオブジェクト。</returns>
    public override Brush ApplyColorTransform(ColorTransform colorTransform)
    {
      // The transform is applied to a local variable, which is then wrapped in a new brush.
      var modifyColor = this.color;
      modifyColor.Apply(colorTransform);
      return new SolidColorBrush(modifyColor);
    }

    /// <summary>
    /// カラーオブザクトを使用して、ブラシの色を設定します。
    /// </summary>
    /// <param name="colorTransform">ブラシに適用する <see cref="ColorTransform"/> オブジェクト。</param>
    /// <returns>カラーオブザクトが設定されたブラシオブジェクト。</returns>
    public override Brush ApplyColorTransform(ColorTransform[] colorTransform)
    {
      var modifyColor = this.color;
      modifyColor.Apply(colorTransform);
      return new SolidColorBrush(modifyColor);
    }

    internal override Brush ApplyColorStyle(ColorStyle colorStyle, SchemeColor scheme)
    {
      // Only colors for which m_aa or m_ab holds depend on the style. ResolveColor picks the final
      // color with scheme as the fallback, and visibility is carried over to the new brush.
      if (this.color.m_aa() || this.color.m_ab())
      {
        var b = new SolidColorBrush(ResolveColor(colorStyle, this.color, scheme));
        b.Visible = Visible;
        return b;
      }
      return this;
    }

    /// <summary>
    /// ブラシの色を規定色に置き換えて返却します。
    /// </summary>
    /// <param name="color">ブラシに適用する規定色オブジェクト。</param>
    /// <returns>置き換えられた色を使用したブラシ。</returns>
    public override Brush ApplyColor(SchemeColor color)
    {
      var b = new SolidColorBrush(MixColor(this.color, color));
      b.Visible = Visible;
      return b;
    }

    internal override Brush ApplyStyleColors(ColorStyle colorStyle, int a, int b)
    {
      // Only colors in the Style space are resolved. The style color that GetStyleColor returns
      // for a and b becomes the fallback that ApplyColorStyle passes on to ResolveColor.
      if (this.color.Space == ColorDefaults.Style)
        return ApplyColorStyle(colorStyle, colorStyle.GetStyleColor(this.color, a, b));

      return this;
    }

    internal void ReadFromXml(System.Xml.XmlReader reader)
    {
      if (!reader.IsEmptyElement)
      {
        // Each child element is handed to color.Import, and the first end tag met is taken as this
        // brush element's end, so Import must consume its element fully. An empty element leaves
        // the color unchanged.
        while (reader.Read())
        {
          switch (reader.NodeType)
          {
            case System.Xml.XmlNodeType.Element:
              color.Import(reader);
              break;
            case System.Xml.XmlNodeType.EndElement:
              return;
          }
        }
      }
    }

    /// <summary>
    /// 文書形式に異存しないファイル形式へエクスポートします。
    /// </summary>
    /// <param name="writer">出力先のXmlWriter。</param>
    /// <param name="part">出力先のドキュメント。</param>
    /// <param name="context">ブック出力時のコンテキストオブジェクト。</param>
    /// <param name="v8Scope">V8対応のフラグ。</param>
    /// <param name="drawingIdCounter">出力先。</param>
    internal override void WriteXml(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context, bool v8Scope, ref int drawingIdCounter, string tag = "a", bool forced = false)
    {
      // A hidden brush writes noFill through Empty unless forced; Empty always uses the a prefix.
      if (!forced && !Visible)
      {
        Empty.WriteXml(writer, part, context, v8Scope, ref drawingIdCounter, "a", false);
        return;
      }

      // When color.m_m() is false, nothing is written, not even an empty solidFill.
      if (color.m_m())
      {
        writer.WriteStartElement("a", "solidFill", null);
        color.WriteTo(writer, context.Workbook, "a");
        writer.WriteEndElement();
      }
    }

    public override bool Equals(Brush other)
    {
      // Plain equality is the style-aware comparison with no style and a default color.
      return Equals(other, null, default(SchemeColor));
    }

    internal override bool Equals(Brush a, ColorStyle colorStyle, SchemeColor b)
    {
      if (a is SolidColorBrush b2)
        return color.m_z(b2.color, colorStyle, b);
      else
        return false;
    }

    private protected override Brush CreateInstance()
    {
      return new SolidColorBrush();
    }

    public override Brush Clone()
    {
      // Shared brushes are returned as is, so they stay reference-identical for IsPredefined.
      if (IsPredefined())
        return this;
      // base.Clone sets Transparency on the new brush before its color is assigned. Copying color
      // then overwrites that value, but color already holds the same transparency in p_f.
      var r = (SolidColorBrush)base.Clone();
      r.color = this.color;
      r.Visible = Visible;
      r._flag = _flag;
      r.RotateWithShape = RotateWithShape;
      return r;
    }

    internal override Brush Union(Brush a)
    {
      // Union with any brush yields that brush.
      return a;
    }

    internal override bool IsSchemeBased()
    {
      return color.m_aa();
    }

    internal override bool IsPresetBased()
    {
      return color.m_ab();
    }

    internal override bool IsSystemBased()
    {
      return color.m_ac();
    }
  }
}
