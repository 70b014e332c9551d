/*
 * Builds an expression compile context from a data set's field names, with a FieldNameIndex
 * dictionary that matches names ignoring case.
 */
using System;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    static class EvalEx
    {
        public static Eval.CompileContext MakeCompileContext(this DataDefinitions.DataSet dataSet)
        { 
            // A missing data set or field list gives null, not an empty context.
            if (dataSet == null || dataSet.FieldNames == null)
            {
                return null;
            }

            // Each name maps to the Index that AsIndexed pairs it with; two names equal ignoring
            // case make ToDictionary throw.
            var ctx = new Eval.CompileContext
                          {
                              FieldNameIndex =
                                  dataSet.FieldNames.AsIndexed()
                                      .ToDictionary(t => t.Item, t => t.Index, StringComparer.InvariantCultureIgnoreCase)
                          };
            return ctx;
        }
    }
}
