using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	/// <summary>
	/// Factory for producing instances of <see cref="IContainingBlock"/>.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class ContainingBlockFactory
	{
		/// <summary>
		/// Creates a <see cref="IContainingBlock"/> hierarchy from an html string and a size.
		/// </summary>
		/// <param name="html">Html source that defines the element hierarchy.</param>
		/// <param name="resourceLocator">Html elements may reference resources.
		/// This defines how to fetch those resources.</param>
		/// <param name="metricsProvider"> Provides the text and glyph metrics for the hierarchy.</param>
		/// <param name="imageLocator">A service used to decode images referenced in the style/content.</param>
		/// <param name="size">The size of the available width/height for the root containing block.</param>
		/// <returns>The root of the element hierarchy built from the Html.</returns>
		public static IContainingBlock Create(string html, ResourceLocator resourceLocator, ITextMetricsProvider metricsProvider,
			IImageLocatorService imageLocator, Func<SizeF> size)
		{
			try
			{
				var document = HtmlDocumentReader.FromString(html);
				document.ResourceLocator = resourceLocator;
				// The body is matched by local name, so any namespace on it is ignored. The root
				// box is always built from body and never from the document root.
				var body = document.SelectSingleNode("//*[local-name()='body']") as StyledElement;
				if (body == null) return null;

				var container = new InitialContainingBlock(size);
				return new LayoutBox2(body, container, new RenderContext2(new FontInfoResolver(), metricsProvider, imageLocator));
			}
			catch (EntityXmlException exception)
			{
				throw new FormattedTextException(exception);
			}
		}

		/// <summary>
		/// Root container with no parent and no children. Its size is read from the delegate on
		/// every access, so it always follows the latest available size.
		/// </summary>
		private sealed class InitialContainingBlock : ContainerBox
		{
			private readonly System.Func<SizeF> _size;
			public InitialContainingBlock(Func<SizeF> size)
			{
				_size = size;
			}

			/// <summary>
			/// The delegate is called twice per access, once for width and once for height. It
			/// should therefore return the same size each time within a single read.
			/// </summary>
			public SizeF ChildSize => new SizeF(_size().Width, _size().Height);
			public SizeF MaxSize => new SizeF(_size().Width, _size().Height);
			public ContainerBox Parent => null;
			public IList<LayoutBox> Children => null;
			public System.Drawing.PointF CurrentOffset => System.Drawing.PointF.Empty;
		}
	}
}
