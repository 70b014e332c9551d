/*
 * Holds one integer state value, fixed at construction and read-only afterwards.
 */
namespace C1.Framework.Drawing.Gdi.DeviceContexts
{
	internal sealed class DeviceContextState
	{
		internal readonly int StateValue;

		internal DeviceContextState(int value)
		{
			this.StateValue = value;
		}
	}
}
