/*
 * Declares two interfaces. The first is a policy that turns a text style option and a reference
 * line item into an IStyle. The second is a builder, queryable by name, that creates that policy
 * without arguments.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IReferenceLineLabelTextStylePolicy
    {
        IStyle _getTextStyle(ITextStyleOption textStyleOption, IReferenceLineCartesianOverlayItemView referenceLineItem);
    }

    public interface IReferenceLineLabelTextStylePolicyBuilder : IQueryInterface
    {
        IReferenceLineLabelTextStylePolicy _buildReferenceLineLabelTextStylePolicy();
    }
}
