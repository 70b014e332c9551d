/*
 * Base view for one chart axis owned by a plot view; it holds the axis option, its scale and a
 * laid-out rectangle. Layout goes through _layout into _layoutContent. That step formats every
 * scale tick with a plugin-aware formatter. It turns each tick into a label view kept in a list
 * that subclasses read through _axisLabelViews. Drawing wraps _renderAxis in a render transform.
 * When a subclass supplies a style class name, the drawing is also placed inside a named group.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _AxisView : _BaseView<IPlotView>
	{
		private readonly IAxisOption _axisOption;
		private IRectangle _axisRectangle;
		private List<IParallelAxisLabelView> _lableViews;
		private readonly IAxisScale _axisScale;
		public _AxisView(IPlotView ownerView, IAxisOption option, IAxisScale scale) : base(ownerView)
		{
			// Starts as the shared read-only rectangle until a subclass stores a real one through
			// _updateRectangle.
			_axisRectangle = _Rectangle.ReadOnlyRect;
			_lableViews = new List<IParallelAxisLabelView>();
			_axisOption = option;
			_axisScale = scale;
		}
		public IPlotView _plotView()
		{
			return _ownerView;
		}
		public IRectangle _rectangle()
		{
			return _axisRectangle;
		}

		protected void _updateRectangle(IRectangle value)
		{
			_axisRectangle = value;
		}

		public IAxisScale _scale()
		{
			return _axisScale;
		}

		public IAxisOption _option()
		{
			return _axisOption;
		}

		public virtual string _format()
		{
			// Null when the option has no format object; subclasses may override this to supply
			// another source.
			return _option().format != null ? _option().format.value : null;
		}

		protected List<IParallelAxisLabelView> _axisLabelViews() {
			return _lableViews;
		}
		protected virtual string _styleClassName()
		{
			return null;
		}

		protected IStyle _defaultLineStyle()
		{
			return _ViewUtility._defaultLineStyle();
		}
		protected IStyle _defaultMajorTickStyle()
		{
			return _ViewUtility._defaultLineStyle();
		}
		protected IStyle _defaultMinorTickStyle()
		{
			return _ViewUtility._defaultLineStyle();
		}

		protected double _majorTickSize()
		{
			var option = _option();
			if (option.majorTickSize != null)
			{
				return option.majorTickSize.Value;
			}
			else
			{
				// Default major tick length of 7 when the option leaves it unset; minor ticks
				// default to 4 below.
				return 7;
			}
		}

		protected double _minorTickSize()
		{
			var option = _option();
			if (option.minorTickSize != null)
			{
				return option.minorTickSize.Value;
			}
			else
			{
				return 4;
			}
		}

		public void _layout(IRender render, IRectangle rectangle, IRenderContext context)
		{
			_layoutContent(render, rectangle, context);
		}

		protected virtual void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
		{
			var _baseFormat = _format();
			var option = _option();
			// Picks a formatter from the built-in format builders, using both this axis option's
			// plugins and the plot definition's plugin collection.
			var formatter =
				_BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(option.plugins, _plotView()._getDefinition()._pluginCollection);
			render.beginTransform();
			_StyleUtility._applyStyle(render, _defaultMajorTickStyle());
			// The option's tick style is applied after the default line style, so any values it
			// sets are the ones left on the render.
			_OptionUtility._applyLineStyleFromStyleOption(render, option.majorTickStyle);
			var ticks = _scale().ticks();
			// A fresh list on every layout, so labels from an earlier layout pass are not kept
			// alongside the new ones.
			this._lableViews = new List<IParallelAxisLabelView>();
			foreach (var _tick in ticks)
			{
				var label = formatter.format(_baseFormat, _tick, null);
				var view = _createAxisLabelView(label, _tick);
				// A subclass can return null from _createAxisLabelView to leave a tick without a
				// label.
				if (view != null)
				{
					_axisLabelViews().push(view);
				}
			}
			render.restoreTransform();
		}

		protected override void _drawView(IRender render, IRenderContext context)
		{
			var r = context;
			render.beginTransform();
			_StyleUtility._clearStyle(render);
			_applyStyle(render);
			var styleClassName = _styleClassName();
			// The base class returns null here, so it draws directly; a non-empty name such as a
			// subclass's class wraps the axis in a named group.
			if (styleClassName != null && styleClassName.Length > 0)
			{
				render.drawGroup(_styleClassName(), null, null, a => _renderAxis(a, r));
			}
			else
			{
				_renderAxis(render, r);
			}
			render.restoreTransform();
		}

		protected virtual void _renderAxis(IRender render, IRenderContext context)
		{
		}

		protected virtual IParallelAxisLabelView _createAxisLabelView(string title, double tick)
		{
			return new _ParallelAxisLabelView(this, title, tick);
		}

		/// <summary>
		/// Style options are applied in order: chart-wide config, then plot area, then this axis's
		/// own style last.
		/// </summary>
		protected void _applyStyle(IStyle style)
		{
			var p = _plotView()._getDefinition();
			_OptionUtility._applyStyleOption(style, p._dvConfigOption.style);
			_OptionUtility._applyStyleOption(style, p._plotAreaOption.style);
			_OptionUtility._applyStyleOption(style, _option().style);
		}
	}
}
