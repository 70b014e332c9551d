/*
 * Abstract base for serialization contexts: each keeps the parent it was built from, and
 * subclasses supply the storage that holds records no serializer recognized.
 */
using System.ComponentModel;

namespace GrapeCity.SharpCells.Implementation.Biff
{
    [EditorBrowsable( EditorBrowsableState.Never )]
    public abstract class Context
    {
        private Context parent;

        public abstract StorageOfUnrecognizedRecords Storage
        {
            get;
        }

        public Context ( Context parent )
        {
            this.parent = parent;
        }

        public Context Parent
        {
            get
            {
                return parent;
            }
        }
    }
}
