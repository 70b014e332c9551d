/*
 * Creates the fixed set of sans-serif UI fonts once, in the constructor, and releases all seven in
 * Dispose. The getters hand out the same instances, so a caller disposing one would break every
 * other user of it.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	public class ControlFonts : IDisposable
	{
		public ControlFonts()
		{
			Dialog = new Font(FontFamily.GenericSansSerif, 9f);
			// Uses the same family as Dialog, two points larger (11 pt) and bold.
			TitleBar = new Font(Dialog.FontFamily, Dialog.Size + 2f, FontStyle.Bold);
			ListHeader = new Font(FontFamily.GenericSansSerif, 8f);
			ListItem = new Font(ListHeader.FontFamily, 7f);
			PageListItemTitle = new Font(FontFamily.GenericSansSerif, 10f);
			PageListItemSubtitle = new Font(FontFamily.GenericSansSerif, 7f);
			Tooltip = new Font(FontFamily.GenericSansSerif, 8f);
		}

		public Font Dialog { get; }

		public Font TitleBar { get; }

		public Font ListItem { get; }

		public Font ListHeader { get; }

		public Font PageListItemTitle { get; }

		public Font PageListItemSubtitle { get; }

		public Font Tooltip { get; }

		public void Dispose()
		{
			TitleBar?.Dispose();
			Dialog?.Dispose();
			ListItem?.Dispose();
			ListHeader?.Dispose();
			PageListItemTitle?.Dispose();
			PageListItemSubtitle?.Dispose();
			Tooltip?.Dispose();
		}
	}
}
