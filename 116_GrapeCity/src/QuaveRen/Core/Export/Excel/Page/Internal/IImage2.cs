using DocumentFormat.OpenXml.Packaging;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Abstraction for OpenXML shape object
    /// </summary>
    internal interface IImage2 : IShape
    {
        /// <summary>
        /// Crc identifies the image data and part type.
        /// </summary>
        byte[] Data { get; }
        ImageCrc Crc { get; }
        PartTypeInfo ImagePartType { get; }
        /// <summary>
        /// AutoSize tells whether the image sets its own size.
        /// </summary>
        bool AutoSize { get; }
    }
}
