/*
 * Immutable description of a data provider. The invariant name and assembly-qualified name are
 * required, and the adapter name is optional.
 */
using System;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
	public struct DataProviderInfo
	{
		public readonly string InvariantName;
		public readonly string AssemblyQualifiedName;
		public readonly string AdapterAssemblyQualifiedName;

		public DataProviderInfo(string invariantName, string assemblyQualifiedName, string adapterAssemblyQualifiedName = null)
		{
			// An empty string is rejected the same way as null, and both throw
			// ArgumentNullException.
			if (string.IsNullOrEmpty(invariantName))
				throw new ArgumentNullException(nameof(invariantName));

			if (string.IsNullOrEmpty(assemblyQualifiedName))
				throw new ArgumentNullException(nameof(assemblyQualifiedName));

			InvariantName = invariantName;
			AssemblyQualifiedName = assemblyQualifiedName;
			AdapterAssemblyQualifiedName = adapterAssemblyQualifiedName;
		}
	}
}
