/*
 * JSON column schema with lookups from index to ColumnInfo and from name to index, plus the
 * JTokenType of each name.
 */
using System.Collections.Generic;
using GrapeCity.BI.Data.DataProviders.Json;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json {
    internal interface IDataProviderSchema {
        IDictionary<int, ColumnInfo> RowsByIndex { get; }
        IDictionary<string, int> IndexByName { get; }
        JTokenType GetTokenType(string name);
    }
}
