namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The reflection format of a shape (implemented by ReflectionEffect): the members its
    /// IReflectionFormat region holds.
    /// </summary>
    public interface IReflectionFormat
    {
        float Blur { get; set; }

        float Offset { get; set; }

        float Size { get; set; }

        float Transparency { get; set; }
    }
}
