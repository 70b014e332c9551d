using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using System;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Export.Svg;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Export.Svg.Page
{
	///<summary> 
	///Represents a set of settings that control behavior of the <see cref="SvgPageFactory"/>.
	///</summary>
	public class SvgPageFactorySettings
	{
		///<summary>
		///Gets or sets whether the text must be converted to 
		///path elements in the created SVG page.
		///</summary>
		public bool DrawTextAsPath
		{
			get;
			set;
		}

		///<summary>
		///Gets or sets the text wrapping algorithm.
		///</summary>
		public LineBreakingAlgorithm LineBreakingAlgorithm
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Provides factory methods for creating <see cref="SvgDocumentPage"/>.
	/// </summary>
	public class SvgPageFactory
	{
		private readonly IFontsFactory _fonts;
		private readonly GrapeCity.QuaveRen.Core.Export.Svg.Internal.SvgInteractivityRenderer _interactivityRenderer;
		private readonly GrapeCity.QuaveRen.Drawing.Core.ImageManager _images;
		private readonly SvgPageFactorySettings _settings;

		/// <summary>
		/// Initializes a new instance of the <see cref="SvgPageFactory"/> class.
		/// </summary>
		/// <param name="fonts">A <see cref="IFontsFactory"/> instance that provides
		///  all the fonts used during execution of any methods of the class.</param>
		/// <param name="linkProvider">A <see cref="ILinkProvider"/> instance that
		///  provides all the interactive functionality to the SVG pages during use of any methods of the class.</param>
		/// <param name="imageManager">An <see cref="GrapeCity.QuaveRen.Drawing.Core.ImageManager"/> instance that provides
		///  the images used during execution of any methods of the class.</param>
		/// <param name="settings">A <see cref="SvgPageFactorySettings"/> instance
		/// that provides all the settings of the class.</param>
		public SvgPageFactory(
			IFontsFactory fonts,
			ILinkProvider linkProvider,
			GrapeCity.QuaveRen.Drawing.Core.ImageManager imageManager,
			SvgPageFactorySettings settings)
		{
			_fonts = fonts;
			_interactivityRenderer = new GrapeCity.QuaveRen.Core.Export.Svg.Internal.SvgInteractivityRenderer(linkProvider);
			_images = imageManager;
			_settings = settings;
		}

		/// <summary>
		/// Gets the <see cref="IFontsFactory"/> instance, 
		/// that was used for constructing this class.
		/// </summary>
		public IFontsFactory Fonts => _fonts;

		/// <summary>
		/// Gets the <see cref="SvgPageFactorySettings"/> instance, 
		/// that was used for constructing this class.
		/// </summary>
		public SvgPageFactorySettings Settings => _settings;

		///<summary> 
		///Produces a page that can be written in SVG format. 
		///</summary>
		///<param name="size"> Specifies the page width and height. </param>
		///<returns> A <see cref="SvgDocumentPage"/> object. </returns>
		public SvgDocumentPage CreatePage(System.Drawing.SizeF size)
		{
			var sizeF = GrapeCity.QuaveRen.Drawing.Core.Canvas.Converter.ToSize(size, 96f);
			var page = new GrapeCity.QuaveRen.Core.Export.Svg.Internal.SvgPage(_settings.DrawTextAsPath, sizeF, (_fonts as GrapeCity.QuaveRen.Drawing.Core.IGlobalFontsProvider)?.GetFonts());

			var canvas = GrapeCity.QuaveRen.Core.Export.Svg.Internal.SvgGraphicsCanvas.Create(
				page,
				_fonts,
				_images,
				new SvgInteractivity(page, _interactivityRenderer));

			var p = new SvgDocumentPage(page, canvas, _interactivityRenderer);
			return p;
		}
	}

	/// <summary>
	/// Represents a page that can be written in SVG format.
	/// Provides a method to access the <see cref="IDrawingCanvas"/> instance
	/// that can be used to draw any graphical elements on the page,
	/// and a method to write the page to a stream.
	/// </summary>
	/// <remarks>
	/// Call <see cref="Flush(Stream)"/> to write the page to a stream.
	/// Set the <see cref="Comment"/> property before calling it to add a comment element to the page.
	///</remarks>
	public class SvgDocumentPage
	{
		readonly GrapeCity.QuaveRen.Core.Export.Svg.Internal.SvgPage _page;
		readonly GrapeCity.QuaveRen.Core.Export.Svg.Internal.SvgGraphicsCanvas _svgGraphicsCanvas;

		internal SvgDocumentPage(GrapeCity.QuaveRen.Core.Export.Svg.Internal.SvgPage page, GrapeCity.QuaveRen.Core.Export.Svg.Internal.SvgGraphicsCanvas drawingCanvas, GrapeCity.QuaveRen.Core.Export.Svg.Internal.SvgInteractivityRenderer inter)
		{
			_page = page;
			_svgGraphicsCanvas = drawingCanvas;
			Interactivity = new SvgInteractivity(page, inter);
		}

		///<summary> 
		/// Gets the canvas to draw the graphical elements. 
		///</summary>
		public IDrawingCanvas Canvas => _svgGraphicsCanvas;

		public SvgInteractivity Interactivity { get; }

		public string Comment { get; set; }

		public void Flush(Stream stream)
		{
			_page.Comment = Comment;
			_page.Save(stream);
		}
	}

	/// <summary>
	/// Represents an SVG page interactivity renderer.
	/// </summary>
	public class SvgInteractivity : IInteractiveAreaRenderer
	{
		readonly GrapeCity.QuaveRen.Core.Export.Svg.Internal.SvgPage _page;
		readonly GrapeCity.QuaveRen.Core.Export.Svg.Internal.SvgInteractivityRenderer _renderer;

		internal SvgInteractivity(GrapeCity.QuaveRen.Core.Export.Svg.Internal.SvgPage page, GrapeCity.QuaveRen.Core.Export.Svg.Internal.SvgInteractivityRenderer renderer)
		{
			_page = page ?? throw new ArgumentNullException(nameof(page));
			_renderer = renderer ?? throw new ArgumentNullException(nameof(renderer));
		}

		/// <summary>
		/// Called to add the navigation actions to the rendered area.
		/// </summary>
		/// <param name="action">An action that need to be added</param>
		/// <param name="bounds">The bounds to add the action to</param>
		/// <returns>true if action has been added and no other rendering needs to be made, false if area needs actual rendering</returns>
		public bool AddAction(GrapeCity.QuaveRen.Extensibility.Rendering.Components.ActionBase action, RectangleF bounds)
		{
			return _renderer.AddAction(_page, action, bounds);
		}

		/// <summary>
		/// Called to add the interactive link to the specific area.
		/// </summary>
		/// <param name="link">A string to add to the link attributes.</param>
		/// <param name="area">An area to add.</param>
		public void AddInteractivity(string link, RectangleF area)
		{
			_renderer.AddInteractivity(_page, link, area);
		}

		public void AddGoToBookmark(int pageNumber, RectangleF bounds, string link)
		{
			_renderer.AddGoToBookmark(_page, link, bounds, pageNumber);
		}

		public void AddBookmarkTarget(string key, int pageNumber, RectangleF targetArea)
		{
			_renderer.AddBookmarkTarget(_page, key, targetArea);
		}

		public void FinishLinks()
		{
			_renderer.Flush();
		}

		public void RenderInteractiveArea(GrapeCity.QuaveRen.Rendering.Components.InteractiveArea area)
		{
			if (_renderer == null)
				return;

			_renderer.RenderInteractivityRegion(area.Region, area, _page);
		}
	}

	/// <summary>
	/// Represents a rendering factory that automatically interprets
	/// the .NET Framework drawing primitives in SVG format.
	/// </summary>
	/// <remarks>
	/// This class can handle map, barcode and report item renderers.
	/// </remarks>
	public sealed class SvgRenderersFactory : GrapeCity.QuaveRen.Extensibility.Rendering.IRenderersFactory
	{
		private readonly GrapeCity.QuaveRen.Extensibility.Rendering.IRenderersFactory _graphicsFactory;
		private readonly IImageRenderer _imageRenderer;

		/// <summary>
		/// Initializes a new instance of the <see cref="SvgRenderersFactory"/> class.
		/// </summary>
		/// <param name="graphicsFactory">
		/// An <see cref="IRenderersFactory"/> instance that provides access
		/// to the barcode and chart renderers.
		/// </param>
		private SvgRenderersFactory(IRenderersFactory graphicsFactory = null)
		{
			_graphicsFactory = graphicsFactory ?? GrapeCity.QuaveRen.Rendering.Tools.RenderersFactory.Instance;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SvgRenderersFactory"/> class.
		/// </summary>
		/// <param name="graphicsFactory">
		/// An <see cref="IRenderersFactory"/> instance that provides access
		/// to the barcode and chart renderers.
		/// </param>
		/// <param name="fonts">A fonts factory to get the font family name mappings from.</param>
		/// <param name="embeddedImage">true if the images should be encoded into Base64 and embedded in the SVG file, false otherwise.</param>
		[Obsolete("Please don't forget to specify word breaking")]
		public SvgRenderersFactory(IFontsFactory fonts = null, IRenderersFactory graphicsFactory = null, bool embeddedImage = false, GrapeCity.QuaveRen.Rendering.Image.IImageConverterService converterService = null)
			: this(graphicsFactory)
		{
			var fct = fonts ?? GrapeCity.QuaveRen.Drawing.Core.FontsFactory.Instance;
			var textMetricsProvider = new GrapeCity.QuaveRen.Drawing.Core.TextMetricsProvider(fct); 
			_imageRenderer = new GrapeCity.QuaveRen.Export.Svg.Page.Internal.SvgRenderer(
				fonts, _graphicsFactory, new Settings { InteractivitySupport = GrapeCity.QuaveRen.Rendering.Export.InteractivityType.None }, converterService, LineBreakingAlgorithm.Unicode, textMetricsProvider);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SvgRenderersFactory"/> class.
		/// </summary>
		/// <param name="graphicsFactory">
		/// An <see cref="IRenderersFactory"/> instance that provides access
		/// to the barcode and chart renderers.
		/// </param>
		/// <param name="fonts">A fonts factory to get the font family name mappings from.</param>
		/// <param name="embeddedImage">true if the images should be encoded into Base64 and embedded in the SVG, false otherwise.</param>
		/// <param name="settings">Represents a set of settings that control the export process</param>
		[Obsolete("Please don't forget to specify word breaking")]
		public SvgRenderersFactory(IFontsFactory fonts, IRenderersFactory graphicsFactory, bool embeddedImage, Settings settings, GrapeCity.QuaveRen.Rendering.Image.IImageConverterService converterService = null)
			: this(graphicsFactory)
		{
			var fct = fonts ?? GrapeCity.QuaveRen.Drawing.Core.FontsFactory.Instance;
			var textMetricsProvider = new GrapeCity.QuaveRen.Drawing.Core.TextMetricsProvider(fct);
			_imageRenderer = new GrapeCity.QuaveRen.Export.Svg.Page.Internal.SvgRenderer(
				fonts, _graphicsFactory, settings ?? new Settings() { InteractivitySupport = GrapeCity.QuaveRen.Rendering.Export.InteractivityType.None }, 
				converterService, LineBreakingAlgorithm.Unicode, textMetricsProvider);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SvgRenderersFactory"/> class.
		/// </summary>
		/// <param name="fonts">A fonts factory to get the font family name mappings from.</param>
		/// <param name="renderers">An <see cref="IRenderersFactory"/> instance that provides access to the barcode and chart renderers.</param>
		/// <param name="settings">An <see cref="ExportSettings"/> instance that represents a set of settings that control the export process</param>
		public SvgRenderersFactory(IFontsFactory fonts, IRenderersFactory renderers, ExportSettings settings) : this(renderers)
		{
			IFontsFactory fct = fonts ?? GrapeCity.QuaveRen.Drawing.Core.FontsFactory.Instance;
			var textMetricsProvider = new GrapeCity.QuaveRen.Drawing.Core.TextMetricsProvider(fct);
			_imageRenderer = new GrapeCity.QuaveRen.Export.Svg.Page.Internal.SvgRenderer(
				fonts, _graphicsFactory,
				new Settings { InteractivitySupport = GrapeCity.QuaveRen.Rendering.Export.InteractivityType.None, DrawTextAsPath = settings.DrawTextAsPath }, settings.ConverterService, settings.LineBreaking, textMetricsProvider);
		}

		/// <summary>
		/// Modifies the export process
		/// </summary>
		/// <param name="EmbeddedImage">true if the images should be encoded into Base64 and embedded in the SVG file, false otherwise.</param>
		/// <param name="ConverterService">
		/// IImageConverterService instance that provides functionality
		/// to convert <see cref="Image"/> to a desired type. 
		/// </param>
		/// <param name="LineBreaking">
		/// The text wrapping algorithm.
		/// </param>
		/// <param name="DrawTextAsPath">
		/// true if the text must be converted to path elements, false otherwise.
		/// </param>
		public struct ExportSettings
		{
			public GrapeCity.QuaveRen.Rendering.Image.IImageConverterService ConverterService;
			public GrapeCity.QuaveRen.Drawing.Core.LineBreakingAlgorithm LineBreaking;
			public bool DrawTextAsPath;
			[Obsolete("Will be removed in next versions")]
			[System.ComponentModel.Browsable(false)]
			[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
			public bool EmbeddedImage;
		}

		/// <summary>
		/// Gets a renderer of the specific type.
		/// </summary>
		/// <typeparam name="TRenderer">A renderer type.</typeparam>
		/// <param name="reportItem">A report item to render.</param>
		/// <returns>The instance of the specified type or null.</returns>
		public TRenderer GetRenderer<TRenderer>(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem reportItem)
			where TRenderer : class, GrapeCity.QuaveRen.Extensibility.Rendering.IRenderer
		{
			if(typeof(TRenderer) == typeof(GrapeCity.QuaveRen.Extensibility.Rendering.IImageRenderer))
			{
				if(reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMap)
				{
					var renderer = _graphicsFactory.GetRenderer<GrapeCity.QuaveRen.Extensibility.Rendering.IImageRenderer>(reportItem);
					if (renderer != null)
						return (TRenderer)renderer;
				}
				if (_graphicsFactory.GetRenderer<GrapeCity.QuaveRen.Drawing.IGraphicsRenderer>(reportItem) != null)
					return (TRenderer)(IRenderer)_imageRenderer;
			}
			var rendererT = _graphicsFactory.GetRenderer<TRenderer>(reportItem);
			if(rendererT == null && _graphicsFactory.GetRenderer<GrapeCity.QuaveRen.Drawing.IGraphicsRenderer>(reportItem) != null)
				return (TRenderer)(IRenderer)_imageRenderer;
			return rendererT;
		}
	}
}
