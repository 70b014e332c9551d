/*
 * Defines the text categories coordinate system, handing the layout and alignments to the base
 * definition together with the shared text categories view builder used to create its view.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextCategoriesCoordinateSystemDefinition : _BaseCoordinateSystemDefinition
    {
        public const string _type = "TextCategories";

        public _TextCategoriesCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, HAlign? hAlign, VAlign? vAlign) : base(layoutDefinition, "", hAlign, vAlign, _TextCategoriesCoordinateSystemViewBuilder._viewBuilder)
        {
        }
    }
}
