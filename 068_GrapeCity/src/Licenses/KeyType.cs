/*
 * Enumerates the kinds a key can have.
 */
using System.Security.Cryptography;

namespace GrapeCity.Licenses
{
    enum KeyType
    {
        /// <summary>
        /// Standard, not Unknown, is the zero default.
        /// </summary>
        Unknown = -1,
        Standard,
        Trial,
        Pro,
        Upgrade
    }
}
