using System.Drawing;
using System;
using System.Linq;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	/// <summary>
	/// Interface for renderer by graphics
	/// </summary>
	public interface IGraphicsRenderer
	{
		/// <summary>
		/// Renders page to given graphics with resolution 96dpi.
		/// </summary>
		void Render(Graphics graphics);
	}
}

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// Document format.
	/// </summary>
	public enum DocumentFormat
	{
		/// <summary>
		/// rpx.
		/// </summary>
		Rpx,
		/// <summary>
		/// rdf.
		/// </summary>
		Rdf,
		/// <summary>
		/// rdlx.
		/// </summary>
		Rdlx
	}

	/// <summary>
	/// Defines space of the device on which the document should be displayed
	/// </summary>
	[Flags]
	public enum DeviceKind
	{
		/// <summary>
		/// Document will be displayed on the screen
		/// </summary>
		Screen = 1,
		/// <summary>
		/// Document will be displayed on the paper (printed)
		/// </summary>
		Paper = 2,
		/// <summary>
		/// Document will be exported to some format
		/// </summary>
		Export = 4
	}

	/// <summary>
	/// Interface for service accepting raw data to load document from.
	/// </summary>
	public interface ILoadableFromFileAndStream
	{
		/// <summary>
		/// Loads the document from the given file.
		/// </summary>
		void LoadFromFile(System.IO.FileInfo f);
		/// <summary>
		/// Loads the document from the stream; relative references have no base Uri to resolve
		/// against.
		/// </summary>
		void LoadFromStream(System.IO.Stream s);

		/// <summary>
		/// Loads the document from the stream, with specified base Uri
		/// </summary>
		/// <param name="baseUri">the base uri to resolve relative uris (f.e. external resources)</param>
		void LoadFromStream(System.IO.Stream s, Uri baseUri);
	}

	/// <summary>
	/// Interface for document loader.
	/// </summary>
	public interface IDocumentLoader
	{
		/// <summary>
		/// Loads the document into the given target.
		/// </summary>
		void Load(ILoadableFromFileAndStream obj);
		/// <summary>
		/// Gets the format this loader reads, which selects the report model to create.
		/// </summary>
		DocumentFormat DocumentFormat { get; }
	}

	/// <summary>
	/// Interface for document renderer.
	/// </summary>
	public interface IDocumentRenderer
	{
		/// <summary>
		/// Renders the page at the given zero-based index into a page view.
		/// </summary>
		PageView RenderPage(int index);
	}

	/// <summary>
	/// Provides services depending on specific GUI environment.
	/// </summary>
	public interface IApplicationContext
	{
		/// <summary>
		/// Creates an empty report model for the given document format.
		/// </summary>
		Model.ReportModelBase CreateReport(DocumentFormat format);
		/// <summary>
		/// Creates a renderer for the document.
		/// </summary>
		IDocumentRenderer CreateRenderer(Model.DocumentModel document);
		/// <summary>
		/// Creates a renderer for the document targeting the given device; DeviceKind is a flags
		/// enum, so values may be combined.
		/// </summary>
		IDocumentRenderer CreateRenderer(Model.DocumentModel document, DeviceKind device);
		/// <summary>
		/// Gets the container through which services are shared.
		/// </summary>
		IServiceContainer ServiceContainer { get; }
		/// <summary>
		/// Gets the synchronization context used to marshal work back to the GUI thread.
		/// </summary>
		System.Threading.SynchronizationContext Context { get; }
	}

	/// <summary>
	/// Provides document renderers.
	/// </summary>
	public interface IDocumentRendererFactory
	{
		/// <summary>
		/// Creates a renderer for the document within the given application context.
		/// </summary>
		IDocumentRenderer Create(IApplicationContext context, Model.DocumentModel document);
		/// <summary>
		/// Creates a renderer for the document and target device within the given application
		/// context.
		/// </summary>
		IDocumentRenderer Create(IApplicationContext context, Model.DocumentModel document, DeviceKind device);
	}

	/// <summary>
	/// Interface for document renderer that is capable of rendering pages in different resolutions.
	/// </summary>
	public interface IRasteredRenderer : IDocumentRenderer
	{
		/// <summary>
		/// Renders the page scaled by the given screen DPI factor relative to the base resolution.
		/// </summary>
		PageView RenderPage(int index, double screenDpiFactor);
	}

	/// <summary>
	/// Interface for page view that depends on resolution it is rendered to.
	/// </summary>
	public interface IRasteredPageView
	{
		/// <summary>
		/// Gets the resolution the page was rendered at, as a horizontal and vertical pair.
		/// </summary>
		Point Resolution { get; }
	}
	/// <summary>
	/// Interface of page views with orientation.
	/// </summary>
	public interface IOrientedPageView
	{
		/// <summary>
		/// Orientation of page view.
		/// </summary>
		Model.PageSetup.Orientation? Orientation { get; }
	}
}
