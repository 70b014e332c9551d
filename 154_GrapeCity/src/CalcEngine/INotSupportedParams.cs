namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Marks a function visualizer that takes no parameter values: VisualFunction passes it null
    /// for them (030's sparkline image exporter is one).
    /// </summary>
    public interface INotSupportedParams
    {
    }
}
