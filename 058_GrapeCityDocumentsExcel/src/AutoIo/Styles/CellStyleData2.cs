/*
 * Holds one set of optional cell style settings and supports deep copying and value equality. Most
 * properties live in lazily created group objects (styleGroup, flags, border, margins,
 * valueFormat, properties, definition); the rest sit in their own fields. A getter returns null
 * while its group is absent, and a setter creates the group on first write. Clone copies every
 * group and the fragment list so the copy can be changed without touching the source. Equals and
 * GetHashCode compare each group object first and then the property values read through it, so
 * both cover the same members.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles;

internal class CellStyleData2 : ICopyable<CellStyleData2>
{
  /// <summary>
  /// Backs FontSize (its Scale) and TabStops (its Sections); stays null until one of those setters
  /// runs.
  /// </summary>
  private StyleGroup3 styleGroup;

  /// <summary>
  /// Backs Italic (IsVisible), HorizontalAlignment (Orientation), VerticalAlignment (Alignment),
  /// Bold (Wrap) and Underline (Shrink).
  /// </summary>
  private StyleFlags2 flags;

  /// <summary>
  /// Backs NumberFormat (its Style) and Rotation (its Thickness); it is separate from the
  /// leftBorder, rightBorder and topBorder fields below.
  /// </summary>
  private BorderDefinition border;

  private StyleSize leftBorder;

  private StyleSize rightBorder;

  private StyleSize topBorder;

  /// <summary>
  /// Backs MarginLeft through its Top and MarginRight through its Bottom; no property here reads or
  /// writes its Left.
  /// </summary>
  private Margins2 margins;

  /// <summary>
  /// Backs Prefix (Name), Color (Border), Locked (Flag) and Wrap (Level).
  /// </summary>
  private ValueFormat valueFormat;

  /// <summary>
  /// Backs Merged, Shrink, Indentation, Direction, Conditions, Extras and Wrapped.
  /// </summary>
  private StyleProperties properties;

  private IReadOnlyList<NestedStyleItem> fragments;

  /// <summary>
  /// Backs Drawing (ValueSet), Images (RuleSets), Hyperlink (Label) and Comment (Note).
  /// </summary>
  private StyleDefinition2 definition;

  /// <summary>
  /// outlineLevel, rowSpan and isHidden are plain nullable fields with no group object, so
  /// MemberwiseClone in Clone copies them by value.
  /// </summary>
  private int? outlineLevel;

  private int? rowSpan;

  private bool? isHidden;

  public double? FontSize
  {
    // A missing group reads as null and allocates nothing, so reading never changes equality.
    get => this.styleGroup?.Scale;
    set
    {
      // The group is created even when value is null, and it is never removed. Equals compares the
      // group object itself, and the default comparer returns false when exactly one side is null.
      // An instance that once had FontSize set to null can therefore differ from a fresh one.
      this.styleGroup = (this.styleGroup ?? new StyleGroup3());
      this.styleGroup.Scale = value;
    }
  }

  public IReadOnlyList<StyleSection> TabStops
  {
    get => this.styleGroup?.Sections;
    set
    {
      this.styleGroup = (this.styleGroup ?? new StyleGroup3());
      this.styleGroup.Sections = value;
    }
  }

  public bool? Italic
  {
    get => this.flags?.IsVisible;
    set
    {
      this.flags = (this.flags ?? new StyleFlags2());
      this.flags.IsVisible = value;
    }
  }

  public DatePart? HorizontalAlignment
  {
    get => this.flags?.Orientation;
    set
    {
      this.flags = (this.flags ?? new StyleFlags2());
      this.flags.Orientation = value;
    }
  }

  public WeekStartDay? VerticalAlignment
  {
    get => this.flags?.Alignment;
    set
    {
      this.flags = (this.flags ?? new StyleFlags2());
      this.flags.Alignment = value;
    }
  }

  /// <summary>
  /// The three side borders are stored as given, without copying; a caller that keeps the StyleSize
  /// it passed in shares it with this instance until Clone.
  /// </summary>
  public StyleSize LeftBorder
  {
    get => this.leftBorder;
    set => this.leftBorder = value;
  }

  public StyleSize RightBorder
  {
    get => this.rightBorder;
    set => this.rightBorder = value;
  }

  public StyleSize TopBorder
  {
    get => this.topBorder;
    set => this.topBorder = value;
  }

  public string NumberFormat
  {
    get => this.border?.Style;
    set
    {
      this.border = (this.border ?? new BorderDefinition());
      this.border.Style = value;
    }
  }

  public double? Rotation
  {
    get => this.border?.Thickness;
    set
    {
      this.border = (this.border ?? new BorderDefinition());
      this.border.Thickness = value;
    }
  }

  public double? MarginLeft
  {
    get => this.margins?.Top;
    set
    {
      this.margins = (this.margins ?? new Margins2());
      this.margins.Top = value;
    }
  }

  public double? MarginRight
  {
    get => this.margins?.Bottom;
    set
    {
      this.margins = (this.margins ?? new Margins2());
      this.margins.Bottom = value;
    }
  }

  public string Prefix
  {
    get => this.valueFormat?.Name;
    set
    {
      this.valueFormat = (this.valueFormat ?? new ValueFormat());
      this.valueFormat.Name = value;
    }
  }

  public StyleOptions Color
  {
    get => this.valueFormat?.Border;
    set
    {
      this.valueFormat = (this.valueFormat ?? new ValueFormat());
      this.valueFormat.Border = value;
    }
  }

  public bool? Locked
  {
    get => this.valueFormat?.Flag;
    set
    {
      this.valueFormat = (this.valueFormat ?? new ValueFormat());
      this.valueFormat.Flag = value;
    }
  }

  public JsonValueKind? Wrap
  {
    get => this.valueFormat?.Level;
    set
    {
      this.valueFormat = (this.valueFormat ?? new ValueFormat());
      this.valueFormat.Level = value;
    }
  }

  public bool? Merged
  {
    get => this.properties?.Enabled;
    set
    {
      this.properties = (this.properties ?? new StyleProperties());
      this.properties.Enabled = value;
    }
  }

  public bool? Shrink
  {
    get => this.properties?.Locked;
    set
    {
      this.properties = (this.properties ?? new StyleProperties());
      this.properties.Locked = value;
    }
  }

  public double? Indentation
  {
    get => this.properties?.Offset;
    set
    {
      this.properties = (this.properties ?? new StyleProperties());
      this.properties.Offset = value;
    }
  }

  public CellTypeDirection? Direction
  {
    get => this.properties?.Direction;
    set
    {
      this.properties = (this.properties ?? new StyleProperties());
      this.properties.Direction = value;
    }
  }

  public IReadOnlyList<DoubleOrTextValue> Conditions
  {
    get => this.properties?.Items;
    set
    {
      this.properties = (this.properties ?? new StyleProperties());
      this.properties.Items = value;
    }
  }

  public IReadOnlyList<NestedStyleItem> Fragments
  {
    get => this.fragments;
    set => this.fragments = value;
  }

  public StyleValueSet Drawing
  {
    get => this.definition?.ValueSet;
    set
    {
      // Same lazy creation as the other setters, written as an if statement.
      if (this.definition == null)
        this.definition = new StyleDefinition2();
      this.definition.ValueSet = value;
    }
  }

  public IReadOnlyList<StyleDefinition> Images
  {
    get => this.definition?.RuleSets;
    set
    {
      this.definition = (this.definition ?? new StyleDefinition2());
      this.definition.RuleSets = value;
    }
  }

  public string Hyperlink
  {
    get => this.definition?.Label;
    set
    {
      this.definition = (this.definition ?? new StyleDefinition2());
      this.definition.Label = value;
    }
  }

  public int? OutlineLevel
  {
    get => this.outlineLevel;
    set => this.outlineLevel = value;
  }

  public int? RowSpan
  {
    get => this.rowSpan;
    set => this.rowSpan = value;
  }

  public bool? IsHidden
  {
    get => this.isHidden;
    set => this.isHidden = value;
  }

  public bool? Bold
  {
    get => this.flags?.Wrap;
    set
    {
      if (this.flags == null)
        this.flags = new StyleFlags2();
      this.flags.Wrap = value;
    }
  }

  public bool? Underline
  {
    get => this.flags?.Shrink;
    set
    {
      if (this.flags == null)
        this.flags = new StyleFlags2();
      this.flags.Shrink = value;
    }
  }

  public IReadOnlyList<EmptyOptions> Extras
  {
    get => this.properties?.Ranges;
    set
    {
      if (this.properties == null)
        this.properties = new StyleProperties();
      this.properties.Ranges = value;
    }
  }

  public bool? Wrapped
  {
    get => this.properties?.Hidden;
    set
    {
      if (this.properties == null)
        this.properties = new StyleProperties();
      this.properties.Hidden = value;
    }
  }

  public string Comment
  {
    get => this.definition?.Note;
    set
    {
      if (this.definition == null)
        this.definition = new StyleDefinition2();
      this.definition.Note = value;
    }
  }

  public CellStyleData2 Clone()
  {
    // MemberwiseClone copies the nullable value fields; every reference field is then replaced
    // below, so no group object is shared with the source.
    CellStyleData2 clone = (CellStyleData2) this.MemberwiseClone();
    clone.styleGroup = this.styleGroup?.Clone();
    clone.border = this.border?.Clone();
    clone.flags = this.flags?.Clone();
    clone.properties = this.properties?.Clone();
    clone.definition = this.definition?.Clone();
    clone.margins = this.margins?.Clone();
    clone.valueFormat = this.valueFormat?.Clone();
    clone.leftBorder = this.leftBorder?.Clone();
    clone.rightBorder = this.rightBorder?.Clone();
    clone.topBorder = this.topBorder?.Clone();
    // A new list is built and each item is cloned; a null item stays null in the copy, and a null
    // list stays null.
    clone.fragments = this.fragments == null ? (IReadOnlyList<NestedStyleItem>) null : (IReadOnlyList<NestedStyleItem>) this.fragments.Select<NestedStyleItem, NestedStyleItem>((Func<NestedStyleItem, NestedStyleItem>) (item => item?.Clone())).ToList<NestedStyleItem>();
    return clone;
  }

  public override bool Equals(object obj)
  {
    // Equals rejects non-CellStyleData2 objects first, then checks each group object before the
    // values read through it.
    if (!(obj is CellStyleData2 other) || !EqualityComparer<StyleGroup3>.Default.Equals(this.styleGroup, other.styleGroup))
      return false;
    double? fontSize1 = this.FontSize;
    double? fontSize2 = other.FontSize;
    // This nullable test treats two nulls as equal but null and a value as different. For example,
    // null against 0.0 gives defaults 0 == 0, but HasValue false against true, so the result is
    // false. The single & evaluates both sides.
    if (!(fontSize1.GetValueOrDefault() == fontSize2.GetValueOrDefault() & fontSize1.HasValue == fontSize2.HasValue) || !EqualityComparer<IReadOnlyList<StyleSection>>.Default.Equals(this.TabStops, other.TabStops) || !EqualityComparer<StyleFlags2>.Default.Equals(this.flags, other.flags))
      return false;
    bool? italic1 = this.Italic;
    bool? italic2 = other.Italic;
    if (!(italic1.GetValueOrDefault() == italic2.GetValueOrDefault() & italic1.HasValue == italic2.HasValue))
      return false;
    DatePart? horizontal1 = this.HorizontalAlignment;
    DatePart? horizontal2 = other.HorizontalAlignment;
    if (!(horizontal1.GetValueOrDefault() == horizontal2.GetValueOrDefault() & horizontal1.HasValue == horizontal2.HasValue))
      return false;
    WeekStartDay? vertical1 = this.VerticalAlignment;
    WeekStartDay? vertical2 = other.VerticalAlignment;
    if (!(vertical1.GetValueOrDefault() == vertical2.GetValueOrDefault() & vertical1.HasValue == vertical2.HasValue) || !EqualityComparer<BorderDefinition>.Default.Equals(this.border, other.border) || !EqualityComparer<StyleSize>.Default.Equals(this.leftBorder, other.leftBorder) || !EqualityComparer<StyleSize>.Default.Equals(this.rightBorder, other.rightBorder) || !EqualityComparer<StyleSize>.Default.Equals(this.topBorder, other.topBorder) || this.NumberFormat != other.NumberFormat)
      return false;
    double? rotation1 = this.Rotation;
    double? rotation2 = other.Rotation;
    if (!(rotation1.GetValueOrDefault() == rotation2.GetValueOrDefault() & rotation1.HasValue == rotation2.HasValue) || !EqualityComparer<Margins2>.Default.Equals(this.margins, other.margins))
      return false;
    double? marginLeft1 = this.MarginLeft;
    double? marginLeft2 = other.MarginLeft;
    if (!(marginLeft1.GetValueOrDefault() == marginLeft2.GetValueOrDefault() & marginLeft1.HasValue == marginLeft2.HasValue))
      return false;
    double? marginRight1 = this.MarginRight;
    double? marginRight2 = other.MarginRight;
    if (!(marginRight1.GetValueOrDefault() == marginRight2.GetValueOrDefault() & marginRight1.HasValue == marginRight2.HasValue) || !EqualityComparer<ValueFormat>.Default.Equals(this.valueFormat, other.valueFormat) || this.Prefix != other.Prefix || !EqualityComparer<StyleOptions>.Default.Equals(this.Color, other.Color))
      return false;
    bool? locked1 = this.Locked;
    bool? locked2 = other.Locked;
    if (!(locked1.GetValueOrDefault() == locked2.GetValueOrDefault() & locked1.HasValue == locked2.HasValue))
      return false;
    JsonValueKind? wrap1 = this.Wrap;
    JsonValueKind? wrap2 = other.Wrap;
    if (!(wrap1.GetValueOrDefault() == wrap2.GetValueOrDefault() & wrap1.HasValue == wrap2.HasValue) || !EqualityComparer<StyleProperties>.Default.Equals(this.properties, other.properties))
      return false;
    bool? merged1 = this.Merged;
    bool? merged2 = other.Merged;
    if (!(merged1.GetValueOrDefault() == merged2.GetValueOrDefault() & merged1.HasValue == merged2.HasValue))
      return false;
    bool? shrink1 = this.Shrink;
    bool? shrink2 = other.Shrink;
    if (!(shrink1.GetValueOrDefault() == shrink2.GetValueOrDefault() & shrink1.HasValue == shrink2.HasValue))
      return false;
    double? indentation1 = this.Indentation;
    double? indentation2 = other.Indentation;
    if (!(indentation1.GetValueOrDefault() == indentation2.GetValueOrDefault() & indentation1.HasValue == indentation2.HasValue))
      return false;
    CellTypeDirection? direction1 = this.Direction;
    CellTypeDirection? direction2 = other.Direction;
    // The IReadOnlyList properties go through the default comparer, which calls the list
    // instance's own Equals rather than walking the elements.
    if (!(direction1.GetValueOrDefault() == direction2.GetValueOrDefault() & direction1.HasValue == direction2.HasValue) || !EqualityComparer<IReadOnlyList<DoubleOrTextValue>>.Default.Equals(this.Conditions, other.Conditions) || !EqualityComparer<IReadOnlyList<NestedStyleItem>>.Default.Equals(this.Fragments, other.Fragments) || !EqualityComparer<StyleDefinition2>.Default.Equals(this.definition, other.definition) || !EqualityComparer<StyleValueSet>.Default.Equals(this.Drawing, other.Drawing) || !EqualityComparer<IReadOnlyList<StyleDefinition>>.Default.Equals(this.Images, other.Images) || this.Hyperlink != other.Hyperlink)
      return false;
    int? outlineLevel1 = this.OutlineLevel;
    int? outlineLevel2 = other.OutlineLevel;
    if (!(outlineLevel1.GetValueOrDefault() == outlineLevel2.GetValueOrDefault() & outlineLevel1.HasValue == outlineLevel2.HasValue))
      return false;
    int? rowSpan1 = this.RowSpan;
    int? rowSpan2 = other.RowSpan;
    if (!(rowSpan1.GetValueOrDefault() == rowSpan2.GetValueOrDefault() & rowSpan1.HasValue == rowSpan2.HasValue))
      return false;
    bool? hidden1 = this.IsHidden;
    bool? hidden2 = other.IsHidden;
    if (!(hidden1.GetValueOrDefault() == hidden2.GetValueOrDefault() & hidden1.HasValue == hidden2.HasValue))
      return false;
    bool? bold1 = this.Bold;
    bool? bold2 = other.Bold;
    if (!(bold1.GetValueOrDefault() == bold2.GetValueOrDefault() & bold1.HasValue == bold2.HasValue))
      return false;
    bool? underline1 = this.Underline;
    bool? underline2 = other.Underline;
    if (!(underline1.GetValueOrDefault() == underline2.GetValueOrDefault() & underline1.HasValue == underline2.HasValue) || !EqualityComparer<IReadOnlyList<EmptyOptions>>.Default.Equals(this.Extras, other.Extras))
      return false;
    bool? wrapped1 = this.Wrapped;
    bool? wrapped2 = other.Wrapped;
    // Wrapped is the last nullable check; Comment is compared only when it passes, because &&
    // short-circuits.
    return wrapped1.GetValueOrDefault() == wrapped2.GetValueOrDefault() & wrapped1.HasValue == wrapped2.HasValue && this.Comment == other.Comment;
  }

  public override int GetHashCode()
  {
    unchecked
    {
      // Each step multiplies the running hash by -1521134295 and adds the next member's hash.
      // unchecked lets the products wrap on overflow instead of throwing.
      int hash = 2093239463 * -1521134295 + EqualityComparer<StyleGroup3>.Default.GetHashCode(this.styleGroup);
      // Nullable GetHashCode returns 0 for null, so null and a value whose hash is 0 collide here,
      // while Equals still tells them apart.
      hash = hash * -1521134295 + this.FontSize.GetHashCode();
      hash = hash * -1521134295 + EqualityComparer<IReadOnlyList<StyleSection>>.Default.GetHashCode(this.TabStops);
      hash = hash * -1521134295 + EqualityComparer<StyleFlags2>.Default.GetHashCode(this.flags);
      hash = hash * -1521134295 + this.Italic.GetHashCode();
      hash = hash * -1521134295 + this.HorizontalAlignment.GetHashCode();
      hash = hash * -1521134295 + this.VerticalAlignment.GetHashCode();
      hash = hash * -1521134295 + EqualityComparer<BorderDefinition>.Default.GetHashCode(this.border);
      hash = hash * -1521134295 + EqualityComparer<StyleSize>.Default.GetHashCode(this.LeftBorder);
      hash = hash * -1521134295 + EqualityComparer<StyleSize>.Default.GetHashCode(this.RightBorder);
      hash = hash * -1521134295 + EqualityComparer<StyleSize>.Default.GetHashCode(this.TopBorder);
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.NumberFormat);
      hash = hash * -1521134295 + this.Rotation.GetHashCode();
      hash = hash * -1521134295 + EqualityComparer<Margins2>.Default.GetHashCode(this.margins);
      hash = hash * -1521134295 + this.MarginLeft.GetHashCode();
      hash = hash * -1521134295 + this.MarginRight.GetHashCode();
      hash = hash * -1521134295 + EqualityComparer<ValueFormat>.Default.GetHashCode(this.valueFormat);
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Prefix);
      hash = hash * -1521134295 + EqualityComparer<StyleOptions>.Default.GetHashCode(this.Color);
      hash = hash * -1521134295 + this.Locked.GetHashCode();
      hash = hash * -1521134295 + this.Wrap.GetHashCode();
      hash = hash * -1521134295 + EqualityComparer<StyleProperties>.Default.GetHashCode(this.properties);
      hash = hash * -1521134295 + this.Merged.GetHashCode();
      hash = hash * -1521134295 + this.Shrink.GetHashCode();
      hash = hash * -1521134295 + this.Indentation.GetHashCode();
      hash = hash * -1521134295 + this.Direction.GetHashCode();
      hash = hash * -1521134295 + EqualityComparer<IReadOnlyList<DoubleOrTextValue>>.Default.GetHashCode(this.Conditions);
      hash = hash * -1521134295 + EqualityComparer<IReadOnlyList<NestedStyleItem>>.Default.GetHashCode(this.Fragments);
      hash = hash * -1521134295 + EqualityComparer<StyleDefinition2>.Default.GetHashCode(this.definition);
      hash = hash * -1521134295 + EqualityComparer<StyleValueSet>.Default.GetHashCode(this.Drawing);
      hash = hash * -1521134295 + EqualityComparer<IReadOnlyList<StyleDefinition>>.Default.GetHashCode(this.Images);
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Hyperlink);
      hash = hash * -1521134295 + this.OutlineLevel.GetHashCode();
      hash = hash * -1521134295 + this.RowSpan.GetHashCode();
      hash = hash * -1521134295 + this.IsHidden.GetHashCode();
      hash = hash * -1521134295 + this.Bold.GetHashCode();
      hash = hash * -1521134295 + this.Underline.GetHashCode();
      hash = hash * -1521134295 + EqualityComparer<IReadOnlyList<EmptyOptions>>.Default.GetHashCode(this.Extras);
      hash = hash * -1521134295 + this.Wrapped.GetHashCode();
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Comment);
      return hash;
    }
  }
}
