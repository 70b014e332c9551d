namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The glow format of a shape (implemented by GlowEffect): the members its IGlowFormat region holds.
    /// </summary>
    public interface IGlowFormat
    {
        IColorFormat Color { get; }

        double Radius { get; set; }

        double Transparency { get; set; }
    }
}
