/*
 * Draws a reference line's label as a bordered, padded box around a single text view. The text
 * view is built on first request, with its style resolved through the reference line label text
 * style policy chosen from the plot's plugins. The same view then serves measuring, layout and
 * rendering. Before each render the text view gets a rotation transform when a nonzero angle and a
 * location have been set, and no transform otherwise.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _ReferenceLineLabelView : _BorderedRectangleView<IReferenceLineCartesianOverlayItemView>
	{
		private ITextView _cachedTextView;
		private readonly string _label;
		private readonly ITextStyleOption _textStyle;
		private readonly IStyleOption _style;

		public _ReferenceLineLabelView(IReferenceLineCartesianOverlayItemView parentView, string label, ITextStyleOption textStyle, IStyleOption style) : base(parentView)
		{
			_label = label;
			_textStyle = textStyle;
			_style = style;
		}

		public IReferenceLineCartesianOverlayItemView _cartesianOverlayReferenceLineItemView()
		{
			return _ownerView;
		}

		/// <summary>
		/// Base background styling runs first, so the style option's fill is applied over it.
		/// </summary>
		protected override void _applyBackgroundStyle(IRender render)
		{
			base._applyBackgroundStyle(render);

			_OptionUtility._applyFillStyleFromStyleOption(render, _style);
		}

		/// <summary>
		/// Unlike the background, the border does not use the base styling; it starts from the
		/// default border style, and the style option's line settings then override it.
		/// </summary>
		protected override void _applyBorderStyle(IRender render)
		{
			_StyleUtility._applyStyle(render, _ViewUtility._defaultBorderStyle());

			_OptionUtility._applyLineStyleFromStyleOption(render, _style);
		}

		public TextOverflow _textOverflow()
		{
			return TextOverflow.None;
		}

		/// <summary>
		/// All four sides get the same padding of 16, and options do not change it.
		/// </summary>
		protected override IPaddingOption _paddings()
		{
			var margin = 16.0;

			return _PaddingUtility._buildPadding(margin,margin,margin,margin);
		}
		
		public ITextView _textView()
		{
			// Built only once; plugin or style changes after the first call do not reach the
			// cached view.
			if (_cachedTextView == null)
			{
				var defaultTextStyle = _StyleUtility._buildStyle();
				var plugins = _cartesianOverlayReferenceLineItemView()._cartesianReferenceLineOverlayView()._getDefinition()._plotConfigOption.plugins;
				var pluginCollection = _cartesianOverlayReferenceLineItemView()._cartesianReferenceLineOverlayView()._getDefinition()._pluginCollection;

				var defaultTextButton =
					_BuildInReferenceLineLabelTextStylePolicyBuilderCollection._defaultBuildInReferenceLineLabelTextStylePolicyBuilders()
						._referenceLineLabelTextStylePolicy(plugins, pluginCollection)
						._getTextStyle(_textStyle, _cartesianOverlayReferenceLineItemView())
					;

				// The policy's resolved style is applied onto a fresh default style, which then
				// becomes the text view's style.
				_StyleUtility._applyAllStyle(defaultTextStyle, defaultTextButton);

				// Left horizontal alignment and middle vertical alignment are fixed here; overflow
				// comes from _textOverflow.
				_cachedTextView = new _TextView(this, _label, _textOverflow(), hAlign: HAlign.Left, vAlign: VAlign.Middle, style: defaultTextStyle, textAlignment: HAlign.Left);

			}

			return _cachedTextView;
		}

		protected override IRectangleViewMetricsResult _measureInnerContent(IRender render, ISize suggestedSize)
		{
			return _textView()._measure(render, suggestedSize);
		}

		protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
		{
			_textView()._layout(render, rectangle, context);
		}

		protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
		{
			var textAngle = _getTextAngle();
			var point = _getTextLocation();

			// An angle of 0 or a missing location clears the transform, so a rotation from an
			// earlier render does not carry over.
			if (textAngle != null && textAngle != 0 && point != null)
			{
				// The rotation is built around the stored text location.
				var match = _MatrixUtility._buildRotateMatrix((double)textAngle, point);
				_textView()._transform = match;
			}
			else
			{
				_textView()._transform = null;
			}
            
			_textView()._render(render, context);
		}

        /// <summary>
        /// Angle and location are set from outside and read only at render time; both start null,
        /// which means no rotation.
        /// </summary>
        double? _textAngle;
        public double? _getTextAngle()
        {
            return _textAngle;
        }
        public void _setTextAngle(double? value)
        {
            _textAngle = value;
        }

        IPoint _textLocation;
        public IPoint _getTextLocation()
        {
            return _textLocation;
        }
        public void _setTextLocation(IPoint value)
        {
            _textLocation = value;
        }
    }
}
