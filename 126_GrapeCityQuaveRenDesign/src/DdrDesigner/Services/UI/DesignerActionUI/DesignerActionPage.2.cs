/*
 * Declares the smart panel's completion event delegate and enums for its accepted or canceled
 * result and its display style.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	internal delegate void SmartPanelCompletedEventHandler(object sender, SmartPanelCompletedEventArgs e);

	internal enum SmartPanelResult
	{
		Canceled,
		Accepted
	}

	internal enum SmartPanelStyle
	{
		Default,
		DocumentView
	}
}
