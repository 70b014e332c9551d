/*
 * Handler signature for designer tab switches, carrying DesignerTabChangedEventArgs.
 */
namespace GrapeCity.QuaveRen.Design
{
	public delegate void DesignerTabChangedEventHandler(object sender, DesignerTabChangedEventArgs e);
}
