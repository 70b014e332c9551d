/*
 * Maps a designer CommandID to the list of CommandBarItem entries that make up its context menu.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools
{
	internal interface ICommandBarManager
	{
		IList<CommandBarItem> GetContextMenu(CommandID commandId);
	}
}
