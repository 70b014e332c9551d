/*
 * Definition for mirror text-category charts, built with the mirror text-categories view builder;
 * its plugin matches on _type.
 */
using static GrapeCity.DataVisualization.Chart._HiddenNames;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorTextCategoriesCoordinateSystemDefinition : _BaseCoordinateSystemDefinition
    {
        public new const string _type = "MirrorTextCategories";

        /// <summary>
        /// The base receives _typeMirror from _HiddenNames rather than _type, so that is the type
        /// handed to the base.
        /// </summary>
        public _MirrorTextCategoriesCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, HAlign? hAlign, VAlign? vAlign) : base(layoutDefinition, _typeMirror, hAlign, vAlign, _MirrorTextCategoriesCoordinateSystemViewBuilder._viewBuilder)
        {
        }
    }
}
