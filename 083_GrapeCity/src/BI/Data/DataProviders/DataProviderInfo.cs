using System;

namespace GrapeCity.BI.Data.DataProviders
{
	/// <summary>
	/// This structure encompasses information for a data provider.
	///	Use such instance for creating instances of data factories.
	/// </summary>
	/// <remarks>See also <seealso cref="DataProviderFactory"/>. </remarks>
	public struct DataProviderInfo
	{
		/// <summary>
		/// All fields are readonly, so a value is fixed once the constructor has run.
		/// </summary>
		private readonly Type _commandTextEditorType;
		private readonly Type _connectStringEditorType;
		private readonly string _humanReadableName;
		private readonly string _invariantName;
		private readonly string _assemblyQualifiedName;
		private readonly bool _queryDesignerSupported;

		/// <summary>
		/// This constructor may be used to create ADO.NET data provider structures.
		/// </summary>
		/// <param name="invariantName">A non-localized culture independent name.</param>
		/// <param name="assemblyQualifiedName">A fully qualified assembly name to load data provider's factory.</param>
		/// <param name="humanReadableName">A localized name for display purposes.</param>
		/// <param name="queryDesignerSupported">Whether provider query designer is supported.</param>
		internal DataProviderInfo(string invariantName, string assemblyQualifiedName, string humanReadableName, bool queryDesignerSupported)
            : this(invariantName, assemblyQualifiedName, humanReadableName, null, null, queryDesignerSupported)
		{
		}


		/// <summary>
		/// This constructor may be used to create ADO.NET data provider structures.
		/// </summary>
		/// <param name="invariantName">A non-localized culture independent name.</param>
		/// <param name="assemblyQualifiedName">A fully qualified assembly name to load data provider's factory.</param>
		/// <param name="humanReadableName">A localized name for display purposes.</param>
		/// <param name="commandTextEditorType">Command text editor type, or typically just null.</param>
		/// <param name="connectStringEditorType">Connect string text editor type, or typically just null.</param>
		/// /// <param name="queryDesignerSupported">Whether provider query designer is supported.</param>
		internal DataProviderInfo(string invariantName, string assemblyQualifiedName, string humanReadableName,
		                          Type commandTextEditorType, Type connectStringEditorType, bool queryDesignerSupported)
		{
			// Both name checks reject empty strings as well as null, though they throw
			// ArgumentNullException in either case.
			if (string.IsNullOrEmpty(invariantName))
				throw new ArgumentNullException("invariantName");

			// This name is later passed to Type.GetType, so it must be fully assembly-qualified
			// for types outside the calling assemblies.
			if (string.IsNullOrEmpty(assemblyQualifiedName))
				throw new ArgumentNullException("assemblyQualifiedName");

			// A null display name becomes empty so HumanReadableName is never null for constructed
			// values.
			if(humanReadableName == null)
				humanReadableName = "";

			// A default(DataProviderInfo) skips these checks, leaving InvariantName and
			// AssemblyQualifiedName null.
			_invariantName = invariantName;
			_assemblyQualifiedName = assemblyQualifiedName;
			_humanReadableName = humanReadableName;
			_commandTextEditorType = commandTextEditorType;
			_connectStringEditorType = connectStringEditorType;
			_queryDesignerSupported = queryDesignerSupported;
		}

		/// <summary>
		/// Gets the command text editor type.
		/// </summary>
		/// <value>		
		/// The command text editor type.</value>
		public Type CommandTextEditorType
		{
			// May be null; most providers pass no editor type.
			get	{ return _commandTextEditorType; }
		}


		/// <summary>
		/// Gets the connect string editor type.
		/// </summary>
		/// <value>		
		/// The connect string editor type.</value>
		public Type ConnectStringEditorType
		{
			get { return _connectStringEditorType; }
		}


		/// <summary>
		/// Gets the human readable name.
		/// </summary>
		/// <value>		
		/// The human readable name.</value>
		public string HumanReadableName
		{
			get { return _humanReadableName; }
		}


		/// <summary>
		/// Gets the invariant name.
		/// </summary>
		/// <value>		
		/// The invariant name.</value>
		public string InvariantName
		{
			// This is the key GetFactory matches against, case-sensitively.
			get { return _invariantName; }
		}

		/// <summary>
		/// Gets the fully qualified name of type of the provider factory.
		/// </summary>
		/// <value>
		/// Type name of the provider factory type.</value>
		/// <remarks>
		/// <see cref="Type.AssemblyQualifiedName">Type.AssemblyQualifiedName</see></remarks>
		public string AssemblyQualifiedName
		{
			get { return _assemblyQualifiedName; }
		}


		/// <summary>
		/// Returns whether data provider supports query design.
		/// </summary>
		public bool QueryDesignerSupported
		{
			get { return _queryDesignerSupported; }
		}
	}
}
