/*
 * Stores one sheet area's cells as columns of run stores. Each run maps rows OldStart..OldEnd to
 * slots from NewStart in one typed array: numbers, string ids, logicals, errors, object ids or
 * formula records. Reads, writes, moves and copies all work over these runs. Writes go through
 * EnsureWritable, then the column fills, then CommitRange, which drops touched array-formula
 * records, grows RowCount and notifies the calculator. SetValue instead buffers cells in
 * pendingCells until CommitPending moves them into the columns. Structural edits move blocks
 * through CopyCellBlock, let the calculator and range manager adjust, then reset spill state.
 */
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Three stores sit beside the column stores: arrayFormulas maps a formula id to its ranges,
  /// RangeManager keeps tracked ranges, and SpillManager keeps dynamic-array spill output. Most
  /// mutators below keep these consistent with the columns by calling CheckArrayFormulas before a
  /// change and CommitRange or ResetSpills after it.
  /// </summary>
  internal class Worksheet5 : IWorksheet3, IAutoFilterHost
  {
    #region public/internal members

    /// <summary>
    /// One millisecond expressed in days, 1 / 86,400,000 or about 1.157e-8. Dates and times are
    /// stored as day counts, and TimeSpans as TotalDays. HalfMillisecond, about 5.79e-9, is the
    /// tolerance IsWholeDay uses to decide that a serial has no time part.
    /// </summary>
    private static readonly double OneMillisecond = TimeSpan.FromMilliseconds(1d).TotalDays;
    private static readonly double HalfMillisecond = OneMillisecond / 2d;

    /// <summary>
    /// Column stores indexed by column; ColumnCount reads and writes this collection's Count. Spill
    /// columns produced by dynamic arrays live in SpillManager instead. They are reachable only
    /// through GetColumn and GetColumnCount with includeSpills set.
    /// </summary>
    protected ChildCollection2 columns;
    protected ICalcEngine calculator;
    protected WorkbookContext4 book;
    /// <summary>
    /// Per-column buffers filled by SetValue; pendingCount is one past the highest column buffered
    /// so far. CommitPending copies them into the columns and resets both fields to null and 0.
    /// CopyToWorkbook clones them.
    /// </summary>
    protected RunStore[] pendingCells;
    private int pendingCount;
    /// <summary>
    /// Set while CommitPending runs, so a nested CommitPending call returns at once instead of
    /// flushing the same buffers a second time.
    /// </summary>
    private bool committing;
    private int rowCount;
    /// <summary>
    /// Lazy cache for IWorksheet3.GetArea(row, column): the flattened arrayFormulas ranges, plus a
    /// grid index from each cell to its position in that list. It is built on the first lookup and
    /// discarded only by IWorksheet3.Refresh, so it does not follow later arrayFormulas changes
    /// until Refresh is called.
    /// </summary>
    private List<CellRange4> arrayRangeList;
    private RunList<int> arrayRangeIndex;
    /// <summary>
    /// Parsers used by TryParseNumber when the book culture is invariant, en-US or es-ES.
    /// MemberwiseClone in CopyToWorkbook leaves the copy holding these same instances.
    /// </summary>
    private readonly DateTimeParser dateParser = new DateTimeParser();
    private readonly NumberParser numberParser = new NumberParser();

    private CellKind kind;
    /// <summary>
    /// Provides the content type of excel sheet.
    /// </summary>
    public CellKind Area { get { return this.kind; } }

    /// <summary>
    /// The four area properties fetch sibling models from FormulaContext. With FormulaContext unset
    /// they throw NullReferenceException, unlike ActiveCell, which checks for null.
    /// </summary>
    public Worksheet5 Cells
    {
      get
      {
        return FormulaContext.GetCell(CellKind.Cell);
      }
    }

    public Worksheet5 RowHeaders
    {
      get
      {
        return FormulaContext.GetCell(CellKind.RowHeader);
      }
    }

    public Worksheet5 ColumnHeaders
    {
      get
      {
        return FormulaContext.GetCell(CellKind.ColumnHeader);
      }
    }

    public Worksheet5 Corner
    {
      get
      {
        return FormulaContext.GetCell(CellKind.Corner);
      }
    }

    /// <summary>
    /// Reading either of these two properties creates RangeManager on first use.
    /// </summary>
    public IList<CellRange4> ArrayRanges { get { return RangeManager.Ranges; } }

    public RunList<int> ArrayRangeIndex { get { return RangeManager.Index; } }

    private RangeSet2 rangeManager;
    /// <summary>
    /// Created on first access. CopyToWorkbook reads the rangeManager field directly, so copying a
    /// sheet that has none does not create one.
    /// </summary>
    internal IRangeEditor RangeManager
    {
      get
      {
        if (rangeManager == null)
        {
          rangeManager = new RangeSet2(this);
        }
        return rangeManager;
      }
    }

    private SpillTracker spillManager;
    /// <summary>
    /// Created on first access. CopyToWorkbook gives the copy a fresh tracker rather than copying
    /// the spill results held here.
    /// </summary>
    internal SpillTracker SpillManager
    {
      get
      {
        if (spillManager == null)
          spillManager = new SpillTracker(this);
        return spillManager;
      }
    }

    public CellRange4 TrackedUsedRange
    {
      get
      {
        return RangeManager.UsedRange;
      }
    }

    private string name;
    public string Name
    {
      get
      {
        return name;
      }
      set
      {
        name = value;
      }
    }

    /// <summary>
    /// Maps a formula id to the cell ranges holding that array formula. SetArrayFormulaRange and
    /// SetArrayCell fill it; CheckArrayFormulas and the Can* methods read it. RemoveArrayRanges
    /// prunes it, emptying lists but leaving their keys in place.
    /// </summary>
    private Dictionary<int, List<CellRange4>> arrayFormulas = new Dictionary<int, List<CellRange4>>();
    public IDictionary<int, List<CellRange4>> ArrayFormulaMap { get { return arrayFormulas; } }

    private IntervalList changeSet;
    public IntervalList ChangeSet
    {
      get
      {
        if (changeSet == null)
          changeSet = new IntervalList();
        return changeSet;
      }
      set
      {
        changeSet = value;
      }
    }

    private IFormulaContext formulaContext;
    public IFormulaContext FormulaContext
    {
      get
      {
        return formulaContext;
      }
      set
      {
        formulaContext = value;
      }
    }
    public WorkbookContext4 Book { get { return book; } }

    /// <summary>
    /// The sheet whose cells this model holds (set by the sheet that creates or copies it): the
    /// FormulaContext.
    /// </summary>
    public object Owner { get => formulaContext; set => formulaContext = (IFormulaContext)value; }
    public SharedStringSink SharedStrings { get { return book.StringTable; } }
    public UserTable UserObjects { get { return book.ObjectTable; } }
    public ISheetViewState FormulaStore { get { return book.CalcEngine; } }
    /// <summary>
    /// Per-sheet engine obtained lazily from the workbook engine. ClearRange and CopyToWorkbook
    /// read the calculator field instead, so neither creates one as a side effect.
    /// </summary>
    public ICalcEngine Calculator
    {
      get
      {
        if (calculator == null)
          calculator = FormulaStore.GetSheetEngine(this);
        return calculator;
      }
    }
    public ChildCollection2 Columns { get { return columns; } }
    public int ColumnCount
    {
      get
      {
        return columns.Count;
      }
      set
      {
        columns.Count = value;
      }
    }
    public int RowCount
    {
      get
      {
        return rowCount;
      }
      set
      {
        rowCount = value;
      }
    }

    /// <summary>
    /// Recomputed on every read; ComputeUsedRange scans every column when there are no dynamic
    /// references.
    /// </summary>
    public CellRange4 UsedRange => ComputeUsedRange();

    public int Index => FormulaContext.Index;

    public IntPair ActiveCell
    {
      get
      {
        return FormulaContext == null ? default(IntPair) : FormulaContext.ActiveCell;
      }
    }

    /// <summary>
    /// Starts with an empty column collection owned by this sheet; the name, row count and
    /// FormulaContext are not set here.
    /// </summary>
    public Worksheet5(WorkbookContext4 workbook, CellKind cellKind)
    {
      book = workbook;
      kind = cellKind;
      columns = new ChildCollection2(this);
    }

    public IWorksheet3 GetCell(CellKind cellKind)
    {
      return FormulaContext.GetCell(cellKind);
    }

    /// <summary>
    /// Spill columns are numbered after the real ones. Example: 5 real columns and 3 spill columns
    /// give 8 with includeSpills, and GetColumn(6, true) returns SpillManager.Columns[1].
    /// </summary>
    public int GetColumnCount(bool includeSpills = false)
    {
      if (includeSpills && Calculator.HasDynamicReferences)
        return columns.Count + SpillManager.Columns.Count;
      return columns.Count;
    }

    /// <summary>
    /// Returns null for a column past both lists, or past the real list when includeSpills is off
    /// or the calculator has no dynamic references.
    /// </summary>
    public CellRunStore GetColumn(int column, bool includeSpills = false)
    {
      if (column < Columns.Count)
        return Columns[column];
      if (includeSpills && Calculator.HasDynamicReferences)
      {
        column -= Columns.Count;
        if (column < SpillManager.Columns.Count)
          return SpillManager.Columns[column];
      }
      return null;
    }

    /// <summary>
    /// Drops the spill tracker's state so it is rebuilt from current cell positions. Structural
    /// edits, copies and value writes call this after changing cells.
    /// </summary>
    public void ResetSpills()
    {
      SpillManager.Reset();
    }

    public void ResetSpillCache()
    {
      SpillManager.Reset();
    }
    #endregion

    #region internal implementation

    /// <summary>
    /// Strips spill runs from every existing column; ApplyStyleRuns calls it before re-marking the
    /// requested regions.
    /// </summary>
    private void RemoveSpillRuns()
    {
      for (int i = 0; i < ColumnCount; i++)
        Columns[i].RemoveSpillRuns();
    }

    public ItemSet GetSpillInfo()
    {
      return SpillManager.GetSpillResult();
    }

    /// <summary>
    /// Lists dynamic-array formulas without marked nodes as (formula id, row, column), found by
    /// walking the formula runs of every column that has formulas.
    /// </summary>
    public IList<CellEntry> GetFormulaLocations()
    {
      List<CellEntry> rs = new List<CellEntry>();
      for (int i = 0; i < ColumnCount; ++i)
      {
        CellRunStore cr = Columns[i];
        if (cr != null && cr.FormulaCount != 0)
        {
          for (int j = 0; j < cr.RunCount; ++j)
          {
            RangeShift cs = cr.Runs[j];
            if (cs.Target == ValueTypeFlags.Formula)
            {
              for (int k = cs.OldStart; k < cs.OldEnd; k++)
              {
                // Slot for row k inside the run. Example: OldStart 10, OldEnd 13 and NewStart 4
                // map rows 10..12 to Formulas[4..6], so row 11 reads slot 4 + 11 - 10 = 5.
                int l = (cs.NewStart + k - cs.OldStart);
                int ia = cr.Formulas[l].Index;
                ITableSpec spec = FormulaStore.GetCellRecord(ia);
                if (spec.IsDynamicArray && !spec.HasMarkedNodes)
                {
                  rs.Add(new CellEntry(ia, k, i));
                }
              }
            }
          }
        }
      }
      return rs;
    }

    /// <summary>
    /// Clears all spill runs, then marks each region's row segments as spill in its columns;
    /// regions are column spans whose Formats hold row segments. Reaching a column at or beyond
    /// ColumnCount returns from the whole method, so later spans are not processed. Null columns
    /// are skipped.
    /// </summary>
    public void ApplyStyleRuns(IntervalList regions)
    {
      RemoveSpillRuns();
      foreach (var span in regions)
      {
        for (int i = span.Start; i < span.End; i++)
        {
          if (i >= ColumnCount)
            return;
          CellRunStore column = Columns[i];
          if (column == null)
            continue;
          foreach (var segment in span.Formats)
          {
            column.MarkSpill(segment.Start, segment.Length);
          }
        }
      }
    }

    /// <summary>
    /// Returns null without any lookup when Calculator.ContainsHyperlinks is false, when the column
    /// is beyond ColumnCount or when its store is null. Otherwise it returns the store's
    /// GetFormulaText for the row.
    /// </summary>
    public string GetTextValue(int row, int column)
    {
      if (!Calculator.ContainsHyperlinks)
        return null;
      if (column >= ColumnCount)
        return null;
      CellRunStore store = Columns[column];
      if (store == null)
        return null;
      return store.GetFormulaText(row);
    }

    public bool CanInsertRanges(IEnumerable<CellRange4> ranges)
    {
      return RangeManager.IsValidRangeSet(ranges);
    }

    public void TrackRange(CellRange4 range)
    {
      RangeManager.AppendRange(range);
    }

    public IEnumerable<CellRange4> GetRangesIntersecting(CellRange4 range)
    {
      return RangeManager.EnumerateOverlapping(range);
    }

    public bool TryRemoveRanges(IEnumerable<CellRange4> ranges)
    {
      return RangeManager.IntersectsAny(ranges);
    }

    public CellRange4 GetRangeAt(int row, int column)
    {
      return RangeManager.GetRangeAt(row, column);
    }

    /// <summary>
    /// Each range with content keeps a single value. The first used row is scanned left to right,
    /// the whole range is cleared, and the first non-empty cell found goes into the range's
    /// top-left cell. Example: used part starting at row 4, column 2 empty, column 3 holding 7:
    /// only 7 remains, at the top-left. All ranges are then registered with RangeManager, whether
    /// or not they had content.
    /// </summary>
    public void MoveRanges(IEnumerable<CellRange4> ranges)
    {
      foreach (CellRange4 tf in ranges)
      {
        CellRange4 rg = ComputeUsedRangeIn(tf, false);
        if (!rg.IsEmpty)
        {
          // Throws InvalidOperationException before anything is cleared when the used part cuts
          // through an array formula. It also grows the column list to cover that part, so
          // Columns[tf.Column] below exists.
          EnsureWritable(rg.Row, rg.Column, rg.RowCount, rg.ColumnCount, true);
          int k = rg.FirstRow;
          for (int i = rg.FirstColumn; i < rg.EndColumn; i++)
          {
            int m;
            var cs = Columns[i].GetCellValue(k, out m, false);
            if (cs.Type != ValueTypeFlags.None)
            {
              ClearRange(tf.Row, tf.Column, tf.RowCount, tf.ColumnCount, false);
              Columns[tf.Column].SetCellValue(cs, tf.Row, 1);
              break;
            }
          }
          // The calculator is invalidated before CommitRange reports the used rectangle.
          // CommitRange also forgets any array-formula record intersecting that rectangle.
          Calculator.Invalidate();
          CommitRange(rg.Row, rg.Column, rg.RowCount, rg.ColumnCount, false);
        }
      }

      RangeManager.AddRanges(ranges);
      ResetSpills();
    }

    internal CellRange4 GetUsedRangeIn(CellRange4 range)
    {
      return RangeManager.GetUsedRange(range);
    }

    /// <summary>
    /// Records, per column, each non-spill run's ValueTypeFlags cast to int over the run's rows.
    /// Cells in the spill tracker's area are then set to 128 over those results.
    /// </summary>
    public RunList<int> GetFormulaIds()
    {
      IntervalList nw = SpillManager.GetSpillArea();
      RunList<int> result = new RunList<int>(0, true);
      for (int i = 0; i < columns.Count; i++)
      {
        CellRunStore cr = columns[i];
        if (cr.RunCount > 0)
        {
          RangeMap<int> uq = new RangeMap<int>();
          for (int j = 0; j < cr.RunCount; ++j)
          {
            RangeShift cs = cr.Runs[j];
            if (cs.Target != ValueTypeFlags.SpillValue)
              uq.AddRange(cs.OldStart, cs.Length, (int)cs.Target, true);
          }
          result.Add(i, 1, uq, true);
        }
      }
      if (nw != null && !nw.IsEmpty)
        result.SetFromRanges(nw, 128);
      return result;
    }

    /// <summary>
    /// Builds an IntervalList in the convention used throughout this file: each TextSpan is a
    /// column range (Start, Length) and its Formats hold row segments. Here every column gets a
    /// one-column span listing the rows of its non-spill runs; columns with none are left out.
    /// </summary>
    public IntervalList GetNonSpillCells()
    {
      IntervalList nw = new IntervalList();
      for (int i = 0; i < Columns.Count; i++)
      {
        TextSpan am = new TextSpan();
        am.Start = i;
        am.Length = 1;
        if (Columns[i].RunCount > 0)
        {
          am.Formats = new RangeSet();
          for (int j = 0; j < Columns[i].RunCount; j++)
          {
            RangeShift cs = Columns[i].Runs[j];
            if (cs.Target != ValueTypeFlags.SpillValue)
            {
              IndexSpan aks;
              aks = default(IndexSpan);
              aks.Start = cs.OldStart;
              aks.Length = cs.Length;
              am.Formats.AddSegment(aks, true);
            }
          }
        }
        if (am.Formats != null && am.Formats.Count > 0)
          nw.Add(am, true);
      }
      return nw;
    }

    /// <summary>
    /// Does nothing when the name is unchanged. The new name is stored before
    /// FormulaStore.RenameReferences runs, and both happen inside one calc scope.
    /// </summary>
    public void SetName(string newName)
    {
      if (Name != newName)
      {
        using (Book.CalcEngine.CreateCalcScope(true, true))
        {
          var oldName = Name;
          Name = newName;
          FormulaStore.RenameReferences(oldName, newName);
        }
      }
    }

    public void RenameReferences(string oldName, string newName)
    {
      using (Book.CalcEngine.CreateCalcScope(true, true))
      {
        FormulaStore.RenameReferences(oldName, newName);
      }
    }

    /// <summary>
    /// Returns a clone of this object.<br />
    /// This method is not a deep copy, and both the clone and the object have the same <see cref="SharedStringSink"/> object.<br />
    /// </summary>
    /// <returns>Returns a clone of this object as the <see cref="Worksheet5"/> type.</returns>
    public Worksheet5 CloneSheet()
    {
      // Copies only the name and clones of the column stores into a fresh sheet from the same
      // book. Array-formula records, tracked ranges, pending cells and calculator state are not
      // carried over, unlike CopyToWorkbook.
      Worksheet5 wa = book.CreateWorksheet(Area);
      wa.Name = Name;
      foreach (CellRunStore cr in Columns)
      {
        wa.Columns.Add(cr.Clone());
      }
      return wa;
    }
    /// <summary>
    /// Copies this sheet into workbook under a unique name. After a shallow clone, the column
    /// stores, calculator, tracked ranges, array records, pending buffers and change set get their
    /// own copies, and the spill tracker starts empty. Copying to another workbook then rewrites
    /// the ids the cells hold into the target's tables, memoizing each translation. Those ids cover
    /// shared strings, user objects, cached formula strings and objects, and formula records.
    /// Within the same workbook only formulas naming this sheet are re-created so they name the
    /// copy.
    /// </summary>
    public Worksheet5 CopyToWorkbook(Workbook2 workbook)
    {
      // MemberwiseClone makes the copy share every reference field with this sheet. The lines
      // below replace the ones that must be independent; formulaContext and the array-range cache
      // are left shared as cloned.
      Worksheet5 wa = (Worksheet5)this.MemberwiseClone();
      wa.book = (WorkbookContext4)workbook.Model;
      wa.Name = GetUniqueName(Name, workbook);
      wa.columns = new ChildCollection2(wa);
      foreach (CellRunStore cr in columns)
      {
        wa.columns.Add(cr.Clone());
      }
      // The calculator is cloned only when this sheet had created one. Otherwise the copy's null
      // field makes its Calculator property ask the target book's FormulaStore on first use.
      if (calculator != null)
      {
        wa.calculator = calculator.CloneFor(wa);
      }
      if (rangeManager != null)
      {
        wa.rangeManager = new RangeSet2(wa);
        wa.rangeManager.Ranges.AddRange(ArrayRanges);
      }
      if (spillManager != null)
      {
        wa.spillManager = new SpillTracker(wa);
      }
      wa.arrayFormulas = new Dictionary<int, List<CellRange4>>();
      foreach (var pair in arrayFormulas)
      {
        wa.arrayFormulas.Add(pair.Key, new List<CellRange4>(pair.Value));
      }
      // Pending buffers are cloned slot by slot. The copy is registered with the target book only
      // when at least one buffer is non-null, since otherwise it has nothing pending.
      if (pendingCells != null)
      {
        bool hasPending = false;
        int count = pendingCells.Length;
        wa.pendingCells = new RunStore[count];
        for (int d = 0; d < count; d++)
        {
          var pending = pendingCells[d];
          if (pending != null)
          {
            wa.pendingCells[d] = pending.Clone();
            hasPending = true;
          }
        }
        if (hasPending)
          wa.Book.RegisterSheet(wa);
      }
      if (changeSet != null)
      {
        wa.changeSet = changeSet.Clone();
      }
      // A different target workbook means the string, object and formula ids held in the cloned
      // columns still index this book's tables and must be translated.
      if (Book.Book != workbook)
      {
        FormulaStore.CalculateDirty(true);

        Dictionary<int, int> textMap = new Dictionary<int, int>();
        Dictionary<int, int> objectMap = new Dictionary<int, int>();
        Dictionary<int, int> valueMap = new Dictionary<int, int>();
        Dictionary<int, int> cachedObjectMap = new Dictionary<int, int>();
        Dictionary<int, int> formulaMap = new Dictionary<int, int>();
        // Formula-record indices referenced by formulas are translated through this map. When the
        // book has an IndexRemap, that same dictionary object is used, so entries added below also
        // land in Book.IndexRemap.
        Dictionary<int, int> indexMap = Book.IndexRemap ?? new Dictionary<int, int>();
        foreach (CellRunStore column in wa.columns)
        {
          // Shared-string ids: rich text is re-added with both flags true and its runs are copied
          // to the target id; plain text is re-added with both flags false. An id whose text is
          // not found keeps its old value and is not memoized, so each occurrence is looked up
          // again.
          if (column.TextIds != null)
          {
            for (int m = 0; m < column.TextIds.Length; m++)
            {
              int oldId = column.TextIds[m];
              int newId;
              if (textMap.TryGetValue(oldId, out newId))
              {
                column.TextIds[m] = newId;
              }
              else
              {
                List<RichTextRun> runs = Book.SharedFormulas.GetRuns(oldId);
                if (runs != null)
                {
                  string text = JoinRichText(runs);
                  newId = wa.SharedStrings.Add(text, true, true);
                  wa.Book.SharedFormulas.SetRuns(newId, runs);
                  column.TextIds[m] = newId;
                  textMap.Add(oldId, newId);
                }
                else
                {
                  string plainText = SharedStrings.GetString(oldId);
                  if (plainText != null)
                  {
                    newId = wa.SharedStrings.Add(plainText, false, false);
                    column.TextIds[m] = newId;
                    textMap.Add(oldId, newId);
                  }
                }
              }
            }
          }
          // Each distinct source object id is added to the target table once, with a count of 1;
          // the memo maps repeats of that id to the same target id.
          if (column.UserDefinedIds != null)
          {
            for (int index = 0; index < column.UserDefinedIds.Length; index++)
            {
              int hash = column.UserDefinedIds[index];
              int hash2;
              if (objectMap.TryGetValue(hash, out hash2))
              {
                column.UserDefinedIds[index] = hash2;
              }
              else
              {
                var o = UserObjects.GetObject(hash);
                if (o != null)
                {
                  hash2 = wa.UserObjects.Add(o, 1);
                  column.UserDefinedIds[index] = hash2;
                  objectMap.Add(hash, hash2);
                }
              }
            }
          }

          // Formula slots carry a cached result. For Text and UserDefined results NumberValue
          // holds an id into the formula store's string or object cache, and that id is translated
          // like the cell ids above.
          if (column.Formulas != null)
          {
            for (int index = 0; index < column.Formulas.Length; index++)
            {
              var fx = column.Formulas[index];
              int rw;
              if (fx.Kind == ValueKind2.Text)
              {
                var hash = (int)fx.NumberValue;
                int hash2;
                if (valueMap.TryGetValue(hash, out hash2))
                {
                  fx.NumberValue = hash2;
                }
                else
                {
                  string text = FormulaStore.GetStringById(hash);
                  if (text != null)
                  {
                    hash2 = wa.FormulaStore.GetStringId(text);
                    fx.NumberValue = hash2;
                    valueMap.Add(hash, hash2);
                  }
                }
              }
              if (fx.Kind == ValueKind2.UserDefined)
              {
                var hash = (int)fx.NumberValue;
                int hash2;
                if (cachedObjectMap.TryGetValue(hash, out hash2))
                {
                  fx.NumberValue = hash2;
                }
                else
                {
                  var o = FormulaStore.GetCachedValue(hash);
                  if (o != null)
                  {
                    hash2 = wa.FormulaStore.GetObjectId(o);
                    fx.NumberValue = hash2;
                    cachedObjectMap.Add(hash, hash2);
                  }
                }
              }
              // Each distinct formula record is translated once. A record that names this sheet,
              // or references any external ids, is copied for the new sheet, and its referenced
              // ids are remapped through MapExternalId. Its text and kind are then interned in the
              // target store to get the new id.
              if (!formulaMap.TryGetValue(fx.Index, out rw))
              {
                ITableSpec spec = FormulaStore.GetCellRecord(fx.Index);
                bool referencesSheet = false;
                foreach (var node in spec.RefNodes)
                {
                  if (Name.Equals(node.SheetName) || Name.Equals(node.EndSheetName))
                  {
                    referencesSheet = true;
                    break;
                  }
                }

                if (!referencesSheet && spec.ReferencedIds.Count() > 0)
                  referencesSheet = true;

                if (referencesSheet)
                {
                  spec = spec.CopyFor(this, wa);
                  foreach (int i2 in spec.ReferencedIds)
                  {
                    if (!indexMap.TryGetValue(i2, out int i3))
                    {
                      i3 = Book.Book.MapExternalId(i2, workbook);
                      indexMap.Add(i2, i3);
                    }
                  }
                  spec.RemapIndices(indexMap);
                }
                rw = wa.FormulaStore.GetNameId(spec.FormulaTextValue, spec.Kind);
                formulaMap.Add(fx.Index, rw);
              }
              fx.Index = rw;
              // CellValue4 is a struct (SetArrayCell assigns fields of default(CellValue4)), so fx
              // is a copy. It must be stored back for the new index and cached id to take effect.
              column.Formulas[index] = fx;
            }
            // Invalidated once per column that has formulas, after that column's slots are
            // rewritten.
            wa.Calculator.Invalidate();
          }
        }

        // Array-formula keys are formula ids, so they are rekeyed to the target ids. A key with no
        // formulaMap entry, because no cell used that formula, keeps its old id.
        if (wa.arrayFormulas != null && wa.arrayFormulas.Count > 0)
        {
          Dictionary<int, List<CellRange4>> remapped = new Dictionary<int, List<CellRange4>>();
          foreach (var pair in wa.arrayFormulas)
          {
            int key = pair.Key;
            if (formulaMap.ContainsKey(key))
              key = formulaMap[key];
            remapped.Add(key, pair.Value);
          }
          wa.arrayFormulas = remapped;
        }
      }
      else
      {
        // Same workbook: string and object ids stay valid, so only formulas that reference this
        // sheet by name are copied and re-interned with the copy's name. Other formula ids stay
        // shared between the two sheets.
        foreach (CellRunStore cr in wa.columns)
        {
          if (cr.Formulas != null)
          {
            for (int i4 = 0; i4 < cr.Formulas.Length; i4++)
            {
              var fx = cr.Formulas[i4];
              var spec = FormulaStore.GetCellRecord(fx.Index);
              if (spec.ReferencesSheet(Name))
              {
                spec = spec.CopyFor(this, wa);
                spec.ReplaceSheetName(Name, wa.Name);
                fx.Index = wa.FormulaStore.GetNameId(spec.FormulaTextValue, spec.Kind);
                cr.Formulas[i4] = fx;
              }
            }
          }
        }
      }

      return wa;
    }

    /// <summary>
    /// In the same workbook the source name always exists, because this sheet has it, so a suffix
    /// is always added. For another workbook the name is kept when no sheet there uses it.
    /// </summary>
    public string GetUniqueName(string sheetName, Workbook2 workbook)
    {
      bool exists = false;
      if (Book.Book == workbook)
      {
        exists = true;
      }
      else
      {
        foreach (Worksheet4 sheet in workbook.Worksheets)
        {
          if (sheet.Name == sheetName)
          {
            exists = true;
            break;
          }
        }
      }

      if (exists)
      {
        // A trailing "(n)" is stripped and counting resumes from n: "Data(3)" tries "Data(4)",
        // "Data(5)" and so on, while "Data" starts at "Data(2)". Digits beyond int range make
        // Convert.ToInt32 throw OverflowException.
        var patternEndDigit = @"\(\d+\)$";
        var m = System.Text.RegularExpressions.Regex.Match(sheetName, patternEndDigit, System.Text.RegularExpressions.RegexOptions.CultureInvariant);
        int index = 1;
        string newName = sheetName;
        if (m.Success)
        {
          var g = m.Groups[0].Value;
          index = Convert.ToInt32(g.Substring(1, g.Length - 2));
          newName = sheetName.Substring(0, sheetName.Length - g.Length);
        }
        do
        {
          index++;
          string end = "(" + index.ToString() + ")";
          // Cuts the base so base plus suffix is at most 31 characters. Example: a 30-character
          // base with "(2)" is cut to 28 characters, and the shortened base is kept for later
          // attempts.
          if (newName.Length > 31 - end.Length)
            newName = newName.Substring(0, 31 - end.Length);
          sheetName = newName + end;
          exists = false;
          foreach (Worksheet4 sheet in workbook.Worksheets)
          {
            if (sheet.Name == sheetName)
            {
              exists = true;
              break;
            }
          }
        } while (exists);
      }
      return sheetName;
    }

    /// <summary>
    /// Clamps the block to existing columns and to RowCount. In place, each column reorders its own
    /// rows through ReplaceRange with order. Otherwise the block is captured, cleared and restored,
    /// with captured column g written to column + order[g]. Example: column 5 and order {2, 0, 1}
    /// send captured column 0 to column 7.
    /// </summary>
    public virtual void MoveCells(int row, int column, int rowCount, int columnCount, bool inPlace, int[] order)
    {
      columnCount = Math.Min(columnCount, Columns.Count - column);
      rowCount = Math.Min(rowCount, RowCount - row);
      if (inPlace)
      {
        for (int collIndex = column; collIndex < column + columnCount; collIndex++)
        {
          if (Columns[collIndex] != null)
            Columns[collIndex].ReplaceRange(row, rowCount, collIndex, order);
        }
        return;
      }
      CellSlot[,] slots = CaptureCells(row, column, rowCount, columnCount);
      // Clearing with the array check on throws InvalidOperationException if the block cuts an
      // array formula; at that point the cells have only been captured, not rewritten.
      ClearRange(row, column, rowCount, columnCount);
      RestoreCells(row, column, rowCount, columnCount, slots, order);
      return;
    }

    /// <summary>
    /// Writes captured cells one at a time through the typed Fill methods. None and the combined
    /// Number|Text kind write nothing, and logicals come back from the 1 or 0 stored in Id.
    /// </summary>
    protected void RestoreCells(int row, int column, int rowCount, int columnCount, CellSlot[,] slots, int[] order)
    {
      for (int g = 0; g < columnCount; g++)
      {
        CellRunStore cr = Columns[order[g] + column];
        for (int i = 0; i < rowCount; i++)
        {
          int j = i + row;
          CellSlot qx = slots[i, g];
          switch (qx.Kind)
          {
            case ValueTypeFlags.None:
            case ValueTypeFlags.Number | ValueTypeFlags.Text:
              break;
            case ValueTypeFlags.Number:
              cr.FillNumber(j, 1, qx.Number);
              break;
            case ValueTypeFlags.Text:
              cr.FillText(j, 1, qx.Id);
              break;
            case ValueTypeFlags.Logical:
              cr.FillLogical(j, 1, qx.Id > 0);
              break;
            case ValueTypeFlags.Error:
              cr.FillError(j, 1, (CalcError)qx.Id);
              break;
            case ValueTypeFlags.UserDefined:
              cr.FillUserDefined(j, 1, qx.Id);
              break;
            case ValueTypeFlags.Formula:
              cr.FillFormulaIds(j, 1, qx.Id);
              break;
          }
        }
      }
      return;
    }

    /// <summary>
    /// Copies a block into CellSlot values; absent cells and kinds with no case below stay as
    /// default slots.
    /// </summary>
    protected CellSlot[,] CaptureCells(int row, int column, int rowCount, int columnCount)
    {
      var slots = new CellSlot[rowCount, columnCount];
      for (int f = 0; f < columnCount; ++f)
      {
        int g = f + column;
        CellRunStore cr = columns[g];
        if (cr == null)
          continue;
        for (int i = 0; i < rowCount; i++)
        {
          int j = i + row;
          // Code in this file treats a non-negative FindRunIndex result as the run containing the
          // row or the first run after it, which is why the row is rechecked against OldStart and
          // OldEnd. A negative result means no run lies at or after the row, so the rest of the
          // column is skipped.
          int k = cr.FindRunIndex(j);
          if (k < 0)
            break;
          RangeShift cs = cr.Runs[k];
          // Slot index in the typed arrays: the row's offset into the run plus NewStart.
          int l = j - cs.OldStart + cs.NewStart;
          if (j >= cs.OldStart && j < cs.OldEnd)
          {
            ValueTypeFlags m = cs.Target;
            switch (m)
            {
              case ValueTypeFlags.None:
                break;
              case ValueTypeFlags.Number:
                slots[i, f].Kind = ValueTypeFlags.Number;
                slots[i, f].Number = cr.Numbers[l];
                break;
              case ValueTypeFlags.Text:
                slots[i, f].Kind = ValueTypeFlags.Text;
                slots[i, f].Id = cr.TextIds[l];
                break;
              case ValueTypeFlags.Number | ValueTypeFlags.Text:
                break;
              case ValueTypeFlags.Logical:
                slots[i, f].Kind = ValueTypeFlags.Logical;
                slots[i, f].Id = cr.Logicals[l] ? 1 : 0;
                break;
              case ValueTypeFlags.Error:
                slots[i, f].Kind = ValueTypeFlags.Error;
                slots[i, f].Id = (int)cr.Errors[l];
                break;
              case ValueTypeFlags.UserDefined:
                slots[i, f].Kind = ValueTypeFlags.UserDefined;
                slots[i, f].Id = cr.UserDefinedIds[l];
                break;
              case ValueTypeFlags.Formula:
                slots[i, f].Kind = ValueTypeFlags.Formula;
                slots[i, f].Id = cr.Formulas[l].Index;
                break;
            }
          }
        }
        // Leaves the column's shared RunCursor at 0 after the scan.
        cr.RunCursor = 0;
      }
      return slots;
    }

    private int GetNextRowAfterUsed()
    {
      return SpillManager.GetSpillWidth();
    }

    /// <summary>
    /// An insertion strictly inside an array range would split it and is refused; inserting at the
    /// range's first row, or just below it, moves the whole range. Example: an array on rows 4..6
    /// (FirstRow 4, EndRow 7) refuses rows 5 and 6 and allows rows 4 and 7.
    /// </summary>
    public bool CanInsertRows(int row, int count)
    {
      if (!RangeManager.CanInsertRows(row, count))
        return false;
      if (arrayFormulas != null && arrayFormulas.Count > 0)
      {
        foreach (var list in arrayFormulas.Values)
        {
          foreach (CellRange4 range in list)
          {
            if (row > range.FirstRow && row < range.EndRow)
            {
              return false;
            }
          }
        }
      }
      // When the insertion point is above the row GetNextRowAfterUsed returns, content below is
      // pushed down and must still fit within 1048576 rows. Example: 1048570 + 10 fails and
      // 1048570 + 6 passes.
      int nextRow = GetNextRowAfterUsed();
      if (row < nextRow)
        return nextRow + count <= 1048576;
      return true;
    }

    /// <summary>
    /// Checks a block of rows [row, row + count) against the array ranges. A block starting inside
    /// an array is refused, and so is one starting above an array and ending strictly inside it.
    /// Example with an array on rows 4..6: row 2, count 3 (end 5) fails; row 2, count 5 (end 7)
    /// passes; row 5 fails.
    /// </summary>
    public bool CanInsertRowRange(int row, int count)
    {
      int end = row + count;
      if (arrayFormulas != null && arrayFormulas.Count > 0)
      {
        foreach (var list in arrayFormulas.Values)
        {
          foreach (CellRange4 range in list)
          {
            if (row <= range.FirstRow)
            {
              if (end > range.FirstRow && end < range.EndRow)
              {
                return false;
              }
            }
            else if (row < range.EndRow)
            {
              return false;
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Column counterpart of CanInsertRows: insertion strictly inside an array range is refused.
    /// When the insertion column is left of the used range's end, used.EndColumn + count must stay
    /// within 16384 columns.
    /// </summary>
    public bool CanInsertColumns(int column, int count)
    {
      if (!RangeManager.CanInsertColumns(column, count))
        return false;
      if (arrayFormulas != null && arrayFormulas.Count > 0)
      {
        foreach (var list in arrayFormulas.Values)
        {
          foreach (CellRange4 range in list)
          {
            if (column > range.FirstColumn && column < range.EndColumn)
            {
              return false;
            }
          }
        }
      }
      CellRange4 used = ComputeUsedRange();
      if (column < used.EndColumn)
        return used.EndColumn + count <= 16384;
      return true;
    }

    /// <summary>
    /// Column counterpart of CanInsertRowRange, applying the same rules to [column, column +
    /// count).
    /// </summary>
    public bool CanInsertColumnRange(int column, int count)
    {
      int end = column + count;
      if (arrayFormulas != null && arrayFormulas.Count > 0)
      {
        foreach (var list in arrayFormulas.Values)
        {
          foreach (CellRange4 range in list)
          {
            if (column <= range.FirstColumn)
            {
              if (end > range.FirstColumn && end < range.EndColumn)
              {
                return false;
              }
            }
            else if (column < range.EndColumn)
            {
              return false;
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Extends the range to the sheet edge in the resize direction and refuses when that extension
    /// cuts through an array formula. Example: toRight with range.Column 3 makes ColumnCount 16381,
    /// covering columns 3 to 16383.
    /// </summary>
    public bool CanResizeRange(CellRange4 range, bool toRight)
    {
      if (!RangeManager.CanPlaceRange(range, toRight))
        return false;
      CellRange4 extended = new CellRange4(range.Row, range.Column, range.RowCount, range.ColumnCount);
      if (toRight)
        extended.ColumnCount = 16384 - range.Column;
      else
        extended.RowCount = 1048576 - range.Row;
      if (arrayFormulas != null && arrayFormulas.Count > 0)
      {
        foreach (var list in arrayFormulas.Values)
        {
          foreach (CellRange4 other in list)
          {
            if (extended.Intersects(other) && !extended.Contains(other))
            {
              return false;
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Like CanResizeRange, with one extra refusal: an array lying wholly inside the extension
    /// still fails when the original range cuts through it.
    /// </summary>
    public bool CanResizeRangeChecked(CellRange4 range, bool toRight)
    {
      if (!RangeManager.CanPlaceRangeChecked(range, toRight))
        return false;
      CellRange4 original = new CellRange4(range.Row, range.Column, range.RowCount, range.ColumnCount);
      var extended = original;
      if (toRight)
        extended.ColumnCount = 16384 - range.Column;
      else
        extended.RowCount = 1048576 - range.Row;
      if (arrayFormulas != null && arrayFormulas.Count > 0)
      {
        foreach (var list in arrayFormulas.Values)
        {
          foreach (CellRange4 other in list)
          {
            if (extended.Intersects(other))
            {
              if (extended.Contains(other))
              {
                if (original.Intersects(other) && !original.Contains(other))
                {
                  return false;
                }
              }
              else
                return false;
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Moves everything from row down by count as one block, clearing vacated cells. The calculator
    /// then adjusts formulas, RangeManager shifts tracked ranges, and spill state is dropped, in
    /// that order.
    /// </summary>
    public virtual void InsertRows(int row, int count)
    {
      var region = new CellRange4(row, 0, 1048576 - row, 16384);
      var targetRow = row + count;
      int targetColumn = 0;
      CopyCellBlock(region, targetRow, targetColumn, this, true);
      Calculator.InsertRows(row, count);
      RangeManager.ShiftRowsDown(row, count);

      ResetSpills();
    }

    public virtual void DeleteRows(int row, int count)
    {
      // Height of the block below the deleted rows, kept at least count. The destination region
      // starting at row then covers every deleted row, so CopyCellBlock clears them even when
      // little or nothing lies below. Example: row 1048560 and count 10 give 6, raised to 10.
      var br = 1048576 - row - count;
      if (br < count)
        br = count;
      var region = new CellRange4(row + count, 0, br, 16384);
      var targetRow = row;
      int targetColumn = 0;
      CopyCellBlock(region, targetRow, targetColumn, this, true);
      // Rows removed from RowCount, counting only the part of the deleted range above the current
      // end. Example: RowCount 100, row 95, count 10 give 5, leaving 95; a row at or past RowCount
      // changes nothing.
      var bs = Math.Min(RowCount, row + count) - row;
      if (row < RowCount && bs >= 0)
        RowCount -= bs;
      Calculator.DeleteRows(row, count);
      RangeManager.DeleteRows(row, count);

      ResetSpills();
    }

    public virtual void InsertColumns(int column, int count)
    {
      var region = new CellRange4(0, column, 1048576, 16384 - column);
      int targetRow = 0;
      var targetColumn = column + count;
      CopyCellBlock(region, targetRow, targetColumn, this, true);
      Calculator.InsertColumns(column, count);
      RangeManager.ShiftColumnsRight(column, count);

      ResetSpills();
    }

    public virtual void DeleteColumns(int column, int count)
    {
      // Width of the block right of the deleted columns; the destination region starting at column
      // has this width.
      var width = 16384 - column - count;
      var region = new CellRange4(0, column + count, 1048576, width);
      var targetRow = 0;
      int targetColumn = column;
      CopyCellBlock(region, targetRow, targetColumn, this, true);
      var bs = Math.Min(ColumnCount, column + count) - column;
      if (column < ColumnCount && bs >= 0)
        ColumnCount -= bs;
      Calculator.DeleteColumns(column, count);
      RangeManager.DeleteColumns(column, count);

      ResetSpills();
    }

    /// <summary>
    /// With shiftRight, rows [row, row + rowCount) move right by columnCount, from column to the
    /// right edge. Otherwise columns [column, column + columnCount) move down by rowCount, from row
    /// to the bottom. Returns true when either the cell move or the calculator reports a change.
    /// </summary>
    public virtual bool InsertCells(int row, int column, int rowCount, int columnCount, bool shiftRight)
    {
      bool result = false;
      int g, h; CellRange4 region;
      if (shiftRight)
      {
        region = new CellRange4(row, column, rowCount, 16384 - column);
        g = row;
        h = column + columnCount;
      }
      else
      {
        region = new CellRange4(row, column, 1048576 - row, columnCount);
        g = row + rowCount;
        h = column;
      }

      bool moved = CopyCellBlock(region, g, h, this, true);
      result = Calculator.InsertCells(row, column, rowCount, columnCount, shiftRight);
      RangeManager.ShiftCellsInside(row, column, rowCount, columnCount, shiftRight);

      ResetSpills();
      return moved | result;
    }

    /// <summary>
    /// Mirror of InsertCells: the cells right of, or below, the deleted block move back to its
    /// origin at (row, column).
    /// </summary>
    public virtual bool DeleteCells(int row, int column, int rowCount, int columnCount, bool shiftLeft)
    {
      bool result = false;
      CellRange4 region;
      if (shiftLeft)
      {
        region = new CellRange4(row, column + columnCount, rowCount, 16384 - column - columnCount);
      }
      else
      {
        region = new CellRange4(row + rowCount, column, 1048576 - row - rowCount, columnCount);
      }
      var moved = CopyCellBlock(region, row, column, this, true);
      result = Calculator.DeleteCells(row, column, rowCount, columnCount, shiftLeft);

      RangeManager.DeleteCellsInside(row, column, rowCount, columnCount, shiftLeft);

      ResetSpills();
      return moved | result;
    }

    /// <summary>
    /// CheckArrayFormulas throws when the target cuts an array formula on targetSheet. Otherwise
    /// the method returns RangeManager's CanMergeInto answer for the two ranges.
    /// </summary>
    public bool CopyRange(CellRange4 source, CellRange4 target, Worksheet5 targetSheet)
    {
      targetSheet.CheckArrayFormulas(target.Row, target.Column, target.RowCount, target.ColumnCount);
      return RangeManager.CanMergeInto(source, target, targetSheet.RangeManager);
    }

    public bool CopyRangeTo(CellRange4 source, int row, int column, Worksheet5 targetSheet)
    {
      targetSheet.CheckArrayFormulas(row, column, source.RowCount, source.ColumnCount);
      return RangeManager.CanMoveTo(source, row, column, targetSheet.RangeManager);
    }

    /// <summary>
    /// On the same sheet, arrays inside the source move with it and are ignored. Any other array on
    /// targetSheet that the destination touches must lie wholly inside the destination, or
    /// InvalidOperationException is thrown.
    /// </summary>
    public bool CanMoveAcross(CellRange4 source, int row, int column, Worksheet5 targetSheet)
    {
      this.CheckArrayFormulas(source.Row, source.Column, source.RowCount, source.ColumnCount);
      var target = new CellRange4(row, column, source.RowCount, source.ColumnCount);

      foreach (var list in targetSheet.ArrayFormulaMap.Values)
      {
        foreach (CellRange4 other in list)
        {
          if ((this != targetSheet || !source.Contains(other)) && target.Intersects(other))
          {
            if (!target.Contains(other))
              throw new InvalidOperationException(ResourceStrings.ExceptionDataPartOfArrayIsChanged);
          }
        }
      }

      return RangeManager.CanMoveAcross(source, row, column, targetSheet.RangeManager);
    }

    /// <summary>
    /// Tiles source over target a whole number of times. Example: a 2x3 source into a 5x7 target
    /// gives 2 by 2 tiles covering 4x6, and the leftover row and column are not written. Entire-row
    /// or entire-column sources go tile by tile through CopyRangeBlock; others copy cell blocks
    /// without clearing, then copy calculator state for the whole target once.
    /// </summary>
    public bool CopyRangeTiled(CellRange4 source, CellRange4 target, Worksheet5 targetSheet, bool pasteValues, bool keepFormulas)
    {
      var g = target.RowCount / source.RowCount;
      var h = target.ColumnCount / source.ColumnCount;
      if (source.IsEntireRow || source.IsEntireColumn)
      {
        // process overlapped range copying case
        for (int i = 0; i < g; i++)
          for (int j = 0; j < h; j++)
          {
            var k = target.Row + source.RowCount * i;
            var l = target.Column + source.ColumnCount * j;
            CopyRangeBlock(source, k, l, target, targetSheet, pasteValues, keepFormulas);
          }

        return true;
      }

      // speedup non-intersected copying
      for (int i = 0; i < g; i++)
        for (int j = 0; j < h; j++)
        {
          var k = target.Row + source.RowCount * i;
          var l = target.Column + source.ColumnCount * j;

          if (keepFormulas)
            this.CopyCellBlock(source, k, l, targetSheet, false);
          else
            this.CopyCellBlock(source, k, l, targetSheet, false, pasteValues, pasteValues);
        }

      this.Calculator.CopyRanges(source, target, targetSheet.Calculator);

      return true;
    }

    /// <summary>
    /// For entire-row or entire-column sources, o collects the parts that may be copied. It is the
    /// source region minus tracked ranges the source only partly covers. It also loses source parts
    /// whose destination would partly cover a tracked range on the target, with any source ranges
    /// touching them. With no conflict o stays null and the block is copied in one piece; otherwise
    /// each remaining region is copied on its own.
    /// </summary>
    private bool CopyRangeBlock(CellRange4 source, int row, int column, CellRange4 target, Worksheet5 targetSheet, bool pasteValues, bool keepFormulas)
    {
      IntervalList o = null;
      if (source.IsEntireRow || source.IsEntireColumn)
      {
        var lo = new List<CellRange4>();
        foreach (var old in GetRangesIntersecting(source))
        {
          if (source.Intersects(old))
          {
            if (o == null)
            {
              o = new IntervalList();
              o.AddRegion(source);
            }
            if (!source.Contains(old))
            {
              o.TryClearRegion(old);
            }
            else
              lo.Add(old);
          }
        }
        int rowOff = row - source.Row;
        int colOff = column - source.Column;
        var np = source;
        // Offset takes the column delta first and the row delta second, as everywhere in this
        // file.
        np.Offset(colOff, rowOff);
        foreach (var existing in targetSheet.GetRangesIntersecting(np))
        {
          if (!target.Contains(existing) && np.Intersects(existing) && !np.Contains(existing))
          {
            if (o == null)
            {
              o = new IntervalList();
              o.AddRegion(source);
            }
            var nv = existing;
            nv.IntersectWith(np);
            nv.Offset(-colOff, -rowOff);
            o.TryClearRegion(nv);
            foreach (var nw in lo)
            {
              if (nv.Intersects(nw))
              {
                o.TryClearRegion(nw);
              }
            }
          }
        }
      }

      bool h = false;
      if (o == null)
      {
        if (keepFormulas)
          h = this.CopyCellBlock(source, row, column, targetSheet, false);
        else if (pasteValues)
          h = this.CopyCellBlock(source, row, column, targetSheet, false, true, true);
        this.Calculator.CopyRangesTo(source, row, column, targetSheet.Calculator);
      }
      else
      {
        foreach (var ny in o.EnumerateRegions())
        {
          var nx = ny;
          nx.Offset(column - source.Column, row - source.Row);

          // The trailing || h keeps the result true once any piece has reported a copy.
          if (keepFormulas)
            h = this.CopyCellBlock(ny, nx.Row, nx.Column, targetSheet, false) || h;
          else if (pasteValues)
            h = this.CopyCellBlock(ny, nx.Row, nx.Column, targetSheet, false, true, true) || h;

          this.Calculator.CopyRangesTo(ny, nx.Row, nx.Column, targetSheet.Calculator);
        }
      }
      targetSheet.ResetSpills();

      return h;
    }

    public void CopyCells(CellRange4 source, CellRange4 target, Worksheet5 targetSheet)
    {
      RangeManager.Copy(source, target, targetSheet.RangeManager);
    }

    public void CopyCellsTo(CellRange4 source, int row, int column, Worksheet5 targetSheet)
    {
      RangeManager.Copy(source, row, column, targetSheet.RangeManager);
    }

    /// <summary>
    /// Moves cells (clearSource true) when formulas are kept or values pasted, then moves
    /// calculator state and resets spills on both sheets. Returns whether any cells were moved.
    /// </summary>
    public bool PasteCells(CellRange4 source, int row, int column, Worksheet5 targetSheet, bool pasteValues, bool keepFormulas)
    {
      bool wf = false;
      if (keepFormulas)
        wf = this.CopyCellBlock(source, row, column, targetSheet, true);
      else if (pasteValues)
      {
        wf = this.CopyCellBlock(source, row, column, targetSheet, true, true, true);
      }

      this.Calculator.MoveRangesTo(source, row, column, targetSheet.Calculator);

      this.ResetSpills();
      targetSheet.ResetSpills();
      return wf;
    }

    public void CopyFormats(CellRange4 source, int row, int column, Worksheet5 targetSheet)
    {
      RangeManager.MoveRange(source, row, column, targetSheet.RangeManager);
    }

    /// <summary>
    /// Moves or copies source's cells to (row, column) on target. Only the used part of source is
    /// copied, and the destination is cleared wherever copied data does not land; with clearSource
    /// the source is cleared too. evaluateFormulas replaces formulas by their results;
    /// includeSpills also reads spill columns. Returns false when neither area held content.
    /// </summary>
    protected bool CopyCellBlock(CellRange4 source, int row, int column, Worksheet5 target, bool clearSource, bool evaluateFormulas = false, bool includeSpills = false)
    {
      bool h = false;

      var i = new CellRange4(row, column, source.RowCount, source.ColumnCount);
      var j = ComputeUsedRange();
      var k = this == target ? j : target.ComputeUsedRange();

      var l = j.Intersects(source); // src used range intersect region
      var m = k.Intersects(i); // dst used range intersect region

      var delta_row = i.Row - source.Row;
      var delta_col = i.Column - source.Column;
      // Either area holding content means work is needed, and both calculators get their cell
      // index ready before any cell changes.
      if (l || m)
      {
        this.Calculator.EnsureCellIndex();
        if (this != target)
          target.Calculator.EnsureCellIndex();
        if (l)
        {
          var tc = ComputeUsedRangeIn(source, includeSpills);
          CopyValues(tc, delta_row, delta_col, target, evaluateFormulas, includeSpills);
          var td = tc;
          td.Offset(delta_col, delta_row);
          IntervalList nw = new IntervalList();

          if (clearSource)
          {
            // Within one sheet, clearing the source is deferred into nw so it happens after
            // CopyValues has read it. Example: a region of rows 10..19 with rows 10..14 used,
            // moved to row 12: nw is rows 10..21 minus the copied rows 12..16, so rows 10..11 and
            // 17..21 are cleared.
            if (this == target)
            {
              nw.AddRegion(source);
            }
            else
            {
              // Across sheets the source can be cleared straight away, since its values are
              // already in target.
              IntervalList nv = new IntervalList();
              nv.AddRegion(source);
              ClearRegions(nv, false);
            }
          }

          nw.AddRegion(i);
          nw.TryClearRegion(td);
          target.ClearRegions(nw, false);
        }
        else
        {
          // Source area empty but destination occupied: the destination is simply cleared, with
          // the array check on.
          target.ClearRange(i.Row, i.Column, i.RowCount, i.ColumnCount);
        }

        h = true;
      }
      else
      {
        // Nothing to copy or clear; only the target's row and column counts are grown toward the
        // destination origin plus the intersected size.
        var td = j;
        td.IntersectWith(source);
        if (td.RowCount + row > target.RowCount)
          target.RowCount = td.RowCount + row;

        if (td.ColumnCount + column > target.ColumnCount)
          target.ColumnCount = td.ColumnCount + column;
      }

      if (h)
      {
        // Only this sheet's spill tracker is reset here, even when target is another sheet.
        SpillManager.Reset();
      }

      return h;
    }

    /// <summary>
    /// With dynamic references the spill tracker's bounds are returned. Otherwise the rectangle
    /// spans the first to last non-empty column, with rows from the lowest first-run start to the
    /// highest last-run end. Empty columns in between are included. Example: column 2 with a run on
    /// rows 3..7 and column 5 with rows 1..4 give CellRange4(1, 2, 7, 4).
    /// </summary>
    public CellRange4 ComputeUsedRange()
    {
      if (Calculator.HasDynamicReferences)
        return SpillManager.GetSpillBounds();

      // calculate UsedRange
      int minRowIndex = int.MaxValue;
      int maxRowIndex = int.MinValue;
      int minColIndex = int.MaxValue;
      int maxColIndex = int.MinValue;
      for (int i = 0; i < ColumnCount; ++i)
      {
        CellRunStore cr = Columns[i];
        if (cr != null && cr.RunCount > 0)
        {
          if (i < minColIndex)
            minColIndex = i;
          if (i >= maxColIndex)
            maxColIndex = i + 1;

          // A minimum of 0 cannot improve, nor can a maximum at RowCount, so those lookups are
          // skipped once reached.
          if (minRowIndex > 0)
          {
            int xx = cr.Runs[0].OldStart;
            if (xx < minRowIndex)
              minRowIndex = xx;
          }
          if (maxRowIndex < RowCount)
          {
            int xx = cr.Runs[cr.RunCount - 1].OldEnd;
            if (xx > maxRowIndex)
            {
              maxRowIndex = xx;
            }
          }
        }
      }

      // With no stored runs the sentinels stay in place and CellRange4.Empty is returned.
      if (maxRowIndex <= minRowIndex || maxColIndex <= minColIndex)
        return CellRange4.Empty;
      return new CellRange4(minRowIndex, minColIndex, maxRowIndex - minRowIndex, maxColIndex - minColIndex);
    }

    /// <summary>
    /// Clips range to existing columns and, per column, to the rows that actually hold runs.
    /// Returns the bounding rectangle of the clipped parts, or CellRange4.Empty when there are
    /// none.
    /// </summary>
    public CellRange4 ComputeUsedRangeIn(CellRange4 range, bool includeSpills)
    {
      if (includeSpills && Calculator.HasDynamicReferences)
        return SpillManager.ClipSpillRegion(range);

      if (range.Column >= ColumnCount)
        return CellRange4.Empty;

      int minRowIndex = int.MaxValue;
      int maxRowIndex = int.MinValue;
      int minColIndex = int.MaxValue;
      int maxColIndex = int.MinValue;
      CellRange4 tc = new CellRange4(range.Row, range.Column, range.RowCount, Math.Min(ColumnCount, range.EndColumn) - range.Column); // intersect given range with sheet range
      for (int i1 = 0; i1 < tc.ColumnCount; i1++)
      {
        int i2 = tc.FirstColumn + i1;
        CellRunStore cr = Columns[i2];
        if (cr != null && cr.RunCount > 0)
        {
          int index = cr.FindRunIndex(tc.FirstRow);
          if (index >= 0)
          {
            RangeShift cs = cr.Runs[index];
            // A column counts when the first run at or after FirstRow either contains FirstRow or
            // starts before EndRow. Example with runs [2,5) and [8,12): rows [5,7) find the run
            // starting at 8 and skip the column; rows [3,10) count it with minimum 3.
            if (tc.FirstRow >= cs.OldStart || tc.EndRow > cs.OldStart)
            {
              if (minRowIndex > tc.FirstRow)
              {
                if (tc.FirstRow < cs.OldStart)
                {
                  if (cs.OldStart < minRowIndex)
                    minRowIndex = cs.OldStart;
                }
                else
                  minRowIndex = tc.FirstRow;
              }
              if (maxRowIndex < tc.EndRow)
              {
                int maxl;
                // Upper bound depends on the run found at EndRow. With no run at or after EndRow,
                // the last run ends at or before it and its end is used. A run starting at or
                // after EndRow means the previous run's end, and a run containing EndRow means
                // EndRow itself. In the [3,10) example, row 10 lies in [8,12), giving 10.
                int index2 = cr.FindRunIndex(tc.EndRow);
                if (index2 < 0)
                {
                  maxl = cr.Runs[cr.RunCount - 1].OldEnd;
                }
                else
                {
                  RangeShift ct = cr.Runs[index2];
                  if (tc.EndRow <= ct.OldStart)
                  {
                    maxl = cr.Runs[index2 - 1].OldEnd;
                  }
                  else
                  {
                    maxl = tc.EndRow;
                  }
                }
                if (maxl > maxRowIndex)
                {
                  maxRowIndex = maxl;
                }
              }

              if (i2 < minColIndex)
                minColIndex = i2;
              if (i2 >= maxColIndex)
                maxColIndex = i2 + 1;
            }
          }
        }
      }

      if (maxRowIndex <= minRowIndex || maxColIndex <= minColIndex)
        return CellRange4.Empty;
      return new CellRange4(minRowIndex, minColIndex, maxRowIndex - minRowIndex, maxColIndex - minColIndex);
    }

    public CellRange4 GetUsedRange(CellRange4 range)
    {
      return ComputeUsedRangeIn(range, true);
    }
    /// <summary>
    /// Copies the used block cell by cell into target, shifted by (rowOffset, columnOffset).
    /// Columns go right to left when moving right, and rows bottom-up when moving down. On one
    /// sheet each source cell is then read before an overlapping write replaces it. Example: moving
    /// rows 0..4 down by 2 in ascending order would overwrite row 2 before reading it; descending
    /// order reads it first.
    /// </summary>
    private void CopyValues(CellRange4 source, int rowOffset, int columnOffset, Worksheet5 target, bool evaluateFormulas, bool includeSpills)
    {
      if (source.RowCount <= 0 || source.ColumnCount <= 0)
        return;

      var tc = new CellRange4(source.Row + rowOffset, source.Column + columnOffset, source.RowCount, source.ColumnCount);

      // The array check is off here, and the call grows target's column list to reach the shifted
      // block.
      target.EnsureWritable(tc.Row, tc.Column, tc.RowCount, tc.ColumnCount, false);

      int l;
      if (columnOffset <= 0)
      {
        for (int h = 0; h < source.ColumnCount; ++h)
        {
          CellRunStore cr = GetColumn(source.Column + h, includeSpills);
          if (rowOffset <= 0)
            for (int i = 0; i < source.RowCount; ++i)
            {
              CopyCellValue(cr, i, h, source, rowOffset, columnOffset, target, evaluateFormulas, includeSpills);
            }
          else
            for (int i = source.RowCount - 1; i >= 0; --i)
            {
              CopyCellValue(cr, i, h, source, rowOffset, columnOffset, target, evaluateFormulas, includeSpills);
            }
        }
      }
      else
      {
        for (int h = source.ColumnCount - 1; h >= 0; --h)
        {
          // The right-moving branch reads source columns through GetColumn, as the left-moving
          // branch does.
          CellRunStore cr = GetColumn(source.Column + h, includeSpills);
          if (rowOffset <= 0)
            for (int i = 0; i < source.RowCount; ++i)
            {
              CopyCellValue(cr, i, h, source, rowOffset, columnOffset, target, evaluateFormulas, includeSpills);
            }
          else
            for (int i = source.RowCount - 1; i >= 0; --i)
            {
              CopyCellValue(cr, i, h, source, rowOffset, columnOffset, target, evaluateFormulas, includeSpills);
            }
        }
      }

      // update sheet's row count
      l = tc.Row + tc.RowCount;
      if (target.RowCount < l)
        target.RowCount = l;
      return;
    }

    /// <summary>
    /// Reads one cell and may replace a formula by its evaluated value. When target belongs to
    /// another workbook, the ids the value carries are translated into target's tables. The value
    /// is then written at the shifted position.
    /// </summary>
    private void CopyCellValue(CellRunStore column, int rowIndex, int columnIndex, CellRange4 source, int rowOffset, int columnOffset, Worksheet5 target, bool evaluateFormulas, bool includeSpills)
    {
      int k = source.Row + rowIndex;
      ValueSnapshot t = column.GetCellValue(k, out int l, includeSpills);
      if (t.Type == ValueTypeFlags.Formula && evaluateFormulas)
        t = EvaluateFormulaSnapshot(k, source.Column + columnIndex, column, l);

      if (this.Book != target.Book)
      {
        switch (t.Type)
        {
          case ValueTypeFlags.Text:
            {
              // For text snapshots Number holds the shared-string id. A string not found in this
              // sheet's table leaves id 0 in the copy.
              int textId = (int)t.Number;
              int va = 0;

              var runs = this.Book.SharedFormulas.GetRuns(textId);
              if (runs != null)
              {
                string hb = JoinRichText(runs);
                va = target.SharedStrings.Add(hb, true, true);
                target.Book.SharedFormulas.SetRuns(va, runs);
              }
              else
              {
                string hc = this.SharedStrings.GetString(textId);
                if (hc != null)
                {
                  va = target.SharedStrings.Add(hc, false, false);
                }
              }

              t.Number = va;
            }
            break;
          case ValueTypeFlags.UserDefined:
            {
              int objectId = (int)t.Number;
              int va = 0;

              var hd = this.UserObjects.GetObject(objectId);

              if (hd != null)
              {
                va = target.UserObjects.Add(hd, 1);
              }

              t.Number = va;
            }
            break;
          case ValueTypeFlags.Formula:
            // A formula's cached text result is an id into the formula store's string cache,
            // translated through its text.
            if (t.Value.Kind == ValueKind2.Text)
            {
              int textId = (int)t.Number;
              string hb = this.FormulaStore.GetStringById(textId);
              if (hb != null)
              {
                t.Number = target.FormulaStore.GetStringId(hb);
              }
            }
            var spec = this.FormulaStore.GetCellRecord(t.Value.Index);
            var sheetNames = spec.SheetNames;
            // Names the formula uses that the target book lacks are copied over, with references
            // to this sheet renamed to the target's name. The calculator's name list is tried
            // before the formula store's.
            if (sheetNames.Count > 0)
            {
              foreach (var ki in sheetNames)
              {
                if (this.Calculator.Workbook.TryGetName(ki, out ViewState2 ff))
                {
                  if (!target.Calculator.Workbook.Contains(ki))
                  {
                    var cf = ff.Clone();
                    this.Calculator.Workbook.RenameReferencesIn(this.Name, target.Name, cf);
                    target.Calculator.Workbook.Add(cf);
                  }
                }
                else if (this.FormulaStore.Workbook.TryGetName(ki, out ff))
                {
                  if (!target.FormulaStore.Workbook.Contains(ki))
                  {
                    var cf = ff.Clone();
                    this.FormulaStore.Workbook.RenameReferencesIn(this.Name, target.Name, cf);
                    target.FormulaStore.Workbook.Add(cf);
                  }
                }
              }
            }
            // Formulas referencing this sheet by name are copied with the name replaced; the text
            // is then interned in the target store either way.
            if (spec.ReferencesSheet(this.Name))
            {
              spec = spec.CopyFor(this, target);
              spec.ReplaceSheetName(this.Name, target.Name);
            }
            t.Value.Index = target.FormulaStore.GetNameId(spec.FormulaTextValue, spec.Kind);
            break;
        }
        // In the cross-workbook case the target calculator is invalidated after every cell,
        // whatever its type.
        target.Calculator.Invalidate();
      }

      // Destination: the source position shifted by both offsets; a single cell is written.
      var cs = target.Columns[source.Column + columnIndex + columnOffset];

      var j = k + rowOffset;
      cs.SetCellValue(t, j, 1);
      return;
    }

    /// <summary>
    /// Each span's Start and Length are columns, and each Formats segment is a row range, so one
    /// ClearRange runs per row segment across the span's columns.
    /// </summary>
    private void ClearRegions(IntervalList regions, bool checkArrays = true)
    {
      for (int i = 0; i < regions.Count; ++i)
      {
        TextSpan am = regions[i];
        for (int con = 0; con < am.Formats.Count; ++con)
        {
          IndexSpan aks = am.Formats[con];
          this.ClearRange(aks.Start, am.Start, aks.Length, am.Length, checkArrays);
        }
      }
      return;
    }

    /// <summary>
    /// Turns a formula slot into a plain value snapshot. Array results are first narrowed through
    /// GetFormulaResult for this row, and logicals become 1 or 0. The kind is tested before the
    /// state, so recalculation happens only for slots of none of the four kinds. A Calculating slot
    /// reads as 0; a Dirty one is calculated and re-read.
    /// </summary>
    private ValueSnapshot EvaluateFormulaSnapshot(int row, int column, CellRunStore store, int index)
    {
      ValueSnapshot ri = new ValueSnapshot();
      FormulaStore.CalculateDirty(true);
      CellValue4 fx = store.Formulas[index];

      var type = fx.Kind;
      if (type == ValueKind2.Array)
      {
        fx = store.GetFormulaResult(row, index, false, false, false);
        type = fx.Kind;
      }
      if (type == ValueKind2.Number)
      {
        ri.Type = ValueTypeFlags.Number;
        ri.Number = fx.NumberValue;
      }
      else if (type == ValueKind2.Text)
      {
        ri.Type = ValueTypeFlags.Text;
        ri.Number = (int)fx.NumberValue;
      }
      else if (type == ValueKind2.Logical)
      {
        ri.Type = ValueTypeFlags.Logical;
        ri.Number = (fx.NumberValue == 0) ? 0 : 1;
      }
      else if (type == ValueKind2.Error)
      {
        ri.Type = ValueTypeFlags.Error;
        ri.Number = (int)fx.NumberValue;
      }
      else if (fx.State == CalcState.Calculating)
      {
        ri.Type = ValueTypeFlags.Number;
        ri.Number = 0.0d;
      }
      else if (fx.State == CalcState.Dirty)
      {
        SheetRange j = new SheetRange();
        j.Sheet = this;
        j.Row = row;
        j.Column = column;
        j.FormulaIndex = index;

        FormulaStore.CalculateCell(j);

        fx = store.Formulas[index];
        if (fx.Kind == ValueKind2.Array)
        {
          fx = store.GetFormulaResult(row, index, false, false, false);
        }
        if (fx.Kind == ValueKind2.Number)
        {
          ri.Type = ValueTypeFlags.Number;
          ri.Number = fx.NumberValue;
        }
        else if (fx.Kind == ValueKind2.Text)
        {
          ri.Type = ValueTypeFlags.Text;
          ri.Number = (int)fx.NumberValue;
        }
        else if (fx.Kind == ValueKind2.Logical)
        {
          ri.Type = ValueTypeFlags.Logical;
          ri.Number = (fx.NumberValue == 0) ? 0 : 1;
        }
        else if (fx.Kind == ValueKind2.Error)
        {
          ri.Type = ValueTypeFlags.Error;
          ri.Number = (int)fx.NumberValue;
        }
        else
        {
          ri.Type = ValueTypeFlags.Number;
          ri.Number = 0.0d;
        }
      }
      return ri;
    }

    public bool ContainsValue(CellRange4 range, object value)
    {
      if (range.Row < 0)
      {
        range.Row = 0;
        range.RowCount = 1048576;
      }

      if (range.Column < 0)
      {
        range.Column = 0;
        range.ColumnCount = 16384;
      }

      range.ColumnCount = Math.Min(Columns.Count, range.EndColumn) - range.Column;
      if (range.ColumnCount <= 0)
        return false;

      if (value is bool)
      {
        bool bv = (bool)value;
        for (int d = range.Column; d < range.EndColumn; d++)
          if (ContainsBoolean(d, range.Row, range.RowCount, bv))
            return true;
      }
      else if (value is string)
      {
        string bw = (string)value;
        int bx = this.SharedStrings.Add(bw, false, false);
        for (int c = range.Column; c < range.EndColumn; c++)
          if (ContainsText(c, range.Row, range.RowCount, bx, bw))
            return true;
      }
      else
      {
        double bz = 0.0d;
        try
        {
          bz = Convert.ToDouble(value);
        }
        catch
        {
          return false;
        }
        for (int e = range.Column; e < range.EndColumn; e++)
          if (ContainsNumber(e, range.Row, range.RowCount, bz))
            return true;
      }
      return false;
    }

    /// <summary>
    /// Scans from the run at or after row. Each number or formula run is clipped to [row, row +
    /// count); an empty window means this and later runs lie past the end, so the scan stops with
    /// false. Example: a run with OldStart 10, NewStart 3 and OldEnd 15, with row 12 and count 5,
    /// gives window rows 12..14 and slots 5..7.
    /// </summary>
    public bool ContainsNumber(int column, int row, int count, double value)
    {
      CellRunStore cr = Columns[column];
      if (cr == null)
        return false;
      int i = cr.FindRunIndex(row);
      if (i < 0)
        return false;
      int j = row + count;
      for (int k = i; k < cr.RunCount; ++k)
      {
        RangeShift cs = cr.Runs[k];
        if (cs.Target == ValueTypeFlags.Number || cs.Target == ValueTypeFlags.Formula)
        {
          if (row < cs.OldStart)
            row = cs.OldStart;
          int l = Math.Min(cs.OldEnd, j);
          if (row >= l) // cs.OldEnd <= j
            return false;
          int m = cs.NewStart + row - cs.OldStart;
          int n = m + l - row;
          if (cs.Target == ValueTypeFlags.Number)
          {
            for (int o = m; o < n; ++o)
            {
              if (value == cr.Numbers[o])
                return true;
            }
          }
          else
          {
            // Formula cells are compared through their calculated results, and only Number results
            // can match.
            FormulaStore.CalculateDirty(true);
            for (int o = m; o < n; ++o)
            {
              int r = row + o - m;
              CellValue4 fx = cr.GetFormulaResult(r, o, false, false, false);
              if (fx.Kind == ValueKind2.Number && value == fx.NumberValue)
                return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Same scan as ContainsNumber over logical and formula runs; a formula result counts only when
    /// it is of Logical kind.
    /// </summary>
    public bool ContainsBoolean(int column, int row, int count, bool value)
    {
      CellRunStore cr = Columns[column];
      if (cr == null)
        return false;
      int i = cr.FindRunIndex(row);
      if (i < 0)
        return false;
      int j = row + count;
      for (int k = i; k < cr.RunCount; ++k)
      {
        RangeShift cs = cr.Runs[k];
        if (cs.Target == ValueTypeFlags.Logical || cs.Target == ValueTypeFlags.Formula)
        {
          if (row < cs.OldStart)
            row = cs.OldStart;
          int l = Math.Min(cs.OldEnd, j);
          if (row >= l)
            return false;
          int m = cs.NewStart + row - cs.OldStart;
          int n = m + l - row;
          if (cs.Target == ValueTypeFlags.Logical)
          {
            for (int o = m; o < n; ++o)
            {
              if (value == cr.Logicals[o])
                return true;
            }
          }
          else
          {
            FormulaStore.CalculateDirty(true);
            for (int o = m; o < n; ++o)
            {
              int r = row + o - m;
              CellValue4 fx = cr.GetFormulaResult(r, o, false, false, false);
              if (fx.Kind == ValueKind2.Logical && value == fx.GetBool())
                return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Stored text is compared by shared-string id. Formula results hold ids from the formula
    /// store's own string cache, so those are compared by string text instead.
    /// </summary>
    public bool ContainsText(int column, int row, int count, int textId, string text)
    {
      CellRunStore cr = Columns[column];
      if (cr == null)
        return false;
      int i = cr.FindRunIndex(row);
      if (i < 0)
        return false;
      int j = row + count;
      for (int k = i; k < cr.RunCount; ++k)
      {
        RangeShift cs = cr.Runs[k];
        if (cs.Target == ValueTypeFlags.Text || cs.Target == ValueTypeFlags.Formula)
        {
          if (row < cs.OldStart)
            row = cs.OldStart;
          int l = Math.Min(cs.OldEnd, j);
          if (row >= l)
            return false;
          int m = cs.NewStart + row - cs.OldStart;
          int n = m + l - row;
          if (cs.Target == ValueTypeFlags.Text)
          {
            for (int o = m; o < n; ++o)
            {
              if (textId == cr.TextIds[o])
                return true;
            }
          }
          else
          {
            FormulaStore.CalculateDirty(true);
            for (int o = m; o < n; ++o)
            {
              int r = row + o - m;
              CellValue4 fx = cr.GetFormulaResult(r, o, false, false, false);
              if (fx.Kind == ValueKind2.Text)
              {
                var r4 = FormulaStore.GetStringById(fx.GetInt());
                if (text == r4)
                  return true;
              }
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Formula results are compared with == on object operands, which is reference identity. Only
    /// the very instance cached in the formula store matches, not an equal copy.
    /// </summary>
    public bool ContainsUserDefined(int column, int row, int count, int objectId, object value)
    {
      CellRunStore cr = Columns[column];
      if (cr == null)
        return false;
      int i = cr.FindRunIndex(row);
      if (i < 0)
        return false;
      int j = row + count;
      for (int k = i; k < cr.RunCount; ++k)
      {
        RangeShift cs = cr.Runs[k];
        if (cs.Target == ValueTypeFlags.UserDefined || cs.Target == ValueTypeFlags.Formula)
        {
          if (row < cs.OldStart)
            row = cs.OldStart;
          int l = Math.Min(cs.OldEnd, j);
          if (row >= l)
            return false;
          int m = cs.NewStart + row - cs.OldStart;
          int n = m + l - row;
          if (cs.Target == ValueTypeFlags.UserDefined)
          {
            for (int o = m; o < n; ++o)
            {
              if (objectId == cr.UserDefinedIds[o])
                return true;
            }
          }
          else
          {
            FormulaStore.CalculateDirty(true);
            for (int o = m; o < n; ++o)
            {
              int r = row + o - m;
              CellValue4 fx = cr.GetFormulaResult(r, o, false, false, false);
              if (fx.Kind == ValueKind2.UserDefined)
              {
                var r4 = FormulaStore.GetCachedValue(fx.GetIndex());
                if (value == r4)
                  return true;
              }
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Lazy: nothing runs, not even CalculateDirty, until the first MoveNext. Values come row by
    /// row, left to right within a row, up to the furthest ContentEnd among the columns, capped at
    /// row + RowCount. Enumeration ends once a cell yields no number and reference.ValueType has
    /// become Error.
    /// </summary>
    public IEnumerable<double> EnumerateNumberRange(int column, int row, int columnCount, int rowCount, CalcReferenceBase reference)
    {
      this.FormulaStore.CalculateDirty(true);
      int k = Math.Min(column + columnCount, Columns.Count);
      int l = 0;
      for (int m = column; m < k; m++)
      {
        CellRunStore cr = Columns[m];
        cr.FindRunIndex(row);
        l = Math.Max(l, cr.ContentEnd);
      }
      l = Math.Min(l, row + RowCount);

      // try to calc value specially for performance
      int rowindex = row;
      while (rowindex < l)
      {
        for (int en = column; en < k; en++)
        {
          var t = GetNumberAt(rowindex, en, reference);
          if (t != null)
          {
            yield return t.Value;
          }
          else if (reference.ValueType == ValueKind2.Error)
          {
            yield break;
          }
        }
        rowindex++;
      }
    }

    /// <summary>
    /// Uses the column's RunCursor as a forward-only position that this method only advances, so
    /// each column's rows must be requested in ascending order. Returns null for gaps, non-numeric
    /// cells and formulas without a number result. Error results are first passed to
    /// reference.OnError.
    /// </summary>
    private double? GetNumberAt(int row, int column, CalcReferenceBase reference)
    {
      CellRunStore cr = Columns[column];
      if (cr.RunCursor >= cr.RunCount)
        return null;

      var c = cr.Runs[cr.RunCursor];
      while (c.OldEnd <= row)
      {
        cr.RunCursor++;
        if (cr.RunCursor >= cr.RunCount)
          return null;
        c = cr.Runs[cr.RunCursor];
      }

      if (c.OldStart > row)
        return null;

      int d = c.MapPosition(row);

      if (c.Target == ValueTypeFlags.Number)
      {
        return cr.Numbers[d];
      }
      else if (c.Target == ValueTypeFlags.Formula)
      {
        CellValue4 aa = cr.GetFormulaResult(row, d, false, false, false);
        if (aa.Kind == ValueKind2.Number)
        {
          return aa.GetNumber();
        }
        else if (aa.Kind == ValueKind2.Error)
        {
          reference.OnError(aa.GetError());
        }
      }
      return null;
    }

    /// <summary>
    /// Normalises any range sequence to a RangeList and then to column spans with row segments. A
    /// column at or past Columns.Count ends the whole enumeration, including any spans after it.
    /// </summary>
    public IEnumerable<double> EnumerateNumbers(IEnumerable<CellRange4> ranges)
    {
      var ab = ranges as RangeList;
      if (ab == null)
      {
        ab = new RangeList();
        foreach (var b in ranges)
        {
          ab.Add(b);
        }
      }
      var c = ab.ToSet();
      for (int d = 0; d < c.Count; d++)
      {
        var e = c[d];
        for (int column = e.Start; column < e.End; column++)
        {
          if (column >= Columns.Count)
            yield break;
          foreach (var segment in e.Formats)
          {
            foreach (double value in EnumerateNumbersInColumn(column, segment.Start, segment.Length))
              yield return value;
          }
        }
      }
    }

    #region GETCELLVALUE functions

    /// <summary>
    /// Reads numbers from just this cell (count 1). A cell holding no number, or a formula with a
    /// non-number result, gives 0.0.
    /// </summary>
    public double GetFirstNumber(int row, int column)
    {
      var xs = EnumerateNumbersInColumn(column, row, 1);
      if (xs == null || xs.Count() == 0)
        return 0.0;
      return xs.First();
    }

    /// <summary>
    /// Lazily yields numbers for rows [row, row + count): plain numbers from number runs, and
    /// number results from formula runs, each Dirty slot calculated first. Other kinds are skipped,
    /// and the scan ends at the first number or formula run starting at or after the end. Slots
    /// n..o-1 map back to rows from l onward.
    /// </summary>
    public IEnumerable<double> EnumerateNumbersInColumn(int column, int row, int count)
    {
      CellRunStore cr = Columns[column];
      int i = cr.FindRunIndex(row);
      if (i < 0)
        yield break;
      int j = row + count;
      for (int k = i; k < cr.RunCount; ++k)
      {
        RangeShift dt = cr.Runs[k];
        if (dt.Target != ValueTypeFlags.Number && dt.Target != ValueTypeFlags.Formula)
          continue;
        if (dt.OldStart >= j)
          yield break;
        int l = Math.Max(row, dt.OldStart);
        int m = Math.Min(j, dt.OldEnd);
        int n = l - dt.OldStart + dt.NewStart;
        int o = m - dt.OldStart + dt.NewStart;
        if (dt.Target == ValueTypeFlags.Number)
        {
          for (int p = n; p < o; ++p)
          {
            yield return cr.Numbers[p];
          }
        }
        else
        {
          this.FormulaStore.CalculateDirty(true);
          for (int p = n; p < o; ++p)
          {
            if (cr.Formulas[p].State == CalcState.Dirty)
            {
              int rowindex = l + p - n;
              SheetRange jd = new SheetRange();
              jd.Sheet = this;
              jd.Row = rowindex;
              jd.Column = column;
              jd.FormulaIndex = p;

              this.FormulaStore.CalculateCell(jd);
            }
            if (cr.Formulas[p].Kind == ValueKind2.Number)
              yield return cr.Formulas[p].NumberValue;
          }
        }
      }
    }

    #endregion

    #region Address ()

    public string GetDisplayText(int row, int column, bool a1Style = false, bool isLocal = false, bool forDisplay = false)
    {
      return GetFormattedText(row, column, a1Style, isLocal, forDisplay);
    }

    #endregion

    /// <summary>
    /// Flattens each dependent region into a SpanKey: Text is the sheet name, Index the row, Start
    /// the column, End the row count and Flags the column count. Readers must take the fields with
    /// that meaning.
    /// </summary>
    public IList<SpanKey> GetDependents(IntervalList regions, bool direct)
    {
      var c = new List<SpanKey>();
      foreach (var kvp in FormulaStore.GetDependents(this, regions, direct))
      {
        foreach (var aa in kvp.Value.EnumerateRegions())
        {
          SpanKey rj2;
          rj2 = default(SpanKey);
          rj2.Text = kvp.Key.Name;
          rj2.Index = aa.Row;
          rj2.Start = aa.Column;
          rj2.End = aa.RowCount;
          rj2.Flags = aa.ColumnCount;
          c.Add(rj2);
        }
      }
      return c;
    }

    //for internal code: to refresh links of formulas who ref node moved range
    public IList<SpanKey> GetDependentsFiltered(IntervalList regions, bool direct, bool includeSelf)
    {
      var dz = new List<SpanKey>();
      // Same SpanKey packing as GetDependents, over the regions FormulaStore.GetDependencyChain
      // returns.
      foreach (var kvp in FormulaStore.GetDependencyChain(this, regions, direct, includeSelf))
      {
        foreach (var aa in kvp.Value.EnumerateRegions())
        {
          SpanKey rj2;
          rj2 = default(SpanKey);
          rj2.Text = kvp.Key.Name;
          rj2.Index = aa.Row;
          rj2.Start = aa.Column;
          rj2.End = aa.RowCount;
          rj2.Flags = aa.ColumnCount;
          dz.Add(rj2);
        }
      }
      return dz;
    }

    public string GetFormula(int row, int column)
    {
      return FormulaContext.GetText2(row, column);
    }

    public RunList<string> GetFormulas(CellRange4 range)
    {
      return FormulaContext.GetStrings(range);
    }

    /// <summary>
    /// Columns past the end report None without touching any store.
    /// </summary>
    public ValueTypeFlags GetValueType(int row, int column)
    {
      if (column >= Columns.Count)
        return ValueTypeFlags.None;
      return Columns[column].GetValueKind(row);
    }

    /// <summary>
    /// Returns the raw stored value: a number, an error, shared-string text or a logical. A formula
    /// cell returns the calculator's General-formatted text rather than its typed value.
    /// User-object and spill cells give null. Sets the store's RunCursor to the run found.
    /// </summary>
    public object GetValue(int row, int column)
    {
      if (column >= ColumnCount)
        return null;

      CellRunStore cr = Columns[column];
      if (cr == null)
        return null;

      int i = cr.FindRunIndex(row);
      if (i < 0)
        return null;
      cr.RunCursor = i;
      RangeShift cs = cr.Runs[i];
      if (row < cs.OldStart)
        return null;
      int j = row - cs.OldStart + cs.NewStart;

      if (cs.Target == ValueTypeFlags.Number)
        return cr.Numbers[j];
      if (cs.Target == ValueTypeFlags.Error)
        return cr.Errors[j];
      if (cs.Target == ValueTypeFlags.Text)
      {
        int k = cr.TextIds[j];
        return SharedStrings.GetString(k);
      }
      if (cs.Target == ValueTypeFlags.Logical)
        return cr.Logicals[j];
      if (cs.Target == ValueTypeFlags.Formula)
      {
        SheetRange t = new SheetRange();
        t.Row = row;
        t.Column = column;
        t.FormulaIndex = j;

        return Calculator.GetFormattedTextAt(t, null, FormulaFormat.General, true, false);
      }
      return null;
    }

    /// <summary>
    /// Returns -1 for a cell outside the columns, an empty cell or a non-formula cell; otherwise
    /// the formula record id held in its slot.
    /// </summary>
    public int GetFormulaId(int row, int column)
    {
      if (column >= ColumnCount)
        return -1;

      CellRunStore cr = Columns[column];
      if (cr == null)
        return -1;

      int i = cr.FindRunIndex(row);
      if (i < 0)
        return -1;
      cr.RunCursor = i;
      RangeShift cs = cr.Runs[i];
      if (row < cs.OldStart)
        return -1;

      if (cs.Target != ValueTypeFlags.Formula)
        return -1;

      int j = row - cs.OldStart + cs.NewStart;

      return cr.Formulas[j].Index;
    }

    public int GetTextId(int row, int column)
    {
      if (column >= ColumnCount)
        return -1;

      CellRunStore cr = Columns[column];
      if (cr == null)
        return -1;

      int i = cr.FindRunIndex(row);
      if (i < 0)
        return -1;
      cr.RunCursor = i;
      RangeShift cs = cr.Runs[i];
      if (row < cs.OldStart)
        return -1;

      int j = row - cs.OldStart + cs.NewStart;

      if (cs.Target == ValueTypeFlags.Text)
      {
        return cr.TextIds[j];
      }
      return -1;
    }

    /// <summary>
    /// Cells inside an array-formula range are redirected to that range's top-left cell before
    /// formatting. ContainsCell takes the column first, then the row.
    /// </summary>
    public string GetFormattedText(int row, int column, bool? a1Style, bool isLocal, bool forDisplay)
    {
      int f = GetFormulaId(row, column);
      if (f < 0)
        return null;

      if (arrayFormulas.TryGetValue(f, out List<CellRange4> nv))
      {
        foreach (var nw in nv)
        {
          if (nw.ContainsCell(column, row))
          {
            row = nw.Row;
            column = nw.Column;
            break;
          }
        }
      }

      return Calculator.GetFormattedText(f, row, column, a1Style, FormulaFormat.General, true, isLocal, forDisplay);
    }

    public object GetSpillValue(int row, int column)
    {
      var c = SpillManager.GetCellValue(row, column);
      return c.ToObject(Book);
    }

    public CalcValue GetSpillCell(int row, int column)
    {
      return SpillManager.GetCellValue(row, column);
    }

    public (int, CalcValue[])[] GetSpillCells(int row, int column, int count)
    {
      return SpillManager.GetSpillValues(row, column, count);
    }

    /// <summary>
    /// Real and spill columns are read first. When they give null and dynamic references exist,
    /// SpillManager's value for the cell is used.
    /// </summary>
    public object GetCellValue(int row, int column, bool includeSpills = true)
    {
      object t = null;
      var d = this.GetColumn(column, true);
      if (d != null)
        t = d.GetValueObject(row, includeSpills);
      if (t == null && this.Calculator.HasDynamicReferences && includeSpills)
      {
        t = this.GetSpillValue(row, column);
      }

      return t;
    }

    /// <summary>
    /// Like GetValue but boxed in ObjectSlot. Rich text returns its run list instead of the plain
    /// string, user objects are resolved, and formulas go through GetFormulaSlot. Spill-run cells
    /// return their spill value. Null when nothing is stored.
    /// </summary>
    public ObjectSlot GetCellInfo(int row, int column)
    {
      if (column >= ColumnCount)
        return null;

      CellRunStore cr = Columns[column];
      if (cr == null)
        return null;

      int i = cr.FindRunIndex(row);
      if (i < 0)
        return null;
      cr.RunCursor = i;
      RangeShift cs = cr.Runs[i];
      if (row < cs.OldStart)
        return null;

      int j = row - cs.OldStart + cs.NewStart;

      if (cs.Target == ValueTypeFlags.Number)
        return new ObjectSlot(cr.Numbers[j]);
      if (cs.Target == ValueTypeFlags.Text)
      {
        int k = cr.TextIds[j];
        if (this.Book.SharedFormulas.HasRuns(k))
        {
          return new ObjectSlot(this.Book.SharedFormulas.GetRuns(k));
        }
        return new ObjectSlot(this.SharedStrings.GetString(k));
      }
      if (cs.Target == ValueTypeFlags.UserDefined)
      {
        int k = cr.UserDefinedIds[j];
        return new ObjectSlot(this.UserObjects.GetObject(k));
      }
      if (cs.Target == ValueTypeFlags.Error)
        return new ObjectSlot(cr.Errors[j]);
      if (cs.Target == ValueTypeFlags.Logical)
        return new ObjectSlot(cr.Logicals[j]);
      if (cs.Target == ValueTypeFlags.Formula)
      {
        return GetFormulaSlot(row, column, cr, j);
      }
      if (cs.Target == ValueTypeFlags.SpillValue)
      {
        var b0 = cr.GetSpillValue(row, 0);
        if (b0 != null)
          return new ObjectSlot(b0);
      }
      return null;
    }

    /// <summary>
    /// Makes no checks: the column must exist and the row must lie in a run, or the indexing
    /// throws. The row's slot is then read as a formula result.
    /// </summary>
    internal CellValue4 GetCellFormula(int row, int column, bool evaluate = true, bool recalc = false)
    {
      CellRunStore cr = Columns[column];
      int i = cr.FindRunIndex(row);
      RangeShift cs = cr.Runs[i];
      int j = cs.NewStart + row - cs.OldStart;

      return cr.GetFormulaResult(row, j, true, recalc, false);
    }

    /// <summary>
    /// Outside the Cell area, a formula whose text starts with AUTOTEXTINDEX( yields null. Dirty
    /// slots are calculated and re-read. An array result that has spilled (Info set and not IsNew)
    /// gives the Spill error; otherwise GetArrayCell's value for (row, 0, 0). Unknown kinds give
    /// 0.0.
    /// </summary>
    private ObjectSlot GetFormulaSlot(int row, int column, CellRunStore store, int index)
    {
      this.FormulaStore.CalculateDirty(true);
      CellValue4 fx = store.Formulas[index];

      if (this.Area != CellKind.Cell)
      {
        var spec = this.FormulaStore.GetCellRecord(fx.Index);
        if (spec.FormulaTextValue.StartsWith("AUTOTEXTINDEX(", StringComparison.Ordinal))
          return null;
      }

      if (fx.State == CalcState.Dirty)
      {
        SheetRange j = new SheetRange();
        j.Sheet = this;
        j.Row = row;
        j.Column = column;
        j.FormulaIndex = index;

        this.FormulaStore.CalculateCell(j);

        fx = store.Formulas[index];
      }
      var type = fx.Kind;
      int formula = fx.Index;
      if (type == ValueKind2.Number)
      {
        return new ObjectSlot(fx.GetNumber(), formula);
      }
      if (type == ValueKind2.Text)
      {
        return new ObjectSlot(this.FormulaStore.GetStringById(fx.GetInt()), formula);
      }
      if (type == ValueKind2.Logical)
      {
        return new ObjectSlot(fx.GetBool(), formula);
      }
      if (type == ValueKind2.Error)
      {
        return new ObjectSlot(fx.GetError(), formula);
      }
      if (type == ValueKind2.Array)
      {
        if (fx.Info != null && !fx.Info.IsNew) //spilled
        {
          return new ObjectSlot(CalcError.Spill, formula);
        }
        return new ObjectSlot(CellRunStore.GetArrayCell(fx, row, 0, 0).ToObject(Book), formula);
      }
      if (type == ValueKind2.UserDefined)
      {
        return new ObjectSlot(this.FormulaStore.GetCachedValue(fx.GetIndex()), fx.Index);
      }
      return new ObjectSlot(0.0d, formula);
    }

    /// <summary>
    /// Same lookup as GetCellInfo but fills raw CalcValue fields, so text and objects come back as
    /// ids. A formula is read through GetFormulaResult, and a result of any other kind becomes 0.
    /// </summary>
    public CalcValue GetCellValueData(int row, int column)
    {
      CalcValue iw = new CalcValue();
      if (column >= ColumnCount)
        return iw;

      CellRunStore cr = Columns[column];
      if (cr == null)
        return iw;

      int i = cr.FindRunIndex(row);
      if (i < 0)
        return iw;
      cr.RunCursor = i;
      RangeShift cs = cr.Runs[i];
      if (row < cs.OldStart)
        return iw;

      int j = row - cs.OldStart + cs.NewStart;

      if (cs.Target == ValueTypeFlags.Number)
      {
        iw.NumberValue = cr.Numbers[j];
        return iw;
      }
      else if (cs.Target == ValueTypeFlags.Text)
      {
        iw.TextIndex = cr.TextIds[j];
        return iw;
      }
      else if (cs.Target == ValueTypeFlags.UserDefined)
      {
        iw.UserIndex = cr.UserDefinedIds[j];
        return iw;
      }
      else if (cs.Target == ValueTypeFlags.Error)
      {
        iw.ErrorValue = cr.Errors[j];
        return iw;
      }
      else if (cs.Target == ValueTypeFlags.Logical)
      {
        iw.LogicalValue = cr.Logicals[j];
        return iw;
      }
      else if (cs.Target == ValueTypeFlags.Formula)
      {
        var fx = cr.GetFormulaResult(row, j, true, false, false);
        var type = fx.Kind;
        if (type == ValueKind2.Number)
        {
          iw.NumberValue = fx.GetNumber();
          return iw;
        }
        else if (type == ValueKind2.Text)
        {
          iw.TextIndex = fx.GetInt();
          return iw;
        }
        else if (type == ValueKind2.UserDefined)
        {
          iw.UserIndex = fx.GetIndex();
          return iw;
        }
        else if (type == ValueKind2.Logical)
        {
          iw.LogicalValue = fx.GetBool();
          return iw;
        }
        else if (type == ValueKind2.Error)
        {
          iw.ErrorValue = fx.GetError();
          return iw;
        }
        iw.NumberValue = 0.0d;
        return iw;
      }
      return iw;
    }

    /// <summary>
    /// Builds a dense [row position, column position] array, with positions following the order of
    /// the spans. Example: columns {(2, len 2), (7, len 1)} and rows {(0, len 3), (10, len 2)} give
    /// a 5x3 array, column 7 landing in array column 2 and rows 10..11 in array rows 3..4. The
    /// first column at or past Columns.Count stops the fill, leaving the rest null.
    /// </summary>
    public object[,] GetValues(IEnumerable<IndexSpan> columnSpans, IEnumerable<IndexSpan> rowSpans)
    {
      var ee = columnSpans.ToList();
      var ef = rowSpans.ToList();
      var r = ee.Sum(_ => _.Length);
      var array = new object[ef.Sum(_ => _.Length), r];

      int h = 0;
      bool m = false;
      for (int i = 0; i < ee.Count; i++)
      {
        int j = 0;
        while (j < ee[i].Length)
        {
          var ii = ee[i].Start + j;
          if (ii >= this.Columns.Count)
          {
            m = true;
            break;
          }

          var cr = this.Columns[ii];
          int n = 0;
          for (int l = 0; l < ef.Count; l++)
          {
            this.FillValueArray(ef[l].Start, ii, ef[l].Length, cr, array, n, h + j);
            n += ef[l].Length;
          }
          j++;
        }

        if (m)
          break;

        h += ee[i].Length;
      }

      return array;
    }

    /// <summary>
    /// Yields values segment by segment, each segment row by row across the span's columns.
    /// </summary>
    public IEnumerable<object> EnumerateCellValues(IEnumerable<CellRange4> ranges)
    {
      var ab = ranges as RangeList;
      if (ab == null)
      {
        ab = new RangeList();
        foreach (var b in ranges)
        {
          ab.Add(b);
        }
      }
      var c = ab.ToSet();
      for (int d = 0; d < c.Count; d++)
      {
        var e = c[d];
        int width = e.End - e.Start;
        foreach (var segment in e.Formats)
        {
          var j = this.GetValueArray(segment.Start, e.Start, segment.Length, width);
          for (int k = j.GetLowerBound(0); k <= j.GetUpperBound(0); k++)
          {
            for (int l = j.GetLowerBound(1); l <= j.GetUpperBound(1); l++)
            {
              yield return j[k, l];
            }
          }
        }
      }
    }

    // may throws exception if arguments are outof sheet's range
    public object[,] GetValueArray(int row, int column, int rowCount, int columnCount)
    {
      if (rowCount + row > 1048576)
      {
        rowCount = 1048576 - row;
      }

      if (columnCount + column > 16384)
      {
        columnCount = 16384 - column;
      }

      var h = new object[rowCount, columnCount];
      int k = column + columnCount;
      // Spill columns are built before GetColumnCount(true) is read. The end column is clipped
      // only when it passes both the real and the spill column counts.
      SpillManager.EnsureBuilt();
      if (k > ColumnCount && k > this.GetColumnCount(true))
      {
        k = Math.Min(k, this.GetColumnCount(true));
      }
      if (k <= column)
      {
        return h;
      }

      int l = k - column;
      ValueSegment[] o = new ValueSegment[l];
      int p = row + rowCount;
      int ss = row;
      int q = p;
      while (true)
      {
        bool r = false;
        for (int t = 0; t < l; t++)
        {
          ValueSegment ja = o[t];
          if (ja == null || ja.Length <= ss)
          {
            int ta = column + t;
            var cr = GetColumn(ta, true);
            if (cr != null)
            {
              ja = cr.GetBlock(ss, out int vw, out int w);
              if (q > w)
                q = w;
              if (ja != null)
              {
                // Each segment is attached to the table its values index into (string table,
                // object table, book or this sheet) before GetItem is used on it.
                if (ja is LookupSegment)
                {
                  ((LookupSegment)ja).SetLookup(Book.StringTable);
                }
                else if (ja is CellSegment)
                {
                  ((CellSegment)ja).Attach(this, ta);
                }
                else if (ja is ColumnSegment)
                {
                  ((ColumnSegment)ja).Attach(Book);
                }
                else if (ja is StringTableSegment)
                {
                  ((StringTableSegment)ja).SetTable(Book.ObjectTable);
                }
                r = true;
              }
              o[t] = ja;
            }
          }
          else
          {
            if (q > ja.Length)
              q = ja.Length;
            r = true;
          }
        }

        // r stays false when no column produced a segment, and that band's rows are left null.
        if (r)
        {
          for (int x = ss; x < q; x++)
          {
            for (int y = 0; y < l; y++)
            {
              ValueSegment z = o[y];
              if (z != null)
              {
                h[x - row, y] = z.GetItem(x);
              }
            }
          }
        }

        if (q >= p)
          break;

        ss = q;
        q = p;
      }

      return h;
    }

    // may throws exception if arguments are outof sheet's range
    public void FillValueRow(int row, int column, int columnCount, object[] values)
    {
      int e = Math.Min(column + columnCount, ColumnCount);
      if (e <= column)
      {
        return;
      }

      int f = e - column;
      ValueSegment[] i = new ValueSegment[f];
      bool k = false;
      for (int ja = 0; ja < f; ja++)
      {
        ValueSegment l = i[ja];
        if (l == null || l.Length <= row)
        {
          int m = column + ja;
          CellRunStore cr = this.Columns[m];
          if (cr != null)
          {
            l = cr.GetBlock(row, out int vw, out int w);
            if (l != null)
            {
              if (l is LookupSegment)
              {
                ((LookupSegment)l).SetLookup(Book.StringTable);
              }
              else if (l is CellSegment)
              {
                ((CellSegment)l).Attach(this, m);
              }
              else if (l is StringTableSegment)
              {
                ((StringTableSegment)l).SetTable(Book.ObjectTable);
              }
              k = true;
            }
            i[ja] = l;
          }
        }
        else
        {
          k = true;
        }
      }

      if (k)
      {
        for (int index = 0; index < f; index++)
        {
          ValueSegment x = i[index];
          if (x != null)
          {
            values[index] = x.GetItem(row);
          }
          else
          {
            values[index] = null;
          }
        }
        for (int index = f; index < values.Length; index++)
        {
          values[index] = null;
        }
      }
      else
      {
        Array.Clear(values, 0, values.Length);
      }
    }

    /// <summary>
    /// A cell counts when GetValue returns non-null, so user objects and spill-run cells are not
    /// seen. This costs rowCount x columnCount GetValue calls.
    /// </summary>
    public bool HasValueInRange(int row, int column, int rowCount, int columnCount)
    {
      for (int i = row; i < row + rowCount; i++)
        for (int j = column; j < column + columnCount; j++)
        {
          if (this.GetValue(i, j) != null)
            return true;
        }
      return false;
    }

    /// <summary>
    /// Writes rows [row, row + count) of one column into values[index - row + rowOffset,
    /// columnIndex]. Rows without a run are left untouched rather than nulled. Texts and objects
    /// are resolved, spill cells take the first array value, and Dirty formulas are calculated one
    /// by one. RunCursor follows the run being read.
    /// </summary>
    public void FillValueArray(int row, int column, int count, CellRunStore store, object[,] values, int rowOffset, int columnIndex)
    {
      int h = store.FindRunIndex(row);
      if (h < 0)
        return;
      int index = row;
      int j = row + count;
      int k = h;
      for (; k < store.RunCount; k++)
      {
        store.RunCursor = k;
        RangeShift fx = store.Runs[k];
        index = Math.Max(index, fx.OldStart);
        if (index >= j)
          return;

        int m = Math.Min(fx.OldEnd, j);
        for (; index < m; index++)
        {
          int n = index - row + rowOffset;
          int o = index - fx.OldStart + fx.NewStart;
          if (fx.Target == ValueTypeFlags.Number)
          {
            values[n, columnIndex] = store.Numbers[o];
            continue;
          }
          if (fx.Target == ValueTypeFlags.Text)
          {
            int p = store.TextIds[o];
            values[n, columnIndex] = this.SharedStrings.GetString(p);
            continue;
          }
          if (fx.Target == ValueTypeFlags.UserDefined)
          {
            int p = store.UserDefinedIds[o];
            values[n, columnIndex] = this.UserObjects.GetObject(p);
            continue;
          }
          if (fx.Target == ValueTypeFlags.Logical)
          {
            values[n, columnIndex] = store.Logicals[o];
            continue;
          }
          if (fx.Target == ValueTypeFlags.Error)
          {
            values[n, columnIndex] = store.Errors[o];
            continue;
          }
          if (fx.Target == ValueTypeFlags.SpillValue)
          {
            var v = store.GetArrayValues(index, 1, false);
            if (v != null)
              values[n, columnIndex] = v[0].Item2[0].ToBoxedValue(this.Book);
            continue;
          }
          if (fx.Target != ValueTypeFlags.Formula)
            continue;
          this.FormulaStore.CalculateDirty(true);
          CellValue4 dy = store.Formulas[o];
          if (dy.State == CalcState.Dirty)
          {
            SheetRange jd = new SheetRange();
            jd.Sheet = this;
            jd.Row = index;
            jd.Column = column;
            jd.FormulaIndex = o;

            this.FormulaStore.CalculateCell(jd);

            dy = store.Formulas[o];
          }
          var q = dy.Kind;
          if (q == ValueKind2.Number)
          {
            values[n, columnIndex] = dy.GetNumber();
            continue;
          }
          if (q == ValueKind2.Text)
          {
            int p = dy.GetInt();
            values[n, columnIndex] = this.FormulaStore.GetStringById(p);
            continue;
          }
          if (q == ValueKind2.Logical)
          {
            values[n, columnIndex] = dy.GetBool();
            continue;
          }
          if (q == ValueKind2.Error)
          {
            values[n, columnIndex] = dy.GetError();
            continue;
          }
          if (q == ValueKind2.UserDefined)
          {
            var r = dy.GetIndex();
            values[n, columnIndex] = this.FormulaStore.GetCachedValue(r);
            continue;
          }
          if (q == ValueKind2.Array)
          {
            values[n, columnIndex] = store.GetValue(index);
            continue;
          }
          values[n, columnIndex] = 0.0d;
        }
      }
      return;
    }

    internal CellRange4 GetRangeOverlap(CellRange4 range)
    {
      return RangeManager.ExpandRange(range);
    }

    internal CellRange4? FindRange(int row, int column)
    {
      return RangeManager.GetRangeOrNull(row, column);
    }

    internal void RemoveRanges(IEnumerable<CellRange4> ranges)
    {
      RangeManager.RemoveRanges(ranges);
    }

    internal void ResetRanges()
    {
      RangeManager.RemoveDuplicates();
    }

    public void SetNumber(int row, int column, double value)
    {
      SetNumbers(row, column, 1, 1, value);
    }

    public void SetBoolean(int row, int column, bool value)
    {
      SetBooleans(row, column, 1, 1, value);
    }

    public void SetText(int row, int column, string text, bool forceSave)
    {
      SetTexts(row, column, 1, 1, text, false);
    }

    public int SetTextValue(int row, int column, string text)
    {
      return SetTexts(row, column, 1, 1, text, false);
    }

    /// <summary>
    /// The joined plain text is stored with forceSave set, and the runs are attached to the id that
    /// comes back.
    /// </summary>
    public int SetRichText(int row, int column, List<RichTextRun> runs)
    {
      string gf = JoinRichText(runs);
      int d = SetTexts(row, column, 1, 1, gf, true);
      this.Book.SharedFormulas.SetRuns(d, runs);
      return d;
    }

    /// <summary>
    /// Concatenates the run texts in order; an empty list gives an empty string.
    /// </summary>
    internal static string JoinRichText(List<RichTextRun> runs)
    {
      string text = "";
      foreach (RichTextRun run in runs)
      {
        text += run.Text;
      }
      return text;
    }

    public void SetError(int row, int column, CalcError error)
    {
      SetErrors(row, column, 1, 1, error);
    }

    /// <summary>
    /// A null formula is ignored. Surrounding blanks and one leading '=' are removed, and the text
    /// is parsed into a formula id anchored at (row, column) that fills the single cell.
    /// EnsureWritable throws for negative positions and for a cell inside a multi-cell array
    /// formula.
    /// </summary>
    public void SetFormula(int row, int column, string formula, bool r1c1Style, bool localized)
    {
      if (formula == null)
        return;
      EnsureWritable(row, column, 1, 1);
      formula = formula.Trim();
      if (formula.StartsWith("=", StringComparison.Ordinal))
      {
        formula = formula.Substring(1);
      }

      int f = Calculator.ParseFormulaIntoIndex(formula, new IntPair() { First = row, Second = column }, r1c1Style, localized, true, true, FormulaContext3.General);
      Columns[column].FillFormulaIds(row, 1, f);
      CommitRange(row, column, 1, 1, false);
      ResetSpills();
    }

    /// <summary>
    /// Parses formula once against all ranges and writes the resulting ids, anchored at the first
    /// range's top-left, or at anchor when it is non-empty. Returns null for no ranges, for a null,
    /// empty or '=' formula, or when no writable cells remain.
    /// </summary>
    public RunList<int> SetArrayFormula(IEnumerable<CellRange4> ranges, string formula, bool r1c1Style, bool localized, bool? dynamicArray, out string parsedText, out string errorText, CellRange4 anchor = default(CellRange4))
    {
      parsedText = null;
      errorText = null;
      if (!ranges.Any() || formula == null)
        return null;
      foreach (var range in ranges)
      {
        CheckArrayFormulas(range.Row, range.Column, range.RowCount, range.ColumnCount);
      }

      formula = formula.Trim();
      if (string.IsNullOrEmpty(formula) || formula == "=")
        return null;
      if (formula.StartsWith("=", StringComparison.Ordinal))
      {
        formula = formula.Substring(1);
      }

      var ob = ranges.First();
      int rowindex = ob.Row;
      int colindex = ob.Column;
      if (!anchor.IsEmpty)
      {
        rowindex = anchor.Row;
        colindex = anchor.Column;
      }

      var regions = new IntervalList();
      foreach (var range in ranges)
        regions.AddRegion(range);
      // A tracked range touching the target is reduced to its top-left cell when that cell is part
      // of the target, and removed entirely otherwise, so covered cells receive no formula.
      // Example: a tracked range anchored at (2, 1) inside the target keeps only (2, 1).
      foreach (var ee in GetRangesIntersecting(regions.Bounds))
      {
        var ep = new CellRange4(ee.Row, ee.Column, 1, 1);
        if (regions.Intersects(ep))
        {
          regions.TryClearRegion(ee);
          regions.AddRegion(ep);
        }
        else
        {
          regions.TryClearRegion(ee);
        }
      }

      if (!regions.IsEmpty)
      {
        var cg = regions.Bounds;
        EnsureWritable(cg.Row, cg.Column, cg.RowCount, cg.ColumnCount, false);

        var fi = Calculator.ParseFormula(formula, new IntPair() { First = rowindex, Second = colindex }, regions, r1c1Style, localized, true, true, dynamicArray, out parsedText, out errorText);
        // ParseFormula can give different cells different ids; each id is filled over the cells
        // grouped under it.
        foreach (var pair in fi.GroupByValue())
          SetFormulaIds(pair.Value, pair.Key);

        CommitRange(cg.Row, cg.Column, cg.RowCount, cg.ColumnCount, false);

        ResetSpills();
        return fi;
      }

      return null;
    }

    /// <summary>
    /// formula must not be null, because Trim would throw. Any intersection with a tracked range is
    /// refused with NotSupportedException. A single cell inside an existing array range is widened
    /// to that whole range, so editing one cell replaces the entire array.
    /// </summary>
    public int SetArrayFormulaRange(CellRange4 range, string formula, bool r1c1Style, bool localized, out string errorText)
    {
      errorText = null;
      formula = formula.Trim();
      if (string.IsNullOrEmpty(formula) || formula == "=")
        return -1;
      if (formula.StartsWith("=", StringComparison.Ordinal))
      {
        formula = formula.Substring(1);
      }

      if (GetRangesIntersecting(range).Any())
      {
        throw new NotSupportedException(ResourceStrings.ExceptionDataArrayFormulaWithMergeCell2);
      }

      if (range.RowCount == 1 && range.ColumnCount == 1)
        foreach (var nv in arrayFormulas.Values)
        {
          foreach (var nw in nv)
          {
            if (nw.Contains(range))
            {
              range = nw;
              break;
            }
          }
        }

      EnsureWritable(range.Row, range.Column, range.RowCount, range.ColumnCount, true);

      int f;
      // Parse failures are rethrown with the range's text added to the message.
      try {
        f = Calculator.ParseArrayFormula(formula, range, false, r1c1Style, localized, true, out errorText);
      } catch (InvalidFormulaException e2) {
        throw new InvalidFormulaException("The array formula in " + range.ToString() + " is invalid! [" + e2.Message + "]");
      }

      //update sheet
      var g = new IntervalList();
      g.AddRegion(range);
      SetFormulaIds(g, f);

      //record old
      RemoveArrayRanges(range.Row, range.Column, range.RowCount, range.ColumnCount);
      // The intersecting old records were removed just above, after the ids were written. The new
      // range is recorded only now, and CommitRange is told not to remove arrays, so the record
      // just added survives.
      List<CellRange4> list = null;
      if (!arrayFormulas.TryGetValue(f, out list))
      {
        list = new List<CellRange4>();
        arrayFormulas.Add(f, list);
      }
      list.Add(range);

      CommitRange(range.Row, range.Column, range.RowCount, range.ColumnCount, false, false);
      return f;
    }

    /// <summary>
    /// Returns the rows of one column that may take a value: the requested rows minus cells covered
    /// by tracked ranges, except the top-left cell of ranges anchored in this column. Example: rows
    /// 0..9, one range anchored here on rows 3..5 and another anchored further left on rows 7..8
    /// leave rows 0..3, 6 and 9.
    /// </summary>
    private RangeSet GetWritableRows(int row, int rowCount, int column)
    {
      RangeSet r3 = new RangeSet();
      r3.InsertMerge(row, rowCount);
      foreach (var nw in GetRangesIntersecting(new CellRange4(row, column, rowCount, 1)))
      {
        if (nw.Column != column)
        {
          r3.Excise(nw.Row, nw.RowCount);
        }
        else if (nw.RowCount > 1)
        {
          r3.Excise(nw.Row + 1, nw.RowCount - 1);
        }
      }
      return r3;
    }

    /// <summary>
    /// Each Set* method below writes one value over the writable rows of every column in the block.
    /// CommitRange then invalidates the calculator index over the whole block.
    /// </summary>
    public void SetNumbers(int row, int column, int rowCount, int columnCount, double value)
    {
      EnsureWritable(row, column, rowCount, columnCount, true);

      for (int i = column; i < column + columnCount; i++)
      {
        foreach (var rj in GetWritableRows(row, rowCount, i))
          Columns[i].FillNumber(rj.Start, rj.Length, value);
      }
      CommitRange(row, column, rowCount, columnCount, true);
    }

    public void SetBooleans(int row, int column, int rowCount, int columnCount, bool value)
    {
      EnsureWritable(row, column, rowCount, columnCount, true);
      for (int i = column; i < column + columnCount; i++)
      {
        foreach (var rj in GetWritableRows(row, rowCount, i))
          Columns[i].FillLogical(rj.Start, rj.Length, value);
      }
      CommitRange(row, column, rowCount, columnCount, true);
    }

    public void SetErrors(int row, int column, int rowCount, int columnCount, CalcError value)
    {
      EnsureWritable(row, column, rowCount, columnCount, true);
      for (int i = column; i < column + columnCount; i++)
      {
        foreach (var rj in GetWritableRows(row, rowCount, i))
          Columns[i].FillError(rj.Start, rj.Length, value);
      }
      CommitRange(row, column, rowCount, columnCount, true);
    }

    /// <summary>
    /// One object id is added and shared by every cell of the block.
    /// </summary>
    public int SetObjects(int row, int column, int rowCount, int columnCount, object value)
    {
      EnsureWritable(row, column, rowCount, columnCount, true);

      int f = this.UserObjects.Add(value, 1);

      for (int i = column; i < column + columnCount; i++)
      {
        foreach (var rj in GetWritableRows(row, rowCount, i))
          Columns[i].FillUserDefined(rj.Start, rj.Length, f);
      }
      CommitRange(row, column, rowCount, columnCount, true);
      return f;
    }

    /// <summary>
    /// A null text clears the block and returns -1. Otherwise the string is added once and its id
    /// is returned.
    /// </summary>
    public int SetTexts(int row, int column, int rowCount, int columnCount, string text, bool forceSave = false)
    {
      if (text == null)
      {
        ClearRange(row, column, rowCount, columnCount);
        return -1;
      }

      EnsureWritable(row, column, rowCount, columnCount, true);

      int g = this.SharedStrings.Add(text, forceSave, false);

      for (int i = column; i < column + columnCount; i++)
      {
        foreach (var rj in GetWritableRows(row, rowCount, i))
          Columns[i].FillText(rj.Start, rj.Length, g);
      }
      CommitRange(row, column, rowCount, columnCount, true);
      return g;
    }

    /// <summary>
    /// Scalars go into every range. Arrays of rank above 2 are refused; a one-element 1-D array
    /// acts as its element, and an empty one does nothing. Larger arrays are clipped to the largest
    /// range size, built into column stores per range and copied in. Number formats are collected
    /// across ranges and applied once at the end.
    /// </summary>
    public void SetValues(IEnumerable<CellRange4> ranges, object value, bool parse, bool respectFormat)
    {
      if (!(value is Array))
      {
        foreach (var rf in ranges)
        {
          this.SetObjectValue(rf.Row, rf.Column, rf.RowCount, rf.ColumnCount, value, parse, respectFormat);
        }
      }
      else
      {
        var d = (Array)value;
        int e = d.Rank;
        if (e > 2)
        {
          throw new NotSupportedException(ResourceStrings.ExceptionDataWrongRankOfArray2);
        }
        if (e == 1 && d.GetLength(0) <= 1)
        {
          if (d.GetLength(0) == 1)
          {
            var f = d.GetValue(0);
            foreach (var rf in ranges)
            {
              this.SetObjectValue(rf.Row, rf.Column, rf.RowCount, rf.ColumnCount, f, parse, respectFormat);
            }
          }
          return;
        }

        // Largest row and column counts over all ranges. Example: ranges 3x2 and 5x1 with a 4x4
        // array give g = min(4, 5) = 4 and h = min(4, 2) = 2. SetColumnBlocks then clips per
        // range, writing 3x2 and 4x1.
        int g = 0; // row
        int h = 0; // col
        foreach (var rf in ranges)
        {
          if (g < rf.RowCount)
            g = rf.RowCount;
          if (h < rf.ColumnCount)
            h = rf.ColumnCount;
        }

        var i = new RunList<string>();
        if (e == 2)
        {
          g = Math.Min(d.GetLength(0), g);
          h = Math.Min(d.GetLength(1), h);
          if (g == 0 || h == 0)
            return;
          var j = new RunList<string>();
          foreach (var rf in ranges)
          {
            // Columns are rebuilt for each range because parsing and format choices read the
            // target cells' current formats.
            var k = this.BuildColumns(d, rf, g, h, parse, j);
            this.SetColumnBlocks(rf, k, g);
          }

          i.Overlay(j);
        }
        else if (e == 1)
        {
          if (h == 1)
          {
            g = Math.Min(d.GetLength(0), g);
            //1d column
            var j = new RunList<string>();
            foreach (var rf in ranges)
            {
              var k = this.BuildSingleColumn(d, rf, g, parse, j);
              var l = new List<CellRunStore>();
              l.Add(k);
              this.SetColumnBlocks(rf, l, g);
            }

            i.Overlay(j);
          }
          else
          {
            //1d row
            foreach (var rf in ranges)
            {
              // A 1-D array over several columns is treated as a row: element i fills column i of
              // each range, repeated down all its rows, up to the range width.
              h = Math.Min(d.GetLength(0), rf.ColumnCount);
              for (int colindex = 0; colindex < h; colindex++)
              {
                var f = d.GetValue(colindex);
                this.SetObjectValue(rf.Row, rf.Column + colindex, rf.RowCount, 1, f, parse, respectFormat);
              }
            }
          }

        }

        if (!i.IsEmpty)
          this.Book.Book.ApplyNumberFormats(this.Index, i);
      }
    }

    /// <summary>
    /// Copies the first e rows of the first d blocks into consecutive columns from range.Column; d
    /// and e are clipped to both the range and the data.
    /// </summary>
    public void SetColumnBlocks(CellRange4 range, IList<CellRunStore> blocks, int rowCount)
    {
      int d = Math.Min(range.ColumnCount, blocks.Count);
      int e = Math.Min(range.RowCount, rowCount);
      this.EnsureWritable(range.Row, range.Column, e, d, true);
      for (int f = 0; f < d; f++)
      {
        blocks[f].CopyRangeTo(columns[range.Column + f], range.Row, 0, e);
      }

      this.CommitRange(range.Row, range.Column, e, d, true);
    }

    /// <summary>
    /// Buffered single-cell write. A cell inside a multi-cell array formula throws
    /// InvalidOperationException. The value goes into the column's RunStore. When an Add call
    /// returns false, CommitPending flushes all buffers and the loop retries. The first value
    /// stored in a batch registers this sheet with the book.
    /// </summary>
    public void SetValue(int row, int column, object value, int depth = 0)
    {
      // this method is used by Cell.Value and Range.Values
      if (arrayFormulas.Count > 0)
      {
        foreach (var f in arrayFormulas)
        {
          foreach (CellRange4 g in f.Value)
          {
            if (g.ContainsCell(column, row))
            {
              if (g.RowCount > 1 || g.ColumnCount > 1)
              {
                throw new InvalidOperationException();
              }
            }
          }
        }
      }
      while (true)
      {
        // pendingCount is 0 at the start of a fresh batch, including the retry after CommitPending
        // has emptied the buffers.
        bool first = pendingCount == 0;

        if (column >= pendingCount)
        {
          if (pendingCells == null)
          {
            pendingCells = new RunStore[column + 1];
          }
          else if (column >= pendingCells.Length)
          {
            // Grows to at least column + 1, otherwise to double the length capped at 16384
            // entries. Example: length 10 and column 12 give 20; length 10000 and column 12000
            // give 16384.
            RunStore[] i = new RunStore[Math.Max(column + 1, Math.Min(pendingCells.Length * 2, 16384))];
            Array.Copy(pendingCells, i, pendingCells.Length);
            pendingCells = i;
          }
          pendingCount = column + 1;
        }

        RunStore j = pendingCells[column];
        if (j == null)
        {
          j = new RunStore();
          pendingCells[column] = j;
        }

        bool v = true;
        if (value is int)
        {
          v = j.AddNumber(row, (int)value);
        }
        else if (value is double)
        {
          v = j.AddNumber(row, (double)value);
        }
        else if (value is string)
        {
          // Parsing is on when book.IsAutoCalc is true. A leading apostrophe is removed, turns
          // parsing off and sets the cell's quote prefix.
          bool k = this.book.IsAutoCalc;
          string l = (string)value;
          if (l.StartsWith("'", StringComparison.Ordinal))
          {
            l = l.Substring(1);
            k = false;
            this.FormulaContext.SetQuotePrefix(row, column, true);
          }
          if (k)
          {
            object o = this.ParseValue(l, out string n);
            if (o is double)
            {
              // For a parsed number the cell's display text decides. "@" keeps the original text,
              // and "0" stores the bare number. Any other display text stores the number and
              // passes a non-General detected format to FormulaContext.SetFormula.
              string i = this.FormulaContext.GetDisplayText(row, column);
              if (string.Equals(i, "@"))
              {
                v = this.AddTextValue(row, j, l);
              }
              else if (string.Equals(i, "0"))
              {
                v = j.AddNumber(row, (double)o);
              }
              else
              {
                v = j.AddNumber(row, (double)o);
                if (v && !string.IsNullOrEmpty(n) && !string.Equals(n, "General"))
                {
                  this.FormulaContext.SetFormula(row, column, n);
                }
              }
            }
            else if (o is string)
            {
              v = this.AddTextValue(row, j, o as string);
            }
            else if (o is bool)
            {
              v = j.AddLogical(row, (bool)o);
            }
            else if (o is CalcError)
            {
              v = j.AddError(row, (CalcError)o);
            }
            else if (o == null)
            {
              v = j.AddBlank(row);
            }
            else
            {
              int p = this.UserObjects.Add(value, 1);
              v = j.AddUserDefined(row, p);
            }
          }
          else
          {
            // When the plain id already carries rich-text runs, Add is called again with both
            // flags true and that second id is stored.
            int q = this.SharedStrings.Add(l, false, false);
            if (this.book.SharedFormulas.HasRuns(q))
            {
              q = this.SharedStrings.Add(l, true, true);
            }

            v = j.AddText(row, q);
          }
        }
        else if (value is short || value is sbyte || value is long || value is uint || value is ushort || value is byte || value is ulong || value is float || value is decimal)
        {
          // Other numeric types become double. long, ulong and decimal values beyond 2^53 in
          // magnitude lose precision in the conversion.
          v = j.AddNumber(row, Convert.ToDouble(value));
        }
        else if (value is bool)
        {
          v = j.AddLogical(row, (bool)value);
        }
        else if (value is DateTime)
        {
          // A format is set only when the cell's current format does not already read the serial
          // as a DateTime. Convert.ToInt32 rounds to nearest, so equality holds exactly when the
          // serial is whole, which picks FormatCodes[13]. A serial with a time part picks
          // FormatCodes[21].
          double r = DateSerial.DateTimeToSerial((DateTime)value);
          v = j.AddNumber(row, r);
          if (v)
          {
            string s = this.FormulaContext.GetDisplayText(row, column);
            if (this.FormulaContext.CreateValue(s, r) != ParsedValueKind.DateTime)
            {
              if (r == Convert.ToInt32(r))
              {
                this.FormulaContext.SetFormula(row, column, this.Book.Culture.FormatCodes[13]); //code2 "YYYY/MM/DD"
              }
              else
              {
                this.FormulaContext.SetFormula(row, column, this.Book.Culture.FormatCodes[21]); //code2 "yyyy/MM/dd h:mm"
              }
            }
          }
        }
        else if (value is TimeSpan)
        {
          // TimeSpans are stored as TotalDays, so 1.5 hours is 0.0625. They get FormatCodes[20]
          // unless the current format already reads the value as a TimeSpan.
          v = j.AddNumber(row, ((TimeSpan)value).TotalDays);
          if (v)
          {
            if (this.FormulaContext.CreateValue(this.FormulaContext.GetText2(row, column), ((TimeSpan)value).TotalDays) != ParsedValueKind.TimeSpan)
            {
              this.FormulaContext.SetFormula(row, column, this.Book.Culture.FormatCodes[20]); //code3 "h:mm:ss"
            }
          }
        }
        else if (value is CalcError)
        {
          v = j.AddError(row, (CalcError)value);
        }
        else if (value is char)
        {
          // A char is stored as its UTF-16 code value, for example 'A' as 65.
          v = j.AddNumber(row, (char)value);
        }
        else if (value == null)
        {
          v = j.AddBlank(row);
        }
        else if (value is Array && depth < 2)
        {
          // Arrays are unwrapped to their first element, adding each array's rank to depth.
          // Example: an object[] whose first element is an int[,]. Depth goes 0 to 1, then the
          // int[,] takes it to 3, past 2. The int[,] itself is then passed on and stored as a user
          // object.
          Array t3 = (Array)value;
          object t = null;
          int u = t3.Rank;
          depth += u;
          if (depth > 2)
            t = t3;
          else
          {
            if (t3.Length > 0)
            {
              if (u == 1)
              {
                t = t3.GetValue(t3.GetLowerBound(0));
              }
              else if (u == 2)
              {
                t = t3.GetValue(t3.GetLowerBound(0), t3.GetLowerBound(1));
              }
              else
              {
                t = t3;
              }
            }
          }
          this.SetValue(row, column, t, depth);
        }
        else
        {
          int n = this.UserObjects.Add(value, 1);
          v = j.AddUserDefined(row, n);
        }

        // After a stored value, the first value of a batch registers the sheet and returns; later
        // values simply leave the loop.
        if (v)
        {
          if (!first)
            break;
          this.book.RegisterSheet(this);
          return;
        }
        this.CommitPending();
      }
    }

    /// <summary>
    /// Same id choice as SetValue's unparsed text path: a plain id that already has rich-text runs
    /// is replaced by the id from a second Add with both flags true.
    /// </summary>
    private bool AddTextValue(int row, RunStore store, string text)
    {
      int i = SharedStrings.Add(text, false, false);
      if (book.SharedFormulas.HasRuns(i))
      {
        i = SharedStrings.Add(text, true, true);
      }
      return store.AddText(row, i);
    }

    public void ResetBook()
    {
      this.book.RunPendingUpdates();
    }

    /// <summary>
    /// Flushes the buffers into the column stores inside a calc scope, guarded against reentry.
    /// Buffered cells covered by tracked ranges are dropped first, except each range's top-left
    /// cell. Columns and RowCount are grown to fit and the buffers copied. Both buffer fields are
    /// reset, then FormulaContext.ApplyFormat runs over the written cells.
    /// </summary>
    internal void CommitPending()
    {
      if (committing)
        return;
      committing = true;
      using (this.Book.CalcEngine.CreateCalcScope(false, false))
      {
        this.ResetSpills();
        try
        {
          IntervalList nw = new IntervalList();
          for (int i = 0; i < pendingCount; i++)
          {
            RunStore j = pendingCells[i];
            if (j != null)
            {
              RangeSet k = j.ToRunIndex();
              if (k != null)
              {
                nw.Add(new TextSpan() { Start = i, Length = 1, Formats = k }, true);
              }
            }
          }

          // RangeManager.Index maps cells to positions in ArrayRanges; intersecting it with the
          // buffered cells finds covered cells that received values. Example: a tracked range on
          // rows 2..4 of column 1, with values buffered at (2,1) and (3,1), keeps (2,1) and drops
          // (3,1).
          var l = RangeManager.Index.Clone();
          if (!l.IsEmpty)
          {
            l.IntersectWithRanges(nw.Clone());
            if (!l.IsEmpty)
            {
              var m = new IntervalList();
              foreach (var n in l.DistinctValues())
              {
                var c2 = ArrayRanges[n];
                c2.RowCount = 1;
                c2.ColumnCount = 1;
                m.AddRegion(c2);
              }
              l.SubtractRanges(m);
              if (!l.IsEmpty)
              {
                IntervalList o = l.ToRanges();
                foreach (var nw2 in o.EnumerateRegions())
                {
                  for (int p = nw2.FirstColumn; p < nw2.EndColumn; p++)
                  {
                    RunStore j = pendingCells[p];
                    if (j != null)
                      j.ClearRange(nw2.Row, nw2.RowCount);
                  }
                }
                nw.ExceptWith(o);
              }
            }
          }

          if (!nw.IsEmpty)
          {
            // The last span's End is taken as the column count needed, and the largest row-segment
            // End as the row count.
            int n = nw[nw.Count - 1].End;

            int r = 0;
            foreach (var s in nw)
            {
              int c = s.Formats.Count;
              if (c > 0)
              {
                int t = s.Formats[c - 1].End;
                if (t > r)
                  r = t;
              }
            }
            if (this.columns.Count < n)
            {
              int count = n - this.columns.Count;
              for (int i = 0; i < count; ++i)
              {
                this.columns.Add(new CellRunStore());
              }
            }
            if (this.RowCount < r)
            {
              this.RowCount = r;
            }
            for (int i = 0; i < n; i++)
            {
              RunStore j = pendingCells[i];
              if (j != null)
                j.CopyRunsTo(columns[i]);
            }
            pendingCells = null;
            pendingCount = 0;
            this.FormulaContext.ApplyFormat(nw);
          }
          else
          {
            pendingCells = null;
            pendingCount = 0;
          }
        }
        finally
        {
          committing = false;
        }
      }
    }

    /// <summary>
    /// Each output column is one dense store: a single Number run from row 0 over rowCount rows,
    /// with slots starting at 0. Example: a 3x2 array yields two stores, each with Numbers of
    /// length 3 and one run (OldStart 0, Length 3).
    /// </summary>
    private List<CellRunStore> BuildDoubleColumns(double[,] values, int rowCount, int columnCount)
    {
      var l = new List<CellRunStore>();
      for (int d = 0; d < columnCount; d++)
      {
        var rm = new CellRunStore();
        l.Add(rm);
        var f = new double[rowCount];
        for (int e = 0; e < rowCount; e++)
        {
          f[e] = values[e, d];
        }
        rm.Numbers = f;
        rm.NumberCount = rowCount;
        var rl = new RangeShift();
        rl.NewStart = 0;
        rl.Length = rowCount;
        rl.Target = ValueTypeFlags.Number;
        rl.OldStart = 0;
        rm.Runs = new RangeShift[1];
        rm.Runs[0] = rl;
        rm.RunCount = 1;
      }
      return l;
    }

    /// <summary>
    /// Same layout as BuildDoubleColumns, with each float widened to double.
    /// </summary>
    private List<CellRunStore> BuildFloatColumns(float[,] values, int rowCount, int columnCount)
    {
      var l = new List<CellRunStore>();
      for (int d = 0; d < columnCount; d++)
      {
        var rm = new CellRunStore();
        l.Add(rm);
        var f = new double[rowCount];
        for (int e = 0; e < rowCount; e++)
        {
          f[e] = (double)values[e, d];
        }

        rm.Numbers = f;
        rm.NumberCount = rowCount;
        var rl = new RangeShift();
        rl.NewStart = 0;
        rl.Length = rowCount;
        rl.Target = ValueTypeFlags.Number;
        rl.OldStart = 0;
        rm.Runs = new RangeShift[1];
        rm.Runs[0] = rl;
        rm.RunCount = 1;
      }
      return l;
    }

    /// <summary>
    /// Same layout as BuildDoubleColumns, with each int converted to double.
    /// </summary>
    private List<CellRunStore> BuildIntColumns(int[,] values, int rowCount, int columnCount)
    {
      var l = new List<CellRunStore>();
      for (int d = 0; d < columnCount; d++)
      {
        var rm = new CellRunStore();
        l.Add(rm);
        var f = new double[rowCount];
        for (int e = 0; e < rowCount; e++)
        {
          f[e] = (double)values[e, d];
        }
        rm.Numbers = f;
        rm.NumberCount = rowCount;
        var rl = new RangeShift();
        rl.NewStart = 0;
        rl.Length = rowCount;
        rl.Target = ValueTypeFlags.Number;
        rl.OldStart = 0;
        rm.Runs = new RangeShift[1];
        rm.Runs[0] = rl;
        rm.RunCount = 1;
      }
      return l;
    }

    /// <summary>
    /// Builds one store per column from an object array. Numbers are stored directly. Other values
    /// are de-quoted, converted (parsed when parse is set) and placed by type, and formats are
    /// collected into formats rather than applied.
    /// </summary>
    private List<CellRunStore> BuildObjectColumns(object[,] values, CellRange4 target, int rowCount, int columnCount, bool parse, RunList<string> formats)
    {
      var l = new List<CellRunStore>();
      RunList<int> alignments = this.FormulaContext.GetIndices();
      // hal records whether the index list from FormulaContext.GetIndices covers any target cell;
      // the per-cell index value is read only when it does.
      bool hal = alignments.Intersects(target);
      for (int f = 0; f < columnCount; f++)
      {
        var rm = new CellRunStore();
        l.Add(rm);
        for (int g = 0; g < rowCount; g++)
        {
          var h = values[g, f];
          if (h is double)
          {
            rm.SetNumberAt(g, (double)h, rowCount);
          }
          else if (h is int)
          {
            rm.SetNumberAt(g, (int)h, rowCount);
          }
          else
          {
            bool bb = parse;
            string calcedFormat = this.FormulaContext.GetDisplayText(target.Row + g, target.Column + f);

            if (h is string)
            {
              string ff = (string)h;
              if (ff.StartsWith("'", StringComparison.Ordinal))
              {
                h = ff.Substring(1);
                bb = false;
                this.FormulaContext.SetQuotePrefix(target.Row + g, target.Column + f, true);
              }
            }
            var su = h;
            h = this.ConvertValue(h, bb, out string r, out bool u);
            if (h is double)
            {
              if (su is string && string.Equals(calcedFormat, "@"))
              {
                rm.SetTextAt(g, this.SharedStrings.Add((string)su, false, false), rowCount);
              }
              else
              {
                rm.SetNumberAt(g, (double)h, rowCount);
                if (!string.Equals(calcedFormat, "0"))
                {
                  // For converted DateTime or TimeSpan values where hal holds, the index value at
                  // the cell picks the format. Value 3 with a number below 1 gives
                  // FormatCodes[20], value 2 with a whole number gives FormatCodes[21], and other
                  // combinations add none.
                  if (hal && u)
                  {
                    int k = alignments.GetValue(target.Row + g, target.Column + f);
                    if (k == 2 || k == 3)
                    {
                      if ((double)h < 1 && k == 3)
                      {
                        formats.SetCell(target.Row + g, target.Column + f, this.Book.Culture.FormatCodes[20]);
                      }
                      else if (((double)h == Convert.ToInt32((double)h)) && k == 2)
                      {
                        formats.SetCell(target.Row + g, target.Column + f, this.Book.Culture.FormatCodes[21]);
                      }
                    }
                  }
                  else if (!string.IsNullOrEmpty(r) && r != "General")
                  {
                    formats.SetRegion(new CellRange4(target.Row + g, target.Column + f, 1, 1), r);
                  }
                }
              }
            }
            else if (h is string)
            {
              rm.SetTextAt(g, this.SharedStrings.Add(h as string, false, false), rowCount);
            }
            else if (h is bool)
            {
              rm.SetLogicalAt(g, (bool)h, rowCount);
            }
            else if (h is CalcError)
            {
              rm.SetErrorAt(g, (CalcError)h, rowCount);
            }
            else if (h != null)
            {
              int k = this.UserObjects.Add(h, 1);
              rm.SetUserDefinedAt(g, k, 1);
            }
          }
        }
      }

      return l;
    }

    /// <summary>
    /// Typed double, int and float arrays take the dense fast paths, and object and DateTime arrays
    /// have their own builders. Any other array type is read element by element through
    /// Array.GetValue, with BuildObjectColumns' per-cell rules except that date formats go through
    /// AddDateFormat.
    /// </summary>
    private List<CellRunStore> BuildColumns(Array values, CellRange4 target, int rowCount, int columnCount, bool parse, RunList<string> formats)
    {
      if (values is double[,])
      {
        return BuildDoubleColumns(values as double[,], rowCount, columnCount);
      }
      else if (values is int[,])
      {
        return BuildIntColumns(values as int[,], rowCount, columnCount);
      }
      else if (values is float[,])
      {
        return BuildFloatColumns(values as float[,], rowCount, columnCount);
      }
      else if (values is object[,])
      {
        return BuildObjectColumns(values as object[,], target, rowCount, columnCount, parse, formats);
      }
      else if (values is DateTime[,])
      {
        return BuildDateColumns((DateTime[,])values, rowCount, columnCount, formats, target);
      }
      else
      {
        var l = new List<CellRunStore>(columnCount);
        for (int f = 0; f < columnCount; f++)
        {
          var rm = new CellRunStore();
          l.Add(rm);
          for (int g = 0; g < rowCount; g++)
          {
            bool bb = parse;
            var h = values.GetValue(g, f);
            var calcedFormat = this.FormulaContext.GetDisplayText(target.Row + g, target.Column + f);
            if (h is string)
            {
              string ff = (string)h;
              if (ff.StartsWith("'", StringComparison.Ordinal))
              {
                h = ff.Substring(1);
                bb = false;
                this.FormulaContext.SetQuotePrefix(target.Row + g, target.Column + f, true);
              }
            }
            bool hal = false;
            var su = h;
            h = this.ConvertValue(h, bb, out string r, out hal);
            var qa = su is string;
            if (h is double)
            {
              if (qa && string.Equals(calcedFormat, "@"))
              {
                rm.SetTextAt(g, this.SharedStrings.Add((string)su, false, false), rowCount);
              }
              else
              {
                rm.SetNumberAt(g, (double)h, rowCount);
                if (!string.Equals(calcedFormat, "0"))
                {
                  if (hal)
                  {
                    int qb = target.Row + g;
                    int qc = target.Column + f;
                    this.AddDateFormat(formats, r, qb, qc);
                  }
                  else if (!string.IsNullOrEmpty(r) && r != "General")
                  {
                    formats.SetRegion(new CellRange4(target.Row + g, target.Column + f, 1, 1), r);
                  }
                }
              }
            }
            else if (h is string)
            {
              rm.SetTextAt(g, this.SharedStrings.Add(h as string, false, false), rowCount);
            }
            else if (h is bool)
            {
              rm.SetLogicalAt(g, (bool)h, rowCount);
            }
            else if (h is CalcError)
            {
              rm.SetErrorAt(g, (CalcError)h, rowCount);
            }
            else if (h != null)
            {
              int k = this.UserObjects.Add(h, 1);
              rm.SetUserDefinedAt(g, k, 1);
            }
          }
        }
        return l;
      }
    }

    /// <summary>
    /// Adds the format only when the cell's current format does not already classify as a date or a
    /// time span, so an existing date or time format is kept.
    /// </summary>
    private void AddDateFormat(RunList<string> formats, string format, int row, int column)
    {
      var kind = this.FormulaContext.GetCell(row, column);
      if (kind != ParsedValueKind.DateTime && kind != ParsedValueKind.TimeSpan)
      {
        formats.SetCell(row, column, format);
      }
    }

    /// <summary>
    /// Stores DateTimeToSerialRounded serials. Each cell gets the whole-day or the date-time format
    /// code, chosen by IsWholeDay, unless its current format already reads as a DateTime.
    /// </summary>
    private List<CellRunStore> BuildDateColumns(DateTime[,] values, int rowCount, int columnCount, RunList<string> formats, CellRange4 target)
    {
      var l = new List<CellRunStore>(columnCount);
      string[] codes = this.Book.Culture.FormatCodes;
      string dateFormat = codes[13];
      string dateTimeFormat = codes[21];
      CellSource2 source = this.FormulaContext.CreateGridAdapter();
      for (int f = 0; f < columnCount; f++)
      {
        var rm = new CellRunStore();
        l.Add(rm);
        for (int g = 0; g < rowCount; g++)
        {
          var h = DateSerial.DateTimeToSerialRounded(values[g, f]);
          rm.SetNumberAt(g, h, rowCount);
          int rv = target.Row + g;
          int rw = target.Column + f;
          if (source.GetCell(rv, rw) != ParsedValueKind.DateTime)
          {
            if (IsWholeDay(h))
            {
              formats.SetCell(rv, rw, dateFormat); //code2 "YYYY/MM/DD"
            }
            else
            {
              formats.SetCell(rv, rw, dateTimeFormat); //code2 "yyyy/MM/dd h:mm"
            }
          }
        }
      }

      return l;
    }
    /// <summary>
    /// True when value lies within half a millisecond above its truncated whole part. Example:
    /// 45000.000000004 differs by 4e-9 days, under 5.79e-9, so it counts as whole. Truncate rounds
    /// toward zero, so a value just below a whole number does not count.
    /// </summary>
    private static bool IsWholeDay(double value)
    {
      var d = Math.Truncate(value);
      return Math.Abs(value - d) < HalfMillisecond;
    }

    /// <summary>
    /// One-dimensional counterpart of BuildObjectColumns for a single target column, using
    /// AddDateFormat for date and time values.
    /// </summary>
    private CellRunStore BuildSingleColumn(Array values, CellRange4 target, int rowCount, bool parse, RunList<string> formats)
    {
      // single column
      var rm = new CellRunStore();
      for (int g = 0; g < rowCount; g++)
      {
        bool bb = parse;
        var h = values.GetValue(g);
        if (h is string)
        {
          string ff = (string)h;
          if (ff.StartsWith("'", StringComparison.Ordinal))
          {
            h = ff.Substring(1);
            bb = false;
            this.FormulaContext.SetQuotePrefix(target.Row + g, target.Column, true);
          }
        }
        bool ab = false;
        h = this.ConvertValue(h, bb, out string a1, out ab);
        if (h is double)
        {
          rm.SetNumberAt(g, (double)h, rowCount);
          if (ab)
          {
            int qb = target.Row + g;
            int qc = target.Column;
            this.AddDateFormat(formats, a1, qb, qc);
          }
          else if (!string.IsNullOrEmpty(a1) && a1 != "General")
          {
            formats.SetRegion(new CellRange4(target.Row + g, target.Column, 1, 1), a1);
          }
        }
        else if (h is string)
        {
          rm.SetTextAt(g, this.SharedStrings.Add(h as string, false, false), rowCount);
        }
        else if (h is bool)
        {
          rm.SetLogicalAt(g, (bool)h, rowCount);
        }
        else if (h is CalcError)
        {
          rm.SetErrorAt(g, (CalcError)h, rowCount);
        }
        else if (h != null)
        {
          rm.SetUserDefinedAt(g, this.UserObjects.Add(h, 1), 1);
        }
      }

      return rm;
    }

    /// <summary>
    /// Normalises a value for storage. Numeric types become double, and strings are parsed only
    /// when parse is set. DateTime becomes a rounded serial and TimeSpan its TotalDays, both with a
    /// suggested format and isDateOrTime set. A DateTime at midnight suggests FormatCodes[13], any
    /// other FormatCodes[21]. char becomes its code; anything else comes back unchanged.
    /// </summary>
    private object ConvertValue(object value, bool parse, out string format, out bool isDateOrTime)
    {
      format = null;
      isDateOrTime = false;

      if (value is double || value is int || value is short || value is sbyte || value is long || value is uint || value is ushort || value is byte || value is ulong || value is float || value is decimal)
      {
        return Convert.ToDouble(value);
      }
      else if (value is string)
      {
        if (parse)
          return this.ParseValue((string)value, out format);
        return value;
      }
      else if (value is bool)
      {
        return value;
      }
      else if (value is DateTime)
      {
        isDateOrTime = true;
        if (((DateTime)value) == ((DateTime)value).Date)
        {
          format = this.Book.Culture.FormatCodes[13]; //code2 "YYYY/MM/DD"
        }
        else
        {
          format = this.Book.Culture.FormatCodes[21]; //code2 "yyyy/MM/dd h:mm"
        }
        return DateSerial.DateTimeToSerialRounded((DateTime)value);
      }
      else if (value is TimeSpan)
      {
        isDateOrTime = true;
        format = this.Book.Culture.FormatCodes[20]; //code3 "h:mm:ss"
        return ((TimeSpan)value).TotalDays;
      }
      else if (value is CalcError)
      {
        return value;
      }
      else if (value is char)
      {
        return (double)((char)value);
      }
      return value;
    }

    /// <summary>
    /// Tries, in order: a number (TryParseNumber also covers dates and times), TRUE or FALSE in any
    /// letter case, then error text. Anything else comes back as the original string. Null or empty
    /// text gives null, which SetObjectValue turns into a cleared block and SetValue into a blank.
    /// </summary>
    public object ParseValue(string text, out string format)
    {
      format = null;
      if (string.IsNullOrEmpty(text))
        return null;
      double c = 0.0;
      if (this.TryParseNumber(text, out c, out format))
      {
        return c;
      }
      string tx = text.ToUpperInvariant();
      if (tx == "TRUE")
        return true;
      if (tx == "FALSE")
        return false;
      CalcError rl;
      if (CalcErrorHelpers.TryParseErrorText(text, out rl))
        return rl;

      return text;
    }

    /// <summary>
    /// format receives the code the successful parse suggests, or stays null.
    /// </summary>
    private bool TryParseNumber(string text, out double value, out string format)
    {
      format = null;
      InvariantFormats d = this.book.Book.Culture;
      // These cultures use the library's own number and date parsers. Any other culture tries a
      // plain number, then TimeSpan.TryParse and then DateTime.TryParse. The time-span check runs
      // before the date check, so text that parses as both is taken as a time span.
      if (d.IsInvariant || d.Name == "en-US" || d.Name == "es-ES" || d.cc == System.Globalization.CultureInfo.InvariantCulture)
      {
        if (this.numberParser.c(text, out value, out format, d))
          return true;
        // For these cultures number parsing is tried before date parsing.
        if (this.dateParser.ParseText(text, out value, out format, d))
          return true;
        return false;
      }

      // NumberStyles.Float accepts a sign, a decimal point, an exponent and surrounding white
      // space but no thousands separators, so "1,234" falls through to the checks below.
      if (double.TryParse(text, System.Globalization.NumberStyles.Float, d.cc, out value))
        return true;

      // TimeSpan.TryParse and DateTime.TryParse here use the current thread culture, not the
      // book's culture.
      if (TimeSpan.TryParse(text, out TimeSpan t))
      {
        format = this.Book.Culture.FormatCodes[20]; //code3 "h:mm:ss"
        value = t.TotalDays;
        return true;
      }

      // The serial comes from DateTime.ToOADate. A midnight value suggests FormatCodes[13]; any
      // other suggests FormatCodes[21].
      if (DateTime.TryParse(text, out DateTime dt))
      {
        if (dt == dt.Date)
        {
          format = this.Book.Culture.FormatCodes[13]; //code2 "YYYY/MM/DD"
        }
        else
        {
          format = this.Book.Culture.FormatCodes[21]; //code2 "yyyy/MM/dd h:mm"
        }
        value = dt.ToOADate();
        return true;
      }

      value = 0.0;
      return false;
    }

    /// <summary>
    /// Writes one value over a block. DateTime and TimeSpan values are stored as numbers. Cells
    /// whose current format does not already read them as such get a date, date-time or time
    /// format, applied in one ApplyNumberFormats call. Other values are de-quoted, converted and
    /// routed to the matching Set* method; a value converting to null clears the block.
    /// </summary>
    internal void SetObjectValue(int row, int column, int rowCount, int columnCount, object value, bool parse, bool respectFormat)
    {
      ResetSpills();
      if (value is DateTime)
      {
        double h = DateSerial.DateTimeToSerialRounded((DateTime)value);
        this.SetNumbers(row, column, rowCount, columnCount, h);

        var tz = new RunList<string>();
        for (int i = row; i < row + rowCount; i++)
        {
          for (int j = column; j < column + columnCount; j++)
          {
            if (this.FormulaContext.CreateValue(this.FormulaContext.GetText2(i, j), h) != ParsedValueKind.DateTime)
            {
              // Convert.ToInt32 rounds to nearest, so this equality holds exactly for whole-day
              // serials.
              if (h == Convert.ToInt32(h))
              {
                tz.SetCell(i, j, this.Book.Culture.FormatCodes[13]); //code2 "YYYY/MM/DD"
              }
              else
              {
                tz.SetCell(i, j, this.Book.Culture.FormatCodes[21]); //code2 "yyyy/MM/dd h:mm"
              }
            }
          }
        }

        this.Book.Book.ApplyNumberFormats(this.Index, tz);
        return;
      }
      else if (value is TimeSpan)
      {
        this.SetNumbers(row, column, rowCount, columnCount, ((TimeSpan)value).TotalDays);

        var ua = new RunList<string>();
        for (int i = row; i < row + rowCount; i++)
        {
          for (int j = column; j < column + columnCount; j++)
          {
            if (this.FormulaContext.CreateValue(this.FormulaContext.GetText2(i, j), ((TimeSpan)value).TotalDays) != ParsedValueKind.TimeSpan)
            {
              ua.SetCell(i, j, this.Book.Culture.FormatCodes[20]); //code3 "h:mm:ss"
            }
          }
        }
        this.Book.Book.ApplyNumberFormats(this.Index, ua);
        return;
      }

      bool ub = parse;
      if (value is string)
      {
        string i = (string)value;
        if (i.StartsWith("'", StringComparison.Ordinal))
        {
          value = i.Substring(1);
          ub = false;
          var rl = new System.Collections.Generic.List<CellRange4>();
          rl.Add(new CellRange4(row, column, rowCount, columnCount));
          this.FormulaContext.SetQuotePrefixRanges(rl, true);
        }
      }
      bool z = false;
      var xk = value;
      value = this.ConvertValue(value, ub, out string xh, out z);
      if (value == null)
      {
        this.ClearRange(row, column, rowCount, columnCount);
        return;
      }

      if (value is double)
      {
        this.SetNumberValues(row, column, rowCount, columnCount, xk, value, ref xh, respectFormat);
      }
      else if (value is string)
      {
        this.SetTexts(row, column, rowCount, columnCount, (string)value);
      }
      else if (value is bool)
      {
        this.SetBooleans(row, column, rowCount, columnCount, (bool)value);
      }
      else if (value is CalcError)
      {
        this.SetErrors(row, column, rowCount, columnCount, (CalcError)value);
      }
      else
      {
        this.SetObjects(row, column, rowCount, columnCount, value);
      }
    }

    /// <summary>
    /// Writes a number while respecting each cell's existing format. With no format runs, the
    /// number goes everywhere with the detected format. Otherwise each run over writable rows is
    /// checked. If GetFontByName on the run's Tag gives FormatCode "@", and the original was a
    /// string with respectFormat, the text is stored. A Tag of "0" with respectFormat stores the
    /// bare number, and anything else the number with the detected format.
    /// </summary>
    private void SetNumberValues(int row, int column, int rowCount, int columnCount, object original, object number, ref string format, bool respectFormat)
    {
      var i = this.GetFormulas(new CellRange4(row, column, rowCount, columnCount));
      if (i == null || i.IsEmpty)
      {
        SetNumberWithFormat(row, column, rowCount, columnCount, number, ref format);
      }
      else
      {
        for (int j = 0; j < i.Count; j++)
        {
          var r6 = i[j];
          for (int col = r6.Start; col < r6.End; col++)
          {
            var x7 = this.GetWritableRows(row, rowCount, col);
            r6.Values.IntersectRanges(x7);
            foreach (var r7 in r6.Values)
            {
              var tf = r7.Tag;
              if (this.Book.Book.GetFontByName(tf).FormatCode == "@" && original is string && respectFormat)
              {
                this.SetTexts(r7.Start, col, r7.Length, 1, (string)original);
              }
              else if (respectFormat && string.Equals(tf, "0"))
              {
                this.SetNumbers(r7.Start, col, r7.Length, 1, (double)number);
              }
              else
              {
                this.SetNumberWithFormat(r7.Start, col, r7.Length, 1, number, ref format);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// The detected format is applied only to this block, through a RunList whose default is
    /// General. An empty or General format applies nothing.
    /// </summary>
    private void SetNumberWithFormat(int row, int column, int rowCount, int columnCount, object number, ref string format)
    {
      this.SetNumbers(row, column, rowCount, columnCount, (double)number);
      if (!string.IsNullOrEmpty(format) && !string.Equals(format, "General"))
      {
        var fg = new RunList<string>("General", false);
        fg.SetRegion(new CellRange4(row, column, rowCount, columnCount), format);
        this.Book.Book.ApplyNumberFormats(this.Index, fg);
      }
    }

    /// <summary>
    /// Negative origins and non-positive sizes throw ArgumentOutOfRangeException. With checkArrays,
    /// a block cutting through an array formula throws InvalidOperationException. The column list
    /// is then grown to reach the block's right edge.
    /// </summary>
    private void EnsureWritable(int row, int column, int rowCount, int columnCount, bool checkArrays = true)
    {
      if (row < 0 || column < 0 || rowCount <= 0 || columnCount <= 0)
      {
        throw new ArgumentOutOfRangeException();
      }

      if (checkArrays)
        CheckArrayFormulas(row, column, rowCount, columnCount);

      EnsureColumns(column + columnCount);
    }

    /// <summary>
    /// Example: with 3 columns and count 6, three empty stores are added and ColumnCount becomes 6.
    /// </summary>
    private void EnsureColumns(int count)
    {
      if (this.Columns.Count < count)
      {
        for (int i = this.Columns.Count; i < count; i++)
          this.Columns.Add(new CellRunStore());
        this.ColumnCount = this.Columns.Count;
      }
    }

    /// <summary>
    /// By default every array-formula record the block touches is forgotten, though the cells keep
    /// their formula ids. RowCount grows to the block's bottom and the calculator index is
    /// invalidated when asked. The calculator is always told the block changed.
    /// </summary>
    private void CommitRange(int row, int column, int rowCount, int columnCount, bool invalidateIndex, bool removeArrays = true)
    {
      if (removeArrays)
        RemoveArrayRanges(row, column, rowCount, columnCount);

      if (this.RowCount < row + rowCount)
        this.RowCount = row + rowCount;

      var tc = new CellRange4(row, column, rowCount, columnCount);

      if (invalidateIndex)
        this.Calculator.InvalidateIndexRect(tc);
      this.Calculator.NotifyRectChanged(new CellRange4(row, column, rowCount, columnCount));
    }

    /// <summary>
    /// Throws when the block intersects an array range without containing all of it. Example: an
    /// array on rows 2..4 of column 0 makes a 1x1 write at (3, 0) throw, while a write over rows
    /// 0..9 of column 0 passes.
    /// </summary>
    private void CheckArrayFormulas(int row, int column, int rowCount, int columnCount)
    {
      var range = new CellRange4(row, column, rowCount, columnCount);

      foreach (var list in arrayFormulas.Values)
      {
        foreach (CellRange4 other in list)
        {
          if (range.Intersects(other) && !range.Contains(other))
          {
            throw new InvalidOperationException(ResourceStrings.ExceptionDataPartOfArrayIsChanged);
          }
        }
      }
    }

    /// <summary>
    /// Removes in place: the index advances only when nothing was removed, so no entry is skipped.
    /// Emptied lists stay under their keys.
    /// </summary>
    private void RemoveArrayRanges(int row, int column, int rowCount, int columnCount)
    {
      var range = new CellRange4(row, column, rowCount, columnCount);

      foreach (var list in arrayFormulas.Values)
      {
        var index = 0;
        while (index < list.Count)
        {
          var other = list[index];
          if (range.Intersects(other))
          {
            list.RemoveAt(index);
          }
          else
          {
            index++;
          }
        }
      }
    }

    /// <summary>
    /// The block is clipped to existing columns and to RowCount, and nothing happens when either
    /// clip leaves it empty. Calculator work goes through the calculator field, so clearing does
    /// not create a calculator. Array records and the calculator index are updated only when
    /// checkArrays is set.
    /// </summary>
    public void ClearRange(int row, int column, int rowCount, int columnCount, bool checkArrays = true)
    {
      if (checkArrays)
        CheckArrayFormulas(row, column, rowCount, columnCount);

      int h = Math.Min(column + columnCount, ColumnCount);
      columnCount = h - column;
      if (columnCount <= 0)
        return;
      rowCount = Math.Min(row + rowCount, RowCount) - row;
      if (rowCount <= 0)
        return;
      for (int i = column; i < h; i++)
      {
        this.Columns[i].ClearRange(row, rowCount);
      }

      if (calculator != null)
      {
        if (checkArrays)
        {
          var adj = new CellRange4(row, column, rowCount, columnCount);

          calculator.InvalidateIndexRect(adj);
          RemoveArrayRanges(row, column, rowCount, columnCount);
        }
        ResetSpills();
        calculator.NotifyRectChanged(new CellRange4(row, column, rowCount, h - column));
      }
    }

    /// <summary>
    /// Invalidates the workbook calculation, sets every formula slot in non-null columns to Dirty
    /// and resets spills.
    /// </summary>
    public void MarkAllDirty()
    {
      this.Book.CalcEngine.InvalidateCalc();
      foreach (CellRunStore cr in Columns)
      {
        if (cr == null)
          continue;
        // for performance
        if (cr.FormulaCount > 0)
        {
          for (int f = 0; f < cr.FormulaCount; f++)
          {
            cr.Formulas[f].State = CalcState.Dirty;
          }
        }
      }
      SpillManager.Reset();
    }

    /// <summary>
    /// Marks formula cells in the ranges as Dirty, after clipping to the sheet's row and column
    /// counts. It then resets spills and tells the calculator which regions changed.
    /// </summary>
    public void MarkRangesDirty(IEnumerable<CellRange4> ranges)
    {
      this.Book.CalcEngine.InvalidateCalc();
      var nw = new IntervalList();
      foreach (CellRange4 tf in ranges)
        nw.AddRegion(tf);

      nw.KeepOnly(new CellRange4(0, 0, this.RowCount, this.ColumnCount));

      // find all cells those formula are used by others
      MarkSpillDirty(nw);
      SpillManager.Reset();

      this.Calculator.NotifyRangesChanged(nw, true);
    }

    /// <summary>
    /// Builds, per column, a map from row to formula id, converting each formula slot back to its
    /// row. Columns without formulas stay null in the array passed to FromValues.
    /// </summary>
    public RunList<int> GetFormulaIdMap()
    {
      RangeMap<int>[] i = new RangeMap<int>[Columns.Count];
      for (int j = 0; j < Columns.Count; j++)
      {
        CellRunStore cr = Columns[j];
        if (cr != null && cr.FormulaCount > 0)
        {
          i[j] = new RangeMap<int>(0, false);
          for (int k = 0; k < cr.RunCount; ++k)
          {
            RangeShift cs = cr.Runs[k];
            if (cs.Target == ValueTypeFlags.Formula)
            {
              for (int l = cs.NewStart; l < cs.NewEnd; l++)
              {
                int m = l - cs.NewStart + cs.OldStart;
                i[j].SetPoint(m, cr.Formulas[l].Index, true);
              }
            }
          }
        }
      }
      return RunList<int>.FromValues(i);
    }

    public IntervalList GetDirtyCells()
    {
      return GetCellsInState(CalcState.Dirty);
    }

    /// <summary>
    /// Rows, per column, whose formula slot is in state; columns with no such cell are left out.
    /// </summary>
    public IntervalList GetCellsInState(CalcState state)
    {
      IntervalList nw = new IntervalList();
      for (int i = 0; i < Columns.Count; i++)
      {
        CellRunStore cr = Columns[i];
        if (cr != null && cr.FormulaCount > 0)
        {
          RangeSet o = new RangeSet();
          for (int j = 0; j < cr.RunCount; ++j)
          {
            RangeShift cs = cr.Runs[j];
            if (cs.Target == ValueTypeFlags.Formula)
            {
              for (int k = cs.NewStart; k < cs.NewEnd; k++)
              {
                int m = k - cs.NewStart + cs.OldStart;
                if (cr.Formulas[k].State == state)
                {
                  o.Add(m, 1, true);
                }
              }
            }
          }
          if (o.Count > 0)
          {
            TextSpan p = new TextSpan();
            p.Start = i;
            p.End = i + 1;
            p.Formats = o;
            nw.Add(p, true);
          }
        }
      }
      return nw;
    }

    /// <summary>
    /// Collects formula cells that HasChanged and are either Dirty or AsyncWait, in the same
    /// column-span layout as GetCellsInState.
    /// </summary>
    public IntervalList GetAwaitingCells()
    {
      IntervalList nw = new IntervalList();
      for (int i = 0; i < Columns.Count; i++)
      {
        CellRunStore cr = Columns[i];
        if (cr != null && cr.FormulaCount > 0)
        {
          RangeSet o = new RangeSet();
          for (int j = 0; j < cr.RunCount; ++j)
          {
            RangeShift cs = cr.Runs[j];
            if (cs.Target == ValueTypeFlags.Formula)
            {
              for (int k = cs.NewStart; k < cs.NewEnd; k++)
              {
                int m = k - cs.NewStart + cs.OldStart;
                if (cr.Formulas[k].HasChanged)
                {
                  if ((cr.Formulas[k].State == CalcState.Dirty) || (cr.Formulas[k].State == CalcState.AsyncWait))
                  {
                    o.Add(m, 1, true);
                  }
                }
              }
            }
          }
          if (o.Count > 0)
          {
            TextSpan p = new TextSpan();
            p.Start = i;
            p.End = i + 1;
            p.Formats = o;
            nw.Add(p, true);
          }
        }
      }
      return nw;
    }

    /// <summary>
    /// Ids at or above 9437183 are replaced by Calculator.GetRowIndex(id - 9437183), unless that
    /// difference is listed in skipped. The calculator is invalidated afterwards.
    /// </summary>
    public void UpdateFormulaIds(List<int> skipped = null)
    {
      //1)calculate load from storage, ensure it is loaded in main thread
      for (int i = 0; i < ColumnCount; ++i)
      {
        CellRunStore cr = Columns[i];
        if (cr != null && cr.FormulaCount > 0)
        {
          for (int j = 0; j < cr.FormulaCount; ++j)
          {
            int ia = cr.Formulas[j].Index;
            if (ia >= 9437183)
            {
              if (skipped == null || !skipped.Contains(ia - 9437183))
                cr.Formulas[j].Index = this.Calculator.GetRowIndex(ia - 9437183, false);
            }
          }
        }
      }
      this.Calculator.Invalidate();
    }

    /// <summary>
    /// Replaces formula cells whose id is at or above 9437183 with their computed values. A
    /// column's results are all collected before any is written, because the Fill calls change the
    /// runs the collecting loop walks. Results of other kinds, such as arrays, leave the formula in
    /// place.
    /// </summary>
    public void RecalculateArrayValues()
    {
      for (int i = 0; i < ColumnCount; ++i)
      {
        CellRunStore cr = Columns[i];
        if (cr != null)
        {
          List<System.Tuple<int, CellValue4>> l = new List<System.Tuple<int, CellValue4>>();
          for (int j = 0; j < cr.RunCount; ++j)
          {
            RangeShift cs = cr.Runs[j];
            if (cs.Target == ValueTypeFlags.Formula)
            {
              int b = cs.OldStart;
              int e = cs.Length;
              for (int k = 0; k < e; k++)
              {
                int x = k + b;
                int y = cs.NewStart + k;
                if (cr.Formulas[y].Index >= 9437183)
                {
                  CellValue4 fx = cr.GetFormulaResult(x, y, false, false, true);
                  l.Add(new System.Tuple<int, CellValue4>(x, fx));
                }
              }
            }
          }

          if (l.Count > 0)
          {
            foreach (var t in l)
            {
              int b = t.Item1;
              CellValue4 fx = t.Item2;
              if (fx.Kind == ValueKind2.Number)
              {
                cr.FillNumber(b, 1, fx.GetNumber());
              }
              else if (fx.Kind == ValueKind2.Text)
              {
                cr.FillText(b, 1, fx.GetInt());
              }
              else if (fx.Kind == ValueKind2.Error)
              {
                cr.FillError(b, 1, fx.GetError());
              }
              else if (fx.Kind == ValueKind2.Logical)
              {
                cr.FillLogical(b, 1, fx.GetBool());
              }
              else if (fx.Kind == ValueKind2.UserDefined)
              {
                cr.FillUserDefined(b, 1, fx.GetIndex());
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// In the given cells, formula slots whose id equals oldId get newId; other slots and value
    /// cells are untouched. Each row segment is clipped to each formula run before slots are
    /// visited.
    /// </summary>
    public void ReplaceFormulaIds(IList<TextSpan> spans, int oldId, int newId)
    {
      foreach (var aa in spans)
      {
        for (int i = aa.Start; i < aa.End; i++)
        {
          CellRunStore cr = this.Columns[i];
          for (int con = 0; con < aa.Formats.Count; ++con)
          {
            int z = aa.Formats[con].Start;
            int cz = z;
            IndexSpan aks = aa.Formats[con];
            var d2 = cz + aks.Length;
            var e = cr.FindRunIndex(z);
            // No run lies at or after this segment's start, and the column's remaining segments
            // are skipped.
            if (e < 0)
              break;
            while (e < cr.RunCount)
            {
              var fx = cr.Runs[e];
              if (fx.OldStart >= d2)
                break;
              if (fx.Target == ValueTypeFlags.Formula)
              {
                int f = Math.Max(z, fx.OldStart);
                int g = Math.Min(d2, fx.OldStart + fx.Length);
                int yz = fx.NewStart + f - fx.OldStart;
                int h = fx.NewStart + g - fx.OldStart;
                for (int j = yz; j < h; j++)
                {
                  if (cr.Formulas[j].Index == oldId)
                    cr.Formulas[j].Index = newId;
                }
              }

              e++;
            }
          }
        }
      }
    }


    /// <summary>
    /// Fills formulaId into every row segment of every column span. Columns are indexed directly,
    /// so they must already exist.
    /// </summary>
    public void SetFormulaIds(IntervalList regions, int formulaId)
    {
      foreach (var aa in regions)
      {
        for (int i = aa.Start; i < aa.End; i++)
        {
          CellRunStore cr = Columns[i];
          for (int con = 0; con < aa.Formats.Count; ++con)
          {
            var rj = aa.Formats[con];
            cr.FillFormulaIds(rj.Start, rj.Length, formulaId);
          }
        }
      }
    }

    /// <summary>
    /// Sets formula slots in the regions to Dirty unless they are already Dirty or Calculating,
    /// then clears the spill tracker's dirty marks for the regions. Per segment, the scan stops at
    /// the first formula run starting past the segment, or once a run reaches the segment's end (p
    /// == m).
    /// </summary>
    public void MarkSpillDirty(IntervalList regions)
    {
      int f = columns.Count;
      foreach (TextSpan dz in regions)
      {
        for (int i = dz.Start; i < dz.End; i++)
        {
          if (i >= f)
            break;
          CellRunStore cr = columns[i];
          foreach (IndexSpan re in dz.Formats)
          {
            int j = re.Start;
            int k = re.Length;
            int l = cr.FindRunIndex(j);
            if (l < 0)
              break;
            int m = j + k;
            for (int n = cr.RunCount; l < n; l++)
            {
              RangeShift cs = cr.Runs[l];
              if (cs.Target == ValueTypeFlags.Formula)
              {
                if (cs.OldStart >= m)
                  break;
                int o = Math.Max(cs.OldStart, j);
                int p = Math.Min(cs.OldStart + cs.Length, m);
                int q = p - cs.OldStart + cs.NewStart;
                int r = o - cs.OldStart + cs.NewStart;
                for (int s = r; s < q; s++)
                {
                  switch (cr.Formulas[s].State)
                  {
                    case CalcState.Dirty:
                      break;
                    case CalcState.Calculating:
                      break;
                    default:
                      cr.Formulas[s].State = CalcState.Dirty;
                      break;
                  }
                }
                if (p == m)
                  break;
              }
            }
          }
        }
      }

      SpillManager.ClearDirty(regions);
    }

    /// <summary>
    /// Sets used[id] for every formula id in non-null columns; used must be longer than the largest
    /// id.
    /// </summary>
    public void MarkUsedFormulas(bool[] used)
    {
      foreach (CellRunStore cr in columns)
      {
        if (cr == null)
          continue;
        // for performance
        if (cr.FormulaCount > 0)
        {
          for (int f = 0; f < cr.FormulaCount; f++)
          {
            used[cr.Formulas[f].Index] = true;
          }
        }
      }
    }

    /// <summary>
    /// Resumable search for the next Dirty formula cell. jf is the cursor: Depth is the span,
    /// EndIndex the column (-1 starts the span), Position the row segment. StartIndex is the row
    /// (-1 starts the segment), and Mark the run (-1 to look it up). On true, jf points at the
    /// dirty cell without advancing, so its state must change before the next call. On false the
    /// cursor is reset.
    /// </summary>
    public bool MoveToNextDirty(IntervalList regions, ref ScanState jf)
    {
      while (jf.Depth < regions.Count)
      {
        TextSpan dz = regions[jf.Depth];
        if (jf.EndIndex == -1)
        {
          jf.EndIndex = dz.Start;
          jf.Position = 0;
          jf.StartIndex = -1;
          jf.Mark = -1;
        }
        while (jf.EndIndex < dz.End)
        {
          RangeShift cs;
          if (jf.Mark >= 0)
            cs = this.Columns[jf.EndIndex].Runs[jf.Mark];
          else
            cs = new RangeShift();
          bool columnDone = false;
          while (jf.Position < dz.Formats.Count)
          {
            IndexSpan re = dz.Formats[jf.Position];
            if (jf.StartIndex >= re.End)
            {
              jf.StartIndex = -1;
            }
            else
            {
              if (jf.StartIndex == -1)
              {
                jf.StartIndex = re.Start;
              }

              if ((jf.Mark >= 0) && (jf.StartIndex >= (cs.OldStart + cs.Length)))
              {
                jf.Mark = -1;
              }

              while (true)
              {
                if (jf.Mark < 0)
                {
                  jf.Mark = this.Columns[jf.EndIndex].FindRunIndex(jf.StartIndex);
                  if (jf.Mark < 0)
                  {
                    columnDone = true;
                    break;
                  }
                  cs = this.Columns[jf.EndIndex].Runs[jf.Mark];
                  while (cs.Target != ValueTypeFlags.Formula)
                  {
                    jf.Mark++;
                    if (jf.Mark >= this.Columns[jf.EndIndex].RunCount)
                    {
                      columnDone = true;
                      break;
                    }
                    cs = this.Columns[jf.EndIndex].Runs[jf.Mark];
                  }
                  if (columnDone)
                    break;
                  if (cs.OldStart >= re.End)
                  {
                    break;
                  }
                }
                int h = Math.Min(cs.OldStart + cs.Length, re.End);
                jf.StartIndex = Math.Max(jf.StartIndex, cs.OldStart);
                int i = cs.NewStart + jf.StartIndex - cs.OldStart;
                while (jf.StartIndex < h)
                {
                  if (this.Columns[jf.EndIndex].Formulas[i].State == CalcState.Dirty)
                  {
                    return true;
                  }
                  i++;
                  jf.StartIndex++;
                }
                // The segment ends inside this run, so the next segment is handled; otherwise the
                // following run is looked up.
                if (re.End < (cs.OldStart + cs.Length))
                {
                  break;
                }
                jf.Mark = -1;
              }
              if (columnDone)
                break;
              jf.StartIndex = -1;
            }
            jf.Position++;
          }
          jf.Position = 0;
          jf.StartIndex = -1;
          jf.Mark = -1;
          jf.EndIndex++;
        }
        jf.EndIndex = -1;
        jf.Depth++;
      }
      jf.Depth = 0;
      jf.EndIndex = -1;
      return false;
    }

    /// <summary>
    /// No checks: the row must lie in a run of an existing column. The returned FormulaIndex is a
    /// slot in Formulas, not a row.
    /// </summary>
    public SheetRange GetCellReference(int row, int column)
    {
      int i = this.Columns[column].FindRunIndex(row);
      RangeShift cs = this.Columns[column].Runs[i];
      int j = cs.NewStart + row - cs.OldStart;

      var rl = new SheetRange();
      rl.Sheet = this;
      rl.Row = row;
      rl.Column = column;
      rl.FormulaIndex = j;
      return rl;
    }

    /// <summary>
    /// index is a slot in the column's Formulas array, as GetCellReference produces it, not a row.
    /// </summary>
    public CellValue4 GetFormulaAt(int column, int index)
    {
      return this.Columns[column].Formulas[index];
    }

    public void SetFormulaAt(int column, int index, CellValue4 formula)
    {
      this.Columns[column].Formulas[index] = formula;
    }

    public void SetDynamicFormula(int row, int column, int formulaId, CellValue4 formula, CellMatrix values)
    {
      SpillManager.SetCellValue(row, column, formulaId, formula, values);
    }

    public string GetCellFormulaText(int row, int column)
    {
      return FormulaContext.GetFormula(row, column);
    }

    public CellRange4 GetRange(string address)
    {
      return FormulaContext.GetRange(address);
    }

    public IList<CellRange4> GetSpillRanges()
    {
      return FormulaContext.GetSelectedRanges();
    }

    public IList<CellRange4> GetMergedRanges()
    {
      return FormulaContext.GetRanges();
    }

    public void SetFormatRun(string format, int index, string text)
    {
      FormulaContext.SetValue(format, index, text);
    }

    public int GetFormulaIdAt(SheetRange cell)
    {
      return Columns[cell.Column].Formulas[cell.FormulaIndex].Index;
    }

    internal void SetColumnStyle(int row, int column, int styleId)
    {
      SetNumberFormatCell(row, column, styleId, 1);
    }

    public void SetFormulaId(SheetRange cell, int formulaId)
    {
      Columns[cell.Column].Formulas[cell.FormulaIndex].Index = formulaId;
    }

    public void SetFormulaState(SheetRange cell, CalcState state)
    {
      Columns[cell.Column].Formulas[cell.FormulaIndex].State = state;
    }

    public void SetFormulaValue(SheetRange cell, CalcState state, double value)
    {
      Columns[cell.Column].Formulas[cell.FormulaIndex].State = state;
      Columns[cell.Column].Formulas[cell.FormulaIndex].NumberValue = value;
    }

    /// <summary>
    /// Bounds of all runs, rows inclusive: maxRow is the last row, and minRow stays int.MaxValue
    /// when empty. minColumn is -1 when no column has runs, and maxColumn is the last such column.
    /// Example: one run on rows 3..5 in column 2 gives 3, 5, 2, 2. Columns are read without a null
    /// check.
    /// </summary>
    public void GetBounds(out int minRow, out int maxRow, out int minColumn, out int maxColumn)
    {
      minRow = int.MaxValue;
      maxRow = 0;
      minColumn = -1;
      maxColumn = 0;
      for (int i = 0; i < ColumnCount; ++i)
      {
        CellRunStore cr = Columns[i];
        if (cr.RunCount > 0)
        {
          if (minColumn == -1)
            minColumn = i;
          if (maxColumn < i)
            maxColumn = i;

          for (int j = 0; j < cr.RunCount; ++j)
          {
            var xt = cr.Runs[j];
            if (xt.OldStart < minRow)
              minRow = xt.OldStart;

            if (xt.OldStart + xt.Length > maxRow)
              maxRow = xt.OldStart + xt.Length - 1;
          }
        }
      }
    }

    /// <summary>
    /// Loads a formula cell with a known cached result: the text is parsed to an id and stored with
    /// value, kind and the optional dirty flag. No writability check, commit or notification
    /// happens.
    /// </summary>
    public void SetNumberCell(int row, int column, string formula, double value, ValueKind2 kind, bool r1c1Style, bool localized, bool? dirty = null)
    {
      int i = Calculator.ParseFormulaIntoIndex(formula, new IntPair() { First = row, Second = column }, r1c1Style, localized, false, false, FormulaContext3.General);
      this.Columns[column].SetFormulaAt(row, i, value, kind, this.RowCount, dirty);
    }

    /// <summary>
    /// Same as SetNumberCell except that the id comes from Calculator.GetCachedIndex with
    /// sharedIndex instead of a fresh parse.
    /// </summary>
    public void SetNumberCellRange(int row, int column, int sharedIndex, double value, ValueKind2 kind, string formula, CellRange4 range, bool? dirty, bool localized)
    {
      int j = Calculator.GetCachedIndex(formula, sharedIndex, new IntPair() { First = row, Second = column }, localized);
      Columns[column].SetFormulaAt(row, j, value, kind, RowCount, dirty);
    }

    /// <summary>
    /// Loads one cell of an array-formula block, growing the columns to the block's right edge
    /// first.
    /// </summary>
    public void SetArrayCell(int row, int column, string formula, CellRange4 range, double value, ValueKind2 kind, bool isArray, bool r1c1Style, bool localized, bool? dirty = null)
    {
      if (this.Columns.Count < range.EndColumn)
      {
        for (int k = this.Columns.Count; k < range.EndColumn; k++)
          this.Columns.Add(new CellRunStore());
        this.ColumnCount = this.Columns.Count;
      }

      int m = Calculator.ParseFormulaIntoIndex(formula, new IntPair() { First = row, Second = column }, r1c1Style, localized, false, false, isArray ? FormulaContext3.ArrayFormula : FormulaContext3.General);
      var fx = this.FormulaStore.GetCellRecord(m);

      if (isArray)
      {
        // A dynamic array with marked nodes is stored as an Array-kind slot. It holds a matrix the
        // size of range, with the cached value at [0,0]. The dirty flag decides both its state and
        // Info.IsSingle, and FormulaStore.IsDirty is raised.
        if (fx.IsDynamicArray && fx.HasMarkedNodes)
        {
          this.FormulaStore.IsDirty = true;
          CellValue4 tj;
          tj = default(CellValue4);
          tj.Info = new CellEntry(m, row, column);
          tj.Array = new CellMatrix(range.RowCount, range.ColumnCount, new CalcValue(), ArrayOptions.Default, AllocationKind.None);
          CalcValue e2;
          e2 = default(CalcValue);

          if (kind == ValueKind2.Number)
          {
            e2.NumberValue = value;
          }
          else if (kind == ValueKind2.Text)
          {
            e2.TextIndex = (int)value;
          }
          else if (kind == ValueKind2.Logical)
          {
            e2.LogicalValue = value == 0.0d ? false : true;
          }
          else if (kind == ValueKind2.Error)
          {
            e2.ErrorValue = (CalcError)((int)value);
          }
          else if (kind == ValueKind2.UserDefined)
          {
            e2.UserIndex = (int)value;
          }

          tj.Array[0, 0] = e2;
          tj.Kind = ValueKind2.Array;
          tj.Index = m;

          if (dirty.HasValue && dirty.Value == true)
          {
             tj.State = CalcState.Dirty;
             tj.Info.IsSingle = true;
          }
          else
          {
            tj.State = CalcState.Valid;
            tj.Info.IsSingle = false;
          }
          this.Columns[column].FillFormula(row, 1, tj);
        }
        else
        {
          this.Columns[column].SetFormulaAt(row, m, value, kind, RowCount, dirty);
        }
      }
      else
      {
        // Non-array path: the anchor takes the cached value, and every other cell of range gets
        // the same formula id with an Empty value. The block is then recorded in arrayFormulas.
        // Example: range rows 5..7, columns 2..3, anchored at (5, 2), fills rows 6..7 of column 2
        // and rows 5..7 of column 3.
        this.Columns[column].SetFormulaAt(row, m, value, kind, RowCount, dirty);
        // spill values
        if (range.RowCount > 1)
          this.Columns[range.FirstColumn].SetFormulaRangeAt(range.FirstRow + 1, range.RowCount - 1, m, 0.0, ValueKind2.Empty, Math.Max(RowCount, range.EndRow), dirty);

        for (int k = range.FirstColumn + 1; k < range.EndColumn; k++)
        {
          this.Columns[k].SetFormulaRangeAt(range.FirstRow, range.RowCount, m, 0.0, ValueKind2.Empty, Math.Max(RowCount, range.EndRow), dirty);
        }
        // remember spill block used by the formula
        {
          if (!arrayFormulas.TryGetValue(m, out List<CellRange4> nv))
          {
            nv = new List<CellRange4>();
            arrayFormulas.Add(m, nv);
          }
          nv.Add(range);
        }
      }
    }

    /// <summary>
    /// These Set*Cell loaders write straight into an existing column store, with no EnsureWritable,
    /// array check, CommitRange or notification.
    /// </summary>
    public void SetTextCell(int row, int column, int textId, int rowCount)
    {
      Columns[column].SetTextAt(row, textId, rowCount);
    }

    public void SetNumberFormatCell(int row, int column, int objectId, int rowCount)
    {
      Columns[column].SetUserDefinedAt(row, objectId, rowCount);
    }

    public void SetDoubleCell(int row, int column, double value, int rowCount)
    {
      Columns[column].SetNumberAt(row, value, rowCount);
    }

    public void SetBoolCell(int row, int column, bool value, int rowCount)
    {
      Columns[column].SetLogicalAt(row, value, rowCount);
    }

    public void SetErrorCell(int row, int column, CalcError value, int rowCount)
    {
      Columns[column].SetErrorAt(row, value, rowCount);
    }

    public void SetCellValue(int row, int column, int formulaId, double value, ValueKind2 kind, int rowCount, bool? dirty)
    {
      this.Columns[column].SetFormulaAt(row, formulaId, value, kind, rowCount, dirty);
    }

    /// <summary>
    /// Resets every column store and the tracked ranges; the column list itself is kept.
    /// </summary>
    public void ClearFormulas()
    {
      foreach (CellRunStore cr in columns)
      {
        cr.Reset();
      }

      if (rangeManager != null)
      {
        rangeManager.Reset();
      }
    }

    /// <summary>
    /// Trims each store's capacity, drops trailing columns and removes empty tracked ranges.
    /// </summary>
    public void ClearAll()
    {
      foreach (CellRunStore cr in Columns)
      {
        cr.TrimCapacity();
      }

      columns.TrimTrailing();

      if (rangeManager != null)
      {
        rangeManager.RemoveEmptyRanges();
      }
    }

    /// <summary>
    /// Resets each store's cursor.
    /// </summary>
    public void ResetFormulas()
    {
      foreach (CellRunStore cr in Columns)
      {
        cr.ResetCursor();
      }
    }

    /// <summary>
    /// Real columns only; GetCellObject below also reads spill columns.
    /// </summary>
    public byte[] GetCellBytes(int row, int column, ref ValueTypeFlags type, ref CellValue4 fx, out CalcError error, out bool isSpill)
    {
      isSpill = false;
      error = CalcError.None;
      if (column >= ColumnCount)
        return null;
      return this.Columns[column].GetCellBytes(row, ref type, ref fx, out error, out isSpill);
    }

    public object GetCellObject(int row, int column, ref ValueTypeFlags type, ref CellValue4 fx, out CalcError error, out bool isSpill)
    {
      isSpill = false;
      error = CalcError.None;
      CellRunStore cr = GetColumn(column, true);
      if (cr == null)
        return null;
      return cr.GetCellObject(row, ref type, ref fx, out error, out isSpill);
    }

    #endregion

    #region it interface

    IWorkbookModel IWorksheet3.Workbook
    {
      get
      {
        return this.book;
      }
    }

    /// <summary>
    /// Null when no FormulaContext is set.
    /// </summary>
    RangeSet IWorksheet3.GetDirtyRows()
    {
      if (FormulaContext == null)
        return null;
      return FormulaContext.GetSheetInfo();
    }

    bool IWorksheet3.HasPendingCells()
    {
      return FormulaContext.IsCalculating();
    }

    /// <summary>
    /// Lazily yields the ranges recorded for formulaId, or nothing when it has none.
    /// </summary>
    IEnumerable<CellRange4> IWorksheet3.GetArea(int formulaId)
    {
      if (arrayFormulas.TryGetValue(formulaId, out List<CellRange4> nv))
      {
        foreach (var aa in nv)
          yield return aa;
      }
    }

    /// <summary>
    /// Builds the cached index on first use: every recorded array range, in dictionary order, is
    /// painted into the grid with its list position. Where ranges overlap, the later one wins.
    /// Cells outside all of them give CellRange4.Empty. The cache is not rebuilt when arrayFormulas
    /// changes; Refresh discards it.
    /// </summary>
    CellRange4 IWorksheet3.GetArea(int row, int column)
    {
      if (arrayRangeIndex == null)
      {
        arrayRangeIndex = new RunList<int>(-1, true);
        arrayRangeList = new List<CellRange4>();
        foreach (var pair in arrayFormulas)
        {
          arrayRangeList.AddRange(pair.Value);
        }
        for (int i = 0; i < arrayRangeList.Count; i++)
        {
          arrayRangeIndex.SetRegion(arrayRangeList[i], i);
        }
      }
      int index = arrayRangeIndex.GetValue(row, column);
      if (index >= 0)
        return arrayRangeList[index];
      return CellRange4.Empty;
    }

    /// <summary>
    /// Null when the calculator has no dynamic references; otherwise the spill tracker's
    /// TakeDirtyRegion result for regions, with clear passed through.
    /// </summary>
    IntervalList IWorksheet3.ExpandCells(IntervalList regions, bool clear)
    {
      if (!this.Calculator.HasDynamicReferences)
        return null;
      return SpillManager.TakeDirtyRegion(regions, clear);
    }

    CellRange4 IWorksheet3.GetSpillRange(int row, int column)
    {
      return SpillManager.GetSpillRange(row, column);
    }

    /// <summary>
    /// Formula cells in range whose record HasSubtotal, one single-cell region each; slot k maps
    /// back to row k - NewStart + OldStart.
    /// </summary>
    IntervalList IWorksheet3.GetFormulaCellsIn(CellRange4 range)
    {
      IntervalList nw = new IntervalList();
      int h = range.Column;
      int i = Math.Min(range.EndColumn, this.ColumnCount);
      if (i <= range.FirstColumn)
        return nw;
      for (int f = h; f < i; ++f)
      {
        CellRunStore cr = Columns[f];
        if (cr != null && cr.RunCount != 0)
        {
          for (int j = 0; j < cr.RunCount; ++j)
          {
            RangeShift cs = cr.Runs[j];
            if (cs.Target == ValueTypeFlags.Formula)
            {
              for (int k = cs.NewStart; k < cs.NewEnd; k++)
              {
                int l = cr.Formulas[k].Index;
                if (this.book.CalcEngine.GetCellRecord(l).HasSubtotal)
                {
                  nw.AddRegion(new CellRange4(k - cs.NewStart + cs.OldStart, f, 1, 1));
                }
              }
            }
          }
        }
      }
      return nw;
    }

    /// <summary>
    /// Same scan as GetFormulaCellsIn, selecting records with HasAggregate.
    /// </summary>
    IntervalList IWorksheet3.GetDependentCellsIn(CellRange4 range)
    {
      IntervalList nw = new IntervalList();
      int h = range.Column;
      int i = Math.Min(range.EndColumn, this.ColumnCount);
      if (i <= range.FirstColumn)
        return nw;
      for (int f = h; f < i; ++f)
      {
        CellRunStore cr = Columns[f];
        if (cr != null && cr.RunCount != 0)
        {
          for (int j = 0; j < cr.RunCount; ++j)
          {
            RangeShift cs = cr.Runs[j];
            if (cs.Target == ValueTypeFlags.Formula)
            {
              for (int k = cs.NewStart; k < cs.NewEnd; k++)
              {
                int l = cr.Formulas[k].Index;
                if (this.book.CalcEngine.GetCellRecord(l).HasAggregate)
                {
                  nw.AddRegion(new CellRange4(k - cs.NewStart + cs.OldStart, f, 1, 1));
                }
              }
            }
          }
        }
      }
      return nw;
    }

    /// <summary>
    /// Cells in range holding errors: whole error runs, plus single formula cells whose GetValue is
    /// a CalcError.
    /// </summary>
    IntervalList IWorksheet3.GetValueCellsIn(CellRange4 range)
    {
      IntervalList nw = new IntervalList();
      int h = range.Column;
      int i = Math.Min(range.EndColumn, this.ColumnCount);
      if (i <= range.FirstColumn)
        return nw;
      for (int f = h; f < i; ++f)
      {
        CellRunStore cr = Columns[f];
        if (cr != null && cr.RunCount != 0)
        {
          for (int j = 0; j < cr.RunCount; ++j)
          {
            RangeShift cs = cr.Runs[j];
            if (cs.Target == ValueTypeFlags.Error)
            {
              nw.AddRegion(new CellRange4(cs.OldStart, f, cs.Length, 1));
            }
            else if (cs.Target == ValueTypeFlags.Formula)
            {
              for (int k = cs.OldStart; k < cs.OldEnd; k++)
              {
                if (cr.GetValue(k) is CalcError)
                {
                  nw.AddRegion(new CellRange4(k, f, 1, 1));
                }
              }
            }
          }
        }
      }
      return nw;
    }

    /// <summary>
    /// Drops the GetArea(row, column) cache, so the next lookup rebuilds it from arrayFormulas.
    /// </summary>
    void IWorksheet3.Refresh()
    {
      arrayRangeIndex = null;
    }

    // The interface's names for members this class holds under its own names.
    IWorksheet3 IWorksheet3.GetSheetFor(CellKind kind) => GetCell(kind);
    RunList<int> IWorksheet3.GetDirtyCells() => GetFormulaIdMap();
    string IWorksheet3.GetCellText(int row, int column) => GetTextValue(row, column);
    CellRange4 IWorksheet3.ParseRange(string address) => GetRange(address);
    void IWorksheet3.SetFormulaId(IntervalList cells, int id) => SetFormulaIds(cells, id);
    bool IWorksheet3.TryConvertValue(string text, object value, out string result) => TryParseValue(text, value, out result);
    List<CellRange4> IWorksheet3.ResolveRanges(string formula, CellReference reference, Dictionary<string, string> names, ref CalcError error) => Evaluate2(formula, reference, names, ref error);
    bool IWorksheet3.GetProtected(int row, int column) => IsHidden3(row, column);
    bool IWorksheet3.GetNegativeFormat(int row, int column) => IsLocked4(row, column);
    bool IWorksheet3.GetNegativeFormatWithParenthesis(int row, int column) => IsMerged(row, column);
    string IWorksheet3.GetNumberFormat(int row, int column) => GetComment(row, column);
    string IWorksheet3.GetHAlignment(int row, int column) => GetHyperlink(row, column);
    Tuple<double, bool> IWorksheet3.GetColWidthAndIsUserDefined(int row, int column) => GetRowHeight(row, column);
    object IWorksheet3.EvaluateName(string name, out string error) => ParseValue(name, out error);

    #endregion

    /// <summary>
    /// Collects every run of every non-empty column as a one-column region, whatever the run's
    /// value type.
    /// </summary>
    public IntervalList GetUserDefinedCells()
    {
      IntervalList nw = new IntervalList();
      for (int i = 0; i < ColumnCount; i++)
      {
        CellRunStore cr = Columns[i];
        if (cr != null && cr.RunCount > 0)
        {
          for (int j = 0; j < cr.RunCount; j++)
          {
            RangeShift cs = cr.Runs[j];
            nw.AddRegion(new CellRange4(cs.OldStart, i, cs.Length, 1));
          }
        }
      }
      return nw;
    }

    /// <summary>
    /// Rewrites formulas whose record HasNamedRef(oldText). string.Replace is ordinal and replaces
    /// every occurrence of oldText in the text, including ones inside longer words. The new text is
    /// interned for a new id, and every slot with the old id takes it. Each distinct id is
    /// processed once.
    /// </summary>
    public void ReplaceInFormulas(string oldText, string newText)
    {
      var formulasById = new Dictionary<int, List<CellValue4>>();
      foreach (CellRunStore cr in Columns)
      {
        for (int i = 0; i < cr.FormulaCount; i++)
        {
          int id = cr.Formulas[i].Index;
          List<CellValue4> list = null;
          if (!formulasById.TryGetValue(id, out list))
          {
            list = new List<CellValue4>();
            formulasById.Add(id, list);
          }
          list.Add(cr.Formulas[i]);
        }
      }

      var idMap = new Dictionary<int, int>();
      foreach (var pair in formulasById)
      {
        int id = pair.Key;
        ITableSpec spec = this.Book.CalcEngine.GetCellRecord(id);
        if (spec.HasNamedRef(oldText))
        {
          string text = spec.FormulaTextValue.Replace(oldText, newText);
          int newId = this.Book.CalcEngine.GetNameId(text, spec.Kind);
          idMap.Add(id, newId);
        }
      }

      foreach (CellRunStore cr in Columns)
      {
        for (int i = 0; i < cr.FormulaCount; i++)
        {
          int newId;
          if (idMap.TryGetValue(cr.Formulas[i].Index, out newId))
          {
            cr.Formulas[i].Index = newId;
          }
        }
      }
    }

    public bool TryParseValue(string text, object value, out string result)
    {
      return FormulaContext.TryParseValue(text, value, out result);
    }

    public List<CellRange4> Evaluate2(string formula, CellReference reference, Dictionary<string, string> names, ref CalcError error)
    {
      return FormulaContext.Evaluate2(formula, reference, names, ref error);
    }

    public bool IsHidden3(int row, int column)
    {
      return FormulaContext.IsHidden3(row, column);
    }

    public bool IsLocked4(int row, int column)
    {
      return FormulaContext.IsLocked4(row, column);
    }

    public bool IsMerged(int row, int column)
    {
      return FormulaContext.IsMerged(row, column);
    }

    public string GetComment(int row, int column)
    {
      return FormulaContext.GetComment(row, column);
    }

    public string GetHyperlink(int row, int column)
    {
      return FormulaContext.GetHyperlink(row, column);
    }

    public System.Tuple<double, bool> GetRowHeight(int row, int column)
    {
      return FormulaContext.GetRowHeight(row, column);
    }

    /// <summary>
    /// Returns the parts of ranges holding no stored run: the union of the ranges minus all
    /// occupied cells, as regions.
    /// </summary>
    public IEnumerable<CellRange4> GetDependencyRanges(IEnumerable<CellRange4> ranges)
    {
      IntervalList result = new RangeList(ranges).ToSet();
      IntervalList used = new IntervalList();
      foreach (CellRunStore cr in columns)
      {
        if (!cr.IsEmpty)
        {
          TextSpan span = new TextSpan() { Start = cr.Index, Length = 1 };
          for (int i = 0; i < cr.RunCount; i++)
          {
            RangeShift cs = cr.Runs[i];
            if (cs.Length != 0)
            {
              span.Formats.AddSegment(new IndexSpan() { Start = cs.OldStart, Length = cs.Length }, true);
            }
          }
          used.Add(span, true);
        }
      }
      result.ExceptWith(used);
      return result.EnumerateRegions();
    }

    /// <summary>
    /// True when no column's first TextCount text ids include any id in textIds.
    /// </summary>
    public bool HasNoReferences(HashSet<int> textIds)
    {
      bool result = true;
      foreach (CellRunStore cr in columns)
      {
        int[] ids = cr.TextIds;
        for (int i = 0; i < cr.TextCount; i++)
        {
          if (textIds.Contains(ids[i]))
          {
            result = false;
            break;
          }
        }
        if (!result)
          break;
      }
      return result;
    }

    /// <summary>
    /// One captured cell for MoveCells. Kind says which field is used: Number holds numbers, and Id
    /// holds text, error, object or formula ids, or 1 or 0 for logicals.
    /// </summary>
    internal struct CellSlot
    {
      public ValueTypeFlags Kind;
      public int Id;
      public double Number;
    }
  }
}
