// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	using System.Drawing;

	using Document.Section;

	/// <summary>
	/// Exposes a canvas item's text and bounds through ITextItemAdapter. Attach must run before any
	/// member is read, because the subclasses dereference _canvasItem, which starts out null.
	/// Attach replaces the held item, so one adapter can be pointed at successive items.
	/// </summary>
	internal abstract class TextItemAdapter<T> : ITextItemAdapter where T: CanvasItem
	{
		protected T _canvasItem;

		public abstract string Text { get; }

		public abstract RectangleF BoundsF { get; }

		/// <summary>
		/// Recomputed from BoundsF on every read, so it always reflects whichever item is attached
		/// at that moment.
		/// </summary>
		public GrapeCity.Viewer.Common.Rect Bounds => BoundsF.ToRect();

		/// <summary>
		/// These defaults mark the item as plain text with no link; only the link adapter overrides
		/// them.
		/// </summary>
		public virtual bool IsHyperLink => false;

		public virtual string Link => null;

		[System.Diagnostics.CodeAnalysis.SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "No need.")]
		public void Attach(T canvasItem)
		{
			if (canvasItem == null)
				throw new System.ArgumentNullException(nameof(canvasItem));

			_canvasItem = canvasItem;
		}
	}

	internal sealed class DrawTextTextItemAdapter : TextItemAdapter<DrawText>
	{
		public override RectangleF BoundsF => _canvasItem.Bounds;

		public override string Text => _canvasItem.Text;
	}

	internal sealed class DrawText2TextItemAdapter : TextItemAdapter<DrawText2>
	{
		public override RectangleF BoundsF => _canvasItem.Bounds;

		public override string Text => _canvasItem.Text;
	}

	internal sealed class DrawTextLinkTextItemAdapter : TextItemAdapter<DrawTextLink>
	{
		public override RectangleF BoundsF => _canvasItem.Bounds;

		public override string Text => _canvasItem.Text;

		public override bool IsHyperLink => true;

		public override string Link => _canvasItem.Link;
	}

	internal sealed class TextOutTextItemAdapter : TextItemAdapter<TextOut>
	{
		/// <summary>
		/// TextOut supplies only a location, so width and height are NaN: X and Y are valid, but
		/// there is no usable size.
		/// </summary>
		public override RectangleF BoundsF => new RectangleF(_canvasItem.Location, new SizeF(float.NaN, float.NaN));

		public override string Text => _canvasItem.Text;
	}
}
