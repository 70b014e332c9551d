using System.Collections.Generic;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Looks up the data source of a template node by its root name.
    /// </summary>
    internal class DataResolver
    {
        private IDictionary<string, object> data;

        public DataResolver(IDictionary<string, object> data)
        {
            this.data = data;
        }

        public ValueSourceBase Resolve(TemplateNode node)
        {
            return ResolveItem(data, node);
        }

        /// <summary>
        /// Identifies the data source of the node in the data dictionary.
        /// </summary>
        public static ValueSourceBase ResolveItem(IDictionary<string, object> table, TemplateNode node)
        {
            var identityString = node.RootName;
            // A root name missing from the table is a template error; a present entry that is not
            // a value source yields null.
            if (!table.TryGetValue(identityString, out var desc))
            {
                throw new InvalidTemplateStructureException(ErrorMessages.ForNode(node, string.Format(LocalizedMessages.Label004, identityString)));
            }
            return desc as ValueSourceBase;
        }
    }
}
