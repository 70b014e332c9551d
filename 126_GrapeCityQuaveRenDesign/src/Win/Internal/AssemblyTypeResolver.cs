/*
 * Implements the designer's ITypeResolutionService by resolving assembly and type names against a
 * set of assemblies gathered lazily on first use. EnsureInit runs at the start of every public
 * lookup and builds a map from full assembly name to loaded assembly. The names come from the
 * executing assembly's references and from three named product assemblies plus their references.
 * GetType tries the runtime's own lookup first, then each mapped assembly, and caches every
 * outcome by name, failures included. ReferenceAssembly adds an assembly and empties that cache so
 * earlier misses are searched again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal sealed class AssemblyTypeResolver : ITypeResolutionService
    {
        /// <summary>
        /// Keyed by AssemblyName.FullName, so two versions of one assembly are kept as separate
        /// entries.
        /// </summary>
        private readonly IDictionary<string, Assembly> _assemblies = new Dictionary<string, Assembly>();
        /// <summary>
        /// Holds null for names that were not found, so a repeated miss skips the search.
        /// </summary>
        private readonly IDictionary<string, Type> _types = new Dictionary<string, Type>();
        private bool _init;
        private void EnsureInit()
        {
            if (_init)
            {
                return;
            }
            // Set before the scan, so the scan is not retried even if it throws partway through.
            _init = true;
            foreach (var name in Assembly.GetExecutingAssembly().GetReferencedAssemblies()
                .Union(FindOrLoadAssemblyAndReferences("GrapeCity.QuaveRen"))
                .Union(FindOrLoadAssemblyAndReferences("GrapeCity.QuaveRen.Core.Rdl"))
                .Union(FindOrLoadAssemblyAndReferences("GrapeCity.QuaveRen.Chart")))
            {
                var fullName = name.FullName;
                // Only assemblies already loaded into the AppDomain with an exactly equal full
                // name are mapped. Names that match nothing loaded stay unmapped, and this loop
                // loads nothing.
                if (!_assemblies.ContainsKey(fullName))
                {
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (assembly != null)
                        {
                            if (assembly.FullName != null)
                            {
                                if (fullName.Equals(assembly.FullName))
                                {
                                    _assemblies[fullName] = assembly;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the references of the assembly whose full or simple name equals the name, plus
        /// that assembly's own name. A loaded match wins; otherwise a partial-name load is tried,
        /// and a failure gives an empty sequence.
        /// </summary>
        private static IEnumerable<AssemblyName> FindOrLoadAssemblyAndReferences(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly != null)
                {
                    if (assembly.FullName != null)
                    {
                        if (name.Equals(assembly.FullName) || name.Equals(assembly.GetName().Name))
                        {
                            return assembly.GetReferencedAssemblies().Concat(new[] { assembly.GetName() });
                        }
                    }
                }
            }
            try
            {
                var assemblyByName = Assembly.LoadWithPartialName(name);
                return assemblyByName?.GetReferencedAssemblies().Concat(new[] { assemblyByName.GetName() }) ??
                       Enumerable.Empty<AssemblyName>();
            }
            catch (Exception ex)
            {
                // The exception is only written to the console and does not stop initialization.
                Console.WriteLine(ex);
            }
            return Enumerable.Empty<AssemblyName>();
        }
        public void ReferenceAssembly(AssemblyName name)
        {
            EnsureInit();
            if (_assemblies.ContainsKey(name.FullName))
            {
                return;
            }
            // Cached nulls may now resolve through the new assembly, so the whole type cache is
            // discarded.
            _types.Clear();
            _assemblies.Add(name.FullName, Assembly.Load(name));
        }
        public Assembly GetAssembly(AssemblyName name, bool throwOnError)
        {
            EnsureInit();
            Assembly a;
            // The non-short-circuit & still runs TryGetValue when throwOnError is false, so a is
            // set either way and null is returned for a missing name.
            if (!_assemblies.TryGetValue(name.FullName, out a) & throwOnError)
            {
                throw new Exception("Assembly " + name.Name + " not found in referenced assemblies.");
            }
            return a;
        }
        Assembly ITypeResolutionService.GetAssembly(AssemblyName name)
        {
            return GetAssembly(name, false);
        }
        public Type GetType(string name, bool throwOnError, bool ignoreCase)
        {
            EnsureInit();
            Type type;
            if (_types.TryGetValue(name, out type))
            {
                if (type == null & throwOnError)
                {
                    throw new Exception("The type " + name +
                                        " could not be found. If it is an unqualified name, then its assembly has not been referenced.");
                }
            }
            else
            {
                // The cache entry below is stored under this rewritten name, not the name the
                // caller passed.
                name = GrapeCity.QuaveRen.General.ScriptUpdater.ReplaceDataDynamicsNames(name);
                type = Type.GetType(name, false, ignoreCase);
                if (type == null && _assemblies != null)
                {
                    // Searches the mapped assemblies in dictionary enumeration order and takes the
                    // first non-null match.
                    type = _assemblies.Values
                        .Select(a => a.GetType(name, false, ignoreCase))
                        .FirstOrDefault(t => t != null);
                }
                if (type == null & throwOnError)
                {
                    throw new Exception("The type " + name +
                                        " could not be found. If it is an unqualified name, then its assembly has not been referenced.");
                }
                // Reached only when the search succeeded or throwOnError is false, so a null is
                // cached only from a non-throwing call.
                _types[name] = type;
            }
            return type;
        }
        Type ITypeResolutionService.GetType(string name, bool throwOnError)
        {
            return GetType(name, throwOnError, false);
        }
        Type ITypeResolutionService.GetType(string name)
        {
            return GetType(name, false, false);
        }

        public string GetPathOfAssembly(AssemblyName name)
        {
            var a = GetAssembly(name, false);
            // Null when the assembly is not in the map.
            return a?.Location;
        }
    }
}
