using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents advanced math formatting settings.
  /// </summary>
  public class OMathFormat
  {
    private bool? _alwaysRenderLiteralsWithoutStyle;
    private bool? _isNormalText;
    private bool? _isAlignmentPoint;
    private OMathScript? _script;
    private OMathStyle? _style;
    private int? _breakAt;

    internal OMathFormat()
    { }

    /// <summary>
    /// Only values that were set are copied, so the copy keeps the same set and unset states and
    /// compares equal to the source under Equals.
    /// </summary>
    internal OMathFormat(OMathFormat f)
    {
      if (f.HasAlignmentPoint)
        _isAlignmentPoint = new bool?(f._isAlignmentPoint.Value);
      if (f.HasLiteral)
        _alwaysRenderLiteralsWithoutStyle = new bool?(f._alwaysRenderLiteralsWithoutStyle.Value);
      if (f.HasScript)
        _script = new OMathScript?(f._script.Value);
      if (f.HasStyle)
        _style = new OMathStyle?(f._style.Value);
      if (f._isNormalText.HasValue)
        _isNormalText = new bool?(f._isNormalText.Value);
      if (f._breakAt.HasValue)
        _breakAt = new int?(f._breakAt.Value);
    }

    /// <summary>
    /// Determines whether math region is a literal.
    /// </summary>
    public bool IsLiteral
    {
      get => _alwaysRenderLiteralsWithoutStyle.GetValueOrDefault();
      set { _alwaysRenderLiteralsWithoutStyle = new bool?(value); }
    }

    /// <summary>
    /// Determines whether math region is a normal text.
    /// </summary>
    public bool IsNormalText
    {
      get => _isNormalText.GetValueOrDefault();
      set { _isNormalText = new bool?(value); }
    }

    /// <summary>
    /// Specifies script formatting properties.
    /// </summary>
    public OMathScript Script
    {
      // Normal text has no script, whatever value is stored.
      get
      {
        if (IsNormalText)
          return OMathScript.None;
        return _script.GetValueOrDefault();
      }
      set
      {
        // None is reserved to mean normal text, so it cannot be assigned directly.
        if (value == OMathScript.None)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message131, OMathScript.None.ToString(), null, nameof(Script)));
        _script = new OMathScript?(value);
      }
    }

    /// <summary>
    /// Specifies math text style.
    /// </summary>
    internal OMathStyle MathStyle
    {
      get
      {
        if (IsNormalText)
          return OMathStyle.None;
        // An unset style is treated as italic, but normal text always reports None.
        return _style ?? OMathStyle.Italic;
      }
      set
      {
        if (value == OMathStyle.None)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message131, OMathStyle.None.ToString(), null, "Style"));
        _style = new OMathStyle?(value);
      }
    }

    /// <summary>
    /// Specifies whether the aligned region contains a single alignment point.
    /// </summary>
    public bool IsAlignmentPoint
    {
      get
      {
        if (IsNormalText)
          return false;
        return _isAlignmentPoint.GetValueOrDefault();
      }
      set { _isAlignmentPoint = new bool?(value); }
    }

    /// <summary>
    /// Gets or sets the breakpoint number.
    /// </summary>
    public int BreakAt
    { 
      // -1 means no breakpoint. It is also returned for normal text and when no value is set.
      get
      {
        if (IsNormalText)
          return -1;
        return _breakAt ?? -1;
      }
      set
      {
        // Accepted range is -1 to 255 inclusive.
        if (value < -1 || value > 255)
          throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message032, -1, 255));
        _breakAt = new int?(value);
      }
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="obj">The Object to compare with the current Object.</param>
    /// <returns>
    ///   <b>true</b> if the specified object is equal to the current object; otherwise, <b>false</b>.
    /// </returns>
    public override bool Equals(object obj)
    {
      if (obj == null)
        return false;
      var f = obj as OMathFormat;
      if (f == null)
        return false;
      // Equality compares stored states, not effective values. An unset field differs from one
      // explicitly set to its default, and a masked value still counts even when normal text hides
      // it.
      return _alwaysRenderLiteralsWithoutStyle.Equals(f._alwaysRenderLiteralsWithoutStyle)
        && _style.Equals(f._style) && _script.Equals(f._script)
        && _isAlignmentPoint.Equals(f._isAlignmentPoint) && _isNormalText.Equals(f._isNormalText) 
        && _breakAt.Equals(f._breakAt);
    }

    /// <summary>
    ///  Returns a hash code for this instance.
    /// </summary>
    /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
    public override int GetHashCode() =>
      HashHelper.Combine(
        _alwaysRenderLiteralsWithoutStyle,
        _style,
        _script,
        _isAlignmentPoint,
        _isNormalText,
        _breakAt);

    internal bool HasLiteral => _alwaysRenderLiteralsWithoutStyle.HasValue;

    internal bool HasStyle => _style.HasValue;

    internal bool HasScript => _script.HasValue;

    internal bool HasAlignmentPoint => _isAlignmentPoint.HasValue;
  }
}
