/*
 * Gives the common chart definition, whose view is made by a caller-supplied callback or, when
 * none is given, by a default one that creates a _DvView for the definition.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Description on how to build a Dv common to built-in chart types.
    /// </summary>
    public class _DefaultDvDefinition : _BaseDvDefinition<IDvDefinition>
    {
        /// <summary>
        /// Shared by every instance built without a callback, it passes null for the view's other
        /// two arguments.
        /// </summary>
        private static readonly IDvViewBuilderCallback<IDvDefinition> defaultViewBuilder = _dvDefinition => new _DvView(_dvDefinition, null, null);
    
        public _DefaultDvDefinition(
            IDvOption dvOption,
            IDataSourceDictionary dataSources,
            PluginCollection pluginCollection,
            IImageInfoBuilder imageInfoBuilder,
            IDvViewBuilderCallback<IDvDefinition> dvViewBuilderCallback)
             :base(
                 dvOption,
                 dataSources,
                 pluginCollection,
                 imageInfoBuilder,
                 dvViewBuilderCallback != null ? dvViewBuilderCallback : defaultViewBuilder)
        {
        }

        /// <summary>
        /// Each call runs the callback again, passing this definition.
        /// </summary>
        public override IDvView _createView()
        {
            return _dvViewBuilderCallback(this);
        }
    }
}
