/*
 * Lets a page enable or disable the accept button.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	internal interface IDesignerActionStateControl
	{
		void SetAcceptButtonState( bool enabled );
	}
}
