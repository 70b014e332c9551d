using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Wrappers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO.Compression;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
  /// <summary>
  /// Represents a collection of <see cref="PdfImageHandler"/> elements.
  /// </summary>
  public class PdfImageHandlerCollection : KeyedCollection<IImage, PdfImageHandler>
  {
    private EldeRaDocument _Doc;

    /// <summary>
    /// Collections are created by the owning document and serve that one document only.
    /// </summary>
    internal PdfImageHandlerCollection(EldeRaDocument doc)
    {
      _Doc = doc;
    }

    /// <summary>
    /// Gets the key of the specified element.
    /// </summary>
    /// <param name="item">The element of the collection.</param>
    /// <returns>The key of the element.</returns>
    protected override IImage GetKeyForItem(PdfImageHandler item)
    {
      return item.Image;
    }

    /// <summary>
    /// If the collection contains a <see cref="PdfImageHandler"/> for the image, returns it in <paramref name="handler"/> and true, otherwise sets it to null and returns false.
    /// </summary>
    /// <param name="image"></param>
    /// <param name="handler">The corresponding image handler.</param>
    /// <returns>True if the handler was found.</returns>
    public bool TryGetImageHandler(IImage image, out PdfImageHandler handler)
    {
      // The base dictionary is created only after the first add, so an empty collection has none
      // and a lookup must not touch it.
      if (Dictionary == null)
      {
        handler = null;
        return false;
      }
      return Dictionary.TryGetValue(image, out handler);
    }

    /// <summary>
    /// Gets a <see cref="PdfImageHandler"/> instance for the given <see cref="IImage"/>.
    /// </summary>
    /// <param name="image"></param>
    /// <returns>PdfImageHandler.</returns>
    public PdfImageHandler GetImageHandler(IImage image)
    {
      PdfImageHandler handler;
      // One handler per image: a handler is created and added only when none exists, so repeated
      // calls for the same image return the same handler and its PDF object.
      if (Dictionary == null || !Dictionary.TryGetValue(image, out handler))
      {
        handler = new PdfImageHandler(this, image);
        Add(handler);
      }
      return handler;
    }

    /// <summary>
    /// Hub document.
    /// </summary>
    public EldeRaDocument Doc
    {
      get { return _Doc; }
    }
  }
}
