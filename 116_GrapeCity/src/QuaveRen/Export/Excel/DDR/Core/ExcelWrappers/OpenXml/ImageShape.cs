/*
 * Places an image on a cell range and exposes what a drawing part needs: zero-based anchors, data,
 * CRC, part type and autosize. The image bytes go through a shared ImageTable. The SharpCells
 * ImageShape yields an index into it, and Data, Crc, Type and AutoSize are read from that table
 * entry. Equality and hashing use only the four anchor values.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml.Packaging;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
    internal sealed class ImageShape : CellRange, IImageShape
    {
        /// <summary>
        /// Only Bmp, Emf, Jpg and Png are mapped; the ImagePartType indexer throws
        /// KeyNotFoundException for any other type.
        /// </summary>
        private static readonly Dictionary<UniqueImage.PictureType, PartTypeInfo> ImageTypeMap = new Dictionary<UniqueImage.PictureType, PartTypeInfo>
        {
            {UniqueImage.PictureType.Bmp, DocumentFormat.OpenXml.Packaging.ImagePartType.Bmp},
            {UniqueImage.PictureType.Emf, DocumentFormat.OpenXml.Packaging.ImagePartType.Emf},
            {UniqueImage.PictureType.Jpg, DocumentFormat.OpenXml.Packaging.ImagePartType.Jpeg},
            {UniqueImage.PictureType.Png, DocumentFormat.OpenXml.Packaging.ImagePartType.Png}
        };

        private readonly UniqueImage _uniqueImage;
        private readonly GrapeCity.SharpCells.Implementation.ImageShape _imageShape;

        public ImageShape(byte[] imageData, int startRowNumber, int startColumnNumber, int endRowNumber,
            int endColumnNumber, bool autoSize, ImageTable imageTable) : base(startRowNumber, startColumnNumber,
            endRowNumber, endColumnNumber)
        {
            _imageShape = new GrapeCity.SharpCells.Implementation.ImageShape(imageData, imageTable, autoSize);
            _uniqueImage = imageTable[_imageShape.ImageIndex];
        }

        /// <summary>
        /// Start numbers are 1-based and shifted down by one, while end numbers pass through
        /// unchanged: columns 2 to 4 give FromColumnId 1 and ToColumnId 4.
        /// </summary>
        public int FromColumnId => StartColumnNumber - 1;
        public int FromRowId => StartRowNumber - 1;
        public int ToColumnId => EndColumnNumber;
        public int ToRowId => EndRowNumber;
        public byte[] Data => _uniqueImage.Data;
        public ImageCrc Crc => _uniqueImage.Crc;
        public PartTypeInfo ImagePartType => ImageTypeMap[_uniqueImage.Type];
        public bool AutoSize => _uniqueImage.AutoSize;

        public override bool Equals(object obj)
        {
            return obj is ImageShape imageShape && Equals(imageShape);
        }

        private bool Equals(IShape other)
        {
            return FromRowId == other.FromRowId &&
                   FromColumnId == other.FromColumnId &&
                   ToRowId == other.ToRowId &&
                   ToColumnId == other.ToColumnId;
        }

        public override int GetHashCode()
        {
            // Each anchor contributes its low 8 bits to one byte: anchors 1, 2, 3, 4 give
            // 0x04030201, and anchors differing by multiples of 256 hash alike.
            var hashFromRow = FromRowId & 0xFF;
            var hashFromColumn = (FromColumnId & 0xFF) << 8;
            var hashToRow = (ToRowId & 0xFF) << 16;
            var hashToColumn = (ToColumnId & 0xFF) << 24;
            return hashFromRow + hashFromColumn + hashToRow + hashToColumn;
        }
    }
}
