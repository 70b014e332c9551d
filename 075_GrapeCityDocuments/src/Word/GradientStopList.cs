using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents a collection of <see cref="GradientStop"/> which defines the gradient.
  /// </summary>
  public class GradientStopList : FormattingBagList<GradientStop>
  {
    internal GradientStopList(IFormattingSource2 store, string rootKey, bool useStopsNotExpandedThemeColor,
      SolidColor expandedSolidColor, bool isReadOnly, string formattingKey)
      : base(store, rootKey, (s, k) => new GradientStop(s, k, useStopsNotExpandedThemeColor, expandedSolidColor, isReadOnly, formattingKey))
    {
    }

    /// <summary>
    /// Adds a <see cref="GradientStop"/> at the end of this collection.
    /// </summary>
    /// <param name="color">Color of the new stop.</param>
    /// <param name="position">Position of the new stop in percent.</param>
    /// <returns>The new <see cref="GradientStop"/> added.</returns>
    public GradientStop Add(System.Drawing.Color color, float position)
    {
      return Insert(color, position, Count);
    }

    /// <summary>
    /// Adds a <see cref="GradientStop"/> at the end of this collection.
    /// </summary>
    /// <param name="themeColor">Theme color of the new stop.</param>
    /// <param name="position">Position of the new stop in percent.</param>
    /// <returns>The new <see cref="GradientStop"/> added.</returns>
    public GradientStop Add(ThemeColorId themeColor, float position)
    {
      return Insert(themeColor, position, Count);
    }

    /// <summary>
    /// Inserts a <see cref="GradientStop"/> into this collection.
    /// </summary>
    /// <param name="color">Color of the new stop.</param>
    /// <param name="position">Position of the new stop in percent.</param>
    /// <param name="index">The index of the new stop in this collection.</param>
    /// <returns>The new <see cref="GradientStop"/> added.</returns>
    public GradientStop Insert(System.Drawing.Color color, float position, int index)
    {
      // The stop is inserted before its colour is set; if setting the colour fails, the stop is
      // removed again so no stop is left without a colour.
      var stop = InsertWithPosition(position, index);
      try
      {
        stop.Color.RGB = color;
      }
      catch (Exception ex)
      {
        // Remove refuses when the list has two or fewer stops, which can hide the original colour
        // exception.
        Remove(index);
        throw ex;
      }

      return stop;
    }

    /// <summary>
    /// Adds a <see cref="GradientStop"/> into this collection.
    /// </summary>
    /// <param name="themeColor">Theme color of the new stop.</param>
    /// <param name="position">Position of the new stop in percent.</param>
    /// <param name="index">The index of the new stop in this collection.</param>
    /// <returns>The new <see cref="GradientStop"/> added.</returns>
    public GradientStop Insert(ThemeColorId themeColor, float position, int index)
    {
      var stop = InsertWithPosition(position, index);
      try
      {
        stop.Color.ThemeColor = themeColor;
      }
      catch (Exception ex)
      {
        Remove(index);
        throw ex;
      }

      return stop;
    }

    /// <summary>
    /// Removes the <see cref="GradientStop"/> at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the element to remove.</param>
    public override void Remove(int index)
    {
      // A gradient needs at least two stops, so removal is refused while the count is two or
      // fewer.
      if (Count <= 2)
        throw new InvalidOperationException(string.Format(LocalizedMessages.Message169, 2));
      base.Remove(index);
    }

    private GradientStop InsertWithPosition(float position, int index)
    {
      // The position is checked here before inserting, so an out-of-range value never creates a
      // stop.
      if (position < 0 || position > 100)
        throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message027, nameof(position), 0, 100));
      var stop = Insert(index);
      stop.Position = position;
      return stop;
    }

    public override bool Equals(object fmt)
    {
      if (!(fmt is GradientStopList other))
        return false;
      if (Count != other.Count)
        return false;
      for (var i = 0; i != Count; i++)
      {
        if (!this[i]
          .Equals(
            other[i]))
          return false;
      }

      return true;
    }

    public override int GetHashCode()
    {
      // The count is hashed first so lists that differ only in length start from different seeds.
      var hash = (int)HashHelper.Combine(Count);
      foreach (var stop in this)
      {
        hash = HashHelper.Combine(hash, stop.GetHashCode());
      }

      return hash;
    }
  }
}
