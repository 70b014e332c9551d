/*
 * Drives numeric text entry for a text editor. TryApplyFormat turns a format choice into a format
 * string and, for supported numeric types, creates the NumericEditLogic that later calls delegate
 * to. Setting a value or committing turns editing on, and key events reach the logic only while
 * editing is on. TryApplyFormat must succeed before SetValue, Commit, GetValue or key handling,
 * since each of them uses Editor.
 */
using System;
using System.Windows.Forms;

using C1.Win.Input;

internal class NumericInputHandler
{
  private readonly ITextEditorBase textEditor;
  private bool isEditing;
  private NumericEditLogic editLogic;
  private NumericInputKeys keyMode = NumericInputKeys.Standard;

  internal NumericInputHandler(ITextEditorBase editor) => this.textEditor = editor;

  internal bool IsEditing
  {
    get => this.isEditing;
    set => this.isEditing = value;
  }

  internal NumericEditLogic Editor
  {
    get => this.editLogic;
    private set => this.editLogic = value;
  }

  internal NumericInputKeys KeyMode
  {
    get => this.keyMode;
    set => this.keyMode = value;
  }

  internal bool TryApplyFormat(FormatType formatType, string format, Type valueType)
  {
    // Editing is reset before validation, so even a failed call leaves the handler not editing
    // while keeping any earlier Editor.
    this.IsEditing = false;
    switch (formatType)
    {
      case FormatType.DefaultFormat:
        format = "G";
        break;
      // An empty or null custom format falls back to "G"; a non-empty one passes through
      // unchanged.
      case FormatType.CustomFormat:
        if (string.IsNullOrEmpty(format))
        {
          format = "G";
          break;
        }
        break;
      case FormatType.GeneralNumber:
        format = "g";
        break;
      case FormatType.Currency:
        format = "c";
        break;
      case FormatType.FixedPoint:
        format = "f";
        break;
      case FormatType.StandardNumber:
        format = "n";
        break;
      case FormatType.Percent:
        format = "p";
        break;
      case FormatType.Scientific:
        format = "e";
        break;
      case FormatType.RoundTrip:
        format = "r";
        break;
      case FormatType.Integer:
        format = "d";
        break;
      case FormatType.Hexadecimal:
        format = "X";
        break;
      // Unknown format types are rejected before the value type is checked, and no editor is
      // built.
      default:
        return false;
    }
    // Only the eight integer types plus decimal, float and double are accepted; for example, a
    // DateTime value type returns false.
    if (!(valueType == typeof (byte)) && !(valueType == typeof (ushort)) && (!(valueType == typeof (uint)) && !(valueType == typeof (ulong))) && (!(valueType == typeof (sbyte)) && !(valueType == typeof (short)) && (!(valueType == typeof (int)) && !(valueType == typeof (long))) && (!(valueType == typeof (Decimal)) && !(valueType == typeof (float)))) && !(valueType == typeof (double)))
      return false;
    this.Editor = new NumericEditLogic(this, this.textEditor, valueType, format);
    return true;
  }

  internal void SetValue(object value)
  {
    this.IsEditing = true;
    this.Editor.SetValue(value);
  }

  internal void Commit()
  {
    this.IsEditing = true;
    this.Editor.HandleEmptyText();
  }

  internal object GetValue() => this.Editor.GetValue();

  internal void HandleKeyDown(KeyEventArgs e)
  {
    // Keys pressed with Ctrl, Alt or Shift held are not forwarded.
    if (!this.IsEditing || e.Modifiers != Keys.None)
      return;
    this.Editor.HandleKeyDown(e);
  }

  internal void HandleKeyPress(KeyPressEventArgs e)
  {
    if (!this.IsEditing)
      return;
    this.Editor.HandleKeyPress(e);
    // While editing, every key press is marked handled after the logic sees it, which suppresses
    // the text box's default character handling.
    e.Handled = true;
  }

  /// <summary>
  /// Input counts as valid whenever editing is off; otherwise the logic's empty-text check decides.
  /// </summary>
  internal bool IsValidInput() => !this.IsEditing || this.Editor.ValidateEmpty();
}
