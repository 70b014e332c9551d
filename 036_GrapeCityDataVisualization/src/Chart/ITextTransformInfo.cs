/*
 * Extends an anchored transform with a way to set its text; the interface is partial, so other
 * declarations can add members to it.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public partial interface ITextTransformInfo : IAnchoredTransformInfo
    {
        void _setText(string value);

    }
}
