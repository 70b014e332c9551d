/*
 * Ranks binary operator types by binding strength, from the multiplicative ones at 10 down to Or
 * at 6, so callers can compare the precedence of two operators.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal static class ExpressionTypePriorityComparer
    {
        private static readonly Dictionary<ExpressionType, int> priority;
        
        static ExpressionTypePriorityComparer()
        {
            priority = new Dictionary<ExpressionType, int>()
            {
                { ExpressionType.Multiple, 10 },
                { ExpressionType.Divide, 10 },
                { ExpressionType.Remainder, 10 },

                { ExpressionType.Plus, 9 },
                { ExpressionType.Minus, 9 },

                { ExpressionType.Equal, 8 },
                { ExpressionType.NotEqual, 8 },
                { ExpressionType.GreaterThan, 8 },
                { ExpressionType.LessThan, 8 },
                { ExpressionType.GreaterThanOrEqual, 8 },
                { ExpressionType.LessThanOrEqual, 8 },
                { ExpressionType.Like, 8 },
                { ExpressionType.NotLike, 8 },
                { ExpressionType.In, 8 },
                { ExpressionType.NotIn, 8 },

                { ExpressionType.And, 7 },

                { ExpressionType.Or, 6 }
            };
        }

        /// <summary>
        /// Returns a positive, zero or negative result from the priority values. Multiple against
        /// Plus compares 10 with 9 and is positive, and Or against And is negative. Any type
        /// missing from the table gives 0, the same result as equal priority.
        /// </summary>
        public static int ComparePriority(this ExpressionType x, ExpressionType y)
        {
            if (!priority.ContainsKey(x) || !priority.ContainsKey(y))
                return 0;
            return priority[x].CompareTo(priority[y]);
        }
    }
}
