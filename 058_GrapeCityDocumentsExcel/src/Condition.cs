/*
 * Turns the bracketed condition of a number format section, such as "[>=0.5]", into a comparison
 * object. Parse scans the text once and builds an operator kind and a threshold. It then hands
 * them to CreateAlways or Create2, which pick the concrete subclass that supplies Matches. Negated
 * is a separate flag that afw applies on top of Matches, so callers set it after creation and test
 * numbers through afw.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    /// 数字格式部分的条件，例如“[>=0.5]”
    internal abstract class ConditionBase
    {
        /// <summary>
        /// Starts false, and nothing in this class sets it except the Negated setter, so a new
        /// condition tests numbers exactly as Matches does.
        /// </summary>
        private bool negated;

        /// <summary>
        /// Each subclass implements this as one comparison of the value against Threshold, or as a
        /// constant true.
        /// </summary>
        public abstract bool Matches(double value);

        /// <summary>
        /// Used by the always-true condition, which has no threshold, so its Threshold stays 0.
        /// </summary>
        protected ConditionBase(CriteriaOperator kind)
        {
            this.Kind = kind;
        }

        /// <summary>
        /// Threshold has a private setter and no other assignment in the class, so this value is
        /// fixed for the object's lifetime.
        /// </summary>
        protected ConditionBase(CriteriaOperator kind, double p)
        {
            this.Kind = kind;
            this.Threshold = p;
        }

        /// <summary>
        /// Accepts only CriteriaOperator.True and throws ArgumentException for any other kind,
        /// because the comparison kinds need a threshold and go through Create2.
        /// </summary>
        public static ConditionBase CreateAlways(CriteriaOperator kind)
        {
            if (kind != CriteriaOperator.True) throw new ArgumentException();
            return new TrueCondition();
        }

        /// <summary>
        /// Maps each of the six comparison operators to its subclass, with p as the threshold;
        /// True, Unknown or any other kind throws ArgumentException.
        /// </summary>
        public static ConditionBase Create2(CriteriaOperator kind, double p)
        {
            switch (kind)
            {
                case CriteriaOperator.Equality:
                    return new EqualCondition(p);
                case CriteriaOperator.Inequality:
                    return new NotEqualCondition(p);
                case CriteriaOperator.GreaterThan:
                    return new GreaterThanCondition(p);
                case CriteriaOperator.LessThan:
                    return new LessThanCondition(p);
                case CriteriaOperator.GreaterThanOrEqual:
                    return new GreaterThanOrEqualCondition(p);
                case CriteriaOperator.LessThanOrEqual:
                    return new LessThanOrEqualCondition(p);
                default:
                    throw new ArgumentException("Use Create(ConditionKind)", nameof(kind));
            }
        }

        public bool Negated
        {
            get => negated;
            set => negated = value;
        }

        /// <summary>
        /// The less-than, less-than-or-equal, equal and not-equal conditions override this to
        /// report whether their threshold lies on the negative side; the greater-than kinds and the
        /// true condition keep false.
        /// </summary>
        public virtual bool IsNegativeBound => false;

        /// <summary>
        /// Whether a number falls in this section: the comparison, turned around when the condition
        /// is negated (a negated always-true condition marks the text section, which no number takes).
        /// </summary>
        public bool afw(double value) => this.negated ? !this.Matches(value) : this.Matches(value);

        /// <summary>
        /// Reads the text one character at a time with a small state machine that has Unknown,
        /// Condition and Parameter states. For example, "[&lt;&gt;5]" gives LessThan at '&lt;',
        /// then Inequality at '&gt;', then reads 5, and returns a NotEqualCondition with threshold
        /// 5.
        /// </summary>
        public static ConditionBase Parse(string content)
        {
            var kind = CriteriaOperator.Unknown;
            double p = 0;
            var state = FormulaTokenType.Unknown;
            var parameterRead = false;
            var i = 0;
            // An empty string skips the loop entirely, leaves kind Unknown and ends in the
            // exception below.
            while (i < content.Length)
            {
                char c = content[i];
                switch (state)
                {
                    case FormulaTokenType.Unknown:
                        switch (c)
                        {
                            //Start brace
                            case '[':
                                // '[' is allowed only at index 0 and ']' only at the last index;
                                // either one anywhere else throws NumberFormatParseException
                                // wrapping an ArgumentException.
                                if (i != 0) throw new NumberFormatParseException(new ArgumentException("条件中 [ 不是第一个"));
                                break;
                            //End brace
                            case ']':
                                if (i != content.Length - 1) throw new NumberFormatParseException(new ArgumentException("条件中 ] 不是最后一个"));
                                break;
                            // Condition start
                            case '<':
                            case '=':
                            case '>':
                                state = FormulaTokenType.Condition;
                                // continue leaves i unchanged, so the Condition state sees this
                                // same character and records it in kind.
                                continue;
                            // Parameter start
                            case '-':
                                state = FormulaTokenType.Parameter;
                                // A leading minus belongs to the number, so "[<-1]" yields a
                                // threshold of -1.
                                continue;
                            // Parameter start
                            default:
                                if (char.IsDigit(c) || c == '.')
                                {
                                    state = FormulaTokenType.Parameter;
                                    continue;
                                }
                                // Any other character, such as a space or a letter, is passed over
                                // without changing kind or p.
                                break;
                        }
                        break;

                    case FormulaTokenType.Condition:
                        // Operators combine only as "<", ">", "=", "<>", ">=" or "<="; a sequence
                        // such as "=<", "><", "=>" or ">>" throws at its second character.
                        switch (c)
                        {
                            //-> LessThan state
                            //1 opportunity
                            case '<':
                                if (kind == CriteriaOperator.Unknown)
                                {
                                    kind = CriteriaOperator.LessThan;
                                }
                                else
                                {
                                    throw new NumberFormatParseException();
                                }

                                break;
                            //-> GreaterThan/Inequality state
                            //2 opportunities
                            case '>':
                                if (kind == CriteriaOperator.Unknown)
                                {
                                    kind = CriteriaOperator.GreaterThan;
                                }
                                else if (kind == CriteriaOperator.LessThan)
                                {
                                    kind = CriteriaOperator.Inequality;
                                }
                                else
                                {
                                    throw new NumberFormatParseException();
                                }

                                break;
                            //-> Equality/GreaterThanOrEqual/LessThanOrEqual state
                            //1 opportunity
                            case '=':
                                switch (kind)
                                {
                                    case CriteriaOperator.Unknown:
                                        kind = CriteriaOperator.Equality;
                                        break;
                                    case CriteriaOperator.GreaterThan:
                                        kind = CriteriaOperator.GreaterThanOrEqual;
                                        break;
                                    case CriteriaOperator.LessThan:
                                        kind = CriteriaOperator.LessThanOrEqual;
                                        break;
                                    default:
                                        throw new NumberFormatParseException();
                                }

                                break;
                        }

                        break;

                    case FormulaTokenType.Parameter:
                        // The number runs from this character to the last index of the text, and
                        // DbNumberParser must accept that whole run as numeric, otherwise the
                        // parse throws.
                        int e = content.Length - 1;
                        if (DbNumberParser.IsNumericString(content, i, e))
                        {
                            p = DbNumberParser.ToDouble(content, i, e);
                            parameterRead = true;
                            break;
                        }
                        else
                            throw new NumberFormatParseException();
                }

                // Once the number is read the scan stops, so nothing after the first digit, '.' or
                // '-' is examined as an operator.
                if (parameterRead)
                    break;
                // Each processed character returns the machine to the Unknown state before the
                // next one is examined.
                state = FormulaTokenType.Unknown;
                ++i;
            }
            // Text without any operator, such as "[5]", leaves kind Unknown and throws.
            switch (kind)
            {
                case CriteriaOperator.True:
                    return ConditionBase.CreateAlways(kind);
                case CriteriaOperator.Unknown:
                    throw new NumberFormatParseException();
                default:
                    return ConditionBase.Create2(kind, p);
            }
        }

        public CriteriaOperator Kind { get; private set; }

        /// <summary>
        /// 0 for the always-true condition.
        /// </summary>
        public double Threshold { get; private set; }
    }

    internal static class RangeChecker
    {
        internal static bool IsNumericString(System.Collections.Generic.IReadOnlyList<System.Int32> content, int s, int e)
        {
            bool result = true;
            for (int _i = e; _i < s; _i++)
            {
                if (content[_i] == 0) continue;
                result = false;
                break;
            }
            return result;
        }
    }
}
