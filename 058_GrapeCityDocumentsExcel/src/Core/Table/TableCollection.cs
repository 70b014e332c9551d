/*
 * Keeps the tables of a TableManager in a list and makes sure their names are unique, ignoring
 * case. Before a table is added or set, ContainsName checks the names in this list. When a manager
 * and its calculation engine exist, it also checks names the engine's workbook already holds. A
 * table added without a name is given the first free "TableN" name. Removing a table re-sorts its
 * auto filter against its sheet and then notifies its listeners.
 */
using System;
using GrapeCity.Documents.Excel.Resources;

#nullable disable
namespace GrapeCity.Documents.Excel.Core.Table
{
  internal class TableCollection : OwnedList2<TableModel>
  {
    private TableManager Manager
    {
      get
      {
        // The cast gives null when there is no owner or the owner is another type, and
        // ContainsName then checks only local names.
        return this.Owner as TableManager;
      }
    }

    public TableModel this[string name]
    {
      get
      {
        // Linear, case-insensitive scan that returns the first match, or null when no table has
        // this name.
        foreach (TableModel table in this.Items)
        {
          if (TableCollection.NameEquals(name, table.Name))
            return table;
        }
        return (TableModel) null;
      }
    }

    public TableCollection(TableManager manager)
      : base(manager)
    {
    }

    public string GenerateName()
    {
      // Counts up from 1: if "Table1" and "Table2" are taken here or in the calculation engine,
      // the result is "Table3".
      int num = 1;
      while (true)
      {
        string key = "Table" + num.ToString();
        if (!this.ContainsName(key))
          return key;
        num++;
      }
    }

    private static bool NameEquals(string item1, string item2)
    {
      return string.Equals(item1, item2, StringComparison.OrdinalIgnoreCase);
    }

    protected override void OnItemSetting(int index, TableModel value)
    {
      TableModel table = this[index];
      // A used name is allowed only when it matches the table already at this index (ignoring
      // case), so putting a table back in its own slot does not throw. A null name skips the
      // check.
      if (value.Name != null && this.ContainsName(value.Name) && (table == null || !TableCollection.NameEquals(value.Name, table.Name)))
        throw new ArgumentException(string.Format(ResourceStrings.ExceptionInvalidArgumentDuplicate2, (object) "table", (object) value.Name));
    }

    protected override void OnItemAdding(TableModel item)
    {
      // The throw comes before the base hook runs.
      if (this.ContainsName(item.Name))
        throw new ArgumentException(string.Format(ResourceStrings.ExceptionInvalidArgumentDuplicate2, (object) "table", (object) item.Name));
      base.OnItemAdding(item);
    }

    protected override void OnItemAdded(TableModel item)
    {
      base.OnItemAdded(item);
      // The name is generated after the base hook, and only for a null or empty name.
      if (string.IsNullOrEmpty(item.Name))
        item.Name = this.GenerateName();
    }

    protected override void OnItemRemoved(TableModel item)
    {
      // Order: sort the filter while the table is still listed, remove it, then notify.
      item.AutoFilter.SortRange(item.Sheet);
      base.OnItemRemoved(item);
      item.NotifyListeners();
    }

    public bool ContainsName(string name)
    {
      foreach (TableModel item in this)
      {
        if (TableCollection.NameEquals(item.Name, name))
          return true;
      }
      if (this.Manager == null)
        return false;
      // The engine is asked only when no local table matches, and only if it exists.
      return this.Manager.Worksheet.Workbook.CalculationEngine != null && this.Manager.Worksheet.Workbook.CalculationEngine.Workbook.Contains(name);
    }
  }
}
