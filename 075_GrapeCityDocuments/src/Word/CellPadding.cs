using GrapeCity.Documents.Core;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Defines the padding that is applied to the cell.
  /// </summary>
  public class CellPadding : FormattingBag
  {
    /// <summary>
    /// Fallback values passed to the getters. They come from the constructor: zero from the short
    /// one, or 5.75 on the sides when TableFormatBase.Padding builds it. The setters never change
    /// them, because they write to the store instead.
    /// </summary>
    private float _left, _top, _right, _bottom;

    /// <summary>
    /// Chains to the full constructor with every fallback at zero.
    /// </summary>
    internal CellPadding(IFormattingSource2 indexedProperties, string parentKey)
                : this(indexedProperties, parentKey, 0, 0, 0, 0)
    {
    }

    internal CellPadding(IFormattingSource2 indexedProperties, string parentKey, float left, float top, float right, float bottom)
     : base(indexedProperties, parentKey)
    {
      this._left = left;
      this._top = top;
      this._right = right;
      this._bottom = bottom;
    }

    /// <summary>
    /// Gets or sets the bottom cell padding in points. The value is non-negative.
    /// </summary>
    public float Bottom
    {
      get
      {
        // _bottom is only the fallback handed to the base lookup, so assigning Bottom leaves the
        // field untouched.
        return GetPropertyFormatting(_bottom, nameof(Bottom));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Bottom));
      }
    }

    /// <summary>
    /// Gets or sets the left cell padding in points. The value is non-negative.
    /// </summary>
    public float Left
    {
      get
      {
        return GetPropertyFormatting(_left, nameof(Left));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Left));
      }
    }

    /// <summary>
    /// Gets or sets the right cell padding in points. The value is non-negative.
    /// </summary>
    public float Right
    {
      get
      {
        return GetPropertyFormatting(_right, nameof(Right));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Right));
      }
    }

    /// <summary>
    /// Gets or sets the top cell padding in points. The value is non-negative.
    /// </summary>
    public float Top
    {
      get
      {
        return GetPropertyFormatting(_top, nameof(Top));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Top));
      }
    }

    /// <summary>
    /// Reports one shared value only when all four sides resolve equal. For example, sides of 5.75,
    /// 0, 5.75, 0 give null, while 3, 3, 3, 3 gives 3. Bottom is read once and compared against the
    /// other three.
    /// </summary>
    [Navigation]
    [ApiMember]
    public float? All
    {
      get
      {
        var all = this.Bottom;
        if (all == this.Left && all == this.Right && all == this.Top)
        {
          return all;
        }
        else
        {
          return null;
        }
      }
      set
      {
        // Assigning null sets every side to 0 rather than removing them, so reading All afterwards
        // returns 0, not null.
        var val = value.HasValue ? value.Value : 0;
        this.Bottom = val;
        this.Left = val;
        this.Top = val;
        this.Right = val;
      }
    }

    /// <summary>
    /// The clone is built over the assembler, and this padding's stored formatting is then copied
    /// into that same assembler. The four fallback fields are copied by hand because the short
    /// constructor would start them at zero.
    /// </summary>
    internal CellPadding Clone(IFormattingSource2 assembler, string parentKey)
    {
      CellPadding clone = new CellPadding(assembler, parentKey);

      this.CopyFormattingsTo(assembler);

      clone._left = this._left;
      clone._right = this._right;
      clone._top = this._top;
      clone._bottom = this._bottom;
      
      return clone;
    }

    /// <summary>
    /// Each HasDirect* member passes its own full name, prefix included, through nameof. Renaming
    /// one of these properties therefore changes the string the base check receives.
    /// </summary>
    internal bool HasDirectBottom
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectBottom));
      }
    }

    internal bool HasDirectLeft
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectLeft));
      }
    }

    internal bool HasDirectRight
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectRight));
      }
    }

    internal bool HasDirectTop
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectTop));
      }
    }

    internal float DirectBottom
    {
      get
      {
        // The literal equals nameof(DirectBottom), but unlike nameof it will not follow a rename
        // of the property.
        return this.GetDirectPropertyFormatting(_bottom, "DirectBottom");
      }
    }

    internal float DirectLeft
    {
      get
      {
        return this.GetDirectPropertyFormatting(_left, nameof(DirectLeft));
      }
    }

    internal float DirectRight
    {
      get
      {
        return this.GetDirectPropertyFormatting(_right, nameof(DirectRight));
      }
    }

    internal float DirectTop
    {
      get
      {
        return this.GetDirectPropertyFormatting(_top, nameof(DirectTop));
      }
    }
  }

  ///<summary>
  ///Describes methods and properties that specify the preferred width of a cell, row, or table.
  ///</summary>
  public class PreferredWidth : FormattingBag
  {
    internal PreferredWidth(IFormattingSource2 indexedProperties, string parentKey) : base(indexedProperties, parentKey){}

    /// <summary>
    /// Gets and sets a value that specifies this PreferredWidth's Type.
    /// </summary>
    public PreferredWidthType Type
    {
      get
      {
        // Falls back to Auto, and Value falls back to 0, so an untouched PreferredWidth reads as
        // Auto with a value of 0.
        return GetPropertyFormatting(PreferredWidthType.Auto, nameof(Type));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Type));
      }
    }

    /// <summary>
    /// Gets or sets the preferred Value of this PreferredWidth.
    /// </summary>
    public float Value
    {
      get
      {
        // Value and Type are independent entries, and setting one never adjusts the other.
        return GetPropertyFormatting(0f, nameof(Value));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Value));
      }
    }

    internal bool HasDirectType
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectType));
      }
    }

    internal bool HasDirectValue
    {
      get
      {
        return this.HasDirectPropertyFormatting(nameof(HasDirectValue));
      }
    }

    internal PreferredWidthType DirectType
    {
      get
      {
        return this.GetDirectPropertyFormatting(PreferredWidthType.Auto, nameof(DirectType));
      }
    }

    internal float DirectValue
    {
      get
      {
        return this.GetDirectPropertyFormatting(0f, nameof(DirectValue));
      }
    }
  }

  /// <summary>
  /// Contains formatting properties that apply to a row in a table.
  /// </summary>
  public class RowFormat : FormattingBag
  {
    /// <summary>
    /// Created on first use of TableFormat. Alignment and Spacing on a row are read and written
    /// through it rather than as row entries.
    /// </summary>
    TableFormatBase _tableFormat;
    /// <summary>
    /// Kept only in this field, not in the store. ClearFormatting resets it to default, and Clone
    /// does not carry it over.
    /// </summary>
    CellFormatFlags _exceptionFlags;
    /// <summary>
    /// These six collections live in plain fields outside the store. ClearFormatting leaves them as
    /// they are, and Clone does not copy them to the new row.
    /// </summary>
    AdjustValueCollection _paragraphExceptions;
    AdjustValueCollection _characterExceptions;
    AdjustValueCollection _shadingExceptions;
    AdjustValueCollection _borderExceptions;
    AdjustValueCollection _cellExceptions;
    AdjustValueCollection _rowExceptions;

    internal RowFormat(IFormattingSource2 indexedProperties, string parentKey)
     : base(indexedProperties, parentKey)
    {
    }

    /// <summary>
    /// Gets or sets the table alignment.
    /// </summary>
    public TableAlignment Alignment
    {
      get
      {
        // Reading or writing Alignment creates the table format if needed, which alone makes
        // HasDirectTableFormat true.
        return this.TableFormat.Alignment;
      }
      set
      {
        this.TableFormat.Alignment = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the row will spread across multiple pages.
    /// </summary>
    public bool AllowBreakAcrossPages
    {
      get
      {
        // Falls back to true, so a row may break across pages unless something stored says
        // otherwise.
        return GetPropertyFormatting(true, nameof(AllowBreakAcrossPages));
      }

      set
      {
        SetPropertyFormatting(value, nameof(AllowBreakAcrossPages));
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the row is a heading.
    /// </summary>
    public bool HeadingFormat
    {
      get
      {
        return GetPropertyFormatting(false, nameof(HeadingFormat));
      }

      set
      {
        SetPropertyFormatting(value, nameof(HeadingFormat));
      }
    }


    /// <summary>
    /// Gets or sets the height of this row.
    /// </summary>
    public float Height
    {
      get
      {
        // In test mode, a row whose rule resolves to Auto reports the fixed value 9999999f instead
        // of any stored height.
        if (BrabeVelDocument.TestMode && this.HeightRule == HeightRule.Auto)
        {
          return 9999999f;
        }
        return GetPropertyFormatting(0f, nameof(Height));
      }
      set
      {
        // Negative heights throw an ArgumentOutOfRangeException with a message from
        // LocalizedMessages, while zero is accepted.
        if (value < 0)
        {
          throw new ArgumentOutOfRangeException(
            LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, nameof(Height)));
        }

        SetPropertyFormatting(value, nameof(Height));

        // A height needs a rule that honours it. When the direct rule is Auto, or no rule is set
        // directly (the fallback is Auto), the rule becomes AtLeast. For example, Height = 20 on a
        // fresh row gives Height 20 with HeightRule AtLeast, while a direct Exactly rule is kept.
        if (this.DirectHeightRule == HeightRule.Auto)
        {
          this.HeightRule = HeightRule.AtLeast;
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating how the height of the row is determined.
    /// </summary>
    public HeightRule HeightRule
    {
      get
      {
        return GetPropertyFormatting(HeightRule.Auto, nameof(HeightRule));
      }
      set
      {
        SetPropertyFormatting(value, nameof(HeightRule));
      }
    }


    /// <summary>
    /// Specifies the spacing between the cells in the table.
    /// </summary>
    [Navigation]
    public float Spacing
    {
      get
      {
        return this.TableFormat.Spacing;
      }
      set
      {
        this.TableFormat.Spacing = value;
      }
    }

    /// <summary>
    /// Clears the row's formatting.
    /// </summary>
    public override void ClearFormatting()
    {
      // Clears the row's own entries first. The table-level entries are cleared only when a table
      // format was created or is stored, and then ExceptionFlags is reset.
      base.ClearFormatting();
      if (HasDirectTableFormat)
      {
        this.TableFormat.ClearFormatting();
      }
      this.ExceptionFlags = default(CellFormatFlags);
    }

    internal RowFormat Clone(IFormattingSource2 assembler, string parentKey)
    {
      // The new row copies no fields from this one. Only the store entries of the row, and of its
      // table format when one exists, are copied into the assembler.
      RowFormat clone = new RowFormat(assembler, parentKey);

      this.CopyFormattingsTo(assembler);

      if(HasDirectTableFormat)
      {
        TableFormat.CopyFormattingsTo(assembler);
      }

      return clone;
    }

    internal override object GetFormattingSource(string key)
    {
      // Alignment and Spacing belong to the table format, so lookups for those two keys are routed
      // there; every other key uses the base lookup.
      if(key == nameof(Alignment) || key == nameof(Spacing))
      {
        return this.TableFormat.GetFormattingSource(key);
      }
      else
      {
        return base.GetFormattingSource(key);
      }
    }

    internal TableFormatBase TableFormat
    {
      get
      {
        if (_tableFormat == null)
        {
          // Built over the row's own store and parent key, so the table-level values live in the
          // same store as the row's.
          _tableFormat = new TableFormatBase(this.Store, this.ParentKey);
        }
        return _tableFormat;
      }
    }

    internal CellFormatFlags ExceptionFlags
    {
      get
      {
        return _exceptionFlags;
      }
      set
      {
        _exceptionFlags = value;
      }
    }

    internal bool HasDirectAllowBreakAcrossPages
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectAllowBreakAcrossPages));
      }
    }
    internal bool HasDirectHeadingFormat
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectHeadingFormat));
      }
    }
    internal bool HasDirectHeight
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectHeight));
      }
    }
    internal bool HasDirectHeightRule
    {
      get
      {
        return HasDirectPropertyFormatting("HasDirectHeightRule");
      }
    }
    internal bool HasDirectTableFormat
    {
      get
      {
        // True once the lazy table format has been created, even if nothing was written to it, or
        // when the store holds direct TableFormat formatting under the parent key.
        return _tableFormat != null || this.HasDirectFormatting(this.ParentKey, TableFormatBase.TableFormatKey);
      }
    }
    internal bool DirectAllowBreakAcrossPages
    {
      get
      {
        return this.GetDirectPropertyFormatting(true, nameof(DirectAllowBreakAcrossPages));
      }
    }
    internal bool DirectHeadingFormat
    {
      get
      {
        return this.GetDirectPropertyFormatting(false, nameof(DirectHeadingFormat));
      }
    }
    internal float DirectHeight
    {
      get
      {
        return this.GetDirectPropertyFormatting(0f, nameof(DirectHeight));
      }
    }
    internal HeightRule DirectHeightRule
    {
      get
      {
        return this.GetDirectPropertyFormatting(HeightRule.Auto, nameof(DirectHeightRule));
      }
    }
    internal AdjustValueCollection TablePropertyExceptions
    {
      get
      {
        // TablePropertyExceptions, GridAfter, GridBefore, Hidden and the two Width*TableRow
        // collections are kept in the store. Each getter reads only direct formatting with a null
        // fallback, and each setter writes through the normal property path.
        return this.GetDirectFormatting<AdjustValueCollection>(nameof(TablePropertyExceptions), null);
      }
      set
      {
        this.SetPropertyFormatting(value, nameof(TablePropertyExceptions));
      }
    }
    internal AdjustValueCollection GridAfter
    {
      get
      {
        // The literals "GridAfter" and "GridBefore" match their property names, but they will not
        // follow a rename.
        return this.GetDirectFormatting<AdjustValueCollection>("GridAfter", null);
      }
      set
      {
        this.SetPropertyFormatting(value, "GridAfter");
      }
    }
    internal AdjustValueCollection GridBefore
    {
      get
      {
        return this.GetDirectFormatting<AdjustValueCollection>("GridBefore", null);
      }
      set
      {
        this.SetPropertyFormatting(value, "GridBefore");
      }
    }
    internal AdjustValueCollection Hidden
    {
      get
      {
        return this.GetDirectFormatting<AdjustValueCollection>(nameof(Hidden), null);
      }
      set
      {
        this.SetPropertyFormatting(value, nameof(Hidden));
      }
    }
    internal AdjustValueCollection WidthAfterTableRow
    {
      get
      {
        return this.GetDirectFormatting<AdjustValueCollection>(nameof(WidthAfterTableRow), null);
      }
      set
      {
        this.SetPropertyFormatting(value, nameof(WidthAfterTableRow));
      }
    }
    internal AdjustValueCollection WidthBeforeTableRow
    {
      get
      {
        return this.GetDirectFormatting<AdjustValueCollection>(nameof(WidthBeforeTableRow), null);
      }
      set
      {
        this.SetPropertyFormatting(value, nameof(WidthBeforeTableRow));
      }
    }
    internal AdjustValueCollection ParagraphExceptions
    {
      get
      {
        // The six accessors from here on only read or assign their field, with no store
        // involvement, and return null until something is assigned.
        return _paragraphExceptions;
      }
      set
      {
        _paragraphExceptions = value;
      }
    }
    internal AdjustValueCollection CharacterExceptions
    {
      get
      {
        return _characterExceptions;
      }
      set
      {
        _characterExceptions = value;
      }
    }
    internal AdjustValueCollection ShadingExceptions
    {
      get
      {
        return _shadingExceptions;
      }
      set
      {
        _shadingExceptions = value;
      }
    }
    internal AdjustValueCollection BorderExceptions
    {
      get
      {
        return _borderExceptions;
      }
      set
      {
        _borderExceptions = value;
      }
    }
    internal AdjustValueCollection CellExceptions
    {
      get
      {
        return _cellExceptions;
      }
      set
      {
        _cellExceptions = value;
      }
    }
    internal AdjustValueCollection RowExceptions
    {
      get
      {
        return _rowExceptions;
      }
      set
      {
        _rowExceptions = value;
      }
    }

  }

  /// <summary>
  /// Adds two inside borders to the borders kept by BorderCollection. Both are lazily created
  /// Border objects keyed under this collection's root key.
  /// </summary>
  public class TableBorderCollection : BorderCollection
  {
    /// <summary>
    /// Created on first read of the matching property. While a field is null, the HasDirect* check
    /// falls back to a store lookup.
    /// </summary>
    Border _insideHorizontal;
    Border _insideVertical;

    internal TableBorderCollection(IFormattingSource2 indexedProperties, String parentKey) 
      : base(indexedProperties, parentKey)
    { }

    /// <summary>
    /// Specifies the horizontal border for the inside rows of a table or a cell.
    /// </summary>
    [ApiMember]
    public Border InsideHorizontal
    {
      get
      {
        // In test mode, a collection whose store is a Cell returns null here, so callers must cope
        // with a null inside border.
        if (BrabeVelDocument.TestMode && this.Store is Cell)
        {
          // MSWord doesn't accept (inside) h/v borders in table cells as they're meaningless there.
          return null;
        }
        if (_insideHorizontal == null)
        {
          // The key is the root key concatenated with "InsideHorizontal".
          // HasDirectInsideHorizontal builds the same key through nameof, so this literal and the
          // property name must stay equal.
          _insideHorizontal = new Border(this.Store, ConcateKeys(RootKey, "InsideHorizontal"));
        }
        return _insideHorizontal;
      }
    }

    /// <summary>
    /// Specifies the vertical border for the inside columns of the current table or cell.
    /// </summary>
    [ApiMember]
    public Border InsideVertical
    {
      get
      {
        if (BrabeVelDocument.TestMode && this.Store is Cell)
        {
          // MSWord doesn't accept (inside) h/v borders in table cells as they're meaningless there.
          return null;
        }
        if (_insideVertical == null)
        {
          // The same pairing applies here: "InsideVertical" must match nameof(InsideVertical) used
          // in HasDirectInsideVertical.
          _insideVertical = new Border(this.Store, ConcateKeys(RootKey, "InsideVertical"));
        }
        return _insideVertical;
      }
    }

    internal TableBorderCollection Clone(IFormattingSource2 assembler, String parentKey)
    {
      // Unlike the other Clone methods, this one copies through CopyFormattingTo on the clone
      // itself rather than into the assembler.
      TableBorderCollection clone = new TableBorderCollection(assembler, parentKey);
      this.CopyFormattingTo(clone);
      return clone;
    }

    internal override List<Border> GetBorders()
    {
      // The base builds _borders the first time. The two inside borders are then appended after
      // whatever the base placed in the list, and reading them creates them if needed.
      if (_borders == null)
      {
        base.GetBorders();
      }
      _borders.Add(this.InsideHorizontal);
      _borders.Add(this.InsideVertical);
      return _borders;
    }

    internal bool HasDirectInsideHorizontal
    {
      get
      {
        // Merely reading InsideHorizontal once creates the border and makes this true.
        return _insideHorizontal!=null || this.HasDirectFormatting(ConcateKeys(RootKey, nameof(InsideHorizontal)), nameof(Border));
      }
    }

    internal bool HasDirectInsideVertical
    {
      get
      {
        return _insideVertical != null || this.HasDirectFormatting(ConcateKeys(RootKey, nameof(InsideVertical)), nameof(Border));
      }
    }

  }
  /// <summary>
  /// Adds document-level table settings on top of TableFormatBase: right-to-left layout, an
  /// accessibility title and description, and the column grid. It also holds the logic that ties
  /// WrapAroundText, Alignment and Position together.
  /// </summary>
  public class TableFormat : TableFormatBase
  {
    /// <summary>
    /// Created on first access to Position. Its existence alone makes HasDirectPosition true, and
    /// HasDirectPosition is the first gate in IsFloating, SetToFloating and SetToInline.
    /// </summary>
    TablePosition _tablePosition;
    /// <summary>
    /// Back the hiding DirectAllowAutoFit and DirectIndent members. They are held outside the store
    /// and set to null by ClearFormatting.
    /// </summary>
    AdjustValueCollection _historyBagOfTable;
    AdjustValueCollection _historyBagOfTableInCellMar;

    internal TableFormat(IFormattingSource2 indexedProperties, String parentKey)
      : base(indexedProperties, parentKey)
    { }

    /// <summary>
    /// Gets or sets a value indicating whether the cells for this table are laid out from right to left.
    /// </summary>
    public bool Bidi
    {
      get
      {
        return GetPropertyFormatting(false, nameof(Bidi));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Bidi));
      }
    }

    /// <summary>
    /// Specifies the table's custom description used for accessibility.
    /// </summary>
    public string Description
    {
      get
      {
        // Falls back to the empty string, and the setter passes the empty string too, alongside
        // the value, to SetPropertyFormattingEx.
        return GetPropertyFormatting(string.Empty, nameof(this.Description));
      }
      set
      {
        SetPropertyFormattingEx(value, string.Empty, nameof(this.Description));
      }
    }

    /// <summary>
    /// Gets the table's positioning properties.
    /// </summary>
    public TablePosition Position
    {
      get
      {
        if (_tablePosition == null)
          _tablePosition = new TablePosition(this.Store, RootKey, this);

        return _tablePosition;
      }
    }

    /// <summary>
    /// Gets or sets the table's custom title used for accessibility.
    /// </summary>
    public string Title
    {
      get
      {
        return GetPropertyFormatting(string.Empty, nameof(this.Title));
      }
      set
      {
        SetPropertyFormattingEx(value, string.Empty, nameof(this.Title));
      }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether text should be wrapped around the table.
    /// </summary>
    public bool WrapAroundText
    {
      get 
      { 
        // Wrapping is not read from a stored flag here; it is recomputed from the position.
        // DirectWrapAroundText, by contrast, reads a stored entry by name.
        return IsFloating(); 
      }

      set
      {
        // Passing true floats the table and leaves an already floating position unchanged. Passing
        // false moves the table back inline.
        if (value)
        {
          SetToFloating();
        }
        else
        {
          SetToInline();
        }
      }
    }

    /// <summary>
    /// Gets the list of column widths (in points). Note that each time you change the collection, the new collection is indexed.
    /// </summary>
    [Navigation]
    public List<float> TableGrid
    {
      get
      {
        // Reads the grid with a null fallback. When nothing resolves, an empty list is created and
        // stored, so this property never returns null.
        List<float> tableGrid = this.GetPropertyFormatting<List<float>>(null, nameof(TableGrid));
        if (tableGrid == null)
        {
          tableGrid = new List<float>();
          this.SetPropertyFormatting(tableGrid, nameof(TableGrid));
        }
        return tableGrid;
      }

    }

    public override void ClearFormatting()
    {
      // After the base clear, the two field-backed collections are dropped as well.
      base.ClearFormatting();
      this.DirectAllowAutoFit = null;
      this.DirectIndent = null;
    }

    internal TableFormat Clone(IFormattingSource2 assembler, string parentKey)
    {
      // The clone starts with none of this object's lazily created sub-objects and reaches the
      // copied values through the assembler.
      TableFormat clone = new TableFormat(assembler, parentKey);

      this.CopyFormattingsTo(assembler);
      return clone;
    }

    internal bool HasDirectBidi
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectBidi));
      }
    }

    internal bool HasDirectDescription
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectDescription));
      }
    }

    internal bool HasDirectPosition
    {
      get
      {
        return _tablePosition != null || this.HasDirectFormatting(RootKey, nameof(TablePosition));
      }
    }

    internal bool HasDirectTitle
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectTitle));
      }
    }

    internal bool HasDirectWrapAroundText
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectWrapAroundText));
      }
    }

    internal bool HasDirectTableGrid
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectTableGrid));
      }
    }

    internal bool DirectBidi
    {
      get
      {
        return this.GetDirectPropertyFormatting(false, nameof(DirectBidi));
      }
    }

    internal string DirectDescription
    {
      get
      {
        return this.GetDirectPropertyFormatting(string.Empty, nameof(DirectDescription));
      }
    }

    internal string DirectTitle
    {
      get
      {
        return this.GetDirectPropertyFormatting(string.Empty, nameof(DirectTitle));
      }
    }

    internal bool DirectWrapAroundText
    {
      get
      {
        return GetDirectPropertyFormatting(false, nameof(DirectWrapAroundText));
      }
    }

    /// <summary>
    /// Hides the base TableAlignment DirectAlignment with a List&lt;float&gt; read from the
    /// "DirectTableGrid" entry. A caller holding a TableFormat must cast to TableFormatBase to get
    /// the direct table alignment, as TableHorizontalPosition does.
    /// </summary>
    internal new List<float> DirectAlignment
    {
      get
      {
        return GetDirectPropertyFormatting<List<float>>(null, "DirectTableGrid");
      }
    }
    /// <summary>
    /// Hides the base bool DirectAllowAutoFit. On a TableFormat reference this name means the
    /// field-backed collection, while a TableFormatBase reference still gets the stored bool.
    /// </summary>
    internal new AdjustValueCollection DirectAllowAutoFit
    {
      get
      {
        return _historyBagOfTable;
      }
      set
      {
        _historyBagOfTable = value;
      }
    }

    internal new AdjustValueCollection DirectIndent
    {
      get
      {
        return _historyBagOfTableInCellMar;
      }
      set
      {
        _historyBagOfTableInCellMar = value;
      }
    }

    protected internal override void SetAlignment(TableAlignment value)
    {
      // Passes the current wrap state so that a floating table also gets its horizontal position
      // aligned.
      this.SetAlignment(value, this.WrapAroundText);
    }

    private void SetAlignment(TableAlignment alignment, bool isFloating)
    {
      // The table alignment is stored first. Only a floating table then has its horizontal
      // position changed, and an inline table's Position is left untouched.
      base.SetAlignment(alignment);

      if (isFloating)
      {
        SetHorizontalAlignment(alignment);
      }
    }

    private void SetHorizontalAlignment(TableAlignment alignment)
    {
      // Compares against the directly stored horizontal alignment (fallback Left) and writes only
      // on a change. This stops the round trip with TableHorizontalPosition.Alignment, whose
      // setter writes the table alignment back. For example, Center with hAlign already Center
      // writes nothing.
      TableHorizontalRelativeAlignment hAlign = this.Position.Horizontal.DirectAlignment;
      switch (alignment)
      {
        case TableAlignment.Center:
          if (hAlign != TableHorizontalRelativeAlignment.Center)
          {
            this.Position.Horizontal.Alignment = TableHorizontalRelativeAlignment.Center;
          }
          break;
        case TableAlignment.Right:
          if (hAlign != TableHorizontalRelativeAlignment.Right)
          {
            this.Position.Horizontal.Alignment = TableHorizontalRelativeAlignment.Right;
          }
          break;
        default:
          {
            // Left, or any other table alignment, maps to Left. An existing Inside or Outside
            // value is kept rather than overwritten.
            if (hAlign != TableHorizontalRelativeAlignment.Left
              && hAlign != TableHorizontalRelativeAlignment.Inside
              && hAlign != TableHorizontalRelativeAlignment.Outside)
            {
              this.Position.Horizontal.Alignment = TableHorizontalRelativeAlignment.Left;
            }
            break;
          }
      }
    }

    private void SetToInline()
    {
      // A table without a direct position has nothing to undo.
      if (!HasDirectPosition)
      {
        return;
      }

      // Before the position is wiped, a horizontal alignment stored there is carried over to the
      // table when the table has no alignment of its own. For example, horizontal Right gives
      // Alignment Right. Inside and Outside map to null and are dropped.
      if (!this.HasDirectAlignment && this.Position.HasDirectHorizontalPosition && this.Position.Horizontal.HasDirectAlignment)
      {
        TableAlignment? alignment = AlignmentFromHorizontalRelativeAlignment(this.Position.Horizontal.Alignment);
        if (alignment.HasValue)
        {
          // This runs while the position still exists, so WrapAroundText may still be true and the
          // Alignment setter may write the horizontal alignment again just before it is cleared.
          this.Alignment = alignment.Value;
        }
      }

      // Clearing comes last, because the alignment carried over above is read from these values.
      this.Position.ClearFormatting();
    }

    private void SetToFloating()
    {
      // An existing position is only nudged if needed, while a table with no direct position gets
      // the full default floating layout.
      if (HasDirectPosition)
      {
        SetStyleFloatingTable();
      }
      else
      {
        SetDefaultFloatingTable();
      }
    }

    /// <summary>
    /// Compares each directly set position value with its inline counterpart: horizontal Column,
    /// Left and offset 0, and vertical Margin, Top and offset 0. Any difference means floating. For
    /// example, a horizontal RelativeTo of Margin gives true, while a direct vertical offset of 0
    /// alone gives false.
    /// </summary>
    private bool IsFloating()
    {
      if (!HasDirectPosition)
      {
        return false;
      }

      if (this.Position.HasDirectHorizontalPosition)
      {
        // RelativeTo is read through the resolving getter, whose fallback is Column, so an unset
        // value counts as inline.
        if (this.Position.Horizontal.RelativeTo != TableHorizontalRelativePosition.Column)
        {
          return true;
        }
        else if (this.Position.Horizontal.HasDirectAlignment && this.Position.Horizontal.Alignment != TableHorizontalRelativeAlignment.Left)
        {
          return true;
        }
        else if (this.Position.Horizontal.HasDirectOffset && this.Position.Horizontal.Offset != 0)
        {
          return true;
        }
      }

      if (this.Position.HasDirectVerticalPosition)
      {
        // The vertical side mirrors the horizontal one, and RelativeTo falls back to Margin, which
        // counts as inline.
        if (this.Position.Vertical.RelativeTo != TableVerticalRelativePosition.Margin)
        {
          return true;
        }
        else if (this.Position.Vertical.HasDirectAlignment && this.Position.Vertical.Alignment != TableVerticalRelativeAlignment.Top)
        {
          return true;
        }
        else if (this.Position.Vertical.HasDirectOffset && this.Position.Vertical.Offset != 0)
        {
          return true;
        }
      }

      return false;
    }

    private void SetStyleFloatingTable()
    {
      // A position that already floats is left exactly as it is.
      if (this.IsFloating())
      {
        return;
      }

      // A vertical offset of 1 is non-zero, which IsFloating treats as floating when the vertical
      // position is direct. No other position value changes.
      this.Position.Vertical.Offset = 1;
    }

    private void SetDefaultFloatingTable()
    {
      // Writes the default floating layout: left and right distances of 6, vertical position
      // relative to the margin at offset 1, and a horizontal alignment derived from the table
      // alignment.
      this.Position.Distance.Left = 6;
      this.Position.Distance.Right = 6;
      this.Position.Vertical.RelativeTo = TableVerticalRelativePosition.Margin;
      this.Position.Vertical.Offset = 1;
      // Throws ArgumentOutOfRangeException if Alignment resolves to anything other than Left,
      // Center or Right.
      this.Position.Horizontal.Alignment = HorizontalRelativeAlignmentFromAlignment(this.Alignment);
    }

    private TableHorizontalRelativeAlignment HorizontalRelativeAlignmentFromAlignment(TableAlignment alignment)
    {
      switch (alignment)
      {
        case TableAlignment.Left:
          return TableHorizontalRelativeAlignment.Left;
        case TableAlignment.Center:
          return TableHorizontalRelativeAlignment.Center;
        case TableAlignment.Right:
          return TableHorizontalRelativeAlignment.Right;
        default:
          throw new ArgumentOutOfRangeException(nameof(alignment));
      }
    }

    /// <summary>
    /// Inverse mapping used by SetToInline. Inside and Outside have no table-alignment equivalent
    /// and return null, and any other value throws.
    /// </summary>
    private TableAlignment? AlignmentFromHorizontalRelativeAlignment(TableHorizontalRelativeAlignment hAlignment)
    {
      switch (hAlignment)
      {
        case TableHorizontalRelativeAlignment.Left:
          return TableAlignment.Left;
        case TableHorizontalRelativeAlignment.Center:
          return TableAlignment.Center;
        case TableHorizontalRelativeAlignment.Right:
          return TableAlignment.Right;
        case TableHorizontalRelativeAlignment.Inside:
        case TableHorizontalRelativeAlignment.Outside:
          return null;
        default:
          throw new ArgumentOutOfRangeException(nameof(hAlignment));
      }
    }
  }

  /// <summary>
  /// Holds the table formatting shared by TableFormat and the table-level part of RowFormat. This
  /// covers alignment, autofit, indent, spacing and style options, plus lazily created borders,
  /// padding, preferred width and shading. Its BaseKey is TableFormatKey.
  /// </summary>
  public class TableFormatBase : FormattingBag
  {
    /// <summary>
    /// Each is created on first access over the same store and RootKey. Until then, the matching
    /// HasDirect* member checks the store instead.
    /// </summary>
    TableBorderCollection _borders;
    CellPadding _padding;
    PreferredWidth _preferredWidth;
    Shading _shading;

    internal TableFormatBase(IFormattingSource2 indexedProperties, String parentKey) 
      : base(indexedProperties, parentKey)
    { }

    /// <summary>
    /// Gets or sets the table alignment.
    /// </summary>
    public TableAlignment Alignment
    {
      get
      {
        // Falls back to Left, which is also the value the default floating layout maps to Left.
        return GetPropertyFormatting(TableAlignment.Left, nameof(Alignment));
      }

      set
      {
        // Goes through the virtual SetAlignment so that TableFormat can also align a floating
        // position.
        this.SetAlignment(value);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the table will automatically 
    /// resize based on the cell content and window size.
    /// </summary>
    public bool AllowAutoFit
    {
      get
      {
        // Falls back to true, so tables autofit unless something stored turns it off.
        return GetPropertyFormatting(true, nameof(AllowAutoFit));
      }

      set
      {
        SetPropertyFormatting(value, nameof(AllowAutoFit));
      }
    }

    /// <summary>
    /// Gets the borders of the table.
    /// </summary>
    [ApiMember]
    public TableBorderCollection Borders
    {
      get
      {
        if (_borders == null)
        {
          _borders = new TableBorderCollection(this.Store, RootKey);
        }
        return _borders;
      }
    }

    /// <summary>
    /// Gets or sets the indentation of the table (measured in points).
    /// </summary>
    public float Indent
    {
      get
      {
        return GetPropertyFormatting(0f, nameof(Indent));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Indent));
      }
    }

    /// <summary>
    /// Gets the cell padding of the table.
    /// </summary>
    [ApiMember]
    public CellPadding Padding
    {
      get
      {
        if (_padding == null)
        {
          // The left and right fallbacks are 5.75 and top and bottom are 0, unless TestStyles is
          // set, in which case all four are 0. These numbers are only the fallbacks handed to
          // CellPadding's getters.
          float left = BrabeVelDocument.TestStyles ? 0 : 5.75f;
          const float top = 0;
          float right = BrabeVelDocument.TestStyles ? 0 : 5.75f;
          const float bottom = 0;
          _padding = new CellPadding(this.Store, RootKey, left, top, right, bottom);
        }
        return _padding;
      }
    }

    /// <summary>
    /// Gets the preferred width of the table.
    /// </summary>
    [ApiMember]
    public PreferredWidth PreferredWidth
    {
      get
      {
        if (_preferredWidth == null)
        {
          _preferredWidth = new PreferredWidth(this.Store, RootKey);
        }
        return _preferredWidth;
      }
    }

    /// <summary>
    /// Gets the shading of the table.
    /// </summary>
    [ApiMember]
    public Shading Shading
    {
      get
      {
        if (_shading == null)
        {
          // Once constructed, the shading's FormattingKey is set to its RootKey followed by "#".
          _shading = new Shading(this.Store, this.RootKey);
          ((FormattingBag)_shading).FormattingKey = _shading.RootKey + "#";
        }
        return _shading;
      }
    }

    /// <summary>
    /// Specifies the spacing between the cells in the table.
    /// </summary>
    public float Spacing
    {
      get
      {
        return this.GetPropertyFormatting(0f, nameof(Spacing));
      }
      set
      {
        SetPropertyFormatting(value, nameof(Spacing));
      }
    }

    /// <summary>
    /// Indicates which conditional formatting settings are applied to the table.
    /// </summary>
    public TableStyleOptions StyleOptions
    {
      get
      {
        // Falls back to None when nothing is stored.
        return GetPropertyFormatting(TableStyleOptions.None, nameof(StyleOptions));
      }
      set
      {
        SetPropertyFormatting(value, nameof(StyleOptions));
      }
    }

    public override void ClearFormatting()
    {
      base.ClearFormatting();
    }

    /// <summary>
    /// The same key is returned as BaseKey and checked by RowFormat.HasDirectTableFormat.
    /// </summary>
    internal static string TableFormatKey => "TableFormat";

    internal TableFormatBase Clone(IFormattingSource2 assembler, String parentKey)
    {
      TableFormatBase clone = new TableFormatBase(assembler, parentKey);

      this.CopyFormattingsTo(assembler);
      
      return clone;
    }

    internal bool HasDirectAlignment
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectAlignment));
      }
    }

    internal bool HasDirectAllowAutoFit
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectAllowAutoFit));
      }
    }

    internal bool HasDirectBorders
    {
      get
      {
        // Uses BorderCollection.BordersKey as the key for the direct check.
        return this._borders != null || this.HasDirectFormatting(RootKey, BorderCollection.BordersKey);
      }
    }

    internal bool HasDirectIndent
    {
      get
      {
        return HasDirectPropertyFormatting("HasDirectIndent");
      }
    }

    internal bool HasDirectPadding
    {
      get
      {
        // The direct check uses the literal "CellPadding" key, not the property name Padding.
        return this._padding != null || this.HasDirectFormatting(RootKey, "CellPadding");
      }
    }

    internal bool HasDirectPreferredWidth
    {
      get
      {
        return this._preferredWidth != null || this.HasDirectFormatting(RootKey, nameof(PreferredWidth));
      }
    }

    internal bool HasDirectShading
    {
      get
      {
        return this._shading != null || this.HasDirectFormatting(RootKey, nameof(Shading));
      }
    }

    internal bool HasDirectSpacing
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectSpacing));
      }
    }

    internal bool HasDirectStyleOptions
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectStyleOptions));
      }
    }

    internal TableAlignment DirectAlignment
    {
      get
      {
        return GetDirectPropertyFormatting(TableAlignment.Left, nameof(DirectAlignment));
      }
    }

    internal bool DirectAllowAutoFit
    {
      get
      {
        return GetDirectPropertyFormatting(true, nameof(DirectAllowAutoFit));
      }
    }

    internal float DirectIndent
    {
      get
      {
        return GetDirectPropertyFormatting(0f, nameof(DirectIndent));
      }
    }

    internal float DirectSpacing
    {
      get
      {
        return this.GetDirectPropertyFormatting(0f, nameof(DirectSpacing));
      }
    }

    internal TableStyleOptions DirectStyleOptions
    {
      get
      {
        return GetDirectPropertyFormatting(TableStyleOptions.None, nameof(DirectStyleOptions));
      }
    }

    protected internal override string BaseKey
    {
      get
      {
        return TableFormatKey;
      }
    }

    protected internal virtual void SetAlignment(TableAlignment value)
    {
      // Stores the value by name through SetFormatting with the extra true flag, not through
      // SetPropertyFormatting. An override must still call this base method for the value to be
      // stored, as TableFormat does.
      this.SetFormatting(nameof(Alignment), value, true);
    }

  }

  /// <summary>
  /// Contains the horizontal positioning properties for the table.
  /// </summary>
  public class TableHorizontalPosition : FormattingBag
  {
    /// <summary>
    /// The table format whose stored wrap flag and alignment the Alignment setter keeps in step.
    /// </summary>
    TableFormat _tableFormat;

    internal TableHorizontalPosition(IFormattingSource2 indexedProperties, string parentKey, TableFormat tableFormat) : base(indexedProperties, parentKey)
    {
      this._tableFormat = tableFormat;
    }

    /// <summary>
    /// Gets or sets the horizontal alignment of the tables.
    /// </summary>
    public TableHorizontalRelativeAlignment Alignment
    {
      get
      {
        return GetPropertyFormatting(TableHorizontalRelativeAlignment.Left, nameof(Alignment));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Alignment));
        // Applies only when the table's stored wrap flag is set. The new horizontal alignment is
        // then mirrored into the table alignment: Center gives Center, Right gives Right, and
        // anything else (Left, Inside, Outside) gives Left.
        if (_tableFormat.DirectWrapAroundText)
        {
          TableAlignment alignment = TableAlignment.Left;
          switch (value)
          {
            case TableHorizontalRelativeAlignment.Center:
              alignment = TableAlignment.Center;
              break;
            case TableHorizontalRelativeAlignment.Right:
              alignment = TableAlignment.Right;
              break;
          }
          // The cast reaches the base TableAlignment DirectAlignment, which TableFormat hides with
          // a List<float>. Writing only on a difference, together with the same check in
          // SetHorizontalAlignment, stops the two setters from calling each other endlessly.
          if (alignment != ((TableFormatBase)_tableFormat).DirectAlignment)
          {
            _tableFormat.Alignment = alignment;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the horizontal offset of the table. If the Alignment property has been set then this property has no effect.
    /// </summary>
    public float Offset
    {
      get
      {
        return GetPropertyFormatting(0f, nameof(Offset));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Offset));
      }
    }

    /// <summary>
    /// Gets or sets the item to which the horizontal position of the table is specified.
    /// </summary>
    public TableHorizontalRelativePosition RelativeTo
    {
      get
      {
        // The Column fallback is what IsFloating treats as inline.
        return GetPropertyFormatting(TableHorizontalRelativePosition.Column, nameof(RelativeTo));
      }

      set
      {
        SetPropertyFormatting(value, nameof(RelativeTo));
      }
    }

    /// <summary>
    /// Gets or sets the type of table positioning.
    /// </summary>
    public TablePositionType Type
    {
      get
      {
        return GetPropertyFormatting(TablePositionType.Points, nameof(Type));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Type));
      }
    }

    internal TableHorizontalPosition Clone(IFormattingSource2 assembler, String parentKey, TableFormat tableFormat)
    {
      // The clone is tied to the table format passed in, not to this position's own one.
      TableHorizontalPosition clone = new TableHorizontalPosition(assembler, parentKey, tableFormat);

      this.CopyFormattingsTo(assembler);
      return clone;
    }

    internal bool HasDirectAlignment
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectAlignment));
      }
    }

    internal bool HasDirectOffset
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectOffset));
      }
    }

    internal bool HasDirectRelativeTo
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectRelativeTo));
      }
    }

    internal bool HasDirectType
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectType));
      }
    }

    internal TableHorizontalRelativeAlignment DirectAlignment
    {
      get
      {
        // The literal equals nameof(DirectAlignment), but it will not follow a rename.
        return this.GetDirectPropertyFormatting(TableHorizontalRelativeAlignment.Left, "DirectAlignment");
      }
    }

    internal float DirectOffset
    {
      get
      {
        return GetDirectPropertyFormatting(0f, nameof(DirectOffset));
      }
    }

    internal TableHorizontalRelativePosition DirectRelativeTo
    {
      get
      {
        return GetDirectPropertyFormatting(TableHorizontalRelativePosition.Column, nameof(DirectRelativeTo));
      }
    }

    internal TablePositionType DirectType
    {
      get
      {
        return GetDirectPropertyFormatting(TablePositionType.Points, nameof(DirectType));
      }
    }
  }

  /// <summary>
  /// Contains the vertical positioning properties for the table.
  /// </summary>
  public class TableVerticalPosition : FormattingBag
  {
    internal TableVerticalPosition(IFormattingSource2 indexedProperties, string parentKey) : base(indexedProperties, parentKey)
    { }

    /// <summary>
    /// Gets or sets the vertical alignment of the row.
    /// </summary>
    public TableVerticalRelativeAlignment Alignment
    {
      get
      {
        // Falls back to Inside, while DirectAlignment below falls back to Top.
        return GetPropertyFormatting(TableVerticalRelativeAlignment.Inside, nameof(Alignment));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Alignment));
      }
    }

    /// <summary>
    /// Gets or sets the vertical offset value of the row.
    /// </summary>
    public float Offset
    {
      get
      {
        return GetPropertyFormatting(0f, nameof(Offset));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Offset));
      }
    }

    /// <summary>
    /// Gets or sets what the vertical position of the table is specified relative to.
    /// </summary>
    public TableVerticalRelativePosition RelativeTo
    {
      get
      {
        return GetPropertyFormatting(TableVerticalRelativePosition.Margin, nameof(RelativeTo));
      }

      set
      {
        SetPropertyFormatting(value, nameof(RelativeTo));
        // Reads back the resolved RelativeTo rather than the assigned value, then forces Type to
        // Points whenever that is Paragraph, replacing any Type set earlier. When both are needed,
        // set RelativeTo before Type.
        if (RelativeTo == TableVerticalRelativePosition.Paragraph)
        {
          //Position relative to paragraph, Type should be Points by default
          this.Type = TablePositionType.Points;
        }
      }
    }

    /// <summary>
    /// Gets or sets how the table's offset is specified.
    /// </summary>
    public TablePositionType Type
    {
      get
      {
        return GetPropertyFormatting(TablePositionType.Points, nameof(Type));
      }

      set
      {
        SetPropertyFormatting(value, nameof(Type));
      }
    }

    internal TableVerticalPosition Clone(IFormattingSource2 assembler, String parentKey)
    {
      TableVerticalPosition clone = new TableVerticalPosition(assembler, parentKey);

      // Follows the same pattern as the other Clone methods: formatting goes into the assembler
      // that the new object reads from.
      this.CopyFormattingsTo(assembler);
      return clone;
    }

    internal bool HasDirectAlignment
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectAlignment));
      }
    }

    internal bool HasDirectOffset
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectOffset));
      }
    }

    internal bool HasDirectRelativeTo
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectRelativeTo));
      }
    }

    internal bool HasDirectType
    {
      get
      {
        return HasDirectPropertyFormatting(nameof(HasDirectType));
      }
    }

    internal TableVerticalRelativeAlignment DirectAlignment
    {
      get
      {
        return GetDirectPropertyFormatting(TableVerticalRelativeAlignment.Top, "DirectAlignment");
      }
    }

    internal float DirectOffset
    {
      get
      {
        return GetDirectPropertyFormatting(0f, nameof(DirectOffset));
      }
    }

    internal TableVerticalRelativePosition DirectRelativeTo
    {
      get
      {
        // The direct lookup falls back to Paragraph, whereas RelativeTo falls back to Margin.
        return GetDirectPropertyFormatting(TableVerticalRelativePosition.Paragraph, nameof(DirectRelativeTo));
      }
    }

    internal TablePositionType DirectType
    {
      get
      {
        return GetDirectPropertyFormatting(TablePositionType.Points, nameof(DirectType));
      }
    }
  }
}
