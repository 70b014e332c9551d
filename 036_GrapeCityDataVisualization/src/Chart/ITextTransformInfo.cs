namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Transform info for animated text; _getLerped reports whether interpolation applied, null if
    /// unknown.
    /// </summary>
    public interface ITextTransformInfo : IAnchoredTransformInfo
    {
        string _getText();

        void _setText(string value);

        bool? _getLerped();
    }
}
