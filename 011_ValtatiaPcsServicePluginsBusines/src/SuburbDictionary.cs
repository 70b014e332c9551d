/*
 * Provides a dictionary keyed by suburb name plus postcode, using a custom equality comparer.
 * SuburbKey lower-cases and trims the name when it is built. The comparer then matches names and
 * postcodes ordinally, so "  Richmond " and "richmond" with the same postcode find the same entry.
 * Postcodes are compared exactly as given.
 */
using System;
using System.Collections.Generic;

using Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class SuburbDictionary<TValue>: Dictionary<SuburbKey,TValue>
    {

        /// <summary>
        /// Passing the comparer to the base constructor is what makes lookups use name and postcode
        /// values rather than object identity.
        /// </summary>
        public SuburbDictionary() : base(new SuburbKeyComparer())
        {
        }
    }
    public class SuburbKeyComparer : EqualityComparer<SuburbKey>
    {
        public SuburbKeyComparer(): base()
        {
        }

        public override bool Equals (SuburbKey x, SuburbKey y)
        {
            bool returnValue;

            if (object.ReferenceEquals(x, y))
            {
                returnValue = true;
            }
            else if (y == null || x == null)
            {
                returnValue = false;
            }
            else if (string.CompareOrdinal(x.SuburbName ?? string.Empty, y.SuburbName ?? string.Empty) == 0 && string.CompareOrdinal(x.Postcode ?? string.Empty, y.Postcode ?? string.Empty) == 0)
            {
                returnValue = true;
            }
            else
            {
                returnValue = false;
            }

            return returnValue;
        }

        public override int GetHashCode(SuburbKey x)
        {
            int returnValue;
            // Keys with a blank name or postcode all hash to 0; they still compile as equal only
            // when Equals agrees, so this keeps hashing consistent with the null-as-empty rule
            // above.
            if (string.IsNullOrWhiteSpace(x.Postcode) || string.IsNullOrWhiteSpace(x.SuburbName))
            {
                returnValue = 0;
            }
            else
            {
                // Each part is already normalised by SuburbKey, so equal keys produce the same XOR
                // of the two hashes.
                returnValue = x.Postcode.GetHashCode() ^ x.SuburbName.GetHashCode();
            }
            return returnValue;
        }
    }

    public class SuburbKey
    {
        string _SuburbName;
        string _Postcode;


        public string SuburbName
        {
            get {return _SuburbName;}
        }

        public string Postcode
        {
            get { return _Postcode; }
        }

        public SuburbKey(string strSuburbName, string strPostcode)
        {
            // The name must not be null, since ToLower is called on it directly; the postcode is
            // stored untouched and may be null.
            _SuburbName = strSuburbName.ToLower().Trim();
            _Postcode = strPostcode;
        }
    }
}
