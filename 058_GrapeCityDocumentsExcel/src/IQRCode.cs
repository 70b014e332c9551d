namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a QR code.
/// </summary>
public interface IQRCode : IBarcode
{
    /// <summary>
    /// Gets the error correction level.
    /// </summary>
    ErrorCorrectionLevel ErrorCorrectionLevel { get; }

    /// <summary>
    /// Gets the model specification for the barcode.
    /// Possible values are 1 or 2.
    /// </summary>
    int Model { get; }

    /// <summary>
    /// Gets the version for the barcode. Possible values are 0..40.
    /// </summary>
    int Version { get; }

    /// <summary>
    /// Gets the optional mask specification for manipulating the barcode with a mask pattern.
    /// </summary>
    int Mask { get; }

    /// <summary>
    /// Gets whether the barcode is one of a series of connected barcodes.
    /// </summary>
    bool Connection { get; }

    /// <summary>
    /// Gets the number for the barcode in the series (if Connection is TRUE).
    /// </summary>
    int ConnectionNo { get; }

    /// <summary>
    /// Gets the character that is used to signify the start of the barcode data.
    /// </summary>
    string CharCode { get; }

    /// <summary>
    /// Gets the character set of the barcode.
    /// </summary>
    string CharSet { get; }
}
