/*
 * Lists license key kinds; Unknown is -1, so Standard is 0.
 */
namespace GrapeCity.Licenses
{
    internal enum KeyType
    {
        Unknown = -1,
        Standard,
        Trial,
        Pro,
        Upgrade,
    }
}
