/*
 * Provides built-in chart helpers. Two list filters pick either one element by index or a stepped
 * slice, and both count negative positions back from the end. Static tests check whether a label
 * shape overlaps rectangles or other shapes, and a layer draws its registered trackers. Thin
 * wrappers expose axis category values, labels and titles as models, and a runner builds
 * conditional formatting rules from an axis definition and applies them to its labels. A lazily
 * created default collection of cartesian plot layout builders returns the first layout any of
 * them produces.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Keeps one element of a list, chosen by a possibly negative or out-of-range index that is
	/// clamped into the list.
	/// </summary>
	public class _IndexFilter<T> : IArrayFilter<T>
	{
		protected readonly double _index;

		public _IndexFilter(double index)
		{
			this._index = index;
		}

		public List<T> _filter(List<T> arr)
		{
			if (arr != null)
			{
				// Negative indices count from the end and out-of-range ones clamp. With 5 items,
				// -1 gives 4, -7 gives 0 and 10 gives 4, and the cast truncates 2.7 to 2.
				int index = this._index < 0.0 ? (int)global::GrapeCity.DataVisualization.TypeScript.Math.max(0.0, this._index + (double)arr.Count) : (int)global::GrapeCity.DataVisualization.TypeScript.Math.min((double)arr.Count - 1.0, this._index);
				List<T> result = new List<T>();
				// An empty list makes the index min(-1, i), which is negative, so the result is an
				// empty list instead of an out-of-range read.
				if (0 > index)
				{
					return result;
				}
				if (index >= arr.Count)
				{
					return result;
				}
				T[] array = new T[1];
				array[0] = arr[index];
				global::GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(result, array);
				return result;
			}
			// A null list yields null rather than an empty list.
			return null;
		}
	}

	/// <summary>
	/// Copies a start/end/step slice of a list, in the manner of a Python-style slice.
	/// </summary>
	public class _SliceFilter<T> : IArrayFilter<T>
	{
		protected readonly double? _start;

		protected readonly double? _end;

		protected readonly double? _step;

		public _SliceFilter(double? start, double? end, double? step)
		{
			this._start = start;
			this._end = end;
			this._step = step;
		}

		public List<T> _filter(List<T> arr)
		{
			if (arr != null)
			{
				double count = (double)arr.Count;
				double start = 0.0;
				if (_start.HasValue && !global::GrapeCity.DataVisualization.TypeScript.Functions.isNaN(_start))
				{
					start = _start.Value;
				}
				double end = count;
				// An end of zero or NaN falls back to the list length, so an end of 0 means the
				// whole list, not an empty slice.
				if (_end.HasValue && _end.Value != 0.0 && !global::GrapeCity.DataVisualization.TypeScript.Functions.isNaN(_end))
				{
					end = _end.Value;
				}
				double step = 1.0;
				// A step of zero falls back to 1, which keeps the loop below from never advancing.
				if (_step.HasValue && _step.Value != 0.0 && !global::GrapeCity.DataVisualization.TypeScript.Functions.isNaN(_step))
				{
					step = _step.Value;
				}
				// With 5 items, a start of -2 becomes 3 and an end of -1 becomes 4, so only item 3
				// is copied. A start of 10 clamps to 5 and nothing is copied.
				start = start < 0.0 ? global::GrapeCity.DataVisualization.TypeScript.Math.max(0.0, start + count) : global::GrapeCity.DataVisualization.TypeScript.Math.min(count, start);
				end = end < 0.0 ? global::GrapeCity.DataVisualization.TypeScript.Math.max(0.0, end + count) : global::GrapeCity.DataVisualization.TypeScript.Math.min(count, end);
				List<T> result = new List<T>();
				// The i >= 0 test ends negative-step walks. Start 3, end 5 and step -1 copy items
				// 3, 2, 1 and 0.
				for (double i = start; i < end && i >= 0.0; i += step)
				{
					T[] array = new T[1];
					array[0] = global::GrapeCity.DataVisualization.TypeScript.ArrayExtension.get(arr, i);
					global::GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(result, array);
				}
				return result;
			}
			return null;
		}
	}

	public partial class _LabelOverlapChecker
	{
		/// <summary>
		/// Rebuilds each rectangle as a shape from its center point, width, height and 0, then
		/// stops at the first intersection. An empty list gives false, and a null entry throws
		/// instead of being skipped.
		/// </summary>
		private static bool _overlapsAnyRectangle(_RectangleShape shape, List<IRectangle> rectangles)
		{
			foreach (IRectangle item in rectangles)
			{
				if (item == null)
				{
					throw new AssertError(ErrorCode.UnexpectedNullValue, new object[1]
					{
						item
					});
				}
				_RectangleShape itemShape = new _RectangleShape((item.left + item.right) / 2.0, (item.top + item.bottom) / 2.0, item.width, item.height, 0.0);
				if (_ShapeUtil._whetherIntersect(shape, itemShape))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same early-exit test as above, but against shapes that need no conversion. A null entry
		/// throws AssertError.
		/// </summary>
		private static bool _overlapsAnyShape(_RectangleShape shape, List<_RectangleShape> shapes)
		{
			foreach (_RectangleShape item in shapes)
			{
				if (item == null)
				{
					throw new AssertError(ErrorCode.UnexpectedNullValue, new object[1]
					{
						item
					});
				}
				if (_ShapeUtil._whetherIntersect(item, shape))
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Draws trackers in the order they were appended. hitTest returns null, so this layer never
	/// reports a hit.
	/// </summary>
	public class _WidgetLayer : ILayer
	{
		private List<ITracker> _trackers;

		public _WidgetLayer()
		{
			this._trackers = new List<ITracker>();
		}

		public void render(IRender render)
		{
			// Uses a List enumerator, so adding or removing trackers from inside a draw call would
			// make MoveNext throw.
			using (List<ITracker>.Enumerator di = this._trackers.GetEnumerator())
			{
				while ((!di.MoveNext()) ? false : true)
				{
					di.Current.draw(render);
				}
			}
		}

		public HitTestResult hitTest(IPoint point)
		{
			return null;
		}

		public void _appendTracker(ITracker tracker)
		{
			List<ITracker> list = this._trackers;
			ITracker[] array = new ITracker[1];
			array[0] = tracker;
			GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(list, array);
		}

		public void _removeTracker(ITracker tracker)
		{
			// Removes one entry at the tracker's first index in the list.
			GrapeCity.DataVisualization.TypeScript.ArrayExtension.splice(this._trackers, new System.Nullable<int>(GrapeCity.DataVisualization.TypeScript.ArrayExtension.indexOf(this._trackers, tracker)), new System.Nullable<int>(1), System.Array.Empty<ITracker>());
		}

		/// <summary>
		/// Swaps in a new empty list rather than removing trackers one by one.
		/// </summary>
		public void _reset()
		{
			this._trackers = new List<ITracker>();
		}
	}

	public class _AxisCategoryModel : IAxisCategoryModel, IQueryInterface
	{
		private readonly List<ICategoryValueView> _categoryValueViews;

		public _AxisCategoryModel(List<ICategoryValueView> categoryValues)
		{
			this._categoryValueViews = categoryValues;
		}

		/// <summary>
		/// Builds a new list on each access, and views that are not ICategoryValueModel become null
		/// entries. The result therefore always has one slot per view.
		/// </summary>
		public List<ICategoryValueModel> categoryValues
		{
			get
			{
				List<ICategoryValueView> list = this._categoryValueViews;
				return GrapeCity.DataVisualization.TypeScript.ArrayExtension.map<ICategoryValueModel, ICategoryValueView>(list, categoryValueView => categoryValueView is ICategoryValueModel ? categoryValueView as ICategoryValueModel : null);
			}
		}

		/// <summary>
		/// Returns null for every name.
		/// </summary>
		public IQueryInterface queryInterface(string name)
		{
			return null;
		}
	}

	public class _AxisConditionalFormattingRuleRunner
	{
		/// <summary>
		/// Reads the rule options from the axis definition, builds rules from them, then applies
		/// the rules to the axis labels.
		/// </summary>
		public void _apply(IAxisView axisView)
		{
			this._applyAxisLabelConditionFormattingRules(axisView, this._createAxisLabelConditionalFormattingRules(axisView, axisView._getDefinition()._option.rules));
		}

		protected void _applyAxisLabelConditionFormattingRules(IAxisView axisView, List<IConditionalFormattingRule> rules)
		{
			foreach (IConditionalFormattingRule rule in rules)
			{
				// Only rules whose option type is the empty string reach the labels. Each such
				// rule is applied to every label view, in rule order.
				if (rule._option.type == "")
				{
					foreach (IAxisLabelView labelView in axisView._labelViews())
					{
						labelView._applyConditionFormattingRule(rule);
					}
				}
			}
		}

		protected List<IConditionalFormattingRule> _createAxisLabelConditionalFormattingRules(IAxisView axisView, List<IRuleOption> ruleOptions)
		{
			List<IConditionalFormattingRule> result = new List<IConditionalFormattingRule>();
			// Null options are skipped and options the built-in builders cannot turn into a rule
			// are dropped. Each build gets a fresh empty plugin option list plus the coordinate
			// system's plugin collection.
			foreach (IRuleOption ruleOption in ruleOptions)
			{
				if (ruleOption != null)
				{
					List<IConfigPluginOption> pluginOptions = new List<IConfigPluginOption>();
					PluginCollection pluginCollection = axisView._getCoordinateSystemView()._getDefinition()._pluginCollection;
					IConditionalFormattingRule rule = _BuildInConditionalFormattingRuleBuilderCollection._defaultBuildInConditionalFormattingRuleBuilders()._conditionalFormattingRule(ruleOption, pluginOptions, pluginCollection);
					if (rule != null)
					{
						IConditionalFormattingRule[] array = new IConditionalFormattingRule[1];
						array[0] = rule;
						global::GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(result, array);
					}
				}
			}
			return result;
		}
	}

	public class _AxisLabel : IAxisLabel, IQueryInterface
	{
		private readonly List<IAxisLabelView> _axisLabelViews;

		public _AxisLabel(List<IAxisLabelView> axisLabelViews)
		{
			this._axisLabelViews = axisLabelViews;
		}

		public List<IAxisLabelModel> labels()
		{
			return GrapeCity.DataVisualization.TypeScript.ArrayExtension.asArray<IAxisLabelModel>(this._axisLabelViews);
		}

		public IQueryInterface queryInterface(string name)
		{
			return null;
		}
	}

	public class _AxisTitle : IAxisTitle, IQueryInterface
	{
		private readonly IAxisTitleView _axisTitleView;

		public _AxisTitle(IAxisTitleView axisTitleView)
		{
			this._axisTitleView = axisTitleView;
		}

		/// <summary>
		/// Asks the title view for its interface with an empty name. A null answer throws
		/// RuntimeError, while an answer that is not IAxisTitleModel comes back as null.
		/// </summary>
		public IAxisTitleModel title()
		{
			IQueryInterface queryResult = this._axisTitleView.queryInterface("");
			if (queryResult != null)
			{
				return queryResult as IAxisTitleModel;
			}
			throw new RuntimeError(ErrorCode.UnexpectedNullValue);
		}

		public IQueryInterface queryInterface(string name)
		{
			return null;
		}
	}

	public class _BuildInCartesianPlotLayoutBuilderCollection : _BuildInObjectCollection<ICartesianPlotLayoutBuilder>
	{
		private static _BuildInCartesianPlotLayoutBuilderCollection _defaultCollection;

		public const string _pluginType = "PlotLayout";

		/// <summary>
		/// The lock makes concurrent first calls create the default collection only once.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public static _BuildInCartesianPlotLayoutBuilderCollection defaultBuildInCartesianPlotLayoutBuilders()
		{
			if (_defaultCollection == null)
			{
				// Seeds the collection with waterfall, bar and general cartesian layouts and an
				// empty type string.
				_defaultCollection = new _BuildInCartesianPlotLayoutBuilderCollection(new List<ICartesianPlotLayoutBuilder>
				{
					new _WaterfallPlotLayout(),
					new _BarPlotLayout(),
					new _CartesianPlotLayout()
				}, "");
			}
			return _defaultCollection;
		}

		public _BuildInCartesianPlotLayoutBuilderCollection(List<ICartesianPlotLayoutBuilder> objects, string type) : base(objects, type)
		{
		}

		/// <summary>
		/// Plugins that are not layout builders convert to null.
		/// </summary>
		protected override ICartesianPlotLayoutBuilder _convert(IPlugin plugin)
		{
			if (plugin is ICartesianPlotLayoutBuilder)
			{
				return plugin as ICartesianPlotLayoutBuilder;
			}
			return null;
		}

		/// <summary>
		/// Returns the first non-null layout built by the builders that _objects yields for these
		/// options and plugins, or null if every builder declines.
		/// </summary>
		public ICartesianPlotLayout _cartesianPlotLayout(ICartesianPlotView plotView, List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
		{
			foreach (_BuildInObjectInfo<ICartesianPlotLayoutBuilder> info in _objects(options, pluginCollection))
			{
				ICartesianPlotLayout layout = info.item.buildPlotLayout(plotView, options);
				if (layout != null)
				{
					return layout;
				}
			}
			return null;
		}
	}
}
