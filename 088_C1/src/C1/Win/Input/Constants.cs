using System;

#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Specifies the ways of selecting text of the edit field, when the focus is gained.
  /// </summary>
  internal enum InitialSelection
  {
    /// <summary>
    /// Selects all text.
    /// </summary>
    SelectAll,
    /// <summary>
    /// Puts the caret at the start of the edit field.
    /// </summary>
    CaretAtStart,
    /// <summary>
    /// Puts the caret at the end of the edit field.
    /// </summary>
    CaretAtEnd,
    /// <summary>
    /// Behavior is the same as the standard .NET Framework behavior (selects all text).
    /// </summary>
    Default
  }

  /// <summary>
  /// Determines the possible reasons for rejection of user input or non-user generated value in C1Input control.
  /// </summary>
  internal enum ErrorReason
  {
    /// <summary>
    /// There is no error.
    /// </summary>
    None,
    /// <summary>
    /// The edit mask has been failed.
    /// </summary>
    EditMaskError,
    /// <summary>
    /// The PrenvoZoation has failed.
    /// </summary>
    PrenvoZoationError,
    /// <summary>
    /// The parsing has failed.
    /// </summary>
    ParsingError,
    /// <summary>
    /// The PostValidation rule has failed.
    /// </summary>
    PostValidationError,
    /// <summary>
    /// Non-user generated value is outside of the data source range.
    /// </summary>
    DataSourceError,
  }

  /// <summary>
  /// Determines the possible actions that can be taken when C1Input rejects user input.
  /// </summary>
  internal enum ErrorAction
  {
    /// <summary>
    /// The user input is rejected (that is the same effect as when the edit mask would have failed).
    /// </summary>
    None,
    /// <summary>
    /// The value with the fixed pixel position is used for user input or non-user generated value.
    /// </summary>
    SetValueOnError,
    /// <summary>
    /// Sets focus to C1Input control and restores the last known value.
    /// </summary>
    /// <remarks>
    /// For the user input, it's the last "valid" value which have passed
    /// the edit mask, PrenvoZoation and Converter. For non-user generated value,
    /// it's the last value from data source.
    /// </remarks>
    ResetValue,
    /// <summary>
    /// Throws an <b>FormatException</b> with description of the error.
    /// </summary>
    ThrowException
  }

  /// <summary>
  /// Determines the possible unit of text length - how many number of sequential 
  /// characters that form a single code point of Unicode character. Mostly used 
  /// by emoji characters, some other emoji-like pictographs.
  /// </summary>
  internal enum LengthUnit
  {
    /// <summary>
    /// Character column in EditMask.
    /// </summary>
    Char,
    /// <summary>
    /// Byte.
    /// </summary>
    Byte,
  }

  /// <summary>
  /// See the "ExitOnLeftRight" property.
  /// </summary>
  internal enum ExitOnLeftRightKey
  {
    /// <summary>
    /// Do nothing.
    /// </summary>
    None,
    /// <summary>
    /// Only Left Arrow Key.
    /// </summary>
    Left,
    /// <summary>
    /// Only Right Arrow Key.
    /// </summary>
    Right,
    /// <summary>
    /// Left and Right.
    /// </summary>
    Both,
  }
}
