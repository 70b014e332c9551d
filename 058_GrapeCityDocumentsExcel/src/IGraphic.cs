/*
 * Image settings: file name, a stream with its image type, width, height, and aspect-ratio lock.
 */
using System.IO;

namespace GrapeCity.Documents.Excel
{
  public interface IGraphic
  {
    string Filename { get; set;}

    void SetGraphicStream(Stream stream, GrapeCity.Documents.Excel.Drawing.ImageType imageType);

    double Height { get; set; }

    double Width { get; set; }

    bool LockAspectRatio { get; set;}
  }
}
