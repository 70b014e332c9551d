/*
 * Describes one data provider as an immutable value: its invariant name, the assembly-qualified
 * name of its factory type, a display name, optional editor types, a query-designer flag and
 * optional adapter and schema-provider type names. The shorter constructor forwards to the full
 * one with no editor types, and the full one validates the two required names. A
 * default(DataProviderInfo) has every reference null, so DataProviderFactories treats a null
 * InvariantName as a failed lookup. Because the constructors are internal, only this assembly can
 * build records that carry names.
 */
using System;

namespace GrapeCity.BI.Data.DataProviders
{
    public struct DataProviderInfo
    {
        private readonly Type _commandTextEditorType;
        private readonly Type _connectStringEditorType;
        private readonly string _humanReadableName;
        private readonly string _invariantName;
        private readonly string _assemblyQualifiedName;
        private readonly bool _queryDesignerSupported;

        /// <summary>
        /// Forwards with both editor types null; schemaProviderTypeName may be left out and then
        /// stays null.
        /// </summary>
        internal DataProviderInfo(
            string invariantName,
            string assemblyQualifiedName,
            string humanReadableName,
            bool queryDesignerSupported,
            string adapterAssemblyQualifiedName,
            string schemaProviderTypeName = null)
            : this(invariantName, assemblyQualifiedName, humanReadableName, null, null, queryDesignerSupported, adapterAssemblyQualifiedName, schemaProviderTypeName)
        {
        }

        /// <summary>
        /// The ": this()" initializer zero-fills the struct first, which the language requires
        /// before the auto-property setters for the adapter and schema names can run inside the
        /// constructor.
        /// </summary>
        internal DataProviderInfo(
            string invariantName,
            string assemblyQualifiedName,
            string humanReadableName,
            Type commandTextEditorType,
            Type connectStringEditorType,
            bool queryDesignerSupported,
            string adapterAssemblyQualifiedName,
            string schemaProviderTypeName)
            : this()
        {
            // An empty string counts as missing for both required names, and ArgumentNullException
            // is thrown for "" as well as for null.
            if (string.IsNullOrEmpty(invariantName))
                throw new ArgumentNullException("invariantName");
            if (string.IsNullOrEmpty(assemblyQualifiedName))
                throw new ArgumentNullException("assemblyQualifiedName");
            // A missing display name is stored as "", so HumanReadableName is never null on a
            // constructed record, though it is on a default one.
            if (humanReadableName == null)
                humanReadableName = "";

            _invariantName = invariantName;
            _assemblyQualifiedName = assemblyQualifiedName;
            _humanReadableName = humanReadableName;
            _commandTextEditorType = commandTextEditorType;
            _connectStringEditorType = connectStringEditorType;
            _queryDesignerSupported = queryDesignerSupported;
            AdapterAssemblyQualifiedName = adapterAssemblyQualifiedName;
            SchemaProviderAssemblyQualifiedName = schemaProviderTypeName;
        }

        public Type CommandTextEditorType
        {
            get { return _commandTextEditorType; }
        }

        public Type ConnectStringEditorType
        {
            get { return _connectStringEditorType; }
        }

        public string HumanReadableName
        {
            get { return _humanReadableName; }
        }

        public string InvariantName
        {
            get { return _invariantName; }
        }

        public string AssemblyQualifiedName
        {
            get { return _assemblyQualifiedName; }
        }

        /// <summary>
        /// Neither this nor SchemaProviderAssemblyQualifiedName is validated, so either may be null
        /// or empty.
        /// </summary>
        public string AdapterAssemblyQualifiedName { get; private set; }

        public string SchemaProviderAssemblyQualifiedName { get; private set; }

        public bool QueryDesignerSupported
        {
            get { return _queryDesignerSupported; }
        }
    }
}
