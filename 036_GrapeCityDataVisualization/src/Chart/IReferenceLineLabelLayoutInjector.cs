/*
 * Takes a reference line item and a list of plugin options through inject, and answers
 * queryInterface lookups.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IReferenceLineLabelLayoutInjector : IQueryInterface
    {
        void inject(IReferenceLineCartesianOverlayItemView owner, List<IConfigPluginOption> pluginOptions);
    }
}
