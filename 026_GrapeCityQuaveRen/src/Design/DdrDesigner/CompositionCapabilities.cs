/*
 * Holds two read-only flags: whether something can be accepted and whether other formats are
 * supported. It converts implicitly to bool using only the accept flag, so it can be tested
 * directly in conditions.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
    public struct CompositionCapabilities
    {
        readonly bool canAccept;
        readonly bool supportsOthersFormats;

        /// <summary>
        /// The one-argument form sets SupportsOtherFormats to true.
        /// </summary>
        public CompositionCapabilities(bool canAccept) : this(canAccept, true)
        {
        }

        public CompositionCapabilities(bool canAccept, bool supportsOthersFormats)
        {
            this.canAccept = canAccept;
            this.supportsOthersFormats = supportsOthersFormats;
        }

        public bool CanAccept => canAccept;

        public bool SupportsOtherFormats => supportsOthersFormats;

        public static implicit operator bool(CompositionCapabilities capabilties)
        {
            return capabilties.CanAccept;
        }
    }
}
