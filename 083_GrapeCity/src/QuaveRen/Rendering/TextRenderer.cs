using System;
using System.IO;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// Responsible for rendering text of text items.
	/// </summary>
	[SmartAssembly.Attributes.DoNotObfuscate]
    internal sealed class TextRenderer : Extensibility.Rendering.ITextRenderer
	{
		/// <summary>
		/// One shared instance is returned for every text item, so the renderer must not hold any
		/// per-call state.
		/// </summary>
		private static readonly TextRenderer _theRenderer = new TextRenderer();

		/// <summary>
		/// Constructs the instance of <see cref="TextRenderer" />
		/// </summary>
		public TextRenderer()
		{
		}

		/// <summary>
		/// Gets the intrinsic text renderer.
		/// </summary>
		/// <param name="forComponent">The component, for which to get the intrinsoc renderer.</param>
		/// <returns>The renderer for text items; otherwise, null.</returns>
		public static Extensibility.Rendering.ITextRenderer? GetIntrinsicRenderer(Extensibility.Rendering.Components.IReportItem forComponent)
		{
			// Only text items get this renderer, and for any other kind of item the method returns
			// null.
			if (forComponent is Extensibility.Rendering.Components.ITextItem)
				return _theRenderer;
			return null;
		}

		/// <summary>
		/// Renders the text content of the specified component into
		/// the supplied <see cref="StringWriter"/>.
		/// </summary>
		/// <param name="stringWriter">The <see cref="StringWriter"/>
		/// that will receive the text.</param>
		/// <param name="reportItem">The <see cref="Extensibility.Rendering.Components.IReportItem"/> to render.</param>
		public void Render(System.IO.StringWriter stringWriter, Extensibility.Rendering.Components.IReportItem reportItem)
		{
			RenderItemRange(stringWriter, reportItem, null, null);
		}

		/// <summary>
		/// Renders the text content of the specified component into
		/// the supplied <see cref="StringWriter"/>.
		/// </summary>
		/// <param name="stringWriter">The <see cref="StringWriter"/>
		/// that will receive the text.</param>
		/// <param name="reportItem">The <see cref="Extensibility.Rendering.Components.IReportItem"/> to render.</param>
		/// <param name="bookmarkService">The <see cref="Extensibility.Rendering.Components.ToC.IBookmarkService"/> which provides access
		/// to bookmarks resolving.</param>
		public void Render(System.IO.StringWriter stringWriter, Extensibility.Rendering.Components.IReportItem reportItem, Extensibility.Rendering.Components.ToC.IBookmarkService bookmarkService)
		{
			RenderItemRange(stringWriter, reportItem, null, bookmarkService);
		}

		/// <summary>
		/// Renders the text content of the specified layout area into
		/// the supplied <see cref="StringWriter"/>.
		/// </summary>
		/// <param name="stringWriter">The <see cref="StringWriter" />
		/// that will receive the text.</param>
		/// <param name="area">The <see cref="Extensibility.Layout.ILayoutArea"/> with text content.</param>
		public void Render(StringWriter stringWriter, Extensibility.Layout.ILayoutArea area)
		{
			if (area == null)
			{
				// The return that follows keeps a null area from being dereferenced if
				// RaiseException returns without throwing.
				Diagnostics.DiagContext.RaiseException("Invalid argument",
					new ArgumentNullException(nameof(area)));
				return;
			}
			RenderItemRange(stringWriter, null, area.ContentRange, null);
		}

		/// <summary>
		/// Renders the text content of the specified layout area into
		/// the supplied <see cref="StringWriter"/>.
		/// </summary>
		/// <param name="stringWriter">The <see cref="StringWriter" />
		/// that will receive the text.</param>
		/// <param name="area">The <see cref="Extensibility.Layout.ILayoutArea"/> with text content.</param>
		/// <param name="bookmarkService">The <see cref="Extensibility.Rendering.Components.ToC.IBookmarkService"/> which provides access
		/// to bookmarks resolving.</param>
		public void Render(StringWriter stringWriter, Extensibility.Layout.ILayoutArea area, Extensibility.Rendering.Components.ToC.IBookmarkService bookmarkService)
		{
			if (area == null)
			{
				Diagnostics.DiagContext.RaiseException("Invalid argument",
					new ArgumentNullException(nameof(area)));
				return;
			}
			RenderItemRange(stringWriter, null, area.ContentRange, bookmarkService);
		}

		private static void RenderItemRange(StringWriter stringWriter, Extensibility.Rendering.Components.IReportItem? reportItem, Extensibility.Layout.IContentRange? range, Extensibility.Rendering.Components.ToC.IBookmarkService? bookmarkService)
		{
			if (stringWriter == null)
			{
				Diagnostics.DiagContext.RaiseException("Invalid argument",
					new ArgumentNullException(nameof(stringWriter)));
				return;
			}
			if (reportItem == null && range == null)
			{
				Diagnostics.DiagContext.RaiseException("Invalid arguments",
					new ArgumentException());
				return;
			}
			// When no item is given, the content range must not be null, because its owner becomes
			// the item that is rendered.
			if (reportItem == null)
				reportItem = range!.Owner;

			if (reportItem is Extensibility.Rendering.Components.ITextItem item)
			{
				// A text content range supplies its own part of the text; without one, the whole
				// content value of the item is used.
				var textContent = range as Extensibility.Layout.ITextContentRange;
				var text = textContent == null ? item.ContentValue : textContent.Text;

				// A contents-page entry gets its page number only when its style displays one and
				// a bookmark service has been supplied.
				if (reportItem is Extensibility.Rendering.Components.ITocItem toc && toc.TocLevel.Style.DisplayPageNumber && !(bookmarkService is null))
				{
					var page = bookmarkService.ResolvePageNumber(toc.Action.BookmarkLink!);
					// The text keeps its trailing three-character marker until a page is resolved,
					// so "Intro ???" with page 5 becomes "Intro 5".
					if (page != null && text.EndsWith("???"))
						text = text.Substring(0, text.Length - 3) + page;
				}
				stringWriter.Write(text);
				return;
			}
			// Items that are not text items are only traced, and nothing is written to the writer
			// for them.
			Diagnostics.DiagContext.Layout.TraceError("There is no intrinsic renderer for item '{0}'", reportItem.ToString()!);
		}
	}
}
