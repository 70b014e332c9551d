using System;
using System.IO;
using GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing;
using GrapeCity.QuaveRen.Aspnetcore.Designer.Services;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer
{
    /// <summary>
    /// Describes an ADO.NET provider to register; the invariant name and the assembly-qualified
    /// type name are required, while the adapter type is optional.
    /// </summary>
    public struct DataProviderInfo
    {
        public readonly string InvariantName;
        public readonly string AssemblyQualifiedName;
        public readonly string AdapterAssemblyQualifiedName;

        public DataProviderInfo(string invariantName, string assemblyQualifiedName, string adapterAssemblyQualifiedName = null)
        {
            // Empty strings are rejected as well as null, each reported as ArgumentNullException.
            if (string.IsNullOrEmpty(invariantName))
                throw new ArgumentNullException(nameof(invariantName));
            if (string.IsNullOrEmpty(assemblyQualifiedName))
                throw new ArgumentNullException(nameof(assemblyQualifiedName));
            InvariantName = invariantName;
            AssemblyQualifiedName = assemblyQualifiedName;
            AdapterAssemblyQualifiedName = adapterAssemblyQualifiedName;
        }
    }

    /// <summary>
    /// API settings and base options for Report Designer component.
    /// </summary>
    public class DesignerSettings
    {
        private IResourcesService _resourcesService;

        /// <summary>
        /// Providers only accumulate; repeated calls append, and duplicates are not filtered.
        /// </summary>
        private System.Collections.ObjectModel.Collection<DataProviderInfo> dataProviders = new System.Collections.ObjectModel.Collection<DataProviderInfo>();

        /// <summary>
        /// <para>The path added at the beginning of any API request.</para>
        /// <para>Changing this to any value other than default (<c>/api</c>) will change API request addresses (not configured centrically).</para>
        /// <para>Do not change anything but the first (root) part of the path (before the <c>/</c> character); the below will cause unexpected behaviors and errors.</para>
        /// Example: instead of setting <c>Prefix = "/a/client/designer"</c>, set <c>Prefix = "/a"</c> and add <c>"client/designer"</c> as the endpoint in the report designer client component:
        /// <code>
        /// &lt;Designer endpoint="client/designer" /&gt;
        /// </code>
        /// </summary>
        public string Prefix { get; set; } = "/api";
        /// <summary>
        /// Controls the API endpoints for data access; when <c>false</c>, no data is displayed in the report designer.
        /// </summary>
        /// <remarks>Default is <c>true</c></remarks>
        public bool EnabledDataApi = true;

        /// <summary>
        /// Sets the file system API endpoint to resolve report requests.
        /// </summary>
        /// <param name="rootPath">File system path where report resources are stored.</param>
        /// <param name="useTopDirectoryOnly">If set to <c>true</c>, only files in the root directory will be accessible. Default is <c>true</c>.</param>
        public void UseFileStore(DirectoryInfo rootPath, bool useTopDirectoryOnly = true)
        {
            // Replaces any previously set store, including one set by UseCustomStore, so whichever
            // call is made last wins.
            _resourcesService = new FileResourcesService(rootPath, useTopDirectoryOnly);
        }

        /// <summary>
        /// Using this method you can additionally configure ADO.NET providers required to connect to databases.
        /// All you need to do is to provide details about them and Designer will register these providers while initialization.
        /// </summary>
        /// <param name="providers"><see cref="DataProviderInfo"/> list of data providers needed to connect to databases.</param>
        public void UseDataProviders(DataProviderInfo[] providers)
        {
            // A null array is ignored rather than treated as an error.
            if (providers != null)
            {
                for (int i = 0; i < providers.Length; i++)
                {
                    var providerInfo = providers[i];
                    dataProviders.Add(providerInfo);
                }
            }
        }

        /// <summary>
        /// Updates the design service source API method definitions using provided service instance members for resource management.
        /// </summary>
        /// <param name="resourcesService">Service with required resource management methods.</param>
        public void UseCustomStore(IResourcesService resourcesService)
        {
            _resourcesService = resourcesService;
        }

        internal DesignerContext CreateConfiguration()
        {
            // The store must be set by this point; a null service fails here, when the designer is
            // configured, rather than on the first request.
            return new DesignerContext(_resourcesService ?? throw new Exception("Resources service is not properly configured"), Prefix, dataProviders);
        }
    }
}
