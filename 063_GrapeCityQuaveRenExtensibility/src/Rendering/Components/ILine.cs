namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents a line for rendering: it runs from its Left/Top corner over its Width and Height,
    /// either of which may be negative.
    /// </summary>
    public interface ILine : IReportItem
    {
    }
}
