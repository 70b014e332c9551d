/*
 * Wraps the document's structure tree root dictionary and owns its top-level /K items, the ID tree
 * and the parent tree. Load reads an existing tree in a fixed order: it wraps the kids, rebuilds
 * the ID tree, attaches annotations named by OBJR links, turns parent-tree entries into MCID
 * links, and then records the parent map. UpdateParentTree later rebuilds the map from the items
 * and writes a new /ParentTree, marking whether it differs from the last one. Reset and the
 * constructor set up an empty root whose /K entry is the shared m_K collection, with m_K owned by
 * this root so that edits reach idTree.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Structure
{
  [System.ComponentModel.EditorBrowsable]
  public partial class StructTreeRoot : PdfDictWrapper, IStructTreeNode
  {
    /// <summary>
    /// Supplies Doc for this root and, through it, for the whole tree.
    /// </summary>
    private DocumentCore m_StructParentsOwner;
    /// <summary>
    /// The top-level /K items. The same instance is stored in the dictionary, and its owner is this
    /// root.
    /// </summary>
    private readonly StructTreeItemCollection m_K;
    #region Public Doc Namespace Data

    private readonly StructElementCollection m_Children;
    #endregion

    /// <summary>
    /// Maps element IDs to elements. It is kept current by StructTreeItemCollection's hooks, which
    /// do nothing while this field is null.
    /// </summary>
    internal StructElementMap idTree;
    /// <summary>
    /// The parent map built by the last Load or UpdateParentTree, kept so the next update can tell
    /// whether /ParentTree changed.
    /// </summary>
    private StructParentMap m_ParentTree;

    internal StructTreeRoot(DocumentCore owner) : base(null)
    {
      m_StructParentsOwner = owner;
      m_K = new StructTreeItemCollection();
      // Must be set before any item is added so that the collection's hooks can find this root and
      // its idTree.
      m_K.OwnerRoot = this;
      m_Children = new StructElementCollection(m_K);
      // Reset uses m_K, so it runs only after m_K and m_Children exist.
      Reset();
    }

    #region LoadObjects
    internal void SetDocIdForItems(int docID)
    {
      foreach (var item in m_K)
      {
        item.SetDocId(docID);
      }
    }

    /// <summary>
    /// </summary>
    /// <param name="key">parent tree key</param>
    /// <param name="nums">numbers array</param>
    /// <param name="i">nums[i] is a structElem array </param>
    private void AddMcidsToStructElement(int key, IPdfArray nums, int i)
    {
      // In a parent-tree value array for a page, position j is the MCID, so each referenced
      // element gets an MCID link numbered j.
      if (!nums.TryGet(i, out IPdfObject numsEntry, true))
        return;

      // nums[i] is an element array?
      if (numsEntry is IPdfArray kids)
      {
        int arrayLength = kids.Count();
        for (int j = 0; j < arrayLength; j++)
        {
          if (kids.TryGet(j, out IPdfRef refStructElem, true))
          {
            // Only elements that are already wrapped are found here, so entries pointing to
            // unloaded objects are skipped.
            if (this.Doc.FindObject(refStructElem.Ref.ObjID) is StructElement structElem)
            {
              // avoid adding a second time.
              if (structElem.HasItems)
              {
                // An existing MCID or MCR link for this MCID means the element already refers to
                // this content.
                var mcidLink = structElem.Items.AddQuietly(j);
                if ((mcidLink != null) ||
                    (structElem.Items.FindMcrLink(key, j) != null))
                  continue;
              }

              // An MCID link needs a page, so a missing DefaultPage is looked up first on the
              // element and its ancestors, then down the chain of first child elements.
              if (structElem.DefaultPage == null)
              {
                // So first we look upwards:
                Page ddPage = null;
                StructElement parentElem;
                // Starts at the element itself; the loop stops at the first ancestor with a page
                // or runs off the top with null.
                for (parentElem = structElem; parentElem != null;
                     parentElem = parentElem.Parent)
                {
                  if (parentElem.DefaultPage != null)
                    break;
                }

                if (parentElem != null && parentElem.DefaultPage != null)
                  ddPage = parentElem.DefaultPage;

                // if this element neither has a DefaultPage
                // nor has a Parent element with a DefaultPage set look downwards:
                else
                {
                  parentElem = structElem;
                  // Follows only the first StructElement child at each level and stops when a
                  // level has no items, no element child, or a page.
                  while (parentElem != null)
                  {
                    if (!parentElem.HasItems)
                      break;
                    parentElem = parentElem.Items.FirstOrDefault(item =>
                      item is StructElement) as StructElement;
                    if (parentElem != null)
                    {
                      ddPage = parentElem.DefaultPage;
                      if (ddPage != null)
                        break;
                    }
                  }
                }

                // This may store null, in which case no MCID link is added below.
                structElem.DefaultPage = ddPage;
              }

              if (structElem.DefaultPage != null)
              {
                structElem.Items.Add(new McidContentItemLink(j));
              }
            }
          }
        }
      }
    }

    private void LoadStructParentTree(IPdfDict parentTree)
    {
      LoadStructParentTree(parentTree, new HashSet<int>());
    }

    /// <summary>
    /// Walks a number tree. visitedKids holds kid object IDs, so a kid that is repeated or part of
    /// a cycle is read only once.
    /// </summary>
    private void LoadStructParentTree(IPdfDict parentTree, HashSet<int> visitedKids)
    {
      IPdfRef[] kids;
      if (parentTree.TryGetArray(PdfName.Std.Kids, out kids, true))
      {
        foreach (var kid in kids)
        {
          if (kid == null || !visitedKids.Add(kid.Ref.ObjID.ID))
            continue;
          if (kid.TryResolve<IPdfDict>(out IPdfDict kidDict, true))
            LoadStructParentTree(kidDict, visitedKids);
        }
        // A node with /Kids is treated as intermediate, and its /Nums is not read.
        return;
      }

      IPdfArray pageStructParents;
      if (parentTree.TryGet(PdfName.Std.Nums, out pageStructParents, true))
      {
        int arrayLength = pageStructParents.Count();
        // /Nums alternates key and value, so i steps by 2. A trailing key with no value is
        // ignored.
        for (int i = 0; i < arrayLength; i += 2)
        {
          if (pageStructParents.TryGetInt(i, out int key, true) &&
              (i + 1 < arrayLength))
            AddMcidsToStructElement(key, pageStructParents, i + 1);
        }
      }
    }

    internal void Load(IPdfDict structTreeRootDict)
    {
      EldeRaDocument.ParserLog?.BeginParseValue(GetType(), structTreeRootDict);
      // Clearing idTree while m_K is filled keeps the collection's InsertItem hook from
      // registering items; the ID tree is then built once through Rebuild.
      idTree = null;
      m_PdfObject = structTreeRootDict;

      // Kids
      if (m_PdfObject.TryGetArray(PdfName.Std.K, out IPdfObject[] kids, true))
      {
        m_K.BeginUpdate();
        foreach (var kid in kids)
        {
          var item = PdfResolveHelpers.ResolveWrapperInline<StructTreeItem, IPdfObject>(Doc, kid,
            StructTreeItemCollection.Create);
          // Items that already belong to a collection, or that already appear in m_K, are not
          // added a second time.
          if (item != null && item.Owner == null && !m_K.Contains(item))
          {
            m_K.Add(item);
            item.OnAddedToTree();
          }
        }
        m_K.EndUpdate();
      }
      // Replaces the raw /K array with the live collection, so edits to m_K are what gets written.
      m_PdfObject.SetSilent(PdfName.Std.K, m_K);
      idTree = StructElementMap.Create(Doc, m_PdfObject, PdfName.Std.IDTree);
      idTree.Rebuild(m_K);

      // Annotations named by OBJR links are attached before the parent tree is read.
      CreateMCidsKids(m_K);

      // ParentTree
      if (structTreeRootDict.TryGet(PdfName.Std.ParentTree, out IPdfDict parentTree, true))
        LoadStructParentTree(parentTree);

      // Built after the parent tree has added MCID links, so the recorded map includes them.
      m_ParentTree = StructParentMap.Build(m_K);
      Doc.BindObjectId(structTreeRootDict, this);
      IsLoaded = true;
      EldeRaDocument.ParserLog?.EndOperation();
    }

    // Merging of the structure tree root is not supported.
    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
    {
      throw new System.InvalidOperationException();
    }

    // Merging of the structure tree root is not supported.
    private protected override void CopyFromForMerge(PdfWrapperBase copy, MergeDocumentsData data)
    {
      throw new System.InvalidOperationException();
    }
    #endregion

    /// <summary>
    /// Empty means no kids, and /ClassMap and /RoleMap are absent or empty dictionaries. /Type, /K,
    /// /ParentTree, /IDTree and any other keys are ignored.
    /// </summary>
    internal override bool Empty
    {
      get
      {
        if (m_K.Count > 0)
          return false;

        foreach (var item in m_PdfObject.Dict)
        {
          if (item.Key == PdfName.Std.Type ||
              item.Key == PdfName.Std.K ||
              item.Key == PdfName.Std.ParentTree ||
              item.Key == PdfName.Std.IDTree)
            continue;
          if (item.Key == PdfName.Std.ClassMap)
          {
            // A map value that is not a dictionary is treated as content, so the root counts as
            // non-empty.
            if (!(item.Value is IPdfDict dict) || (dict.Count() > 0))
              return false;

            continue;
          }
          if (item.Key == PdfName.Std.RoleMap)
          {
            if (!(item.Value is IPdfDict dict) || (dict.Count() > 0))
              return false;
          }
        }
        return true;
      }
    }

    /// <summary>
    /// Rebuilds the parent tree from the current items. changed is true when exactly one of the old
    /// and new maps is empty. For example, with no earlier map and three new entries, isEmpty is
    /// false and wasEmpty is true, so changed is true. When both have entries, equivalence decides.
    /// </summary>
    internal void UpdateParentTree()
    {
      foreach (var item in m_K)
        item.OnRemovedFromTree();

      var parentMap = StructParentMap.Build(m_K);
      bool isEmpty = parentMap.Count <= 0;
      bool wasEmpty = m_ParentTree == null || !(m_ParentTree.Count > 0);
      bool changed = isEmpty ^ wasEmpty;
      if (!changed && !isEmpty)
        changed = !parentMap.IsEquivalentTo(m_ParentTree);

      ParentTree2 parentTree;
      // With no entries, null is passed for /ParentTree instead of an empty tree.
      if (isEmpty)
        parentTree = null;
      else
      {
        parentTree = ParentTree2.Create(Doc, parentMap);
        parentTree.HasChanges = changed;
      }
      IndexOperator<int, StructParentEntry>.SetIntoDict(m_PdfObject, PdfName.Std.ParentTree, parentTree);
      m_ParentTree = parentMap;
    }

    internal void Reset()
    {
      m_ParentTree = null;
      m_PdfObject = new PdfDictObject();
      m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.StructTreeRoot);
      // Clearing runs ClearItems, which unregisters the items from the current idTree before a new
      // ID tree replaces it.
      m_K.Clear();
      m_PdfObject.Set(PdfName.Std.K, m_K);
      idTree = new StructElementMap();
      m_PdfObject.Set(PdfName.Std.IDTree, idTree);
      IsLoaded = false;
    }

    public EldeRaDocument Doc => m_StructParentsOwner.Doc;

    /// <summary>
    /// For each OBJR link whose /Obj reference has no wrapper yet, resolves it. If it is an
    /// annotation by /Type Annot, or by a known /Subtype when /Type is missing, wraps it and adds
    /// it to the page of the link's element. Otherwise a hanging-object warning is logged. Nested
    /// elements are handled recursively.
    /// </summary>
    private void CreateMCidsKids(StructTreeItemCollection items)
    {
      foreach (var item in items)
      {
        if (item is ObjrContentItemLink objrLink)
        {
          if (IPdfDictExt.TryGetValue(objrLink, PdfName.Std.Obj, out IPdfObject obj))
          {
            if (obj is IPdfRef objRef && Doc.FindObject(objRef.Ref.ObjID) == null &&
                objRef.TryResolve(out IPdfDict objDict, true))
            {
              bool isAnnot = false;
              PdfName type;
              if (objDict.TryGet(PdfName.Std.Type, out type, true))
                isAnnot = type == PdfName.Std.Annot;
              else if (objDict.TryGet(PdfName.Std.Subtype, out type, true))
                isAnnot = AnnotationBase.IsKnownSubtype(type);

              if (isAnnot)
              {
                var annot = PdfResolveHelpers.ResolveWrapperInline<AnnotationBase, IPdfDict>(Doc, objRef,
                  AnnotationBase.Create);
                if (annot != null)
                {
                  var page = objrLink.StructElement.DefaultPage;
                  if (page != null)
                  {
                    page.Annotations.AddQuietly(annot);
                    annot.pageList.Add(page);
                    // Success skips the warning; an annotation with no page, or one that cannot be
                    // wrapped, falls through to it.
                    continue;
                  }
                }
              }
              EldeRaDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
                string.Format(Strings.ParserHangingObjectInContentItem, objrLink.GetType().Name, objRef.Ref.ObjID)));
            }
          }
        }
        else if (item is StructElement structElem && structElem.HasItems)
          CreateMCidsKids(structElem.Items);
      }
    }

    #region Maps

    /// <summary>
    /// Checks for the key without reading it, unlike GetRoleMapDict, which returns a wrapper in any
    /// case.
    /// </summary>
    internal bool HasRoleMap => m_PdfObject.ContainsKey(PdfName.Std.RoleMap);

    internal PdfNameDictionary GetRoleMapDict()
    {
      // When /RoleMap is missing, the wrapper is built over a new empty dictionary through the
      // first factory.
      return PdfResolveHelpers.GetDictWrapper<PdfNameDictionary, IPdfDict>(m_PdfObject, PdfName.Std.RoleMap, Doc,
        () => new PdfNameDictionary(new PdfDict()), PdfNameDictionary.Create);
    }

    public IDictionary<string, string> RoleMap => GetRoleMapDict();

    public StructTreeItemCollection Items => m_K;

    /// <summary>
    /// An element-only view built on the same m_K list.
    /// </summary>
    public StructElementCollection Children => m_Children;

    internal bool HasClassMap => m_PdfObject.ContainsKey(PdfName.Std.ClassMap);

    internal AttrDictionary GetClassMapDict()
    {
      return PdfResolveHelpers.GetDictWrapper<AttrDictionary, IPdfDict>(m_PdfObject, PdfName.Std.ClassMap, Doc,
        () => new AttrDictionary(new PdfDict()), AttrDictionary.Wrap);
    }

    public IDictionary<string, AttrCollection> ClassMap => GetClassMapDict();

    /// <summary>
    /// Empties the kids and the existing maps; the Has checks keep Clear from reading a map that is
    /// absent.
    /// </summary>
    public void Clear()
    {
      m_K.Clear();
      if (HasClassMap)
        IPdfDictExt.Clear(GetClassMapDict());
      if (HasRoleMap)
        IPdfDictExt.Clear(GetRoleMapDict());
    }
    #endregion

    StructTreeRoot IStructTreeNode.GetStructTreeRoot() => this;
  }
}
