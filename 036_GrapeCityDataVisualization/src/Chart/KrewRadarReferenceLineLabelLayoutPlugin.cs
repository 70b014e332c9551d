/*
 * Attaches the _KrewRadarReferenceLineLabelLayout to circle reference lines, but only when the
 * plugin options ask for it by name. inject is the entry point. It checks the owner's kind and
 * looks for an option entry whose type and name match this plugin's own. On a match it builds a
 * layouter bound to that owner and passes it to the owner's _injectLabelLayouter. queryInterface
 * lets callers reach inject by its method name or its interface name.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class KrewRadarReferenceLineLabelLayoutPlugin : IReferenceLineLabelLayoutInjector, IQueryInterface, IPlugin
    {
        public KrewRadarReferenceLineLabelLayoutPlugin()
        {
            this.name = "KrewRadarReferenceLineLabelLayout";
            type = "ReferenceLineLabelLayoutInjector";
            priority = cy.d(34);
        }

        /// <summary>
        /// Shared instance. inject creates a separate layouter for each owner, so the plugin itself
        /// holds no state for any one line.
        /// </summary>
        public static readonly KrewRadarReferenceLineLabelLayoutPlugin
            defaultPlugin = new KrewRadarReferenceLineLabelLayoutPlugin();

        /**
        * @member GrapeCity.DataVisualization.Chart.KrewRadarReferenceLineLabelLayoutPlugin#inject
        */
        public void inject(IReferenceLineCartesianOverlayItemView owner, List<IConfigPluginOption> pluginOptions)
        {
            // With a null option list, or an owner that is not a circle reference line, the method
            // returns without touching the owner.
            if (pluginOptions != null)
            {
                if (owner is ICircleReferenceLineCartesianOverlayItemView)
                {
                    // Both type and name must match, so an entry of type
                    // "ReferenceLineLabelLayoutInjector" with a different name does not count. For
                    // example, options holding one entry of that type named
                    // "KrewRadarReferenceLineLabelLayout" give a count of 1 and trigger injection.
                    if (ArrayExtension.filter(pluginOptions, (IConfigPluginOption pluginOption) =>
                        {
                            if (pluginOption.type == this.type)
                            {
                                return pluginOption.name == this.name;
                            }

                            return false;
                        }).Count > 0)
                    {
                        if (pluginOptions.Count > 0)
                        {
                            IReferenceLineLabelLayout layouter =
                                new _KrewRadarReferenceLineLabelLayout(
                                    (ICircleReferenceLineCartesianOverlayItemView) owner);
                            owner._injectLabelLayouter(layouter);
                        }
                    }
                }
            }
        }

        private string _name;

        /**
        * @member GrapeCity.DataVisualization.Chart.KrewRadarReferenceLineLabelLayoutPlugin#name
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
        * @member GrapeCity.DataVisualization.Chart.KrewRadarReferenceLineLabelLayoutPlugin#type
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
        * @member GrapeCity.DataVisualization.Chart.KrewRadarReferenceLineLabelLayoutPlugin#priority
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
        * @member GrapeCity.DataVisualization.Chart.KrewRadarReferenceLineLabelLayoutPlugin#queryInterface
        */
        public IQueryInterface queryInterface(string name)
        {
            // Any other name, including null, yields null.
            if (name == "inject" || name == "_IReferenceLineLabelLayoutInjector")
            {
                return this;
            }

            return null;
        }
    }
}
