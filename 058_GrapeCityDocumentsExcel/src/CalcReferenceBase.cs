/*
 * Supplies the shared machinery for formula evaluation: a calculation context that holds the
 * evaluating cell's offsets, anchors, options and workbook, an evaluation state that wraps that
 * context with a sticky error and a stack of name scopes, and an abstract base for formula
 * operands. Evaluate either picks one cell of a multi-cell operand by the context's anchors or
 * defers to GetValueFor, and the typed Evaluate helpers convert the result and pass any conversion
 * error into the state. The lookup members (MatchIndex, FindIndex, BinarySearchIndex,
 * LinearSearchIndex, FindLookupIndex) all read cells through GetCell and order them with Compare,
 * where an empty left value always sorts first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Holds the per-evaluation position data read by operands: offsets used to shift relative
  /// references in GetRanges, anchors and current column used by EvaluateArea, and the Options
  /// value that makes Evaluate pick a single cell; subclasses supply the sheet and value-writing
  /// members.
  /// </summary>
  internal abstract class CalcContextBase : CalcContext2
  {
    private int columnOffset;
    private int rowOffset;
    public IndexSpan area;
    private int extraRowOffset;
    public int sheetIndex;
    public int columnCount;
    public CellValue4[] cells;
    private readonly IWorkbookModel workbook;
    private int currentRow;
    private int rowAnchor;
    private int columnAnchor;
    private int currentColumn;
    private FormulaContext3 options;

    public abstract IWorksheet3 Sheet { get; }

    public abstract void SetValue(IWorksheet3 sheet, CellRange4 range, IntervalList intervals);

    public abstract void FillRange(IWorksheet3 sheet, IntervalList intervals);

    public abstract void FillRange(IWorksheet3 sheet, int row, int column);

    public abstract bool HasRow(int row);

    public abstract void SetCellValue(IntervalList intervals, int index, CalcValue value);

    public abstract CalcContextBase Copy();

    public int ColumnOffset
    {
      get => this.columnOffset;
      set => this.columnOffset = value;
    }

    public int RowOffset
    {
      get => this.rowOffset;
      set => this.rowOffset = value;
    }

    public int ExtraRowOffset
    {
      get => this.extraRowOffset;
      set => this.extraRowOffset = value;
    }

    public int CurrentRow
    {
      get => currentRow;
      set => currentRow = value;
    }

    public int RowAnchor
    {
      get => this.rowAnchor;
      set => this.rowAnchor = value;
    }

    public int ColumnAnchor
    {
      get => this.columnAnchor;
      set => this.columnAnchor = value;
    }

    public int CurrentColumn
    {
      get => this.currentColumn;
      set => this.currentColumn = value;
    }

    /// <summary>
    /// Yields null when the workbook passed to the constructor does not also implement
    /// CalcSettings.
    /// </summary>
    public CalcSettings SheetContext => (object) this.workbook as CalcSettings;

    public IWorkbookModel Locale => this.workbook;

    public FormulaContext3 Options
    {
      get => this.options;
      set => this.options = value;
    }

    public virtual InvariantFormats Culture
    {
      get => InvariantFormats.d(this.Locale.Culture.cc);
    }

    protected CalcContextBase(IWorkbookModel workbook) => this.workbook = workbook;
  }

  /// <summary>
  /// Evaluation state passed to operands; the position properties read and write straight through
  /// to the wrapped context, so two states built on one context share them.
  /// </summary>
  internal class CalcState2 : EvalContext
  {
    private readonly CalcContextBase context;

    /// <summary>
    /// Holds the first non-None error reported during evaluation; see the Error setter.
    /// </summary>
    private CalcError error;

    private bool notAvailable;

    private bool hasError;

    private object currentResult;

    /// <summary>
    /// Created lazily by Scopes; the top dictionary holds the innermost names.
    /// </summary>
    private Stack<Dictionary<string, CalcReferenceBase>> scopeStack;

    private int scopeDepth;

    public bool HasError
    {
      get => this.hasError;
      set => this.hasError = value;
    }

    public object CurrentResult
    {
      get => this.currentResult;
      set => this.currentResult = value;
    }

    public IWorksheet3 Sheet => this.context.Sheet;

    public CalcContext2 Context => this.context;

    public int RowOffset => this.context.RowOffset;

    public int ExtraRowOffset => this.context.ExtraRowOffset;

    public int ColumnOffset => this.context.ColumnOffset;

    public int CurrentRow
    {
      get => this.context.CurrentRow;
      set => this.context.CurrentRow = value;
    }

    public int RowAnchor
    {
      get => this.context.RowAnchor;
      set => this.context.RowAnchor = value;
    }

    public int ColumnAnchor
    {
      get => this.context.ColumnAnchor;
      set => this.context.ColumnAnchor = value;
    }

    public int CurrentColumn
    {
      get => this.context.CurrentColumn;
      set => this.context.CurrentColumn = value;
    }

    /// <summary>
    /// The setter ignores None and ignores any value once an error is stored, so only the first
    /// error survives until ResetError; for example, setting Value and then Div0 leaves Value.
    /// </summary>
    public CalcError Error
    {
      get => this.error;
      set
      {
        if (this.error != CalcError.None || value == CalcError.None)
          return;
        this.error = value;
      }
    }

    /// <summary>
    /// Reads true only while the flag is set and the stored error is NA; setting true writes NA
    /// straight to the field, bypassing the first-error rule, while setting false leaves the stored
    /// error in place.
    /// </summary>
    public bool IsNotAvailable
    {
      get => this.notAvailable && this.error == CalcError.NA;
      set
      {
        this.notAvailable = value;
        if (!this.notAvailable)
          return;
        this.error = CalcError.NA;
      }
    }

    /// <summary>
    /// Without a context, a StubSheetContext stands in so the position properties can still be
    /// read.
    /// </summary>
    public CalcState2() => this.context = (CalcContextBase) new StubSheetContext();

    /// <summary>
    /// The context must derive from CalcContextBase, because the as cast gives null otherwise and
    /// every property that reads the context would then fail.
    /// </summary>
    public CalcState2(CalcContext2 context) => this.context = context as CalcContextBase;

    /// <summary>
    /// Clears both the error and the not-available flag, so the next error reported through Error
    /// is stored again.
    /// </summary>
    public void ResetError()
    {
      this.error = CalcError.None;
      this.notAvailable = false;
    }

    private Stack<Dictionary<string, CalcReferenceBase>> Scopes
    {
      get
      {
        if (this.scopeStack == null)
          this.scopeStack = new Stack<Dictionary<string, CalcReferenceBase>>();
        return this.scopeStack;
      }
    }

    public void PushScope(Dictionary<string, CalcReferenceBase> scope) => this.Scopes.Push(scope);

    /// <summary>
    /// Popping an empty stack is ignored rather than throwing.
    /// </summary>
    public void PopScope()
    {
      if (this.Scopes.Count <= 0)
        return;
      this.Scopes.Pop();
    }

    /// <summary>
    /// Stack enumeration runs from the most recently pushed scope down, so an inner scope shadows
    /// the same name in an outer one; returns null when no scope holds the name.
    /// </summary>
    public CalcReferenceBase FindName(string name)
    {
      foreach (Dictionary<string, CalcReferenceBase> dictionary in this.Scopes)
      {
        if (dictionary.ContainsKey(name))
          return dictionary[name];
      }
      return (CalcReferenceBase) null;
    }

    /// <summary>
    /// Tells a name bound to null apart from a missing one: a null binding in the nearest scope
    /// that holds the name gives true, and a name missing from all scopes gives false.
    /// </summary>
    public bool IsBlankName(string name)
    {
      foreach (Dictionary<string, CalcReferenceBase> dictionary in this.Scopes)
      {
        if (dictionary.ContainsKey(name))
          return dictionary[name] == null;
      }
      return false;
    }

    /// <summary>
    /// Pops one scope per unit of ScopeDepth and brings the depth to zero; PushScope does not raise
    /// ScopeDepth, so the caller must keep it equal to the number of scopes it pushed.
    /// </summary>
    public void UnwindScopes()
    {
      while (this.ScopeDepth > 0)
      {
        this.PopScope();
        --this.ScopeDepth;
      }
    }

    /// <summary>
    /// Reports nesting deeper than 512 scopes so callers can stop recursing.
    /// </summary>
    public bool IsDeepStack => this.Scopes.Count > 512;

    public int ScopeDepth
    {
      get => this.scopeDepth;
      set => this.scopeDepth = value;
    }
  }

  /// <summary>
  /// Base for formula operands (references, values, arrays); subclasses supply cell access and
  /// counting, while this class builds evaluation, range resolution and lookup searches on top of
  /// GetCell, GetValue and the row and column counts.
  /// </summary>
  internal abstract class CalcReferenceBase
  {
    private bool isCalculated;
    private Argument entryTable;

    public bool IsCalculated
    {
      get => this.isCalculated;
      set => this.isCalculated = value;
    }

    public abstract CalcContext2 Owner { get; set; }

    public abstract ReferenceKind2 RefKind { get; }

    public abstract bool HasSingleArea { get; }

    public abstract bool IsEmpty { get; }

    public abstract bool IsFormula { get; }

    public abstract IEnumerable<CellReference> Ranges { get; set; }

    public abstract int AreaCount { get; }

    public abstract int BaseIndex { get; }

    public abstract int Flags { get; }

    public abstract int Level { get; }

    public abstract int RowCount { get; }

    public abstract int ColumnCount { get; }

    public abstract CalcError GetError(bool includeAll = false);

    public abstract void Reset();

    public abstract bool IsNumericValue();

    public abstract bool IsTextValue();

    public abstract bool TryGetNumber(out double value);

    public abstract bool TryGetNumberWithError(ref CalcError error, out double value);

    public abstract bool TryGetValue(out CalcValue value);

    public abstract bool TryGetResult(out CalcValue value);

    public abstract CalcValue GetValue();

    public abstract CalcValue GetValueFor(EvalContext context);

    public abstract double[,] ToArray(ref CalcError error);

    public abstract CellMatrix GetRange(int area = 0, AllocationKind allocation = AllocationKind.None);

    public abstract object GetObject();

    public abstract object GetRawValue();

    public abstract CalcReferenceBase GetArea(int area);

    public abstract CalcValue GetCell(int row, int column);

    public abstract CalcValue GetCell(int area, int row, int column);

    public abstract double GetNumber(ref CalcError error, IntervalList intervals, out int count);

    public abstract double GetNumber(ref CalcError error, CompareOp op, object criteria, out int count);

    public abstract double GetNumber(ref CalcError error, out int count, bool ignoreText = true);

    public abstract double GetNumberOrZero(ref CalcError error, bool flag);

    public abstract double GetNumberOrDefault(ref CalcError error, bool flag);

    public abstract int CountCells(CriteriaTypeFlags types = CriteriaTypeFlags.All);

    public abstract int CountMatches(ref CalcError error, CompareOp op, object criteria);

    public abstract IntervalList FindMatch(IntervalList intervals, CompareOp op, object criteria);

    public abstract IndexSpan Transpose(bool byRow);

    public abstract CalcReferenceBase Clone();

    public InvariantFormats Calc => this.Owner.Culture;

    public CalcSettings Context => this.Owner.SheetContext;

    public virtual IWorksheet3 Sheet => (IWorksheet3) null;

    /// <summary>
    /// True only when RefKind has its default value and the value is empty.
    /// </summary>
    public bool IsEmptyCell => this.RefKind == default (ReferenceKind2) && this.ValueType == ValueKind2.Empty;

    public virtual bool IsVolatile => false;

    /// <summary>
    /// Resolves the operand's areas to sheet references for the current cell; an error is written
    /// to the ref parameter only when it still holds None, so an earlier error is kept.
    /// </summary>
    public virtual IEnumerable<CellReference> GetRanges(string sheetName, ref CalcError error)
    {
      List<CellReference> references = new List<CellReference>();
      // A non-reference operand gives no ranges and reports Value, or its own error when it is a
      // multi-area error value.
      if (this.RefKind != ReferenceKind2.Reference)
      {
        CalcError calcError = CalcError.Value;
        if (!this.HasSingleArea && this.ValueType == ValueKind2.Error)
          calcError = this.ErrorValue;
        if (error == CalcError.None)
          error = calcError;
        return (IEnumerable<CellReference>) references;
      }
      // A reference with no areas (for example an empty intersection) reports Null.
      if (this.AreaCount == 0)
      {
        if (error == CalcError.None)
          error = CalcError.Null;
        return (IEnumerable<CellReference>) references;
      }
      // Relative rows shift by the sum of the base and extra row offsets, columns by the column
      // offset.
      int rowOffset = this.Owner.RowOffset + this.Owner.ExtraRowOffset;
      int columnOffset = this.Owner.ColumnOffset;
      foreach (CellReference range in this.Ranges)
      {
        CellReference reference = range;
        if (reference.IsRowRelative)
        {
          // Shifted coordinates wrap around the sheet limits of 1048576 rows and 16384 columns;
          // for example, relative row 1048570 with a row offset of 10 becomes 1048580 and then
          // wraps to 4.
          reference.Row += rowOffset;
          if (reference.Row >= 1048576)
            reference.Row -= 1048576;
          // The mask keeps the listed flags but drops RowIsRelative, so the resolved row counts as
          // absolute; each of the following masks drops the flag of the coordinate it just
          // shifted.
          reference.Flags &= ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.LastColumnIsRelative | ReferenceFlags.Range | ReferenceFlags.Error;
        }
        if (reference.IsColumnRelative)
        {
          reference.Column += columnOffset;
          if (reference.Column >= 16384)
            reference.Column -= 16384;
          reference.Flags &= ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.LastColumnIsRelative | ReferenceFlags.Range | ReferenceFlags.Error;
        }
        if (reference.IsRange)
        {
          if (reference.IsLastRowRelative)
          {
            reference.LastRow += rowOffset;
            if (reference.LastRow >= 1048576)
              reference.LastRow -= 1048576;
            reference.Flags &= ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastColumnIsRelative | ReferenceFlags.Range | ReferenceFlags.Error;
          }
          if (reference.IsLastColumnRelative)
          {
            reference.LastColumn += columnOffset;
            if (reference.LastColumn >= 16384)
              reference.LastColumn -= 16384;
            reference.Flags &= ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.Range | ReferenceFlags.Error;
          }
        }
        // References without a sheet name take the caller's sheet name.
        if (string.IsNullOrEmpty(reference.SheetName))
          reference.SheetName = sheetName;
        references.Add(reference);
      }
      return (IEnumerable<CellReference>) references;
    }

    public virtual ValueKind2 ValueType => this.GetValue().Type;

    public virtual ValueKind2 ValueCategory => this.GetValue().RawType;

    public virtual double NumberValue => this.GetValue().NumberValue;

    public virtual string TextValue => this.GetValue().GetText(this.Context);

    public virtual bool LogicalValue => this.GetValue().LogicalValue;

    public virtual CalcError ErrorValue => this.GetValue().ErrorValue;

    /// <summary>
    /// A non-volatile operand that is already calculated, or is evaluated under non-default
    /// Options, yields the single cell chosen by EvaluateArea; otherwise the subclass computes the
    /// value through GetValueFor.
    /// </summary>
    public CalcValue Evaluate(EvalContext context)
    {
      if (!this.IsVolatile && (this.IsCalculated || this.Owner.Options != default (FormulaContext3)))
        return this.EvaluateArea(context);
      return this.GetValueFor(context);
    }

    /// <summary>
    /// Picks one cell of the operand: a dimension of size one uses index 0, while a larger one uses
    /// the context position, the row coming from ColumnAnchor and the column from CurrentColumn. A
    /// position past the end gives NA and marks the context not available; for example, a 3-row
    /// reference with ColumnAnchor 5 yields NA.
    /// </summary>
    protected CalcValue EvaluateArea(EvalContext context)
    {
      int row = 0;
      int rowCount = this.RowCount;
      if (rowCount > 1)
      {
        row = context.ColumnAnchor;
        if (row >= rowCount)
        {
          context.IsNotAvailable = true;
          return new CalcValue()
          {
            ErrorValue = CalcError.NA
          };
        }
      }
      int column = 0;
      int columnCount = this.ColumnCount;
      if (columnCount > 1)
      {
        column = context.CurrentColumn;
        if (column >= columnCount)
        {
          context.IsNotAvailable = true;
          return new CalcValue()
          {
            ErrorValue = CalcError.NA
          };
        }
      }
      return this.GetCell(row, column);
    }

    /// <summary>
    /// Converts the evaluated value to a number; a conversion error goes into the context, where it
    /// is kept only if no error is stored yet, and the converted number is still returned.
    /// </summary>
    public virtual double EvaluateNumber(EvalContext context)
    {
      CalcError error = CalcError.None;
      double number = ValueConversion.ToNumber(this.Evaluate(context), ref error, this.Context, this.Calc);
      if (error != CalcError.None)
        context.Error = error;
      return number;
    }

    /// <summary>
    /// Same pattern as EvaluateNumber, converting to text with the operand's settings and formats.
    /// </summary>
    public virtual string EvaluateText(EvalContext context)
    {
      CalcError error = CalcError.None;
      string str = ValueConversion.ToText(this.Evaluate(context), ref error, this.Context, this.Calc);
      if (error != CalcError.None)
        context.Error = error;
      return str;
    }

    /// <summary>
    /// Same pattern as EvaluateNumber, converting to a logical value.
    /// </summary>
    public virtual bool EvaluateBool(EvalContext context)
    {
      CalcError error = CalcError.None;
      bool flag = ValueConversion.ToBool(this.Evaluate(context), ref error, this.Context);
      if (error != CalcError.None)
        context.Error = error;
      return flag;
    }

    /// <summary>
    /// Throws for any area index outside 0 to AreaCount - 1, with the count in the message.
    /// </summary>
    protected void CheckArea(int area)
    {
      if (area < 0 || area >= this.AreaCount)
        throw new ArgumentOutOfRangeException(nameof (area), (object) area, "Internal Error: The specified area ID is out of range. AreaCount = " + this.AreaCount.ToString());
    }

    /// <summary>
    /// Convenience overload that discards the matrix and does not skip zero defaults.
    /// </summary>
    public GridView FindAreas(params ValueKind2[] kinds)
    {
      CellMatrix matrix;
      return this.FindAreas(AllocationKind.None, out matrix, kinds);
    }

    public virtual GridView FindAreas(AllocationKind allocation, out CellMatrix matrix, params ValueKind2[] kinds)
    {
      return this.FindAreas(allocation, out matrix, false, kinds);
    }

    /// <summary>
    /// Returns the cell view of a single-area operand's matrix only when the matrix's default value
    /// type is not among the requested kinds, or when skipZero is set, Number is requested but
    /// Empty is not, and the default is the number 0. In every other case, including multi-area
    /// operands where the matrix is null, it returns null.
    /// </summary>
    public virtual GridView FindAreas(AllocationKind allocation, out CellMatrix matrix, bool skipZero, params ValueKind2[] kinds)
    {
      if (this.HasSingleArea && this.AreaCount == 1)
      {
        matrix = this.GetRange(0, allocation);
        ValueKind2 kind = matrix.DefaultValue.RawType;
        if (!((IEnumerable<ValueKind2>) kinds).Contains<ValueKind2>(kind))
          return matrix.CellView;
        if (skipZero && ((IEnumerable<ValueKind2>) kinds).Contains<ValueKind2>(ValueKind2.Number) && (!((IEnumerable<ValueKind2>) kinds).Contains<ValueKind2>(ValueKind2.Empty) && kind == ValueKind2.Number) && matrix.DefaultValue.NumberValue == 0.0)
          return matrix.CellView;
      }
      else
        matrix = (CellMatrix) null;
      return (GridView) null;
    }

    /// <summary>
    /// A result larger than 1x1 becomes an object[rows, columns] filled by converting each cell; a
    /// single value is boxed by type, and empty or other types give null.
    /// </summary>
    public object ToObject()
    {
      int rowCount = this.RowCount;
      int columnCount = this.ColumnCount;
      if (rowCount > 1 || columnCount > 1)
      {
        object[,] values = new object[rowCount, columnCount];
        for (int row = 0; row < this.RowCount; ++row)
        {
          for (int column = 0; column < columnCount; ++column)
          {
            CalcValue cell = this.GetCell(row, column);
            values[row, column] = cell.ToObject(this.Context);
          }
        }
        return (object) values;
      }
      switch (this.ValueType)
      {
        case ValueKind2.Number:
          return (object) this.NumberValue;
        case ValueKind2.Text:
          return (object) this.TextValue;
        case ValueKind2.Logical:
          return (object) this.LogicalValue;
        case ValueKind2.Error:
          return (object) this.ErrorValue;
        default:
          return (object) null;
      }
    }

    /// <summary>
    /// Scans inclusively from start to end in whichever direction the two bounds imply and returns
    /// the first position whose cell has the given type; byRow makes the position a row and index a
    /// column. Returns -1 and a default value when no cell matches.
    /// </summary>
    public virtual int Find(ValueKind2 kind, bool byRow, int index, int start, int end, out CalcValue value)
    {
      if (start <= end)
      {
        for (int position = start; position <= end; ++position)
        {
          value = !byRow ? this.GetCell(index, position) : this.GetCell(position, index);
          if (value.Type == kind)
            return position;
        }
      }
      else
      {
        for (int position = start; position >= end; --position)
        {
          value = !byRow ? this.GetCell(index, position) : this.GetCell(position, index);
          if (value.Type == kind)
            return position;
        }
      }
      value = new CalcValue();
      return -1;
    }

    /// <summary>
    /// Match search along one row or column: a non-zero matchType runs a bisection over cells of
    /// the lookup value's type, returning the last equal cell or otherwise the nearest, and zero
    /// falls through to the wildcard-capable linear lookup.
    /// </summary>
    public int MatchIndex(CalcValue value, bool byRow = true, int index = 0, int matchType = 1)
    {
      // An empty lookup value is given a NumberValue of 0 before searching.
      if (value.Type == ValueKind2.Empty)
        value.NumberValue = 0.0;
      CalcError calcError = CalcError.None;
      if (matchType != 0)
      {
        CalcValue found;
        int match = -1;
        int nearest = -1;
        int low = 0;
        GridView view = (GridView) null;
        int high;
        if (byRow)
        {
          // A whole-column (or, below, whole-row) reference asks FindAreas for a view so the upper
          // bound can shrink to the view's row extent rather than the full sheet height.
          if (this.RowCount >= 1048576)
            view = this.FindAreas(AllocationKind.None, out CellMatrix _, new ValueKind2[1]{ value.Type });
          high = view == null ? this.RowCount - 1 : view.RowExtent - 1;
        }
        else
        {
          if (this.ColumnCount >= 16384)
            view = this.FindAreas(AllocationKind.None, out CellMatrix _, new ValueKind2[1]{ value.Type });
          high = view == null ? this.ColumnCount - 1 : view.ColumnExtent - 1;
        }
        // Positive matchType assumes ascending order: Find looks from middle toward high for a
        // cell of the value's type, a smaller cell becomes the nearest and moves low past it, and
        // an equal cell is extended forward over equal neighbours so the last duplicate wins. For
        // example, with [10, 20, 30] and value 25, 20 becomes the nearest, 30 then pushes high
        // down, and 1 is returned.
        if (matchType > 0)
        {
          while (low <= high)
          {
            int middle = (low + high) / 2;
            int position = this.Find(value.Type, byRow, index, middle, high, out found);
            int smaller = -1;
            if (position >= 0)
            {
              int comparison = Compare(ref calcError, this.Context, value, found);
              if (comparison == 0)
              {
                match = position;
                for (int next = position + 1; next <= high; ++next)
                {
                  found = !byRow ? this.GetCell(index, next) : this.GetCell(next, index);
                  if (!AreEqual(ref calcError, this.Context, value, found))
                    break;
                  match = next;
                }
              }
              else if (comparison > 0)
                smaller = position;
            }
            if (smaller >= 0)
            {
              nearest = position;
              low = position + 1;
            }
            else
            {
              // Once an exact match is recorded the search stops instead of narrowing further.
              if (match >= 0)
                break;
              high = middle - 1;
            }
          }
        }
        else
        {
          while (low <= high)
          {
            int middle = (low + high) / 2;
            int position = this.Find(value.Type, byRow, index, middle, low, out found);
            int larger = -1;
            if (position >= 0)
            {
              int comparison = Compare(ref calcError, this.Context, value, found);
              if (comparison == 0)
              {
                match = position;
                for (int previous = position - 1; previous >= low; --previous)
                {
                  found = !byRow ? this.GetCell(index, previous) : this.GetCell(previous, index);
                  if (!AreEqual(ref calcError, this.Context, value, found))
                    break;
                  match = previous;
                }
              }
              else if (comparison < 0)
                larger = position;
            }
            if (larger >= 0)
            {
              nearest = larger;
              low = middle + 1;
            }
            else
            {
              if (match >= 0)
                break;
              high = position - 1;
            }
          }
        }
        if (match >= 0)
          return match;
        return nearest;
      }
      // matchType 0 delegates to FindLookupIndex with match mode 2, so wildcard text patterns are
      // honoured.
      return this.FindLookupIndex(value, byRow, index, 2, true);
    }

    /// <summary>
    /// Search mode 2 runs an ascending bisection, -2 a descending one, -1 a last-to-first scan, and
    /// any other value a first-to-last scan.
    /// </summary>
    public int FindIndex(CalcValue value, bool byRow, int index, int matchMode, int searchMode)
    {
      if (searchMode == 2)
        return this.BinarySearchIndex(value, byRow, index, matchMode, true);
      if (searchMode == -2)
        return this.BinarySearchIndex(value, byRow, index, matchMode, false);
      if (searchMode == -1)
        return this.FindLookupIndex(value, byRow, index, matchMode, false);
      return this.FindLookupIndex(value, byRow, index, matchMode, true);
    }

    /// <summary>
    /// Bisection for an exact or approximate match. On equality it walks toward low when ascending
    /// (toward high when descending) over equal neighbours and returns the outermost one at once.
    /// Match mode 1 remembers the cell just larger, -1 the cell just smaller. For example,
    /// ascending [10, 20, 30], value 25 and mode 1: 20 moves low to 2, 30 is larger and becomes the
    /// nearest, and 2 is returned; with mode 0 the result is -1.
    /// </summary>
    public int BinarySearchIndex(CalcValue value, bool byRow, int index, int matchMode, bool ascending)
    {
      // An empty lookup value cannot be ordered against typed cells, so the search for empty cells
      // takes over.
      if (value.Type == ValueKind2.Empty)
        return this.LinearSearchIndex(byRow, index, matchMode, ascending);
      CalcValue found;
      int match = -1;
      int nearest = -1;
      int low = 0;
      int high;
      if (byRow)
        high = this.RowCount - 1;
      else
        high = this.ColumnCount - 1;
      CalcError calcError = CalcError.None;
      while (low <= high)
      {
        int middle = (low + high) / 2;
        int bound = ascending ? high : low;
        int position = this.Find(value.Type, byRow, index, middle, bound, out found);
        if (position >= 0)
        {
          int comparison = Compare(ref calcError, this.Context, value, found);
          if (comparison == 0)
          {
            match = position;
            int next = ascending ? position - 1 : position + 1;
            while (ascending ? next >= low : next <= high)
            {
              found = !byRow ? this.GetCell(index, next) : this.GetCell(next, index);
              if (!AreEqual(ref calcError, this.Context, value, found))
                break;
              match = next;
              if (ascending)
                --next;
              else
                ++next;
            }
            return match;
          }
          if (comparison < 0)
          {
            if (matchMode == 1)
              nearest = position;
            if (ascending)
              high = middle - 1;
            else
              low = middle + 1;
          }
          else
          {
            if (matchMode == -1)
              nearest = position;
            if (ascending)
              low = position + 1;
            else
              high = position - 1;
          }
        }
        else if (ascending)
          high = middle - 1;
        else
          low = middle + 1;
      }
      if (matchMode == 0 || match >= 0)
        return match;
      return nearest;
    }

    /// <summary>
    /// Bisects for the boundary of the empty cells, treating them as sorted after the non-empty
    /// ones in ascending order. Each empty midpoint is recorded as the match and the search moves
    /// toward the start; in descending order the directions swap. Error cells are treated like
    /// empties for direction but never match. Match mode -1 also records the last non-empty
    /// midpoint as the nearest.
    /// </summary>
    public int LinearSearchIndex(bool byRow, int index, int matchMode, bool ascending)
    {
      int nearest = -1;
      int match = -1;
      int low = 0;
      int high = !byRow ? this.ColumnCount - 1 : this.RowCount - 1;
      while (low <= high)
      {
        int middle = (low + high) / 2;
        CalcValue cell = !byRow ? this.GetCell(index, middle) : this.GetCell(middle, index);
        if (cell.Type != ValueKind2.Error)
        {
          if (cell.Type == ValueKind2.Empty)
          {
            match = middle;
            if (ascending)
              high = middle - 1;
            else
              low = middle + 1;
          }
          else
          {
            if (ascending)
              low = middle + 1;
            else
              high = middle - 1;
            if (matchMode == -1)
              nearest = middle;
          }
        }
        else if (ascending)
          high = middle - 1;
        else
          low = middle + 1;
      }
      if (matchMode == 0 || match >= 0)
        return match;
      return nearest;
    }

    /// <summary>
    /// Keeps the larger of value and current under the order numbers &lt; text &lt; logicals, with
    /// text compared without regard to case; replaced tells whether value won. For example, current
    /// 5.0 and value "a" give "a"; current "b" and value "A" keep "b"; any bool beats text, and
    /// true beats false.
    /// </summary>
    public object GetMinimum(CalcValue value, object current, out bool replaced)
    {
      if (value.Type == ValueKind2.Number)
      {
        if (current == null || current is double)
        {
          double number = value.NumberValue;
          if (current == null || (double) current < number)
          {
            replaced = true;
            return (object) number;
          }
        }
      }
      else if (value.Type == ValueKind2.Text)
      {
        if (current == null || current is double || current is string)
        {
          string text = value.TextValue;
          if (current == null || current is double || string.Compare(text, (string) current, StringComparison.OrdinalIgnoreCase) > 0)
          {
            replaced = true;
            return (object) text;
          }
        }
      }
      else if (value.Type == ValueKind2.Logical)
      {
        bool logical = value.LogicalValue;
        if (!(current is bool flag) || !flag & logical)
        {
          replaced = true;
          return (object) logical;
        }
      }
      replaced = false;
      return current;
    }

    /// <summary>
    /// Exact, case-sensitive text match on text cells only; forward scans from the first cell,
    /// otherwise from the last; -1 when absent.
    /// </summary>
    public int FindTextIndex(string text, bool byRow, int index, bool forward)
    {
      if (byRow)
      {
        for (int i = 0; i < this.RowCount; ++i)
        {
          int row = forward ? i : this.RowCount - 1 - i;
          CalcValue cell = this.GetCell(row, index);
          if (cell.Type == ValueKind2.Text)
          {
            string cellText = cell.GetText(this.Context);
            if (text.Equals(cellText))
              return row;
          }
        }
      }
      else
      {
        for (int i = 0; i < this.ColumnCount; ++i)
        {
          int column = forward ? i : this.ColumnCount - 1 - i;
          CalcValue cell = this.GetCell(index, column);
          if (cell.Type == ValueKind2.Text)
          {
            string cellText = cell.GetText(this.Context);
            if (text.Equals(cellText))
              return column;
          }
        }
      }
      return -1;
    }

    /// <summary>
    /// Scan used when the lookup value is empty: the first empty cell in scan order is returned at
    /// once, and error cells are skipped. With match mode -1 it otherwise returns the position of
    /// the largest value under the same order as GetMinimum; for other modes the result stays -1
    /// unless an empty cell is found.
    /// </summary>
    public virtual int FindMinIndex(bool byRow, int index, int matchMode, bool forward)
    {
      int result = -1;
      object best = (object) null;
      int count = byRow ? this.RowCount : this.ColumnCount;
      for (int i = 0; i < count; ++i)
      {
        int position = forward ? i : count - 1 - i;
        CalcValue cell = !byRow ? this.GetCell(index, position) : this.GetCell(position, index);
        if (cell.Type != ValueKind2.Error)
        {
          if (cell.Type == ValueKind2.Empty)
            return position;
          if (matchMode == -1)
          {
            if (cell.Type == ValueKind2.Number)
            {
              if (best == null || best is double)
              {
                double number = cell.NumberValue;
                if (best == null || (double) best < number)
                {
                  best = (object) number;
                  result = position;
                }
              }
            }
            else if (cell.Type == ValueKind2.Text)
            {
              if (best == null || best is double || best is string)
              {
                string text = cell.GetText(this.Context);
                if (best == null || best is double || string.Compare(text, (string) best, StringComparison.OrdinalIgnoreCase) > 0)
                {
                  best = (object) text;
                  result = position;
                }
              }
            }
            else if (cell.Type == ValueKind2.Logical)
            {
              bool logical = cell.LogicalValue;
              if (!(best is bool flag) || !flag & logical)
              {
                best = (object) logical;
                result = position;
              }
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Linear lookup that honours wildcards (mode 2), exact text (mode 0) and next-larger (1) or
    /// next-smaller (-1) matches, scanning first-to-last or last-to-first.
    /// </summary>
    public virtual int FindLookupIndex(CalcValue value, bool byRow, int index, int matchMode, bool forward)
    {
      if (value.Type == ValueKind2.Empty)
        return this.FindMinIndex(byRow, index, matchMode, forward);
      if (value.Type == ValueKind2.Text)
      {
        string text = value.GetText(this.Context);
        if (matchMode == 2)
        {
          // Regex matching runs only when the converted pattern differs from the text; otherwise
          // the text is looked up through the general comparison below.
          string pattern = ValueConversion.WildcardToRegex(text);
          if (pattern != text)
          {
            Regex regex = new Regex(pattern, RegexOptions.CultureInvariant);
            if (byRow)
            {
              for (int i = 0; i < this.RowCount; ++i)
              {
                int row = forward ? i : this.RowCount - 1 - i;
                CalcValue cell = this.GetCell(row, index);
                if (cell.Type == ValueKind2.Text && regex.IsMatch(cell.GetText(this.Context)))
                  return row;
              }
            }
            else
            {
              for (int i = 0; i < this.ColumnCount; ++i)
              {
                int column = forward ? i : this.ColumnCount - 1 - i;
                CalcValue cell = this.GetCell(index, column);
                if (cell.Type == ValueKind2.Text && regex.IsMatch(cell.GetText(this.Context)))
                  return column;
              }
            }
            return -1;
          }
        }
        else if (matchMode == 0)
        {
          // Exact text without any upper, lower or title case letter goes to the case-sensitive
          // FindTextIndex, since case cannot matter for it; surrogate pairs are stepped over as
          // one code point so GetUnicodeCategory sees the whole character.
          bool hasLetter = false;
          int position = 0;
          while (position < text.Length)
          {
            UnicodeCategory category = CharUnicodeInfo.GetUnicodeCategory(text, position);
            if (category == UnicodeCategory.UppercaseLetter || category == UnicodeCategory.LowercaseLetter || category == UnicodeCategory.TitlecaseLetter)
            {
              hasLetter = true;
              break;
            }
            position += char.IsSurrogatePair(text, position) ? 2 : 1;
          }
          if (!hasLetter)
            return this.FindTextIndex(text, byRow, index, forward);
        }
      }
      // General scan: error cells are skipped and the first cell comparing equal is returned. Mode
      // 1 keeps the smallest cell above the value and mode -1 the largest below, both only among
      // cells of the value's own number or text type. For example, [5, 9, 7] with 6 in mode 1
      // picks 9 and then 7, returning 2.
      CalcError calcError = CalcError.None;
      int result = -1;
      object best = (object) null;
      if (byRow)
      {
        for (int i = 0; i < this.RowCount; ++i)
        {
          int row = forward ? i : this.RowCount - 1 - i;
          CalcValue cell = this.GetCell(row, index);
          if (cell.Type != ValueKind2.Error)
          {
            int comparison = Compare(ref calcError, this.Context, cell, value);
            if (comparison == 0)
              return row;
            if (comparison > 0 && matchMode == 1)
            {
              if (cell.Type == ValueKind2.Number && value.Type == ValueKind2.Number)
              {
                if (best == null || cell.NumberValue < (double) best)
                {
                  best = (object) cell.NumberValue;
                  result = row;
                }
              }
              else if (cell.Type == ValueKind2.Text && value.Type == ValueKind2.Text)
              {
                string str = cell.GetText(this.Context);
                if (best == null || string.Compare(str, (string) best, StringComparison.OrdinalIgnoreCase) < 0)
                {
                  best = (object) str;
                  result = row;
                }
              }
              else if (cell.Type == ValueKind2.Logical && value.Type == ValueKind2.Logical)
                return result;
            }
            else if (comparison < 0 && matchMode == -1)
            {
              if (cell.Type == ValueKind2.Number && value.Type == ValueKind2.Number)
              {
                if (best == null || cell.NumberValue > (double) best)
                {
                  best = (object) cell.NumberValue;
                  result = row;
                }
              }
              else if (cell.Type == ValueKind2.Text && value.Type == ValueKind2.Text)
              {
                string str = cell.GetText(this.Context);
                if (best == null || string.Compare(str, (string) best, StringComparison.OrdinalIgnoreCase) > 0)
                {
                  best = (object) str;
                  result = row;
                }
              }
              else if (cell.Type == ValueKind2.Logical && value.Type == ValueKind2.Logical)
                return result;
            }
          }
        }
      }
      else
      {
        for (int i = 0; i < this.ColumnCount; ++i)
        {
          int column = forward ? i : this.ColumnCount - 1 - i;
          CalcValue cell = this.GetCell(index, column);
          if (cell.Type != ValueKind2.Error)
          {
            int comparison = Compare(ref calcError, this.Context, cell, value);
            if (comparison == 0)
              return column;
            if (comparison > 0 && matchMode == 1)
            {
              if (cell.Type == ValueKind2.Number && value.Type == ValueKind2.Number)
              {
                if (best == null || cell.NumberValue < (double) best)
                {
                  best = (object) cell.NumberValue;
                  result = column;
                }
              }
              else if (cell.Type == ValueKind2.Text && value.Type == ValueKind2.Text)
              {
                string str = cell.GetText(this.Context);
                if (best == null || string.Compare(str, (string) best, StringComparison.OrdinalIgnoreCase) < 0)
                {
                  best = (object) str;
                  result = column;
                }
              }
              else if (cell.Type == ValueKind2.Logical && value.Type == ValueKind2.Logical)
                return result;
            }
            else if (comparison < 0 && matchMode == -1)
            {
              if (cell.Type == ValueKind2.Number && value.Type == ValueKind2.Number)
              {
                if (best == null || cell.NumberValue > (double) best)
                {
                  best = (object) cell.NumberValue;
                  result = column;
                }
              }
              else if (cell.Type == ValueKind2.Text && value.Type == ValueKind2.Text)
              {
                string str = cell.GetText(this.Context);
                if (best == null || string.Compare(str, (string) best, StringComparison.OrdinalIgnoreCase) > 0)
                {
                  best = (object) str;
                  result = column;
                }
              }
              else if (cell.Type == ValueKind2.Logical && value.Type == ValueKind2.Logical)
                return result;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Two user-defined values use the comparer's own equality test; every other pair counts as
    /// equal only when Compare returns zero.
    /// </summary>
    protected static bool AreEqual(ref CalcError error, CalcSettings settings, CalcValue left, CalcValue right)
    {
      if (left.RawType == ValueKind2.UserDefined && right.RawType == ValueKind2.UserDefined)
        return ValueComparer.AreEqual(ref error, settings, left, right);
      return Compare(ref error, settings, left, right) == 0;
    }

    /// <summary>
    /// Empty sorts before everything: an empty left gives -1 even when the right is also empty, so
    /// two empty values never compare equal; only non-empty pairs reach the shared value comparer.
    /// </summary>
    protected static int Compare(ref CalcError error, CalcSettings settings, CalcValue left, CalcValue right)
    {
      if (left.RawType == ValueKind2.Empty)
        return -1;
      if (right.RawType == ValueKind2.Empty)
        return 1;
      return ValueComparer.CompareValues(ref error, settings, left, right);
    }

    /// <summary>
    /// Default no-op hooks for subclasses that take part in callbacks over values, areas and child
    /// operands.
    /// </summary>
    public virtual void OnReset()
    {
    }

    public virtual void OnNumber(double value)
    {
    }

    public virtual void OnText(string value)
    {
    }

    public virtual void OnLogical(bool value)
    {
    }

    public virtual void OnError(CalcError value)
    {
    }

    public virtual void OnValue(CalcValue value)
    {
    }

    public virtual void OnArea(CellMatrix value)
    {
    }

    public virtual void OnChild(EvalContext context, CalcReferenceBase child)
    {
    }

    public virtual void OnClear()
    {
    }

    public virtual Argument EntryTable
    {
      get => this.entryTable;
      set => this.entryTable = value;
    }

    /// <summary>
    /// Operands without child operands return null by default.
    /// </summary>
    public virtual CalcReferenceBase[] GetChildren(Orientation3 orientation, EvalContext context) => (CalcReferenceBase[]) null;
  }
}
