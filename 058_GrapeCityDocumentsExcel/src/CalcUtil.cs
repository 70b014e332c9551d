/*
 * Holds small data types for the calculation engine. CellValue4 is a packed record for one cell: a
 * single int carries an index, a value kind and a calculation state, NumberValue carries the
 * payload, and an optional CellEntry adds array-formula data. CellEntry describes the cell being
 * computed and the matrix it spills into, and its IsSingle flag feeds back into CellValue4.State.
 * RangeKey and NamedBlob act as dictionary keys through their Equals and GetHashCode overrides,
 * and ViewState2 is a property bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// 現在計算中のセルを保持するクラス
  /// </summary>
  internal class CellEntry
  {
    public int Sheet;
    public int Row;
    public int Column;
    /// <summary>
    /// Array formula対応の場合のoffset
    /// </summary>
    public int RowOffset;
    public int ColumnOffset;
    public bool IsLocked;
    public bool IsNew;
    private bool _isSingle = true;

    public IntervalList Dependents;

    public CellMatrix Matrix;

    /// <summary>
    /// EndRow and EndColumn are exclusive bounds: a cell at row 5 with a 3-row matrix ends at 8,
    /// and a null matrix counts as one row.
    /// </summary>
    public int EndRow
    {
      get
      {
        return Matrix == null ? Row + 1 : Row + Matrix.RowCount;
      }
    }

    public int EndColumn
    {
      get
      {
        return Matrix == null ? Column + 1 : Column + Matrix.ColumnCount;
      }
    }

    /// <summary>
    /// True when the flag is set or no matrix is attached, so assigning false only has an effect
    /// while Matrix is non-null.
    /// </summary>
    public bool IsSingle
    {
      get
      {
        return _isSingle || Matrix == null;
      }
      set
      {
        _isSingle = value;
      }
    }

    /// <summary>
    /// A new entry starts with a 1x1 matrix holding the number 0, so EndRow and EndColumn cover
    /// only its own cell, and IsNew starts true.
    /// </summary>
    public CellEntry(int sheetId, int row, int col)
    {
      IsNew = true;
      Sheet = sheetId;
      Row = row;
      Column = col;
      Matrix = new CellMatrix(1, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
      CalcValue v = new CalcValue();
      v.NumberValue = 0;
      Matrix[0, 0] = v;
    }
  }

  internal class CalcNode
  {
    /// <summary>
    /// ソートされた配列
    /// </summary>
    public List<int> Indices = new List<int>();

    public IntervalList Precedent;
    public IntervalList Dependent;
  }

  /// <summary>
  /// This is a struct, so changes made through a copy do not reach the stored cell, but Info is a
  /// reference, so matrix changes made through a copy are shared.
  /// </summary>
  internal struct CellValue4
  {
    /// <summary>
    /// セルに対応するID
    /// </summary>
    private int _bits;

    /// <summary>
    /// セルのプロパティ（数式・値・エラー等あり）
    /// </summary>
    public bool HasChanged;

    /// <summary>
    /// 数値または文字列、あるいは論理値のIDセットに格納される数
    /// </summary>
    /// <remarks>
    ///   数値： 1バイトは数値タイプ
    ///  文字列：2バイトは文字列のインデックス
    ///  論理値：1バイト目は 0：false／ その他：true
    /// </remarks>
    public double NumberValue;

    /// <summary>
    /// added for array formula
    /// </summary>
    public CellEntry Info;

    /// <summary>
    /// Setting needs a non-null matrix (null throws InvalidOperationException) and a non-null Info,
    /// and it marks the entry as not single, which makes State report Valid instead of Dirty.
    /// </summary>
    public CellMatrix Array
    {
      get
      {
        if (Info == null)
          return null;
        return Info.Matrix;
      }
      set
      {
        if (value == null)
          throw new InvalidOperationException();
        Info.Matrix = value;
        Info.IsSingle = false;
      }
    }

    private void ClearMatrix()
    {
      if (Info != null)
        Info.Matrix = null;
    }

    /// <summary>
    /// セルのプロパティ
    /// </summary>
    public int Index
    {
      // _bits layout: bits 0-23 hold Index, bits 24-27 hold Kind and bits 28-31 hold State; Index
      // keeps only 24 bits, so 0x1000001 is stored as 1.
      get { return _bits & 0xFFFFFF; }
      set { _bits = (int)(_bits & 0xFF000000) + (value & 0xFFFFFF); }
    }

    public CalcState State
    {
      get
      {
        // A stored state of Valid or 0 is refined by Info: an entry that is still single, such as
        // the 1x1 matrix from the CellEntry constructor, reports Dirty and any other reports
        // Valid; all other states pass through unchanged.
        var v = (CalcState)(_bits >> 28);
        if ((v == CalcState.Valid) || (v == 0))
        {
          if (Info != null)
          {
            if (Info.IsSingle)
            {
              return CalcState.Dirty;
            }
            return CalcState.Valid;
          }
        }
        return v;
      }
      set
      {
        // Storing state 0 resets the entry to single, so later reads report Dirty while Info is
        // attached.
        if (value == 0 && Info != null)
        {
          Info.IsSingle = true;
        }
        _bits = (_bits & 0x0FFFFFFF) | ((int)value << 28);
      }
    }

    /// <summary>
    /// Dataプロパティ
    /// </summary>
    public ValueKind2 Kind
    {
      get
      {
        return (ValueKind2)((_bits >> 24) & 0x0F);
      }
      set
      {
        // Kind is masked to 4 bits and written into bits 24-27 without touching Index or State.
        int i = (int)value;
        i = i & 0x0F;
        _bits = _bits & ~0x0F000000;
        _bits = _bits | (i << 24);
      }
    }

    /// <summary>
    /// Each setter writes the payload and the kind, then marks the cell Valid unless it is in the
    /// Interative or AsyncWait state, which is kept.
    /// </summary>
    public void SetEmpty()
    {
      NumberValue = 0;
      // Clearing the matrix makes IsSingle true, so with Info attached the State read back is
      // Dirty even though Valid is stored below.
      ClearMatrix();
      Kind = ValueKind2.Empty;
      if (State != CalcState.Interative && State != CalcState.AsyncWait)
      {
        State = CalcState.Valid;
      }
    }

    public void SetNumber(double a)
    {
      NumberValue = a;
      ClearMatrix();
      Kind = ValueKind2.Number;
      if (State != CalcState.Interative && State != CalcState.AsyncWait)
      {
        State = CalcState.Valid;
      }
    }

    public void SetText(int a)
    {
      // Text is stored as an index number, not as the string.
      NumberValue = a;
      ClearMatrix();
      Kind = ValueKind2.Text;
      if (State != CalcState.Interative && State != CalcState.AsyncWait)
      {
        State = CalcState.Valid;
      }
    }

    public void SetLogical(bool a)
    {
      // Logicals are stored as 1 or 0, and GetBool reads any non-zero value as true.
      NumberValue = a ? 1 : 0;
      ClearMatrix();
      Kind = ValueKind2.Logical;
      if (State != CalcState.Interative && State != CalcState.AsyncWait)
      {
        State = CalcState.Valid;
      }
    }

    public void SetError(CalcError a)
    {
      // The error code goes into NumberValue, and with Info attached it is also stored as a 1x1
      // error matrix that replaces any existing one.
      NumberValue = (int)a;
      if (Info != null)
      {
        CellMatrix v = new CellMatrix(1, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
        CalcValue e = new CalcValue();
        e.ErrorValue = a;
        v[0, 0] = e;
        Info.Matrix = v;
      }
      Kind = ValueKind2.Error;
      if (State != CalcState.Interative && State != CalcState.AsyncWait)
      {
        State = CalcState.Valid;
      }
    }

    public void SetArray(CellMatrix a)
    {
      // Goes through the Array setter, so a null matrix or a null Info throws before the number or
      // kind changes.
      this.Array = a;
      NumberValue = 0;
      Kind = ValueKind2.Array;
      if (State != CalcState.Interative && State != CalcState.AsyncWait)
      {
        State = CalcState.Valid;
      }
    }

    public double GetNumber()
    {
      return NumberValue;
    }

    public int GetInt()
    {
      // Truncates toward zero, so 2.9 gives 2.
      return (int)NumberValue;
    }

    public bool GetBool()
    {
      return NumberValue != 0;
    }

    public CalcError GetError()
    {
      return (CalcError)(int)NumberValue;
    }

    public void SetUserDefined(int a)
    {
      NumberValue = a;
      Kind = ValueKind2.UserDefined;
      // Unlike the other setters, only Interative is kept here, so a cell in AsyncWait becomes
      // Valid.
      if (State != CalcState.Interative)
      {
        State = CalcState.Valid;
      }
    }

    public int GetIndex()
    {
      return (int)NumberValue;
    }
  }

  /// <summary>
  /// FormatterのKeyとして使用するクラス
  /// </summary>
  internal class RangeKey
  {
    private int _first;
    private int _second = 1;
    private bool _flag;
    private int _count;
    private double? _min;
    private double? _max;
    private string _label;

    public int First
    {
      get { return _first; }
      set { _first = value; }
    }

    public int Second
    {
      get { return _second; }
      set { _second = value; }
    }

    public bool Flag
    {
      get { return _flag; }
      set { _flag = value; }
    }

    public int Count
    {
      get { return _count; }
      set { _count = value; }
    }

    public double? Min
    {
      get { return _min; }
      set { _min = value; }
    }

    public double? Max
    {
      get { return _max; }
      set { _max = value; }
    }

    public string Label
    {
      get { return _label; }
      set { _label = value; }
    }

    /// <summary>
    /// Min and Max take no part in equality or hashing, so keys that differ only in those bounds
    /// match the same entry.
    /// </summary>
    public override bool Equals(object obj)
    {
      return obj is RangeKey value &&
             First == value.First &&
             Second == value.Second &&
             Flag == value.Flag &&
             Count == value.Count &&
             Label == value.Label;
    }

    public override int GetHashCode()
    {
      var hashCode = 860292484;
      hashCode = hashCode * -1521134295 + First.GetHashCode();
      hashCode = hashCode * -1521134295 + Second.GetHashCode();
      hashCode = hashCode * -1521134295 + Flag.GetHashCode();
      hashCode = hashCode * -1521134295 + Count.GetHashCode();
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Label);
      return hashCode;
    }
  }

  /// <summary>
  /// ユーザー定義関数のキーとして使用
  /// </summary>
  internal class NamedBlob
  {
    private string _name;
    private byte[] _data;

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    public byte[] Data
    {
      get { return _data; }
      set { _data = value; }
    }

    public override bool Equals(object obj)
    {
      // EqualityComparer<byte[]>.Default compares arrays by reference, so two blobs holding equal
      // bytes in separate arrays are different keys.
      return obj is NamedBlob other &&
             Name == other.Name &&
             EqualityComparer<byte[]>.Default.Equals(Data, other.Data);
    }

    public override int GetHashCode()
    {
      var hashCode = -176256379;
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
      hashCode = hashCode * -1521134295 + EqualityComparer<byte[]>.Default.GetHashCode(Data);
      return hashCode;
    }
  }

  /// <summary>
  /// 配列を扱う関数の引数と戻り値で使用
  /// </summary>
  internal class ItemSet
  {
    public System.Collections.Generic.List<CellRange4> Items;

    /// <summary>
    /// 配列をトラックするためのrangeId管理テーブル、1スレッドで1個割り当て。
    /// parallelで起動された子スレッドが、この配列内riKを、
    /// 常に他の任意のrangeIdと重複しないように採番するのに利用します。
    /// 詳しくはGetRangeId()のコメント参照。
    /// </summary>
    public RunList<int> Indices;
  }

  /// <summary>
  /// 配列用
  /// </summary>
  internal class EntryList
  {
    /// <summary>
    /// the data table that has multiple outputs.
    /// フリンジプレースホルダを含むセルIDを保管するためのリスト。多重配列検出用。
    /// </summary>
    public List<EntryList.Entry> Entries = new List<EntryList.Entry>();

    /// <summary>
    /// 配列をトラックするためのrangeId管理テーブル、1スレッドで1個割り当て。AfListは親スレッドと共有する。
    /// parallelで起動された子スレッドが、この配列内riKを、
    /// 常に他の任意のrangeIdと重複しないように採番するのに利用します。
    /// 詳しくはGetRangeId()のコメント参照。
    /// </summary>
    public RunList<int> Lookup = new RunList<int>();

    internal class Entry
    {
      public string Name;

      public int Index;

      public CellRange4 Value;

      public int Length;
    }
  }

  internal class ViewState2
  {
    private string _text;
    private object _value;
    private bool? _enabled;
    private string _caption;
    private string _description;
    private bool _visible;
    private object _tag;
    private object _extra;
    private bool _locked;
    private bool _hidden;

    public bool? Enabled
    {
      get { return _enabled; }
      set { _enabled = value; }
    }

    public string Caption
    {
      get { return _caption; }
      set { _caption = value; }
    }

    public string Text
    {
      get { return _text; }
      set
      {
        // Changing Text discards Value, Tag and Extra, while assigning the same string keeps them.
        if (_text != value)
        {
          _text = value;
          Value = null;
          Tag = null;
          Extra = null;
        }
      }
    }

    public string Description
    {
      get { return _description; }
      set { _description = value; }
    }

    public bool Visible
    {
      get { return _visible; }
      set { _visible = value; }
    }

    public object Value
    {
      get { return _value; }
      set
      {
        // Objects are compared by reference here, so a new boxed copy of an equal value still
        // counts as a change and calls Refresh.
        if (_value != value)
        {
          _value = value;
          Refresh();
        }
      }
    }

    public object Tag
    {
      get { return _tag; }
      set { _tag = value; }
    }

    public object Extra
    {
      get { return _extra; }
      set { _extra = value; }
    }

    public bool Locked
    {
      get { return _locked; }
      set { _locked = value; }
    }

    public bool Hidden
    {
      get { return _hidden; }
      set { _hidden = value; }
    }

    public void Apply(string name, string value)
    {
    }

    public void Refresh()
    {
    }

    public ViewState2 Clone()
    {
      // Enabled, Value, Tag and Extra are not copied, and _text is set directly, bypassing the
      // Text setter.
      return new ViewState2
      {
        Caption = Caption,
        _text = _text,
        Description = Description,
        Visible = Visible,
        Locked = Locked,
        Hidden = Hidden
      };
    }
  }

  internal struct ScanState
  {
    public int Position;
    public int Depth;
    public int StartIndex;
    public int EndIndex;
    public int Mark;

    /// <summary>
    /// Sets depth and position back to 0 and the three index markers to -1.
    /// </summary>
    public void Reset()
    {
      Depth = 0;
      Position = 0;
      EndIndex = -1;
      StartIndex = -1;
      Mark = -1;
    }
  }

  internal class Selection2
  {
    public IRangeValueProvider Anchor;
    public IEnumerable<IRangeValueProvider> Ranges;
  }
}
