/*
 * Gives each item exactly one owner collection. Adding or setting an item whose Owner is set
 * throws, and items leaving the collection get Owner reset to null.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Wrappers
{
  public abstract class PdfOwnedCollection<TItem> : PdfOwnedCollectionBase<TItem>
    where TItem : class, IPdfObject, IOwnedObject
  {
    protected override void ClearItems()
    {
      foreach(var item in this) {
        item.Owner = null;
      }
      base.ClearItems();
    }

    protected override void InsertItem(int index, TItem item)
    {
      if(item.Owner != null) {
        throw new Exception(Strings.ItemAlreadyHasOwner);
      }

      base.InsertItem(index, item);
      item.Owner = this;
    }

    protected override void RemoveItem(int index)
    {
      var oldItem = this[index];
      base.RemoveItem(index);
      oldItem.Owner = null;
    }

    /// <summary>
    /// Setting an item already in this collection throws even at its own index, because its Owner
    /// is already set.
    /// </summary>
    protected override void SetItem(int index, TItem item)
    {
      if(item.Owner != null) {
        throw new Exception(Strings.ItemAlreadyHasOwner);
      }

      var oldItem = this[index];
      base.SetItem(index, item);
      item.Owner = this;
      // The replaced item loses its owner only after the new one is in place.
      oldItem.Owner = null;
    }
  }
}
