/*
 * Decides whether a number that is still being typed can still become a value inside [MinValue,
 * MaxValue]. When the bounds share a sign, ResetPotentialValidRangeList builds a list of ranges on
 * absolute values. The list holds the full range, then ranges with trailing decimal places removed
 * one at a time, then integer ranges shrunk by a factor of ten per step, so a short prefix such as
 * 5 matches [1, 10] for the bounds 1000 and 10000. Both ValueIsInRange overloads search that list
 * from the last matched index, store the new match and fall back to a plain bounds comparison. The
 * list and the index are shared state that is rebuilt whenever a bound changes.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Win.Views
{
    using RoundPattern = GrapeCity.Win.Spread.InputMan.CellType.RoundPattern;
    internal class NumberRangeValidation
    {
        #region Fields

        /// <summary>
        /// The constructor stores these in order; the setters store whatever value they are given.
        /// </summary>
        decimal _minValue;
        decimal _maxValue;

        // RangeModeは、許容される入力値が負数のみであったり、
        // 正数のみであったり、正負両方共その可能性があるなど、どのモードであるかを保持しています。
        // モードは、範囲が[-1,...1]や[1000,...,10000]など、単純に正負の2類に分けられないため存在します。
        enum RangeMode { PositiveRangeOnly, NegativeRangeOnly, NegativeAndPositiveRange };

        /// <summary>
        /// Ordered widest first; later entries are shorter prefixes of the bounds.
        /// </summary>
        List<DecimalRange> _potentialValidRangeList = new List<DecimalRange>();
        /// <summary>
        /// Where the next search starts. ResetPotentialValidRangeList sets it to 0 for a range
        /// spanning zero and to the last, shortest entry otherwise.
        /// </summary>
        int _lastMatchedPotentialValidRangeIndex = -1;
        /// <summary>
        /// Which signs a value may have; ResetPotentialValidRangeList sets it from the bounds.
        /// </summary>
        RangeMode _isNegativeRangeOnly = RangeMode.NegativeAndPositiveRange;

        #endregion

        #region Constructors

        public NumberRangeValidation(decimal minValue, decimal maxValue)
        {
            // Swapped bounds are reordered, so (10, 1) behaves like (1, 10).
            _minValue = Math.Min(minValue, maxValue);
            _maxValue = Math.Max(minValue, maxValue);
            ResetPotentialValidRangeList();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the minimum value of the range.
        /// </summary>
        public decimal MinValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                // Each bound change rebuilds the list and the search index.
                ResetPotentialValidRangeList();
            }
        }

        /// <summary>
        /// Gets or sets the maximum value of the range.
        /// </summary>
        public decimal MaxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                ResetPotentialValidRangeList();
            }
        }

        #endregion

        #region Methods

        #region PotentialValidRangList

        /// <summary>
        /// 重建输入过程中数值可能有效的范围列表。
        /// 先加入完整范围，再依次加入小数位数逐渐减少的范围，最后加入整数部分逐位缩小的范围。
        /// </summary>
        internal void ResetPotentialValidRangeList()
        {
            _potentialValidRangeList.Clear();
            _lastMatchedPotentialValidRangeIndex = 0;

            _isNegativeRangeOnly = RangeMode.NegativeAndPositiveRange;

            var minValue = this._minValue;
            var maxValue = this._maxValue;

            // 如果最小值>0   = >>> 正数的范围
            // 如果最大值小于零 =>>>> 负数的范围
            // 否则 正负两者都有
            if (minValue > 0)
            {
                // A minimum of exactly 0 falls into the mixed mode, because only min > 0 counts as
                // positive-only.
                _isNegativeRangeOnly = RangeMode.PositiveRangeOnly;
            }
            else if (maxValue < 0)
            {
                _isNegativeRangeOnly = RangeMode.NegativeRangeOnly;
            }
            else
            {
                _isNegativeRangeOnly = RangeMode.NegativeAndPositiveRange;
            }

            // 把数值取正，看绝对值大小
            var minAbsValue = Math.Abs(minValue);
            var maxAbsValue = Math.Abs(maxValue);

            // 例如，[minValue, maxValue] 包含 0
            if (0 <= maxValue && 0 >= minValue)
            {
                // A range spanning zero gets only this single signed entry, so searches act like a
                // plain bounds check.
                _potentialValidRangeList.Add(new DecimalRange(minValue, maxValue));
            }
            else // All are same sign.
            {
                // Same-sign bounds become absolute values and are reordered, so for -50 and -3 the
                // list is built from 3 and 50.
                minValue = Math.Min(minAbsValue, maxAbsValue);
                maxValue = Math.Max(minAbsValue, maxAbsValue);

                var decimalDigitsMin = minValue - Decimal.Truncate(minValue);
                var decimalDigitsMax = maxValue - Decimal.Truncate(maxValue);

                // 添加一个 <minValue,maxValue> 的范围  有效区域
                this._potentialValidRangeList.Add(new DecimalRange(minValue, maxValue));

                // If there are decimal digits.
                if (decimalDigitsMin > 0 || decimalDigitsMax > 0)
                {
                    var deltaList = new List<decimal>();  // 这是一个转移列表
                    var deltaList2 = new List<decimal>();
                    int sum = 1;
                    // Each pass takes the portion of both fractional remainders that RoundValue
                    // yields at sum decimal places and subtracts it, until both remainders reach
                    // zero. The lists end up with one entry per decimal place.
                    while (decimalDigitsMin > 0 || decimalDigitsMax > 0)
                    {
                        // 取出小数点后第 sum 位的数值
                        var deltaMin = NumberEditor.RoundValue(decimalDigitsMin, sum, RoundPattern.Floor);
                        var deltaMax = NumberEditor.RoundValue(decimalDigitsMax, sum, RoundPattern.Floor);

                        deltaList.Add(deltaMin);
                        deltaList2.Add(deltaMax);

                        decimalDigitsMin -= deltaMin;
                        decimalDigitsMax -= deltaMax;

                        sum++;  // 这里做了一个偏移量的记录

                    }

                    // Walking the parts from the last place back removes one decimal place per
                    // step and adds one range for each step, so after the final step both bounds
                    // are whole numbers.
                    for (int i = deltaList.Count - 1; i >= 0; i--)
                    {
                        // 从最后一位小数开始依次去掉，创建存放一个精度的range
                        minValue -= deltaList[i];
                        maxValue -= deltaList2[i];
                        this._potentialValidRangeList.Add(new DecimalRange(minValue, maxValue));
                    }
                }

                minValue = Decimal.Truncate(minValue);
                maxValue = Decimal.Truncate(maxValue);

                // 除掉向下整除10不等于0的都加入集合
                while (minValue > 0 && maxValue > 0)
                {
                    // Each pass drops the last integer digit. For 1000 and 10000 this adds [100,
                    // 1000], [10, 100], [1, 10] and [0, 1], and stops once either bound reaches 0.
                    minValue = Decimal.Truncate(minValue / 10);
                    maxValue = Decimal.Truncate(maxValue / 10);
                    this._potentialValidRangeList.Add(new DecimalRange(minValue, maxValue));
                }

                // Searches start at the shortest range, which matches the first digits a user
                // types.
                this._lastMatchedPotentialValidRangeIndex = this._potentialValidRangeList.Count - 1;

            }
        }
        
        #endregion

        #region ValueIRange  

        /// <summary>
        /// 验证数值范围
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool ValueIsInRange(decimal value)
        {
            // Zero is accepted in every mode.
            if (value == 0)
            {
                return true;
            }

            // A value of the wrong sign for a one-signed range fails at once.
            switch (_isNegativeRangeOnly)
            {
                case RangeMode.PositiveRangeOnly:
                    // 值小于0 认为不在范围类， For example, value = -1 scale 2,
                    if (value < 0)
                    {
                        return false;
                    }
                    break;
                case RangeMode.NegativeRangeOnly:
                    // 如果值大于0  认为不在范围内
                    if (value > 0)
                    {
                        return false;
                    }
                    break;
            }

            var oldValue = value;
            //  最大值小于0 或者 最小值大于0  【范围全部同号时按绝对值比较】
            if (this._maxValue < 0 || this._minValue > 0)
            {
                // The list for same-sign bounds holds absolute values, so the value is compared
                // the same way, while oldValue keeps its sign for the final check.
                value = Math.Abs(value);
            }

            // 从最新有效区域指针位置开始遍历  validRange
            for (int i = this._lastMatchedPotentialValidRangeIndex; i >= 0; i--)
            {
                // 指向一个范围
                var decimalRange = this._potentialValidRangeList[i];
                if (decimalRange.IsInRange(value))
                {
                    // Moving the stored index to the match lets the next check start here and move
                    // toward the full range. For 1000 to 10000, the value 2 matches [1, 10] at
                    // index 3, and then 25 matches [10, 100] at index 2.
                    this._lastMatchedPotentialValidRangeIndex = i;
                    return true;
                }
            }

            // 其次处理指针前面的位置有可能在后面
            for (int i = this._potentialValidRangeList.Count - 1; i > this._lastMatchedPotentialValidRangeIndex; i--)
            {
                // The shorter ranges past the stored index are tried last, for a value that now
                // matches a shorter prefix than the last match did.
                var decimalRange = this._potentialValidRangeList[i];
                if (decimalRange.IsInRange(value))
                {
                    this._lastMatchedPotentialValidRangeIndex = i;
                    return true;
                }
            }

            // 在各列表都没搜索到情况下，典型整数情况  最小值7  最大值10
            return oldValue >= MinValue && oldValue <= MaxValue;
        }

        /// <summary>
        /// Determines if the value range.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="lessThanRange"></param>
        /// <param name="greaterThanRange"></param>
        /// <returns></returns>
        public bool ValueIsInRange(decimal value, out bool lessThanRange, out bool greaterThanRange)
        {
            // Runs the same search as the one-argument overload, and also reports which side of
            // the bounds a rejected value lies on.
            if (value == 0)
            {
                lessThanRange = false;
                greaterThanRange = false;
                return true;
            }

            switch (_isNegativeRangeOnly)
            {
                case RangeMode.PositiveRangeOnly:
                    if (value < 0)
                    {
                        // A negative value against a positive-only range counts as below it, and a
                        // positive value against a negative-only range counts as above it.
                        lessThanRange = true;
                        greaterThanRange = false;
                        return false;
                    }
                    break;
                case RangeMode.NegativeRangeOnly:
                    if (value > 0)
                    {
                        lessThanRange = false;
                        greaterThanRange = true;
                        return false;
                    }
                    break;
            }

            var oldValue = value;
            if (this._maxValue < 0 || this._minValue > 0)
            {
                value = System.Math.Abs(value);
            }

            for (int i = this._lastMatchedPotentialValidRangeIndex; i >= 0; i--)
            {
                var decimalRange = this._potentialValidRangeList[i];
                if (decimalRange.IsInRange(value))
                {
                    this._lastMatchedPotentialValidRangeIndex = i;
                    lessThanRange = false;
                    greaterThanRange = false;
                    return true;
                }
            }

            for (int i = this._potentialValidRangeList.Count - 1; i > this._lastMatchedPotentialValidRangeIndex; i--)
            {
                var decimalRange = this._potentialValidRangeList[i];
                if (decimalRange.IsInRange(value))
                {
                    this._lastMatchedPotentialValidRangeIndex = i;
                    lessThanRange = false;
                    greaterThanRange = false;
                    return true;
                }
            }

            // Reached only when no prefix range matched. The flags then come from a plain signed
            // comparison, so 20000 for the bounds 1000 and 10000 sets greaterThanRange.
            lessThanRange = (oldValue < MinValue);
            greaterThanRange = (oldValue > MaxValue);
            return !lessThanRange && !greaterThanRange;
        }
        #endregion

        #endregion

        #region DecimalRange

        /// <summary>
        /// Validate range based on decimal.
        /// </summary>
        private class DecimalRange
        {
            #region Fields

            decimal _minValue;
            decimal _maxValue;

            /// <summary>
            /// -1 marks the digit count as not yet computed; DecimalDigits fills it on first use.
            /// </summary>
            int _decimalDigits = -1;

            #endregion

            #region Constructors

            /// <summary>
            /// 创建一个值范围， 最小值 最大值
            /// </summary>
            /// <param name="minValue">The minimum value of the range.</param>
            /// <param name="maxValue">The maximum value of the range.</param>
            public DecimalRange(decimal minValue, decimal maxValue)
            {
                _minValue = minValue;
                _maxValue = maxValue;
            }

            #endregion

            #region Properties

            private int DecimalDigits
            {
                get
                {
                    if (_decimalDigits == -1)
                    {
                        // The range allows as many decimal places as its more precise bound, so
                        // [1.2, 3.5] allows one.
                        _decimalDigits = Math.Max(GetDecimalDigits(_minValue), GetDecimalDigits(_maxValue));
                    }
                    return _decimalDigits;
                }
            }

            #endregion

            #region Methods

            public bool IsInRange(decimal value)
            {
                // Whole numbers are compared by value alone. A fractional value must also have no
                // more decimal places than the bounds, so 1.25 fails [1.2, 3.5] even though it
                // lies between the bounds.
                if (Decimal.Truncate(value) - value == 0)
                {
                    return CompareValue(value);
                }

                var digits = GetDecimalDigits(value);
                return digits <= DecimalDigits && CompareValue(value);
            }

            private bool CompareValue(decimal value)
            {
                // Both bounds are inclusive.
                if (value > _maxValue || value < _minValue)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Gets the number of decimal digits.
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            private static int GetDecimalDigits(decimal value)
            {
                // For example, value = 4.3458; return 4
                decimal decimalDigits = value - Decimal.Truncate(value);

                if (decimalDigits == 0)
                {
                    return 0;
                }

                int digits = 0;
                // Each pass moves one digit to the left of the point and drops the whole part,
                // counting until nothing remains; the finite scale of decimal makes the loop end.
                // A negative fraction is counted the same way.
                while (decimalDigits != 0)
                {
                    decimalDigits *= 10;
                    // Truncate last value.
                    decimalDigits = decimalDigits - Decimal.Truncate(decimalDigits);
                    digits++;
                }
                return digits;
            }

            #endregion
        }
        #endregion
    }
}
