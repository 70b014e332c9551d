/*
 * Handler signature for leaving edit mode, carrying EditModeExitEventArgs.
 */
namespace GrapeCity.QuaveRen.Design
{
	public delegate void EditModeExitEventHandler(object sender, EditModeExitEventArgs e);
}
