namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Services
{
    /// <summary>
    /// Theme list item: the theme's id, title, main colors and font families, as the resources
    /// service lists them for the designer.
    /// </summary>
    public interface IThemeInfo
    {
        string Id { get; set; }

        string Title { get; set; }

        string Dark1 { get; set; }

        string Dark2 { get; set; }

        string Light1 { get; set; }

        string Light2 { get; set; }

        string Accent1 { get; set; }

        string Accent2 { get; set; }

        string Accent3 { get; set; }

        string Accent4 { get; set; }

        string Accent5 { get; set; }

        string Accent6 { get; set; }

        string MajorFontFamily { get; set; }

        string MinorFontFamily { get; set; }
    }
}
