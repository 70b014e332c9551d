/*
 * Holds the per-export state shared by the Word page renderers: the output writer, settings,
 * layout tree, renderer lookup, image services, and the z-index and bookmark maps. The constructor
 * checks its arguments and opens the primary stream, with the HTML MIME type when MHT output is on
 * and the Word type otherwise, both using the "doc" extension. It wraps that stream in a UTF-8
 * WordHtmlWriter, so a new instance is ready to write. The image locator and ImageManager are
 * created on first access, and Dispose closes the writer only once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Export.Word.Page.Renderers;
using GrapeCity.QuaveRen.Export.Word.Rdl;
using GrapeCity.QuaveRen.PageReportModel;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Export.Word.Page.Tools
{
	/// <summary>
	/// This class contains the common data for rendering the report in Word format
	/// </summary>
	internal sealed class WordRendererContext : IDisposable
	{
		#region Private variables

		private IImageLocatorService _imageLocator;
		private ImageManager _imageManager;
		private TargetDeviceKind _target;
		private bool _isDisposed;

		/// <summary>
		/// Per-area z-index values, shared with callers through ZIndexes.
		/// </summary>
		private readonly Dictionary<ILayoutArea, int> _zIndexes = new Dictionary<ILayoutArea, int>();
		#endregion

		#region Constants

		private const string MimeTypeWord = "application/word";
		private const string MimeTypeHtml = "text/html";
		private const string FileExtension = "doc";

		#endregion


		#region Public properties
		public StreamProvider StreamProvider { get; private set; }
		public WordHtmlWriter WordHtmlWriter { get; private set; }
		public Settings WordSettings { get; private set; }
		public ILayoutTree Layout { get; private set; }
		public IRenderersFactory RenderersFactory { get; private set; }
		public ITextMetricsProvider MetricsProvider { get; private set; }

		/// <summary>
		/// Master report's locator, fetched on first use and cached. A null result is not cached,
		/// so the lookup runs again on the next access.
		/// </summary>
		private IImageLocatorService ImageLocator
		{
			get
			{
				if (_imageLocator == null)
				{
					_imageLocator = Layout.MasterReport.GetService(typeof(IImageLocatorService)) as IImageLocatorService;
				}
				return _imageLocator;
			}
		}

		/// <summary>
		/// Prefers the item's own locator service. It falls back to the master report's locator
		/// when the item is null, offers no such service, or throws NotSupportedException.
		/// </summary>
		public IImageLocatorService GetImageLocator(ILayoutArea area)
		{
			try
			{
				var idrs = area.ReportItem;
				return 
					idrs?.GetService(typeof(IImageLocatorService)) as IImageLocatorService 
					?? ImageLocator;
			}
			catch (NotSupportedException) // Image of the group header is not supported.
			{
				return ImageLocator;
			}
		}

		public ImageManager ImageManager
		{
			get
			{
				if (_imageManager == null)
				{
					_imageManager = new ImageManager();
				}
				return _imageManager;
			}
		}

		public Dictionary<ILayoutArea, int> ZIndexes => _zIndexes;

		public BookmarkService BookmarkService { get; set; }

		#endregion

		#region Constructors, destructors

		public WordRendererContext(StreamProvider streams, Settings settings, ILayoutTree layout, IRenderersFactory renderersFactory, ITextMetricsProvider metricsProvide)
		{
			if (streams == null)
			{
				throw new ArgumentNullException("streams");
			}
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			if (layout == null)
			{
				throw new ArgumentNullException("layout");
			}

			StreamProvider = streams;
			WordSettings = settings;
			Layout = layout;
			RenderersFactory = renderersFactory;
			MetricsProvider = metricsProvide;

			StreamInfo stream;
			if (WordSettings.UseMhtOutput)
			{
				stream = StreamProvider.CreatePrimaryStream(MimeTypeHtml, FileExtension);
			}
			else
			{
				stream = StreamProvider.CreatePrimaryStream(MimeTypeWord, FileExtension);
			}

			// A missing stream, or one that opens as null, raises InvalidOperationException before
			// any writer is created.
			if (stream == null)
			{
				throw new InvalidOperationException();
			}

			// open stream
			Stream str = stream.OpenStream();
			if (str == null)
			{
				throw new InvalidOperationException();
			}
			StreamWriter sw = new StreamWriter(str, Encoding.UTF8); // try to convert to text with encoding UTF-8
			WordHtmlWriter = new WordHtmlWriter(sw);

			// Maps each layout area to its bookmark id from the ".Bookmarks" metadata entry. The
			// map is empty when there is no metadata or the entry is not an IMetadataDictionary.
			// ToDictionary throws if the same area appears twice.
			var t = layout.MetadataDictionary?[".Bookmarks"] as IMetadataDictionary;
			TocBookmarks = t?.ToDictionary(e => e.LayoutArea, e=>e.ID) ?? new Dictionary<ILayoutArea, string>();
			_target = settings.Target;
			// Wraps the supplied factory; GetRenderer delegates all renderer lookups to this
			// wrapper.
			Renderers = new RenderersFactory(renderersFactory);
			RenderAfterPage = new Dictionary<ILayoutArea, string>();
		}

		public IDictionary<ILayoutArea, string> TocBookmarks { get; private set; }

		public Dictionary<ILayoutArea, string> RenderAfterPage { get; private set; }

		#endregion

		private RenderersFactory Renderers { get; set; }

		public ReportItemRenderer GetRenderer(ILayoutArea area, TargetDeviceKind target)
		{
			return Renderers.GetRenderer(area, target);
		}

		#region Helpers

		public TargetDeviceKind Target
		{
			get { return _target; }
		}

		public int InTableCount { get; set; }

		#endregion

		#region IDisposable implementation

		public void Dispose()
		{
			// Repeated calls return here, so the writer is closed only once.
			if (_isDisposed)
			{
				return;
			}

			if (WordHtmlWriter != null)
			{
				WordHtmlWriter.Close();
			}

			_isDisposed = true;
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Makes toUri relative to the primary stream's URI when that URI is absolute; otherwise it
		/// returns toUri's text unchanged.
		/// </summary>
		internal string GetRelativeUri(Uri toUri)
		{
			Uri fromUri = StreamProvider.GetPrimaryStream().Uri;
			if (fromUri.IsAbsoluteUri)
			{
				return fromUri.MakeRelativeUri(toUri).ToString();
			}
			else
			{
				return toUri.ToString();
			}
		}


		#endregion


	}
}
