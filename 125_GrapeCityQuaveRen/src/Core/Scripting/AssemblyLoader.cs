/*
 * Implements IAssemblyLoader directly in the current AppDomain. It loads assemblies by name or
 * from raw bytes and lists the domain's loaded assemblies. It creates objects by loading an
 * assembly by name and calling its CreateInstance with the given constructor arguments.
 */
namespace GrapeCity.QuaveRen.Core.Scripting
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Reflection;
    using System.IO;

    [Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class AssemblyLoader : IAssemblyLoader, IDisposable
    {
        Assembly IAssemblyLoader.LoadFromAssemblyName(AssemblyName assemblyName)
        {
            return Assembly.Load(assemblyName);
        }

        Assembly IAssemblyLoader.LoadFromStream(Stream rawAssembly)
        {
            byte[] blob = new byte[rawAssembly.Length];
            rawAssembly.Read(blob, 0, blob.Length);
            return Assembly.Load(blob);
        }

        IEnumerable<Assembly> IAssemblyLoader.GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public void Dispose() { }

        object IAssemblyLoader.CreateInstanceAndUnwrap(string assemblyName, string typeName, object[] args)
        {
            return ((IAssemblyLoader)this)
                .LoadFromAssemblyName(new AssemblyName(assemblyName))
                .CreateInstance(typeName, false, BindingFlags.Default, null, args, null, null);
        }
    }
}
