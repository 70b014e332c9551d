/*
 * Holds the shared lookup tables for CommonConverter: which constructor builds each type on read,
 * and the "$type" aliases that map short names to types and back. The static constructor registers
 * explicit constructors for types whose right constructor cannot be picked by parameter count
 * alone. GetConstructor fills in the rest on demand and caches each choice by type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.JsonConverters
{
    internal static class CommonConverterSettings
    {
        /// <summary>
        /// Keyed by the constructor's declaring type; for the nested types of DataTree&lt;&gt; that
        /// is the open generic definition.
        /// </summary>
        private static ConcurrentDictionary<Type, ConstructorInfo> _constructorMaps;
        private static Dictionary<string, Type> _nameToType;
        private static IDictionary<Type, string> _typeToName;

        static CommonConverterSettings()
        {
            // Each First call must find a match, otherwise the static constructor throws and every
            // later use of the class fails with TypeInitializationException.
            SetConstructors(new[]
            {
                typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoPoint).GetConstructors().First(x => x.GetParameters().Length == 4),
                typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoPolygon).GetConstructors().First(x => x.GetParameters().Length == 1),
                typeof(List).GetConstructors().First(x => x.GetParameters().Length == 7),
                typeof(Report).GetConstructors().First(x => x.GetParameters().Length == 2),
                typeof(Subreport).GetConstructors().First(x => x.GetParameters().Length == 4 && x.GetParameters()[3].ParameterType == typeof(Content)),
                typeof(DataTree<>.List).GetConstructors().First(x => x.GetParameters().Length == 3 && x.GetParameters()[1].ParameterType.IsArray),
                typeof(DataTree<>.TablixMember).GetConstructors().First(x => x.GetParameters().Length == 4 && x.GetParameters()[1].ParameterType.IsArray),
                typeof(DataTree<>.Tablix).GetConstructors().First(x => x.GetParameters().Length == 5 && x.GetParameters()[3].ParameterType.IsArray),
                typeof(DefaultResourceLocator).GetConstructors().First(x => x.GetParameters().Length == 1),
                typeof(DataVisualizerInfo).GetConstructors().First(x => x.GetParameters().Length == 2),
            });

            SetTypeAliases(new Dictionary<string, Type>()
            {
                {"datetime", typeof(DateTime)},
                {"list", typeof(List)},
                {"tablix", typeof(Tablix)},
                {"simple", typeof(SimpleRegion)},
                {"dataset", typeof(DataSet)},
                {"report", typeof(Report)},
                {"subreport", typeof(Subreport)},
                {"dataObjectList", typeof(DataTree<object>.List)},
                {"dataAggregateList", typeof(DataTree<Aggregate>.List)},
                {"dataObjectTablix",typeof(DataTree<object>.Tablix) },
                {"dataAggregateTablix",typeof(DataTree<Aggregate>.Tablix)},
                {"dataVisualizerInfo", typeof(DataVisualizerInfo) },
            });
        }

        private static void SetTypeAliases(Dictionary<string, Type> nameToType)
        {
            _nameToType = nameToType;
            // The reverse map is built with ToDictionary, so two aliases for the same type would
            // throw here.
            _typeToName = _nameToType.ToDictionary(t => t.Value, t => t.Key);
        }

        public static Type GetTypeFromName(string name)
        {
            // Unknown aliases give null rather than an exception.
            return
                _nameToType.TryGetValue(name, out var type)
                    ? type
                    : null;
        }

        public static string GetTypeName(Type type)
        {
            // A type without an alias throws KeyNotFoundException.
            return _typeToName[type];
        }

        private static void SetConstructors(ConstructorInfo[] constructor)
        {
            _constructorMaps = new ConcurrentDictionary<Type, ConstructorInfo>(
                constructor.Select(o => new KeyValuePair<Type, ConstructorInfo>(o.DeclaringType, o)));
        }

        public static ConstructorInfo GetConstructor(Type type, int parametersCount)
        {
            // A cached or registered entry wins regardless of parametersCount.
            if(_constructorMaps.TryGetValue(type, out var value))
                return value;
            if (type.IsGenericType && !type.IsGenericTypeDefinition &&
                _constructorMaps.TryGetValue(type.GetGenericTypeDefinition(), out var open))
            {
                // A closed type such as DataTree<Aggregate>.List reuses the constructor registered
                // for its open definition, rebound to the closed type through its handle, and the
                // result is cached.
                var closed = (ConstructorInfo)MethodBase.GetMethodFromHandle(open.MethodHandle, type.TypeHandle);
                _constructorMaps.TryAdd(type, closed);
                return closed;
            }

            // Otherwise the first public constructor whose parameter count equals the number of
            // values read is used. The cache ignores the count, so the first call fixes the
            // choice: if the first read of a type saw 2 values, later reads with 3 values still
            // get the 2-parameter constructor.
            var defaultInvoke = type.GetConstructors()
                .FirstOrDefault(c => c.GetParameters().Count() == parametersCount);
            if (defaultInvoke != null)
            {
                _constructorMaps.TryAdd(type, defaultInvoke);
                return defaultInvoke;
            }

            // Falls back to the first public constructor; First throws if the type has none.
            var invoke = type.GetConstructors().First();
            _constructorMaps.TryAdd(type, invoke);
            return invoke;
        }
    }
}
