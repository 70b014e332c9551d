/*
 * An image shape that spans a cell range and carries its bytes, an ImageCrc, its OpenXml part type
 * and an AutoSize flag.
 */
using DocumentFormat.OpenXml.Packaging;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface IImageShape: IShape, ICellRange
    {
        byte[] Data { get; }

        ImageCrc Crc { get; }

        PartTypeInfo ImagePartType { get; }

        bool AutoSize { get; }

    }
}
