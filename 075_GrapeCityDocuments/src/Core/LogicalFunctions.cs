/*
 * Implements template formula functions that format a value as text and inspect an expression's
 * argument keys and item counts. FormatText evaluates its first argument and resolves a culture
 * through GetCultureFromExpressions. IsFirstMatch and HasRelatedMatch build on the index from
 * LastMatchIndex, while HasRelatedMatch, CountValues and IsEmpty also ask the owning engine for
 * item counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.CalcEngine.ExpressionEngine;
using System.Globalization;
using System.Threading;

namespace GrapeCity.Documents.Core
{
    internal static class LogicalFunctions
    {

        /// <summary>
        /// Dates default to the short-date pattern "d" and numbers to general "g" when no format is
        /// given; any other value, including strings and null, is returned as evaluated rather than
        /// converted.
        /// </summary>
        public static object FormatText(List<IExpression> list)
        {
            object obj = list[0].Evaluate();
            string format = null;

            if (list.Count > 1)
            {
                format = Expression.GetString(list[1]);
            }

            CultureInfo c = GetCultureFromExpressions(list);
            switch (obj)
            {
                case DateTime dt:
                    return dt.ToString(format ?? "d", c);
                case DateTimeOffset dtOffset:
                    return dtOffset.ToString(format ?? "d", c);
                case sbyte sb:
                    return sb.ToString(format ?? "g", c);
                case byte b:
                    return b.ToString(format ?? "g", c);
                case short s:
                    return s.ToString(format ?? "g", c);
                case ushort us:
                    return us.ToString(format ?? "g", c);
                case int i:
                    return i.ToString(format ?? "g", c);
                case uint ui:
                    return ui.ToString(format ?? "g", c);
                case long l:
                    return l.ToString(format ?? "g", c);
                case ulong ul:
                    return ul.ToString(format ?? "g", c);
                case float f:
                    return f.ToString(format ?? "g", c);
                case double d:
                    return d.ToString(format ?? "g", c);
                case decimal de:
                    return de.ToString(format ?? "g", c);
                default:
                    return obj;
            }
        }

        /// <summary>
        /// An explicit third argument, read as a culture name, wins; then the
        /// DataTemplateExpressionEngine's culture, then the ComparableExpression's own culture, and
        /// finally the calling thread's culture.
        /// </summary>
        private static CultureInfo GetCultureFromExpressions(List<IExpression> list)
        {
            if (list.Count > 2)
            {
                return CultureInfo.GetCultureInfo(Expression.GetString(list[2]));
            }

            IEngine engine = list[0]?.Engine;
            if (engine is DataTemplateExpressionEngine ge && ge.Culture != null)
            {
                return ge.Culture;
            }

            if (list[0] is ComparableExpression rb)
            {
                CultureInfo resultCulture = rb.GetCulture();
                if (resultCulture != null)
                {
                    return resultCulture;
                }
            }

            return Thread.CurrentThread.CurrentCulture;
        }


        public static object LastMatchIndex(List<IExpression> list)
        {
            ComparableExpression forced = list.FirstOrDefault() as ComparableExpression;
            if (forced != null)
            {
                // Negative values are skipped, so values [0, 2, -1] give 2; a default KeyValuePair
                // has a null Key, which marks that nothing matched.
                KeyValuePair<string, int> key = forced.ArgumentKeys.LastOrDefault(a => a.Value >= 0);
                return key.Key == null ? -1 : key.Value;
            }

            // Arguments that are not a ComparableExpression have no keys and report -1.
            return -1;
        }

        public static object IsFirstMatch(List<IExpression> list)
        {
            // The -1 no-match result gives false.
            return ((int)LastMatchIndex(list)) == 0;
        }

        public static object HasRelatedMatch(List<IExpression> list)
        {
            int diff = (int)LastMatchIndex(list);
            ComparableExpression forced = list.FirstOrDefault() as ComparableExpression;

            if (forced != null)
            {
                // The current row counts only when the final key holds a value other than -1; this
                // flag changes the engine's minimum item count.
                bool isCurrentRow = forced.ArgumentKeys.Count > 0 && forced.ArgumentKeys.Last().Value != -1;
                int prevTotalLevel = forced.OwnerEngine.GetMinItemCount(forced, isCurrentRow);
                // True when the last match sits on the final item: a minimum count of 3 and a
                // match index of 2 give true.
                return prevTotalLevel >= 0 && diff == prevTotalLevel - 1;
            }

            return false;
        }

        public static object CountValues(List<IExpression> list)
        {
            // A single argument under a DataTemplateExpressionEngine is counted by the engine
            // including the current row; anything else uses the ordinary aggregate count.
            if (list.Count == 1)
            {
                DataTemplateExpressionEngine ge = list[0].Engine as DataTemplateExpressionEngine;
                if (ge != null)
                {
                    return ge.GetMinItemCount(list[0], true);
                }
            }
            return AggregateFunctions.Count(list);
        }

        public static object IsEmpty(List<IExpression> list)
        {
            ComparableExpression forced = list.FirstOrDefault() as ComparableExpression;
            if (forced != null)
            {
                // Arguments that are not a ComparableExpression, or an empty list, count as empty.
                return forced.OwnerEngine.GetItemsCount(forced) == 0;
            }

            return true;
        }
    }

}
