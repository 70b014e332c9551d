/*
 * Decides whether a plot option should become a waterfall plot definition. _buildPlotDefinition
 * resolves the option's data schema through the layout, tests the option's type, and then runs
 * _isWaterfall; if any check fails, it returns null. _isWaterfall in turn needs waterfall
 * settings, a category that expands into hierarchical fields, and no value encoding that matches
 * the type test. name, type and priority are set once in the constructor.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;

    public class _WaterfallPlotDefinitionPlugin : IPlotDefinitionBuilder, IQueryInterface, IPlugin
    {
        public _WaterfallPlotDefinitionPlugin()
        {
            this.name = "";
            this.type = "";
            // Every instance gets the same priority of 1.0.
            this.priority = 1.0;
        }

        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, GrapeCity.DataVisualization.Options.IPlotOption option, IPlotDefinitionBuildContext context)
        {
            // The schema is looked up before the type test, so it is resolved even for options
            // that are then rejected.
            IDataSchema dataSchema = layoutDefinition._findDataSchema(option.data);
            if (option.type == "")
            {
                if (this._isWaterfall(option, dataSchema))
                {
                    return new _WaterfallPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, dataSchema, option, null, null);
                }
            }
            return null;
        }

        protected bool _isWaterfall(GrapeCity.DataVisualization.Options.IPlotOption option, IDataSchema dataSchema)
        {
            // Option, config and bar must all be non-null here because they are dereferenced; a
            // missing waterfall section rejects the option.
            if (option.config.bar.waterfall == null)
            {
                return false;
            }
            GrapeCity.DataVisualization.Options.ICategoryEncodingOption category = option.encodings.category;
            // The category must be non-null and name a field that expands into at least one
            // hierarchical field definition against the schema; a null field rejects the option
            // without building that list.
            if (!((category.@field == null) ? false : (GrapeCity.DataVisualization.Chart._HierarchicalDataFieldDefinitionListBuilder._dataFieldDefinitionListBuilder._buildHierarchicalDataFieldDefinitionList(category, dataSchema).Count != 0)))
            {
                return false;
            }
            // A single value encoding that matches the type test rejects the whole option, even if
            // the other values would qualify.
            if (this._someValueMeasureFunctionIsCategory(option.encodings.values))
            {
                return false;
            }
            return true;
        }

        private bool _someValueMeasureFunctionIsCategory(List<GrapeCity.DataVisualization.Options.IValueEncodingOption> _values)
        {
            // Stops at the first match; an empty list gives false, while a null list would throw
            // inside foreach.
            foreach (GrapeCity.DataVisualization.Options.IValueEncodingOption encodingOption in _values)
            {
                if (encodingOption.type == "")
                {
                    return true;
                }
            }
            return false;
        }

        public string name
        {
            get
            {
                return this._name;
            }
            private set
            {
                this._name = value;
            }
        }

        public string type
        {
            get
            {
                return this._type;
            }
            private set
            {
                this._type = value;
            }
        }

        public double priority
        {
            get
            {
                return this._priority;
            }
            private set
            {
                this._priority = value;
            }
        }

        public IQueryInterface queryInterface(string name)
        {
            if (!((name == "") || (name == "")))
            {
                return null;
            }
            return this;
        }

        /// <summary>
        /// Shared instance whose properties can't change after construction because their setters
        /// are private.
        /// </summary>
        public static readonly _WaterfallPlotDefinitionPlugin _defaultPlugin = new _WaterfallPlotDefinitionPlugin();

        private string _name;
        private string _type;
        private double _priority;
    }
}
