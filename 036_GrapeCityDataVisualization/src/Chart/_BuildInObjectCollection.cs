/*
 * Builds the ordered list of objects of type T from a fixed list of built-in objects plus plugins
 * taken from a given plugin collection and from the default plugin collection, for one type
 * string. Subclasses implement _convert to turn a plugin into T, and a null result skips that
 * plugin. A plugin model is pulled in when it is marked as needing no option, or when its plugin
 * name appears among the config options of that type. Each entry is wrapped with its position,
 * priority, matched option position and option, then sorted by priority, option order and
 * position.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _BuildInObjectCollection<T> where T: IQueryInterface
	{
		readonly List<T> _builtInObjects;
		readonly string _type;

		protected abstract T _convert(IPlugin plugin);

        public _BuildInObjectCollection(List<T> objects, string type)
		{
			this._builtInObjects = objects;
			this._type = type;
		}

		protected List<_BuildInObjectInfo<T>> _objects(List<Options.IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
		{
			return this._objects(_builtInObjects, pluginCollection, pluginOptions, _type);
		}

        List<_BuildInObjectInfo<T>> _objects(List<T> builtInObjects, PluginCollection pluginCollection, List<Options.IConfigPluginOption> pluginOptions, string type)
        {
            builtInObjects = builtInObjects.slice();
            List<Options.IConfigPluginOption> options = new List<Options.IConfigPluginOption>();
            // With null pluginOptions the option list stays empty, so only plugin models marked
            // _withoutOption are added and no item gets an option.
            if (pluginOptions != null)
            {
                options = pluginOptions.filter(o => o.type == type);
            }
            var optionNames = options.map(option => option.name);

            // The given collection is read before the default one, and the indexOf check skips
            // objects already present, so a duplicate keeps its earliest position.
            foreach (var plugin in this._pluginObjects(pluginCollection, type, optionNames))
            {
                if (builtInObjects.indexOf(plugin) < 0)
                {
                    builtInObjects.push(plugin);
                }
            }

            foreach (var item in this._pluginObjects(PluginCollection.defaultPluginCollection, type, optionNames))
            {
                if (builtInObjects.indexOf(item) < 0)
                {
                    builtInObjects.push(item);
                }
            }

            var objects = new List<_BuildInObjectInfo<T>>();
            for (var index = 0; index < builtInObjects.Count; index++)
            {
                var item = builtInObjects.get(index);
                // Only plugins carry a priority; other items get Specified.Value for both priority
                // and option index.
                if (item is IPlugin)
                {
                    var plugin = item as IPlugin;
                    var priority = plugin.priority;
                    var pushed = false;
                    // The first option whose name equals the plugin name wins, and its position in
                    // the filtered options becomes the option index.
                    for (var optionIndex = 0; optionIndex < options.Count; optionIndex++)
                    {
                        if (options.get(optionIndex).name == plugin.name)
                        {
                            objects.push(new _BuildInObjectInfo<T>(item, index, priority, optionIndex, options.get(optionIndex)));
                            pushed = true;
                            break;
                        }
                    }

                    if (!pushed)
                    {
                        // A plugin that matches no option still keeps its own priority but gets
                        // Specified.Value as its option index.
                        objects.push(new _BuildInObjectInfo<T>(item, index, priority, Specified.Value, null));
                    }
                }
                else
                {
                    objects.push(new _BuildInObjectInfo<T>(item, index, Specified.Value, Specified.Value, null));
                }
            }

            // Higher priority comes first, for example priority 5 before 2 because 2 - 5 is
            // negative. Ties go to the lower option index and then to the lower position in the
            // combined list.
            objects.sort(((a, b) =>
            {
                if (a.priority != b.priority)
                {
                    return b.priority - a.priority;
                }
                if (a.optionIndex != b.optionIndex)
                {
                    return a.optionIndex - b.optionIndex;
                }
                return a.index - b.index;
            }));

            return objects;
        }

		List<T> _pluginObjects(PluginCollection pluginCollection, string type, List<string> optionNames)
		{
			List<T> pluginObjects = new List<T>();
			if (pluginCollection == null)
			{
				return pluginObjects;
			}
			// Each plugin model is used only if it needs no option or its name is listed, and the
			// result is then converted by the subclass.
			foreach (var pluginModel in pluginCollection._pluginModelsFromType(type))
			{
				if (pluginModel._withoutOption || optionNames.indexOf(pluginModel._plugin.name) >= 0)
				{
					T pluginObject = _convert(pluginModel._plugin);
					if (pluginObject == null)
					{
						continue;
					}
					pluginObjects.push(pluginObject);
				}
			}
			return pluginObjects;
		}
	}
}
