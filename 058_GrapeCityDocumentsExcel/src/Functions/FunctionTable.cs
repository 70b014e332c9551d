using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// The built-in function kernels, found once per process: every concrete FunctionCallInfo of
    /// this assembly with a parameterless constructor, listed under each of its names in upper
    /// case. A name can carry several kernels (overloads); the formula engine picks one by its
    /// arguments. Operators are kernels too (Add1, Sub, EqualTo ...), looked up by the same table.
    /// </summary>
    internal static class FunctionTable
    {
        private static readonly object sync = new object();
        private static ConcurrentDictionary<string, IList<FunctionCallInfo>> byName;
        private static HashSet<string> rangeFunctions;

        /// <summary>Kernels by upper-case name; the workbook's custom functions go in here too.</summary>
        public static ConcurrentDictionary<string, IList<FunctionCallInfo>> ByName
        {
            get { EnsureLoaded(); return byName; }
        }

        /// <summary>Names of the custom functions registered as volatile.</summary>
        public static HashSet<string> VolatileFunctions { get; } = new HashSet<string>(StringComparer.Ordinal);

        /// <summary>Names of the functions whose result is a range reference (OFFSET, INDEX ...).</summary>
        public static HashSet<string> RangeFunctions
        {
            get { EnsureLoaded(); return rangeFunctions; }
        }

        public static void EnsureLoaded()
        {
            lock (sync)
            {
                if (byName != null)
                    return;
                var names = new ConcurrentDictionary<string, IList<FunctionCallInfo>>(StringComparer.Ordinal);
                var ranges = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (Type type in KernelTypes())
                {
                    var kernel = (FunctionCallInfo)Activator.CreateInstance(type);
                    if (kernel.ParameterNames == null)
                        continue;
                    foreach (string name in kernel.ParameterNames)
                    {
                        string key = name.ToUpperInvariant();
                        IList<FunctionCallInfo> list = names.GetOrAdd(key, _ => new List<FunctionCallInfo>());
                        list.Add(kernel);
                        if (kernel.IsRangeResult)
                            ranges.Add(key);
                    }
                }
                rangeFunctions = ranges;
                byName = names;
            }
        }

        /// <summary>
        /// Adds kernels under their names (the workbook registers its barcode, sparkline and TEXT
        /// functions so); a kernel of a type the name already has is not added twice.
        /// </summary>
        public static void Register(params FunctionCallInfo[] kernels)
        {
            EnsureLoaded();
            lock (sync)
            {
                foreach (FunctionCallInfo kernel in kernels)
                {
                    foreach (string name in kernel.ParameterNames)
                    {
                        string key = name.ToUpperInvariant();
                        IList<FunctionCallInfo> list = byName.GetOrAdd(key, _ => new List<FunctionCallInfo>());
                        if (!list.Any(k => k.GetType() == kernel.GetType()))
                            list.Add(kernel);
                        if (kernel.IsRangeResult)
                            rangeFunctions.Add(key);
                    }
                }
            }
        }

        private static IEnumerable<Type> KernelTypes()
        {
            Type[] types;
            try
            {
                types = typeof(FunctionCallInfo).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types.Where(IsKernel).OrderBy(t => t.FullName, StringComparer.Ordinal);
        }

        // The assembly also holds 154's WPF picture effects, whose base classes a runtime without WPF (Mono) cannot load:
        // such a type is no kernel.
        private static bool IsKernel(Type t)
        {
            try
            {
                return t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                    && typeof(FunctionCallInfo).IsAssignableFrom(t)
                    && t.GetConstructor(Type.EmptyTypes) != null;
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }
    }
}
