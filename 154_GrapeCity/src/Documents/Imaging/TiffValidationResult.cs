/*
 * Result codes for checking a TIFF frame: zero means success, and each other member names one
 * check that failed.
 */
namespace GrapeCity.Documents.Imaging
{
    internal enum TiffValidationResult
    {
        /// <summary>
        /// Success stays at zero, and the failure codes count up from one in the order they are
        /// declared.
        /// </summary>
        Success = 0,

        IncompatibleCompressionScheme,

        MissingColorMap,

        MoreThanOneSamplePerPixel,

        NoStripOffsetsOrByteCounts,

        NoTileOffsetsOrByteCounts,

        TileWidthIsNotMultipleOf16,

        UnexpectedBitsPerSample,

        UnexpectedExtraSamples,

        UnsupportedCompressionScheme,

        UnsupportedDifferencingPredictor,

        UnsupportedFillOrder,

        UnsupportedIndexedFormat,

        UnsupportedPhotometricInterpretation,

        UnsupportedRGBFormat,

        ZeroSizedFrameTile,

        ZeroSizedTiffFrame,
    }
}
