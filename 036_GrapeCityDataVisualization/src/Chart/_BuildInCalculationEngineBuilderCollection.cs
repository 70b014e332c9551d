/*
 * Process-wide, lazily created collection of calculation engine builders, registered under the
 * type "ExpressionCalculator". An engine is requested by walking the builders that the base class
 * yields for the given plugin options and collection, and the first builder to return an engine
 * wins.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInCalculationEngineBuilderCollection : _BuildInObjectCollection<ICalculationEngineBuilder>
    {
        private static _BuildInCalculationEngineBuilderCollection? _defaultCalculationEngineBuildersField;

        public const string _pluginType = "CalculationEngine";

        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls create only
        /// one shared instance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInCalculationEngineBuilderCollection _defaultBuildInCalculationEngineBuilders()
        {
            if (_defaultCalculationEngineBuildersField == null)
            {
                // Starts with no built-in builders, so the builders it uses are the ones the base
                // class supplies through _objects.
                _defaultCalculationEngineBuildersField = new _BuildInCalculationEngineBuilderCollection(new List<ICalculationEngineBuilder>(), "ExpressionCalculator");
            }

            return _defaultCalculationEngineBuildersField;
        }

        public _BuildInCalculationEngineBuilderCollection(List<ICalculationEngineBuilder> objects, string type) : base(objects, type)
        {
        }

        /// <summary>
        /// A plugin that does not implement ICalculationEngineBuilder maps to null.
        /// </summary>
        protected override ICalculationEngineBuilder? _convert(IPlugin plugin)
        {
            if(plugin is ICalculationEngineBuilder){
                return plugin as ICalculationEngineBuilder;
            }
            return null;
        }

        /// <summary>
        /// Create calculation engine with specific type, using the first builder that returns one.
        /// </summary>
        public ICalculationEngine? _calculationEngine(string? type, ICalculationEngineProxy engineProxy, List<IConfigPluginOption> pluginOptions, PluginCollection? pluginCollection = null)
        {
            foreach (var item in _objects(pluginOptions, pluginCollection))
            {
                // The order of iteration decides which engine is used, and type is passed to each
                // builder unchanged, even when it is null.
                ICalculationEngine? engine = item.item.buildCalculationEngine(type, engineProxy);

                if (engine != null)
                {
                    return engine;
                }
            }

            return null;
        }
    }
}
