/*
 * Turns an exception into an error message string.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal interface IErrorMessageProvider
	{
		string GetErrorMessage(Exception ex);
	}
}
