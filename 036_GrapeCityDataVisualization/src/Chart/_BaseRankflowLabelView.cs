/*
 * Serves as the base for rankflow label views. It wraps one text view that is created on first use
 * and shared by measuring, drawing, translating and overlap shapes. The style starts as the
 * default text style, with the option's text style and label style laid over it. Drawing first
 * runs an overlap check on this label alone and stops early once the label is flagged as
 * overlapping; otherwise it rotates the text about its centre when an angle is set. Subclasses
 * supply _layout.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _BaseRankflowLabelView<TOwnerView> : _BaseView<TOwnerView>, IRankflowLabelView
		where TOwnerView : IView
	{
		public _BaseRankflowLabelView(TOwnerView ownerView, string text,
			GrapeCity.DataVisualization.Options.IRankflowPlotConfigTextOption textOption) : base(ownerView)
		{
			_text = text;
			this._textOption = textOption;
			this._isOverlap = false;
			this._textView = null;
		}

		private GrapeCity.DataVisualization.Options.TextOverflow _getTextOverflow
			(GrapeCity.DataVisualization.Options.IRankflowPlotConfigTextOption textOption)
		{
			// Overflow falls back to Clip when there is no option or when its text style leaves
			// overflow unset.
			var overflow = textOption == null ?
				(GrapeCity.DataVisualization.Options.TextOverflow?)null : textOption.textStyle.overflow;

			return overflow.HasValue ? overflow.Value :
				GrapeCity.DataVisualization.Options.TextOverflow.Clip;
		}

		private GrapeCity.DataVisualization.Options.HAlign? _getTextAlignment
			(GrapeCity.DataVisualization.Options.IRankflowPlotConfigTextOption textOption)
		{
			return textOption == null ?
				(GrapeCity.DataVisualization.Options.HAlign?)null : textOption.textStyle.alignment;
		}

		private double? _getTextAngle
			(GrapeCity.DataVisualization.Options.IRankflowPlotConfigTextOption textOption)
		{
			return textOption == null ? (double?)null : textOption.angle;
		}

		protected virtual IStyle _buildStyle(
			GrapeCity.DataVisualization.Options.IRankflowPlotConfigTextOption textOption)
		{
			double? num = null;
			// Starts from an empty style and applies the defaults before the option values, so the
			// option's settings override the defaults.
			IStyle text = _StyleUtility._buildStyle(num, null, null, null, null, null, null);
			_StyleUtility._applyAllStyle(text, _getDefaultStyle());
			if (textOption != null)
			{
				_OptionUtility._applyTextStyleOption(text, textOption.textStyle);
				_OptionUtility._applyDataLabelStyleFromStyleOption(text, _textOption.style);
			}
			return text;
		}

		protected virtual IStyle _getDefaultStyle()
		{
			return _ViewUtility._defaultTextStyle();
		}

		protected override IRegion _getClipping()
		{
			var textOverFlow = _textOption == null ?
				(GrapeCity.DataVisualization.Options.TextOverflow?)null : _textOption.textStyle.overflow;

			// Clipping applies only when Clip is set explicitly and only after the text view
			// exists. A negative width or height is clamped to 0 in the clip region.
			if (textOverFlow.HasValue && textOverFlow.Value == GrapeCity.DataVisualization.Options.TextOverflow.Clip)
			{
				if (_textView != null)
				{
					var rect = _textView._getRectangle();
					return RegionBuilder.defaultRegionBuilder.buildRectangleRegion(rect.left,
						rect.top, rect.width > 0 ? rect.width : 0,
						rect.height > 0 ? rect.height : 0);
				}
			}

			return null;
		}

		public override bool _isVisible()
		{
			bool visible = base._isVisible();
			if (visible)
			{
				// Null or empty text is shown only when showNullRankflowLabel allows it; in every
				// other case the base visibility stands.
				if (_text == null || _text == "")
				{
					return _textOption.showNullRankflowLabel;
				}
			}

			return visible;
		}

		public Options.IRankflowPlotConfigTextOption _getTextOption()
		{
			return _textOption;
		}

		public ITextView _getTextView()
		{
			// The text view is built once and cached, so its text, overflow, alignment and style
			// are fixed from the option at first use.
			if (this._textView == null)
			{
				this._textView = new _TextView(this, _text, _getTextOverflow(_textOption),
					null, Options.HAlign.Left, Options.VAlign.Top, _buildStyle(_textOption),
					null, _getTextAlignment(_textOption), null);
			}

			return this._textView;
		}

		public virtual IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
		{
			return _getTextView()._measure(render, suggestedSize);
		}

		protected override void _drawView(IRender render, IRenderContext context)
		{
			if (_textOption != null)
			{
				var array = new List<IRankflowLabelView>();
				array.Add(this);
				var overlappingLabels = this._textOption.overlappingLabels;
				// Default is treated as Hide for rankflow labels.
				if (overlappingLabels == Options.OverlappingLabels.Default)
				{
					overlappingLabels = Options.OverlappingLabels.Hide;
				}
				_LabelOverlapChecker._checkOverlap(context, array, overlappingLabels);
			}
			if (_getOverlap()) return;
			var textRenderView = _getTextView();
			var textAngle = _getTextAngle(_textOption);
			// An unset or zero angle clears the transform, so a rotation set on an earlier draw
			// does not carry over.
			if (textAngle.HasValue && textAngle.Value != 0)
			{
				var matrix = _MatrixUtility._buildRotateMatrix(
					_Utility._degreeToRadian((double)textAngle.Value), textRenderView._getRectangle().center);
				textRenderView._transform = matrix;
			}
			else
			{
				textRenderView._transform = null;
			}
			textRenderView._render(render, context);
		}

		public bool _getOverlap()
		{
			return _isOverlap;
		}

		public void _setOverlap(bool value)
		{
			_isOverlap = value;
		}

		public void _translate(double dx, double dy)
		{
			// Shifts only the left and top of the text rectangle; its width and height keep their
			// values.
			var rectangle = _getTextView()._getRectangle();
			rectangle.left += dx;
			rectangle.top += dy;
		}

		public IShape _shape()
		{
			var textRect = _getTextView()._getRectangle();
			var textAngle = _getTextAngle(_textOption);
			// The shape is the text rectangle placed around its centre and rotated by the angle in
			// radians; a missing angle counts as 0.
			return new _RectangleShape(textRect.center.x, textRect.center.y,
				textRect.width, textRect.height, _Utility._degreeToRadian(textAngle == null ? 0 : (double)textAngle));
		}

		public abstract void _layout(IRender render, IRectangle rectangle, IRenderContext context);

		/// <summary>
		/// Set through _setOverlap and read before drawing; a true value skips rendering.
		/// </summary>
		private bool _isOverlap = false;
		private ITextView _textView = null;
		protected readonly string _text;
		protected readonly Options.IRankflowPlotConfigTextOption _textOption;
	}
}
