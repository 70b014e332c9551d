
/*
 * Decides whether two detail values are equal by comparing their keys and then their encoding
 * definitions, and exposes one shared static instance.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _DetailValueEqualityComparer : IEqualityComparer<IDetailValue>
    {
        public static readonly _DetailValueEqualityComparer _detailValueEqualityComparer = new _DetailValueEqualityComparer();

        static readonly _ObjectEqualityComparer<IEncodingDefinition> encodingDefinitionComparer = new _ObjectEqualityComparer<IEncodingDefinition>();
        /// <summary>
        /// Two nulls are equal, exactly one null is unequal and the same instance is equal;
        /// otherwise the keys must match under the data value comparer and the definitions under
        /// the object comparer.
        /// </summary>
        public bool _equalsWith(IDetailValue a, IDetailValue b)
        {
            if (a == null && b == null)
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            if (a == b)
            {
                return true;
            }

            if (_DataValueTypeEqualityComparer._dataValueTypeEqualityComparer._equalsWith(a._key(), b._key()))
            {
                return encodingDefinitionComparer._equalsWith(a._definition(), b._definition());
            }

            return false;
        }
    }
}
