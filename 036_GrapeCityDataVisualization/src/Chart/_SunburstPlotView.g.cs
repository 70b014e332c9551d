using System;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart
{
	public class _SunburstPlotView<TOwnerView> : _BaseHierarchicalPlotView<TOwnerView, ISunburstPointView>, ISunburstPlotView where TOwnerView : IPlotListLayoutView
	{
		private readonly IPointVisibilityPolicy _pointVisibilityPolicy;
		public _SunburstPlotView(TOwnerView layoutView, IHierarchicalPlotDefinition definition, IHierarchicalPlotDataModel plotData) : base(layoutView, definition, plotData)
		{
			_pointViews.reverse();
			_pointVisibilityPolicy = _BuildInPointVisibilityPolicyBuilderCollection._buildInPointVisibilityPolicyBuilders().pointVisibilityPolicy(this, definition._plotConfigOption.plugins, definition._pluginCollection);
		}
		protected override string _createIdentityContent()
		{
			var @base = base._createIdentityContent();
			return ("sunburstPlotView" + @base).GetHashCode().ToString();
		}
		protected override ISunburstPointView _createRootPointView(IBaseHierarchicalPointDataModel dataModel)
		{
			return new _SunburstPointView(this, null, dataModel, null);
		}
		public override IDataLabelsRender _getDataLabelsRender()
		{
			return new _SunburstDataLabelsRender(this);
		}
		private double? _offsetArc;
		private double? _sunburstOffsetArc()
		{
			if (_offsetArc == null)
			{
				var offset = _definition._plotConfigOption.offset;
				if (offset.Count > 0)
				{
					if (offset[0] != null)
					{
						var value = offset[0].value;
						if (value > 10)
							value = 10;
						if (value < 5)
							value = 5;
						_offsetArc = value;
					}
				}
			}
			return _offsetArc;
		}
		protected double _innerRadius()
		{
			var @base = _definition._plotConfigOption.innerRadius;
			if (@base != null)
			{
				return (double)@base;
			}
			return 0;
		}
		public override List<IPointView> _query(string condition)
		{
			var tsForEach = _definition._pluginCollection;
			var vectorConditionalRule = new _VectorConditionalRule(condition, tsForEach);
			List<IPointView> ret = new List<IPointView>();
			this._traverseVisualPointView<ITraverseContext>(delegate (ISunburstPointView point, ITraverseContext _context)
			{
				if (vectorConditionalRule.evaluate(point))
				{
					ret.push(point);
				}
			}, false, null);
			return ret;
		}
		protected double _sweep()
		{
			return _definition._plotConfigOption.sweep * TypeScript.Math.PI / 180;
		}
		protected double _startAngle()
		{
			return _definition._plotConfigOption.startAngle * TypeScript.Math.PI / 180 + TypeScript.Math.PI * 3 / 2;
		}
		public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
		{
			if (_zLevel == currentZLevel)
			{
				var rectangle = _rectangle();
				if (rectangle != null)
				{
					if (rectangle.contains(point))
					{
						var _tsContext = new _HitTestTraverseContext();
						this._traverseVisualPointView<IHitTestTraverseContext>(delegate (ISunburstPointView pointView, IHitTestTraverseContext _context)
						{
							_context._hitTestResult = pointView._hitTest(point, currentZLevel, prediction);
							if (_context._hitTestResult != null)
							{
								_context._cancel = true;
							}
						}, true, _tsContext);
						if (_tsContext._hitTestResult != null)
						{
							return _tsContext._hitTestResult;
						}
					}
				}
			}
			return base._hitTest(point, currentZLevel, prediction);
		}
		protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
		{
			var rootPointView = _rootPointView;
			if (rootPointView != null)
			{
				render.beginTransform();
				{
					_OptionUtility._applyTextStyleOption(render, _definition._plotConfigOption.textStyle);
					var plotViewLayout = _BuildInSunburstPlotViewLayoutBuilderCollection._defaultBuildInSunburstPlotViewLayoutBuilderCollection()._sunburstPlotViewLayout(this, _definition._plotConfigOption.plugins, _definition._pluginCollection);
					if (plotViewLayout != null)
						plotViewLayout._layout(render, rectangle, context, rootPointView, _startAngle(), _sweep(), _innerRadius(), _sunburstOffsetArc());
					_OptionUtility._applyDataPointStyleOption(render, _definition._plotConfigOption.style);
				}
				render.restoreTransform();
				base._layoutContent(render, rectangle, context);
			}
		}
		public ISunburstPointView _getRootSunburstPointView()
		{
			return _rootPointView;
		}
		public IPointVisibilityPolicy _getPointVisibilityPolicy()
		{
			return _pointVisibilityPolicy;
		}
		public void _traverseVisualPointView<TContext>(ITraverseViewCallBack<ISunburstPointView, TContext> callback, bool reserve, TContext context) where TContext : ITraverseContext
		{
			if (_rootPointView == null)
				return;
			if (reserve)
			{
				_rootPointView._traversePointView(delegate (ISunburstPointView _point, TContext _context)
				{
					if (_point != _rootPointView)
					{
						callback(_point, _context);
					}
				}, context);
			}
			else
			{
				_rootPointView._deepLastTraversePointView(delegate (ISunburstPointView _point, TContext _context)
				{
					if (_point != _rootPointView)
					{
						callback(_point, _context);
					}
				}, context);
			}
		}
		public override void _draw(IRender render, IRenderContext context)
		{
			render.beginTransform();
			{
				_OptionUtility._applyDataPointStyleOption(render, _definition._plotConfigOption.style);
				_OptionUtility._applyTextStyleOption(render, _definition._plotConfigOption.textStyle);
				List<ISunburstPointView> pointViews = new List<ISunburstPointView>();
				List<ISunburstPointView> floatedOnTopPointViews = new List<ISunburstPointView>();
				List<ISunburstPointView> selectedPointViews = new List<ISunburstPointView>();
				this._traverseVisualPointView<ITraverseContext>(delegate (ISunburstPointView point, ITraverseContext _context)
				{
					if (point._isHover())
					{
						if (_definition._hoverBehaviorPolicy._changeVisualViewOrder)
						{
							pointViews.push(point);
							return;
						}
					}
					if (point._floated)
					{
						if (_definition._hoverBehaviorPolicy._changeVisualViewOrder)
						{
							floatedOnTopPointViews.push(point);
							return;
						}
					}
					if (point._isSelected())
					{
						selectedPointViews.push(point);
						return;
					}
					point._render(render, context);
				}, false, null);
				selectedPointViews.forEach(delegate (ISunburstPointView point)
				{
					point._render(render, context);
				});
				floatedOnTopPointViews.forEach(delegate (ISunburstPointView point)
				{
					point._render(render, context);
				});
				pointViews.forEach(delegate (ISunburstPointView point)
				{
					point._render(render, context);
				});
			}
			render.restoreTransform();
		}
	}
}
