/*
 * Text cell that keeps only an index into the workbook's SharedStrings, reached through row,
 * sheet, sheet collection and OwnerBook, so ParentRow must be linked that far before ValueText is
 * used.
 */
namespace GrapeCity.SpreadBuilder.Cells
{
   internal class CellLabel : CellBase
   {
      int _stringIndex = -1;

      public CellLabel(BiffRow parentRow, int iColumn, int iXFIndex) : base(parentRow, iColumn, iXFIndex) { }

      public override CellTypes CellType
      {
         get { return CellTypes.Label; }
      }

      public override CellValueTypes CellValueType
      {
         get { return CellValueTypes.SharedString; }
      }

      /// <summary>
      /// Gives the index as text, e.g. "3", not the label itself; an unset cell gives an empty
      /// string.
      /// </summary>
      public override string Value
      {
         get
         {
            if (_stringIndex > -1)
               return _stringIndex.ToString();
            else
               return string.Empty;
         }
      }

      public string ValueText
      {
         get
         {
            if (_stringIndex != -1)
               return ParentWorkbook.SharedStrings[_stringIndex];
            else
               return string.Empty;
         }
         set
         {
            // Deref the existing string
            if (_stringIndex != -1)
               ParentWorkbook.SharedStrings.Release(_stringIndex);

            // Add to the table and memorize its index
            _stringIndex = ParentWorkbook.SharedStrings.Add(value);
         }
      }

      internal int StringIndex { get { return _stringIndex; } }

      public Workbook ParentWorkbook
      {
         get { return this.ParentRow.ParentSheet.ParentSheets.OwnerBook; }
      }
   }
}
