namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The shadow format of a shape (implemented by ShadowEffect): the members its IShadowFormat region
    /// holds.
    /// </summary>
    public interface IShadowFormat
    {
        IColorFormat Fill { get; }

        bool Obscured { get; set; }

        double Blur { get; set; }

        double OffsetX { get; set; }

        double OffsetY { get; set; }

        bool RotateWithShape { get; set; }

        double Size { get; set; }

        ShadowStyle Style { get; set; }

        double Transparency { get; set; }

        ShadowType Type { get; set; }

        bool Visible { get; set; }
    }
}
