/*
 * Carries forty-one optional formatting values: twenty-two nullable ints, fifteen nullable bools,
 * two nullable doubles (Weight and Scale) and two nullable enum values. Every property is a plain
 * pass-through to a private field, with no validation, no defaulting and no link between
 * properties, so each value stays null until it is set. The class does not override Equals or
 * GetHashCode, so two instances holding the same values still compare by reference.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class StyleOptions3
  {
    /// <summary>
    /// Indent, Rotation and Columns take any int; a Rotation of 720 or -90 is stored exactly, with
    /// no wrapping into a range.
    /// </summary>
    private int? indent;
    private int? rotation;
    private int? columns;
    /// <summary>
    /// Pattern is typed HorizontalAlignment2, while the HorizontalAlignment property below is typed
    /// VerticalAlignment2, so callers must assign values by these declared types and not by the
    /// names.
    /// </summary>
    private HorizontalAlignment2? pattern;
    private VerticalAlignment2? horizontalAlignment;
    /// <summary>
    /// Padding is a single int, separate from Margin, Spacing and Gap further down, and setting one
    /// leaves the others null.
    /// </summary>
    private int? padding;
    /// <summary>
    /// Each bool? flag has three states, so a flag read back as null differs from one explicitly
    /// set to false.
    /// </summary>
    private bool? bold;
    private bool? italic;
    private bool? strikethrough;
    private bool? underlined;
    private bool? wrapText;
    private bool? shrinkToFit;
    /// <summary>
    /// Locked, Hidden and Protect are stored independently, so setting Protect does not set Locked
    /// or Hidden.
    /// </summary>
    private bool? locked;
    private bool? hidden;
    private bool? merged;
    /// <summary>
    /// Visible and Hidden are two separate fields, so both may be true, both false or both null.
    /// </summary>
    private bool? visible;
    private bool? outline;
    private bool? protect;
    private bool? gradient;
    private bool? hyperlink;
    /// <summary>
    /// Level and Order are unchecked ints, and duplicate Order values across instances are not
    /// detected here.
    /// </summary>
    private int? level;
    private int? order;
    /// <summary>
    /// Weight is a double?, unlike its int neighbours, so fractional values such as 1.5 are kept
    /// without rounding.
    /// </summary>
    private double? weight;
    private int? count;
    /// <summary>
    /// Scale is also a double?, and zero and negative values are stored as given.
    /// </summary>
    private double? scale;
    /// <summary>
    /// Start, End and Step do not constrain each other; Start 5, End 1 and Step 0 are all stored as
    /// set.
    /// </summary>
    private int? start;
    private int? end;
    private int? step;
    private int? offset;
    /// <summary>
    /// Top, Bottom, Left and Right are four independent ints, and setting one never fills in the
    /// others.
    /// </summary>
    private int? top;
    private int? bottom;
    private int? left;
    private int? right;
    /// <summary>
    /// Width, Height and Depth accept zero and negative values alike, and no minimum is applied.
    /// </summary>
    private int? width;
    private int? height;
    private int? depth;
    private int? margin;
    private int? spacing;
    private int? gap;
    private int? extent;
    /// <summary>
    /// Enabled is the last flag and, like the rest, starts null rather than true or false.
    /// </summary>
    private bool? enabled;

    /// <summary>
    /// Each getter returns its field directly and each setter overwrites it, so after repeated sets
    /// only the last value is kept.
    /// </summary>
    public int? Indent
    {
      get
      {
        return this.indent;
      }
      set
      {
        this.indent = value;
      }
    }

    public int? Rotation
    {
      get
      {
        return this.rotation;
      }
      set
      {
        this.rotation = value;
      }
    }

    public int? Columns
    {
      get
      {
        return this.columns;
      }
      set
      {
        this.columns = value;
      }
    }

    public HorizontalAlignment2? Pattern
    {
      get
      {
        return this.pattern;
      }
      set
      {
        this.pattern = value;
      }
    }

    public VerticalAlignment2? HorizontalAlignment
    {
      get
      {
        return this.horizontalAlignment;
      }
      set
      {
        this.horizontalAlignment = value;
      }
    }

    public int? Padding
    {
      get
      {
        return this.padding;
      }
      set
      {
        this.padding = value;
      }
    }

    public bool? Bold
    {
      get
      {
        return this.bold;
      }
      set
      {
        this.bold = value;
      }
    }

    public bool? Italic
    {
      get
      {
        return this.italic;
      }
      set
      {
        this.italic = value;
      }
    }

    public bool? Strikethrough
    {
      get
      {
        return this.strikethrough;
      }
      set
      {
        this.strikethrough = value;
      }
    }

    public bool? Underlined
    {
      get
      {
        return this.underlined;
      }
      set
      {
        this.underlined = value;
      }
    }

    public bool? WrapText
    {
      get
      {
        return this.wrapText;
      }
      set
      {
        this.wrapText = value;
      }
    }

    public bool? ShrinkToFit
    {
      get
      {
        return this.shrinkToFit;
      }
      set
      {
        this.shrinkToFit = value;
      }
    }

    public bool? Locked
    {
      get
      {
        return this.locked;
      }
      set
      {
        this.locked = value;
      }
    }

    public bool? Hidden
    {
      get
      {
        return this.hidden;
      }
      set
      {
        this.hidden = value;
      }
    }

    public bool? Merged
    {
      get
      {
        return this.merged;
      }
      set
      {
        this.merged = value;
      }
    }

    public bool? Visible
    {
      get
      {
        return this.visible;
      }
      set
      {
        this.visible = value;
      }
    }

    public bool? Outline
    {
      get
      {
        return this.outline;
      }
      set
      {
        this.outline = value;
      }
    }

    public bool? Protect
    {
      get
      {
        return this.protect;
      }
      set
      {
        this.protect = value;
      }
    }

    public bool? Gradient
    {
      get
      {
        return this.gradient;
      }
      set
      {
        this.gradient = value;
      }
    }

    public bool? Hyperlink
    {
      get
      {
        return this.hyperlink;
      }
      set
      {
        this.hyperlink = value;
      }
    }

    public int? Level
    {
      get
      {
        return this.level;
      }
      set
      {
        this.level = value;
      }
    }

    public int? Order
    {
      get
      {
        return this.order;
      }
      set
      {
        this.order = value;
      }
    }

    public double? Weight
    {
      get
      {
        return this.weight;
      }
      set
      {
        this.weight = value;
      }
    }

    public int? Count
    {
      get
      {
        return this.count;
      }
      set
      {
        this.count = value;
      }
    }

    public double? Scale
    {
      get
      {
        return this.scale;
      }
      set
      {
        this.scale = value;
      }
    }

    public int? Start
    {
      get
      {
        return this.start;
      }
      set
      {
        this.start = value;
      }
    }

    public int? End
    {
      get
      {
        return this.end;
      }
      set
      {
        this.end = value;
      }
    }

    public int? Step
    {
      get
      {
        return this.step;
      }
      set
      {
        this.step = value;
      }
    }

    public int? Offset
    {
      get
      {
        return this.offset;
      }
      set
      {
        this.offset = value;
      }
    }

    public int? Top
    {
      get
      {
        return this.top;
      }
      set
      {
        this.top = value;
      }
    }

    public int? Bottom
    {
      get
      {
        return this.bottom;
      }
      set
      {
        this.bottom = value;
      }
    }

    public int? Left
    {
      get
      {
        return this.left;
      }
      set
      {
        this.left = value;
      }
    }

    public int? Right
    {
      get
      {
        return this.right;
      }
      set
      {
        this.right = value;
      }
    }

    public int? Width
    {
      get
      {
        return this.width;
      }
      set
      {
        this.width = value;
      }
    }

    public int? Height
    {
      get
      {
        return this.height;
      }
      set
      {
        this.height = value;
      }
    }

    public int? Depth
    {
      get
      {
        return this.depth;
      }
      set
      {
        this.depth = value;
      }
    }

    public int? Margin
    {
      get
      {
        return this.margin;
      }
      set
      {
        this.margin = value;
      }
    }

    public int? Spacing
    {
      get
      {
        return this.spacing;
      }
      set
      {
        this.spacing = value;
      }
    }

    public int? Gap
    {
      get
      {
        return this.gap;
      }
      set
      {
        this.gap = value;
      }
    }

    public int? Extent
    {
      get
      {
        return this.extent;
      }
      set
      {
        this.extent = value;
      }
    }

    public bool? Enabled
    {
      get
      {
        return this.enabled;
      }
      set
      {
        this.enabled = value;
      }
    }
  }
}
