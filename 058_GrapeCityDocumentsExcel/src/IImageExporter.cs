/*
 * Renders a source to an image file or stream, saves a CellRange4 as an image, and measures an
 * image as a pair of doubles.
 */
using System;
using System.IO;

namespace GrapeCity.Documents.Excel
{
    internal interface IImageExporter
    {
        void ToImage(string path, object source, object options);
        void ToImage(Stream stream, object imageType, object source, object options);
        void SaveRangeToImage(Stream stream, string imageType, CellRange4 range, bool flag);
        Tuple<double, double> MeasureImage(string path);
        Tuple<double, double> MeasureImage(Stream stream);
    }
}
