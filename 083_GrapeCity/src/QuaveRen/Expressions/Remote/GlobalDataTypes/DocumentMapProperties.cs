using System;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    /// <summary>
    /// The set of properties currently associated with this particular DocumentMap object.
    /// </summary>
    public sealed class DocumentMapProperties : MarshalByRefObject
    {
        private static readonly IDocumentMapService NullInfo = new NullImpl();
        private readonly IDocumentMapService _documentMap;

        internal DocumentMapProperties(IDocumentMapService documentMap)
        {
            // A null service is replaced by a shared stub that returns empty strings and level 0,
            // so the properties never dereference null.
            _documentMap = documentMap ?? NullInfo;
        }

        /// <summary>
        /// Indexer by name for a property in the DocumentMap object.
        /// </summary>
        /// <param name="itemName">Case-insensitive name of a property.</param>
        /// <returns>The property value.</returns>
        [System.Runtime.CompilerServices.IndexerName("Properties")]
        public object this[string itemName]
        {
            get
            {
                // GetProperty matches public properties by name, ignoring case; unknown
                // names give null.
                var prop = GetType().GetProperty(itemName,
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
                return prop != null ? prop.GetValue(this, null) : null;
            }
        }

        /// <summary>
        /// The "path" (InstanceName) to the control having the visibility toggle.
        /// </summary>
        public string Path
        {
            get { return _documentMap.Path; }
        }

        /// <summary>
        /// The outline level.
        /// </summary>
        public int Level
        {
            get { return _documentMap.Level; }
        }

        /// <summary>
        /// The text of the document map entry.
        /// </summary>
        public string Label
        {
            get { return _documentMap.Label; }
        }

        /// <summary>
        /// The page number of the DocumentMap entry. This is '???' unless the document has been completely processed.
        /// </summary>
        public string PageNumber
        {
            // Always "???" here, whatever the processing state.
            get { return "???"; }
        }

        /// <summary>
        /// Stateless stub, so one static instance serves every DocumentMapProperties object.
        /// </summary>
        private class NullImpl : IDocumentMapService
        {
            public string Path => "";

            public int Level => 0;

            public string Label => "";
        }
    }
}
