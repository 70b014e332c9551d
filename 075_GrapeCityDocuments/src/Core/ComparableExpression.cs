/*
 * Wraps a data-source lookup as a calc-engine expression that can be sorted. Evaluate asks the
 * owning engine for the value addressed by the argument keys, and CompareTo evaluates both sides
 * and orders the results. Nulls sort last, and values of different types are converted to this
 * value's type before comparing. GetCulture takes its culture from the data source named by the
 * first key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using gre = C1.CalcEngine.ExpressionEngine;
using gf = C1.CalcEngine;
using System.Linq;

namespace GrapeCity.Documents.Core
{
    internal class ComparableExpression : gre.IExpression, IComparable<gre.IExpression>
    {
        private readonly DataTemplateExpressionEngine engine;

        /// <summary>
        /// A fixed identifier atom token, created once per instance and returned by Token.
        /// </summary>
        private gre.Token token = new gre.Token(null, gre.TKID.ATOM, gre.TKTYPE.IDENTIFIER);

        /// <summary>
        /// Name and index pairs that make up the lookup path passed to the engine on every
        /// Evaluate.
        /// </summary>
        private List<KeyValuePair<string, int>> argumentKeys;

        private readonly List<gre.IExpression> expressions;

        public ComparableExpression(DataTemplateExpressionEngine engine, List<KeyValuePair<string, int>> argumentKeys)
        {
            this.engine = engine;
            ArgumentKeys = argumentKeys;
        }

        public DataTemplateExpressionEngine OwnerEngine => this.engine;

        gre.IExpressionEngine gre.IExpression.Engine => this.OwnerEngine;

        public gre.Token Token => this.token;

        public List<KeyValuePair<string, int>> ArgumentKeys
        {
            get => this.argumentKeys;
            set => this.argumentKeys = value;
        }

        public List<gre.IExpression> Expressions => this.expressions;

        /// <summary>
        /// For sorting
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(gre.IExpression other)
        {
            var item = this.Evaluate() as IComparable;
            var comparable = other.Evaluate() as IComparable;
            // Two nulls compare equal; a non-null value sorts before a null, whichever side the
            // null is on.
            if (item == null && comparable == null)
                return 0;
            if (comparable == null)
                return -1;
            if (item == null)
                return 1;
            // When the types differ, the other value is converted to this value's type; for
            // example int 5 against string "7" becomes 5 against 7, giving -1.
            if (item.GetType() != comparable.GetType())
            {
                try
                {
                    comparable = System.Convert.ChangeType(comparable, item.GetType()) as IComparable;
                }
                catch
                {
                    // A failed conversion records a wrong-type error at position 0,0 and orders
                    // this value first.
                    this.engine.AddError(0, 0, gf.ErrorType.WrongType);
                    return -1;
                }
            }
            return item.CompareTo(comparable);
        }

        public object Evaluate() => this.engine.GetValue(this.argumentKeys.Cast<object>());

        public gre.IExpression Optimize() => this;

        /// <summary>
        /// Needs at least one argument key; an empty list makes the indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public CultureInfo GetCulture() => this.engine.GetSourceCulture(this.argumentKeys[0].Key);
    }
}
