/*
 * Assigns a value of type T to each map data element, with the derived class producing the values
 * through CreateValues and the rule's properties evaluated lazily through the expression
 * evaluator. On first use of Ranges or GetValue, RangeProvider2.Create picks one of three
 * strategies. If the rule has no data value expression, elements are paired by position with
 * generated values. If the first non-null element is numeric, numeric ranges come from custom
 * buckets or from MapRuleClassifier bounds. Otherwise each distinct category gets its own range.
 * GetValue returns the value of the first range that contains the element, or default when none
 * does.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal abstract class MapRule<T>
	{
		private readonly Lazy<IItemCollection<object>> _elements;
		private readonly Lazy<GrapeCity.QuaveRen.PageReportModel.MapRuleDistributionType> _distributionType;
		private readonly Lazy<int> _bucketCount;
		private readonly Lazy<double> _startValue;
		private readonly Lazy<double> _endValue;
		private readonly Lazy<string> _legendText;
		private readonly Lazy<IItemCollection<Bucket>> _buckets;

		/// <summary>
		/// Should yield count values. Every provider tolerates fewer and falls back to default(T)
		/// for any missing position.
		/// </summary>
		protected abstract IEnumerable<T> CreateValues(int count);

		protected MapRule(MapAppearanceRule rule, IEnumerable<object> elements, IExpressionEvaluatorService evaluator)
		{
			Rule = rule ?? throw new ArgumentNullException(nameof(rule));
			if (elements is null)
				throw new ArgumentNullException(nameof(elements));
			if (evaluator is null)
				throw new ArgumentNullException(nameof(evaluator));

			// The element sequence is enumerated once, on first access, and the resulting
			// collection is then reused by every provider.
			_elements = new Lazy<IItemCollection<object>>(() => elements.ToItemCollection());
			// The second argument to each Evaluate call is a fallback, such as Optimal
			// distribution, 5 buckets, NaN start and end, or the default legend format.
			_distributionType = new Lazy<GrapeCity.QuaveRen.PageReportModel.MapRuleDistributionType>(() => evaluator.Evaluate(rule.DistributionType, GrapeCity.QuaveRen.PageReportModel.MapRuleDistributionType.Optimal));
			_bucketCount = new Lazy<int>(() => evaluator.Evaluate(rule.BucketCount, 5));
			_startValue = new Lazy<double>(() => evaluator.Evaluate(rule.StartValue, double.NaN));
			_endValue = new Lazy<double>(() => evaluator.Evaluate(rule.EndValue, double.NaN));
			_legendText = new Lazy<string>(() => evaluator.Evaluate(rule.LegendText, "#FROMVALUE{N0} - #TOVALUE{N0}"));

			_buckets = new Lazy<IItemCollection<Bucket>>(() => rule.MapBuckets.Select(bucket => new Bucket(bucket, evaluator)).ToItemCollection());
		}

		private IItemCollection<Bucket> Buckets => _buckets.Value;

		protected MapAppearanceRule Rule { get; private set; }
		protected IItemCollection<object> Elements => _elements.Value;

		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo DataValue => Rule.DataValue;
		public GrapeCity.QuaveRen.PageReportModel.MapRuleDistributionType DistributionType => _distributionType.Value;
		public int BucketCount => _bucketCount.Value;
		public double StartValue => _startValue.Value;
		public double EndValue => _endValue.Value;
		public string LegendName => Rule.LegendName;
		public string LegendText => _legendText.Value;

		/// <summary>
		/// The provider is built on first access and cached, so Elements, the bucket count and the
		/// other rule values are read only at that moment.
		/// </summary>
		private RangeProvider2 Rangs => _rangs ?? (_rangs = RangeProvider2.Create(this));
		private RangeProvider2 _rangs;

		public IItemCollection<ValueRange<T>> Ranges => Rangs.Ranges;

		public T GetValue(object element) => Rangs.GetValue(element);

		private abstract class RangeProvider2
		{
			public static RangeProvider2 Create(MapRule<T> rule)
			{
				// Without a data value expression the elements themselves act as keys, so no
				// ranges are built.
				if (rule.Rule.DataValue.IsNullOrEmpty())
					return new DictionaryRangeProvider(rule);

				// Null elements are dropped before the type check and before any range is built.
				var values = rule.Elements.Where(x => x != null);
				if (CheckNumberDatas(values))
					return new BucketRangeProvider(rule, values);

				return new CategoryRangeProvider(rule, values);
			}

			private static bool CheckNumberDatas(IEnumerable<object> values)
			{
				// Only the first non-null value decides the strategy. An empty sequence gives a
				// null value, which Type.GetTypeCode reports as Empty, so the category provider is
				// used.
				var val = values.FirstOrDefault();
				switch (Type.GetTypeCode(val?.GetType()))
				{
					case TypeCode.SByte:
					case TypeCode.Byte:
					case TypeCode.Int16:
					case TypeCode.UInt16:
					case TypeCode.Int32:
					case TypeCode.UInt32:
					case TypeCode.Int64:
					case TypeCode.UInt64:
					case TypeCode.Single:
					case TypeCode.Double:
					case TypeCode.Decimal:
						return true;
				}
				return false;
			}

			public abstract IItemCollection<ValueRange<T>> Ranges { get; }
			public abstract T GetValue(object element);

			internal class DictionaryRangeProvider : RangeProvider2
			{
				private readonly IDictionary<object, T> _data = new Dictionary<object, T>();

				public DictionaryRangeProvider(MapRule<T> rule)
				{
					var elements = rule.Elements;
					// Element i is paired with value i, stopping at the shorter list. Elements
					// must be distinct, because Dictionary.Add throws on a repeated key.
					var values = rule.CreateValues(elements.Count).ToItemCollection();
					for (var i = 0; i < values.Count && i < elements.Count; i++)
						_data.Add(elements[i], values[i]);
				}
				/// <summary>
				/// This strategy exposes no ranges and builds a new empty collection on each read.
				/// </summary>
				public override IItemCollection<ValueRange<T>> Ranges => new ValueRange<T>[0].ToItemCollection();
				/// <summary>
				/// An element that was not in the original list maps to default(T).
				/// </summary>
				public override T GetValue(object element) => _data.ContainsKey(element) ? _data[element] : default;
			}

			internal class BucketRangeProvider : RangeProvider2
			{
				private readonly MapRule<T> _rule;
				private readonly IItemCollection<ValueRange<T>> _ranges;

				public BucketRangeProvider(MapRule<T> rule, IEnumerable<object> data)
				{
					_rule = rule ?? throw new ArgumentNullException(nameof(rule));
					_ranges = GetRanges(rule, data).ToItemCollection();
				}

				private static IEnumerable<ValueRange<T>> GetRanges(MapRule<T> rule, IEnumerable<object> data)
				{
					var distributionType = rule.DistributionType;
					// Custom distribution ignores the data and builds one range per rule bucket,
					// with one generated value per bucket.
					if (distributionType == GrapeCity.QuaveRen.PageReportModel.MapRuleDistributionType.Custom)
					{
						var buckets = rule.Buckets;
						if (buckets is null || buckets.Count <= 0)
							return Enumerable.Empty<ValueRange<T>>();
						return GetRanges(buckets, rule.CreateValues(buckets.Count).ToItemCollection());
					}

					// Each numeric element is converted to double with the invariant culture. The
					// classifier turns these doubles, the bucket count, the start and end values
					// and the distribution into a list of boundary values.
					IItemCollection<double> bounds = MapRuleClassifier.Group(data.Cast<IConvertible>().Select(x => x.ToDouble(CultureInfo.InvariantCulture)), rule.BucketCount, rule.StartValue, rule.EndValue, rule.DistributionType).ToItemCollection();
					if (bounds.Count <= 0)
						return Enumerable.Empty<ValueRange<T>>();
					// A single bound yields one degenerate range, which still takes one value.
					return GetRanges(bounds, rule.CreateValues(Math.Max(bounds.Count - 1, 1)).ToItemCollection());
				}

				private static IEnumerable<ValueRange<T>> GetRanges(IItemCollection<double> bounds, IItemCollection<T> values)
				{
					// With n bounds there are n-1 ranges. The third flag is always true and the
					// fourth only on the last pair. For example, bounds 0, 10, 20 and 30 give
					// (0,10), (10,20) and (20,30), with the fourth flag set only on (20,30).
					var count = bounds.Count;
					if (count == 1)
					{
						yield return ValueRange<T>.Create(bounds[0], bounds[0], true, true, values.Count > 0 ? values[0] : default);
						yield break;
					}
					for (var i = 0; i < count - 1; i++)
						yield return ValueRange<T>.Create(bounds[i], bounds[i + 1], true, i + 1 == count - 1, i >= values.Count ? default : values[i]);
				}

				private static IEnumerable<ValueRange<T>> GetRanges(IItemCollection<Bucket> buckets, IItemCollection<T> values)
				{
					for (var i = 0; i < buckets.Count; i++)
					{
						var range = buckets[i];
						// The closing flag is set on the last bucket and on any bucket whose end
						// differs from the next bucket's start. Buckets (0,10), (10,20) and
						// (25,30) give false, true and true.
						var end = i == buckets.Count - 1 || !DoubleComparisonExtensions.Equal(range.EndValue, buckets[i + 1].StartValue);
						var value = i >= values.Count ? default : values[i];
						yield return ValueRange<T>.Create(range.StartValue, range.EndValue, true, end, value);
					}
				}

				public override IItemCollection<ValueRange<T>> Ranges => _ranges;
				public override T GetValue(object element)
				{
					if (element is null)
						throw new ArgumentNullException(nameof(element));
					// Ranges are tested in order and the first match wins. An element outside
					// every range yields default(T).
					return Ranges.Where(range => range.IsInRange(element)).Select(range => range.Value).FirstOrDefault();
				}
			}

			internal class CategoryRangeProvider : RangeProvider2
			{
				private readonly MapRule<T> _rule;
				private readonly IItemCollection<ValueRange<T>> _ranges;

				public CategoryRangeProvider(MapRule<T> rule, IEnumerable<object> data)
				{
					_rule = rule ?? throw new ArgumentNullException(nameof(rule));

					// Elements that are not IComparable sort with a null key. Distinct then
					// removes repeats, so "b", "a", "b" becomes "a", "b", and these receive
					// values[0] and values[1].
					var categories = data.OrderBy(x => x as IComparable).Distinct().ToItemCollection();
					var values = rule.CreateValues(categories.Count).ToItemCollection();

					_ranges = GetRanges(categories, values);
				}

				private static IItemCollection<ValueRange<T>> GetRanges(IEnumerable<object> categories, IItemCollection<T> values)
				{
					// Each category becomes a single-category range that carries the value at its
					// sorted position.
					return categories.Select((t, i) => ValueRange<T>.Create(t, i >= values.Count ? default : values[i])).ToItemCollection();
				}

				public override IItemCollection<ValueRange<T>> Ranges => _ranges;
				public override T GetValue(object element)
				{
					if (element is null)
						throw new ArgumentNullException(nameof(element));
					// A category absent from the data seen at construction matches no range and
					// yields default(T).
					return Ranges.Where(range => range.IsInRange(element)).Select(range => range.Value).FirstOrDefault();
				}
			}
		}

		/// <summary>
		/// Holds one user-defined bucket. Its start and end expressions are evaluated on first
		/// read, with no fallback value.
		/// </summary>
		private class Bucket
		{
			private readonly Lazy<double> _startValue;
			private readonly Lazy<double> _endValue;

			public Bucket(MapBucket definition, IExpressionEvaluatorService evaluator)
			{
				if (definition == null)
					throw new ArgumentNullException(nameof(definition));
				_startValue = new Lazy<double>(() => evaluator.Evaluate<double>(definition.StartValue));
				_endValue = new Lazy<double>(() => evaluator.Evaluate<double>(definition.EndValue));
			}

			public double StartValue => _startValue.Value;
			public double EndValue => _endValue.Value;
		}
	}
}
