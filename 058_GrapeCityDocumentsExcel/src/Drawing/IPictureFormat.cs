/*
 * Image settings of a picture: brightness, contrast, color type and transparency. Cropping is
 * available both as four edge values and through ICrop. The raw bytes are in Fill, with a
 * read-only Url and ImageType beside a settable Reference.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IPictureFormat
    {
        double Brightness { get; set; }
        PictureColorType ColorType { get; set; }
        double Contrast { get; set; }
        ICrop Crop { get; }
        double CropBottom { get; set; }
        double CropLeft { get; set; }
        double CropRight { get; set; }
        double CropTop { get; set; }
        byte[] Fill { get; set; }
        ImageType Type { get; }
        double Transparency { get; set; }
        bool TransparentBackground { get; set; }
        string Url { get; }
        string Reference { get; set; }
    }
}
