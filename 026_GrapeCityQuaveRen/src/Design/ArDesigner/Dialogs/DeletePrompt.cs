using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	/// <summary>
	/// Asks before the section designer deletes controls or sections: lists their names with Yes and
	/// No; "don't display" turns the prompt off (the grid settings page's delete prompt option).
	/// </summary>
	internal sealed class DeletePrompt : Form
	{
		private readonly ListBox _names = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
		private readonly CheckBox _cbDontDisplay = new CheckBox { Dock = DockStyle.Bottom, Text = Resources.DeletePrompt_cbDontDisplayText };

		private DeletePrompt(string[] names)
		{
			Text = Resources.DeletePrompt_Text;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(320, 200);

			var yes = new Button { Text = Resources.DeletePrompt_bnYesText, DialogResult = DialogResult.Yes, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
			var no = new Button { Text = Resources.DeletePrompt_bnNoText, DialogResult = DialogResult.No, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
			var buttons = new Panel { Dock = DockStyle.Bottom, Height = yes.Height + 12 };
			no.Location = new Point(buttons.Width - no.Width - 6, 6);
			yes.Location = new Point(no.Left - yes.Width - 6, 6);
			buttons.Controls.Add(yes);
			buttons.Controls.Add(no);
			_names.Items.AddRange(names);
			Controls.Add(_names);
			Controls.Add(_cbDontDisplay);
			Controls.Add(buttons);
			AcceptButton = yes;
			CancelButton = no;
		}

		/// <summary>
		/// The prompt turned off: the grid settings' delete prompt option cleared (callers that
		/// delete without asking set it for the time of their delete).
		/// </summary>
		public static bool DontDisplay
		{
			get { return !DataDynamics.Globalization.Globals.PromptUser; }
			set { DataDynamics.Globalization.Globals.PromptUser = !value; }
		}

		/// <summary>
		/// Returns true when the user answers No; with the prompt turned off it asks nothing and
		/// returns false.
		/// </summary>
		public static bool CheckIfUserCancelledDeletion(params string[] names)
		{
			if (DontDisplay)
				return false;
			using (var prompt = new DeletePrompt(names))
			{
				var result = prompt.ShowDialog();
				if (prompt._cbDontDisplay.Checked)
					DontDisplay = true;
				return result != DialogResult.Yes;
			}
		}
	}
}
