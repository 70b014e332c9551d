/*
 * Keeps static, name-keyed registries of plugin factories, one dictionary per plugin kind, each
 * with register, unregister, has-registered and lookup methods. Registering a name already present
 * is reported as Plugin_IsRegistered, and a null name or plugin is reported through
 * DataVisualization.Utils._throwException. For kinds whose instances _Plugins caches, register and
 * unregister call the matching _Plugins reset, so the next request builds from the current plugin.
 * Plot, overlay and symbol kinds also keep an ordered name list that callers such as
 * _Plugins._plot enumerate. Lookups return null for a null or unknown name instead of reporting
 * it.
 */
using System;
using System.Collections.Generic;

namespace DataVisualization.plugins
{
    /// <summary>
    /// Shares its simple name with DataVisualization.Utils, so calls to the exception helper are
    /// written fully qualified to avoid resolving to this class.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Adorner render plugins by type name. The instances built from them are cached per name
        /// in _Plugins.
        /// </summary>
        private static Dictionary<string, IAdornerRenderPlugin> ___adornerRenderRegisters = new Dictionary<string, IAdornerRenderPlugin>();
        /// <summary>
        /// A name is accepted only while it is absent from the map. On success the cached adorner
        /// render for that name is dropped, so _Plugins._adornerRender builds a fresh one from this
        /// plugin.
        /// </summary>
        internal static void registerAdornerRender(string type, IAdornerRenderPlugin plugin)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }
            if (plugin == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidPlugin);
            }

            // ContainsKey also holds for a name whose entry unregisterAdorner set to null.
            if (!___adornerRenderRegisters.ContainsKey(type))
            {
                ___adornerRenderRegisters[type] = plugin;
                _Plugins._resetAdornerRender(type);
            }
            else
            {
                DataVisualization.Utils._throwException(Exception.Plugin_IsRegistered);
            }
        }
        /// <summary>
        /// Keeps the key with a null value, so _adornerRenderPlugin returns null for it, and drops
        /// the cached instance in _Plugins.
        /// </summary>
        internal static void unregisterAdorner(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            if (___adornerRenderRegisters.ContainsKey(type))
            {
                ___adornerRenderRegisters[type] = null;
                _Plugins._resetAdornerRender(type);
            }
        }
        /// <summary>
        /// Reports key presence only; it does not check whether the stored plugin is null.
        /// </summary>
        internal static bool hasRegisteredAdornerRender(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            return ___adornerRenderRegisters.ContainsKey(type);
        }
        /// <summary>
        /// Unlike the other members, a null name is answered with null rather than reported.
        /// </summary>
        internal static IAdornerRenderPlugin _adornerRenderPlugin(string type)
        {
            if (type == null)
            {
                return null;
            }

            if (___adornerRenderRegisters.ContainsKey(type))
            {
                return ___adornerRenderRegisters[type];
            }

            return null;
        }

        /// <summary>
        /// Coordinate system plugins by name. _Plugins._coordinateSystem asks for one on every
        /// call, so nothing is cached and registration resets nothing.
        /// </summary>
        private static Dictionary<string, ICoordinateSystemPlugin> ___coordinateSystemRegisters = new Dictionary<string, ICoordinateSystemPlugin>();
        internal static void registerCoordinateSystem(string type, ICoordinateSystemPlugin plugin)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }
            if (plugin == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidPlugin);
            }

            // A name is accepted only while absent from the map, including after it has been
            // unregistered to null.
            if (!___coordinateSystemRegisters.ContainsKey(type))
            {
                ___coordinateSystemRegisters[type] = plugin;
            }
            else
            {
                DataVisualization.Utils._throwException(Exception.Plugin_IsRegistered);
            }
        }
        /// <summary>
        /// Sets the entry to null rather than removing it. _Plugins._coordinateSystem then falls
        /// back to a default _CoordinateSystemView.
        /// </summary>
        internal static void unregisterCoordinateSystem(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            if (___coordinateSystemRegisters.ContainsKey(type))
            {
                ___coordinateSystemRegisters[type] = null;
            }
        }
        /// <summary>
        /// True for any present key, including one holding null.
        /// </summary>
        internal static bool hasRegisteredCoordinateSystem(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            return ___coordinateSystemRegisters.ContainsKey(type);
        }
        /// <summary>
        /// A null result here makes _Plugins._coordinateSystem build the default view.
        /// </summary>
        internal static ICoordinateSystemPlugin _coordinateSystemPlugin(string type)
        {
            if (type == null)
            {
                return null;
            }

            if (___coordinateSystemRegisters.ContainsKey(type))
            {
                return ___coordinateSystemRegisters[type];
            }

            return null;
        }

        /// <summary>
        /// Data content provider plugins by name. _Plugins caches one provider per name.
        /// </summary>
        private static Dictionary<string, IDataContentProviderPlugin> ___dataContentProviderRegisters = new Dictionary<string, IDataContentProviderPlugin>();
        internal static void registerDataContentProvider(string type, IDataContentProviderPlugin plugin)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }
            if (plugin == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidPlugin);
            }

            if (!___dataContentProviderRegisters.ContainsKey(type))
            {
                ___dataContentProviderRegisters[type] = plugin;
                // Drops any provider cached under this name, so the next request creates one from
                // this plugin.
                _Plugins._resetDataContentProvider(type);
            }
            else
            {
                DataVisualization.Utils._throwException(Exception.Plugin_IsRegistered);
            }
        }
        /// <summary>
        /// Keeps the key with a null value and clears the cached provider.
        /// </summary>
        internal static void unregisterDataContentProvider(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            if (___dataContentProviderRegisters.ContainsKey(type))
            {
                ___dataContentProviderRegisters[type] = null;
                _Plugins._resetDataContentProvider(type);
            }
        }
        /// <summary>
        /// True for any present key, including one holding null.
        /// </summary>
        internal static bool hasRegisteredDataContentProvider(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            return ___dataContentProviderRegisters.ContainsKey(type);
        }
        /// <summary>
        /// Returns null for a null name, an unknown name, or an entry set to null.
        /// </summary>
        internal static IDataContentProviderPlugin _dataContentProviderPlugin(string type)
        {
            if (type == null)
            {
                return null;
            }

            if (___dataContentProviderRegisters.ContainsKey(type))
            {
                return ___dataContentProviderRegisters[type];
            }

            return null;
        }

        /// <summary>
        /// Date parser plugins by name. _Plugins caches one parser per name.
        /// </summary>
        private static Dictionary<string, IDateParserPlugin> ___dateParserRegisters = new Dictionary<string, IDateParserPlugin>();
        internal static void registerDateParser(string type, IDateParserPlugin plugin)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }
            if (plugin == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidPlugin);
            }

            if (!___dateParserRegisters.ContainsKey(type))
            {
                ___dateParserRegisters[type] = plugin;
                // Drops any parser cached under this name, so the next request uses this plugin.
                _Plugins._resetDateParser(type);
            }
            else
            {
                DataVisualization.Utils._throwException(Exception.Plugin_IsRegistered);
            }
        }
        /// <summary>
        /// Keeps the key with a null value and clears the cached parser.
        /// </summary>
        internal static void unregisterDateParser(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            if (___dateParserRegisters.ContainsKey(type))
            {
                ___dateParserRegisters[type] = null;
                _Plugins._resetDateParser(type);
            }
        }
        /// <summary>
        /// True for any present key, including one holding null.
        /// </summary>
        internal static bool hasRegisteredDateParser(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            return ___dateParserRegisters.ContainsKey(type);
        }
        /// <summary>
        /// Returns null for a null name, an unknown name, or an entry set to null.
        /// </summary>
        internal static IDateParserPlugin _dateParserPlugin(string type)
        {
            if (type == null)
            {
                return null;
            }

            if (___dateParserRegisters.ContainsKey(type))
            {
                return ___dateParserRegisters[type];
            }

            return null;
        }

        /// <summary>
        /// Layout plugins by name. _Plugins._layout asks for one per call and uses the name
        /// "Default" when given a null or empty type.
        /// </summary>
        private static Dictionary<string, ILayoutPlugin> ___layoutRegisters = new Dictionary<string, ILayoutPlugin>();
        internal static void registerLayout(string type, ILayoutPlugin plugin)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }
            if (plugin == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidPlugin);
            }

            // A name is accepted only while absent from the map.
            if (!___layoutRegisters.ContainsKey(type))
            {
                ___layoutRegisters[type] = plugin;
            }
            else
            {
                DataVisualization.Utils._throwException(Exception.Plugin_IsRegistered);
            }
        }
        /// <summary>
        /// Sets the entry to null; the key stays in the map.
        /// </summary>
        internal static void unregisterLayout(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            if (___layoutRegisters.ContainsKey(type))
            {
                ___layoutRegisters[type] = null;
            }
        }
        /// <summary>
        /// True for any present key, including one holding null.
        /// </summary>
        internal static bool hasRegisteredLayout(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            return ___layoutRegisters.ContainsKey(type);
        }
        /// <summary>
        /// Returns null for a null name, an unknown name, or an entry set to null.
        /// </summary>
        internal static ILayoutPlugin _layoutPlugin(string type)
        {
            if (type == null)
            {
                return null;
            }

            if (___layoutRegisters.ContainsKey(type))
            {
                return ___layoutRegisters[type];
            }

            return null;
        }

        /// <summary>
        /// Overlay plugins by name.
        /// </summary>
        private static Dictionary<string, IOverlayPlugin> ___overlayRegisters = new Dictionary<string, IOverlayPlugin>();
        /// <summary>
        /// Registration order of overlay names. Unregistering removes the name here, while the map
        /// keeps a null entry.
        /// </summary>
        private static List<string> ___overlayNames = new List<string>();
        internal static void registerOverlay(string type, IOverlayPlugin plugin)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }
            if (plugin == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidPlugin);
            }

            if (!___overlayRegisters.ContainsKey(type))
            {
                ___overlayRegisters[type] = plugin;
                // Appended only on first registration, so each name appears at most once.
                ___overlayNames.Add(type);
            }
            else
            {
                DataVisualization.Utils._throwException(Exception.Plugin_IsRegistered);
            }
        }
        /// <summary>
        /// Clears the map entry to null and removes the name from the ordered list.
        /// </summary>
        internal static void unregisterOverlay(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            if (___overlayRegisters.ContainsKey(type))
            {
                ___overlayRegisters[type] = null;
                // Stops at the first match; registration never adds a name twice.
                for (int i = 0; i < ___overlayNames.Count; i++)
                {
                    if (___overlayNames[i] == type)
                    {
                        ___overlayNames.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// True for any present key, including one holding null.
        /// </summary>
        internal static bool hasRegisteredOverlay(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            return ___overlayRegisters.ContainsKey(type);
        }
        /// <summary>
        /// Returns null for a null name, an unknown name, or an entry set to null.
        /// </summary>
        internal static IOverlayPlugin _overlayPlugin(string type)
        {
            if (type == null)
            {
                return null;
            }

            if (___overlayRegisters.ContainsKey(type))
            {
                return ___overlayRegisters[type];
            }

            return null;
        }
        /// <summary>
        /// Returns the internal list itself, so changes made by a caller alter the registry's
        /// names.
        /// </summary>
        internal static List<string> _overlayNames()
        {
            return ___overlayNames;
        }

        /// <summary>
        /// Plot plugins by name. Several names may share one chartType and compete in
        /// _Plugins._plot.
        /// </summary>
        private static Dictionary<string, IPlotPlugin> ___plotRegisters = new Dictionary<string, IPlotPlugin>();
        /// <summary>
        /// Order in which _Plugins._plot collects plot plugins before sorting them by priority.
        /// </summary>
        private static List<string> ___plotNames = new List<string>();
        internal static void registerPlot(string type, IPlotPlugin plugin)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }
            if (plugin == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidPlugin);
            }

            if (!___plotRegisters.ContainsKey(type))
            {
                ___plotRegisters[type] = plugin;
                // Appended only on first registration, so each name appears at most once.
                ___plotNames.Add(type);
            }
            else
            {
                DataVisualization.Utils._throwException(Exception.Plugin_IsRegistered);
            }
        }
        /// <summary>
        /// Clears the map entry to null and removes the name. _Plugins._plot no longer visits the
        /// plugin, because it walks this list.
        /// </summary>
        internal static void unregisterPlot(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            if (___plotRegisters.ContainsKey(type))
            {
                ___plotRegisters[type] = null;
                // Stops at the first match; registration never adds a name twice.
                for (int i = 0; i < ___plotNames.Count; i++)
                {
                    if (___plotNames[i] == type)
                    {
                        ___plotNames.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// True for any present key, including one holding null.
        /// </summary>
        internal static bool hasRegisteredPlot(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            return ___plotRegisters.ContainsKey(type);
        }
        /// <summary>
        /// Returns null for a null name, an unknown name, or an entry set to null.
        /// </summary>
        internal static IPlotPlugin _plotPlugin(string type)
        {
            if (type == null)
            {
                return null;
            }

            if (___plotRegisters.ContainsKey(type))
            {
                return ___plotRegisters[type];
            }

            return null;
        }
        /// <summary>
        /// Returns the internal list itself, which _Plugins._plot enumerates directly.
        /// </summary>
        internal static List<string> _plotNames()
        {
            return ___plotNames;
        }

        /// <summary>
        /// Render engine plugins by name. _Plugins does not cache render engines.
        /// </summary>
        private static Dictionary<string, IRenderEnginePlugin> ___renderEngineRegisters = new Dictionary<string, IRenderEnginePlugin>();
        internal static void registerRenderEngine(string type, IRenderEnginePlugin plugin)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }
            if (plugin == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidPlugin);
            }

            // Unlike the other kinds, a name whose entry was set to null by unregisterRenderEngine
            // counts as free and may be registered again.
            if (!___renderEngineRegisters.ContainsKey(type) || ___renderEngineRegisters[type] == null)
            {
                ___renderEngineRegisters[type] = plugin;
            }
            else
            {
                DataVisualization.Utils._throwException(Exception.Plugin_IsRegistered);
            }
        }
        internal static void unregisterRenderEngine(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            // Only a non-null entry is cleared; unknown or already cleared names are ignored.
            if (___renderEngineRegisters.ContainsKey(type) && ___renderEngineRegisters[type] != null)
            {
                ___renderEngineRegisters[type] = null;
            }
        }
        /// <summary>
        /// True only for a present, non-null entry.
        /// </summary>
        internal static bool hasRegisteredRenderEngine(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            return ___renderEngineRegisters.ContainsKey(type) && ___renderEngineRegisters[type] != null;
        }
        /// <summary>
        /// A nulled entry is answered with null, the same as an unknown name.
        /// </summary>
        internal static IRenderEnginePlugin _renderEnginePlugin(string type)
        {
            if (type == null)
            {
                return null;
            }

            if (___renderEngineRegisters.ContainsKey(type) && ___renderEngineRegisters[type] != null)
            {
                return ___renderEngineRegisters[type];
            }

            return null;
        }

        /// <summary>
        /// String formatting plugins by name, cached per name in _Plugins. These four members are
        /// public; the other kinds are internal.
        /// </summary>
        private static Dictionary<string, IStringFormattingPlugin> ___stringFormattingRegisters = new Dictionary<string, IStringFormattingPlugin>();
        public static void registerStringFormatting(string type, IStringFormattingPlugin plugin)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }
            if (plugin == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidPlugin);
            }

            if (!___stringFormattingRegisters.ContainsKey(type))
            {
                ___stringFormattingRegisters[type] = plugin;
                // Drops any formatter cached under this name, so the next request uses this
                // plugin.
                _Plugins._resetStringFormatting(type);
            }
            else
            {
                DataVisualization.Utils._throwException(Exception.Plugin_IsRegistered);
            }
        }
        public static void unregisterStringFormatting(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            if (___stringFormattingRegisters.ContainsKey(type))
            {
                // Removes the key outright. The name can then be registered again, and
                // hasRegisteredStringFormatting turns false.
                ___stringFormattingRegisters.Remove(type);
                _Plugins._resetStringFormatting(type);
            }
        }
        /// <summary>
        /// True only while the name is registered, since unregistering removes the key.
        /// </summary>
        public static bool hasRegisteredStringFormatting(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            return ___stringFormattingRegisters.ContainsKey(type);
        }
        /// <summary>
        /// Returns null for a null or unknown name.
        /// </summary>
        internal static IStringFormattingPlugin _stringFormattingPlugin(string type)
        {
            if (type == null)
            {
                return null;
            }

            if (___stringFormattingRegisters.ContainsKey(type))
            {
                return ___stringFormattingRegisters[type];
            }
            return null;
        }

        /// <summary>
        /// Symbol plugins by name. _Plugins caches one symbol per name.
        /// </summary>
        private static Dictionary<string, ISymbolPlugin> ___symbolRegisters = new Dictionary<string, ISymbolPlugin>();
        /// <summary>
        /// Registration order of symbol names, exposed through _Plugins._symbolNames.
        /// </summary>
        private static List<string> ___symbolNames = new List<string>();
        internal static void registerSymbol(string type, ISymbolPlugin plugin)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }
            if (plugin == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidPlugin);
            }

            if (!___symbolRegisters.ContainsKey(type))
            {
                ___symbolRegisters[type] = plugin;
                ___symbolNames.Add(type);
                // Drops the cached symbol after the name is recorded, so _Plugins._symbol builds
                // from this plugin.
                _Plugins._resetSymbol(type);
            }
            else
            {
                DataVisualization.Utils._throwException(Exception.Plugin_IsRegistered);
            }
        }
        /// <summary>
        /// Clears the entry to null, removes the name from the ordered list and drops the cached
        /// symbol.
        /// </summary>
        internal static void unregisterSymbol(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            if (___symbolRegisters.ContainsKey(type))
            {
                ___symbolRegisters[type] = null;
                // Stops at the first match; registration never adds a name twice.
                for (int i = 0; i < ___symbolNames.Count; i++)
                {
                    if (___symbolNames[i] == type)
                    {
                        ___symbolNames.RemoveAt(i);
                        break;
                    }
                }
                _Plugins._resetSymbol(type);
            }
        }
        /// <summary>
        /// True for any present key, including one holding null.
        /// </summary>
        internal static bool hasRegisteredSymbol(string type)
        {
            if (type == null)
            {
                DataVisualization.Utils._throwException(Exception.Plugin_InvalidTypeName);
            }

            return ___symbolRegisters.ContainsKey(type);
        }
        /// <summary>
        /// Returns null for a null name, an unknown name, or an entry set to null.
        /// </summary>
        internal static ISymbolPlugin _symbolPlugin(string type)
        {
            if (type == null)
            {
                return null;
            }

            if (___symbolRegisters.ContainsKey(type))
            {
                return ___symbolRegisters[type];
            }
            return null;
        }
        /// <summary>
        /// Returns the internal list itself, not a copy.
        /// </summary>
        internal static List<string> _symbolNames()
        {            
            return ___symbolNames;
        }
    }
}
