/*
 * A syntax expression made up of an ordered list of template segments.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITemplateSyntaxExpression: ISyntaxExpression
    {
        List<ITemplateSegment> segments { get; }
    }
}
