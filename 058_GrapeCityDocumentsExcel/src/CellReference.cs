/*
 * Represents a cell, row, column or range reference in a formula, with an optional workbook index,
 * sheet prefix and sheet names, including an end sheet for a span of sheets. Flags record which
 * axes are present, whether it is a range, which endpoints are relative and whether it is an
 * error; relative endpoints store offsets that callers add to a base row and column. Getters fill
 * in whole-sheet bounds for a missing axis, the counting, offsetting, expanding and normalizing
 * methods update indices and flags together, and the text methods render R1C1 text, A1 addresses
 * or formula fragments, all sharing BuildSheetPrefix for the sheet part. A name/formula pair, a
 * two-string key and a sheet remapping helper sit alongside.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Documents.Excel {
  internal struct CellReference : IEquatable<CellReference> {
    /// <summary>
    /// Sheet name that marks the whole reference as broken; it prints as plain "#REF!" with no
    /// prefix.
    /// </summary>
    public const string RefErrorText = "#REF";

    public string SheetPrefix;
    public int SheetIndex;
    public string SheetName;
    public string EndSheetName;

    /// <summary>
    /// The Row and Column bits say which axes exist; without them the getters ignore the stored
    /// index, so a range without the Row bit spans every row.
    /// </summary>
    public ReferenceFlags Flags;
    private int rowIndex;
    private int columnIndex;
    private int lastRowIndex;
    private int lastColumnIndex;

    public bool HasRow{get{return (Flags & ReferenceFlags.Row) == ReferenceFlags.Row;}}

    public bool HasColumn{get{return (Flags & ReferenceFlags.Column) == ReferenceFlags.Column;}}

    public int Row {
      get {
        // A missing row axis reads as 0, the first row, which pairs with LastRow's 1048575 to span
        // the sheet.
        if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row)
          return rowIndex;

        return 0;
      }
      set {
        rowIndex = value;
        Flags |= ReferenceFlags.Row;
      }
    }

    public int Column {
      get {
        if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column)
          return columnIndex;

        return 0;
      }
      set {
        columnIndex = value;
        Flags |= ReferenceFlags.Column;
      }
    }

    public int LastRow {
      get {
        if (IsRange) {
          if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row)
            return lastRowIndex;
          // 1048575 is the last zero-based row index and 16383 below the last column index, so a
          // range lacking that axis covers it entirely; outside a range the last index equals the
          // first.
          return 1048575;
        }
        return Row;
      }
      set {
        lastRowIndex = value;
        // Setting a last index also turns the reference into a range.
        Flags |= ReferenceFlags.Row | ReferenceFlags.Range;
      }
    }

    public int LastColumn {
      get {
        if (IsRange) {
          if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column)
            return lastColumnIndex;
          return 16383;
        }
        return Column;
      }
      set {
        lastColumnIndex = value;
        Flags |= ReferenceFlags.Column | ReferenceFlags.Range;
      }
    }

    public bool IsAbsolute{
      get{ 
        if (IsRange){
          if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
            // For a range every present endpoint must be absolute; absent axes do not count, so a
            // reference with no axes is absolute.
            if (IsRowRelative || IsLastRowRelative)
              return false;
          }
          if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column) {
            if (IsColumnRelative || IsLastColumnRelative)
              return false;
          }
          return true;
        }
        if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row && IsRowRelative)
          return false;
        if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column && IsColumnRelative)
          return false;
        return true;
      }
    }

    public bool IsRelative {
      get{
        if (IsRange){
          if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
            if (!IsRowRelative || !IsLastRowRelative)
              return false;
          }
          if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column) {
            if (!IsColumnRelative || !IsLastColumnRelative)
              return false;
          }
          return true;
        }
        // A single reference with neither axis is not relative, whereas a range with neither axis
        // passes every check and is.
        if ((Flags & (ReferenceFlags.Row | ReferenceFlags.Column)) == 0)
          return false;
        if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row && !IsRowRelative)
          return false;
        if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column && !IsColumnRelative)
          return false;
        return true;
      }
    }

    public bool IsRowRelative {
      get {
        // Relativity counts only while the axis exists: the RowIsRelative bit alone is ignored
        // without Row.
        return (Flags & (ReferenceFlags.Row | ReferenceFlags.RowIsRelative)) == (ReferenceFlags.Row | ReferenceFlags.RowIsRelative);
      }
    }

    public bool IsColumnRelative {
      get {
        return (Flags & (ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative)) == (ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative);
      }
    }

    public bool IsRowSpanFixed{
      get{ 
        if (IsRange){
          if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
            if (IsRowRelative || IsLastRowRelative)
              return false;
          }
          return true;
        }
        if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row && IsRowRelative)
          return false;
        return true;
      }
    }

    /// <summary>
    /// Outside a range the end is the start, so it shares the start's relativity; inside a range it
    /// reads its own LastRowIsRelative bit.
    /// </summary>
    public bool IsLastRowRelative{get{
      if (IsRange)
        return (Flags & (ReferenceFlags.Row | ReferenceFlags.LastRowIsRelative)) == (ReferenceFlags.Row | ReferenceFlags.LastRowIsRelative);
      return IsRowRelative;
    }}

    public bool IsLastColumnRelative{get{
      if (IsRange)
        return (Flags & (ReferenceFlags.Column | ReferenceFlags.LastColumnIsRelative)) == (ReferenceFlags.Column | ReferenceFlags.LastColumnIsRelative);
      return IsColumnRelative;
    }}

    public bool IsRange {
      get{return (Flags & ReferenceFlags.Range) == ReferenceFlags.Range;}
      // Clearing keeps the axis, relativity and error bits and drops only Range; the stored last
      // indices stay but the getters no longer read them.
      set{
        if (value)
          Flags |= ReferenceFlags.Range;
        else
          Flags &= ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.LastColumnIsRelative | ReferenceFlags.Error;
      }
    }

    /// <summary>
    /// If 1048576 it means the range covers all rows.
    /// If -1 it means only one of the first and last row is relative.
    /// </summary>
    public int RowCount {
      // Example: absolute rows 2 to 5 give 5 - 2 + 1 = 4. When only one endpoint is relative the
      // span depends on where the formula sits, hence -1, which ResolveRowCount settles.
      get {
        if (IsRange) {
          if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
            if (IsRowRelative && IsLastRowRelative || !IsRowRelative && !IsLastRowRelative)
              return LastRow - Row + 1;
            return -1;
          }
          return 1048576;
        }
        return 1;
      }
    }

    /// <summary>
    /// If 16384 it means the range covers all columns.
    /// If -1 it means only one of the first and last column is relative.
    /// </summary>
    public int ColumnCount {
      // Same rules as RowCount, applied to columns.
      get {
        if (IsRange) {
          if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column) {
            if (IsColumnRelative && IsLastColumnRelative || !IsColumnRelative && !IsLastColumnRelative)
              return LastColumn - Column + 1;
            return -1;
          }
          return 16384;
        }
        return 1;
      }
    }

    public int ResolveRowCount(int a) {
      int r = RowCount;
      // With mixed relativity the relative endpoint is moved by the base row a and wrapped modulo
      // 1048576. Example: relative start offset -2, absolute end 10, a = 5: (-2 + 5) % 1048576 =
      // 3, so 10 - 3 + 1 = 8 rows.
      if (r < 0) {
        if (IsRowRelative)
          r = LastRow - ((Row + a) % 1048576) + 1;
        else
          r = ((LastRow + a) % 1048576) - Row + 1;
      }
      return r;
    }

    public int ResolveColumnCount(int a) {
      int r = ColumnCount;
      // Column counterpart, wrapping modulo 16384.
      if (r < 0) {
        if (IsColumnRelative)
          r = LastColumn - ((Column + a) % 16384) + 1;
        else
          r = ((LastColumn + a) % 16384) - Column + 1;
      }
      return r;
    }

    public bool HasEndSheet {
      get {
        return !string.IsNullOrEmpty(EndSheetName);
      }
    }

    public bool IsError {
      get {
        // Broken when the Error bit is set, the sheet name is the #REF marker, or a workbook index
        // is given without a sheet name.
        return (Flags & ReferenceFlags.Error) == ReferenceFlags.Error || SheetName == RefErrorText || (SheetIndex > 0 && string.IsNullOrEmpty(SheetName));
      }
    }

    public void OffsetBy(int rowOffset, int columnOffset) {
      // Shifts the stored indices of present axes only, first and last together, without looking
      // at relativity; an absent axis stays absent.
      if (rowOffset != 0 && (Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
        rowIndex += rowOffset;
        if (IsRange)
          lastRowIndex += rowOffset;
      }
      if (columnOffset != 0 && (Flags & ReferenceFlags.Column) == ReferenceFlags.Column) {
        columnIndex += columnOffset;
        if (IsRange)
          lastColumnIndex += columnOffset;
      }
    }

    public void ExpandTo(int rowCount, int columnCount) {
      // A count of zero or less on an axis whose two endpoints share relativity leaves no valid
      // size, so all flags are replaced by Error alone, dropping the axis and relativity bits.
      if ((rowCount <= 0 && ((IsRowRelative && IsLastRowRelative) || (!IsRowRelative && !IsLastRowRelative))) ||
          (columnCount <= 0 && ((IsColumnRelative && IsLastColumnRelative) || (!IsColumnRelative && !IsLastColumnRelative)))) {
        Flags = ReferenceFlags.Error;
        return;
      }

      if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
        // Example: row 3 with rowCount 4 gives last row 3 + 4 - 1 = 6; a count of 1 stores the end
        // but does not make a range.
        lastRowIndex = rowIndex + rowCount - 1;
        if (rowCount > 1) {
          // Relativity is read before Range is set, because until then IsLastRowRelative falls
          // back to the start's bit; the captured values go into the Last*IsRelative bits so the
          // end keeps that relativity once the range reads its own bits.
          var lasterR = IsLastRowRelative;
          var lasterC = IsLastColumnRelative;
          Flags |= ReferenceFlags.Range;
          if (lasterR) Flags |= ReferenceFlags.LastRowIsRelative;
          if (lasterC) Flags |= ReferenceFlags.LastColumnIsRelative;
        }
      }

      if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column) {
        lastColumnIndex = columnIndex + columnCount - 1;
        if (columnCount > 1) {
          var lasterR = IsLastRowRelative;
          var lasterC = IsLastColumnRelative;
          Flags |= ReferenceFlags.Range;
          if (lasterR) Flags |= ReferenceFlags.LastRowIsRelative;
          if (lasterC) Flags |= ReferenceFlags.LastColumnIsRelative;
        }
      }
    }

    /// <summary>
    /// a and b are the base row and column. Relative endpoints are resolved against them only to
    /// test order, and if the start comes after the end the stored indices and their relativity
    /// bits are swapped so the range runs forward.
    /// </summary>
    public void Normalize(int a, int b) {
      if ((Flags & ReferenceFlags.Range) != ReferenceFlags.Range)
        return;

      if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
        int s1 = rowIndex;
        int e1 = lastRowIndex;
        bool sr = false;
        bool er = false;
        if ((Flags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative) {
          s1 += a;
          sr = true;
        }
        if ((Flags & ReferenceFlags.LastRowIsRelative) == ReferenceFlags.LastRowIsRelative) {
          e1 += a;
          er = true;
        }
        if (s1 > e1) {
          // Example: relative start offset 2 with a = 10 resolves to 12 and the absolute end is 5;
          // 12 > 5, so rowIndex becomes 5, lastRowIndex 2, LastRowIsRelative is set and
          // RowIsRelative cleared.
          int t = rowIndex; rowIndex = lastRowIndex; lastRowIndex = t;
          if (sr)
            Flags |= ReferenceFlags.LastRowIsRelative;
          else
            Flags &= ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastColumnIsRelative | ReferenceFlags.Range | ReferenceFlags.Error;
          if (er)
            Flags |= ReferenceFlags.RowIsRelative;
          else
            Flags &= ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.LastColumnIsRelative | ReferenceFlags.Range | ReferenceFlags.Error;
        }
      }

      if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column) {
        int s1 = columnIndex;
        int e1 = lastColumnIndex;
        bool sc = false;
        bool ec = false;
        if ((Flags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative) {
          s1 += b;
          sc = true;
        }
        if ((Flags & ReferenceFlags.LastColumnIsRelative) == ReferenceFlags.LastColumnIsRelative) {
          e1 += b;
          ec = true;
        }
        if (s1 > e1) {
          int t = columnIndex; columnIndex = lastColumnIndex; lastColumnIndex = t;
          if (sc)
            Flags |= ReferenceFlags.LastColumnIsRelative;
          else
            Flags &= ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.Range | ReferenceFlags.Error;
          // The early return only ends the method, as the column swap is its last step.
          if (ec) {
            Flags |= ReferenceFlags.ColumnIsRelative;
            return;
          }
          Flags &= ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.LastColumnIsRelative | ReferenceFlags.Range | ReferenceFlags.Error;
        }
      }
    }

    #region IEquatable<CellReference> Members

    public bool Equals(CellReference other) {
      // Row and Column go through their getters, so absent axes compare as 0, while the last
      // indices compare raw; SheetPrefix takes no part.
      return this.SheetIndex == other.SheetIndex &&
             this.SheetName == other.SheetName &&
             this.EndSheetName == other.EndSheetName &&
             this.Flags == other.Flags &&
             this.Row == other.Row &&
             this.Column == other.Column &&
             this.lastRowIndex == other.lastRowIndex &&
             this.lastColumnIndex == other.lastColumnIndex;
    }

    public override bool Equals(object obj) {
      return obj is CellReference && Equals((CellReference)obj);
    }

    public override int GetHashCode(){
      // Hashes the same members Equals compares, so equal references hash alike; null names are
      // skipped.
      int hashCode = SheetIndex.GetHashCode() ^ Flags.GetHashCode() ^ Row.GetHashCode() ^ Column.GetHashCode() ^ lastRowIndex.GetHashCode() ^ lastColumnIndex.GetHashCode();
      if (SheetName != null)
        hashCode ^= SheetName.GetHashCode();
      if (EndSheetName != null)
        hashCode ^= EndSheetName.GetHashCode();
      return hashCode;
    }
    #endregion

    public override string ToString(){
      return this.ToA1Reference(null, null);
    }

    /// <param name="fromSheet">The sheet 'owning' the reference, i.e. its cell content or sheet name.</param>
    public string ToA1Reference(string defaultWorkbookName = null, ExpressionBase fromSheet = null) {
      // Builds R1C1 text: absolute parts print as one-based numbers (R3 for row index 2), relative
      // parts as bracketed offsets, and a zero offset prints bare as R or C. A #REF sheet name
      // yields "#REF!" alone, while the Error bit keeps the sheet prefix.
      if (SheetName == RefErrorText)
        return "#REF!";

      if ((Flags & ReferenceFlags.Error) == ReferenceFlags.Error)
        return this.BuildSheetPrefix(defaultWorkbookName, fromSheet) + "#REF!";

      string r = string.Empty;
      if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
        var rr = Row;
        if (IsRowRelative) {
          if (rr == 0)
            r += "R";
          else
            r += "R[" + rr.ToString(CultureInfo.InvariantCulture) + "]";
        } else
          r += "R" + (rr + 1).ToString(CultureInfo.InvariantCulture);
      }

      if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column) {
        var rc = Column;
        if (IsColumnRelative) {
          if (rc == 0)
            r += "C";
          else
            r += "C[" + rc.ToString(CultureInfo.InvariantCulture) + "]";
        } else
          r += "C" + (rc + 1).ToString(CultureInfo.InvariantCulture);
      }

      if (IsRange) {
        // A range along one axis only, with equal ends of the same relativity, prints just its
        // first part, e.g. R3 rather than R3:R3.
        bool single = false;
        if ((Flags & (ReferenceFlags.Row | ReferenceFlags.Column)) != (ReferenceFlags.Row | ReferenceFlags.Column)) {
          if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
            if (IsRowRelative == IsLastRowRelative && Row == LastRow)
              single = true;
          } else {
            if (IsColumnRelative == IsLastColumnRelative && Column == LastColumn)
              single = true;
          }
        }
        
        if (!single) {
          r += ":";

          if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
            var rr = LastRow;
            if (IsLastRowRelative) {
              if (rr == 0)
                r += "R";
              else
                r += "R[" + rr.ToString(CultureInfo.InvariantCulture) + "]";
            } else
              r += "R" + (rr + 1).ToString(CultureInfo.InvariantCulture);
          }

          if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column) {
            var rc = LastColumn;
            if (IsLastColumnRelative) {
              if (rc == 0)
                r += "C";
              else
                r += "C[" + rc.ToString(CultureInfo.InvariantCulture) + "]";
            } else
              r += "C" + (rc + 1).ToString(CultureInfo.InvariantCulture);
          }
        }
      }

      return this.BuildSheetPrefix(defaultWorkbookName, fromSheet) + r;
    }

    /// <summary>
    /// Builds A1 text for a given base position: relative parts are shifted by the offsets and
    /// printed bare, absolute parts get a $. Example: relative row offset -1 with rowOffset 4
    /// prints row 4, while absolute row index 2 prints $3. Ranges always print both ends.
    /// </summary>
    public string ToAbsoluteAddress(int rowOffset, int columnOffset, string defaultWorkbookName = null) {
      if (SheetName == RefErrorText)
        return "#REF!";

      if ((Flags & ReferenceFlags.Error) == ReferenceFlags.Error)
        return this.BuildSheetPrefix(defaultWorkbookName, null) + "#REF!";

      string r = string.Empty;
      if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column) {
        var rc = Column;
        if (IsColumnRelative) {
          rc += columnOffset;
        } else {
          r += "$";
        }
        r += CellAddressing.ToColumnName(rc);
      }
      if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
        var rr = Row;
        if (IsRowRelative) {
          rr += rowOffset;
        } else {
          r += "$";
        }
        r += (rr + 1).ToString(CultureInfo.InvariantCulture);
      }

      if (IsRange) {
        r += ":";
        if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column) {
          var rc = LastColumn;
          if (IsLastColumnRelative) {
            rc += columnOffset;
          } else {
            r += "$";
          }
          r += CellAddressing.ToColumnName(rc);
        }
        if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
          var rr = LastRow;
          if (IsLastRowRelative) {
            rr += rowOffset;
          } else {
            r += "$";
          }
          r += (rr + 1).ToString(CultureInfo.InvariantCulture);
        }
      }

      return this.BuildSheetPrefix(defaultWorkbookName) + r;
    }

    /// <param name="fromSheet">The sheet 'owning' the cell, i.e. the base sheet or the name of a sheet.</param>
    public void WriteTo(FragmentBuilder sb, ExpressionBase fromSheet = null) {
      // Relative parts are appended as fragments holding the stored offset rather than as text,
      // and absolute parts as $-prefixed A1 text; an Error reference still gets its sheet prefix
      // before "#REF!".
      if (SheetName == RefErrorText) {
        sb.AppendString("#REF!");
        return;
      }

      sb.AppendString(this.BuildSheetPrefix(null, fromSheet));

      if ((Flags & ReferenceFlags.Error) == ReferenceFlags.Error) {
        sb.AppendString("#REF!");
        return;
      }

      if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column) {
        if (IsColumnRelative) {
          sb.AppendFragment(new RelativeColumnFragment(columnIndex));
        } else
          sb.AppendString("$" + CellAddressing.ToColumnName(columnIndex));
      }
      if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
        if (IsRowRelative) {
          sb.AppendFragment(new RelativeRowFragment(rowIndex));
        } else
          sb.AppendString("$" + (rowIndex + 1).ToString(CultureInfo.InvariantCulture));
      }

      if (IsRange) {
        sb.AppendString(":");
        if ((Flags & ReferenceFlags.Column) == ReferenceFlags.Column) {
          if (IsLastColumnRelative) {
            sb.AppendFragment(new RelativeColumnFragment(lastColumnIndex));
          } else
            sb.AppendString("$" + CellAddressing.ToColumnName(lastColumnIndex));
        }
        if ((Flags & ReferenceFlags.Row) == ReferenceFlags.Row) {
          if (IsLastRowRelative) {
            sb.AppendFragment(new RelativeRowFragment(lastRowIndex));
          } else
            sb.AppendString("$" + (lastRowIndex + 1).ToString(CultureInfo.InvariantCulture));
        }
      }
    }

    /// <summary>
    /// Returns the sheet part of the reference including the trailing !, e.g. [1]Sheet1!A1 => [1]Sheet1!
    /// </summary>
    /// <param name="fromSheet">The sheet 'owning' the reference, i.e. its cell content or sheet name.</param>
    private string BuildSheetPrefix(string defaultWorkbookName, ExpressionBase fromSheet = null) {
      // A positive SheetIndex prints as [n] unless an owning expression in General format and not
      // locked supplies display text, which forces quoting, or the owner's own SheetIndex is
      // lower, which drops it. Otherwise a SheetPrefix is used and forces quoting.
      var r = string.Empty;
      bool quotedName = false;

      if (SheetIndex > 0) {
        if (fromSheet != null && fromSheet.Format == FormulaFormat.General && !fromSheet.IsLocked) {
          r = fromSheet.ToDisplayText(SheetIndex - 1, SheetName);
          if (!string.IsNullOrEmpty(r))
            quotedName = true;
        } else if (fromSheet != null && SheetIndex > fromSheet.SheetIndex)
          r = string.Empty;
        else
          r = "[" + SheetIndex.ToString(CultureInfo.InvariantCulture) + "]";
      } else if (!string.IsNullOrEmpty(SheetPrefix)) {
        r = SheetPrefix;
        quotedName = true;
      }

      // A missing sheet name falls back to defaultWorkbookName; an end sheet adds ":" and its name
      // for a span of sheets.
      var sheetName = SheetName ?? defaultWorkbookName;

      if (!string.IsNullOrEmpty(sheetName)) {
        if (EndSheetName != null) {
          r = r + sheetName + ":" + EndSheetName;
        } else {
          r += sheetName;
        }
      }

      if (!string.IsNullOrEmpty(r)) {
        // Quoting wraps the whole prefix and doubles inner apostrophes, so a'b becomes 'a''b'.
        if ( quotedName || NameValidator.LooksLikeReference(sheetName)|| NameValidator.LooksLikeReference(EndSheetName)) {
          r = "'" + r.Replace("'", "''") + "'";
        }
        r += "!";
      } else if (sheetName == string.Empty) {
        r = "!";
      }

      return r;
    }

    /// <summary>
    /// Returns false for null, empty, the #REF marker, and a plain identifier of ASCII letters,
    /// digits and "_" that starts with a letter or "_". It returns true for another first character
    /// other than "[", for any other character except one "]" closing a leading "[", or for text
    /// that parses as a boolean such as TRUE.
    /// </summary>
    internal static bool IsValidName(string a) {
      if (string.IsNullOrEmpty(a))
        return false;

      var bracket = false;

      if (a == RefErrorText)
        return false;
      if (a[0] != '_' && !Char.IsLetter(a[0])) {
        if (a[0] == '[')
          bracket = true;
        else
          return true;
      }
      for (var i = 1; i < a.Length; ++i) {
        var c = a[i];
        if (!((c >= 'A' && c <= 'Z')
            || (c >= 'a' && c <= 'z')
            || (c >= '0' && c <= '9')
            || c == '_'))
          if (!(i > 1 & bracket) || c != ']')
            return true;
            else
          bracket = false;
      }
      bool isBool;
      if (Boolean.TryParse(a, out isBool))
        return true;
      return false;
    }

    /// <summary>
    /// Orientation value 0 splits a range into one reference per column, otherwise one per row.
    /// Each piece is built through the setters, so it keeps the Range bit with equal start and end;
    /// a count of -1 from mixed relativity leaves the list empty.
    /// </summary>
    public List<CellReference> Explode(Orientation3 a) {
      var r = new List<CellReference>();
      if (a == 0) {
        if (ColumnCount == 1) {
          r.Add(this);
          return r;
        }
        for (int i = 0; i < ColumnCount; i++){
          var r2 = this;
          r2.Column += i;
          r2.LastColumn = r2.Column;
          r.Add(r2);
        }
      } else {
        if (RowCount == 1) {
          r.Add(this);
          return r;
        }
        for (int i = 0; i < RowCount; i++) {
          var r2 = this;
          r2.Row += i;
          r2.LastRow = r2.Row;
          r.Add(r2);
        }
      }
      return r;
    }

    /// <summary>
    /// a and b are the base row and column added to relative endpoints. Example: relative start
    /// offset 1 with a = 4 gives row 5, and absolute end 9 gives 9 - 5 + 1 = 5 rows. In a range an
    /// absent axis spans the whole sheet.
    /// </summary>
    public CellRange4 GetRectangle(int a, int b) {
      int r = Row;
      if (IsRowRelative)
        r += a;
      int c = Column;
      if (IsColumnRelative)
        c += b;
      int d = LastRow;
      if (IsLastRowRelative)
        d += a;
      int e = LastColumn;
      if (IsLastColumnRelative)
        e += b;
      return new CellRange4(r, c, d - r + 1, e - c + 1);
    }
    
    /// <summary>
    /// Inverse of GetRectangle: positions from a are stored, minus the base b and c where an
    /// endpoint is relative. EndRow and EndColumn are taken as one past the last, hence the -1, and
    /// last-end relativity is captured before Range is set, as in ExpandTo.
    /// </summary>
    public void SetFromRectangle(CellRange4 a, int b, int c) {
      if (HasRow) {
        Row = a.Row;
        if (IsRowRelative)
          Row -= b;
      }
      if (HasColumn) {
        Column = a.Column;
        if (IsColumnRelative)
          Column -= c;
      }
      
      lastRowIndex = a.EndRow - 1;
      var lasterR = IsLastRowRelative;
      if (lasterR)
        lastRowIndex -= b;
      lastColumnIndex = a.EndColumn - 1;
      var lasterC = IsLastColumnRelative;
      if (lasterC)
        lastColumnIndex -= c;

      if (a.RowCount > 1 || a.ColumnCount > 1){
        Flags |= ReferenceFlags.Range;
        if (lasterR) Flags |= ReferenceFlags.LastRowIsRelative;
        if (lasterC) Flags |= ReferenceFlags.LastColumnIsRelative;
      }
    }
  }

  /// <summary>
  /// Plain pair of a defined name and its formula text.
  /// </summary>
  internal class NameDefinition {
    public string Name;
    public string Formula;
  }

  internal class StringPairKey {
    public string Second;
    public string First;
    /// <summary>
    /// Equal when both strings match, nulls included; the hash below combines the same two strings
    /// so it agrees with this.
    /// </summary>
    public override bool Equals(object obj) {
      var other = obj as StringPairKey;
      return other != null && (this.Second == other.Second && this.First == other.First);
    }

    public StringPairKey(){
    }

    public StringPairKey(string a, string b) {
      this.First = a; this.Second = b; 
    }
    public override int GetHashCode() {
      return (unchecked(-1521134295 * 523252594) + EqualityComparer<string>.Default.GetHashCode(this.Second)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.First);
    }
  }

  internal struct SheetRemapper {
    public IWorksheet3 Sheet;
    public string Tag;

    /// <summary>
    /// Returns a copy with Tag kept: the sheet becomes b when it is a itself, stays when a and b
    /// share a workbook, and is cleared to null when they do not.
    /// </summary>
    public SheetRemapper RemapSheet(IWorksheet3 a, IWorksheet3 b) {
      SheetRemapper r = this;
      if ((object)Sheet == a)
        r.Sheet = b;
      else if ((object)a.Workbook == (object)b.Workbook)
        r.Sheet = Sheet;
      else
        r.Sheet = null;
      return r;
    }
  }
}
