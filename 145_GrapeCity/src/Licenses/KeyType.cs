/*
 * Lists the license key kinds: standard, trial, pro and upgrade.
 */
namespace GrapeCity.Licenses
{
    internal enum KeyType
    {
        Standard,
        Trial,
        Pro,
        Upgrade
    }
}
