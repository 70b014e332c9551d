/*
 * Converts table style element kinds in both directions between the lower-camel
 * InternalTableStyleElement and the public TableStyleElementType. Each method is a single switch
 * that pairs members by matching name and starts from the whole-table value. Any input without a
 * case therefore falls back to the whole table rather than failing. The directions are not exact
 * inverses: the public GrandTotalRow and GrandTotalColumn fold into totalRow and lastColumn, and
 * no internal value maps back to either grand-total member.
 */
namespace GrapeCity.Documents.Excel
{
  internal class TableStyleElementMapper
  {
    internal static TableStyleElementType ToTableStyleElementType(InternalTableStyleElement element)
    {
      // This initial WholeTable is the result for any element without a case below, for example an
      // integer cast to the enum outside its defined members.
      TableStyleElementType tableStyleElementType = TableStyleElementType.WholeTable;
      switch (element)
      {
        // Every case below is a name-for-name pairing. A member added to InternalTableStyleElement
        // without a case here reads as WholeTable, and no error is raised.
        case InternalTableStyleElement.wholeTable:
          tableStyleElementType = TableStyleElementType.WholeTable;
          break;
        // Header and total rows map directly. TotalRow is the only public value produced from
        // totalRow, even though GrandTotalRow also maps to totalRow in the reverse switch.
        case InternalTableStyleElement.headerRow:
          tableStyleElementType = TableStyleElementType.HeaderRow;
          break;
        case InternalTableStyleElement.totalRow:
          tableStyleElementType = TableStyleElementType.TotalRow;
          break;
        // Column edges map directly. lastColumn always becomes LastColumn, never GrandTotalColumn,
        // so a GrandTotalColumn converted to internal and back returns as LastColumn.
        case InternalTableStyleElement.firstColumn:
          tableStyleElementType = TableStyleElementType.FirstColumn;
          break;
        case InternalTableStyleElement.lastColumn:
          tableStyleElementType = TableStyleElementType.LastColumn;
          break;
        // Row and column banding stripes keep first and second in order, one to one.
        case InternalTableStyleElement.firstRowStripe:
          tableStyleElementType = TableStyleElementType.FirstRowStripe;
          break;
        case InternalTableStyleElement.secondRowStripe:
          tableStyleElementType = TableStyleElementType.SecondRowStripe;
          break;
        case InternalTableStyleElement.firstColumnStripe:
          tableStyleElementType = TableStyleElementType.FirstColumnStripe;
          break;
        case InternalTableStyleElement.secondColumnStripe:
          tableStyleElementType = TableStyleElementType.SecondColumnStripe;
          break;
        // The first and last cells of the header and total rows map one to one.
        case InternalTableStyleElement.firstHeaderCell:
          tableStyleElementType = TableStyleElementType.FirstHeaderCell;
          break;
        case InternalTableStyleElement.lastHeaderCell:
          tableStyleElementType = TableStyleElementType.LastHeaderCell;
          break;
        case InternalTableStyleElement.firstTotalCell:
          tableStyleElementType = TableStyleElementType.FirstTotalCell;
          break;
        case InternalTableStyleElement.lastTotalCell:
          tableStyleElementType = TableStyleElementType.LastTotalCell;
          break;
        // Subtotal columns and rows have three levels each, and the first, second and third
        // members pair by the ordinal word in their names.
        case InternalTableStyleElement.firstSubtotalColumn:
          tableStyleElementType = TableStyleElementType.FirstSubtotalColumn;
          break;
        case InternalTableStyleElement.secondSubtotalColumn:
          tableStyleElementType = TableStyleElementType.SecondSubtotalColumn;
          break;
        case InternalTableStyleElement.thirdSubtotalColumn:
          tableStyleElementType = TableStyleElementType.ThirdSubtotalColumn;
          break;
        case InternalTableStyleElement.firstSubtotalRow:
          tableStyleElementType = TableStyleElementType.FirstSubtotalRow;
          break;
        case InternalTableStyleElement.secondSubtotalRow:
          tableStyleElementType = TableStyleElementType.SecondSubtotalRow;
          break;
        case InternalTableStyleElement.thirdSubtotalRow:
          tableStyleElementType = TableStyleElementType.ThirdSubtotalRow;
          break;
        // BlankRow pairs only with blankRow, in both directions.
        case InternalTableStyleElement.blankRow:
          tableStyleElementType = TableStyleElementType.BlankRow;
          break;
        // Column and row subheadings also come in three levels and pair by name.
        case InternalTableStyleElement.firstColumnSubheading:
          tableStyleElementType = TableStyleElementType.FirstColumnSubheading;
          break;
        case InternalTableStyleElement.secondColumnSubheading:
          tableStyleElementType = TableStyleElementType.SecondColumnSubheading;
          break;
        case InternalTableStyleElement.thirdColumnSubheading:
          tableStyleElementType = TableStyleElementType.ThirdColumnSubheading;
          break;
        case InternalTableStyleElement.firstRowSubheading:
          tableStyleElementType = TableStyleElementType.FirstRowSubheading;
          break;
        case InternalTableStyleElement.secondRowSubheading:
          tableStyleElementType = TableStyleElementType.SecondRowSubheading;
          break;
        case InternalTableStyleElement.thirdRowSubheading:
          tableStyleElementType = TableStyleElementType.ThirdRowSubheading;
          break;
        // Page field labels and values map one to one.
        case InternalTableStyleElement.pageFieldLabels:
          tableStyleElementType = TableStyleElementType.PageFieldLabels;
          break;
        case InternalTableStyleElement.pageFieldValues:
          tableStyleElementType = TableStyleElementType.PageFieldValues;
          break;
        // These eight cases are every combination of selected or unselected, with or without data,
        // and hovered or not. Each pairs with the public member of the same combination.
        case InternalTableStyleElement.unselectedItemWithData:
          tableStyleElementType = TableStyleElementType.UnselectedItemWithData;
          break;
        case InternalTableStyleElement.unselectedItemWithNoData:
          tableStyleElementType = TableStyleElementType.UnselectedItemWithNoData;
          break;
        case InternalTableStyleElement.selectedItemWithData:
          tableStyleElementType = TableStyleElementType.SelectedItemWithData;
          break;
        case InternalTableStyleElement.selectedItemWithNoData:
          tableStyleElementType = TableStyleElementType.SelectedItemWithNoData;
          break;
        case InternalTableStyleElement.hoveredUnselectedItemWithData:
          tableStyleElementType = TableStyleElementType.HoveredUnselectedItemWithData;
          break;
        case InternalTableStyleElement.hoveredSelectedItemWithData:
          tableStyleElementType = TableStyleElementType.HoveredSelectedItemWithData;
          break;
        case InternalTableStyleElement.hoveredUnselectedItemWithNoData:
          tableStyleElementType = TableStyleElementType.HoveredUnselectedItemWithNoData;
          break;
        case InternalTableStyleElement.hoveredSelectedItemWithNoData:
          tableStyleElementType = TableStyleElementType.HoveredSelectedItemWithNoData;
          break;
      }
      return tableStyleElementType;
    }

    /// <summary>
    /// For any value produced by ToTableStyleElementType, this switch returns the original internal
    /// element. Only the two grand-total inputs change value on a round trip.
    /// </summary>
    internal static InternalTableStyleElement FromTableStyleElementType(TableStyleElementType type)
    {
      // As in the forward switch, an unlisted or undefined type yields wholeTable.
      InternalTableStyleElement element = InternalTableStyleElement.wholeTable;
      switch (type)
      {
        case TableStyleElementType.WholeTable:
          element = InternalTableStyleElement.wholeTable;
          break;
        case TableStyleElementType.HeaderRow:
          element = InternalTableStyleElement.headerRow;
          break;
        case TableStyleElementType.TotalRow:
        // GrandTotalRow shares the totalRow target, so the grand-total distinction is lost:
        // converting back yields TotalRow.
        case TableStyleElementType.GrandTotalRow:
          element = InternalTableStyleElement.totalRow;
          break;
        case TableStyleElementType.FirstColumn:
          element = InternalTableStyleElement.firstColumn;
          break;
        case TableStyleElementType.LastColumn:
        // GrandTotalColumn is stored as lastColumn, and converting back yields LastColumn.
        case TableStyleElementType.GrandTotalColumn:
          element = InternalTableStyleElement.lastColumn;
          break;
        // From here on every case is one to one again, mirroring the forward switch.
        case TableStyleElementType.FirstRowStripe:
          element = InternalTableStyleElement.firstRowStripe;
          break;
        case TableStyleElementType.SecondRowStripe:
          element = InternalTableStyleElement.secondRowStripe;
          break;
        case TableStyleElementType.FirstColumnStripe:
          element = InternalTableStyleElement.firstColumnStripe;
          break;
        case TableStyleElementType.SecondColumnStripe:
          element = InternalTableStyleElement.secondColumnStripe;
          break;
        case TableStyleElementType.FirstHeaderCell:
          element = InternalTableStyleElement.firstHeaderCell;
          break;
        case TableStyleElementType.LastHeaderCell:
          element = InternalTableStyleElement.lastHeaderCell;
          break;
        case TableStyleElementType.FirstTotalCell:
          element = InternalTableStyleElement.firstTotalCell;
          break;
        case TableStyleElementType.LastTotalCell:
          element = InternalTableStyleElement.lastTotalCell;
          break;
        // Each subtotal level maps to the internal member with the same ordinal word. The forward
        // switch must keep the same pairing for values to survive a round trip.
        case TableStyleElementType.FirstSubtotalColumn:
          element = InternalTableStyleElement.firstSubtotalColumn;
          break;
        case TableStyleElementType.SecondSubtotalColumn:
          element = InternalTableStyleElement.secondSubtotalColumn;
          break;
        case TableStyleElementType.ThirdSubtotalColumn:
          element = InternalTableStyleElement.thirdSubtotalColumn;
          break;
        case TableStyleElementType.FirstSubtotalRow:
          element = InternalTableStyleElement.firstSubtotalRow;
          break;
        case TableStyleElementType.SecondSubtotalRow:
          element = InternalTableStyleElement.secondSubtotalRow;
          break;
        case TableStyleElementType.ThirdSubtotalRow:
          element = InternalTableStyleElement.thirdSubtotalRow;
          break;
        case TableStyleElementType.BlankRow:
          element = InternalTableStyleElement.blankRow;
          break;
        case TableStyleElementType.FirstColumnSubheading:
          element = InternalTableStyleElement.firstColumnSubheading;
          break;
        case TableStyleElementType.SecondColumnSubheading:
          element = InternalTableStyleElement.secondColumnSubheading;
          break;
        case TableStyleElementType.ThirdColumnSubheading:
          element = InternalTableStyleElement.thirdColumnSubheading;
          break;
        case TableStyleElementType.FirstRowSubheading:
          element = InternalTableStyleElement.firstRowSubheading;
          break;
        case TableStyleElementType.SecondRowSubheading:
          element = InternalTableStyleElement.secondRowSubheading;
          break;
        case TableStyleElementType.ThirdRowSubheading:
          element = InternalTableStyleElement.thirdRowSubheading;
          break;
        // A public member added later needs a case here as well as in the forward switch, or it is
        // stored as wholeTable.
        case TableStyleElementType.PageFieldLabels:
          element = InternalTableStyleElement.pageFieldLabels;
          break;
        case TableStyleElementType.PageFieldValues:
          element = InternalTableStyleElement.pageFieldValues;
          break;
        case TableStyleElementType.UnselectedItemWithData:
          element = InternalTableStyleElement.unselectedItemWithData;
          break;
        case TableStyleElementType.UnselectedItemWithNoData:
          element = InternalTableStyleElement.unselectedItemWithNoData;
          break;
        case TableStyleElementType.SelectedItemWithData:
          element = InternalTableStyleElement.selectedItemWithData;
          break;
        case TableStyleElementType.SelectedItemWithNoData:
          element = InternalTableStyleElement.selectedItemWithNoData;
          break;
        case TableStyleElementType.HoveredUnselectedItemWithData:
          element = InternalTableStyleElement.hoveredUnselectedItemWithData;
          break;
        case TableStyleElementType.HoveredSelectedItemWithData:
          element = InternalTableStyleElement.hoveredSelectedItemWithData;
          break;
        case TableStyleElementType.HoveredUnselectedItemWithNoData:
          element = InternalTableStyleElement.hoveredUnselectedItemWithNoData;
          break;
        case TableStyleElementType.HoveredSelectedItemWithNoData:
          element = InternalTableStyleElement.hoveredSelectedItemWithNoData;
          break;
      }
      return element;
    }
  }
}
