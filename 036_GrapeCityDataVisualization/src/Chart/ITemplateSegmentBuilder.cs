/*
 * Builds a template segment from its expression text; format is null when the caller omits it.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITemplateSegmentBuilder:IQueryInterface
    {
        ITemplateSegment buildTemplateSegment(string segmentExpression, string format = null);
    }
}
