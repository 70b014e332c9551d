/*
 * Codes hash algorithm identifiers, with Undefined as zero. The values skip 8, 10 and 11, so those
 * integers cast to no named member.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum CryptographicAlgorithmSid
    {
        Undefined = 0,
        MD2 = 1,
        MD4 = 2,
        MD5 = 3,
        SHA_1 = 4,
        MAC = 5,
        RIPEMD = 6,
        RIMEMD_160 = 7,
        HMAC = 9,
        SHA_256 = 12,
        SHA_384 = 13,
        SHA_512 = 14,
    }
#pragma warning restore 1591
}
