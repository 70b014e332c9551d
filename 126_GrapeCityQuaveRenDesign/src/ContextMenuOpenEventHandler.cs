/*
 * Handler signature for context menu opening events, carrying ContextMenuOpenArgs.
 */
namespace GrapeCity.QuaveRen.Design
{
	public delegate void ContextMenuOpenEventHandler(object sender, ContextMenuOpenArgs e);
}
