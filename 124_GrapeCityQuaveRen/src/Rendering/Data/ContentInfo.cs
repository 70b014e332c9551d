/*
 * Maps each field expression of a Content to its position in Content.Fields, so a scope can read a
 * value by index instead of evaluating the expression. The dictionary is built only when the first
 * lookup happens.
 */
using System;
using System.Collections.Generic;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Data
{
    internal class ContentInfo
    {
        private readonly Lazy<IDictionary<ExpressionInfo, int>> _index;

        public ContentInfo(Content content)
        {
            _index = new Lazy<IDictionary<ExpressionInfo, int>>(() => BuildIndex(content));
        }

        private static Dictionary<ExpressionInfo, int> BuildIndex(Content content)
        {
            var result = new Dictionary<ExpressionInfo, int>(content.Fields.Length);
            for (var i = 0; i < content.Fields.Length; i++)
            {
                // If an expression appears twice, the later position overwrites the earlier one,
                // so the last index wins.
                result[content.Fields[i]] = i;
            }
            return result;
        }

        public int GetFieldIndex(ExpressionInfo expression)
        {
            // Returns -1 for expressions that are not stored fields.
            return _index.Value.TryGetValue(expression, out var index) ? index : -1;
        }
    }
}
