/*
 * Activation states, hidden from IntelliSense, whose explicit values rise from None at 0 to Valid
 * at 10, with gaps between them.
 */
using System.ComponentModel;

namespace GrapeCity.Common.SA3
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum ActivationState
    {
        None = 0,
        Invalid = 1,
        Expired = 2,
        GracePeriod = 5,
        Valid = 10
    }
}
