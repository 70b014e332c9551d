using System;
using System.Collections.Generic;
using System.Reflection;

namespace GrapeCity.QuaveRen.Loader
{
    /// <summary>
    /// Http service assemblies load interface
    /// </summary>
    public interface IAssemblyLoader : IDisposable
    {
        /// <summary>
        /// Loads the specified assembly.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly.</param>
        /// <returns>Loaded assembly.</returns>
        Assembly LoadFromAssemblyName(AssemblyName assemblyName);

        /// <summary>
        /// Gets all assemblies that were loaded by this instance.
        /// </summary>
        /// <returns>All loaded assemblies.</returns>
        IEnumerable<Assembly> GetAssemblies();

        /// <summary>
        /// Creates the instance and unwrap.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="args">The arguments passed to instance constructor.</param>
        /// <returns>Instance</returns>
        object CreateInstanceAndUnwrap(string assemblyName, string typeName, object[] args = null);
    }
}
