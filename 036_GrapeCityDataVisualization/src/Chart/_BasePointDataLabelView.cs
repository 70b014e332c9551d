/*
 * Data label view for a single point that resolves its text settings and styles from several
 * option levels, draws an optional connecting line, and aligns that line's end with a rotated
 * label. Overflow and alignment are looked up from the point's own text style, then the label
 * option, then the plot config, then the global config. Styles are layered from broad defaults to
 * point-specific settings. After layout, a set angle rotates the label, and the line's end point
 * is moved to where the line meets the rotated label's edge.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _BasePointDataLabelView<TPointView> : _BaseDataLabelView<TPointView, IPlotConfigTextOption>,IPointDataLabelView where TPointView : IPointView
	{
		/// <summary>
		/// Cached result of _createDefaultStyle, built on first use by _getDefaultStyle.
		/// </summary>
		private IStyle _defaultStyle;

		protected readonly TPointView _pointView;

		public _BasePointDataLabelView(TPointView ownerView, IDataLabelContent content, IPlotConfigTextOption option) 
			:base(ownerView, content, option)
		{
			this._pointView = ownerView;
			
		}

		/// <summary>
		/// The maximum width (in pixels) of the data label content by which text overflow occurs.
		/// </summary>
		public double maxWidth
		{
			get
			{
				double? maxWidth = this.__option.maxWidth;
				if (maxWidth == null)
				{
					// Used when the label option leaves maxWidth unset.
					return 38;
				}
				return (double)maxWidth;				
			}
		}

		/// <summary>
		/// The first non-null value along the lookup chain wins, and Clip is used when every level
		/// leaves overflow unset.
		/// </summary>
		protected override TextOverflow _textOverflow()
		{
			TextOverflow? textOverflow;
			var pointView = this._pointView;
			textOverflow = pointView.text.textStyle.overflow;
			if (textOverflow == null)
			{
				textOverflow = this.__option.textStyle.overflow;
			}
			if (textOverflow == null)
			{
				pointView = this._pointView;
				textOverflow = (TextOverflow?)(pointView._getPlotView()._getDefinition()._plotConfigOption.textStyle.overflow);
			}
			if (textOverflow == null)
			{
				pointView = this._pointView;
				textOverflow = (TextOverflow?)(pointView._getPlotView()._getDefinition()._dvConfigOption.textStyle.overflow);
			}
			return _NativeExtension._toNonNullEnum<TextOverflow>(textOverflow, TextOverflow.Clip);
		}

		/// <summary>
		/// Uses the same lookup order as _textOverflow but has no final default, so it returns null
		/// when no level sets an alignment.
		/// </summary>
		protected override HAlign? _textAlignment()
		{
			HAlign? textAlignment;
			var pointView = this._pointView;
			textAlignment = pointView.text.textStyle.alignment;
			if (textAlignment == null)
			{
				textAlignment = this.__option.textStyle.alignment;
			}
			if (textAlignment == null)
			{
				pointView = this._pointView;
				textAlignment = (HAlign?)(pointView._getPlotView()._getDefinition()._plotConfigOption.textStyle.alignment);
			}
			if (textAlignment == null)
			{
				pointView = this._pointView;
				textAlignment = (HAlign?)(pointView._getPlotView()._getDefinition()._dvConfigOption.textStyle.alignment);
			}
			return textAlignment;
		}		

		protected override IStyle _createStyle()
		{
			// Applied from broadest to most specific: the default style, the global text style,
			// the plot text style, the point's text option and finally the point's own text style.
			var style = _StyleUtility._buildStyle();
			_StyleUtility._applyAllStyle(style, this._getDefaultStyle());
			var pointView = this._pointView;
			_OptionUtility._applyTextStyleOption(style, pointView._getPlotView()._getDefinition()._dvConfigOption.textStyle);
			pointView = this._pointView;
			_OptionUtility._applyTextStyleOption(style, pointView._getPlotView()._getDefinition()._plotConfigOption.textStyle);
			pointView = this._pointView;
			_OptionUtility._applyTextStyleOption(style, pointView._getTextOption().textStyle);
			pointView = this._pointView;
			_OptionUtility._applyTextStyleOption(style, pointView.text.textStyle);

			// Fill starts as none, so the label stays unfilled unless one of the style options
			// below sets a fill.
			_StyleUtility._applyFill(style, _CssColor._none());
			pointView = this._pointView;
			_OptionUtility._applyFillStyleFromStyleOption(style, pointView._getPlotView()._getDefinition()._dvConfigOption.style);
			pointView = this._pointView;
			_OptionUtility._applyFillStyleFromStyleOption(style, pointView._getPlotView()._getDefinition()._plotAreaOption.style);
			pointView = this._pointView;
			_OptionUtility._applyFillStyleFromStyleOption(style, pointView._getTextOption().style);
			
			// Stroke starts as the default border with the point's color, then takes line settings
			// from the global, plot area and label option styles in that order.
			_StyleUtility._applyStyle(style, _ViewUtility._defaultBorderStyle());
			_StyleUtility._applyStroke(style, this._defaultStrokeColor());
			pointView = this._pointView;
			_OptionUtility._applyLineStyleFromStyleOption(style, pointView._getPlotView()._getDefinition()._dvConfigOption.style);
			pointView = this._pointView;
			_OptionUtility._applyLineStyleFromStyleOption(style, pointView._getPlotView()._getDefinition()._plotAreaOption.style);
			_OptionUtility._applyLineStyleFromStyleOption(style, this.__option.style);

			return style;
		}

		protected override IColor _defaultStrokeColor()
		{			
			var pointView = this._pointView;
			return pointView._getPointColor();
		}
		
		protected IStyle _getDefaultStyle()
		{
			// Created once per instance; a subclass changes the default by overriding
			// _createDefaultStyle.
			if (this._defaultStyle == null)
			{
				this._defaultStyle = this._createDefaultStyle();
			}
			return this._defaultStyle;
		}

		protected virtual IStyle _createDefaultStyle()
		{
			var style = _StyleUtility._buildStyle();
			style.fontSize = "8pt";
			style.textFill = _CssColor._black().color;			
			return style;
		}

		public TextPosition _position()
		{
			// Falls back to OutEnd when the option sets no position.
			return _NativeExtension._toNonNullEnum<TextPosition>(this.__option.position, TextPosition.OutEnd);
		}

		public LinePosition _linePosition()
		{
			// Falls back to FixedOnInsideMove when the option sets no line position.
			return _NativeExtension._toNonNullEnum<LinePosition>(this.__option.linePosition, LinePosition.FixedOnInsideMove);
		}

		protected override void _drawView(IRender render, IRenderContext context)
		{
			// The line is drawn only when there is text, and before the base draw, so it comes
			// ahead of the label in the output.
			if (this.__text != null)
			{
				this._renderConnectingLine(render, context);
			}

			base._drawView(render, context);			
		}

		protected virtual void _renderConnectingLine(IRender render, IRenderContext context)
		{
			// A connecting line is drawn only when the option supplies a connecting line style.
			if (this.__option.connectingLineStyle == null)
			{
				return;
			}
			IPoint startPoint = this._startPoint;
			IPoint endPoint = this._endPoint;
			// Both ends are needed; _layout can set the end point to null when no edge of the
			// rotated label is crossed.
			if (startPoint != null && endPoint != null)
			{
				// The connecting line style is applied between beginTransform and the matching
				// restoreTransform below.
				render.beginTransform();
				this._applyConnectingLineStyle(render);
				render.drawGroup("connectingLine", null, null, new CallbackGroupContentDraw((r) =>
				{
					r.drawLine(startPoint.x, startPoint.y, endPoint.x, endPoint.y);
				}));
				render.restoreTransform();
			}
		}

		protected void _applyConnectingLineStyle(IRender render)
		{
			IStyle style = null;
			var style1 = this.__option.connectingLineStyle;
			if (style1 != null)
			{
				style = _StyleUtility._buildStyle();
				_OptionUtility._applyLineStyleFromStyleOption(style, style1);
				// When the connecting line style gives no stroke color, the point's color is used.
				if (style.stroke == null)
				{
					style.stroke = this._defaultStrokeColor();
				}
				_StyleUtility._applyStyle(render, style);
			}
		}

		public IPointView _getPointView()
		{
			return this._pointView;
		}

		public override void _layout(IRender render, IRectangle rectangle, IRenderContext context)
		{
			base._layout(render, rectangle, context);			
			// Runs only when both line ends exist and an angle is set. The text is rotated about
			// its rectangle's center, and then the end point is recomputed against the rotated
			// shape.
			if (this._startPoint != null)
			{
				if (this._endPoint != null)
				{
					double? angle = this.__option.angle;
					if (angle != null)
					{
						var angleInRadian = _Utility._degreeToRadian((double)angle);
						this._setTextAngle(angleInRadian);
						this._setTextLocation(this._textView()._getRectangle().center);
						IPoint points1 = null;
						var points0 = this._rotatedRectangle();
						var points2 = points0.points;
						var points = points0.center;
						for (var index = 0; index < points2.Count; ++index)
						{
							// The modulo closes the polygon: with four corners, index 3 pairs with
							// index 0.
							var nextIndex = (index + 1) % points2.Count;
							// Tests each edge against the segment from the start point to the
							// rotated rectangle's center, and stops at the first edge that
							// intersects it.
							points1 = _ShapeUtil.getSegmentsIntersection(points2.get(index), points2.get(nextIndex), this._startPoint, points);
							if (points1 != null)
							{
								break;
							}
						}
						// If no edge intersects, this becomes null and the connecting line is
						// skipped when drawing.
						this._endPoint = points1;
					}
				}
			}		
		}
	}
}
