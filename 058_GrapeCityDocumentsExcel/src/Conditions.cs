/*
 * Supplies the concrete conditions that ConditionBase's factory methods return: one always-true
 * class and one class per comparison operator. Each constructor passes its operator kind and
 * threshold to the base class, and Matches compares the value with the stored Threshold using the
 * matching C# operator.
 */
using GrapeCity.Documents.Excel.Parsers;

namespace GrapeCity.Documents.Excel
{
    internal class TrueCondition : ConditionBase
    {
        public TrueCondition()
            : base(CriteriaOperator.True)
        {
        }

        /// <summary>
        /// Accepts every value, including NaN; once Negated is set, afw therefore matches nothing.
        /// </summary>
        public override bool Matches(double d) => true;
    }

    internal class LessThanOrEqualCondition : ConditionBase
    {
        public LessThanOrEqualCondition(double c)
            : base(CriteriaOperator.LessThanOrEqual, c)
        {
        }

        /// <summary>
        /// True only for a threshold below zero: "[&lt;=-1]" reports true and "[&lt;=0]" reports
        /// false.
        /// </summary>
        public override bool IsNegativeBound => Threshold < 0;

        public override bool Matches(double value) => value <= Threshold;
    }

    internal class GreaterThanOrEqualCondition : ConditionBase
    {
        public GreaterThanOrEqualCondition(double c)
            : base(CriteriaOperator.GreaterThanOrEqual, c)
        {
        }

        public override bool Matches(double v) => v >= Threshold;
    }

    internal class LessThanCondition : ConditionBase
    {
        public LessThanCondition(double c)
            : base(CriteriaOperator.LessThan, c)
        {
        }

        /// <summary>
        /// Unlike the other overrides, this one includes zero: "[&lt;0]" reports true because every
        /// value it matches is negative.
        /// </summary>
        public override bool IsNegativeBound => Threshold <= 0;

        public override bool Matches(double v) => v < Threshold;
    }

    internal class GreaterThanCondition : ConditionBase
    {
        public GreaterThanCondition(double c)
            : base(CriteriaOperator.GreaterThan, c)
        {
        }

        public override bool Matches(double v) => v > Threshold;
    }

    internal class NotEqualCondition : ConditionBase
    {
        public NotEqualCondition(double c)
            : base(CriteriaOperator.Inequality, c)
        {
        }

        public override bool IsNegativeBound => Threshold < 0;

        /// <summary>
        /// Exact double comparison, so any value other than the exact threshold matches.
        /// </summary>
        public override bool Matches(double v) => v != Threshold;

    }

    internal class EqualCondition : ConditionBase
    {
        public EqualCondition(double c)
            : base(CriteriaOperator.Equality, c)
        {
        }

        public override bool IsNegativeBound => Threshold < 0;

        /// <summary>
        /// Exact double comparison: a computed 0.1 + 0.2 does not match a threshold of 0.3.
        /// </summary>
        public override bool Matches(double v) => v == Threshold;
    }
}
