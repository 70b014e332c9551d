/*
 * Adapters expose the text, bounds and link data of different canvas text items through one
 * ITextItemAdapter interface. An adapter holds no item until Attach is called, and it can later be
 * attached to another item. Reading Text or BoundsF before the first Attach dereferences a null
 * item. Only the link adapter reports a hyperlink.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Tools;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
  internal abstract class TextItemAdapter<T> : ITextItemAdapter
    where T : CanvasItem
  {
    protected T _canvasItem;

    #region ITextItemAdapter Properties

    /// <inheritdoc />
    public abstract string Text { get; }

    /// <inheritdoc />
    public abstract RectangleF BoundsF { get; }

    /// <inheritdoc />
    public virtual bool IsHyperLink => false;

    /// <inheritdoc />
    public virtual string Link => null;

    /// <inheritdoc />
    public Rect Bounds => BoundsF.ToRect();
    #endregion

    /// <summary>
    /// Rejecting null means every property read after a successful Attach has an item to work with.
    /// </summary>
    public void Attach(T canvasItem)
    {
      if (canvasItem == null)
      {
        throw new System.ArgumentNullException(nameof(canvasItem));
      }

      _canvasItem = canvasItem;
    }
  }

  internal sealed class DrawTextTextItemAdapter : TextItemAdapter<DrawText>
  {
    #region Overrides of TextItemAdapter<DrawText>

    /// <inheritdoc />
    public override RectangleF BoundsF => _canvasItem.Bounds;

    /// <inheritdoc />
    public override string Text => _canvasItem.Text;
    #endregion
  }

  internal sealed class DrawText2TextItemAdapter : TextItemAdapter<DrawText2>
  {
    #region Overrides of TextItemAdapter<DrawText2>

    /// <inheritdoc />
    public override RectangleF BoundsF => _canvasItem.Bounds;

    /// <inheritdoc />
    public override string Text => _canvasItem.Text;

    #endregion
  }

  internal sealed class DrawTextLinkTextItemAdapter : TextItemAdapter<DrawTextLink>
  {
    #region Overrides of TextItemAdapter<DrawTextLink>

    /// <inheritdoc />
    public override RectangleF BoundsF => _canvasItem.Bounds;

    /// <inheritdoc />
    public override string Text => _canvasItem.Text;

    /// <inheritdoc />
    public override bool IsHyperLink => true;

    /// <inheritdoc />
    public override string Link => _canvasItem.Link;

    #endregion
  }

  /// <summary>
  /// TextOut items supply only a location, so the bounds get NaN width and height and only the
  /// position carries meaning.
  /// </summary>
  internal sealed class TextOutTextItemAdapter : TextItemAdapter<TextOut>
  {
    #region Overrides of TextItemAdapter<TextOut>

    /// <inheritdoc />
    public override RectangleF BoundsF => new RectangleF(_canvasItem.Location, new SizeF(float.NaN, float.NaN));

    /// <inheritdoc />
    public override string Text => _canvasItem.Text;
    #endregion
  }
}
