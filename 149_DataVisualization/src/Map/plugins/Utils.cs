/*
 * Process-wide registry of projection plugins keyed by name, with a parallel list of names in
 * registration order. Registration reports null arguments and duplicate names through
 * _throwException. Lookups by name return null instead of failing.
 */
using DataVisualization.Map.models;
using System;
using System.Collections.Generic;

namespace DataVisualization.Map.plugins
{
    static class Utils
    {
        /// <summary>
        /// Register and unregister keep the dictionary and the name list in step.
        /// </summary>
        static Dictionary<String, IProjectionPlugin> ___projectionRegisters = new Dictionary<string, IProjectionPlugin>();
        static List<String> ___projectionNames = new List<String>();
        internal static void registerProjection(String type, IProjectionPlugin plugin)
        {
            if (type == null) { DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName); }
            if (plugin == null) { DataVisualization.Utils._throwException(Exception.Plugin_InvalidPlugin); }
            if (!___projectionRegisters.ContainsKey(type))
            {
                ___projectionRegisters[type] = plugin;
                ___projectionNames.Add(type);
            }
            else
            {
                DataVisualization.Utils._throwException(Exception.Plugin_IsRegistered);
            }
        }
        internal static void unregisterProjection(String type)
        {
            if (type == null) { DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName); }
            // The name must already be registered, because the dictionary indexer throws
            // KeyNotFoundException for an unknown name.
            if (___projectionRegisters[type] != null)
            {
                ___projectionRegisters.Remove(type);
                if (___projectionNames.Contains(type))
                {
                    ___projectionNames.Remove(type);
                }
            }
        }
        internal static bool hasRegisteredProjection(String type)
        {
            if (type == null) { DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName); }
            return ___projectionRegisters.ContainsKey(type);
        }
        internal static IProjectionPlugin projectionPlugin(String type)
        {
            // Unlike hasRegisteredProjection, a null name returns null instead of reporting an
            // error.
            if (type == null) { return null; }
            if (___projectionRegisters.ContainsKey(type))
            {
                return ___projectionRegisters[type];
            }
            return null;
        }
        internal static List<String> _projectionNames()
        {
            // Returns the stored list itself, so any changes a caller makes alter the registry's
            // name list.
            return ___projectionNames;
        }
    }
}
