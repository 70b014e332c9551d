/*
 * Locates the interop assembly once per process and creates its OLE object type by reflection.
 * Load and creation failures are swallowed and reported as null, and Initialized tells whether an
 * assembly is currently held.
 */
using System;
namespace GrapeCity.QuaveRen
{
    using System.IO;
    using System.Reflection;
    using GrapeCity.QuaveRen.SectionReportModel;

    internal class InteropAssembly
    {
        private static InteropAssembly _instance;
        private Assembly _assembly;

        internal static InteropAssembly Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new InteropAssembly();
                }
                return _instance;
            }
        }

        private InteropAssembly()
        {
            try
            {
                // A failed load leaves _assembly null, so Initialized is false and
                // GreateOleHandler returns null without trying again.
                _assembly = LoadAssembly();
            }
            catch (Exception)
            {
            }
        }

        internal object GreateOleHandler()
        {
            if (_assembly == null)
            {
                return null;
            }
            try
            {
                var type = _assembly.GetType("GrapeCity.QuaveRen.Interop.UOleObject");
                if (type == null)
                {
                    return null;
                }
                return Activator.CreateInstance(type);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                // A failing static initializer makes the type unusable, so the assembly is dropped
                // and later calls return null at once; other failures keep it and let later calls
                // try again.
                if (e.InnerException is TypeInitializationException)
                {
                    _assembly = null;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        internal bool Initialized => _assembly != null;

        private static Assembly LoadAssembly()
        {
            // Search order: an assembly already loaded in the domain whose name matches
            // case-insensitively, then a load by full name, then the file beside the executing
            // assembly.
            var domainAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in domainAssemblies)
            {
                if (String.Compare(assembly.GetName().Name, "GrapeCity.QuaveRen.Interop", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return assembly;
                }
            }

            try
            {
                return Assembly.Load("GrapeCity.QuaveRen.Interop, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff");
            }
            catch (Exception)
            {
                // EscapedCodeBase is a URI, and LocalPath turns it into a file-system path; if
                // LoadFrom throws, the constructor swallows it.
                var path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                return Assembly.LoadFrom(Path.Combine(path, "GrapeCity.QuaveRen.Interop.dll"));
            }
        }
    }
}
