using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.C1SuperTooltip.Design
{
	/// <summary>
	/// The editor's Html page: the tooltip text as markup in an HtmlTextBox. The box is filled from the editor
	/// when the page is selected, and each change is written back to the editor's text (its preview).
	/// </summary>
	[ToolboxItem(false)]
	internal class PlainHtmlTemplate : UserControl
	{
		private readonly HtmlTextBox textBox;
		private TooltipBaseEditorForm _form;
		private bool _loading;

		public PlainHtmlTemplate()
		{
			textBox = new HtmlTextBox { Multiline = true, ScrollBars = ScrollBars.Both, AcceptsReturn = true, AcceptsTab = true, Dock = DockStyle.Fill };
			textBox.TextChanged += TextBox_TextChanged;
			Controls.Add(textBox);
		}

		internal void InitTemplate(TooltipBaseEditorForm form)
		{
			_form = form;
		}

		internal void TabSelected()
		{
			_loading = true;
			textBox.Text = (string)_form.EditValue;
			_loading = false;
		}

		private void TextBox_TextChanged(object sender, EventArgs e)
		{
			if (!_loading && _form != null)
				_form.EditValue = textBox.Text;
		}
	}
}
