/*
 * Registry of named data sources: add and get by name, copy to a dictionary, and read a bound
 * value by name and index.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal interface IDataSourceRegistry
    {
        void AddDataSource(string name, object source);
        object GetDataSource(string name);
        IDictionary<string, object> ToDictionary();
        object GetBoundValue(string name, int index);
    }
}
