/*
 * Turns a plot's plugin arguments into a multi-functional data label definition, but only when
 * both the text option and the resolved plugin option are scoped to data labels. The resolved
 * option is either the arguments object itself or a new overlay option built around the arguments'
 * raw option and strict mode. Name, type and priority are fixed by the constructor, and
 * queryInterface hands back this same instance for its two builder names.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class MultiFunctionalDataLabelPlugin : IDataLabelDefinitionBuilder, IQueryInterface, IPlugin
    {
        public static readonly MultiFunctionalDataLabelPlugin defaultPlugin = new MultiFunctionalDataLabelPlugin();

        string _name;
        string _type;
        double _priority;

        public MultiFunctionalDataLabelPlugin()
        {
            name = "es-DataVisualization/MultiFunctionalDataLabel";
            type = "es-DataVisualization/MultiFunctionalDataLabel";
            priority = 24;
        }

        /// <summary>
        /// Null comes back in three cases: the text option is not scoped to "DataLabel", there are
        /// no plugin options, or the resolved option's scope differs from "DataLabel".
        /// </summary>
        public IDataLabelDefinition _buildDataLabelDefinition(IPlotDefinition plotDefinition, IPlotConfigTextOption option, IConfigPluginOption pluginOption)
        {
            if (option.scope != "DataLabel")
                return null;

            if(pluginOption != null)
            {
                var arguments = pluginOption.arguments;
                // Arguments that do not implement IOptionStrictMode, including null arguments,
                // give a null strict mode.
                var strictMode = (arguments is IOptionStrictMode) ? ((IOptionStrictMode)arguments)._strictMode : null;
                // Arguments that already implement the option interface are used as they are, so
                // no wrapper is created. Null arguments fall to the wrapper branch with a null raw
                // option.
                IMultiFunctionalDataLabelOption multiOption  = (arguments is IMultiFunctionalDataLabelOption) ?
                    (IMultiFunctionalDataLabelOption)arguments :
                    new _MultiFunctionalDataLabelOverlayOption(arguments?.option(), strictMode);
                if(multiOption.scope == "DataLabel")
                {
                    return new _MultiFunctionalDataLabelDefinition(plotDefinition, multiOption);
                }
            }

            return null;
        }

        public string name
        {
            get { return _name; }
            private set { _name = value; }
        }

        public string type
        {
            get { return _type; }
            private set { _type = value; }
        }

        public double priority
        {
            get { return _priority; }
            private set { _priority = value; }
        }

        /// <summary>
        /// Matching is by exact string. Any other name gets null, so callers must check the result
        /// before using it.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            switch (name)
            {
                case "_IDataLabelDefinitionBuilder":
                case "_IMultiFunctionalDataLabelDefinitionBuilder":
                    return this;
            }

            return null;
        }
    }
}
