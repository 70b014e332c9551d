/*
 * Keeps an ordered list of plugin records, each pairing a plugin with a boolean flag, and answers
 * lookups by type and name. Registering checks that the plugin, its type and its name are not
 * null, then adds it only if that instance is not already in the list. Unregistering removes the
 * matching record if there is one. Lookups filter first by type and then by name. A shared static
 * collection is available for callers that do not build their own.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class PluginCollection
    {
        /// <summary>
        /// 默认插件的名称
        /// </summary>
        public const string defaultPluginName = "Default";
        /// <summary>
        /// A single shared instance; every caller that uses it sees the same registrations.
        /// </summary>
        public static readonly PluginCollection defaultPluginCollection = new PluginCollection();

        /// <summary>
        /// Kept in registration order, so lookups return matches in the order the plugins were
        /// added.
        /// </summary>
        private readonly List<IPluginModel> pluginModels;

        public PluginCollection()
        {
            pluginModels = new List<IPluginModel>();
        }

        /// <summary>
        /// 将一个插件注册到插件集合中
        /// 如果啊插件已经存在，将不会改变注册的操作
        /// @param plugin - 插件实例
        /// </summary>
        public void register(IPlugin plugin, bool? withoutOption = null)
        {
            // The checks run before the duplicate test, so an invalid plugin fails even if an
            // equal one is already registered.
            if (plugin == null) throw new PluginError(ErrorCode.basePlugin_registerError_pluginNotNull);
            if (plugin.type == null) throw new PluginError(ErrorCode.basePlugin_RegisterError_pluginTypeNotNull);
            if (plugin.name == null) throw new PluginError(ErrorCode.basePlugin_RegisterError_pluginNameNotNull);
            // Duplicates are found by comparing plugin instances, so registering the same plugin
            // twice has no effect and the first flag value is kept.
            if (pluginModels.map(a => a._plugin).indexOf(plugin) < 0)
            {
                pluginModels.push(new _PluginModel(plugin, _NativeExtension._toNonNullBoolean(withoutOption, true)));
            }
        }
        /// <summary>
        /// 从插件集合中移除指定的插件
        /// 如果啊插件不存在，将不会改变注册的操作
        /// @param plugin - 插件实例
        /// </summary>
        public void unregister(IPlugin plugin)
        {
            if (plugin == null) throw new PluginError(ErrorCode.basePlugin_registerError_pluginNotNull);
            // Only the first match is removed, but register never stores duplicates, so at most
            // one record exists.
            var index = pluginModels.map(a => a._plugin).indexOf(plugin);
            if (index >= 0)
            {
                pluginModels.splice(index, 1);
            }
        }

        /// <summary>
        /// 返回指定类型和名字的插件实例
        /// 
        /// @name - 插件名字
        /// @param type - 类型名称。
        /// </summary>
        public List<IPlugin> plugin(string type, string name = null)
        {
            // Registration rejects null names, so a null query is treated as the empty name;
            // plugin("x") finds a plugin registered with type "x" and name "".
            if (name == null) name = "";
            return _pluginModelsFromType(type)
                .filter(a => a._plugin.name == name)
                .map(a => a._plugin);
        }

        /// <summary>
        /// Returns the records, not the plugins, so callers can also read each record's flag.
        /// </summary>
        public List<IPluginModel> _pluginModelsFromType(string type)
        {
            return pluginModels.filter(a => a._plugin.type == type);
        }
    }

    /// <summary>
    /// An immutable pairing of a plugin with the flag given at registration.
    /// </summary>
    internal class _PluginModel : IPluginModel
    {
        public _PluginModel(IPlugin iPlugin, bool withoutOption)
        { _plugin = iPlugin; _withoutOption = withoutOption; }
        #region IPluginModel Members
        public IPlugin _plugin { get; private set; }
        public bool _withoutOption { get; private set; }
        #endregion
    }
}
