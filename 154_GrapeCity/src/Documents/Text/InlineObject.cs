using System;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Represents a single inline object on a text line.
  /// </summary>
  /// <remarks>
  /// <para>
  /// An <see cref="InlineObject"/> can be created to express an inline control or image. 
  /// </para>
  /// <para>
  /// Each <see cref="InlineObject"/> occupies one position in the text buffer that is the subject of formatting. 
  /// </para>
  /// </remarks>
  public class InlineObject : FormattableInline
  {
    /// <summary>
    /// The object has one code point slot in the text; glyphRun is set when the run is attached to
    /// a line.
    /// </summary>
    object obj;
    ObjectRect objectRect;
    GlyphRun glyphRun;

    float width, height;

    InlineObjectFlags flags;

    /// <summary>
    /// Initializes a new instance of the <see cref="InlineObject"/> class with the
    /// specified object, width, and height.
    /// </summary>
    /// <param name="obj">
    /// The <b>object</b> instance that corresponds to the image to be rendered, or supplies
    /// information about how a control should render itself, or some other concept of whatever is to be rendered.
    /// </param>
    /// <param name="width">
    /// The advance of the object in the line direction.
    /// </param>
    /// <param name="height">
    /// The advance taken up in the direction orthogonal to the line direction.
    /// </param>
    public InlineObject(object obj, float width, float height)
    {
      // This constructor stores width and height as given, so unlike the property setters it does
      // not clamp negative values to zero.
      this.obj = obj;
      this.width = width;
      this.height = height;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InlineObject"/> class with the
    /// specified object, width, height, and <see cref="TextFormat"/>.
    /// </summary>
    /// <param name="obj">
    /// The <b>object</b> instance that corresponds to the image to be rendered, or supplies
    /// information about how a control should render itself, or some other concept of whatever is to be rendered.
    /// </param>
    /// <param name="width">
    /// The advance of the object in the line direction.
    /// </param>
    /// <param name="height">
    /// The advance taken up in the direction orthogonal to the line direction.
    /// </param>
    /// <param name="format">
    /// The <see cref="TextFormat"/> that applies to this item.
    /// </param>
    public InlineObject(object obj, float width, float height, TextFormat format)
      : base(format)
    {
      this.obj = obj;
      this.width = width;
      this.height = height;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InlineObject"/> class.
    /// </summary>
    public InlineObject()
    {
    }

    /// <summary>
    /// Creates a copy of the specified <see cref="InlineObject"/>.
    /// </summary>
    /// <param name="source">
    /// The <see cref="InlineObject"/> from which to make the copy.
    /// </param>
    public InlineObject(InlineObject source)
    {
      // The wrapped object is shared with the source, but the format is copied so that changes to
      // the copy's format do not affect the source.
      this.obj = source.obj;
      this.width = source.width;
      this.height = source.height;
      this.flags = source.flags;

      var fmt = source.Format;
      if (fmt != null)
      {
        this.Format = new TextFormat(fmt);
      }
    }

    /// <summary>
    /// Gets or sets an <b>object</b> associated with this instance.
    /// </summary>
    /// <remarks>
    /// <p>
    /// Generally, the purpose of using this property is so that at rendering time you have
    /// access to information about how to render the item.
    /// </p>
    /// </remarks>
    public object Object
    {
      get
      {
        return this.obj;
      }
      set
      {
        this.obj = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating the advance taken in the line direction for this instance.
    /// </summary>
    public float Width
    {
      get
      {
        return this.width;
      }
      set
      {
        // Negative sizes are clamped to zero, because a negative advance would pull the following
        // glyphs backwards.
        this.width = Math.Max(0, value);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating the advance taken in the direction orthogonal to the
    /// the line progression direction.
    /// </summary>
    public float Height
    {
      get
      {
        return this.height;
      }
      set
      {
        this.height = Math.Max(0, value);
      }
    }

    /// <summary>
    /// Specifies char-level flags.
    /// </summary>
    public InlineObjectFlags Flags
    {
      get
      {
        return this.flags;
      }
      set
      {
        this.flags = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the object must be rendered sideways in vertical text lines.
    /// </summary>
    public bool SidewaysInVerticalText
    {
      get
      {
        return (flags & InlineObjectFlags.SidewaysInVerticalText) != 0;
      }
      set
      {
        // Each flag property sets or clears only its own bit in flags.
        if (value)
          flags |= InlineObjectFlags.SidewaysInVerticalText;
        else
          flags &= ~InlineObjectFlags.SidewaysInVerticalText;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether a break must occur before this object.
    /// </summary>
    public bool MustBreakBefore
    {
      get
      {
        return (flags & InlineObjectFlags.MustBreakBefore) != 0;
      }
      set
      {
        if (value)
          flags |= InlineObjectFlags.MustBreakBefore;
        else
          flags &= ~InlineObjectFlags.MustBreakBefore;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this object must precede a break in the text line.
    /// </summary>
    public bool MustBreakAfter
    {
      get
      {
        return (flags & InlineObjectFlags.MustBreakAfter) != 0;
      }
      set
      {
        if (value)
          flags |= InlineObjectFlags.MustBreakAfter;
        else
          flags &= ~InlineObjectFlags.MustBreakAfter;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether a break may not occur before this object in the text line.
    /// </summary>
    public bool MayNotBreakBefore
    {
      get
      {
        return (flags & InlineObjectFlags.MayNotBreakBefore) != 0;
      }
      set
      {
        if (value)
          flags |= InlineObjectFlags.MayNotBreakBefore;
        else
          flags &= ~InlineObjectFlags.MayNotBreakBefore;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether a break may not occur after this object in the text line.
    /// </summary>
    public bool MayNotBreakAfter
    {
      get
      {
        return (flags & InlineObjectFlags.MayNotBreakAfter) != 0;
      }
      set
      {
        if (value)
          flags |= InlineObjectFlags.MayNotBreakAfter;
        else
          flags &= ~InlineObjectFlags.MayNotBreakAfter;
      }
    }

    /// <summary>
    /// Gets the object's position.
    /// </summary>
    public ObjectRect ObjectRect
    {
      get { return objectRect; }
      internal set { objectRect = value; }
    }

    /// <summary>
    /// Gets the <see cref="GlyphRun"/> object that represents this <see cref="InlineObject"/>
    /// within a <see cref="TextLayout"/> object's associated <see cref="TextLine"/>.
    /// </summary>
    public GlyphRun GlyphRun
    {
      get
      {
        return this.glyphRun;
      }
      internal set
      {
        this.glyphRun = value;
      }
    }

    // Overrides
    internal override Inline Clone()
    {
      return new InlineObject(this);
    }

    internal override int CountCodePoints(bool expandCodePointsInInlineObjects, bool alwaysExpandHyphens)
    {
      // Always one slot, whatever the expansion options are; this must match WriteCodePoints and
      // GetCharCount.
      return 1;
    }

    internal override void WriteCodePoints(int[] codePoints, int cpIndex)
    {
      // U+FFFC, the object replacement character, holds the object's position in the code point
      // array.
      codePoints[cpIndex] = 0xFFFC;
    }

    /// <summary>
    /// Returns the number of characters in the inline item, which is always 1 for an inline object.
    /// </summary>
    /// <returns>
    /// The number of characters in the inline item, which is always 1.
    /// </returns>
    public override int GetCharCount()
    {
      return 1;
    }

    /// <summary>
    /// Returns a string with a single character appropriate to represent an inline object.
    /// </summary>
    /// <returns>
    /// A one-character string containing a placeholder character.
    /// </returns>
    /// <remarks>
    /// <para>
    /// The value returned by this method is Unicode object replacement character, U+FFFC.
    /// </para>
    /// </remarks>
    public override string GetChars()
    {
      return "\uFFFC";
    }

    /// <summary>
    /// The object has a single position, so every mapped index inside it becomes 0.
    /// </summary>
    internal override int MapStartIndex(int posValue)
    {
      return 0;
    }

    internal override int MapEndIndex(int posValue)
    {
      return 0;
    }
  }
}
