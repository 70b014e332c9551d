/*
 * Holds the data label text style policy builders taken from plugins, shared through a lazily
 * created default instance. _dataLabelTextStylePolicy walks the builders that _objects yields for
 * the given options and collection and returns the first policy built for the label, or null when
 * every builder declines. A builder's own plugin option is not passed to it.
 */
using String = System.String;
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInDataLabelTextStylePolicyBuilderCollection : _BuildInObjectCollection<IDataLabelTextStylePolicyBuilder>
    {
        public const string _pluginType = "DataLabelTextStylePolicy";

        static _BuildInDataLabelTextStylePolicyBuilderCollection _pDefault;
        public static _BuildInDataLabelTextStylePolicyBuilderCollection _defaultBuilders()
        {
            // The type lock makes concurrent first calls share one instance, created with an empty
            // list and type.
            lock (typeof(_BuildInDataLabelTextStylePolicyBuilderCollection))
            {
                if (_pDefault == null)
                {
                    _pDefault = new _BuildInDataLabelTextStylePolicyBuilderCollection(new List<IDataLabelTextStylePolicyBuilder>(), "");
                }

                return _pDefault;
            }
        }

        public _BuildInDataLabelTextStylePolicyBuilderCollection(List<IDataLabelTextStylePolicyBuilder> objects, String type) : base(objects, type)
        {

        }

        /// <summary>
        /// A plugin that does not implement the policy builder interface converts to null.
        /// </summary>
        protected override IDataLabelTextStylePolicyBuilder _convert(IPlugin plugin)
        {
            if (plugin is IDataLabelTextStylePolicyBuilder)
            {
                return plugin as IDataLabelTextStylePolicyBuilder;
            }

            return null;
        }

        public IDataLabelTextStylePolicy _dataLabelTextStylePolicy(IDataLabelView dataLabel, List<IConfigPluginOption> options, PluginCollection pluginCollection)
        {
            foreach(var obj in _objects(options, pluginCollection))
            {
                var policy = obj.item._buildDataLabelTextStylePolicy(dataLabel);

                if (policy != null)
                {
                    return policy;
                }
            }

            return null;
        }
    }
}
