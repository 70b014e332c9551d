/*
 * Builds a retained tree of drawing elements and hands it to a subclass-supplied API to paint.
 * beginRender creates a root surface and points a cursor at it. Group and draw calls then append
 * elements under that cursor, and startGroup/endGroup move the cursor down and back up. endRender
 * draws the whole tree. Fill, stroke, font and text settings live on the engine, and each element
 * is given the engine itself as its style source. Any drawing or sizing call made before
 * beginRender throws AssertError with RenderEngineNotStarted.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Subclasses must supply measureString and _renderEngineApi, and may override the root
	/// factory, the default font and the style-change hooks.
	/// </summary>
	public abstract class BaseRenderEngine : IRenderEngine, IStyle
	{
		/// <summary>
		/// Error threshold for comparing pixel position.
		/// </summary>
		protected readonly double _epsilon;

		/// <summary>
		/// Both are set to 1 in the constructor and are only read by subclasses.
		/// </summary>
		protected readonly double _defaultOpacity;
		protected readonly double _defaultStrokeWidth;
		/// <summary>
		/// Cached once so the fontFamily setter can append it as a fallback list.
		/// </summary>
		private readonly string _defaultFontFamilyName;

		/// <summary>
		/// A null here means the attribute has not been set; _strokeWidth starts at 1 and
		/// _fontFamily at the default family instead.
		/// </summary>
		private double? _fillOpacity;
		private IColor _fill;
		private double? _strokeOpacity;
		private IColor _stroke;
		private double? _strokeWidth;
		private bool? _scalingStroke;
		private string _strokeDasharray;
		private string _fontFamily;
		private string _fontSize;
		private string _fontWeight;
		private FontStyle? _fontStyle;
		private double? _textOpacity;
		private string _textFill;
		private bool? _textOverline;
		private bool? _textLineThrough;
		private bool? _textUnderline;
		private TextWritingMode? _textWritingMode;

		/// <summary>
		/// Insertion point for new elements; it stays null until beginRender, and every draw and
		/// group method uses that null to detect a render that has not started.
		/// </summary>
		protected IRenderEngineElementParent _currentRenderElementParent;
		private ISurfaceRenderEngineElement _rootElement;

		/// <summary>
		/// _defaultFontFamily is virtual, so an override runs here before the subclass constructor
		/// body has executed.
		/// </summary>
		public BaseRenderEngine()
		{
			this._epsilon = 0.0001;
			this._defaultOpacity = 1;
			this._defaultStrokeWidth = 1;
			this._defaultFontFamilyName = _defaultFontFamily();
			this._fillOpacity = null;
			this._fill = null;
			this._strokeOpacity = null;
			this._stroke = null;
			this._strokeWidth = 1;
			this._scalingStroke = null;
			this._strokeDasharray = null;
			this._fontFamily = _defaultFontFamily();
			this._fontSize = null;
			this._fontWeight = null;
			this._fontStyle = null;
			this._textOpacity = null;
			this._textFill = null;
			this._textOverline = null;
			this._textLineThrough = null;
			this._textUnderline = null;
			this._textWritingMode = null;
			this._rootElement = null;
			this._currentRenderElementParent = null;
		}

		/// <summary>
		/// Each call replaces the previous tree with a fresh root and resets the cursor to it.
		/// Groups left open from an earlier render therefore do not carry over.
		/// </summary>
		public virtual void beginRender()
		{
			this._rootElement = _createRootElement();
			this._currentRenderElementParent = this._rootElement;
		}

		/// <summary>
		/// Nothing is drawn if beginRender was never called. Root and cursor are not cleared, so
		/// later draw calls still append to this tree and a second endRender draws it again.
		/// </summary>
		public virtual void endRender()
		{
			if (this._rootElement != null)
			{
				this._rootElement.draw(_renderEngineApi());
			}
		}

		/// <summary>
		/// The root is created at 0 by 0, so this is how the surface gets its real size; it
		/// requires beginRender first.
		/// </summary>
		public virtual void setViewportSize(double width, double height)
		{
			if (this._rootElement != null)
			{
				this._rootElement.width = width;
				this._rootElement.height = height;
			}
			else
			{
				throw new AssertError(ErrorCode.RenderEngineNotStarted);
			}
		}

		/// <summary>
		/// The new group is attached to the current parent and then becomes the parent itself. All
		/// later elements nest inside it until the matching endGroup.
		/// </summary>
		public virtual void startGroup(string className = null, IRegion clipping = null, IMatrix transform = null)
		{
			if (this._currentRenderElementParent != null)
			{
				var groupElement = new _GroupRenderEngineElement(this._currentRenderElementParent, className, clipping, transform);
				this._currentRenderElementParent.children.push(groupElement);
				this._currentRenderElementParent = groupElement;
			}
			else
			{
				throw new AssertError(ErrorCode.RenderEngineNotStarted);
			}
		}

		/// <summary>
		/// Steps the cursor back to the enclosing element, so each call should pair with one
		/// startGroup.
		/// </summary>
		public virtual void endGroup()
		{
			if (this._currentRenderElementParent != null)
			{
				this._currentRenderElementParent = this._currentRenderElementParent.parent;
			}
			else
			{
				throw new AssertError(ErrorCode.RenderEngineNotStarted);
			}
		}

		/// <summary>
		/// The element receives the engine as its style reference alongside the position and
		/// optional clip and transform.
		/// </summary>
		public virtual void drawString(string s, double x, double y, IRegion clipping = null, IMatrix transform = null)
		{
			if (this._currentRenderElementParent != null)
			{
				var textElement = new _TextRenderEngineElement(
				  this._currentRenderElementParent,
				  s,
				  x,
				  y,
				  this,
				  clipping,
				  transform);

				this._currentRenderElementParent.children.push(textElement);
			}
			else
			{
				throw new AssertError(ErrorCode.RenderEngineNotStarted);
			}
		}

		/// <summary>
		/// Fill type, cap and join are passed per call rather than held as engine state like the
		/// other style attributes.
		/// </summary>
		public virtual void drawPath(IPath path, PathFillType fillType, LineCap lineCap, LineJoin lineJoin, IRegion clipping = null, IMatrix transform = null)
		{
			if (this._currentRenderElementParent != null)
			{
				var pathElement = new _PathRenderEngineElement(this._currentRenderElementParent, path, fillType, lineCap, lineJoin, this, clipping, transform);
				this._currentRenderElementParent.children.push(pathElement);
			}
			else
			{
				throw new AssertError(ErrorCode.RenderEngineNotStarted);
			}
		}

		public virtual void drawRect(double left, double top, double width, double height, IRegion clipping = null, IMatrix transform = null)
		{
			if (this._currentRenderElementParent != null)
			{
				var rectElement = new _RectangleRenderEngineElement(this._currentRenderElementParent, left, top, width, height, this, clipping, transform);
				this._currentRenderElementParent.children.push(rectElement);
			}
			else
			{
				throw new AssertError(ErrorCode.RenderEngineNotStarted);
			}
		}

		/// <summary>
		/// Like the other draw methods, it appends one element to the current parent and throws if
		/// rendering has not begun.
		/// </summary>
		public virtual void drawLine(double x1, double y1, double x2, double y2, IRegion clipping = null, IMatrix transform = null)
		{
			if (this._currentRenderElementParent != null)
			{
				var lineElement = new _LineRenderEngineElement(this._currentRenderElementParent, x1, y1, x2, y2, this, clipping, transform);
				this._currentRenderElementParent.children.push(lineElement);
			}
			else
			{
				throw new AssertError(ErrorCode.RenderEngineNotStarted);
			}
		}

		/// <summary>
		/// xs and ys are parallel coordinate lists forming an open polyline; drawPolygon takes the
		/// same lists for a closed shape.
		/// </summary>
		public virtual void drawLines(List<double> xs, List<double> ys, IRegion clipping = null, IMatrix transform = null)
		{
			if (this._currentRenderElementParent != null)
			{
				var linesElement = new _LinesRenderEngineElement(this._currentRenderElementParent, xs, ys, this, clipping, transform);
				this._currentRenderElementParent.children.push(linesElement);
			}
			else
			{
				throw new AssertError(ErrorCode.RenderEngineNotStarted);
			}
		}

		public virtual void drawPolygon(List<double> xs, List<double> ys, IRegion clipping = null, IMatrix transform = null)
		{
			if (this._currentRenderElementParent != null)
			{
				var linesElement = new _PolygonRenderEngineElement(this._currentRenderElementParent, xs, ys, this, clipping, transform);
				this._currentRenderElementParent.children.push(linesElement);
			}
			else
			{
				throw new AssertError(ErrorCode.RenderEngineNotStarted);
			}
		}

		/// <summary>
		/// cx and cy give the centre, and rx and ry the two radii.
		/// </summary>
		public virtual void drawEllipse(double cx, double cy, double rx, double ry, IRegion clipping = null, IMatrix transform = null)
		{
			if (this._currentRenderElementParent != null)
			{
				var ellipseElement = new _EllipseRenderEngineElement(this._currentRenderElementParent, cx, cy, rx, ry, this, clipping, transform);
				this._currentRenderElementParent.children.push(ellipseElement);
			}
			else
			{
				throw new AssertError(ErrorCode.RenderEngineNotStarted);
			}
		}

		/// <summary>
		/// The image is placed in the box given by left, top, width and height.
		/// </summary>
		public virtual void drawImage(IImageInfo image, double left, double top, double width, double height, IRegion clipping = null, IMatrix transform = null)
		{
			if (this._currentRenderElementParent != null)
			{
				var imageElement = new _ImageRenderEngineElement(this._currentRenderElementParent, image, left, top, width, height, this, clipping, transform);
				this._currentRenderElementParent.children.push(imageElement);
			}
			else
			{
				throw new AssertError(ErrorCode.RenderEngineNotStarted);
			}
		}

		#region measureString
		/// <summary>
		/// Returns the size that string s would occupy, as computed by the concrete engine.
		/// </summary>
		public abstract ISize measureString(string s);
		#endregion

		#region attributes
		/// <summary>
		/// Each setter stores the value and then calls its hook unconditionally, so the hook fires
		/// even when the same value is set again; fontFamily is the only setter that checks for
		/// change.
		/// </summary>
		public double? fillOpacity
		{
			get
			{
				return this._fillOpacity;
			}
			set
			{
				this._fillOpacity = value;
				this._onFillOpacityChanged();
			}
		}

		public IColor fill
		{
			get
			{
				return this._fill;
			}
			set
			{
				this._fill = value;
				this._onFillChanged();
			}
		}

		public double? strokeOpacity
		{
			get
			{
				return this._strokeOpacity;
			}
			set
			{
				this._strokeOpacity = value;
				this._onStrokeOpacityChanged();
			}
		}

		public IColor stroke
		{
			get
			{
				return this._stroke;
			}
			set
			{
				this._stroke = value;
				this._onStrokeChanged();
			}
		}

		public double? strokeWidth
		{
			get
			{
				return this._strokeWidth;
			}
			set
			{
				this._strokeWidth = value;
				this._onStrokeWidthChanged();
			}
		}

		public string strokeDasharray
		{
			get
			{
				return this._strokeDasharray;
			}
			set
			{
				this._strokeDasharray = value;
				this._onStrokeDasharrayChanged();
			}
		}

		public bool? scalingStroke
		{
			get
			{
				return this._scalingStroke;
			}
			set
			{
				this._scalingStroke = value;
				this._onScalingStrokeChanged();
			}
		}

		public string fontFamily
		{
			get
			{
				return this._fontFamily;
			}
			set
			{
				// Hook and normalization run only for a value different from the stored one;
				// comparing against the stored, already-extended string means re-setting the same
				// short name still runs again.
				if (value != this._fontFamily)
				{
					// If the value already contains the whole default family string, it is kept as
					// given, to avoid appending the defaults twice.
					if (value != null && value.indexOf(this._defaultFontFamilyName) >= 0)
					{
						this._fontFamily = value;
					}
					else
					{
						if (!_NativeExtension._isNullOrEmptyString(value))
						{
							// Example with a default of "A,B": setting "X" splits to ["X"],
							// appends ["A","B"], and stores "X,A,B".
							var fonts = value.split(",");
							var defaultFonts = this._defaultFontFamilyName.split(",");
							this._fontFamily = string.Join(",", fonts.concat(defaultFonts));
						}
						else
						{
							// Null or empty resets to the plain default list rather than leaving
							// the font unset.
							this._fontFamily = this._defaultFontFamilyName;
						}
					}

					this._onFontFamilyChanged();
				}
			}
		}

		public string fontSize
		{
			get
			{
				return this._fontSize;
			}
			set
			{
				this._fontSize = value;
				this._onFontSizeChanged();
			}
		}

		public string fontWeight
		{
			get
			{
				return this._fontWeight;
			}
			set
			{
				this._fontWeight = value;
				this._onFontWeightChanged();
			}
		}

		public FontStyle? fontStyle
		{
			get
			{
				return this._fontStyle;
			}
			set
			{
				this._fontStyle = value;
				this._onFontStyleChanged();
			}
		}

		public double? textOpacity
		{
			get
			{
				return this._textOpacity;
			}
			set
			{
				this._textOpacity = value;
				this._onTextOpacityChanged();
			}
		}

		public string textFill
		{
			get
			{
				return this._textFill;
			}
			set
			{
				this._textFill = value;
				this._onTextFillChanged();
			}
		}

		public bool? textOverline
		{
			get
			{
				return this._textOverline;
			}
			set
			{
				this._textOverline = value;
				this._onTextOverlineChanged();
			}
		}

		public bool? textLineThrough
		{
			get
			{
				return this._textLineThrough;
			}
			set
			{
				this._textLineThrough = value;
				this._onTextLineThroughChanged();
			}
		}

		public bool? textUnderline
		{
			get
			{
				return this._textUnderline;
			}
			set
			{
				this._textUnderline = value;
				this._onTextUnderlineChanged();
			}
		}

		public TextWritingMode? textWritingMode
		{
			get
			{
				return this._textWritingMode;
			}
			set
			{
				this._textWritingMode = value;
				this._onWritingModeChanged();
			}
		}
		#endregion

		#region protected
		/// <summary>
		/// This is the object endRender passes to the root's draw, so the concrete engine decides
		/// how the tree is painted.
		/// </summary>
		protected abstract IRenderEngineApi _renderEngineApi();

		/// <summary>
		/// Overridable so a subclass can supply its own surface type; it starts at size 0 by 0
		/// until setViewportSize.
		/// </summary>
		protected virtual ISurfaceRenderEngineElement _createRootElement()
		{
			return new _SurfaceRenderEngineElement(0, 0);
		}

		protected virtual string _defaultFontFamily()
		{
			return _SystemUtility.DefaultFontFamily();
		}

		/// <summary>
		/// Checks every value against the first, not against its neighbours, within _epsilon. For
		/// example, [1.0, 1.00005] gives true and [1.0, 1.001] gives false. The list must hold at
		/// least one value, because values[0] is read first.
		/// </summary>
		protected bool _isSameValue(List<double> values)
		{
			var first = values[0];
			foreach (var value in values)
			{
				if (Math.abs(value - first) > this._epsilon)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// These hooks do nothing by default; a subclass overrides them to push the new attribute
		/// to its native drawing state when a setter runs.
		/// </summary>
		protected virtual void _onFillOpacityChanged()
		{
		}

		protected virtual void _onFillChanged()
		{
		}

		protected virtual void _onStrokeOpacityChanged()
		{
		}

		protected virtual void _onStrokeChanged()
		{
		}

		protected virtual void _onStrokeWidthChanged()
		{
		}

		protected virtual void _onStrokeDasharrayChanged()
		{
		}

		protected virtual void _onScalingStrokeChanged()
		{
		}

		protected virtual void _onFontFamilyChanged()
		{
		}

		protected virtual void _onFontSizeChanged()
		{
		}

		protected virtual void _onFontWeightChanged()
		{
		}

		protected virtual void _onFontStyleChanged()
		{
		}

		protected virtual void _onTextOpacityChanged()
		{
		}

		protected virtual void _onTextFillChanged()
		{
		}

		protected virtual void _onTextOverlineChanged()
		{
		}

		protected virtual void _onTextLineThroughChanged()
		{
		}

		protected virtual void _onTextUnderlineChanged()
		{
		}

		protected virtual void _onWritingModeChanged()
		{
		}
		#endregion
	}
}
