/*
 * Finds the maximum or minimum of the bound values by folding them with a comparison delegate. The
 * max instance replaces the running value when it is less than the incoming one, and min does so
 * when it is greater. The fold starts from null, so the first non-null value becomes the running
 * value. Values of mixed kinds follow type-specific rules.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CompareAggregate : IAggregate
    {
        public static readonly _CompareAggregate _maxAggregate = new _CompareAggregate((a, b) => a < b);
        public static readonly _CompareAggregate _minAggregate = new _CompareAggregate((a, b) => a > b);

        private readonly AggregateCompareCallback _compareCallback;
        public _CompareAggregate(AggregateCompareCallback compareCallback)
        {
            _compareCallback = compareCallback;
        }

        public DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding)
        {
            // An empty list, or one whose values are all null, yields null.
            return _AggregateUtility._reduce<DataValueType>(items, binding, this._reduce, null);
        }

        private DataValueType _reduce(DataValueType a, DataValueType b)
        {
            // Null values are skipped, so they never displace the running value.
            if (b == null)
            {
                return a;
            }

            DataValueType tempB = b;

            // Date values are replaced by their valueOf result before their type is checked.
            if (b.Value is Date)
            {
                tempB = b.valueOf();
            }

            string typeA = Functions.TypeOf(a);
            string typeB = Functions.TypeOf(tempB);
            if (a == null)
            {
                return tempB;
            }

            // A datetime running value is replaced only by a datetime or string value, and only
            // when it is NaN or the delegate prefers the newcomer.
            if (typeA == "datetime")
            {
                if (typeB == "datetime" || typeB == "string")
                {
                    if (Functions.isNaN((double)a) || _compareCallback(a, tempB))
                    {
                        return tempB;
                    }
                }

                return a;
            }

            if (typeA == "string")
            {
                if (typeB == "datetime")
                {
                    // For a datetime arriving after a string, the string stands in as 1 if it is a
                    // date and as 0 otherwise. Ties also go to the datetime.
                    if (ObjectUtil.IsDate(a))
                    {
                        if (_compareCallback(1, tempB) || 1 == tempB)
                        {
                            return tempB;
                        }
                    }
                    else
                    {
                        if (_compareCallback(0, tempB) || 0 == tempB)
                        {
                            return tempB;
                        }
                    }

                    return a;
                }

                if (typeB == "string")
                {
                    if (_compareCallback(a, tempB))
                    {
                        return tempB;
                    }
                }

                return a;
            }

            if (typeA == "boolean" && typeB == "boolean")
            {
                if (_compareCallback(a, tempB))
                {
                    return tempB;
                }

                return a;
            }

            // When the running value is not a string, datetime or boolean pair, an incoming
            // datetime or string always wins.
            if (typeB == "datetime" || typeB == "string")
            {
                return tempB;
            }

            if (typeB == "boolean" || typeB == "bigint" || typeB == "number" || typeB == "datetime")
            {
                // For max, a running 3 meeting 5 gives 3 < 5, so 5 is kept.
                if (Functions.isNaN((double)a) || _compareCallback(a, tempB))
                {
                    return tempB;
                }
            }

            return a;
        }
    }
}
