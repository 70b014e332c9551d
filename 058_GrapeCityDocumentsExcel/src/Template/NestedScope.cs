/*
 * Resolves a data path through a tree of named data sources: each level consumes one path segment,
 * and the last reader reached produces the items.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
    internal class NestedScope : IItemReader
    {
        private Dictionary<string, object> dataSources;
        public NestedScope(Dictionary<string, object> dataSources)
        {
            this.dataSources = dataSources;
        }

        /// <summary>
        /// Looks up path[index] and hands the rest of the path, starting at index + 1, to the
        /// source found there. An unknown name, or a value that is not an IItemReader, yields null,
        /// and index must lie within path.
        /// </summary>
        public IReadOnlyList<IItem> ReadItems(string[] path, int index, QueryOptions config, INode scope)
        {
            object obj;
            if (!dataSources.TryGetValue(path[index], out obj))
            {
                return null;
            }

            NestedScope dataSource = obj as NestedScope;
            if (dataSource != null)
            {
                return dataSource.ReadItems(path, index + 1, config, scope);
            }

            IItemReader tableDataSource = obj as IItemReader;
            if (tableDataSource != null)
            {
                return tableDataSource.ReadItems(path, index + 1, config, scope);
            }
            return null;
        }

        /// <summary>
        /// Throws unless every registered source is a TableSource, so a nested scope entry also
        /// fails; an empty scope passes.
        /// </summary>
        public void ValidateFilter()
        {
            foreach (var item in dataSources)
            {
                if (!(item.Value is TableSource))
                {
                    throw new InvalidTemplateException("The filter must be used with a single table or multiple table data source.");
                }
            }
        }

        public IItemReader GetNested(string name)
        {
            object value;
            if (!dataSources.TryGetValue(name, out value))
            {
                return null;
            }
            return value as IItemReader;
        }
    }
}
