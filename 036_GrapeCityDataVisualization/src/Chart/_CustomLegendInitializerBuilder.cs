namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;

    /// <summary>
    /// Represents the self-description of _CustomLegendInitializerBuilder, plugin of ILegendInitializerBuilder.
    /// </summary>
    public class _CustomLegendInitializerBuilder : ILegendInitializerBuilder, IQueryInterface, IPlugin
    {
        private string _name;

        private string _type;

        private double _priority;

        /// <summary>
        /// <code> The default _CustomLegendInitializerBuilder instance. </code>
        /// </summary>
        public static readonly _CustomLegendInitializerBuilder _defaultPlugin = new _CustomLegendInitializerBuilder();

        /// <summary>
        /// <code> Construct the default _CustomLegendInitializerBuilder instance. </code>
        /// </summary>
        public _CustomLegendInitializerBuilder()
        {
            this.name = "CustomLegend";
            this.type = "LegendInitializerBuilder";
            this.priority = 0;
        }

        /// <summary>
        /// Creates a customized legend initializer instance by the legend definition.
        /// </summary>
        /// <param name="plotAreaView"> IPlotAreaView. </param>
        /// <param name="legend"> ILegendDataModel. </param>
        public ILegendInitializer _buildLegendInitializer(IPlotAreaView plotAreaView, ILegendDataModel legend)
        {
            var definition = legend._getDefinition();
            if (definition is _CustomLegendEncodingDefinition)
            {
                if (legend is _CustomValueDataPointItemizedLegendDataModel)
                {
                    return new CustomLegendInitializer(plotAreaView, legend as _CustomValueDataPointItemizedLegendDataModel, definition as _CustomLegendEncodingDefinition);
                }
                if (legend is _MergedCustomLegendDataModel)
                {
                    var definitions = (legend as _MergedCustomLegendDataModel)._definitions.asArray<_CustomLegendEncodingDefinition>();
                    return new _MergedCustomLegendInitializer(plotAreaView, legend as _MergedCustomLegendDataModel, definitions);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the name of legend initializer builder.
        /// </summary>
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

        /// <summary>
        ///  Gets the type of legend initializer builder.
        /// </summary>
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

        /// <summary>
        ///  Gets the priority of legend initializer builder.
        /// </summary>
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

        /// <summary>
        /// Determines if the given inreface queue is supported in customized legend initializer builder.
        /// </summary>
        /// <param name="name"> The name of the interface queue. </param>
        /// <returns> The interface queue. </returns>
        public IQueryInterface queryInterface(string name)
        {
            if (name == "ILegendInitializerBuilder" || name == "IPlugin")
            {
                return this;
            }
            return null;
        }
    }
}
