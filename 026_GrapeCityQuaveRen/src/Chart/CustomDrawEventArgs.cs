using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Describes custom draw <see cref="Graphics" />.
	/// </summary>
	public sealed class CustomDrawEventArgs : System.EventArgs
	{
		public CustomDrawEventArgs()
		{

		}
	}
}
