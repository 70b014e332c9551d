/*
 * Supported barcode symbologies, numbered from 1 with no zero member, so default(Symbology)
 * matches no named value.
 */
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode
{
    [DoNotObfuscateType]
    internal enum Symbology
    {
        Ansi39 = 1,
        Ansi39x,
        Code2of5,
        Code2of5Interleaved,
        Matrix2of5,
        Code39,
        Code39Extended,
        Code128A,
        Code128B,
        Code128C,
        Code128Auto,
        Code93,
        Code93Extended,
        MsiPlessey,
        Postnet,
        Codabar,
        Ean8,
        Ean13,
        UpcA,
        UpcE,
        UPC_E1,
        RoyalMail4Scc,
        UccEan128,
        QRCode,
        Code49,
        JapanesePostal,
        PDF417,
        Ean128Fnc1,
        RSS14,
        RSS14Truncated,
        RSS14Stacked,
        RSS14StackedOmnidirectional,
        RSSExpanded,
        RSSExpandedStacked,
        RSSLimited,
        DataMatrix,
        MicroPDF417,
        MicroQRCode,
        MaxiCode,
        /// <summary>
        /// The numbering jumps here: MaxiCode is 39 and IntelligentMail is 64, so 40 to 63 are
        /// unused; the members after it continue to IntelligentMailPackage at 79.
        /// </summary>
        IntelligentMail = 64,
        ITF14,
        Code11,
        SSCC18,
        Telepen,
        Pharmacode,
        PZN,
        HIBCCode128,
        HIBCCode39,
        ISBN,
        ISSN,
        ISMN,
        IATA2of5,
        BC412,
        Plessey,
        IntelligentMailPackage,
    }
}
