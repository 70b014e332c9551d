/*
 * A speech-bubble label: it measures its text, sizes a rounded box around it, and draws the box
 * with a triangular pointer on one side and the text inside. Measuring happens only when the label
 * is dirty: `_renderRefresh` calls `_refresh`, which sets `__size`, `_textSize`, `pointerSize` and
 * `_cornerRadius`. A pointer side is chosen next, through `_setPointerType`,
 * `_setPointerTypeWithIndex` or `_junction`, and that choice grows `__size` by the pointer's
 * length. `_draw` then builds the outline path in `_drawBubble`, keeps it in `_path` for `_paths`,
 * and places the text inside the rectangle that `_drawBubble` returns.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System;


namespace GrapeCity.DataVisualization.Chart
{
	public class _BubbleLabel : _PathPrototype, ILabelShapePrototype, IShapePrototype
	{

		/// <summary>
		/// Shared by all instances and built lazily by the synchronized getters below; callers
		/// receive clones, so options applied to one label never reach this copy.
		/// </summary>
		private static IStyle _defaultNormalStyle = null;
		private static IStyle _defaultTextStyle = null;
		private string _text;
		/// <summary>
		/// Size of the measured text alone, which `_draw` uses as the text rectangle's size.
		/// </summary>
		private ISize _textSize;
		/// <summary>
		/// Full outer size: text plus stroke on both axes, plus corner padding in width, plus the
		/// pointer length once a pointer side has been set.
		/// </summary>
		private ISize __size;
		private IPath _path;
		private BubblePointerType _pointerType;
		private ISize _pointerSize = null;
		private double _cornerRadius;
		private _TextMetricsResult _textMetrics = null;
		/// <summary>
		/// Set by the constructor and by `_setText` when the text changes; `_renderRefresh`
		/// re-measures only while this is true.
		/// </summary>
		private bool _isDirty;
		private GrapeCity.DataVisualization.Options.ITextStyleOption _textStyle = null;
		private GrapeCity.DataVisualization.Options.IStyleOption _backgroundStyle = null;
		private IJunctionLayouter _junctionLayouter = null;
		public ISize pointerSize
		{
			get
			{
				return this._pointerSize;
			}
			set
			{
				this._pointerSize = value;
			}
		}
		public GrapeCity.DataVisualization.Options.ITextStyleOption textStyle
		{
			get
			{
				return this._textStyle;
			}
			set
			{
				this._textStyle = value;
			}
		}
		public GrapeCity.DataVisualization.Options.IStyleOption backgroundStyle
		{
			get
			{
				return this._backgroundStyle;
			}
			set
			{
				this._backgroundStyle = value;
			}
		}
		public IJunctionLayouter junctionLayouter
		{
			get
			{
				return this._junctionLayouter;
			}
			set
			{
				this._junctionLayouter = value;
			}
		}
		public _BubbleLabel(string text)
		{
			this._pointerType = BubblePointerType.bottom;
			this._text = text;
			this._isDirty = true;
			this._textMetrics = null;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		private static IStyle _getDefaultNormalStyle()
		{
			if (_defaultNormalStyle == null)
			{
				_defaultNormalStyle = _StyleUtility._buildStyle(default(double? /* null */), "#333333", default(double? /* null */), "#999999", 0, null, default(bool? /* null */));
			}
			return _defaultNormalStyle;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		private static IStyle _getDefaultTextStyle()
		{
			if (_defaultTextStyle == null)
			{
				double? ib = default(double? /* null */);
				_defaultTextStyle = _StyleUtility._buildStyle(ib, null, default(double? /* null */), null, default(double? /* null */), null, default(bool? /* null */));
				_defaultTextStyle.textFill = "#fafafa";
				_defaultTextStyle.fontSize = "12px";
			}
			return _defaultTextStyle;
		}
		public string _getText()
		{
			return this._text;
		}
		public void _setText(string value)
		{
			if (this._text != value)
			{
				this._text = value;
				this._dirty();
			}
		}
		protected void _dirty()
		{
			this._isDirty = true;
		}
		protected override List<IPath> _paths()
		{
			return new List<IPath>() { this._path };
		}
		/// <summary>
		/// Clones the shared default text style and then layers the `textStyle` option on top, so
		/// each call returns a fresh style object.
		/// </summary>
		private IStyle _getTextStyle()
		{
			IStyle ic = _StyleCloneMaker._styleCloneMaker._cloneOf(_BubbleLabel._getDefaultTextStyle());
			_OptionUtility._applyTextStyleOption(ic, textStyle);
			return ic;
		}
		/// <summary>
		/// Same clone-then-apply pattern as `_getTextStyle`, using `backgroundStyle` over the
		/// default border and fill style.
		/// </summary>
		private IStyle _getBackgroundStyle()
		{
			IStyle ic = _StyleCloneMaker._styleCloneMaker._cloneOf(_BubbleLabel._getDefaultNormalStyle());
			_OptionUtility._applyDataLabelStyleFromStyleOption(ic, backgroundStyle);
			return ic;
		}
		public override IRectangle _box()
		{
			return new _Rectangle(0, 0, this.__size.width, this.__size.height);
		}
		/// <summary>
		/// Adds the pointer's length (`pointerSize.height`) to the height for top or bottom, or to
		/// the width for left or right. Any other value falls to bottom. It adds on every call and
		/// never resets, so `pointerSize` and `__size` must already come from `_refresh`, and a
		/// later `_refresh` is what clears the growth.
		/// </summary>
		public void _setPointerType(BubblePointerType type)
		{
			double pointerSizeValue = this.pointerSize.height;
			switch (type)
			{
				case BubblePointerType.top:
					this.__size.height += pointerSizeValue;
					this._pointerType = BubblePointerType.top;
					break;
				case BubblePointerType.left:
					this.__size.width += pointerSizeValue;
					this._pointerType = BubblePointerType.left;
					break;
				case BubblePointerType.right:
					this.__size.width += pointerSizeValue;
					this._pointerType = BubblePointerType.right;
					break;
				default:
					this.__size.height += pointerSizeValue;
					this._pointerType = BubblePointerType.bottom;
					break;
			}
		}
		/// <summary>
		/// Behaves like `_setPointerType`, but takes the side as an index mapped by
		/// `_toPointerType`.
		/// </summary>
		public void _setPointerTypeWithIndex(int index)
		{
			var type = this._toPointerType(index);
			switch (type)
			{
				case BubblePointerType.top:
					this.__size.height += pointerSize.height;
					this._pointerType = BubblePointerType.top;
					break;
				case BubblePointerType.left:
					this.__size.width += pointerSize.height;
					this._pointerType = BubblePointerType.left;
					break;
				case BubblePointerType.right:
					this.__size.width += pointerSize.height;
					this._pointerType = BubblePointerType.right;
					break;
				default:
					this.__size.height += pointerSize.height;
					this._pointerType = BubblePointerType.bottom;
					break;
			}
		}
		/// <summary>
		/// Maps 1 to top, 2 to left and 3 to right; 0, negative values and anything else map to
		/// bottom.
		/// </summary>
		private BubblePointerType _toPointerType(int index)
		{
			if (index == 1)
			{
				return BubblePointerType.top;
			}
			if (index == 2)
			{
				return BubblePointerType.left;
			}
			if (index == 3)
			{
				return BubblePointerType.right;
			}
			return BubblePointerType.bottom;
		}
		/// <summary>
		/// Returns the point where a connector meets the label, or null before the label has been
		/// measured.
		/// </summary>
		public override IPoint _junction(IMatrix matrix, PointAttachInfo info)
		{
			IRectangle box = default(IRectangle);
			if ((this.__size == null ? 0 : 1) == 0)
			{
				return null;
			}
			// With no layouter, the pointer is forced to bottom, which grows the height by the
			// pointer length. The bottom-centre of the enlarged box, mapped through `matrix`,
			// becomes the junction.
			if ((junctionLayouter == null ? 0 : 1) == 0)
			{
				_setPointerType(BubblePointerType.bottom);
				box = _box();
				IPoint k = _MatrixUtility._transformPoint(matrix, new _Point(box.center.x, box.bottom), null);
				return k;
			}
			else 
			{
				return junctionLayouter._getJunction(matrix, info);
			}
		}
		/// <summary>
		/// Parses the render's font size in base 10; when the render has none, a fixed fallback
		/// value is used instead. The corner radius and pointer size below are both multiples of
		/// this value.
		/// </summary>
		private double _getFontSize(IRender render)
		{
			string fontSizeStr = render.fontSize;
			if ((fontSizeStr == null ? 0 : 1) == 0)
			{
				return _InlineHelper.d(42);
			}
			return GrapeCity.DataVisualization.TypeScript.Functions.parseInt(fontSizeStr, 10);
		}
		private double _getCornerRadius(IRender render)
		{
			return this._getFontSize(render) * _InlineHelper.d(47);
		}
		/// <summary>
		/// Width is the pointer's base along the bubble edge; height is how far the pointer sticks
		/// out. Both scale with the font size.
		/// </summary>
		private ISize _getPointerSize(IRender render)
		{
			double num = this._getFontSize(render);
			return new _Size(num * _InlineHelper.d(32), num * _InlineHelper.d(48));
		}
		/// <summary>
		/// The metrics helper is created on first use and reused for every later measurement by
		/// this label.
		/// </summary>
		protected IMultiLineStringMetricsResult _measureMultiLineString(IRender render, string s, double width, GrapeCity.DataVisualization.Options.TextOverflow overflow)
		{
			if ((_textMetrics == null ? 0 : 1) == 0)
			{
				_textMetrics = new _TextMetricsResult();
			}
			return _textMetrics.measureMultiLineString(render, s, width, overflow, null);
		}
		public override void _renderRefresh(IRender render)
		{
			if (this._isDirty)
			{
				this._refresh(render);
			}
			this._isDirty = false;
		}
		/// <summary>
		/// Measures the text with the text style applied inside a begin/restore transform pair,
		/// then derives the outer size.
		/// </summary>
		public override void _refresh(IRender render)
		{
			IMultiLineStringMetricsResult result = default(IMultiLineStringMetricsResult);
			double stroke = default(double);
			ISize pointerSize = default(ISize);
			double cornerRadius = default(double);
			double? strokeWidthValue = default(double? /* null */);
			// Empty text yields zero sizes and leaves `pointerSize` and `_cornerRadius` as they
			// were.
			if (this._text.Length <= 0)
			{
				this._textSize = new _Size(0, 0);
				this.__size = new _Size(0, 0);
				return;
			}
			render.beginTransform();
			_StyleUtility._applyAllStyle(render, this._getTextStyle());
			result = this._measureMultiLineString(render, this._text, _InlineHelper.d(38), GrapeCity.DataVisualization.Options.TextOverflow.Wrap);
			this._textSize = result.size.clone();
			this.__size = result.size.clone();
			strokeWidthValue = this._getBackgroundStyle().strokeWidth;
			// Reads `.Value`, so the background style must carry a stroke width.
			stroke = (double)strokeWidthValue.Value;
			cornerRadius = this._getCornerRadius(render);
			pointerSize = this._getPointerSize(render);
			this.pointerSize = pointerSize;
			// Worked example: text 40x16, stroke 1 and radius 6 give 40+2+12 = 54 wide and 16+2 =
			// 18 high.
			this.__size.height += stroke * 2;
			this.__size.width += stroke * 2 + cornerRadius * 2;
			// Caps the radius so the rounded corners leave room for the pointer base on a side
			// edge. With height 18 and pointer width 8, min(9-4, 6) gives 5. The width was already
			// padded with the uncapped radius.
			cornerRadius = System.Math.Min(this.__size.height / 2 - pointerSize.width / 2, cornerRadius);
			this._cornerRadius = cornerRadius;
			this.strokeWidth = stroke;
			render.restoreTransform();
			this._isDirty = false;
		}
		/// <summary>
		/// Draws the bubble with the background style, then the text with the text style, each
		/// inside its own begin/restore transform pair. Without a prior `_refresh` (null `__size`)
		/// it draws nothing.
		/// </summary>
		public override void _draw(IRender render)
		{
			double stroke = default(double);
			IRectangle textRect = default(IRectangle);
			double cornerRadius = default(double);
			double? strokeWidthValue = default(double? /* null */);
			if ((this.__size == null ? 0 : 1) == 0)
			{
				return;
			}
			render.beginTransform();
			_StyleUtility._applyAllStyle(render, this._getBackgroundStyle());
			strokeWidthValue = render.strokeWidth;
			stroke = (double)strokeWidthValue.Value;
			cornerRadius = this._cornerRadius;
			// Insets by half the stroke on each side so that the stroke, centred on the path,
			// stays inside `__size`.
			textRect = new _Rectangle(stroke / 2, stroke / 2, this.__size.width - stroke, this.__size.height - stroke);
			textRect = this._drawBubble(render, textRect);
			render.restoreTransform();
			render.beginTransform();
			_StyleUtility._applyAllStyle(render, this._getTextStyle());
			// Places the text inside the pointer-free rectangle: shifted right by the corner
			// radius (matching the width padding from `_refresh`) and down by half a stroke, at
			// the measured text size.
			textRect = new _Rectangle(textRect.left + stroke / 2 + cornerRadius, textRect.top + stroke / 2, this._textSize.width, this._textSize.height);
			render.drawMultiLineString(this._text, textRect, GrapeCity.DataVisualization.Options.TextOverflow.Wrap, GrapeCity.DataVisualization.Options.HAlign.Center, null, null, null);
			render.restoreTransform();
		}
		/// <summary>
		/// Builds and draws the outline. It returns the body rectangle with the pointer's depth
		/// removed, which the caller uses to place the text.
		/// </summary>
		private IRectangle _drawBubble(IRender render, IRectangle rect)
		{
			IPoint point = default(IPoint);
			IPathCommandBuilder builder = default(IPathCommandBuilder);
			List<IPathCommand> commands = default(List<IPathCommand>);
			IRectangle inner = rect.clone();
			ISize size = pointerSize;
			// The tip starts at the rectangle's centre; the switch moves one coordinate onto the
			// pointer side's outer edge, keeping the pointer centred on that side.
			IPoint tip = rect.center;
			double radius;
			switch (this._pointerType)
			{
				case BubblePointerType.top:
					inner.top += size.height;
					inner.height -= size.height;
					tip.y = rect.top;
					break;
				case BubblePointerType.left:
					inner.left += size.height;
					inner.width -= size.height;
					tip.x = rect.left;
					break;
				case BubblePointerType.right:
					// For a right pointer the left edge stays put, so only the width shrinks.
					inner.width -= size.height;
					tip.x = rect.right;
					break;
				default:
					inner.height -= size.height;
					tip.y = rect.bottom;
					break;
			}
			radius = this._cornerRadius;
			commands = new List<IPathCommand>();
			builder = _PathCommandBuilder._defaultPathCommandBuilder;
			// The outline runs clockwise from the left edge just below the top-left corner. Each
			// corner is a quadratic curve whose control point is the corner itself.
			point = new _Point(inner.left, inner.top + radius);
			commands.push(builder._buildMoveToPathCommand(point.x, point.y, false, 0, 0));
			point.x = inner.left + radius;
			point.y = inner.top;
			commands.push(builder._buildQuadraticCurveToPathCommand(inner.left, inner.top, point.x, point.y, false, 0, 0));
			// The pointer is spliced into its edge in the direction of travel: left to right along
			// the top, top to bottom on the right, right to left along the bottom, and bottom to
			// top on the left. Each time it runs to one side of the base, out to the tip, and back
			// to the other side.
			if (this._pointerType == BubblePointerType.top)
			{
				point.x = tip.x - size.width / 2;
				commands.push(builder._buildLineToPathCommand(point.x, point.y, false, 0, 0)
					, builder._buildLineToPathCommand(tip.x, tip.y, false, 0, 0)
				);
				point.x += size.width;
				commands.push(builder._buildLineToPathCommand(point.x, point.y, false, 0, 0));
			}
			point.x = inner.right - radius;
			commands.push(builder._buildLineToPathCommand(point.x, point.y, false, 0, 0));
			point.x = inner.right;
			point.y = inner.top + radius;
			commands.push(builder._buildQuadraticCurveToPathCommand(inner.right, inner.top, point.x, point.y, false, 0, 0));
			if (this._pointerType == BubblePointerType.right)
			{
				point.y = tip.y - size.width / 2;
				commands.push(builder._buildLineToPathCommand(point.x, point.y, false, 0, 0)
					, builder._buildLineToPathCommand(tip.x, tip.y, false, 0, 0)
				);
				point.y += size.width;
				commands.push(builder._buildLineToPathCommand(point.x, point.y, false, 0, 0));
			}
			point.y = inner.bottom - radius;
			commands.push(builder._buildLineToPathCommand(point.x, point.y, false, 0, 0));
			point.x = inner.right - radius;
			point.y = inner.bottom;
			commands.push(builder._buildQuadraticCurveToPathCommand(inner.right, inner.bottom, point.x, point.y, false, 0, 0));
			if (this._pointerType == BubblePointerType.bottom)
			{
				point.x = tip.x + size.width / 2;
				commands.push(builder._buildLineToPathCommand(point.x, point.y, false, 0, 0)
					, builder._buildLineToPathCommand(tip.x, tip.y, false, 0, 0)
				);
				point.x -= size.width;
				commands.push(builder._buildLineToPathCommand(point.x, point.y, false, 0, 0));
			}
			point.x = inner.left + radius;
			commands.push(builder._buildLineToPathCommand(point.x, point.y, false, 0, 0));
			point.x = inner.left;
			point.y = inner.bottom - radius;
			commands.push(builder._buildQuadraticCurveToPathCommand(inner.left, inner.bottom, point.x, point.y, false, 0, 0));
			if (this._pointerType == BubblePointerType.left)
			{
				point.y = tip.y + size.width / 2;
				commands.push(builder._buildLineToPathCommand(point.x, point.y, false, 0, 0)
					, builder._buildLineToPathCommand(tip.x, tip.y, false, 0, 0)
				);
				point.y -= size.width;
				commands.push(builder._buildLineToPathCommand(point.x, point.y, false, 0, 0));
			}
			commands.push(builder._buildClosePathCommand());
			// Kept in `_path` so that `_paths` returns the outline from the most recent draw;
			// before any draw that list holds a null entry.
			this._path = _PathBuilder._defaultPathBuilder._buildPath(commands);
			render.drawPath(this._path, default(GrapeCity.DataVisualization.Options.PathFillType), default(GrapeCity.DataVisualization.Options.LineCap), default(GrapeCity.DataVisualization.Options.LineJoin), null, null);
			return inner;
		}
		/// <summary>
		/// Rejects points outside the box from (0,0) to `__size` before deferring to the base
		/// class's own containment test.
		/// </summary>
		public override bool _contain(IPoint pt)
		{
			var s = this.__size;
			if (pt.y < s.height && pt.x >= 0 && pt.y >= 0 && pt.x < s.width)
			{
				return base._contain(pt);
			}
			return false;
		}
	}
}
