/*
 * Mutable description of a cell, row, column or range address, optionally tied to a workbook and a
 * sheet or sheet span, whose shape lives in a ReferenceFlags bit set next to four stored
 * coordinates. The flags say which parts exist (row, column, range end, error) and which
 * coordinates are relative; relative values are stored as offsets and absolute ones as zero-based
 * indexes, as the R1C1 writer shows. Most coordinate accessors throw InvalidOperationException
 * once IsError holds, while the Has and Is properties just read false. FormatR1C1, WriteA1 and
 * GetSheetPrefix produce formula text, ShiftRangeEnds reorders range ends after a move, and Equals
 * compares flags after normalizing away bits that have no effect.
 */
using GrapeCity.Documents.Excel;
using System;
using GrapeCity.Documents.Excel.Resources;
using System.Runtime.InteropServices;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.Expressions
{
  public sealed class Reference : IEquatable<Reference>, ICloneable
  {
    internal const string ErrorSheetName = "#REF";
    /// <summary>
    /// Default shape is a single cell with both coordinates relative at offset zero; the last-end
    /// relative bits are already set, so a later switch to a range gets relative ends.
    /// </summary>
    private ReferenceFlags _flags = (ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.LastColumnIsRelative);
    private const ReferenceFlags RowRange = ReferenceFlags.Row | ReferenceFlags.Range;
    private const ReferenceFlags ColumnRange = ReferenceFlags.Column | ReferenceFlags.Range;
    private const ReferenceFlags RelativeRow = ReferenceFlags.Row | ReferenceFlags.RowIsRelative;
    private const ReferenceFlags RelativeColumn = ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative;
    private const ReferenceFlags RelativeCell = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative;
    private const ReferenceFlags RelativeLastRow = ReferenceFlags.Row | ReferenceFlags.LastRowIsRelative;
    private const ReferenceFlags RelativeLastColumn = ReferenceFlags.Column | ReferenceFlags.LastColumnIsRelative;
    private const ReferenceFlags AllRelative = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.LastColumnIsRelative;
    private const ReferenceFlags RowAndColumn = ReferenceFlags.Row | ReferenceFlags.Column;
    private WorkbookReference _workbook;
    private string _worksheetName;
    private string _lastWorksheetName;
    /// <summary>
    /// Coordinates are read through the properties only when the matching flag is present;
    /// otherwise they report 0 or, for range ends, a fixed maximum.
    /// </summary>
    private int _row;
    private int _column;
    private int _lastRow;
    private int _lastColumn;
    public WorkbookReference Workbook
    {
      get
      {
        return this._workbook;
      }
      set
      {
        this._workbook = value;
      }
    }
    public string WorksheetName
    {
      get
      {
        return this._worksheetName;
      }
      set
      {
        this._worksheetName = value;
      }
    }
    public string LastWorksheetName
    {
      get
      {
        return this._lastWorksheetName;
      }
      set
      {
        this._lastWorksheetName = value;
      }
    }
    internal ReferenceFlags Flags
    {
      get
      {
        return this._flags;
      }
      set
      {
        this._flags = value;
      }
    }
    /// <summary>
    /// True only when every bit in the mask is set, so HasFlags(Row | RowIsRelative) needs both.
    /// </summary>
    private bool HasFlags(ReferenceFlags flags)
    {
      return (this.Flags & flags) == flags;
    }
    private static bool ContainsFlags(ReferenceFlags value, ReferenceFlags flags)
    {
      return (value & flags) == flags;
    }
    private void SetFlags(ReferenceFlags flags)
    {
      this.Flags |= flags;
    }
    private void ClearFlags(ReferenceFlags flags)
    {
      this.Flags = (ReferenceFlags)(Flags & ~flags);
    }
    private static ReferenceFlags Without(ReferenceFlags value, ReferenceFlags flags)
    {
      value = (ReferenceFlags)(value & ~flags);
      return value;
    }
    public bool HasRow
    {
      get
      {
        if (IsError)
        {
          return false;
        }
        return this.HasFlags(ReferenceFlags.Row);
      }
      set
      {
        ThrowIfError();
        if (value)
        {
          this.SetFlags(ReferenceFlags.Row);
          return;
        }
        // Row = 0 runs the Row setter, which sets the Row bit again, so ClearFlags has to come
        // last.
        Row = 0;
        _lastRow = 0;
        ClearFlags(ReferenceFlags.Row);
      }
    }
    public bool HasColumn
    {
      get
      {
        if (IsError)
        {
          return false;
        }
        return this.HasFlags(ReferenceFlags.Column);
      }
      set
      {
        ThrowIfError();
        if (value)
        {
          this.SetFlags(ReferenceFlags.Column);
          return;
        }
        Column = 0;
        _lastColumn = 0;
        ClearFlags(ReferenceFlags.Column);
      }
    }
    /// <summary>
    /// A missing row reads as 0 rather than the stored field, and setting any value also marks the
    /// reference as having a row.
    /// </summary>
    public int Row
    {
      get
      {
        ThrowIfError();
        if (HasRow)
        {
          return _row;
        }
        return 0;
      }
      set
      {
        ThrowIfError();
        _row = value;
        this.SetFlags(ReferenceFlags.Row);
      }
    }
    public int Column
    {
      get
      {
        ThrowIfError();
        if (HasColumn)
        {
          return _column;
        }
        return 0;
      }
      set
      {
        ThrowIfError();
        _column = value;
        this.SetFlags(ReferenceFlags.Column);
      }
    }
    public int LastRow
    {
      get
      {
        ThrowIfError();
        // For a non-range the end equals the start; a range with no row part, such as a column
        // span, reports 1048575 as its end row.
        if (IsRange)
        {
          if (HasRow)
          {
            return _lastRow;
          }
          return 1048575;
        }
        return Row;
      }
      set
      {
        ThrowIfError();
        _lastRow = value;
        // Setting an end row turns the reference into a range with a row part.
        this.SetFlags(ReferenceFlags.Row | ReferenceFlags.Range);
      }
    }
    public int LastColumn
    {
      get
      {
        ThrowIfError();
        if (IsRange)
        {
          if (HasColumn)
          {
            return _lastColumn;
          }
          // Same scheme as LastRow: a range without a column part reports 16383 as its end column,
          // and a non-range returns Column.
          return 16383;
        }
        return Column;
      }
      set
      {
        ThrowIfError();
        _lastColumn = value;
        this.SetFlags(ReferenceFlags.Column | ReferenceFlags.Range);
      }
    }
    /// <summary>
    /// Relative only when the row part exists too, so a column-only reference never reports a
    /// relative row even if the RowIsRelative bit is still set.
    /// </summary>
    public bool IsRowRelative
    {
      get
      {
        if (IsError)
        {
          return false;
        }
        return this.HasFlags(ReferenceFlags.Row | ReferenceFlags.RowIsRelative);
      }
      set
      {
        ThrowIfError();
        // Relativity can only be changed while a row exists; otherwise the setter throws rather
        // than setting a bit that nothing reads.
        if (HasRow)
        {
          if (value)
          {
            this.SetFlags(ReferenceFlags.RowIsRelative);
            return;
          }
          this.ClearFlags(ReferenceFlags.RowIsRelative);
          return;
        }
        else
        {
          throw new InvalidOperationException(ResourceStrings.ExceptionReferenceNoRow2);
        }
      }
    }
    public bool IsColumnRelative
    {
      get
      {
        if (IsError)
        {
          return false;
        }
        return this.HasFlags(ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative);
      }
      set
      {
        ThrowIfError();
        if (HasColumn)
        {
          if (value)
          {
            this.SetFlags(ReferenceFlags.ColumnIsRelative);
            return;
          }
          this.ClearFlags(ReferenceFlags.ColumnIsRelative);
          return;
        }
        else
        {
          throw new InvalidOperationException(ResourceStrings.ExceptionReferenceNoColumn2);
        }
      }
    }
    public bool IsLastRowRelative
    {
      get
      {
        if (IsError)
        {
          return false;
        }
        // For a non-range the end mirrors the start, so the LastRowIsRelative bit is ignored until
        // Range is set.
        if (IsRange)
        {
          return this.HasFlags(ReferenceFlags.Row | ReferenceFlags.LastRowIsRelative);
        }
        return IsRowRelative;
      }
      set
      {
        ThrowIfError();
        // The setter requires a row part but not a range, so the bit can be set before the
        // reference becomes a range.
        if (HasRow)
        {
          if (value)
          {
            this.SetFlags(ReferenceFlags.LastRowIsRelative);
            return;
          }
          this.ClearFlags(ReferenceFlags.LastRowIsRelative);
          return;
        }
        else
        {
          throw new InvalidOperationException(ResourceStrings.ExceptionReferenceNoRow2);
        }
      }
    }
    public bool IsLastColumnRelative
    {
      get
      {
        if (IsError)
        {
          return false;
        }
        if (IsRange)
        {
          return this.HasFlags(ReferenceFlags.Column | ReferenceFlags.LastColumnIsRelative);
        }
        return IsColumnRelative;
      }
      set
      {
        ThrowIfError();
        if (HasColumn)
        {
          if (value)
          {
            this.SetFlags(ReferenceFlags.LastColumnIsRelative);
            return;
          }
          this.ClearFlags(ReferenceFlags.LastColumnIsRelative);
          return;
        }
        else
        {
          throw new InvalidOperationException(ResourceStrings.ExceptionReferenceNoColumn2);
        }
      }
    }
    public bool IsRange
    {
      get
      {
        if (IsError)
        {
          return false;
        }
        return this.HasFlags(ReferenceFlags.Range);
      }
      set
      {
        ThrowIfError();
        if (value)
        {
          this.SetFlags(ReferenceFlags.Range);
          return;
        }
        this.ClearFlags(ReferenceFlags.Range);
      }
    }
    /// <summary>
    /// Guard used by the accessors that read coordinates or change the reference's shape.
    /// </summary>
    private void ThrowIfError()
    {
      if (IsError)
      {
        throw new InvalidOperationException(ResourceStrings.ExceptionReferenceHasError2);
      }
    }
    public bool IsError
    {
      get
      {
        // Three triggers: the Error bit, the sheet name #REF, or a workbook with a null or empty
        // sheet name; the last two hold even when the flags still describe a valid address.
        return this.HasFlags(ReferenceFlags.Error) || WorksheetName == ErrorSheetName || (this.Workbook != null && string.IsNullOrEmpty(WorksheetName));
      }
      set
      {
        // Turning the error on replaces every bit with Error, so the previous shape is lost;
        // turning it off rebuilds a relative cell at offset 0, 0 and clears WorksheetName and
        // Workbook.
        if (value)
        {
          this.Flags = ReferenceFlags.Error;
          return;
        }
        this.Flags = (ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative);
        _row = 0;
        _lastRow = 0;
        _column = 0;
        _lastColumn = 0;
        WorksheetName = null;
        Workbook = null;
      }
    }
    /// <summary>
    /// Only ranges are touched, and each axis is handled only when the reference has that part; the
    /// offsets feed just the ordering check in ShiftRows and ShiftColumns, not the stored values.
    /// </summary>
    internal void ShiftRangeEnds(int rowOffset, int columnOffset)
    {
      if (!HasFlags(ReferenceFlags.Range))
      {
        return;
      }
      if (HasFlags(ReferenceFlags.Row))
      {
        ShiftRows(rowOffset);
      }
      if (HasFlags(ReferenceFlags.Column))
      {
        ShiftColumns(columnOffset);
      }
    }
    private void ShiftColumns(int offset)
    {
      // Works on copies: relative ends get the offset added, absolute ends stay put, and if the
      // shifted start does not pass the end nothing changes.
      int first = _column;
      int last = _lastColumn;
      bool firstRelative = false;
      bool lastRelative = false;
      if (HasFlags(ReferenceFlags.ColumnIsRelative))
      {
        first += offset;
        firstRelative = true;
      }
      if (HasFlags(ReferenceFlags.LastColumnIsRelative))
      {
        last += offset;
        lastRelative = true;
      }
      if (first <= last)
      {
        return;
      }
      // The shifted start would lie past the end, so the stored ends trade places and their
      // relative bits trade with them. Example: _column 2 relative and _lastColumn 3 absolute with
      // offset 2 give 4 > 3, so _column becomes 3 absolute and _lastColumn 2 relative.
      int temp = _column;
      _column = _lastColumn;
      _lastColumn = temp;
      if (firstRelative)
      {
        Flags |= ReferenceFlags.LastColumnIsRelative;
      }
      else
      {
        // Mask keeps every bit except LastColumnIsRelative, clearing it because the new end came
        // from an absolute start.
        Flags &= (ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.Range | ReferenceFlags.Error);
      }
      if (lastRelative)
      {
        Flags |= ReferenceFlags.ColumnIsRelative;
        return;
      }
      // Mask drops only ColumnIsRelative, since the new start came from an absolute end.
      Flags &= (ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.LastColumnIsRelative | ReferenceFlags.Range | ReferenceFlags.Error);
    }
    private void ShiftRows(int offset)
    {
      int first = _row;
      int last = _lastRow;
      bool firstRelative = false;
      bool lastRelative = false;
      if (HasFlags(ReferenceFlags.RowIsRelative))
      {
        first += offset;
        firstRelative = true;
      }
      if (HasFlags(ReferenceFlags.LastRowIsRelative))
      {
        last += offset;
        lastRelative = true;
      }
      // Row version of the same check: with _row 1 relative, _lastRow 2 absolute and offset 3, the
      // start 4 passes the end 2, so the ends swap to _row 2 absolute and _lastRow 1 relative.
      if (first <= last)
      {
        return;
      }
      int temp = _row;
      _row = _lastRow;
      _lastRow = temp;
      if (firstRelative)
      {
        Flags |= ReferenceFlags.LastRowIsRelative;
      }
      else
      {
        // Mask clears only LastRowIsRelative, matching the column version.
        Flags &= (ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastColumnIsRelative | ReferenceFlags.Range | ReferenceFlags.Error);
      }
      if (lastRelative)
      {
        Flags |= ReferenceFlags.RowIsRelative;
        return;
      }
      // Mask clears only RowIsRelative.
      Flags &= (ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.LastColumnIsRelative | ReferenceFlags.Range | ReferenceFlags.Error);
    }
    public override string ToString()
    {
      return ToString(UnParseContext.Default);
    }
    public string ToString(UnParseContext context)
    {
      FragmentBuilder builder = new FragmentBuilder();
      // R1C1 text is complete as a string, while A1 relative parts are added as fragments, and
      // ToText receives the context's base row and column so those fragments can be written
      // against that cell.
      if (context.IsR1C1)
      {
        builder.AppendString(this.FormatR1C1(null, context));
      }
      else
      {
        this.WriteA1(builder, context);
      }
      return builder.ToText(context.BaseRow, context.BaseColumn);
    }
    internal string FormatR1C1(string defaultSheetName = null, UnParseContext context = null)
    {
      // A #REF sheet name prints as #REF! with no prefix, while an Error bit keeps the sheet
      // prefix in front of #REF!.
      if (this.WorksheetName == "#REF")
      {
        return "#REF!";
      }
      if (this.HasFlags(ReferenceFlags.Error))
      {
        return this.GetSheetPrefix(defaultSheetName, context) + "#REF!";
      }
      string text = string.Empty;
      // Each present part is written row first: a relative 0 prints as a bare R or C, other
      // relative values as a bracketed offset, and absolute indexes as index plus one. Example:
      // relative row 0, relative column 1, range end at absolute row 9 and column 3 gives
      // RC[1]:R10C4.
      if (HasFlags(ReferenceFlags.Row))
      {
        int row = this.Row;
        if (this.IsRowRelative)
        {
          if (row == 0)
          {
            text += "R";
          }
          else
          {
            text += "R[" + row + "]";
          }
        }
        else
        {
          text += "R" + (row + 1);
        }
      }
      if (HasFlags(ReferenceFlags.Column))
      {
        int column = this.Column;
        if (this.IsColumnRelative)
        {
          if (column == 0)
          {
            text += "C";
          }
          else
          {
            text += "C[" + column + "]";
          }
        }
        else
        {
          text += "C" + (column + 1);
        }
      }
      // The end part reuses the start's flags for which axes exist, so an absolute column-only
      // range from column 1 to 4 yields C2:C5 with no R.
      if (this.IsRange)
      {
        text += ":";
        if (HasFlags(ReferenceFlags.Row))
        {
          int lastRow = this.LastRow;
          if (this.IsLastRowRelative)
          {
            if (lastRow == 0)
            {
              text += "R";
            }
            else
            {
              text += "R[" + lastRow + "]";
            }
          }
          else
          {
            text += "R" + (lastRow + 1);
          }
        }
        if (HasFlags(ReferenceFlags.Column))
        {
          int lastColumn = this.LastColumn;
          if (this.IsLastColumnRelative)
          {
            if (lastColumn == 0)
            {
              text += "C";
            }
            else
            {
              text += "C[" + lastColumn + "]";
            }
          }
          else
          {
            text += "C" + (lastColumn + 1);
          }
        }
      }
      return this.GetSheetPrefix(defaultSheetName, context) + text;
    }
    internal void WriteA1(FragmentBuilder builder, UnParseContext context = null)
    {
      if (this.WorksheetName == "#REF")
      {
        builder.AppendString("#REF!");
        return;
      }
      builder.AppendString(this.GetSheetPrefix(null, context));
      if (this.HasFlags(ReferenceFlags.Error))
      {
        builder.AppendString("#REF!");
        return;
      }
      // A1 order is column then row; relative parts become fragments built from the stored
      // offsets, while absolute ones are written at once with a leading dollar sign, the row as
      // index plus one (row 4 gives $5) and the column through CellAddressing.ToColumnName.
      if (HasFlags(ReferenceFlags.Column))
      {
        if (IsColumnRelative)
        {
          builder.AppendFragment(new RelativeColumnFragment(_column));
        }
        else
        {
          builder.AppendString("$" + CellAddressing.ToColumnName(_column));
        }
      }
      if (HasFlags(ReferenceFlags.Row))
      {
        if (IsRowRelative)
        {
          builder.AppendFragment(new RelativeRowFragment(_row));
        }
        else
        {
          builder.AppendString("$" + (_row + 1));
        }
      }
      if (this.IsRange)
      {
        builder.AppendString(":");
        if (HasFlags(ReferenceFlags.Column))
        {
          if (IsLastColumnRelative)
          {
            builder.AppendFragment(new RelativeColumnFragment(_lastColumn));
          }
          else
          {
            builder.AppendString("$" + CellAddressing.ToColumnName(_lastColumn));
          }
        }
        if (HasFlags(ReferenceFlags.Row))
        {
          if (IsLastRowRelative)
          {
            builder.AppendFragment(new RelativeRowFragment(_lastRow));
            // Returning here just skips the absolute branch; this is the last part written.
            return;
          }
          builder.AppendString("$" + (_lastRow + 1));
        }
      }
    }
    private string GetSheetPrefix(string defaultSheetName, UnParseContext context = null)
    {
      string text = string.Empty;
      bool quote = false;
      // With a workbook, the index path runs only when UseIndexes is set and the context asks for
      // file-style external links; otherwise the workbook's own ToString text is used and the
      // prefix is always quoted.
      if (this.Workbook != null)
      {
        if (WorkbookReference.UseIndexes && context != null && context.ExternalLinks == FormulaFormat.File)
        {
          // Ids are offset by one before the lookup, and quoting is forced only when the context
          // returns text.
          text = context.FormatReference(this.Workbook.Id - 1, this.WorksheetName);
          if (!string.IsNullOrEmpty(text))
          {
            quote = true;
          }
        }
        else
        {
          text = this.Workbook.ToString();
          quote = true;
        }
      }
      // A null sheet name falls back to defaultSheetName; a sheet span is written as first:last
      // inside the same prefix.
      string sheetName = (this.WorksheetName ?? defaultSheetName);
      if (!string.IsNullOrEmpty(sheetName))
      {
        if (this.LastWorksheetName != null)
        {
          text = text + sheetName + ":" + LastWorksheetName;
        }
        else
        {
          text += sheetName;
        }
      }
      if (!string.IsNullOrEmpty(text))
      {
        // Quoting wraps workbook and sheets together and doubles inner apostrophes: workbook text
        // [Book1] with sheet Sheet1 gives '[Book1]Sheet1'!, sheet My Sheet alone gives 'My
        // Sheet'!, and Sheet1 alone stays Sheet1!.
        if (quote || IsAmbiguousName(sheetName) || IsAmbiguousName(LastWorksheetName))
        {
          text = "'" + (text.Replace("'", "''")) + "'";
        }
        text += "!";
      }
      else if (sheetName == string.Empty)
      {
        // An explicitly empty sheet name, as opposed to null, still yields a lone exclamation
        // mark.
        text = "!";
      }
      return text;
    }
    /// <summary>
    /// Decides whether a sheet name needs quotes: null, empty and #REF stay plain; a first
    /// character other than a letter, underscore or opening bracket needs quotes; later characters
    /// must be ASCII letters, digits or underscores, with one closing bracket allowed after an
    /// opening one, so a non-ASCII letter after the first character forces quotes; text that
    /// bool.TryParse accepts, such as TRUE, is quoted too.
    /// </summary>
    internal static bool IsAmbiguousName(string value)
    {
      bool parsed;
      if (!string.IsNullOrEmpty(value))
      {
        bool inBracket = false;
        if (value == ErrorSheetName)
        {
          return false;
        }
        if (!char.IsLetter(value[0]) && value[0] != '_')
        {
          if (value[0] == '[')
          {
            inBracket = true;
          }
          else
          {
            return true;
          }
        }
        for (int i = 1; i < value.Length; i++)
        {
          char c = value[i];
          if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || (c == '_'))
          {
          }
          else if (i > 1 && inBracket && c == ']')
          {
            inBracket = false;
          }
          else
          {
            return true;
          }
        }
      }
      if (bool.TryParse(value, out parsed))
      {
        return true;
      }
      return false;
    }
    /// <summary>
    /// Shallow copy: flags and coordinates are copied, while the copies share the same string and
    /// WorkbookReference objects.
    /// </summary>
    public Reference Clone()
    {
      return (Reference)MemberwiseClone();
    }
    object ICloneable.Clone()
    {
      return Clone();
    }
    public override bool Equals(object obj)
    {
      return obj is Reference && Equals((Reference)obj);
    }
    public bool Equals(Reference other)
    {
      if ((object)other == null)
      {
        return false;
      }
      // Any two errors are equal whatever their sheet, coordinates or workbook.
      if (IsError && other.IsError)
      {
        return true;
      }
      // Flags are compared after Normalize, and coordinates only where the flags say they matter,
      // so stale values in unused fields don't break equality.
      if (!FlagsEqual(Flags, other.Flags))
      {
        return false;
      }
      bool hasRow = HasFlags(ReferenceFlags.Row);
      if (hasRow)
      {
        if (this._row != other._row)
        {
          return false;
        }
      }
      bool hasColumn = HasFlags(ReferenceFlags.Column);
      if (hasColumn)
      {
        if (this._column != other._column)
        {
          return false;
        }
      }
      if (HasFlags(ReferenceFlags.Range))
      {
        if (hasRow)
        {
          if (this._lastRow != other._lastRow)
          {
            return false;
          }
        }
        if (hasColumn)
        {
          if (this._lastColumn != other._lastColumn)
          {
            return false;
          }
        }
      }
      // Sheet names compare with ordinal, case-sensitive string equality, and workbooks go through
      // WorkbookReference.Equals.
      if (this.WorksheetName != other.WorksheetName)
      {
        return false;
      }
      if (this.LastWorksheetName != other.LastWorksheetName)
      {
        return false;
      }
      if (!EqualityComparer<WorkbookReference>.Default.Equals(this.Workbook, other.Workbook))
      {
        return false;
      }
      return true;
    }
    private static bool FlagsEqual(ReferenceFlags left, ReferenceFlags right)
    {
      if (left == right)
      {
        return true;
      }
      left = Normalize(left);
      right = Normalize(right);
      return left == right;
    }
    /// <summary>
    /// Strips bits that have no effect on the address: an error keeps only Error, a non-range loses
    /// both end relative bits, and a missing axis loses its relative bits. Example:
    /// Row|Column|RowIsRelative|LastRowIsRelative without Range normalizes to
    /// Row|Column|RowIsRelative.
    /// </summary>
    private static ReferenceFlags Normalize(ReferenceFlags flags)
    {
      if (ContainsFlags(flags, ReferenceFlags.Error))
      {
        return ReferenceFlags.Error;
      }
      if (!ContainsFlags(flags, ReferenceFlags.Range))
      {
        flags = Without(flags, ReferenceFlags.LastRowIsRelative);
        flags = Without(flags, ReferenceFlags.LastColumnIsRelative);
      }
      if (!ContainsFlags(flags, ReferenceFlags.Column))
      {
        flags = Without(flags, ReferenceFlags.ColumnIsRelative);
        flags = Without(flags, ReferenceFlags.LastColumnIsRelative);
      }
      if (!ContainsFlags(flags, ReferenceFlags.Row))
      {
        flags = Without(flags, ReferenceFlags.RowIsRelative);
        flags = Without(flags, ReferenceFlags.LastRowIsRelative);
      }
      return flags;
    }
    /// <summary>
    /// Constant per type, so every Reference shares one hash; this stays consistent with Equals,
    /// which can call references with different stored fields equal.
    /// </summary>
    public override int GetHashCode()
    {
      return typeof(Reference).GetHashCode();
    }
  }
}
