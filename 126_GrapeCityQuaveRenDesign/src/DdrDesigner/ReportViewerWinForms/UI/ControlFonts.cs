using System;
using System.Drawing;
using GrapeCity.QuaveRen.Viewer.Win;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Common fonts.
	/// </summary>
	public class ControlFonts :  IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ControlFonts"/> class.
		/// </summary>
		public ControlFonts()
		{
			// TitleBar is sized from Dialog, so Dialog must be set first; e.g. a 9 pt dialog font
			// gives an 11 pt bold title bar.
			this.Dialog = DefaultFontFactory.DefaultWinFormsFont;
			this.TitleBar = DefaultFontFactory.GetDefaultWinFormsFont(Dialog.Size + 2F, FontStyle.Bold);
			// The other fonts use fixed point sizes, so they do not follow the size of the dialog
			// font.
			this.ListHeader = DefaultFontFactory.GetDefaultWinFormsFont(8F, FontStyle.Regular);
			this.ListItem = DefaultFontFactory.GetDefaultWinFormsFont(7F, FontStyle.Regular);
			this.PageListItemTitle = DefaultFontFactory.GetDefaultWinFormsFont(10F, FontStyle.Regular);
			this.PageListItemSubtitle = DefaultFontFactory.GetDefaultWinFormsFont(7F, FontStyle.Regular);
			this.Tooltip = DefaultFontFactory.GetDefaultWinFormsFont(9F, FontStyle.Regular);
		}

		/// <summary>
		/// Gets the dialog font.
		/// </summary>
		/// <value>
		/// The dialog font.
		/// </value>
		public Font Dialog { get; }

		/// <summary>
		/// Gets the title bar font.
		/// </summary>
		/// <value>
		/// The title bar font.
		/// </value>
		public Font TitleBar { get; }

		/// <summary>
		/// Gets the list item font.
		/// </summary>
		/// <value>
		/// The list item font.
		/// </value>
		public Font ListItem { get; }

		/// <summary>
		/// Gets the list header font.
		/// </summary>
		/// <value>
		/// The list header font.
		/// </value>
		public Font ListHeader { get; }

		/// <summary>
		/// Gets the page list item title font.
		/// </summary>
		/// <value>
		/// The page list item title font.
		/// </value>
		public Font PageListItemTitle { get; }

		/// <summary>
		/// Gets the page list item subtitle font.
		/// </summary>
		/// <value>
		/// The page list item subtitle font.
		/// </value>
		public Font PageListItemSubtitle { get; }

		/// <summary>
		/// Gets the tooltip font.
		/// </summary>
		/// <value>
		/// The tooltip font.
		/// </value>
		public Font Tooltip { get; }

		/// <summary>
		/// Releases the fonts.
		/// </summary>
		public void Dispose()
		{
			// Disposes every font, including Dialog, which comes from DefaultFontFactory; fonts
			// taken from this instance cannot be used once it is disposed.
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
