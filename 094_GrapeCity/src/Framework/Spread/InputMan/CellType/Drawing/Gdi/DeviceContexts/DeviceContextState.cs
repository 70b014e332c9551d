/*
 * Wraps a single integer device-context state value, which is fixed when the object is
 * constructed.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts
{
    internal sealed class DeviceContextState
    {
        internal readonly int State;

        internal DeviceContextState(int state)
        {
            this.State = state;
        }
    }
}
