/*
 * Handler signature for pending layout changes, carrying LayoutChangingArgs.
 */
namespace GrapeCity.QuaveRen.Design
{
	public delegate void LayoutChangingEventHandler(object sender, LayoutChangingArgs e);
}
