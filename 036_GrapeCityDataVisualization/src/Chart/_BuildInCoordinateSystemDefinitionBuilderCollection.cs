/*
 * Lazily created shared collection of coordinate-system definition builders, tagged with the
 * plugin type "CoordinateSystem". To build a definition it asks each builder from _objects in
 * turn. The first non-null result is returned, and a RuntimeError for the unsupported type is
 * thrown when none matches.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInCoordinateSystemDefinitionBuilderCollection : _BuildInObjectCollection<ICoordinateSystemDefinitionBuilder>
    {
        /// <summary>
        /// A synchronized static method locks on the type, so simultaneous first calls create only
        /// one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInCoordinateSystemDefinitionBuilderCollection _defaultBuildInCoordinateSystemBuilders()
        {
            if(_m_instance == null)
            {
                // The shared instance starts with an empty builder list.
                _m_instance=new _BuildInCoordinateSystemDefinitionBuilderCollection(new List<ICoordinateSystemDefinitionBuilder>(),_pluginType);
            }
            return _m_instance;
        }
        private static _BuildInCoordinateSystemDefinitionBuilderCollection _m_instance;


        public _BuildInCoordinateSystemDefinitionBuilderCollection(List<ICoordinateSystemDefinitionBuilder> objects,string type) : base(objects, type)
        {
        }


        public const string _pluginType= "CoordinateSystem";
        protected override ICoordinateSystemDefinitionBuilder _convert(IPlugin plugin)
        {
            // Plugins that are not coordinate-system builders map to null.
            return plugin is ICoordinateSystemDefinitionBuilder ? (plugin as ICoordinateSystemDefinitionBuilder) : null;
        }

        public ICoordinateSystemDefinition _coordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, string type, HAlign? hAlign, VAlign? vAlign, List<IConfigPluginOption> options, PluginCollection pluginCollection=null)
        {
            foreach (var builder in _objects(options, pluginCollection))
            {
                // Order matters: the first builder returning a non-null definition wins, and later
                // builders are never asked.
                var axis = builder.item._buildCoordinateSystemDefinition(layoutDefinition, type, hAlign, vAlign);

                if(axis!=null)
                {
                    return axis;
                }
            }

            // Also reached when no builders are available at all.
            throw new RuntimeError(ErrorCode._Chart_CoordinateSystemTypeIsNotSupport, type);
        }


    }
}
