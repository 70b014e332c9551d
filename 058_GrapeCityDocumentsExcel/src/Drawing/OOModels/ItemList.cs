/*
 * Holds a list of UIntValue items that starts empty; the setter can replace it with any list,
 * including null.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ItemList
  {
    #region Fields
    private List<UIntValue> items;

    #endregion

    #region Constructor
    public ItemList()
    {
      this.items = new List<UIntValue>();
    }
    #endregion

    #region Properties

    public List<UIntValue> Items
    {
      get
      {
        return this.items;
      }
      set
      {
        this.items = value;
      }
    }

    #endregion

  }
}
