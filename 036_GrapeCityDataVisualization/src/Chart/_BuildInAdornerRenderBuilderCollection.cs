/*
 * Holds the process-wide collection of adorner render builders registered under the
 * "AdornerRender" plugin type. It picks a renderer for a requested adorner type by asking each
 * builder in turn. _objects from the base class supplies the candidates from the options and the
 * plugin collection; the first builder that returns a renderer wins, and the built-in renderer is
 * the fallback.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInAdornerRenderBuilderCollection : _BuildInObjectCollection<IAdornerRenderBuilder>
    {
        private static _BuildInAdornerRenderBuilderCollection _buildInAdornerRenderBuilders;
        public const string _pluginType = "AdornerRender";

        /// <summary>
        /// Lazily creates the shared instance with an empty builder list; the lock keeps two
        /// threads from creating separate instances.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInAdornerRenderBuilderCollection _defaultBuildInAdornerRenderBuilders()
        {
            if (_buildInAdornerRenderBuilders == null)
            {
                _buildInAdornerRenderBuilders = new _BuildInAdornerRenderBuilderCollection(new List<IAdornerRenderBuilder>(), _pluginType);
            }
            return _buildInAdornerRenderBuilders;
        }

        public _BuildInAdornerRenderBuilderCollection(List<IAdornerRenderBuilder> objects, string type) : base(objects, type)
        {
        }

        /// <summary>
        /// Plugins that do not implement IAdornerRenderBuilder become null here.
        /// </summary>
        protected override IAdornerRenderBuilder _convert(IPlugin plugin)
        {
            if (plugin is IAdornerRenderBuilder)
            {
                return plugin as IAdornerRenderBuilder;
            }
            return null;
        }

        /// <summary>
        /// Never returns null: if no builder produces a renderer, or there are no builders at all,
        /// the built-in ellipse renderer is returned. Only the type is passed to each builder; the
        /// per-object option is not.
        /// </summary>
        public IAdornerRender _adornerRender(string type, List<GrapeCity.DataVisualization.Options.IConfigPluginOption> options, PluginCollection pluginCollection = null)
        {
            foreach (var objectInfo in this._objects(options, pluginCollection))
            {
                var adornerRender = objectInfo.item.buildAdornerRender(type);
                if (adornerRender != null)
                {
                    return adornerRender;
                }
            }
            return _BuildInAdornerRender._buildInAdornerRender;
        }
    }
}
