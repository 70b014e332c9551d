/*
 * Handler signature for entering edit mode, carrying EditModeEnteringEventArgs.
 */
namespace GrapeCity.QuaveRen.Design
{
	public delegate void EditModeEnteringEventHandler(object sender, EditModeEnteringEventArgs e);
}
