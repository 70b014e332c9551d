/*
 * Hands out default fill, text, line and border styles, each built on first request, kept in a
 * static field and reused after that. Also finds the rendering view for a logical view by walking
 * up its owner views.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public partial class _ViewUtility
	{
		private static IStyle _style = null;
		private static IStyle _textStyle = null;
		private static IStyle _lineStyle = null;
		private static IStyle _borderStyle = null;

		public static IStyle _defaultStyle()
		{
			if (_style == null)
			{
				_style = _StyleUtility._buildStyle(null, "#FFFFFF", null, "#FFFFFF", 1);
			}
			return _style;
		}

		public static IStyle _defaultTextStyle()
		{
			if (_textStyle == null)
			{
				_textStyle = _StyleUtility._buildStyle(null, null, null, null, null);
                // The text style is built with all nulls and then given a black text fill; every
                // caller gets this same instance, so changing it affects all later callers.
                _textStyle.textFill = "#000000";
			}

			return _textStyle;
		}

		public static IStyle _defaultLineStyle()
		{
			if (_lineStyle == null)
			{
				_lineStyle = _StyleUtility._buildStrokeStyle(null, "#FFFFFF", 1);
			}
			return _lineStyle;
		}

		public static IStyle _defaultBorderStyle()
		{
			if (_borderStyle == null)
			{
				_borderStyle = _StyleUtility._buildStrokeStyle(null, "#fff", 0);
			}
			return _borderStyle;
		}

		/// <summary>
		/// 根据逻辑View找到渲染的View
		/// </summary>
		public static IDvView _dvView(IView view)
		{
			if (view is IDvView)
			{
				return view as IDvView;
			}
			// Climbs one owner level per call until it reaches an IDvView or a view with no owner.
			view = view._getOwnerView();
			if (view == null)
			{
				return null; 
			}
			return _dvView(view);
		}
	}
}
