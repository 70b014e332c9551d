/*
 * Turns a CustomCode description into a script module object by creating a ScriptHost through the
 * assembly loader and delegating to its BuildModule.
 */
namespace GrapeCity.QuaveRen.Core.Scripting.I
{
    using global::GrapeCity.QuaveRen.Core.Rendering.Remote;
    using System;

    internal static class ScriptFactory
    {
        public static object Build(IAssemblyLoader assemblyLoader, CustomCode customCode, IInstanceFactory instanceFactory)
        {
            if (assemblyLoader == null)
                throw new InvalidOperationException("IAssemblyLoader is not available");
            if (customCode == null)
                throw new ArgumentNullException(nameof(customCode));
            // Empty code returns null without creating a host or compiling anything.
            if (customCode.IsEmpty)
                return null;

            var host = CreateHost(assemblyLoader, instanceFactory);
            return host.BuildModule(customCode);
        }

        private static ScriptHost CreateHost(IAssemblyLoader assemblyLoader, IInstanceFactory instanceFactory)
        {
            // The host is created from its assembly and type names through the loader, which
            // receives the loader and the instance factory as constructor arguments.
            return (ScriptHost)assemblyLoader.CreateInstanceAndUnwrap(typeof(ScriptHost).Assembly.FullName, typeof(ScriptHost).FullName,
                new object[] { assemblyLoader, instanceFactory });
        }
    }
}
