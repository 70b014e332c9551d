/*
 * Lazily creates one shared instance that finds a platform-specific interop assembly and later
 * builds an OLE handler object from it by reflection. Loading tries an assembly already in the
 * AppDomain, then a strong-name load, then this assembly's folder and its "redist" subfolder. All
 * failures are swallowed, so _assembly stays null and Initialized reports false instead of
 * throwing.
 */
using System;
using System.IO;
using System.Reflection;

namespace GrapeCity.QuaveRen
{
    internal class InteropAssembly
    {
        #region Static

        private static InteropAssembly _instance;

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
        #endregion

        private Assembly _assembly;

        /// <summary>
        /// An exception from the last file load in LoadAssembly ends here, leaving _assembly null.
        /// </summary>
        private InteropAssembly()
        {
            try
            {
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
                var t = _assembly.GetType("GrapeCity.QuaveRen.Interop.UOleObject");
                if (t == null)
                {
                    return null;
                }
                // Uses the public parameterless constructor; exceptions raised while constructing
                // arrive wrapped in TargetInvocationException.
                return Activator.CreateInstance(t);
            }
            catch (TargetInvocationException ex)
            {
                //when interop is intialized in Web SP Interop.dll is included in app but R http module not enabled 
                if (ex.InnerException is TypeInitializationException)
                {
                   // Clearing the assembly makes Initialized false and makes later calls return
                   // null at once instead of retrying.
                   _assembly = null;
                }
                
            }
            catch (Exception)
            {
            }
            return null;
        }

        internal bool Initialized
        {
            get { return _assembly != null; }
        }

        private static Assembly LoadAssembly()
        {
            Assembly[] _assemblies = AppDomain.CurrentDomain.GetAssemblies();

            // IntPtr.Size is 8 in a 64-bit process, so the 64-bit assembly name and Amd64
            // architecture are chosen there; otherwise the X86 pair is used.
            string interopPrefix = IntPtr.Size == 8 ? "GrapeCity.QuaveRen.Interop64.v12" : "GrapeCity.QuaveRen.Interop.v12";
            ProcessorArchitecture arch = IntPtr.Size == 8 ? ProcessorArchitecture.Amd64 : ProcessorArchitecture.X86;

            string assemblyName = String.Format(
                "{0}, Version={1}, Culture=neutral, PublicKeyToken={2}, ProcessorArchitecture={3}", interopPrefix, "12.5.18851.1", "cc4967777c49a3ff", arch);

            foreach (Assembly assembly in _assemblies)
            {
                string assemblyFullName = assembly.GetName().Name;
                // Matches on simple name only, ignoring case and version, so an already loaded
                // copy is reused.
                if (string.Compare(assemblyFullName, interopPrefix, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return assembly;
                }
            }

            try
            {
                return Assembly.Load(assemblyName);
            }
            catch
            {
                // EscapedCodeBase is a URI; converting it to LocalPath gives the file system
                // location of this assembly.
                string assemblyPath = new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath;
                var fullPath = Path.Combine(Path.GetDirectoryName(assemblyPath), interopPrefix + ".dll");
                try
                {
                    return Assembly.LoadFrom(fullPath);
                }
                catch (Exception)
                {
                    fullPath = Path.Combine(Path.Combine(Path.GetDirectoryName(assemblyPath), "redist"),
                        interopPrefix + ".dll");
                    return Assembly.LoadFrom(fullPath);
                }
            }
        }
    }
}
