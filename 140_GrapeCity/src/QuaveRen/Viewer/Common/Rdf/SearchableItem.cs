/*
 * Searchable text item that takes its index, bounds and text from a text item adapter, copying the
 * text once when constructed.
 */
using System;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
  internal sealed class SearchableItem : TextItem
  {
    private readonly string _text;

    public SearchableItem(int itemIndex, ITextItemAdapter textItemAdapter) : base(itemIndex, GetBounds(textItemAdapter))
    {
      _text = textItemAdapter.Text;
    }

    /// <summary>
    /// Runs as part of the base-constructor call, so a null adapter throws ArgumentNullException
    /// before the constructor body reads Text.
    /// </summary>
    private static Rect GetBounds(ITextItemAdapter textItemAdapter)
    {
      if (textItemAdapter == null)
      {
        throw new ArgumentNullException(nameof(textItemAdapter));
      }

      return textItemAdapter.Bounds;
    }

    #region TextItem Properties

    /// <inheritdoc />
    public override string Text => _text;

    #endregion
  }
}
