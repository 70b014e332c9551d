namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Base class for items that make up the text stream of a <see cref="TextLayout"/>.
  /// </summary>
  public abstract class Inline
  {
    /// <summary>
    /// The first code point of this item in the layout's code point array, and how many slots it
    /// takes there.
    /// </summary>
    int codePointIndex;
    int codePointCount;

    /// <summary>
    /// Returns how many code point slots the item needs. WriteCodePoints must fill exactly that
    /// many slots, starting at cpIndex.
    /// </summary>
    internal abstract int CountCodePoints(bool expandCodePointsInInlineObjects, bool alwaysExpandHyphens);

    internal abstract void WriteCodePoints(int[] codePoints, int cpIndex);

    /// <summary>
    /// Returns the number of characters in the inline item.
    /// </summary>
    public abstract int GetCharCount();

    /// <summary>
    /// Returns the characters of the inline item.
    /// </summary>
    public abstract string GetChars();

    internal abstract int MapStartIndex(int posValue);

    internal abstract int MapEndIndex(int posValue);

    internal abstract Inline Clone();

    /// <summary>
    /// Called when the item's code points move by shift positions. By default nothing else needs to
    /// be updated.
    /// </summary>
    internal virtual void OnCodePointShift(int shift)
    {
    }

    /// <summary>
    /// Gets the index of the first code point of the item.
    /// </summary>
    public int CodePointIndex
    {
      get
      {
        return codePointIndex;
      }
      internal set
      {
        codePointIndex = value;
      }
    }

    /// <summary>
    /// Gets the number of code points of the item.
    /// </summary>
    public int CodePointCount
    {
      get
      {
        return codePointCount;
      }
      internal set
      {
        codePointCount = value;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Inline"/> class.
    /// </summary>
    protected Inline()
    {
    }
  }
}
