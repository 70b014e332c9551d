/*
 * Names license key kinds; Unknown is -1, the others count from 0.
 */
namespace GrapeCity.Licenses {
    internal enum KeyType {
        Unknown = -1, 
        Standard = 0, 
        Trial = 1, 
        Pro = 2, 
        Upgrade = 3 
    }
}
