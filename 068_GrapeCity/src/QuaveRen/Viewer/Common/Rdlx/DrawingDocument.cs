/*
 * Records report pages once and replays them on demand. Every page from AddPage shares this
 * document's bookmark service and its single image store, but each page owns its own
 * interactivity. A page's CreateCanvas returns a recording canvas backed by a memory stream and
 * sets Render to replay those bytes onto a target canvas. Until CreateCanvas runs, Render draws
 * nothing.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	internal class DrawingDocument
	{
		private readonly BookmarkService _bookmarkService;

		private readonly MetaCanvas.Images _images;

		public DrawingDocument(BookmarkService bookmarkService)
		{
			_bookmarkService = bookmarkService;
			_images = new MetaCanvas.Images();
		}

		public IDrawingPage AddPage()
		{
			return new DrawingPage(this);
		}

		internal class DrawingPage : IDrawingPage
		{
			private readonly DrawingDocument _document;

			private readonly PageInteractivity _pageInteractivity;

			private Action<IDrawingCanvas, TargetDeviceKind> _draw;

			public DrawingPage(DrawingDocument document)
			{
				_pageInteractivity = new PageInteractivity();
				_document = document;
			}

			public IMetaDrawingCanvas CreateCanvas()
			{
				MetaCanvas.DelayedContent delayed = new MetaCanvas.DelayedContent();
				MemoryStream pageMemoryStream = new MemoryStream();
				MetaCanvas result = MetaCanvas.FromStream(pageMemoryStream, delayed, _document._images, _pageInteractivity);
				_draw = delegate(IDrawingCanvas canvas, TargetDeviceKind deviceKind)
				{
					// Each Render copies the bytes recorded so far into a fresh stream at position
					// zero, so a page can be replayed many times. The replay uses the same
					// delayed-content object and image store that the recording canvas used.
					using (MemoryStream stream = new MemoryStream(pageMemoryStream.ToArray()))
					{
						canvas.DrawMetaStream(stream, delayed, _document._images, deviceKind, _document._bookmarkService);
					}
				};
				return result;
			}

			public IPageInteractivity Interactivity => _pageInteractivity;

			public void Render(IDrawingCanvas canvas, TargetDeviceKind deviceKind)
			{
				_draw?.Invoke(canvas, deviceKind);
			}
		}
	}
}
