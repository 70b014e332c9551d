/*
 * Abstract base for logged operations, each supplying a Description and an IsSame comparison.
 */
using System.Xml.Serialization;

using GrapeCity.Documents.Common;
using GrapeCity.Documents.Common.Serialization;


namespace GrapeCity.Documents.Pdf.Log
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [ClassSerialization(true)]
    public abstract class OperationBase
    {
        internal bool Applied = false;

        /// <summary>
        /// Two nulls match and a single null never does; otherwise the instance override decides.
        /// </summary>
        public static bool IsSame(OperationBase v1, OperationBase v2)
        {
            if (v1 == null)
            {
                return v2 == null;
            }
            else
            {
                return v2 == null ? false : v1.IsSame(v2);
            }
        }

        public abstract string Description { get; }

        public virtual bool IsSame(OperationBase other)
        {
            // Requires an identical runtime type; overrides call this first and then add their own
            // field checks.
            return (other != null) && (GetType() == other.GetType());
        }
    }
}
