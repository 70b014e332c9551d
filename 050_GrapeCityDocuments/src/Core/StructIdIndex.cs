/*
 * Keeps an index from structure element ID strings to their StructElement objects and keeps it in
 * step as structure tree items are registered, unregistered, replaced or re-keyed. Each change
 * first gathers every ID in the affected subtree into a temporary dictionary, then checks it
 * against the index, and only then writes to the index, so a conflict throws ArgumentException
 * before anything is added. Rebuild instead walks the whole tree inside an update bracket and then
 * calls Resolve.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
  internal class StructIdIndex : ItemIndex<StructElement>
  {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static StructIdIndex Load(
      EldeRaDocument doc,
      IPdfDict dict,
      PdfName ename)
    {
      return KeyedIndexBase<PdfString, StructElement>.Create<StructIdIndex, PdfString, StructElement, IPdfObject>(doc, dict, ename, null);
    }

    private protected override KeyedIndexBase<PdfString, StructElement> CreateWrapper(MergeDocumentsData data)
    {
      // The index cannot be cloned for a document merge, so calling this always throws.
      throw new InvalidOperationException();
    }

    /// <summary>
    /// Walks the subtree depth-first; an ID repeated within the subtree throws here, before the
    /// index is touched.
    /// </summary>
    void CollectIds(StructElement item, Dictionary<PdfString, StructElement> ids)
    {
      var id = item.ID?.String;
      if (!IPdfStringExt.IsNullOrEmpty(id))
      {
        if (ids.ContainsKey(id))
          throw new ArgumentException(Strings.DuplicateID);
        ids.Add(id, item);
      }
      if (item.HasItems)
      {
        foreach (var i1 in item.Items)
        {
          if (i1 is StructElement se)
            CollectIds(se, ids);
        }
      }
    }

    void CheckNoDuplicateIds(Dictionary<PdfString, StructElement> ids, Dictionary<PdfString, StructElement> replacements)
    {
      foreach (var key in ids.Keys)
      {
        // An ID already in the index is allowed only when the subtree being replaced owns it; for
        // example, replacing an element with ID "x" by a new one also with ID "x" passes.
        if (m_Elements.ContainsKey(key)
            && (replacements == null || !replacements.ContainsKey(key)))
          throw new ArgumentException(Strings.DuplicateID);
      }
    }

    void AddAll(Dictionary<PdfString, StructElement> items)
    {
      foreach (var kv in items)
      {
        m_Elements.Add(kv.Key, kv.Value);
      }
    }

    internal void ClearDuplicateIds(StructTreeItem item)
    {
      if (item is StructElement se)
      {
        var id = se.ID?.String;
        // Only a null ID is skipped here; a matching ID is cleared on the element itself, not
        // removed from the index.
        if (id != null
          && m_Elements.ContainsKey(id))
        {
          se.ID = null;
        }
        if (se.HasChildren)
        {
          foreach (var i1 in se.Children)
          {
            ClearDuplicateIds(i1);
          }
        }
      }
    }

    internal void RegisterIds(StructTreeItem item)
    {
      if (item is StructElement se)
      {
        var ids = new Dictionary<PdfString, StructElement>();
        CollectIds(se, ids);
        CheckNoDuplicateIds(ids, null);
        AddAll(ids);
      }
    }

    internal void UnregisterIds(StructTreeItem item)
    {
      if (item is StructElement se)
      {
        var id = se.ID?.String;
        if (!IPdfStringExt.IsNullOrEmpty(id))
        {
          m_Elements.Remove(id);
        }
        if (se.HasItems)
        {
          foreach (var i1 in se.Items)
          {
            UnregisterIds(i1);
          }
        }
      }
    }

    internal void ReplaceIds(StructTreeItem itemOld, StructTreeItem itemNew)
    {
      if (itemOld is StructElement seOld)
      {
        if (itemNew is StructElement seNew)
        {
          var idsOld = new Dictionary<PdfString, StructElement>();
          var idsNew = new Dictionary<PdfString, StructElement>();
          CollectIds(seOld, idsOld);
          CollectIds(seNew, idsNew);
          CheckNoDuplicateIds(idsNew, idsOld);
          // Old IDs are removed before the new ones are added, so an ID shared by the old and new
          // subtrees ends up pointing at the new element.
          foreach (var key in idsOld.Keys)
          {
            m_Elements.Remove(key);
          }
          AddAll(idsNew);
        }
        else
          UnregisterIds(itemOld);
      }
      else if (itemNew is StructElement seNew)
        RegisterIds(itemNew);
    }

    internal void AddId(PdfString id, StructElement element)
    {
      // For example, if an element has ID "a" and is re-keyed to "b", key "a" is removed and "b"
      // maps to it; the element's own ID property is not changed here.
      if (m_Elements.ContainsKey(id))
        throw new ArgumentException(Strings.DuplicateID);
      var id1 = element.ID?.String;
      if (!IPdfStringExt.IsNullOrEmpty(id1))
      {
        m_Elements.Remove(id1);
      }
      m_Elements.Add(id, element);
    }

    internal void Rebuild(StructTreeItemCollection items)
    {
      m_Elements.BeginUpdate();
      CollectAllIds(items);
      m_Elements.EndUpdate();
      Resolve();
    }

    void CollectAllIds(StructTreeItemCollection items)
    {
      foreach (var item in items)
      {
        if (item is StructElement se)
        {
          // The indexer assignment lets a later element with the same ID overwrite an earlier one
          // without throwing, unlike RegisterIds.
          if (se.ID is IPdfString id && id.String.Count > 0)
            m_Elements[id.String] = se;
          if (se.HasItems)
            Rebuild(se.Items);
        }
      }
    }

    public StructIdIndex()
    {
    }
  }
}
