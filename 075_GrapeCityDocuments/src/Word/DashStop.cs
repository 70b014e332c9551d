using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents a line style and its segments.
  /// </summary>
  public class DashStop : FormattingBag
  {
    internal DashStop(IFormattingSource2 owner, string rootKey)
      : base(owner, rootKey)
    {
    }

    /// <summary>
    /// Gets or sets the length of a dash, in points.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">The specified value does not correspond to length of a dash.</exception>
    public float DashLength
    {
      get
      {
        return GetPropertyFormatting(0.0f);
      }
      set
      {
        // Zero is allowed; only negative lengths throw.
        if (value < 0)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, nameof(DashLength)));

        SetPropertyFormatting(value);
      }
    }

    /// <summary>
    /// Gets or sets the length of the space between one dash and another, in points.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">The setter was specified a value less than zero.</exception>
    public float SpaceLength
    {
      get
      {
        return GetPropertyFormatting(0.0f);
      }
      set
      {
        if (value < 0)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, nameof(SpaceLength)));

        SetPropertyFormatting(value);
      }
    }

    /// <inheritdoc/>
    public override bool Equals(object fmt)
    {
      DashStop o = fmt as DashStop;
      if (o == null)
        return false;
      // Uses exact float comparison on both lengths.
      return DashLength == o.DashLength && SpaceLength == o.SpaceLength;
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
      return HashHelper.Combine(DashLength, SpaceLength);
    }
  }

  /// <summary>
  /// Represents a collection of <see cref="DashStop"/>.
  /// </summary>
  public class DashStopList : FormattingBagList<DashStop>
  {
    internal DashStopList(IFormattingSource2 owner, string rootKey)
      : base(owner, rootKey, (o, r) => new DashStop(o, r))
    {
    }

    /// <summary>
    /// Adds a dash and a space to the stop list.
    /// </summary>
    /// <param name="dashLength">_The number of points to draw in the dash.</param>
    /// <param name="spaceLength">The number of points to skip drawing after the dash.</param>
    public DashStop Add(float dashLength, float spaceLength)
    {
      return Insert(dashLength, spaceLength, Count);
    }

    /// <summary>
    /// Inserts a dash and a space to the index position in the stop list.
    /// </summary>
    /// <param name="dashLength">_The number of points to draw in the dash.</param>
    /// <param name="spaceLength">The number of points to skip drawing after the dash.</param>
    /// <param name="index">The zero-based index at which a new dash and space should be inserted.</param>
    public DashStop Insert(float dashLength, float spaceLength, int index)
    {
      // Both lengths are checked before inserting, so a bad value leaves the list unchanged.
      if (dashLength < 0)
        throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message026, nameof(dashLength)));

      if (spaceLength < 0)
        throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message026, nameof(spaceLength)));

      var ds = Insert(index);

      ds.DashLength = dashLength;
      ds.SpaceLength = spaceLength;

      return ds;
    }

    /// <inheritdoc/>
    public override bool Equals(object fmt)
    {
      var other = fmt as DashStopList;
      if (other == null)
        return false;

      if (Count != other.Count)
        return false;

      // Compared position by position, so the same stops in another order are not equal.
      for (int i = 0; i != Count; i++)
      {
        if (!this[i].Equals(other[i]))
          return false;
      }

      return true;
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
      // Seeded with the count and folded in order, matching the order-sensitive comparison in
      // Equals.
      int hash = HashHelper.Combine(Count);
      foreach (var ds in this)
      {
        hash = HashHelper.Combine(hash, ds.GetHashCode());
      }
      return hash;
    }
  }
}
