/*
 * Plugin that turns a plot option into a bar plot definition on Cartesian axes. Its name, type and
 * priority are fixed in the constructor and exposed through properties with private setters.
 * _buildPlotDefinition checks the option's type, and queryInterface returns the object itself for
 * the interfaces it answers to.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _BarCartesianPlotDefinitionPlugin : IPlotDefinitionBuilder, IQueryInterface, IPlugin
    {
        private string _name;

        private string _type;

        private double _priority;

        public _BarCartesianPlotDefinitionPlugin()
        {
            // The identity values come from cz.j and cy.d, and the private setters keep them from
            // changing after construction.
            name = cz.j("", 59603);
            type = cz.j("", 60411);
            priority = cy.d(0);
        }
        public static readonly _BarCartesianPlotDefinitionPlugin _defaultPlugin = new _BarCartesianPlotDefinitionPlugin();

        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, GrapeCity.DataVisualization.Options.IPlotOption option, IPlotDefinitionBuildContext context)
        {
            // Only one option type is handled; for any other type the method returns null and
            // builds nothing.
            if (option.type == cz.j("", 58838)) {
                // The data schema is looked up from option.data on the layout definition, and the
                // last two constructor arguments are passed as null.
                return new _BarCartesianPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, layoutDefinition._findDataSchema(option.data), option, null, null);
            }
            return null;
        }

        public string name {
            get {
                return this._name;
            }
            private set {
                this._name = value;
            }
        }

        public string type {
            get {
                return this._type;
            }
            private set {
                this._type = value;
            }
        }

        public double priority {
            get {
                return this._priority;
            }
            private set {
                this._priority = value;
            }
        }

        public IQueryInterface queryInterface(string name)
        {
            if (name == cz.j("", 60053) || name == cz.j("", 57989)) {
                return this;
            }
            return null;
        }
    }
}
