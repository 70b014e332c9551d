/*
 * Compares two value options by their type and then by their numeric value, using the shared
 * number comparer for the value. Two nulls are equal and one null is not, and a shared instance is
 * kept in a static field.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ValueOptionEqualityComparer : IEqualityComparer<IValueOption>
    {
        public bool _equalsWith(
            IValueOption a, 
            IValueOption b)
        {
            if (ReferenceEquals(null, a))
            {
                if (ReferenceEquals(null, b))
                {
                    return true;
                }

                return false;
            }

            if (ReferenceEquals(null, b))
            {
                return false;
            }

            // A type mismatch settles the answer before the values are looked at.
            if (a.type != b.type)
            {
                return false;
            }

            if (false == _NumberEqualityComparer._numberEqualityComparer._equalsWith(a.value, b.value))
            {
                return false;
            }

            return true;
        }

        public static readonly _ValueOptionEqualityComparer _defaultEqualityComparer = new _ValueOptionEqualityComparer();
    }
}
