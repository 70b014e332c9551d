/*
 * Decides whether a filter may be evaluated at region or group level, and builds the function that
 * splits an execution context's records into group contexts. A filter is rejected when its
 * expression or any of its values contains, anywhere in its tree, an unqualified call to a listed
 * function or an unqualified ReportItems identifier. Regions also reject aggregate function names,
 * while groups reject only the shared list. The grouping function evaluates the compiled group
 * expressions for each record and groups the records by the result, either a single value or a
 * MultiKey of all values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

using Eval = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
   internal static class FilterValidationExt
   {
      public static bool IsInvalidForRegion(this DataDefinitions.Filter filter)
      {
         return new[] { filter.Expression }.Concat(filter.Values)
                      .Any(IsInvalidForRegion);
      }

      public static bool IsInvalidForGroup(this DataDefinitions.Filter filter)
      {
         return new[] { filter.Expression }.Concat(filter.Values)
                      .Any(IsInvalidForGroup);
      }

      private static readonly string[] UnsupportedFuncs =
      {
         "CumulativeTotal"
      };

      /// <summary>
      /// Name matching ignores case; for example Sum is rejected for regions but accepted for
      /// groups, since only the region set includes aggregate names.
      /// </summary>
      private static readonly HashSet<string> UnsupportedRegionFuncs =
         new HashSet<string>(AggregateFunctions.All.Select(t => t.Name())
                                               .Concat(UnsupportedFuncs),
            StringComparer.OrdinalIgnoreCase);

      private static readonly HashSet<string> UnsupportedGroupFuncs =
         new HashSet<string>(UnsupportedFuncs,
            StringComparer.OrdinalIgnoreCase);

      private static bool IsInvalidForRegion(ExpressionInfo e)
      {
         return IsInvalid(e, UnsupportedRegionFuncs);
      }

      private static bool IsInvalidForGroup(ExpressionInfo e)
      {
         return IsInvalid(e, UnsupportedGroupFuncs);
      }

      private static bool IsInvalid(
         ExpressionInfo e, HashSet<string> unsupportedFuncs)
      {
         // Flatten walks the whole tree through Children, so a nested call also makes the filter
         // invalid; && binds tighter than ||, so the ReportItems check applies on its own.
         return e.Flatten(t => t.Children())
                 .Any(t => t is FunctionExpressionInfo f
                        && f.Qualifier == null
                        && unsupportedFuncs.Contains(f.MethodName)
                        || IsReportItems(t));
      }

      private static bool IsReportItems(ExpressionInfo e)
      {
         return e is IdentifierExpressionInfo id
             && id.Qualifier == null
             && string.Equals(id.Identifier, "ReportItems",
                StringComparison.OrdinalIgnoreCase);
      }
   }

   internal static class GroupingImpl
   {
      public static GroupFunc MakeFn(DataDefinitions.DataSet dataSet,
         DataDefinitions.Group def, bool handleEmptyGroups = false)
      {
         // A null definition returns the input context unchanged as the only group.
         if (def == null)
            return ctx => new []{ctx};

         // With no group expressions, handleEmptyGroups chooses between one group holding all
         // records and one group per record; for example, three records give one context or three.
         if (def.GroupExpressions.Length == 0)
         {
            if (handleEmptyGroups)
            {
               return ctx => new List<ExecutionContext>
               {
                  ctx.MakeContext(new RecordSet(ctx.Data.Records))
               };
            }
            else
            {
               return ctx => ctx.Data.Records
                  .Select(r => ctx.MakeContext(new RecordSet(new[] { r })));
            }
         }

         var cc = dataSet.MakeCompileContext();
         var fields = def.GroupExpressions.Select(e => Eval.Compile(e, cc)).ToArray();

         // rowNumber stays 1, so each record's row number is its 1-based position among ctx's
         // records; the third record gets 3.
         int rowNumber = 1;
         return ctx => ctx.Data.Records
                          .Select((record, i) => new
                          {
                             record,
                             context = new Eval.Context(
                                record, ctx.ExpressionContext, rowNumber: rowNumber + i),
                          })
                          .Select(a => new
                          {
                             a,
                             vals = fields.Select(fn => fn(a.context)).ToArray(),
                          })
                          .Select(a => new
                          {
                             a,
                             key = a.vals.Length == 1
                                ? a.vals[0].ToObject()
                                : (object) new MultiKey(a.vals)
                          })
                          .GroupBy(a => a.key, a => a.a.a.record)
                          .Select(g => ctx.MakeContext(new RecordSet(g)));
      }

      private class MultiKey : System.IEquatable<MultiKey>
      {
         public readonly Variant[] Values;

         public MultiKey(Variant[] values)
         {
            Values = values;
         }

         public bool Equals(MultiKey other)
         {
            if (other == null)
               return false;
            if (ReferenceEquals(this, other))
               return true;
            if (other.Values.Length != Values.Length)
               return false;
            // The lengths already match, so the keys are equal when every position compares equal
            // with Equals on the Variants.
            return !Values.Where((t, i) => !Equals(t, other.Values[i])).Any();
         }

         public override bool Equals(object obj)
         {
            return Equals(obj as MultiKey);
         }

         public override int GetHashCode()
         {
            unchecked
            {
               // The hash XORs the length with the element hashes, so equal keys hash alike;
               // element order does not change the hash, but Equals still tells (1,2) from (2,1).
               var h = Values.Length;
               for (int i = 0; i < Values.Length; i++)
                  h ^= Values[i].GetHashCode();
               return h;
            }
         }
      }
   }
}
