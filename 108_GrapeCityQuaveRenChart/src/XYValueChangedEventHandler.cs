/*
 * Handler signature for events that pass their sender and an XYVAlueChangedEventArgs.
 */
namespace GrapeCity.QuaveRen.Chart
{
	public delegate void XYValueChangedEventHandler(object sender, XYVAlueChangedEventArgs e);
}
