/*
 * Renders every page of a report into one SVG document, stacking the pages vertically on a single
 * SvgCanvas. Init must run before NewPage or any link call, because it creates the image cache,
 * the metrics provider, the canvas and the drawing canvas. Dispose sizes the document to the
 * widest page and the summed page heights, writes it to the primary stream, and resets state. Each
 * page's top offset is recorded so bookmarks can point into it. Interactive features become either
 * SVG views and anchor containers (Embedded) or data-action attributes on interactive areas
 * (Action), and deferred link steps run in FinishLinks.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Export;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

internal sealed class SvgGenerator : IGenerator, IDisposable
{
	private readonly StreamProvider _streamProvider;
	private readonly IRenderersFactory _renderersFactory;
	private readonly InteractivityType _interactivityType;
	private readonly string _title;
	private readonly bool _embedImages;
	private readonly bool _compressAttributes;
	private readonly Func<int> _nextId;
	private readonly SmoothingMode _shapeRendering;
	/// <summary>
	/// Maps each page number to that page's top offset in twips within the stacked document;
	/// NewPage fills it.
	/// </summary>
	private readonly IDictionary<int, float> _verticalOffsets = new Dictionary<int, float>();
	/// <summary>
	/// Pending link steps, which FinishLinks runs in reverse order of pushing.
	/// </summary>
	private readonly Stack<Action> _finishActions = new Stack<Action>();

	private ImageCache _images;

	private SvgCanvas _graphics;

	private IDrawingCanvas _canvas;
	private TextMetricsProvider _metricsProvider;
	/// <summary>
	/// Running total of page heights, which is the top of the next page, in twips.
	/// </summary>
	private float _verticalOffset;
	private float _maxWidth;

	public SvgGenerator(StreamProvider streamProvider, IRenderersFactory renderersFactory, InteractivityType interactivityType, string title, bool embedImages, bool compressAttributes, Func<int> nextId, SmoothingMode shapeRendering = SmoothingMode.HighQuality)
	{
		_streamProvider = streamProvider;
		_renderersFactory = renderersFactory;
		_interactivityType = interactivityType;
		_title = title;
		_embedImages = embedImages;
		_compressAttributes = compressAttributes;
		_nextId = nextId;
		_shapeRendering = shapeRendering;
	}

	void IDisposable.Dispose()
	{
		if (_graphics != null)
		{
			// Width and height are kept in twips and converted only here; for example, two pages
			// of 12240 by 15840 twips give 816 by 2112 pixels.
			_graphics.SetSize(_maxWidth.ToSvgY(), _verticalOffset.ToSvgY());
			if (_graphics != null)
			{
				// Reuses an existing primary stream and creates an SVG one only if none exists.
				var info = _streamProvider.GetPrimaryStream() ?? _streamProvider.CreatePrimaryStream("image/svg+xml", ".svg");
				using (var stream = info.OpenStream())
				{
					_graphics.WriteSVGString(stream, true);
				}
				_graphics = null;
			}
		}

		// Clears per-report state, and the offset and width return to zero.
		_canvas = null;
		_metricsProvider?.Dispose();
		_metricsProvider = null;
		_verticalOffsets.Clear();
		_finishActions.Clear();
		_images = null;
		_verticalOffset = 0;
		_maxWidth = 0;
	}

	bool IGenerator.IsDelayedContentSupported => true;
	bool IGenerator.ProfessionalEdition => true;
	InteractivityType IGenerator.InteractivitySupport => _interactivityType;
	ITextMetricsProvider IGenerator.MetricsProvider => _metricsProvider;
	IRenderersFactory IGenerator.RenderersFactory => _renderersFactory;

	void IGenerator.Init(IReport report)
	{
		// With embedImages set, the cache gets no stream provider, so GetImageLink returns null
		// instead of writing separate image files.
		_images = new ImageCache(_embedImages ? null : _streamProvider, false);
		_metricsProvider = new TextMetricsProvider();
		_graphics = new SvgCanvas(_title, _compressAttributes, _images, _nextId, _shapeRendering);
		_graphics.Clear(Color.Transparent);
		_canvas = new SvgDrawingCanvas(_graphics, _metricsProvider, _images);
	}

	IDrawingCanvas IGenerator.NewPage(int pageNumber, SizeF size)
	{
		// Each page gets a named view at its stacked position; for example, page 2 after a
		// 15840-twip page starts at y 15840, so the view "page2" sits at y 1056 pixels.
		_graphics.AddView("page" + pageNumber, new RectangleF(0, _verticalOffset, size.Width, size.Height).ToSvgRect());
		// Shifts drawing down so content drawn in page coordinates lands at the page's stacked
		// position.
		_canvas.Transform = System.Numerics.Matrix3x2.CreateTranslation(0, _verticalOffset);
		_verticalOffsets[pageNumber] = _verticalOffset;
		_verticalOffset += size.Height;
		_maxWidth = Math.Max(_maxWidth, size.Width);

		return _canvas;
	}

	void IGenerator.StartOutline(string key, string parentKey, int targetPage, RectangleF targetArea, string name)
	{
		// do nothing
	}

	void IGenerator.EndOutline(string key)
	{
		// do nothing
	}

	void IGenerator.AddBookmark(string key, int sourcePage, RectangleF sourceArea, int targetPage, RectangleF targetArea)
	{
		if (_interactivityType == InteractivityType.Embedded)
		{
			// Uses the target page offset, falling back to the current running offset when the
			// target page has not been added yet.
			float pageOffset;
			if (!_verticalOffsets.TryGetValue(targetPage, out pageOffset))
				pageOffset = _verticalOffset;
			// The view id joins the source page and the key, which matches the anchor href that
			// BookmarkGoTo builds.
			_graphics.AddView(sourcePage + "_" + key, new RectangleF(targetArea.X, targetArea.Y + pageOffset, targetArea.Width, targetArea.Height).ToSvgRect());
		}
		else if (_interactivityType == InteractivityType.Action)
		{
			// Requires sourcePage to have been added by NewPage, because the dictionary indexer
			// throws otherwise.
			var targetOffset = _verticalOffsets[sourcePage];
			_canvas.Transform = System.Numerics.Matrix3x2.CreateTranslation(0, targetOffset);
			// The target point is written as invariant-culture SVG x and y; for example, 1440 and
			// 2880 twips give "96 192".
			var target = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", targetArea.X.ToSvgX(), targetArea.Y.ToSvgY());
			RenderCustomAttributes("bookmark", target, sourceArea.ToSvgRect(), targetPage);
		}
	}

	void IGenerator.BookmarkGoTo(string key, int sourcePage, RectangleF sourceArea)
	{
		if (_interactivityType == InteractivityType.Embedded)
		{
			_graphics.BeginAnchorContainer("#" + sourcePage + "_" + key, null);
			// The anchor container stays open until FinishLinks pops EndContainer.
			_finishActions.Push(_graphics.EndContainer);
		}
	}

	void IGenerator.UrlGoTo(string link, int sourcePage, RectangleF sourceArea)
	{
		if (_interactivityType == InteractivityType.Embedded)
		{
			_graphics.BeginAnchorContainer(link, "_blank");
			_finishActions.Push(_graphics.EndContainer);
		}
		else if (_interactivityType == InteractivityType.Action)
		{
			// In Action mode, the whole interactive area is deferred until FinishLinks.
			_finishActions.Push(() => RenderCustomAttributes("hyperlink", link, sourceArea.ToSvgRect(), sourcePage));
		}
	}

	private static readonly DataContractJsonSerializer DrillthroughSerializer = new DataContractJsonSerializer(typeof(Drillthrough), new[] { typeof(DrillthroughParameter) });

	[DataContract]
	private sealed class DrillthroughParameter
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public object Value { get; set; }
	}

	[DataContract]
	private sealed class Drillthrough
	{
		[DataMember]
		public DrillthroughParameter[] Parameters { get; set; }

		[DataMember]
		public int NumberOfParameters { get; set; }

		[DataMember]
		public string ReportName { get; set; }
	}

	void IGenerator.DrillthroughGoTo(string reportName, IDictionary<string, object> parameters, int sourcePage, RectangleF sourceArea)
	{
		// A null parameter map is serialized as zero parameters.
		parameters = parameters ?? new Dictionary<string, object>();
		MemoryStream data = new MemoryStream();
		DrillthroughSerializer.WriteObject(data, new Drillthrough
		{
			ReportName = reportName,
			NumberOfParameters = parameters.Count,
			Parameters = parameters.Select(p => new DrillthroughParameter { Name = p.Key, Value = p.Value }).ToArray()
		});
		// The serialized JSON is decoded as UTF-8 only when the deferred step runs.
		_finishActions.Push(() => RenderCustomAttributes("drillthrough", new string(Encoding.UTF8.GetChars(data.ToArray())), sourceArea.ToSvgRect(), sourcePage));
	}

	void IGenerator.FinishLinks()
	{
		// Each step is popped before it runs, so a second call does nothing unless new steps were
		// pushed.
		while (_finishActions.Count > 0)
			_finishActions.Pop().Invoke();
	}

	void IGenerator.AddToggle(string key, int sourcePage, RectangleF sourceArea)
	{
		// Toggle and sort areas are added at once, not deferred.
		RenderCustomAttributes("toggle", key, sourceArea.ToSvgRect(), sourcePage);
	}

	void IGenerator.AddSorting(string key, int sourcePage, RectangleF sourceArea)
	{
		RenderCustomAttributes("sort", key, sourceArea.ToSvgRect(), sourcePage);
	}

	/// <summary>
	/// Renders SVG custom attributes for SVG postprocessing by the viewer script
	/// </summary>
	private void RenderCustomAttributes(string type, string data, RectangleF area, int pageNumber)
	{
		var attributes = new NameValueCollection(3)
		{
			["data-action-type"] = type,
			["data-action-data"] = data,
			["data-action-page"] = pageNumber.ToString()
		};

		_graphics.AddInteractiveArea(area, attributes);
	}
}
