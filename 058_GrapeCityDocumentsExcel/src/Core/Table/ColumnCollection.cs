/*
 * Keeps a table model's columns, assigning each new column a position when it has none and telling
 * the owning table when one is removed. Name and position lookups scan the items and return the
 * first match. GenerateName returns a name no current column uses, either the requested name or a
 * base with a rising number appended. The base is the requested name, "Column", or the previous
 * column's name.
 */
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Excel.Core.Table
{
  internal class ColumnCollection : OwnedList2<TableColumn>
  {
    private const string DefaultColumnName = "Column";

    private TableModel Table => this.Owner as TableModel;

    public TableColumn this[string name]
    {
      get
      {
        foreach (TableColumn column in this.Items)
        {
          if (column.Name == name)
            return column;
        }
        return (TableColumn) null;
      }
    }

    public ColumnCollection(TableModel table)
      : base(table)
    {
    }

    protected override void OnItemAdded(TableColumn item)
    {
      base.OnItemAdded(item);
      // Position 0 marks an unassigned column: with positions 1, 2 and 5 present it gets 6, and in
      // an empty list it gets 1.
      if (item.Position != 0)
        return;
      item.Position = this.GetMaxPosition() + 1;
    }

    protected override void OnItemRemoved(TableColumn item)
    {
      base.OnItemRemoved(item);
      if (this.Table == null)
        return;
      this.Table.NotifyListeners();
    }

    private bool TrySplitTrailingNumber(string name, ref string prefix, ref int number)
    {
      Match match = Regex.Match(name, "[0-9]+$", RegexOptions.CultureInvariant);
      if (!match.Success)
        return false;
      if (!int.TryParse(match.Value, out number))
        return false;
      int length = name.LastIndexOf(match.Value, System.StringComparison.Ordinal);
      prefix = name.Substring(0, length);
      return true;
    }

    public bool ContainsName(string name)
    {
      foreach (TableColumn column in this.Items)
      {
        if (column.Name == name)
          return true;
      }
      return false;
    }

    public string GenerateName(int index, string name, bool followPrevious)
    {
      // A requested name that is free is kept; a taken one such as "Amount" becomes "Amount2",
      // then "Amount3" and so on.
      if (name != null && !this.ContainsName(name))
        return name;
      string name1 = (string) null;
      string name2 = "Column";
      int b1 = 0;
      if (name != null)
      {
        name2 = name;
        b1 = 1;
      }
      else if (followPrevious && index > 0)
      {
        name = this[index - 1].Name;
        if (this.TrySplitTrailingNumber(name, ref name2, ref b1))
        {
          // With a previous column named "Column3" this tries "Column4"; if that is taken, numbers
          // go after the whole previous name, giving "Column32" onward.
          name1 = name2 + (b1 + 1).ToString();
          if (!this.ContainsName(name1))
            return name1;
          name2 = name;
          b1 = 1;
        }
      }
      do
      {
        ++b1;
        name1 = name2 + b1.ToString();
      }
      while (this.ContainsName(name1));
      return name1;
    }

    private bool IsUniqueName(string name)
    {
      int num = 0;
      foreach (TableColumn column in this.Items)
      {
        if (column.Name == name)
          ++num;
      }
      // The column holding the name counts too, so a single occurrence is still unique.
      return num <= 1;
    }

    private int GetMaxPosition()
    {
      int num = 0;
      foreach (TableColumn column in this.Items)
      {
        if (column.Position > num)
          num = column.Position;
      }
      return num;
    }

    public TableColumn FindByOrdinal(int position)
    {
      foreach (TableColumn column in this.Items)
      {
        if (column.Position == position)
          return column;
      }
      return (TableColumn) null;
    }
  }
}
