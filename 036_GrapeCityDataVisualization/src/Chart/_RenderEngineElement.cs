/*
 * Defines retained drawing elements that capture geometry and style when built and replay them
 * onto an IRenderEngineApi when draw is called. The path, polygon and rectangle elements copy
 * fill, stroke and dash settings from an IStyle into their own fields. In draw, each of them
 * assigns those settings to the engine before calling its matching render method, passing its own
 * clipping and transform along. The surface element is the root: it owns a child list and, when
 * drawn, sets the viewport size and then draws each child in list order. The shared abstract base
 * holds parent, clipping and transform, and gives subclasses a hook that runs when clipping or
 * transform is replaced.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Path, fill type, line cap and line join have private setters, so they are fixed by the
	/// constructor. The style properties have public setters and can be changed at any time before
	/// draw.
	/// </summary>
	public class _PathRenderEngineElement : _RenderEngineElement, IPathRenderEngineElement, IRenderEngineElement
	{
		private IPath _path;

		private PathFillType _fillType;

		private LineCap _lineCap;

		private LineJoin _lineJoin;

		private double? _fillOpacity;

		private IColor _fill;

		private double? _strokeOpacity;

		private IColor _stroke;

		private double? _strokeWidth;

		/// <summary>
		/// Held as a plain string and handed to the engine unparsed; its format is up to the
		/// engine.
		/// </summary>
		private string _strokeDasharray;

		private bool? _scalingStroke;

		public IPath path
		{
			get
			{
				return _path;
			}
			private set
			{
				_path = value;
			}
		}

		public PathFillType fillType
		{
			get
			{
				return _fillType;
			}
			private set
			{
				_fillType = value;
			}
		}

		public LineCap lineCap
		{
			get
			{
				return _lineCap;
			}
			private set
			{
				_lineCap = value;
			}
		}

		public LineJoin lineJoin
		{
			get
			{
				return _lineJoin;
			}
			private set
			{
				_lineJoin = value;
			}
		}

		public double? fillOpacity
		{
			get
			{
				return _fillOpacity;
			}
			set
			{
				_fillOpacity = value;
			}
		}

		public IColor fill
		{
			get
			{
				return _fill;
			}
			set
			{
				_fill = value;
			}
		}

		public double? strokeOpacity
		{
			get
			{
				return _strokeOpacity;
			}
			set
			{
				_strokeOpacity = value;
			}
		}

		public IColor stroke
		{
			get
			{
				return _stroke;
			}
			set
			{
				_stroke = value;
			}
		}

		public double? strokeWidth
		{
			get
			{
				return _strokeWidth;
			}
			set
			{
				_strokeWidth = value;
			}
		}

		public string strokeDasharray
		{
			get
			{
				return _strokeDasharray;
			}
			set
			{
				_strokeDasharray = value;
			}
		}

		public bool? scalingStroke
		{
			get
			{
				return _scalingStroke;
			}
			set
			{
				_scalingStroke = value;
			}
		}

		public _PathRenderEngineElement(IRenderEngineElementParent parent, IPath path, PathFillType fillType, LineCap lineCap, LineJoin lineJoin, IStyle style, IRegion clipping, IMatrix transform)
			: base(parent, clipping, transform)
		{
			this.path = path;
			this.fillType = fillType;
			this.lineCap = lineCap;
			this.lineJoin = lineJoin;
			// With a null style, every style field keeps its default of null. draw still assigns
			// those nulls to the engine rather than skipping the assignments.
			if (style != null)
			{
				strokeDasharray = style.strokeDasharray;
				scalingStroke = style.scalingStroke;
				fillOpacity = style.fillOpacity;
				strokeOpacity = style.strokeOpacity;
				strokeWidth = style.strokeWidth;
				fill = style.fill;
				stroke = style.stroke;
			}
		}

		/// <summary>
		/// The seven style properties are assigned first and renderPath is called last, so the
		/// shape call is made with this element's style already set on the engine.
		/// </summary>
		public override void draw(IRenderEngineApi renderEngine)
		{
			renderEngine.fillOpacity = fillOpacity;
			renderEngine.fill = fill;
			renderEngine.strokeOpacity = strokeOpacity;
			renderEngine.stroke = stroke;
			renderEngine.strokeWidth = strokeWidth;
			renderEngine.strokeDasharray = strokeDasharray;
			renderEngine.scalingStroke = scalingStroke;
			renderEngine.renderPath(path, fillType, lineCap, lineJoin, clipping, transform);
		}
	}
	/// <summary>
	/// The xs and ys lists are stored by reference, not copied, so changes the caller makes to
	/// those lists after construction show up in the next draw.
	/// </summary>
	public class _PolygonRenderEngineElement : _RenderEngineElement, IPolygonRenderEngineElement, IRenderEngineElement
	{
		private List<double> _xs;

		private List<double> _ys;

		private double? _fillOpacity;

		private IColor _fill;

		private double? _strokeOpacity;

		private IColor _stroke;

		private double? _strokeWidth;

		private string _strokeDasharray;

		private bool? _scalingStroke;

		public List<double> xs
		{
			get
			{
				return _xs;
			}
			private set
			{
				_xs = value;
			}
		}

		public List<double> ys
		{
			get
			{
				return _ys;
			}
			private set
			{
				_ys = value;
			}
		}

		public double? fillOpacity
		{
			get
			{
				return _fillOpacity;
			}
			set
			{
				_fillOpacity = value;
			}
		}

		public IColor fill
		{
			get
			{
				return _fill;
			}
			set
			{
				_fill = value;
			}
		}

		public double? strokeOpacity
		{
			get
			{
				return _strokeOpacity;
			}
			set
			{
				_strokeOpacity = value;
			}
		}

		public IColor stroke
		{
			get
			{
				return _stroke;
			}
			set
			{
				_stroke = value;
			}
		}

		public double? strokeWidth
		{
			get
			{
				return _strokeWidth;
			}
			set
			{
				_strokeWidth = value;
			}
		}

		public string strokeDasharray
		{
			get
			{
				return _strokeDasharray;
			}
			set
			{
				_strokeDasharray = value;
			}
		}

		public bool? scalingStroke
		{
			get
			{
				return _scalingStroke;
			}
			set
			{
				_scalingStroke = value;
			}
		}

		public _PolygonRenderEngineElement(IRenderEngineElementParent parent, List<double> xs, List<double> ys, IStyle style, IRegion clipping, IMatrix transform)
			: base(parent, clipping, transform)
		{
			// The two lists are stored as given, with no check here that they hold the same number
			// of values.
			this.xs = xs;
			this.ys = ys;
			if (style != null)
			{
				fillOpacity = style.fillOpacity;
				fill = style.fill;
				strokeOpacity = style.strokeOpacity;
				stroke = style.stroke;
				strokeWidth = style.strokeWidth;
				strokeDasharray = style.strokeDasharray;
				scalingStroke = style.scalingStroke;
			}
		}

		/// <summary>
		/// This follows the same order as the path element: style first, then a single
		/// renderPolygon call with this element's clipping and transform.
		/// </summary>
		public override void draw(IRenderEngineApi renderEngine)
		{
			renderEngine.fillOpacity = fillOpacity;
			renderEngine.fill = fill;
			renderEngine.strokeOpacity = strokeOpacity;
			renderEngine.stroke = stroke;
			renderEngine.strokeWidth = strokeWidth;
			renderEngine.strokeDasharray = strokeDasharray;
			renderEngine.scalingStroke = scalingStroke;
			renderEngine.renderPolygon(xs, ys, clipping, transform);
		}
	}
	/// <summary>
	/// Left, top, width and height are fixed at construction; only the style properties stay
	/// writable.
	/// </summary>
	public class _RectangleRenderEngineElement : _RenderEngineElement, IRectangleRenderEngineElement, IRenderEngineElement
	{
		private double _left;

		private double _top;

		private double _width;

		private double _height;

		private double? _fillOpacity;

		private IColor _fill;

		private double? _strokeOpacity;

		private IColor _stroke;

		private double? _strokeWidth;

		private string _strokeDasharray;

		private bool? _scalingStroke;

		public double left
		{
			get
			{
				return _left;
			}
			private set
			{
				_left = value;
			}
		}

		public double top
		{
			get
			{
				return _top;
			}
			private set
			{
				_top = value;
			}
		}

		public double width
		{
			get
			{
				return _width;
			}
			private set
			{
				_width = value;
			}
		}

		public double height
		{
			get
			{
				return _height;
			}
			private set
			{
				_height = value;
			}
		}

		public double? fillOpacity
		{
			get
			{
				return _fillOpacity;
			}
			set
			{
				_fillOpacity = value;
			}
		}

		public IColor fill
		{
			get
			{
				return _fill;
			}
			set
			{
				_fill = value;
			}
		}

		public double? strokeOpacity
		{
			get
			{
				return _strokeOpacity;
			}
			set
			{
				_strokeOpacity = value;
			}
		}

		public IColor stroke
		{
			get
			{
				return _stroke;
			}
			set
			{
				_stroke = value;
			}
		}

		public double? strokeWidth
		{
			get
			{
				return _strokeWidth;
			}
			set
			{
				_strokeWidth = value;
			}
		}

		public string strokeDasharray
		{
			get
			{
				return _strokeDasharray;
			}
			set
			{
				_strokeDasharray = value;
			}
		}

		public bool? scalingStroke
		{
			get
			{
				return _scalingStroke;
			}
			set
			{
				_scalingStroke = value;
			}
		}

		public _RectangleRenderEngineElement(IRenderEngineElementParent parent, double left, double top, double width, double height, IStyle style, IRegion clipping, IMatrix transform)
			: base(parent, clipping, transform)
		{
			this.left = left;
			this.top = top;
			this.width = width;
			this.height = height;
			if (style != null)
			{
				fillOpacity = style.fillOpacity;
				fill = style.fill;
				strokeOpacity = style.strokeOpacity;
				stroke = style.stroke;
				strokeWidth = style.strokeWidth;
				strokeDasharray = style.strokeDasharray;
				scalingStroke = style.scalingStroke;
			}
		}

		public override void draw(IRenderEngineApi renderEngine)
		{
			// A zero or negative width or height skips the whole draw, including the style
			// assignments, so the engine's style state is left untouched. For example, width 10
			// with height 0 draws nothing. The path and polygon elements have no such guard.
			if (width <= 0.0 || height <= 0.0)
			{
				return;
			}
			renderEngine.fillOpacity = fillOpacity;
			renderEngine.fill = fill;
			renderEngine.strokeOpacity = strokeOpacity;
			renderEngine.stroke = stroke;
			renderEngine.strokeWidth = strokeWidth;
			renderEngine.strokeDasharray = strokeDasharray;
			renderEngine.scalingStroke = scalingStroke;
			renderEngine.renderRect(left, top, width, height, clipping, transform);
		}
	}
	/// <summary>
	/// Base class for all elements. Parent is fixed at construction, while clipping and transform
	/// can be replaced later.
	/// </summary>
	public abstract class _RenderEngineElement : IRenderEngineElement
	{
		private IMatrix _transform;

		private IRegion _clipping;

		private IRenderEngineElementParent _parent;

		public IRenderEngineElementParent parent
		{
			get
			{
				return _parent;
			}
			private set
			{
				_parent = value;
			}
		}

		public IMatrix transform
		{
			get
			{
				return _transform;
			}
			set
			{
				// For these interface types, != compares references. Assigning the same instance
				// again does nothing, but a different instance with equal contents still raises
				// the change hook.
				if (_transform != value)
				{
					_transform = value;
					_onPropertyChanged("transform");
				}
			}
		}

		public IRegion clipping
		{
			get
			{
				return _clipping;
			}
			set
			{
				if (_clipping != value)
				{
					_clipping = value;
					_onPropertyChanged("clipping");
				}
			}
		}

		public abstract void draw(IRenderEngineApi renderEngine);

		/// <summary>
		/// The constructor writes the backing fields directly instead of going through the setters.
		/// This keeps the virtual _onPropertyChanged from running during construction, before a
		/// subclass constructor has set its own fields.
		/// </summary>
		public _RenderEngineElement(IRenderEngineElementParent parent, IRegion clipping, IMatrix transform)
		{
			this.parent = parent;
			_clipping = clipping;
			_transform = transform;
		}

		/// <summary>
		/// Does nothing here. Subclasses can override it to react to the names "transform" and
		/// "clipping".
		/// </summary>
		protected virtual void _onPropertyChanged(string propName)
		{
		}
	}
	/// <summary>
	/// The root container. It passes null for parent, clipping and transform, and also acts as the
	/// parent that child elements reference.
	/// </summary>
	public class _SurfaceRenderEngineElement : _RenderEngineElement, ISurfaceRenderEngineElement, IRenderEngineElementParent, IRenderEngineElement
	{
		private double _width;

		private double _height;

		private List<IRenderEngineElement> _children;

		public double width
		{
			get
			{
				return _width;
			}
			set
			{
				// Negative values throw AssertError with NegativeSize and the offending value;
				// zero is accepted. The constructor assigns through this setter, so building a
				// surface with width -1 throws.
				if (value < 0.0)
				{
					throw new AssertError(ErrorCode.NegativeSize, new object[] { value });
				}
				_width = value;
			}
		}

		public double height
		{
			get
			{
				return _height;
			}
			set
			{
				if (value < 0.0)
				{
					throw new AssertError(ErrorCode.NegativeSize, new object[] { value });
				}
				_height = value;
			}
		}

		public List<IRenderEngineElement> children
		{
			get
			{
				return _children;
			}
			private set
			{
				_children = value;
			}
		}

		public _SurfaceRenderEngineElement(double width, double height)
			: base(null, null, null)
		{
			this.width = width;
			this.height = height;
			// The child list is created once and its setter is private. Callers add elements
			// through the returned list itself rather than by replacing it.
			children = new List<IRenderEngineElement>();
		}

		public override void draw(IRenderEngineApi renderEngine)
		{
			// If either dimension is exactly zero, the viewport is not set and no child is drawn.
			// For example, an 800 by 0 surface renders nothing.
			if (width != 0.0 && height != 0.0)
			{
				renderEngine.setRenderViewportSize(width, height);
				// Children are drawn in list order. Adding to or removing from the list while this
				// loop runs makes the List enumerator throw InvalidOperationException.
				foreach (IRenderEngineElement child in children)
				{
					child.draw(renderEngine);
				}
			}
		}
	}
}
