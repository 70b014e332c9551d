/*
 * Holds one formula-evaluation result as a tagged union: a kind tag, overlapping storage for a
 * number, logical, error code or table index, and a separate object slot for inline text or user
 * objects. Text and user-defined values are either indices into tables reached through
 * CalcSettings or inline objects, told apart by a negative index. Setters switch the kind as they
 * store, the readers resolve indices through the settings, and the WriteToCell methods copy the
 * value into a CellValue4, adding inline text or objects to a table first to obtain an index.
 */
using GrapeCity.Documents.Common;
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GrapeCity.Documents.Excel {

  /// <summary>
  /// Explicit layout makes number, textIndex, userIndex, logical and error share the bytes at
  /// offset 8, so writing any of them overwrites the others; objectValue sits apart at offset 16
  /// and survives those writes.
  /// </summary>
  [StructLayout(LayoutKind.Explicit)]
  internal struct CalcValue : System.IEquatable<CalcValue> {

    [FieldOffset(0)]
    private ValueKind2 kind;

    /// <summary>
    /// The valid fields depend on the Type.
    /// </summary>
    [FieldOffset(8)]
    private double number;
    [FieldOffset(8)]
    private int textIndex;
    [FieldOffset(8)]
    private int userIndex;
    [FieldOffset(8)]
    private bool logical;
    [FieldOffset(8)]
    private CalcError error;

    [FieldOffset(16)]
    private object objectValue;

    /// <summary>
    /// Gets the type of the value; a user-defined value is reported as Error.
    /// </summary>
    public ValueKind2 Type {
      get {
        if (kind == ValueKind2.UserDefined)
          return ValueKind2.Error;
        return kind;
      }
    }

    /// <summary>
    /// Gets the stored type, including UserDefined.
    /// </summary>
    public ValueKind2 RawType {
      get { return kind; }
    }

    public double NumberValue {
      get { return number; }
      // Each setter also sets kind, so assigning a payload retypes the whole value; setting
      // NumberValue on a text value turns it into a number.
      set { number = value; kind = ValueKind2.Number; }
    }

    public int TextIndex {
      get { return textIndex; }
      set { textIndex = value; kind = ValueKind2.Text; }
    }
    public bool LogicalValue {
      get { return logical; }
      set { logical = value; kind = ValueKind2.Logical; }
    }

    public CalcError ErrorValue {
      get {
        // A user-defined value has no error code of its own, so it reports CalcError.Value,
        // matching Type reporting it as Error.
        if (kind == ValueKind2.UserDefined)
          return CalcError.Value;
        return error;
      }
      set { error = value; kind = ValueKind2.Error; }
    }

    public string TextValue{
      get { return (string) objectValue; }
      set{
        // Null stores nothing: the value becomes Empty and objectValue keeps whatever it held.
        if (value == null) {
          kind = ValueKind2.Empty;
          return;
        }
        objectValue = value;
        // -1 marks the text as inline, so GetText, WriteToCell, Equals and ToString read
        // objectValue instead of the string table.
        textIndex = -1;
        kind = ValueKind2.Text;
      }
    }

    public int UserIndex {
      get { return userIndex; }
      internal set { userIndex = value; kind = ValueKind2.UserDefined; } 
    }

    public object UserValue {
      get { return objectValue;}
      internal set {
        if (value == null) {
          kind = ValueKind2.Empty;
          return;
        }
        objectValue = value;
        userIndex = -1;
        kind = ValueKind2.UserDefined;
      }
    }

    public string GetText(CalcSettings a){
      // Neither lookup checks kind; each branches only on the sign of the overlapping index field,
      // so call it only when the kind matches.
      if (textIndex >= 0) 
        return a.GetTextAt(textIndex);
      return (string) objectValue;
    }

    public object GetUserValue(CalcSettings a){
      if (userIndex >= 0)
        return a.GetValueAt(userIndex);
      return objectValue;
    }

    public void Clear() {
      // Only the tag is reset; payload and objectValue stay in place and are ignored by the
      // kind-based readers.
      kind = ValueKind2.Empty;
    }

    public object ToObject(CalcSettings a) {
      switch (kind) { 
        case ValueKind2.Number:     return number;            // implicit cast to Object
        case ValueKind2.Text:       return this.GetText(a);
        case ValueKind2.Logical:    return logical;
        case ValueKind2.Error:      return error;
        case ValueKind2.UserDefined:
          return this.GetUserValue(a);
      }
      return null;
    }

    public object ToBoxedValue(CalcSettings a) {
      switch (kind) { 
        case ValueKind2.Number:     return number;            // implicit cast to Object
        case ValueKind2.Text:       return this.GetText(a);
        case ValueKind2.Logical:    return logical;
        case ValueKind2.Error:      return error;
        case ValueKind2.UserDefined:
          return this.GetUserValue(a);
      }
      return null;
    }

    public void WriteToCell(ref CellValue4 a, EvalContext b) {
      // Switches on RawType so user-defined values keep their own branch; Empty is written as the
      // number 0.
      switch (this.RawType) {
        case ValueKind2.Empty: a.SetNumber(0); return;
        case ValueKind2.Number: a.SetNumber(number); return;
        case ValueKind2.Text:
          if (textIndex >= 0)
            a.SetText(textIndex);
          else {
            // Inline text gets an index by being added to the workbook's string table, and the
            // cell stores only that index; inline objects are handled the same way through the
            // object table.
            int index = b.Sheet.Workbook.StringTable.Add((string) objectValue, false, false);
            a.SetText(index);
          }
          a.Kind = ValueKind2.Text;
          return;
        case ValueKind2.Logical: a.SetLogical(logical); return;
        case ValueKind2.Error: a.SetError(error); return;
        case ValueKind2.UserDefined:
          if (userIndex >= 0)
            a.SetUserDefined(userIndex);
          else {
            int ri = b.Sheet.Workbook.ObjectTable.Add(objectValue, 1);
            a.SetUserDefined(ri);
          }

          a.Kind = ValueKind2.UserDefined;

          return;
      }
    }

    public void WriteToCellWithContext(ref CellValue4 a, SharedStringSink b, UserTable c) {
      // Same mapping as WriteToCell, but inline text and objects go into the sink and table passed
      // in rather than those reached through the evaluation context's workbook.
      switch (this.RawType) {
        case ValueKind2.Empty: a.SetNumber(0); return;
        case ValueKind2.Number: a.SetNumber(number); return;

        case ValueKind2.Text:
          if (textIndex >= 0) 
            a.SetText(textIndex);            
          else {
            int index = b.Add((string) objectValue, false, false);           
            a.SetText(index);           
          }
          a.Kind = ValueKind2.Text;
          return;

        case ValueKind2.Logical: a.SetLogical(logical); return;
        case ValueKind2.Error: a.SetError(error); return;

        case ValueKind2.UserDefined:
          if (userIndex >= 0)
            a.SetUserDefined(userIndex);
          else {
            int ri = c.Add(objectValue, 1);
            a.SetUserDefined(ri);
          }

          a.Kind = ValueKind2.UserDefined;

          return;
      }
    }

    #region IEquatable<CalcValue> Members

    public bool Equals(CalcValue other) {
      // Values of different kinds, including an Error and a UserDefined value, are never equal.
      if (kind != other.kind)
        return false;
      switch (kind) { 
        case ValueKind2.Empty:
          return true;
        case ValueKind2.Number:
          return number == other.number;
        case ValueKind2.Text:
          // When this value's text is indexed, only the same index matches; otherwise the inline
          // strings are compared by content.
          if (textIndex >= 0)
            return textIndex == other.textIndex;
          else
            return objectValue as string == other.objectValue as string;
        case ValueKind2.Logical:
          return logical == other.logical;
        case ValueKind2.Error:
          return error == other.error;
        default:
          // The default branch serves UserDefined: indices compare as numbers, inline objects by
          // reference since both operands are typed object.
          if (userIndex >= 0)
            return userIndex == other.userIndex;
          else 
            return objectValue == other.objectValue;
      }
    }

    #endregion

    public override string ToString() {
      switch (this.kind) { 
        case ValueKind2.Number:
          // Invariant culture keeps the text the same on every machine; indexed text prints as
          // "text:" plus the index, and both Empty and UserDefined print "Empty".
          return this.number.ToString(CultureInfo.InvariantCulture); 
        case ValueKind2.Text: 
          if (this.textIndex >= 0)
            return "text:" + this.textIndex.ToString(CultureInfo.InvariantCulture);
          else
            return (string) this.objectValue;
        case ValueKind2.Logical: 
          return logical.ToString(CultureInfo.InvariantCulture); 
        case ValueKind2.Error:
          return CalcErrorHelpers.ToDisplayText(this.error);
        default:
          return "Empty";
      }
    }
  }
}
