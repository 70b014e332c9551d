/*
 * Leaf node for a table item: a table name, a TableItemType and a column or column span, all
 * stored without checks and open to null. Accept dispatches to VisitTableItem.
 */
namespace GrapeCity.Documents.Excel.Expressions
{
  public class TableItemNode : TerminalNode
  {
    private string _tableName;
    private TableItemType _itemType;
    private string _columnFrom;
    private string _columnTo;
    public string TableName
    {
      get
      {
        return this._tableName;
      }
      set
      {
        this._tableName = value;
      }
    }
    public TableItemType ItemType
    {
      get
      {
        return this._itemType;
      }
      set
      {
        this._itemType = value;
      }
    }
    public string ColumnFrom
    {
      get
      {
        return this._columnFrom;
      }
      set
      {
        this._columnFrom = value;
      }
    }
    public string ColumnTo
    {
      get
      {
        return this._columnTo;
      }
      set
      {
        this._columnTo = value;
      }
    }
    /// <summary>
    /// Single-column form: it forwards with ColumnTo set to null, so a node built this way has a
    /// null ColumnTo.
    /// </summary>
    public TableItemNode(string tableName, TableItemType itemType, string columnName)
      : this(tableName, itemType, columnName, (string)null)
    {
    }
    public TableItemNode(string tableName, TableItemType itemType, string columnFrom, string columnTo)
    {
      this.TableName = tableName;
      this.ItemType = itemType;
      this.ColumnFrom = columnFrom;
      this.ColumnTo = columnTo;
    }
    internal override void Accept(ISyntaxVisitor visitor)
    {
      visitor.VisitTableItem(this);
    }
  }
}
