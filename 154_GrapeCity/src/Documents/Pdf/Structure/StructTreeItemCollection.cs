/*
 * Holds the children of a structure tree node: structure elements and links to marked content or
 * objects. Create turns a parsed PDF object into the matching item type, and the lazy-collection
 * helpers use it to build a collection from a dictionary entry. Every insert, removal, replacement
 * and clear is first reported to the root's ID tree, found through OwnerRoot, so the ID tree
 * follows the tree's contents. StructTreeItemCollectionWrapper gives a live, filtered IList view
 * that counts and indexes only the items of one subtype.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Structure
{
  public class StructTreeItemCollection : PdfOwnedCollection<StructTreeItem>
  {
    /// <summary>
    /// An empty direct collection counts as empty, so nothing needs to be written for it; an
    /// indirect one stays unless the base rule says it is empty.
    /// </summary>
    private protected override bool Empty =>
      (Count == 0 && !IsIndirect) || base.Empty;

    /// <summary>
    /// PDF allows /K to hold a single kid instead of an array, so one item is written on its own.
    /// If the document declines to write that item, an empty array is written in its place.
    /// </summary>
    private protected override void Write(PdfStreamWriterBase dest)
    {
      if (Count == 1)
      {
        IPdfObject objLink = this[0];
        if (dest.Doc.ShouldWriteObject(objLink))
          dest.Write(objLink);
        else
        {
          dest.BeginArray();
          dest.EndArray();
        }
      }
      else
        base.Write(dest);
    }

    /// <summary>
    /// Numbers become MCID links, and dictionaries are chosen by their /Type. Any other type, or
    /// any other kind of object, is logged as a parser warning and gives null, which callers skip.
    /// </summary>
    internal static StructTreeItem Create(EldeRaDocument doc, IPdfObject pdfObj)
    {
      switch (pdfObj)
      {
        case IPdfNumber mcid:
          return new McidContentItemLink(mcid);
        case IPdfDict dict:
          PdfName type;
          // A dictionary without /Type is treated as a structure element.
          if (!dict.TryGet(PdfName.Std.Type, out type, true))
            type = PdfName.Std.StructElem;
          if (type == PdfName.Std.StructElem)
            return new StructElement(dict);
          if (type == PdfName.Std.OBJR)
            return new ObjrContentItemLink(dict);
          if (type == PdfName.Std.MCR)
            return new McrContentItemLink(dict);
          EldeRaDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
            string.Format(Strings.ParserUnsupprotedStructElementChildItem, type)));
          return null;
      }

      EldeRaDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
        string.Format(Strings.ParserUnsupprotedStructElementChildItem, pdfObj.GetType().FullName)));
      return null;
    }

    #region LazyCollection
    /// <summary>
    /// Builds the collection from a /K value by running Create on each entry, with the given node
    /// as owner.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static StructTreeItemCollection CreateCollection(EldeRaDocument doc, IPdfObject obj,
      IStructTreeNode owner, bool addLog) =>
      PdfOwnedCollectionBase<StructTreeItem>.CreateOwnedCollection<StructTreeItemCollection, StructTreeItem, IPdfObject, IStructTreeNode>(
        doc, obj, owner, addLog, true, Create);

    /// <summary>
    /// Gets the collection stored under key in parent, or builds it through CreateCollection.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static StructTreeItemCollection CreateCollectionFromDict(EldeRaDocument doc, IPdfDict parent,
      PdfName key, IStructTreeNode owner, bool addLog)
    {
      return PdfOwnedCollectionBase<StructTreeItem>.GetOrCreateOwnedCollection<StructTreeItemCollection, IStructTreeNode>(
        doc, parent, key, owner, addLog, CreateCollection);
    }
    #endregion

    /// <summary>
    /// Merging starts from a new, unowned collection.
    /// </summary>
    private protected override PdfCollection<StructTreeItem> CreateEmpty(MergeDocumentsData data)
    {
      return new StructTreeItemCollection();
    }

    /// <summary>
    /// While the collection still holds its items, each subtree is taken out of the ID tree before
    /// the base list is emptied.
    /// </summary>
    protected override void ClearItems()
    {
      var idTree = OwnerRoot?.GetStructTreeRoot()?.idTree;
      if (idTree != null)
      {
        foreach (var item in this)
          idTree.RemoveSubtree(item);
      }

      base.ClearItems();
    }

    /// <summary>
    /// this[index] is read before base.RemoveItem so the removed subtree can still be unregistered.
    /// </summary>
    protected override void RemoveItem(int index)
    {
      OwnerRoot?.GetStructTreeRoot()?.idTree?.RemoveSubtree(this[index]);
      base.RemoveItem(index);
    }

    protected override void InsertItem(int index, StructTreeItem item)
    {
      OwnerRoot?.GetStructTreeRoot()?.idTree?.RegisterSubtree(item);
      base.InsertItem(index, item);
    }

    /// <summary>
    /// The old item at index is passed together with the new one, so the ID tree can swap one
    /// subtree for the other before the list changes.
    /// </summary>
    protected override void SetItem(int index, StructTreeItem item)
    {
      OwnerRoot?.GetStructTreeRoot()?.idTree?.ReplaceSubtree(this[index], item);
      base.SetItem(index, item);
    }

    /// <summary>
    /// Despite its name, this adds nothing: it returns the first existing MCID link with this MCID,
    /// or null.
    /// </summary>
    internal McidContentItemLink AddQuietly(int mcid)
    {
      foreach (var item in this)
      {
        if (item is McidContentItemLink link && (link.MCID == mcid))
          return link;
      }

      return null;
    }

    /// <summary>
    /// Finds an MCR link whose form XObject, page or content stream owner has StructParent or
    /// StructParents equal to objID, and whose MCID equals mcid.
    /// </summary>
    internal McrContentItemLink FindMcrLink(int objID, int mcid)
    {
      // using local functions for the sake of better performance.
      bool Matches(IContentItem item)
      {
        // Null parts of a link, such as a missing page, simply fail to match.
        if (item == null)
          return false;

        if (item.StructParent != null && item.StructParent.Value == objID)
          return true;
        if (item.StructParents != null && item.StructParents.Value == objID)
          return true;

        return false;
      }

      foreach (var item in this)
      {
        if (item is McrContentItemLink link)
        {
          if (Matches(link.FormXObject) ||
              Matches(link.Page) ||
              Matches(link.ContentStreamOwner as IContentItem))
          {
            if (link.MCID == mcid)
              return link;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Finds an OBJR link whose object's StructParent or StructParents equals objID. Links with no
    /// object are skipped.
    /// </summary>
    internal ObjrContentItemLink FindObjrLink(int objID)
    {
      foreach (var item in this)
      {
        if (item is ObjrContentItemLink link)
        {
          var annot = link.Obj;
          if (annot != null)
          {
            if ((annot.StructParent != objID) && (annot.StructParents != objID))
              continue;

            return link;
          }
        }
      }

      return null;
    }

    internal bool HasContentItemLinks()
    {
      foreach (var item in this)
      {
        if (item is ContentItemLink)
          return true;
      }

      return false;
    }

    internal bool HasStructElements()
    {
      foreach (var item in this)
      {
        if (item is StructElement)
          return true;
      }

      return false;
    }

    /// <summary>
    /// The owner is the structure tree node that holds this collection. The ID-tree hooks above
    /// reach the root through it, so an ownerless collection updates no ID tree.
    /// </summary>
    internal IStructTreeNode OwnerRoot
    {
      get => (IStructTreeNode)Owner;
      set => Owner = value;
    }
  }

  /// <summary>
  /// A view of a StructTreeItemCollection that exposes only the items of type TItem.
  /// </summary>
  /// <typeparam name="TItem">The type of the exposed items.</typeparam>
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public class StructTreeItemCollectionWrapper<TItem> :
    System.Collections.Generic.IList<TItem> where TItem : StructTreeItem
  {
    /// <summary>
    /// The underlying full collection; every operation of the wrapper reads it live, so the view
    /// never goes out of date.
    /// </summary>
    private protected readonly StructTreeItemCollection m_Owner;

    internal StructTreeItemCollectionWrapper(StructTreeItemCollection owner)
    {
      m_Owner = owner;
    }

    /// <summary>
    /// index counts only TItem entries. For example, with owner [E0, L, E1] and TItem
    /// StructElement, index 1 skips L and returns E1. An index past the last match throws.
    /// </summary>
    public TItem this[int index]
    {
      get
      {
        if (index < 0)
          throw new IndexOutOfRangeException();

        foreach (var item in m_Owner)
        {
          if (item is TItem typedItem)
          {
            if (index == 0)
              return typedItem;
            index--;
            if (index < 0)
              break;
          }
        }
        throw new IndexOutOfRangeException();
      }

      // Replaces the owner slot that holds the index-th TItem; other items keep their positions.
      set
      {
        for (int i = 0; i < m_Owner.Count; i++)
        {
          if (m_Owner[i] is TItem typedItem)
          {
            if (index == 0)
            {
              m_Owner[i] = value;
              return;
            }
            index--;
            if (index < 0)
              break;
          }
        }
        throw new IndexOutOfRangeException();
      }
    }

    public int Count
    {
      get
      {
        int count = 0;
        foreach (var item in m_Owner)
        {
          if (item is TItem)
            count++;
        }
        return count;
      }
    }

    /// <summary>
    /// The item is appended after every item in the owner, of any type.
    /// </summary>
    public void Add(TItem item)
    {
      m_Owner.Add(item);
    }

    /// <summary>
    /// Walks backwards so each RemoveAt does not shift the indices of items still to be checked;
    /// items of other types stay.
    /// </summary>
    public void Clear()
    {
      for (int i = m_Owner.Count - 1; i >= 0; i--)
      {
        if (m_Owner[i] is TItem)
          m_Owner.RemoveAt(i);
      }
    }

    /// <summary>
    /// Delegates to the full collection; only TItem values can be passed, so the result is the same
    /// as a filtered search.
    /// </summary>
    public bool Contains(TItem item)
    {
      return m_Owner.Contains(item);
    }

    /// <summary>
    /// Typed items are written one after another from arrayIndex, in owner order.
    /// </summary>
    public void CopyTo(TItem[] array, int arrayIndex)
    {
      foreach (var item in m_Owner)
      {
        if (item is TItem typedItem)
        {
          array[arrayIndex] = typedItem;
          arrayIndex++;
        }
      }
    }

    /// <summary>
    /// Uses reference equality and returns the position among TItem entries only, or -1.
    /// </summary>
    public int IndexOf(TItem item)
    {
      int i = -1;
      foreach (var _item in m_Owner)
      {
        if (_item is TItem typedItem)
        {
          i++;
          if ((object)typedItem == (object)item)
            return i;
        }
      }
      return -1;
    }

    /// <summary>
    /// Inserts before the index-th TItem in the owner. An index equal to the typed count appends at
    /// the very end. For example, with owner [E, L], Insert(1, x) finds no second E, leaves index
    /// at 0 and puts x after L.
    /// </summary>
    public void Insert(int index, TItem item)
    {
      if (index < 0)
        throw new IndexOutOfRangeException();

      for (int i = 0; i < m_Owner.Count; i++)
      {
        if (m_Owner[i] is TItem)
        {
          index--;
          if (index < 0)
          {
            m_Owner.Insert(i, item);
            return;
          }
        }
      }

      if (index == 0)
        m_Owner.Insert(m_Owner.Count, item);
      else
        throw new IndexOutOfRangeException();
    }

    /// <summary>
    /// Removes the owner slot of the index-th TItem; a negative index or one past the typed count
    /// throws.
    /// </summary>
    public void RemoveAt(int index)
    {
      if (index < 0)
        throw new IndexOutOfRangeException();

      for (int i = 0; i < m_Owner.Count; i++)
      {
        if (m_Owner[i] is TItem)
        {
          index--;
          if (index < 0)
          {
            m_Owner.RemoveAt(i);
            return;
          }
        }
      }

      throw new IndexOutOfRangeException();
    }

    /// <summary>
    /// Delegates to the full collection, which removes the first match and reports whether one was
    /// found.
    /// </summary>
    public bool Remove(TItem item)
    {
      return m_Owner.Remove(item);
    }

    bool System.Collections.Generic.ICollection<TItem>.IsReadOnly => false;

    System.Collections.Generic.IEnumerator<TItem> System.Collections.Generic.
      IEnumerable<TItem>.GetEnumerator()
    {
      return new WrapperEnumerator(this);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return new WrapperEnumerator(this);
    }

    /// <summary>
    /// Walks the owner by position and yields only TItem entries. Because it indexes the live list,
    /// changes made during enumeration are seen, not rejected.
    /// </summary>
    private class WrapperEnumerator : System.Collections.Generic.IEnumerator<TItem>
    {
      private StructTreeItemCollectionWrapper<TItem> wrapper;
      private int index;
      private TItem currentItem;

      public WrapperEnumerator(StructTreeItemCollectionWrapper<TItem> wrapper)
      {
        this.wrapper = wrapper;
        // -1 means before the first element; MoveNext increments first.
        index = -1;
        currentItem = default(TItem);
      }

      public TItem Current => currentItem;

      object System.Collections.IEnumerator.Current => currentItem;

      public void Dispose()
      {
      }

      /// <summary>
      /// Advances past entries of other types; at the end, Current is reset to default and false is
      /// returned.
      /// </summary>
      public bool MoveNext()
      {
        index++;
        while (index < wrapper.m_Owner.Count)
        {
          if (wrapper.m_Owner[index] is TItem typedItem)
          {
            currentItem = typedItem;
            return true;
          }

          index++;
        }

        currentItem = default(TItem);
        return false;
      }

      public void Reset()
      {
        index = -1;
        currentItem = default(TItem);
      }
    }
  }
}
