/*
 * Supplies tree map data labels with the _BelrovanTreeMapAutoContrastDataLabelTextStylePolicy and
 * nothing else. Callers reach the plugin through queryInterface, which answers with the plugin
 * itself for either of its two lookup strings, and then call _buildDataLabelTextStylePolicy for
 * each label view. Name, type and priority are set once in the constructor, and their setters are
 * private.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class BelrovanTreeMapAutoContrastDataLabelTextStylePolicyPlugin : IDataLabelTextStylePolicyBuilder, IQueryInterface, IPlugin
    {
        public BelrovanTreeMapAutoContrastDataLabelTextStylePolicyPlugin()
        {
            this.name = "BelrovanTreeMapAutoContrastDataLabelTextStylePolicy";
            type = "DataLabelTextStylePolicyBuilder";
            priority = 0;
        }

        /// <summary>
        /// Shared instance. The plugin holds only its name, type and priority, so one object can
        /// serve every caller.
        /// </summary>
        public static readonly BelrovanTreeMapAutoContrastDataLabelTextStylePolicyPlugin defaultPlugin = new BelrovanTreeMapAutoContrastDataLabelTextStylePolicyPlugin();
        /**
        * @member GrapeCity.DataVisualization.Chart.BelrovanTreeMapAutoContrastDataLabelTextStylePolicyPlugin#_buildDataLabelTextStylePolicyBuilder
        */
        public IDataLabelTextStylePolicy _buildDataLabelTextStylePolicy(IDataLabelView dataLabel)
        {
            // Each call for a tree map label view creates a new policy object. Any other view, and
            // a null one, gets null.
            if (dataLabel is ITreeMapLabelView)
            {
                return new _BelrovanTreeMapAutoContrastDataLabelTextStylePolicy();
            }

            return null;
        }

        private string _name;

        /**
        * @member GrapeCity.DataVisualization.Chart.BelrovanTreeMapAutoContrastDataLabelTextStylePolicyPlugin#name
        */
        public string name
        {
            get
            {
                return _name;
            }

            private set
            {
                _name = value;
            }
        }

        private string _type;

        /**
        * @member GrapeCity.DataVisualization.Chart.BelrovanTreeMapAutoContrastDataLabelTextStylePolicyPlugin#type
        */
        public string type
        {
            get
            {
                return _type;
            }

            private set
            {
                _type = value;
            }
        }

        private double _priority;

        /**
        * @member GrapeCity.DataVisualization.Chart.BelrovanTreeMapAutoContrastDataLabelTextStylePolicyPlugin#priority
        */
        public double priority
        {
            get
            {
                return _priority;
            }

            private set
            {
                _priority = value;
            }
        }
        /**
        * @member GrapeCity.DataVisualization.Chart.BelrovanTreeMapAutoContrastDataLabelTextStylePolicyPlugin#queryInterface
        */
        public IQueryInterface queryInterface(string name)
        {
            // Any string other than these two, including null, gets null, so the plugin offers no
            // other interface.
            if (name == "_buildDataLabelTextStylePolicyBuilder")
            {
                return this;
            }

            if (name == "_IDataLabelTextStylePolicyBuilder")
            {
                return this;
            }

            return null;
        }
    }
}
