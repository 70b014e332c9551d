/*
 * Immutable data provider registration that pairs a lookup name with the type names of its factory
 * and, optionally, its connection adapter.
 */
using System;

namespace GrapeCity.QuaveRen.Web.Viewer
{
	public struct DataProviderInfo
	{
		public readonly string InvariantName;

		public readonly string AssemblyQualifiedName;

		public readonly string AdapterAssemblyQualifiedName;

		public DataProviderInfo(string invariantName, string assemblyQualifiedName, string adapterAssemblyQualifiedName = null)
		{
			// Null and empty both raise ArgumentNullException; the adapter type name is the only
			// value allowed to stay null.
			if (string.IsNullOrEmpty(invariantName))
			{
				throw new ArgumentNullException("invariantName");
			}

			if (string.IsNullOrEmpty(assemblyQualifiedName))
			{
				throw new ArgumentNullException("assemblyQualifiedName");
			}

			this.InvariantName = invariantName;
			this.AssemblyQualifiedName = assemblyQualifiedName;
			this.AdapterAssemblyQualifiedName = adapterAssemblyQualifiedName;
		}
	}
}
