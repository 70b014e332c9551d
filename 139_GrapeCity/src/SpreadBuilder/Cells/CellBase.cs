/*
 * Abstract base for spreadsheet cells: each holds its parent row, column number and XF index, all
 * set by the constructor, while subclasses supply the cell kind and value kind. Value defaults to
 * an empty string for cells that have no content.
 */
namespace GrapeCity.SpreadBuilder.Cells
{
   internal abstract class CellBase
   {
      private BiffRow m_parentRow;
      private int m_column = -1;
      private int m_xfIndex = -1;

      /// <summary>
      /// Exposed for callers; the base class itself never assigns it to m_xfIndex.
      /// </summary>
      public const int DEFAULT_CELL_XF = 15;

      public CellBase(BiffRow parent, int iColumn, int iXFIndex)
      {
         m_parentRow = parent;
         m_column = iColumn;
         m_xfIndex = iXFIndex;
      }

      /// <summary>
      /// Parent row
      /// </summary>
      public BiffRow ParentRow
      {
         get { return m_parentRow; }
         set { m_parentRow = value; }
      }

      /// <summary>
      /// Column number
      /// </summary>
      public int Column
      {
         get { return m_column; }
         set { m_column = value; }
      }

      public int XFIndex
      {
         get { return m_xfIndex; }
         set { m_xfIndex = value; }
      }

      /// <summary>
      /// Returns formated value
      /// </summary>
      public virtual string Value
      {
         get { return string.Empty; }
      }

      public abstract CellTypes CellType { get; }
      public abstract CellValueTypes CellValueType { get; }
   }
}
