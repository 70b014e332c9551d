/*
 * Creates a view renderer from a type string, the owning view and a plugin option.
 */
using GrapeCity.DataVisualization.Options;
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IViewRenderBuilder : IQueryInterface
    {
        IViewRender _buildViewRender(String type,IView owner, IConfigPluginOption option);
    }
}
