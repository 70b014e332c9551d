/*
 * Builds JSON selector strings for report and tag lookups by nesting small dictionaries and
 * serializing them with Json.NET. Private helpers create single-field objects and operator objects
 * such as $and, $or, $in and $nin, and the entry points combine them and call ToJson last. And and
 * Or flatten any operand that already uses the same operator, so chained calls produce one flat
 * operand list rather than nested pairs. TagReport passes its base query through ApplyFilter
 * before it adds the Tags field.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ArsClient
{
    public static class ArsJsonSelector
    {
        private static IDictionary<string, object> Field(string name, object value)
        {
            return new Dictionary<string, object>()
            {
                { name, value }
            };
        }

        /// <summary>
        /// Returns the operands to merge into a parent of the same operator. A dictionary holding
        /// only that operator gives up its operand list, or its single value wrapped in an array.
        /// Anything else comes back as a one-item array: Unfold("$and", {"$and":[a,b]}) gives
        /// [a,b], while Unfold("$and", {"Name":"x"}) gives [{"Name":"x"}].
        /// </summary>
        private static IEnumerable<object> Unfold(string operationName, object subOperation)
        {
            if (subOperation is IDictionary<string, object>)
            {
                var subOps = subOperation as IDictionary<string, object>;
                if (subOps.Count == 1 && subOps.ContainsKey(operationName))
                {
                    return subOps[operationName] is IEnumerable<object> ? subOps[operationName] as IEnumerable<object> : new[] { subOps[operationName] };
                }
            }
            return new[] { subOperation };
        }

        /// <summary>
        /// With isUnfoldable set, And(And(a,b),c) yields {"$and":[a,b,c]}. Without it, the operands
        /// stay a fixed two-element array; And and Or both pass true.
        /// </summary>
        private static IDictionary<string, object> Operation(string operationName, object left, object right, bool isUnfoldable)
        {
            if (isUnfoldable)
            {
                var operands = new List<object>();
                operands.AddRange(Unfold(operationName, left));
                operands.AddRange(Unfold(operationName, right));
                return new Dictionary<string, object>()
                {
                    { operationName, operands }
                };
            }
            return new Dictionary<string, object>
            {
                { operationName, new object[] { left, right } }
            };
        }

        private static IDictionary<string, object> And(object left, object right)
        {
            return Operation("$and", left, right, true);
        }

        private static IDictionary<string, object> Or(object left, object right)
        {
            return Operation("$or", left, right, true);
        }

        private static IDictionary<string, object> In<T>(T[] values)
        {
            return new Dictionary<string, object>
            {
                { "$in", values }
            };
        }

        private static IDictionary<string, object> NotIn(object value)
        {
            return new Dictionary<string, object>
            {
                { "$nin", value }
            };
        }

        private static IDictionary<string, object> SelectMany(string value)
        {
            return Field("$selectMany", value);
        }

        /// <summary>
        /// Uses default Json.NET settings, so property names are quoted, unlike
        /// ArsHelper.Serialize.
        /// </summary>
        private static string ToJson(this object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        internal static string ReportByNameAndType(string name, string[] types)
        {
            // Produces {"$and":[{"Name":name},{"Type":{"$in":types}}]}.
            var q = And(Field("Name", name), Field("Type", In(types)));
            return q.ToJson();
        }

        public static string ById(string id)
        {
            return Field("_id", id).ToJson();
        }

        public static string ByName(string name)
        {
            return Field("Name", name).ToJson();
        }

        internal static string TagReport(string[] tags, string[] types, FilterFlags filterFlags)
        {
            var q = Field("Type", In(types));
            q = ApplyFilter(q, filterFlags);
            // Tags is added after filtering, so when a flag has wrapped q in $and, Tags sits
            // beside $and at the top level:
            // {"$and":[{"Type":...},{"IsMaster":"True"}],"Tags":[...]}. An empty tags array is
            // still written as "Tags":[].
            q["Tags"] = tags;
            return q.ToJson();
        }

        /// <summary>
        /// Each true flag adds one condition in ApplyFilter; all false leaves the query as it was.
        /// </summary>
        public class FilterFlags
        {
            public bool ShowMastersOnly;
            public bool ShowCplOnly;
            public bool ShowReportsWithoutSemanticModel;
        }

        internal static string ChildTags(string[] ids)
        {
            var q = Field("_id", In(ids));
            return q.ToJson();

        }

        internal static string RootTags()
        {
            // Produces {"_id":{"$nin":{"$selectMany":"tags.ChildTags"}}}, leaving the $selectMany
            // path for the server to evaluate.
            var q = Field("_id", NotIn(SelectMany("tags.ChildTags")));
            return q.ToJson();
        }

        /// <summary>
        /// Flags are applied in the order masters, CPL, no model, and the values are compared as
        /// the string "True". With two flags the flattening gives {"$and":[type, IsMaster, IsCpl]}
        /// rather than nested pairs. ModelId null serializes as JSON null, and a null filterFlags
        /// returns q unchanged.
        /// </summary>
        private static IDictionary<string, object> ApplyFilter(IDictionary<string, object> q, FilterFlags filterFlags)
        {
            if (filterFlags == null)
                return q;
            if (filterFlags.ShowMastersOnly)
                q = And(q, Field("IsMaster", "True"));
            if (filterFlags.ShowCplOnly)
                q = And(q, Field("IsCpl", "True"));
            if (filterFlags.ShowReportsWithoutSemanticModel)
                q = And(q, Field("ModelId", null));

            return q;
        }
    }
}
