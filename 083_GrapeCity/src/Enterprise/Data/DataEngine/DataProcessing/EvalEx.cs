/*
 * Maps each data set field name to its position for compiled expressions, matching names
 * regardless of case.
 */
using System;
using Expr = System.Linq.Expressions.Expression;
using System.Linq.Expressions;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using Eval = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using System.Reflection.Emit;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	internal static class EvalEx
	{
        public static Eval.CompileContext MakeCompileContext(Def.DataSet dataSet)
        {
            // Returns null, not an empty map, when there is no data set or no field list.
            if (dataSet == null || dataSet.FieldNames == null) return null;
#pragma warning disable 618
            // Warning 618 is suppressed because this uses obsolete members. ToDictionary throws if
            // two names differ only by case, such as "Amount" and "amount".
            return new Eval.CompileContext()
            {
                FieldNameIndex = dataSet.FieldNames
                    .AsIndexed()
                    .ToDictionary(t => t.Item, t => t.Index, StringComparer.InvariantCultureIgnoreCase),
            };
#pragma warning restore 618
        }
    }
}
