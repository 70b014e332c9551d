/*
 * Accepts a cell according to how often its value occurs across a set of ranges. On the first
 * non-null cell tested, LoadUnique reads every value from the ranges once and builds a cached
 * list: with _unique true it holds values that occur more than once, otherwise values that occur
 * exactly once. Strings that parse as numbers become doubles both when loading and when testing,
 * so the text 5 and the number 5 count as the same value.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class DuplicateCriterion : IRowFilter
    {
        private IEnumerable<CellRange4> _ranges;
        private readonly bool _unique;
        private List<object> _values;

        public DuplicateCriterion(IEnumerable<CellRange4> ranges, bool unique)
        {
            this._ranges = ranges;
            this._unique = unique;
        }

        public bool Accept(CalcContext3 ctx, int row, int column, object cellValue, bool ignoreBlank)
        {
            if (cellValue != null)
            {
                if (_values == null)
                {
                    _values = new List<object>();
                    LoadUnique(ctx);
                }
                if (cellValue is string)
                {
                    double doubleValue;
                    // double.TryParse without a provider uses the current culture, so which
                    // strings become numbers depends on it.
                    if (double.TryParse(cellValue.ToString(), out doubleValue))
                    {
                        cellValue = doubleValue;
                    }
                }

                // Matching uses List.Contains with default equality: boxed doubles match by value
                // and strings match case-sensitively.
                return _values.Contains(cellValue);
            }
            return false;
        }

        private void LoadUnique(CalcContext3 ctx)
        {
            var allValues = ctx.GetRanges(_ranges, false);
            // Values 1, 2, 2, 3, 2 give _values = {2} in this branch and {1, 3} in the other.
            if (_unique)
            {
                List<object> onceList = new List<object>();
                foreach (var obj in allValues)
                {
                    var value = obj;
                    if (value != null)
                    {
                        if (value is string)
                        {
                            double doubleValue;
                            if (double.TryParse(value.ToString(), out doubleValue))
                            {
                                value = doubleValue;
                            }
                        }

                        // A second sighting moves the value from onceList into _values; the check
                        // against _values keeps a third or later sighting from re-entering
                        // onceList.
                        bool duplicated = false;
                        if (onceList.Contains(value))
                        {
                            onceList.Remove(value);
                            _values.Add(value);
                            duplicated = true;
                        }

                        if (_values.Contains(value))
                        {
                            duplicated = true;
                        }

                        if (!duplicated)
                        {
                            onceList.Add(value);
                        }
                    }
                }
            }
            else
            {
                List<object> duplicatedList = new List<object>();
                foreach (var obj in allValues)
                {
                    var value = obj;
                    if (value != null)
                    {
                        if (value is string)
                        {
                            double doubleValue;
                            if (double.TryParse(value.ToString(), out doubleValue))
                            {
                                value = doubleValue;
                            }
                        }

                        // Here _values starts as the values seen once; a second sighting moves the
                        // value to duplicatedList, and that list stops any later sighting from
                        // adding it back.
                        bool unique = false;
                        if (duplicatedList.Contains(value))
                        {
                            unique = true;
                        }

                        if (_values.Contains(value))
                        {
                            _values.Remove(value);
                            duplicatedList.Add(value);
                            unique = true;
                        }

                        if (!unique)
                        {
                            _values.Add(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The clone gets its own copies of the value cache and range list; if the cache was not
        /// loaded yet, the clone loads its own on first use.
        /// </summary>
        public DuplicateCriterion Clone()
        {
            DuplicateCriterion c = (DuplicateCriterion)MemberwiseClone();
            if (this._values != null)
            {
                c._values = new List<object>();
                c._values.AddRange(this._values);
            }
            if (_ranges != null)
            {
                c._ranges = new List<CellRange4>(_ranges);
            }
            return c;
        }
    }
}
