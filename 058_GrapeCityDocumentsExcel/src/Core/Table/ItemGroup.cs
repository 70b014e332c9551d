/*
 * Holds a list of group items, created empty, with a version number and a loaded flag. Callers set
 * all of them, since the class has no logic of its own.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Core.Table
{
  internal class ItemGroup
  {
    private List<GroupItem> items;
    private uint version;
    private bool isLoaded;

    public ItemGroup() => this.items = new List<GroupItem>();

    public List<GroupItem> Items
    {
      get => this.items;
      set => this.items = value;
    }

    public uint Version
    {
      get => this.version;
      set => this.version = value;
    }

    public bool IsLoaded
    {
      get => this.isLoaded;
      set => this.isLoaded = value;
    }
  }
}
