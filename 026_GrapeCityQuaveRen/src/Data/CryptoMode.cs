/*
 * Chooses between the Rijndael and TripleDes ciphers by enum value.
 */
namespace GrapeCity.QuaveRen.Data
{
    internal enum CryptoMode
    {
        Rijndael,
        TripleDes,
    }
}
