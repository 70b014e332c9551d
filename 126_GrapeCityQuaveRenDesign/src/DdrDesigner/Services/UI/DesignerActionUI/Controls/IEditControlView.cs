/*
 * Abstracts an edit control: the value it shows, that value's type, its WinForms control, its
 * desired height and an error-state switch.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal interface IEditControlView
	{
		object DisplayedUIValue { get; set; }
		Type DisplayedUIValueType { get; }
		Control Control { get; }
		int DesiredHeight { get; }
		void SetErrorState(bool errorOccured);
	}
}
