/*
 * Names the symmetric cipher of an encrypted OpenXML package, with Unknown for any other.
 */
namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    internal enum CipherAlgorithm
    {
        Aes,
        Rc2,
        Rc4,
        Des,
        DesX,
        TrippleDes,
        TrippleDes112,
        Unknown,
    }
}
