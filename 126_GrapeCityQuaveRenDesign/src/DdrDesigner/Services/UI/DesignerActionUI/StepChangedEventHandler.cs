/*
 * Signature for handlers of a wizard navigator's StepChanged event.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	public delegate void StepChangedEventHandler(object sender, StepChangedEventArgs args);
}
