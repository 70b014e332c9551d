/*
 * Collects JSON fields: info keyed by index, a name-to-index map, and a JTokenType inferred from a
 * field expression.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.Json
{
    internal interface IJsonFieldsCollector
    {
        IDictionary<int, JsonFieldInfo> FieldsInfo { get; }

        IDictionary<string, int> FieldsIndexes { get; }

        JTokenType DetermineFieldType(string expression);
    }
}
