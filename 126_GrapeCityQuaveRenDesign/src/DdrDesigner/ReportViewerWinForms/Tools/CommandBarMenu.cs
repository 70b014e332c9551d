/*
 * A menu entry among the command bar items: it owns a list of child items that ToolbarBuilder
 * fills and sorts, and it declares a DropDown event.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools
{
	using System.Collections.Generic;
#pragma warning disable S3881 // "IDisposable" should be implemented correctly
	internal sealed class CommandBarMenu : CommandBarItem
	{
		public event global::System.EventHandler DropDown;

		public CommandBarMenu(string text)
			: base(text)
		{
			Items = new List<CommandBarItem>();
		}

		public List<CommandBarItem> Items { get; private set; }
	}
}
