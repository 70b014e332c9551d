/*
 * Offers a sunburst view under the "Bar" chart type at priority 1, so _Plugins._plot tries it
 * before the priority-0 bar plugin. It builds a view only when the plot is radial and the
 * encodings analyse to a hierarchical detail definition. Otherwise it returns null, and selection
 * falls through to the next plugin of the same chart type.
 */
using System.Collections.Generic;
using System.Linq;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization.plugins
{
    class _SunburstPlotPlugin : IPlotPlugin
    {
        public string chartType
        {
            get
            {
                return "Bar";
            }
        }

        public double priority
        {
            get
            {
                return 1;
            }
        }

        public _PlotView create(_LayoutView layoutView, _PlotOption option)
        {
            // Non-radial bar plots are left to the lower-priority plugins answering "Bar".
            if (option.config.radial)
            {
                _SunburstEncodingAnalyser analyser = new _SunburstEncodingAnalyser(layoutView._plotAreaView()._dvView()._dataSource()._fields());
                tEncodingsAnalysisResult analysisResult = analyser._analyse(option.encodings, layoutView._plotAreaView()._option().legends);
                // Only the first detail definition decides. It is null when the first detail
                // option gave no hierarchy, and a null entry fails the type test.
                if (analysisResult.detailDefinitions != null && analysisResult.detailDefinitions.Count > 0 && analysisResult.detailDefinitions[0] is _HierarchicalFieldsDetailDefinition)
                {
                    return new _SunburstPlotView(layoutView, option);
                }
            }
            return null;
        }
    }

    class _SunburstEncodingAnalyser : _EncodingsAnalyser
    {
        public _SunburstEncodingAnalyser(Dictionary<string, _FieldInfo> fields) : base(fields)
        {
        }

        /// <summary>
        /// Only the first detail option is used. The returned list holds exactly one entry, which
        /// may be null.
        /// </summary>
        protected override List<_DetailDefinition> _createDetailDefinitions(List<_DetailEncodingOption> options)
        {            
            if (options != null && options.Any())
            {
                return new _DetailDefinition[] { CreateDetailDefinition(options[0]) }.ToList();
            }
            return null;
        }

        protected _HierarchicalFieldsDetailDefinition CreateDetailDefinition(_DetailEncodingOption option)
        {
            if (option == null)
            {
                return null;
            }
            _HierarchicalFieldsDetailDefinition detailDefinition = _HierarchicalFieldsDetailDefinition._parse(option, _fields());
            // A hierarchy needs at least two field levels, so a single-field definition is turned
            // into null.
            if (detailDefinition != null && detailDefinition._fieldDefinitions.Count > 1)
            {  
                return detailDefinition;
            }            
            return null;
        }
    }
}
