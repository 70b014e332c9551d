/*
 * Maps data elements to appearance values of type T, such as colors, following a map rule from the
 * report model. Each rule setting is evaluated through the expression evaluator on first read. The
 * grouping strategy is built on first use of Ranges or GetValue. Create picks one of three
 * strategies: one value per element when the rule has no data value expression, numeric ranges
 * when the first non-null element is a number, and distinct categories otherwise. Each strategy
 * asks the subclass's ResolveValues for as many values as it has ranges or elements, and pairs
 * them with those by index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal abstract class MapAppearanceRule<T>
    {
        private readonly Lazy<IItemCollection<object>> _elements;
        private readonly Lazy<MapRuleDistributionType> _distributionType;
        private readonly Lazy<int> _bucketCount;
        private readonly Lazy<double> _startValue;
        private readonly Lazy<double> _endValue;
        private readonly Lazy<string> _legendText;
        private readonly Lazy<IItemCollection<MapBucket>> _buckets;
        private GroupStrategy _strategy;

        protected MapAppearanceRule(PageReportModel.MapAppearanceRule rule, IEnumerable<object> elements, IExpressionEvaluatorService evaluator)
        {
            if (rule == null)
                throw new ArgumentNullException(nameof(rule));
            if (elements == null)
                throw new ArgumentNullException(nameof(elements));
            if (evaluator == null)
                throw new ArgumentNullException(nameof(evaluator));
            RdlRule = rule;
            _elements = new Lazy<IItemCollection<object>>(() => elements.ToItemCollection());
            // Each Lazy runs its evaluation once, on the first read of its property, and then
            // reuses the result; the second argument of each Evaluate call is the default passed
            // to the evaluator (Optimal distribution, 5 buckets, NaN start and end).
            _distributionType = new Lazy<MapRuleDistributionType>(() => evaluator.Evaluate(rule.DistributionType, MapRuleDistributionType.Optimal));
            _bucketCount = new Lazy<int>(() => evaluator.Evaluate(rule.BucketCount, 5));
            _startValue = new Lazy<double>(() => evaluator.Evaluate(rule.StartValue, double.NaN));
            _endValue = new Lazy<double>(() => evaluator.Evaluate(rule.EndValue, double.NaN));
            _legendText = new Lazy<string>(() => evaluator.Evaluate(rule.LegendText, "#FROMVALUE{N0} - #TOVALUE{N0}"));
            // Buckets are only needed for the Custom distribution, so they are not projected
            // unless that path reads them.
            _buckets = new Lazy<IItemCollection<MapBucket>>(() => (from bucket in rule.MapBuckets
                select new MapBucket(bucket, evaluator)).ToItemCollection());
        }

        private IItemCollection<MapBucket> Buckets => _buckets.Value;

        protected PageReportModel.MapAppearanceRule RdlRule { get; private set; }
        protected IItemCollection<object> Elements => _elements.Value;
        public ExpressionInfo DataValue => RdlRule.DataValue;
        public MapRuleDistributionType DistributionType => _distributionType.Value;
        public int BucketCount => _bucketCount.Value;
        public double StartValue => _startValue.Value;
        public double EndValue => _endValue.Value;
        public string LegendName => RdlRule.LegendName;
        public string LegendText => _legendText.Value;

        /// <summary>
        /// The strategy is created on first use and then kept, so Elements and the rule settings
        /// are read into ranges only once.
        /// </summary>
        private GroupStrategy Strategy => _strategy ?? (_strategy = GroupStrategy.Create(this));

        public IItemCollection<MapValueRange<T>> Ranges => Strategy.Ranges;

        /// <summary>
        /// The i-th returned value goes to the i-th range or element; if fewer values come back
        /// than were requested, the remaining ranges or elements get default(T).
        /// </summary>
        protected abstract IEnumerable<T> ResolveValues(int count);

        public T GetValue(object element)
        {
            return Strategy.GetValue(element);
        }

        private abstract class GroupStrategy
        {
            public static GroupStrategy Create(MapAppearanceRule<T> rule)
            {
                // With no data value expression, the elements themselves act as keys, each with
                // its own value and no ranges.
                if (rule.RdlRule.DataValue.IsNullOrEmpty())
                    return new UniqueGroupStrategy(rule);

                // Null elements are dropped before choosing between the scalar and category
                // strategies, and before those strategies use the data.
                var data = rule.Elements.Where(x => x != null);
                if (IsScalar(data))
                    return new ScalarRangeStrategy(rule, data);
                return new CategoryRangeStrategy(rule, data);
            }

            private static bool IsScalar(IEnumerable<object> values)
            {
                // Only the first value decides the kind; an empty or all-null sequence counts as
                // non-scalar and goes to the category strategy.
                var v = values.FirstOrDefault();
                if (v != null)
                {
                    var code = Type.GetTypeCode(v.GetType());
                    switch (code)
                    {
                        case TypeCode.Byte:
                        case TypeCode.SByte:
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
                }

                return false;
            }

            public abstract IItemCollection<MapValueRange<T>> Ranges { get; }
            public abstract T GetValue(object element);


            private class UniqueGroupStrategy : GroupStrategy
            {
                private readonly IDictionary<object, T> _values = new Dictionary<object, T>();

                public UniqueGroupStrategy(MapAppearanceRule<T> rule)
                {
                    // This path uses all elements, nulls included, and pairs them with values by
                    // position up to the shorter list; Dictionary.Add throws on a null or repeated
                    // element, so the elements must be distinct and non-null.
                    var data = rule.Elements;
                    var values = rule.ResolveValues(data.Count).ToItemCollection();
                    for (int i = 0; i < values.Count && i < data.Count; i++)
                        _values.Add(data[i], values[i]);
                }

                /// <summary>
                /// Values are attached to elements directly, so there are no ranges to report.
                /// </summary>
                public override IItemCollection<MapValueRange<T>> Ranges => Array.Empty<MapValueRange<T>>().ToItemCollection();

                public override T GetValue(object element)
                {
                    // An element not seen at construction maps to default(T).
                    if (!_values.ContainsKey(element))
                        return default(T);
                    return _values[element];
                }
            }

            private class ScalarRangeStrategy : GroupStrategy
            {
                private readonly MapAppearanceRule<T> _rule;
                private readonly IItemCollection<MapValueRange<T>> _ranges;

                public ScalarRangeStrategy(MapAppearanceRule<T> rule, IEnumerable<object> data)
                {
                    if (rule == null)
                        throw new ArgumentNullException(nameof(rule));
                    _rule = rule;
                    _ranges = CreateRanges(rule, data).ToItemCollection();
                }

                private static IEnumerable<MapValueRange<T>> CreateRanges(MapAppearanceRule<T> rule, IEnumerable<object> data)
                {
                    if (rule.DistributionType != MapRuleDistributionType.Custom)
                    {
                        // Each element is converted to double with the invariant culture, and the
                        // grouper returns sorted boundary values for the requested bucket count,
                        // bounds and distribution.
                        var bounds = MapRangeGrouper.Group(data.Cast<IConvertible>().Select(x => x.ToDouble(CultureInfo.InvariantCulture)), rule.BucketCount, rule.StartValue, rule.EndValue, rule.DistributionType).ToItemCollection();
                        if (bounds.Count <= 0)
                            return Enumerable.Empty<MapValueRange<T>>();
                        // n bounds make n - 1 ranges, but a single bound still forms one range, so
                        // at least one value is requested; for example, 4 bounds ask for 3 values.
                        var values = rule.ResolveValues(Math.Max(bounds.Count - 1, 1)).ToItemCollection();
                        return CreateRanges(bounds, values);
                    }

                    // With the Custom distribution, the rule's own buckets define the ranges, one
                    // value per bucket, in bucket order.
                    var buckets = rule.Buckets;
                    if (buckets == null || buckets.Count <= 0)
                        return Enumerable.Empty<MapValueRange<T>>();
                    var vals = rule.ResolveValues(buckets.Count).ToItemCollection();
                    return CreateCustomRanges(buckets, vals);
                }

                private static IEnumerable<MapValueRange<T>> CreateRanges(IItemCollection<double> bounds, IItemCollection<T> values)
                {
                    int count = bounds.Count;
                    // A single bound becomes one closed range that matches only that exact value,
                    // and it takes values[0] when one exists.
                    if (count == 1)
                    {
                        yield return MapValueRange<T>.Create(bounds[0], bounds[0], true, true, values.Count > 0 ? values[0] : default(T));
                        yield break;
                    }

                    if (count > 1)
                    {
                        // Example: bounds 0, 10, 20, 30 give [0,10), [10,20) and [20,30]; only the
                        // last range is closed at its end, so a value on a shared edge goes to the
                        // higher range.
                        for (int i = 0; i < count - 1; i++)
                        {
                            var v0 = bounds[i];
                            var v1 = bounds[i + 1];
                            bool includeStart = true;
                            bool includeEnd = (i + 1) == (count - 1);
                            var value = i < values.Count ? values[i] : default(T);
                            yield return MapValueRange<T>.Create(v0, v1, includeStart, includeEnd, value);
                        }
                    }
                }

                private static IEnumerable<MapValueRange<T>> CreateCustomRanges(IItemCollection<MapBucket> buckets, IItemCollection<T> values)
                {
                    for (int i = 0; i < buckets.Count; i++)
                    {
                        var b = buckets[i];
                        bool includeStart = true;
                        // A bucket is closed at its end only when it is last, or when its end does
                        // not match the next bucket's start; buckets 0–10 and 10–20 become [0,10)
                        // and [10,20], so 10 falls in the second.
                        bool includeEnd = i == (buckets.Count - 1) || !b.EndValue.Equal(buckets[i + 1].StartValue);
                        var value = i < values.Count ? values[i] : default(T);
                        yield return MapValueRange<T>.Create(b.StartValue, b.EndValue, includeStart, includeEnd, value);
                    }
                }

                public override IItemCollection<MapValueRange<T>> Ranges => _ranges;

                public override T GetValue(object element)
                {
                    if (element == null)
                        throw new ArgumentNullException(nameof(element));
                    // Ranges are tested in order and the first match wins; a value outside every
                    // range gives default(T).
                    return Ranges.Where(range => range.IsInRange(element)).Select(range => range.Value).FirstOrDefault();
                }
            }

            private class CategoryRangeStrategy : GroupStrategy
            {
                private readonly MapAppearanceRule<T> _rule;
                private readonly IItemCollection<MapValueRange<T>> _ranges;

                public CategoryRangeStrategy(MapAppearanceRule<T> rule, IEnumerable<object> data)
                {
                    if (rule == null)
                        throw new ArgumentNullException(nameof(rule));
                    _rule = rule;
                    // Comparable elements are sorted by their own value, and any others get a null
                    // key; duplicates are then removed, so data "b", "a", "b" yields the
                    // categories "a" and "b" and asks for 2 values.
                    var categories = data.OrderBy(x => x is IComparable ? x : null).Distinct().ToItemCollection();
                    var values = rule.ResolveValues(categories.Count).ToItemCollection();
                    _ranges = CreateRanges(categories, values);
                }

                private static IItemCollection<MapValueRange<T>> CreateRanges(IEnumerable<object> categories, IItemCollection<T> values)
                {
                    // Each category becomes a range that holds its value at the same index, or
                    // default(T) past the end of the values.
                    return categories.Select((t, i) => MapValueRange<T>.Create(t, i < values.Count ? values[i] : default(T))).ToItemCollection();
                }

                public override IItemCollection<MapValueRange<T>> Ranges => _ranges;

                public override T GetValue(object element)
                {
                    if (element == null)
                        throw new ArgumentNullException(nameof(element));
                    return Ranges.Where(range => range.IsInRange(element)).Select(range => range.Value).FirstOrDefault();
                }
            }
        }

        private class MapBucket
        {
            private readonly Lazy<double> _startValue;
            private readonly Lazy<double> _endValue;

            public MapBucket(PageReportModel.MapBucket definition, IExpressionEvaluatorService evaluator)
            {
                if (definition == null)
                    throw new ArgumentNullException(nameof(definition));
                // Bucket bounds are evaluated on first read with no fallback value.
                _startValue = new Lazy<double>(() => evaluator.Evaluate<double>(definition.StartValue));
                _endValue = new Lazy<double>(() => evaluator.Evaluate<double>(definition.EndValue));
            }

            public double StartValue => _startValue.Value;
            public double EndValue => _endValue.Value;
        }
    }
}
