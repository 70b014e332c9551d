/*
 * A node of the recognized logical structure tree. Each Element wraps a structure element and
 * holds one ordered list that mixes child Elements and content items, filled recursively by Build.
 * Children and ContentItems are read-only typed views over that same list, and the Find methods
 * walk it depth-first. Paragraphs and images are computed by LogicalStructureBuilder on first
 * request and cached behind weak references, so they may be recomputed after garbage collection.
 */
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.TextMap;
using GrapeCity.Documents.OpenType;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
  public class Element : LogicalStructureItem, ILogicalStructureNode
  {
    private ILogicalStructureNode m_Parent;
    private List<LogicalStructureItem> m_Items;
    private Common.ReadOnlyListWrapper<LogicalStructureItem, Element> m_Children;
    private Common.ReadOnlyListWrapper<LogicalStructureItem, ContentItemBase> m_ContentItems;

    /// <summary>
    /// The constructor seeds this with an empty reference, so TryGetParagraphs returns false until
    /// GetParagraphs has run.
    /// </summary>
    private WeakReference<IList<ITextParagraph>> m_weakP;
    internal bool TryGetParagraphs(out IList<ITextParagraph> paragraphs)
    {
      if (m_weakP == null)
      {
        paragraphs = null;
        return false;
      }
      else
        return m_weakP.TryGetTarget(out paragraphs);
    }

    internal Element(ILogicalStructureNode parent, StructElement structElement)
    {
      m_Parent = parent;
      m_StructureItem = structElement;
      m_weakP = new WeakReference<IList<ITextParagraph>>(null);
    }

    public string Type
    {
      get
      {
        var se = StructElement;
        if (se != null)
          return se.Type;
        return string.Empty;
      }
    }

    /// <summary>
    /// Null when the parent node is not an Element, for example the LogicalStructure itself.
    /// </summary>
    public Element Parent => m_Parent as Element;

    /// <summary>
    /// Resolved by asking the parent chain until a node returns itself; null when the parent is
    /// null.
    /// </summary>
    public LogicalStructure LogicalStructure => m_Parent?.GetLogicalStructure();

    LogicalStructure ILogicalStructureNode.GetLogicalStructure()
    {
      return m_Parent?.GetLogicalStructure();
    }

    public StructElement StructElement => (StructElement)m_StructureItem;

    public bool HasItems => m_Items != null && m_Items.Count > 0;

    /// <summary>
    /// Created on first access, so reading Items allocates an empty list; HasItems tests without
    /// allocating.
    /// </summary>
    public List<LogicalStructureItem> Items
    {
      get
      {
        if (m_Items == null)
          m_Items = new List<LogicalStructureItem>();
        return m_Items;
      }
    }


    public bool HasChildren => m_Items != null && LogicalStructure.HasItemOfType<Element>(m_Items);
    /// <summary>
    /// The wrapper is created once, over m_Items as it stands at that moment, and then reused.
    /// </summary>
    public IReadOnlyList<Element> Children
    {
      get
      {
        if (m_Children == null)
          m_Children = new Common.ReadOnlyListWrapper<LogicalStructureItem, Element>(m_Items);
        return m_Children;
      }
    }


    public bool HasContentItems => m_Items != null && LogicalStructure.HasItemOfType<ContentItemBase>(m_Items);
    public IReadOnlyList<ContentItemBase> ContentItems
    {
      get
      {
        if (m_ContentItems == null)
          m_ContentItems = new Common.ReadOnlyListWrapper<LogicalStructureItem, ContentItemBase>(m_Items);
        return m_ContentItems;
      }
    }

    /// <summary>
    /// Depth-first search in item order. Each content item is tested with callback, and when
    /// recursive is true a child element is searched in place before its later siblings. Returns
    /// the first match, or null. Elements themselves are never passed to callback.
    /// </summary>
    public ContentItemBase FindContentItem(Func<ContentItemBase, bool> callback, bool recursive = true)
    {
      return FindInternal(this);

      ContentItemBase FindInternal(Element el)
      {
        if (el.HasItems)
        {
          foreach (var it in el.m_Items)
          {
            if (it is ContentItemBase ci)
            {
              if (callback(ci))
                return ci;
            }
            else if (it is Element e)
            {
              if (recursive)
              {
                var found = FindInternal(e);
                if (found != null)
                  return found;
              }
            }
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Pre-order search in which each child element is tested before its descendants. Descendants
    /// are searched only when recursive is true, and this element itself is never tested.
    /// </summary>
    public Element FindChild(Func<Element, bool> callback, bool recursive = true)
    {
      if(!HasItems)
        return null;
      return FindInternal(m_Items);

      Element FindInternal(List<LogicalStructureItem> items)
      {
        foreach (var it in items)
        {
          if (it is Element e)
          {
            if (callback(e))
              return e;
            if (recursive && e.HasItems)
            {
              var found = FindInternal(e.m_Items);
              if (found != null)
                return found;
            }
          }
        }
        return null;
      }
    }

    public IList<PdfImageInfo> GetImages()
    {
      if (m_weakIs != null && m_weakIs.TryGetTarget(out var r))
        return r;

      r = LogicalStructureBuilder.CollectStructureContent(this);

      m_weakIs = new WeakReference<ImageInfoCollection>(r);

      return r;
    }

    private WeakReference<ImageInfoCollection> m_weakIs;

    public IList<ITextParagraph> GetParagraphs()
    {
      if (m_weakP != null)
      {
        if(m_weakP.TryGetTarget(out var p))
          return p;
      }

      // A null result is also stored, but TryGetTarget then fails, so the next call recomputes it.
      var paragraphs = LogicalStructureBuilder.GetParagraphs(this);

      m_weakP = new WeakReference<IList<ITextParagraph>>(paragraphs);

      return paragraphs;
    }

    #region GetText
    /// <summary>
    /// Skips null or empty paragraph texts and separates the rest with newlines. For example, "A",
    /// "", "B" gives "A", a newline, then "B".
    /// </summary>
    public string GetText()
    {
      IList<ITextParagraph> paragraphs = GetParagraphs();
      if (paragraphs == null)
        return string.Empty;
      StringBuilder sb = new StringBuilder();
      foreach (var p in paragraphs)
      {
        var s = p.GetText();
        if (!string.IsNullOrEmpty(s))
        {
          if (sb.Length > 0)
            sb.AppendLine();
          sb.Append(s);
        }
      }
      return sb.ToString();
    }
    #endregion

    /// <summary>
    /// Prefixes the types of all ancestor Elements, so a P inside Sect inside Document gives
    /// "Document.Sect.P".
    /// </summary>
    public string GetFullType()
    {
      string fullType = Type;
      for (Element p = Parent; p != null; p = p.Parent)
        fullType = p.Type + "." + fullType;
      return fullType;
    }

    #region static
    /// <summary>
    /// Content links become items through ContentItemBase.Create and are dropped when it returns
    /// null. Nested structure elements become child Elements, other item kinds are skipped, and
    /// source order is kept.
    /// </summary>
    internal static Element Build(ILogicalStructureNode parent, StructElement structElement, LogicalStructureBuilder recognitionInfo)
    {
      var element = new Element(parent, structElement);

      if (structElement.HasItems)
      {
        foreach (var si in structElement.Items)
        {
          if(si is ContentItemLink cili)
          {
            var ci = ContentItemBase.Create(element, cili, recognitionInfo);
            if (ci == null)
              continue;

            element.Items.Add(ci);

            continue;
          }
          else if (si is StructElement se)
          {
            var e = Build(element, se, recognitionInfo);

            if (e != null)
              element.Items.Add(e);
          }
          else
            continue;
        }
      }

      return element;
    }
    #endregion
  }
}
