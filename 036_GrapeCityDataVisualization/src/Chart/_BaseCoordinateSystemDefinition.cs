/*
 * Holds the settings of one coordinate system: its type string, its horizontal and vertical
 * alignment, its view builder, and axis and plot definition lists that start empty. The config,
 * plot-area and plugin references are copied from the owning plot-list layout definition when the
 * object is built. Data-schema lookups are passed on to that same layout definition.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseCoordinateSystemDefinition : ICoordinateSystemDefinition
    {
        public _BaseCoordinateSystemDefinition(
            IPlotListLayoutDefinition layoutDefinition = default,
            string type = default,
            HAlign? hAlign = default,
            VAlign? vAlign = default,
            ICoordinateSystemViewBuilder coordinateSystemViewBuilder = default)
        {
            // layoutDefinition must not be null despite its default, because the config, plot-area
            // and plugin references below are read from it.
            _layoutDefinition = layoutDefinition;
            _type = type;
            _hAlign = hAlign;
            _vAlign = vAlign;
            // The axis and plot lists are created only here, and the getters hand out these same
            // instances, so callers fill them in place.
            _m_axisDefinitions = new List<IAxisDefinition>();
            // These references are read once, at construction, and have private setters, so the
            // object keeps what the layout held at that moment.
            _dvConfigOption = layoutDefinition._dvConfigOption;
            _plotAreaOption = layoutDefinition._plotAreaOption;
            _pluginCollection = layoutDefinition._pluginCollection;
            _plotDefinitions = new List<IPlotDefinition>();
            _viewBuilder = coordinateSystemViewBuilder;
        }

        public string _type
        {
            get; private set;
        }

        public HAlign? _hAlign
        {
            get; private set;
        }

        public VAlign? _vAlign
        {
            get; private set;
        }

        public IConfigOption _dvConfigOption
        {
            get; private set;
        }

        public IPlotAreaOption _plotAreaOption
        {
            get; private set;
        }

        public PluginCollection _pluginCollection
        {
            get; private set;
        }

        public List<IPlotDefinition> _plotDefinitions
        {
            get; private set;
        }

        public List<IAxisDefinition> _axisDefinitions {
            get {
                return _m_axisDefinitions;
            }
        }

        private readonly IPlotListLayoutDefinition _layoutDefinition;
        private readonly List<IAxisDefinition> _m_axisDefinitions;
        public ICoordinateSystemViewBuilder _viewBuilder
        {
            get; private set;
        }

        public string _getType()
        {
            return _type;
        }

        public IDataSchema _findDataSchema(string name)
        {
            return _layoutDefinition._findDataSchema(name);
        }
    }
}
