using System;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.Configuration
{
	/// <summary>
	/// Represents a data-provider entry linking its type with a human-readable string.
	/// </summary>
	public struct DataProviderInfo
	{
		private readonly Type _commandTextEditorType;
		private readonly Type _connectStringEditorType;
		private readonly string _humanReadableName;
		private readonly string _invariantName;
		private readonly bool _queryDesignerSupported;
		private string _assemblyQualifiedName;
		private string _typeName;

		/// <summary>
		/// This overload has no editor types, so both stay null, as in runtime mode.
		/// </summary>
		internal DataProviderInfo(string invariantName,
			string assemblyQualifiedName,
			string humanReadableName,
			bool queryDesignerSupported,
			string adapterAssemblyQualifiedName,
			string? schemaProviderTypeName = null,
			bool isCustom = false)
			: this(invariantName,
				assemblyQualifiedName,
				humanReadableName,
				null,
				null,
				queryDesignerSupported,
				adapterAssemblyQualifiedName,
				schemaProviderTypeName,
				isCustom)
		{
		}

		internal DataProviderInfo(string invariantName,
			string assemblyQualifiedName,
			string? humanReadableName,
			Type? commandTextEditorType,
			Type? connectStringEditorType,
			bool queryDesignerSupported,
			string adapterAssemblyQualifiedName,
			string? schemaProviderTypeName = null,
			bool isCustom = false)
		{
			// Empty strings are rejected too, even though the exception type is
			// ArgumentNullException.
			if (String.IsNullOrEmpty(invariantName))
				throw new ArgumentNullException(nameof(invariantName));
			if (String.IsNullOrEmpty(assemblyQualifiedName))
				throw new ArgumentNullException(nameof(assemblyQualifiedName));

			_invariantName = invariantName;
			// The value is left unresolved on purpose. AssemblyQualifiedName fills it on first
			// read from _typeName.
			_assemblyQualifiedName = null;
			_typeName = assemblyQualifiedName;
			// A null display name becomes "", so HumanReadableName is never null.
			_humanReadableName = humanReadableName ?? "";
			_commandTextEditorType = commandTextEditorType;
			_connectStringEditorType = connectStringEditorType;
			_queryDesignerSupported = queryDesignerSupported;
			AdapterAssemblyQualifiedName = adapterAssemblyQualifiedName;
			SchemaProviderAssemblyQualifiedName = schemaProviderTypeName;
			IsCustom = isCustom;
		}

        /// <summary>
        /// In design mode, gets the editor type that allows users to author command text.
        /// In runtime mode, gets null.
        /// </summary>
        public Type? CommandTextEditorType => _commandTextEditorType;

        /// <summary>
        /// In design mode, gets the editor type that allows users to author connection strings.
        /// In runtime mode, gets null.
        /// </summary>
		public Type? ConnectStringEditorType => _connectStringEditorType;

        /// <summary>
        /// In design mode, gets the human readable entry name.
        /// In runtime mode, gets an empty string.
        /// </summary>
		public string HumanReadableName => _humanReadableName;

        /// <summary>
        /// Gets the invariant name.
        /// </summary>
		public string InvariantName => _invariantName;

        /// <summary>
        /// Gets the Assembly Qualified Name.
        /// </summary>
		public string? AssemblyQualifiedName
		{
			// The cache only takes effect on a mutable copy. Reading the property on a readonly
			// field or a copy of this struct resolves the name again each time.
			get
			{
				// We delay type resolution because we may not yet know its container Assembly at the time of construction.
				if (String.IsNullOrEmpty(_assemblyQualifiedName))
				{
					// Built-in providers use the stored name as given; only custom ones go through
					// Type.GetType.
					if (!IsCustom)
					{
						_assemblyQualifiedName = _typeName;
					}
					else
					{
						// Type.GetType does not throw here and ignores case. An unresolved type
						// yields null, which is cached as empty and retried on the next read.
						var type = Type.GetType(_typeName, false, true);
						_assemblyQualifiedName = type?.AssemblyQualifiedName;
					}
				}

				return _assemblyQualifiedName;
			}
		}

        /// <summary>
        /// Gets the Assembly Qualified Name of the adapter provider.
        /// </summary>
		public string? AdapterAssemblyQualifiedName { get; private set; }

		/// <summary>
		/// Gets the Assembly Qualified Name of a schema provider
		/// </summary>
		public string? SchemaProviderAssemblyQualifiedName { get; private set; }

		/// <summary>
		/// Determines whether visual query designer can be used with 
		/// the connection corresponding to this item.
		/// </summary>
		public bool QueryDesignerSupported => _queryDesignerSupported;

		/// <summary>
		/// Determines whether a data provider is custom
		/// </summary>
		public bool IsCustom { get; }
	}
}
