/*
 * Holds the decoded version, instance, type and length fields of one OfficeArt record header.
 */
namespace GrapeCity.Spreadsheet.IO.Biff8
{
    internal struct OfficeArtRecordHeader
    {
        public byte recVer;
        public ushort recInstance;
        public ushort recType;
        public int recLen;
    }
}
