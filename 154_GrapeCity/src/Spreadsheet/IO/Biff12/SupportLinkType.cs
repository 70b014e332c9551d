/*
 * Lists the kinds of supporting link a BIFF12 reference can use, with Unknown as the catch-all.
 */
namespace GrapeCity.Spreadsheet.IO.Biff12
{
    internal enum SupportLinkType
    {
        SelfReferencing,
        SameSheetReferencing,
        AddinReferencing,
        ExternalLinkReferencing,
        PlaceholderName,
        ExternSheet,
        Unknown
    }
}
