/*
 * Content item backed by a marked-content region on a page. Its paragraph and images are computed
 * on demand and held only through weak references, so they may be rebuilt after garbage
 * collection. TryGetParagraph reports a cached paragraph without computing one, while GetParagraph
 * and GetImages compute and re-cache a value whenever the reference is empty or collected.
 */
using GrapeCity.Documents.Pdf.TextMap;
using GrapeCity.Documents.OpenType;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
  internal abstract class ContentItem : ContentItemBase
  {
    internal LogicalStructureBuilder.MarkedContentItem Region;

    private WeakReference<ITextParagraph>  m_weakI;
    internal bool TryGetParagraph(out ITextParagraph paragraph)
    {
      if (m_weakI == null)
      {
        paragraph = null;
        return false;
      }
      else
        return m_weakI.TryGetTarget(out paragraph);
    }

    private WeakReference<ImageInfoCollection> m_weakImages;
    public IList<PdfImageInfo> GetImages()
    {
      if (m_weakImages != null && m_weakImages.TryGetTarget(out var r))
        return r;

      r = new ImageInfoCollection();
      AnnotationImageLocator.CollectImageLocations(
        Page, null, null, Region.Begin.Operators, r);

      m_weakImages = new WeakReference<ImageInfoCollection>(r);
      return r;
    }

    public ITextParagraph GetParagraph()
    {
      if (m_weakI != null && m_weakI.TryGetTarget(out var t))
        return t;

      t = LogicalStructureBuilder.GetContentItemParagraph(this);

      m_weakI = new WeakReference<ITextParagraph>(t);

      return t;
    }

    /// <summary>
    /// Returns an empty string when no paragraph is found for the region.
    /// </summary>
    public string GetText()
    {
      var t = GetParagraph();
      if (t == null)
        return string.Empty;

      return t.GetText();
    }
  }
}
