/*
 * Enumerates two selectable symmetric ciphers.
 */
using System.Security.Cryptography;

namespace GrapeCity.QuaveRen.Data
{
    internal enum CryptoMode
    {
        /// <summary>
        /// Value zero, so default(CryptoMode) is Rijndael.
        /// </summary>
        Rijndael,
        TripleDes
    }
}
