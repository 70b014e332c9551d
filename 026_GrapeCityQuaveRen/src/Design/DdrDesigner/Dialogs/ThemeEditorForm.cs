using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor;
using Theme = GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Theme;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs
{
	/// <summary>
	/// The dialog of the report themes page: the theme editor with OK and Cancel.
	/// </summary>
	internal sealed class ThemeEditorForm : Form
	{
		private readonly ThemeEditor _editor;

		public ThemeEditorForm(IServiceProvider serviceProvider)
		{
			_editor = new ThemeEditor(serviceProvider) { Dock = DockStyle.Fill };
			var ok = new Button { Text = CommonResources.OK, DialogResult = DialogResult.OK, Anchor = AnchorStyles.Top | AnchorStyles.Right };
			var cancel = new Button { Text = CommonResources.Cancel, DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Top | AnchorStyles.Right };
			var buttons = new Panel { Dock = DockStyle.Bottom, Height = ok.Height + 16 };
			cancel.Location = new System.Drawing.Point(buttons.Width - cancel.Width - 8, 8);
			ok.Location = new System.Drawing.Point(cancel.Left - ok.Width - 8, 8);
			buttons.Controls.Add(ok);
			buttons.Controls.Add(cancel);
			Controls.Add(_editor);
			Controls.Add(buttons);
			Text = CommonResources.ThemeEditorFormText;
			AcceptButton = ok;
			CancelButton = cancel;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;
			Size = new System.Drawing.Size(640, 520);
		}

		/// <summary>
		/// The edited theme; setting it loads the editors and clears their changes.
		/// </summary>
		public Theme Theme
		{
			get { return _editor.Theme; }
			set { _editor.Theme = value; }
		}

		/// <summary>
		/// True once any editor changed the theme.
		/// </summary>
		public bool IsDirty => _editor.IsDirty;
	}
}
