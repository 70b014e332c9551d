/*
 * Keeps a static registry of chosen constructors and of short names for a set of map,
 * data-definition and data-tree types. The static constructor picks specific constructors by
 * parameter count and type, and it fixes a two-way mapping between names such as "list" and their
 * types. GetConstructor serves cached entries, closes registered open generic constructors for
 * closed types, and otherwise finds and caches a constructor on first request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GrapeCity.Enterprise.Data.DataEngine.Collections;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal static class TypeLookup
    {
        /// <summary>
        /// Keyed by declaring type. For the nested DataTree&lt;&gt; types that key is the open
        /// generic definition, which GetConstructor closes on demand.
        /// </summary>
        private static Dictionary<Type, ConstructorInfo> constructors;
        private static Dictionary<string, Type> nameToType;
        /// <summary>
        /// Inverse of nameToType, built in SetNames.
        /// </summary>
        private static IDictionary<Type, string> typeToName;

        static TypeLookup()
        {
            // Each First throws if no constructor matches, which fails the type initializer and
            // makes every later use of TypeLookup throw.
            SetConstructors(
                typeof(Extensibility.Rendering.Components.Map.GeoData.GeoPoint).GetConstructors()
                    .First(x => x.GetParameters().Length == 4),
                typeof(Extensibility.Rendering.Components.Map.GeoData.GeoPolygon).GetConstructors()
                    .First(x => x.GetParameters().Length == 1),
                typeof(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.List).GetConstructors()
                    .First(x => x.GetParameters().Length == 7),
                typeof(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Report).GetConstructors()
                    .First(x => x.GetParameters().Length == 2),
                typeof(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Subreport).GetConstructors()
                    .First(x => x.GetParameters().Length == 4 &&
                        x.GetParameters()[3].ParameterType == typeof(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content)),
                typeof(GrapeCity.Enterprise.Data.DataEngine.DataTree<>.List).GetConstructors()
                    .First(x => x.GetParameters().Length == 3 &&
                        x.GetParameters()[1].ParameterType.IsArray),
                typeof(GrapeCity.Enterprise.Data.DataEngine.DataTree<>.TablixMember).GetConstructors()
                    .First(x => x.GetParameters().Length == 4 &&
                        x.GetParameters()[1].ParameterType.IsArray),
                typeof(GrapeCity.Enterprise.Data.DataEngine.DataTree<>.Tablix).GetConstructors()
                    .First(x => x.GetParameters().Length == 5 &&
                        x.GetParameters()[3].ParameterType.IsArray),
                typeof(DefaultResourceLocator).GetConstructors()
                    .First(x => x.GetParameters().Length == 1));
            SetNames(new Dictionary<string, Type>
            {
                {"list", typeof(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.List)},
                {"tablix", typeof(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Tablix)},
                {"simple", typeof(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.SimpleRegion)},
                {"dataset", typeof(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.DataSet)},
                {"report", typeof(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Report)},
                {"subreport", typeof(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Subreport)},
                {"dataObjectList", typeof(GrapeCity.Enterprise.Data.DataEngine.DataTree<object>.List)},
                {"dataAggregateList", typeof(GrapeCity.Enterprise.Data.DataEngine.DataTree<GrapeCity.Enterprise.Data.DataEngine.Aggregates.Aggregate>.List)},
                {"dataObjectTablix", typeof(GrapeCity.Enterprise.Data.DataEngine.DataTree<object>.Tablix)},
                {"dataAggregateTablix", typeof(GrapeCity.Enterprise.Data.DataEngine.DataTree<GrapeCity.Enterprise.Data.DataEngine.Aggregates.Aggregate>.Tablix)},
            });
        }

        private static void SetNames(Dictionary<string, Type> nameToType)
        {
            TypeLookup.nameToType = nameToType;
            // ToDictionary throws on a duplicate value, so each type may have only one name.
            typeToName = TypeLookup.nameToType.ToDictionary(t => t.Value, t => t.Key);
        }

        public static Type GetTypeFromName(string name)
        {
            // Unknown names give null, and a null name makes TryGetValue throw.
            if (TypeLookup.nameToType.TryGetValue(name, out Type type))
            {
                return type;
            }
            else
            {
                return null;
            }
        }

        public static string GetTypeName(Type type)
        {
            // Unlike GetTypeFromName, this throws KeyNotFoundException for an unregistered type.
            return TypeLookup.typeToName[type];
        }

        private static void SetConstructors(params ConstructorInfo[] constructor)
        {
            // ToDictionary throws if two constructors share a declaring type.
            TypeLookup.constructors = constructor.ToDictionary(c => c.DeclaringType, t => t);
        }

        /// <summary>
        /// Lookup order is the cache first, then closing a registered open generic constructor,
        /// then the first public constructor with parametersCount parameters, then the first public
        /// constructor. Whatever is found is cached, so later calls for the same type ignore
        /// parametersCount.
        /// </summary>
        public static ConstructorInfo GetConstructor(Type type, int parametersCount)
        {
            lock (constructors)
            {
                if (constructors.TryGetValue(type, out var constructor))
                {
                    return constructor;
                }
                if (type.IsGenericType && !type.IsGenericTypeDefinition &&
                    constructors.TryGetValue(type.GetGenericTypeDefinition(), out var open))
                {
                    // Binds the open constructor to the closed type's handle. For
                    // DataTree<object>.List this yields the three-parameter constructor of that
                    // closed type.
                    var closed = (ConstructorInfo)MethodBase.GetMethodFromHandle(open.MethodHandle, type.TypeHandle);
                    constructors.Add(type, closed);
                    return closed;
                }
                var ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Count() == parametersCount);
                if (ctor != null)
                {
                    // The static dictionary is written here under a lock, so concurrent first
                    // lookups do not race.
                    constructors.Add(type, ctor);
                    return ctor;
                }

                // When no constructor matches the count, this falls back to the first public
                // constructor; First throws if the type has none.
                var first = type.GetConstructors().First();
                constructors.Add(type, first);
                return first;
            }
        }
    }
}
