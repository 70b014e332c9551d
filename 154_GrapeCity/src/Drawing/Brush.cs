/*
 * Defines the abstract fill that every concrete brush derives from. Visibility, a bit flag word,
 * transparency and rotate-with-shape state live here, while subclasses supply equality, kind
 * tests, union, scheme-color substitution and XML export. The shared static instances (Empty,
 * Group and the two SolidColorBrush statics) are recognised by reference in IsPredefined, which
 * SolidColorBrush uses to refuse changes and to return the same object from Clone. Clone asks
 * CreateInstance for a blank object of the concrete type and then copies the base state onto it.
 * Empty is a private singleton that exports as noFill and returns the other brush from Union.
 */
#nullable disable

namespace GrapeCity.Drawing
{
  using System;
  using GrapeCity.Core;
  using GrapeCity.Spreadsheet.Charts;
  using GrapeCity.Spreadsheet.IO.OpenXml;

  /// <summary>
  /// ブラシを表します。
  /// </summary>
  public abstract class Brush : IEquatable<Brush>
  {
    #region constant

    /// <summary>
    /// Bit in _flag that the Visible setter sets when the brush is hidden and clears when it is
    /// shown, so HasFlag(B_VISIBLE) is true for an invisible brush.
    /// </summary>
    private protected const ushort B_VISIBLE = 0x0001;

    #endregion

    #region fixed fields

    /// <summary>
    /// 空のブラシを取得します。
    /// </summary>
    /// <returns>空のブラシを表すブラシオブジェクト。</returns>
    public static readonly Brush Empty = EmptyBrush.Instance;

    /// <summary>
    /// 透過色のブラシを取得します。
    /// </summary>
    /// <returns>透過色のブラシを表すブラシオブジェクト。</returns>
    public static readonly Brush Transparent = new SolidColorBrush(SchemeColor.Transparent);

    /// <summary>
    /// グループ図形であることを示すブラシを取得します。
    /// </summary>
    /// <returns>グループ図形であることを示すブラシを表すブラシオブジェクト。</returns>
    public static readonly Brush Group = new GroupFillBrush();

    /// <summary>
    /// テーマ色が指定されていないことを表すブラシオブジェクトを取得します。
    /// </summary>
    /// <returns>テーマ色が指定されていないことを表すブラシオブジェクト。</returns>
    internal static readonly Brush PlaceholderBrush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));

    #endregion

    #region field

    /// <summary>
    /// Kept in step with the B_VISIBLE bit only by the Visible setter; the constructor starts it
    /// true while _flag is still zero.
    /// </summary>
    private bool visible;

    // フォーマットのフラグ
    private protected ushort _flag;

    /// <summary>
    /// Null means the value was never set, and RotateWithShape reads null as false.
    /// </summary>
    private protected bool? _rotatedWithShape;

    // 透明度
    private double transparency;

    #endregion

    #region method

    /// <summary>
    /// 指定されたブラシの内容が自身と同一のブラシかどうかを判定します。
    /// </summary>
    /// <param name="other">もう１つのブラシ。</param>
    /// <returns>同一のブラシは true を、それ以外は false を返却します。</returns>
    public abstract bool Equals(Brush other);

    internal abstract bool IsSameKind(Brush a);

    private protected abstract Brush CreateInstance();

    internal abstract Brush Union(Brush a);

    /// <summary>
    /// ブラシを 色(<see cref="SchemeColor"/>)で取得します。
    /// </summary>
    /// <returns>色(<see cref="SchemeColor"/>)。</returns>
    public virtual SchemeColor GetColor() => SchemeColor.Default;

    /// <summary>
    /// ブラシの色を規定色に置き換えて返却します。
    /// </summary>
    /// <param name="color">ブラシに適用する規定色オブジェクト。</param>
    /// <returns>置き換えられた色を使用したブラシ。</returns>
    public virtual Brush ApplyColor(SchemeColor color) => this;

    internal abstract Brush WithSchemeColor(ref SchemeColor a);

    /// <summary>
    /// カラーオブザクトを使用して、ブラシの色を設定します。
    /// </summary>
    /// <param name="colorTransform">ブラシに適用する <see cref="ColorTransform"/> オブジェクト。</param>
    /// <returns>カラーオブザクトが設定されたブラシオブジェクト。</returns>
    public virtual Brush ApplyColorTransform(ColorTransform colorTransform) => this;

    /// <summary>
    /// カラーオブザクトを使用して、ブラシの色を設定します。
    /// </summary>
    /// <param name="colorTransform">ブラシに適用する <see cref="ColorTransform"/> オブジェクト。</param>
    /// <returns>カラーオブザクトが設定されたブラシオブジェクト。</returns>
    public virtual Brush ApplyColorTransform(ColorTransform[] colorTransform) => this;

    internal virtual Brush ApplyColorStyle(ColorStyle colorStyle, SchemeColor a)
    {
      return this;
    }

    /// <summary>
    /// Picks the color a style-dependent brush resolves to. When b.m_aa() holds and b.Component1 is
    /// zero or more, the style's scheme color at that index is combined into b through m_ae. When
    /// b.m_aa() holds with a negative index, or when b.m_ab() holds, the fallback c is combined
    /// instead. Any other color is returned as it is.
    /// </summary>
    private protected SchemeColor ResolveColor(ColorStyle a, SchemeColor b, SchemeColor c)
    {
      if (b.m_aa())
      {
        if (b.Component1 >= 0)
          return b.m_ae(a.GetSchemeColor(b.Component1, -1));
      }
      else if (!b.m_ab())
        return b;

      return b.m_ae(c);
    }

    /// <summary>
    /// Combines b into a through m_ae, the same step ResolveColor uses for its fallback; ApplyColor
    /// overrides build their new color with it.
    /// </summary>
    private protected SchemeColor MixColor(SchemeColor a, SchemeColor b)
    {
      return a.m_ae(b);
    }

    internal virtual Brush ApplyStyleColors(ColorStyle colorStyle, int a, int b)
    {
      return this;
    }

    internal virtual bool IsSchemeBased()
    {
      return false;
    }

    internal virtual bool IsPresetBased()
    {
      return false;
    }

    internal virtual bool IsSystemBased()
    {
      return false;
    }

    internal virtual Brush Exclude(Brush a)
    {
      return this;
    }

    internal virtual Brush Intersect(Brush a)
    {
      return this;
    }

    #endregion

    #region property

    /// <summary>
    /// True when any bit of the mask is set in _flag; with B_VISIBLE it reports a hidden brush.
    /// </summary>
    internal bool HasFlag(ushort a)
    {
      return (this._flag & a) != 0;
    }

    /// <summary>
    /// Identity test against the shared static brushes, not a content comparison; SolidColorBrush
    /// checks it in its setters and in Clone.
    /// </summary>
    internal bool IsPredefined()
    {
      return ReferenceEquals(this, SolidColorBrush.PresetBrush)
        || ReferenceEquals(this, SolidColorBrush.NoColorBrush)
        || ReferenceEquals(this, Empty)
        || ReferenceEquals(this, Group);
    }

    /// <summary>
    /// The base version ignores the style context; SolidColorBrush overrides it to compare colors
    /// against colorStyle and b.
    /// </summary>
    internal virtual bool Equals(Brush a, ColorStyle colorStyle, SchemeColor b)
    {
      return Equals(a);
    }

    /// <summary>
    /// ブラシが視覚的に有効かどうかを示す、ブール値を取得します。
    /// </summary>
    /// <returns>ブラシが視覚的に有効であれば、 true を返します。それ以外の場合は、 false を返します。</returns>
    public bool Visible
    {
      get => this.visible;
      set 
      {
        // Assigns and tests in one step: storing true clears the B_VISIBLE bit, and storing false
        // sets it.
        if (this.visible = value)
          this._flag &= 0xfffe;
        else
          this._flag |= B_VISIBLE;
      }
    }

    /// <summary>
    /// <see cref="Brush"/>クラスの新しいインスタンスを生成します。
    /// </summary>
    internal Brush()
    {
      // _flag starts at zero, which matches a visible brush.
      this.visible = true;
    }

    /// <summary>
    /// 透明度。
    /// </summary>
    public virtual double Transparency 
    {
      get => this.transparency;
      set => this.transparency = value;
    }

    /// <summary>
    /// 透明度を0に戻します。
    /// </summary>
    public void ResetTransparency()
    {
      // Goes through the virtual core so a subclass can change the reset. The base core writes 0
      // through the Transparency property, so any override of that property is used.
      ResetTransparencyCore();
    }

    private protected virtual void ResetTransparencyCore()
    {
      Transparency = 0;
    }

    /// <summary>
    /// 図形と一緒に回転するかどうか。
    /// </summary>
    public bool RotateWithShape
    {
      get => (this._rotatedWithShape != null && (bool)this._rotatedWithShape);
      set => this._rotatedWithShape = value;
    }

    /// <summary>
    /// ブラシの複製を作成します。
    /// </summary>
    /// <returns></returns>
    public virtual Brush Clone()
    {
      // CreateInstance supplies an empty object of the concrete type, and the base state is copied
      // onto it. RotateWithShape is copied through its property, so an unset value becomes an
      // explicit false in the copy.
      var clone = CreateInstance();
      clone.visible = this.visible;
      clone._flag = _flag;
      clone.Transparency = Transparency;
      clone.RotateWithShape = RotateWithShape;
      return clone;
    }

    internal abstract void WriteXml(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context, bool v8Scope, ref int drawingIdCounter, string tag = "a", bool forced = false);

    #endregion

    /// <summary>
    /// Singleton for no fill: Union returns the other brush, excluding itself yields null, and
    /// Clone returns the same instance. Export always writes an empty noFill element, whatever tag
    /// or forced value is given.
    /// </summary>
    private sealed class EmptyBrush : Brush
    {
      internal static readonly EmptyBrush Instance;

      // コンストラクター
      static EmptyBrush()
      {
        Instance = new EmptyBrush();
        Instance.visible = true;
      }

      private EmptyBrush()
      {
      }

      internal override Brush WithSchemeColor(ref SchemeColor a)
      {
        return this;
      }

      internal override bool IsSameKind(Brush a)
      {
         // Only the singleton counts as the same kind.
         return ReferenceEquals(a, Instance);
      }

      internal override Brush Exclude(Brush a)
      {
        // Removing Empty from Empty leaves nothing, so null is returned; excluding any other brush
        // leaves Empty as it is.
        if (!ReferenceEquals(a, Instance))
          return this;
        else
          return null;
      }

      /// <summary>
      /// 文書形式に異存しないファイル形式へエクスポートします。
      /// </summary>
      /// <param name="writer"></param>
      /// <param name="part"></param>
      /// <param name="context"></param>
      /// <param name="v8Scope"></param>
      /// <param name="drawingIdCounter"></param>
      internal override void WriteXml(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context, bool v8Scope, ref int drawingIdCounter, string tag = "a", bool forced = false)
      {
        writer.WriteStartElement("a", "noFill", null);
        writer.WriteEndElement();
      }

      public override bool Equals(Brush a)
      {
        // Brush declares no == operator, so this is a reference test against the singleton.
        return a == Brush.Empty;
      }

      private protected override Brush CreateInstance()
      {
        // Not reached through Clone, because this class overrides Clone to return the singleton
        // without calling the base version.
        return null;
      }

      public override Brush Clone()
      {
        return this;
      }

      internal override Brush Union(Brush a)
      {
        // Empty adds nothing, so the union is the other brush.
        return a;
      }
    }
  }
}
