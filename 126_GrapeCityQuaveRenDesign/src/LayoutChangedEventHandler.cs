/*
 * Handler signature for completed layout changes, carrying LayoutChangedArgs.
 */
namespace GrapeCity.QuaveRen.Design
{
	public delegate void LayoutChangedEventHandler(object sender, LayoutChangedArgs e);
}
