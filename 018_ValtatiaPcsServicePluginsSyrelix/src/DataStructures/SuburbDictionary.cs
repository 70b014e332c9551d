/*
 * Provides a dictionary keyed by suburb name plus postcode, where keys are compared by value
 * through a custom comparer rather than by reference. SuburbKey normalises the name when it is
 * built, so the comparer can use plain string equality.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.Syrelix.DataStructures;

public class SuburbDictionary<TValue> : Dictionary<SuburbKey, TValue>
{
    public SuburbDictionary() : base(new SuburbKeyComparer()) { }
}

public class SuburbKeyComparer : EqualityComparer<SuburbKey>
{
    public override bool Equals(SuburbKey x, SuburbKey y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }
        else if (x == null || y == null)
        {
            return false;
        }
        else
        {
            // Names are already lower-cased and trimmed by SuburbKey, so " Bondi " and "BONDI"
            // with postcode "2026" match, while postcodes must be identical.
            return x.SuburbName == y.SuburbName && x.Postcode == y.Postcode;
        }
    }
    
    // If Equals() returns true for a pair of objects 
    // then GetHashCode() must return the same value for these objects.
    public override int GetHashCode(SuburbKey x)
    {
        // Keys with a blank name or postcode all hash to 0, which stays consistent with Equals
        // because equal keys share both strings.
        return string.IsNullOrWhiteSpace(x.Postcode) || string.IsNullOrWhiteSpace(x.SuburbName) ? 0 : x.Postcode.GetHashCode() ^ x.SuburbName.GetHashCode();
    }
}

public class SuburbKey
{
    public SuburbKey(string strSuburbName, string strPostcode)
    {
        SuburbName = strSuburbName.ToLower().Trim();
        Postcode = strPostcode;
    }

    public string SuburbName { get; }
    public string Postcode { get; }
}
