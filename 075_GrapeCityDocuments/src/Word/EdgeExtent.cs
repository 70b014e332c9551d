using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents extra space around an edge.
  /// </summary>
  public class EdgeExtent : FormattingBag
  {
    /// <summary>
    /// Per-edge defaults stay 0 unless the constructor taking four defaults is used.
    /// </summary>
    private float _defaultLeft;
    private readonly float _minValue;
    private readonly float _maxValue;
    private float _defaultTop;
    private float _defaultRight;
    private float _defaultBottom;

    internal EdgeExtent(IFormattingSource2 owner, string rootKey, string key, float minValue, float maxValue) :
      base(owner, rootKey, key)
    {
      _minValue = minValue;
      _maxValue = maxValue;
    }

    internal EdgeExtent(IFormattingSource2 owner, string rootKey)
      : this(owner, rootKey, null)
    {
    }

    internal EdgeExtent(IFormattingSource2 owner, string rootKey, string key)
      : this(owner, rootKey, key,
            float.MinValue,
            float.MaxValue)
    {
    }

    internal EdgeExtent(IFormattingSource2 owner, string rootKey, EdgeExtent copyFrom, bool modifyCopyFrom) :
      this(owner, rootKey, copyFrom.FormattingKey, copyFrom._minValue, copyFrom._maxValue)
    {
      // Without modifyCopyFrom, only the key and bounds are taken, not the formatting.
      if (modifyCopyFrom)
        copyFrom.CopyFormattingsTo(owner);
    }

    internal EdgeExtent(IFormattingSource2 owner, string rootKey, float defaultLeft, float defaultTop, float defaultRight, float defaultBottom) : this(owner, rootKey)
    {
      _defaultLeft = defaultLeft;
      _defaultTop = defaultTop;
      _defaultRight = defaultRight;
      _defaultBottom = defaultBottom;
    }

    /// <summary>
    /// Gets or sets the bottom extra space.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">The setter was specified a value less than policy dependent value, or greater than policy dependent value.</exception>
    public float BottomEdge
    {
      get
      {
        return GetPropertyFormatting(_defaultBottom);
      }
      set
      {
        if (value < _minValue || value > _maxValue)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, _minValue, _maxValue, nameof(BottomEdge)));

        SetPropertyFormatting(value);
      }
    }

    /// <summary>
    /// Gets or sets the left extra space.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">The setter was specified a value less than policy dependent value, or greater than policy dependent value.</exception>
    public float LeftEdge
    {
      get
      {
        return GetPropertyFormatting(_defaultLeft);
      }
      set
      {
        if (value < _minValue || value > _maxValue)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, _minValue, _maxValue, nameof(LeftEdge)));

        SetPropertyFormatting(value);
      }
    }

    /// <summary>
    /// Gets or sets the right extra space.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">The setter was specified a value less than policy dependent value, or greater than policy dependent value.</exception>
    public float RightEdge
    {
      get
      {
        return GetPropertyFormatting(_defaultRight);
      }
      set
      {
        if (value < _minValue || value > _maxValue)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, _minValue, _maxValue, nameof(RightEdge)));

        SetPropertyFormatting(value);
      }
    }

    /// <summary>
    /// Gets or sets the top extra space.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">The setter was specified a value less than policy dependent value, or greater than policy dependent value.</exception>
    public float TopEdge
    {
      get
      {
        return GetPropertyFormatting(_defaultTop);
      }
      set
      {
        if (value < _minValue || value > _maxValue)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, _minValue, _maxValue, nameof(TopEdge)));

        SetPropertyFormatting(value);
      }
    }

    /// <summary>
    /// Gets or sets the edge extent.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">The setter was specified a value less than policy dependent value, or greater than policy dependent value.</exception>
    [Navigation]
    public float? AllEdges
    {
      get
      {
        float v = BottomEdge;
        // A null result means the four resolved edges differ.
        if (v == LeftEdge && v == RightEdge && v == TopEdge)
          return v;
        else
          return null;
      }
      set
      {
        // A null value passes this check, because lifted comparisons with null are false.
        if (value < _minValue || value > _maxValue)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, _minValue, _maxValue, nameof(AllEdges)));

        // Null sets all four edges to 0, not to their defaults, and still throws in BottomEdge if
        // 0 lies outside the bounds.
        var v = value ?? 0;

        BottomEdge = v;
        LeftEdge = v;
        TopEdge = v;
        RightEdge = v;
      }
    }

    internal bool AllZero
    {
      get
      {
        // Compares resolved values, so a default or inherited 0 counts as zero.
        return
          BottomEdge == 0 &&
          LeftEdge == 0 &&
          RightEdge == 0 &&
          TopEdge == 0;
      }
    }

    /// <inheritdoc/>
    protected internal override void FixInheritedValues()
    {
      SetFormatting(nameof(BottomEdge), BottomEdge, _defaultBottom, false);
      SetFormatting(nameof(LeftEdge), LeftEdge, _defaultLeft, false);
      SetFormatting(nameof(TopEdge), TopEdge, _defaultTop, false);
      SetFormatting(nameof(RightEdge), RightEdge, _defaultRight, false);
    }

    internal bool HasDirectBottom
    {
      get
      {
        return HasDirectPropertyFormatting($"HasDirect{nameof(BottomEdge)}");
      }
    }

    internal bool HasDirectLeft
    {
      get
      {
        return HasDirectPropertyFormatting($"HasDirect{nameof(LeftEdge)}");
      }
    }

    internal bool HasDirectTop
    {
      get
      {
        return HasDirectPropertyFormatting($"HasDirect{nameof(TopEdge)}");
      }
    }

    internal bool HasDirectRightEdge
    {
      get
      {
        // True only when RightEdge has a direct value. The other edges are not consulted.
        return HasDirectPropertyFormatting($"HasDirect{nameof(RightEdge)}");
      }
    }

    /// <inheritdoc/>
    protected bool Equals(EdgeExtent other)
    {
      // Only directly set edges take part. Both sides must set the same edges to equal values, and
      // inherited or default values are ignored.
      if (HasDirectBottom != other.HasDirectBottom)
        return false;

      if (HasDirectBottom && !BottomEdge.Equals(other.BottomEdge))
        return false;

      if (HasDirectLeft != other.HasDirectLeft)
        return false;

      if (HasDirectLeft && !LeftEdge.Equals(other.LeftEdge))
        return false;

      if (HasDirectTop != other.HasDirectTop)
        return false;

      if (HasDirectTop && !TopEdge.Equals(other.TopEdge))
        return false;

      if (HasDirectRightEdge != other.HasDirectRightEdge)
        return false;

      if (HasDirectRightEdge && !RightEdge.Equals(other.RightEdge))
        return false;

      return true;
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
      if (obj == null)
        return false;

      if (ReferenceEquals(this, obj))
        return true;

      // Requires an exact type match, so a subclass instance never equals a base EdgeExtent.
      if (obj.GetType() != GetType())
        return false;

      return Equals((EdgeExtent)obj);
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
      // Hashes the same direct edges that Equals checks, in the same order, so equal extents hash
      // alike.
      int hashCode = 0;

      if (HasDirectBottom)
        hashCode = HashHelper.Combine(BottomEdge, hashCode);

      if (HasDirectLeft)
        hashCode = HashHelper.Combine(LeftEdge, hashCode);

      if (HasDirectTop)
        hashCode = HashHelper.Combine(TopEdge, hashCode);

      if (HasDirectRightEdge)
        hashCode = HashHelper.Combine(RightEdge, hashCode);

      return hashCode;
    }

    /// <summary>
    /// True when every edge is 0.
    /// </summary>
    internal bool IsEmpty => LeftEdge == 0 && TopEdge == 0 && RightEdge == 0 && BottomEdge == 0;
  }

}
