/*
 * Shows a modal dialog for editing a CharBoxBorderInfo through an embedded CharBoxBorderUI. Start
 * loads the incoming value into the UI, using a fresh CharBoxBorderInfo when it is null, before
 * the base start runs. On OK, the UI's value is copied back to Value only when DialogResult is OK.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	internal class CharBoxBorderDialog : FormUIDialog
	{
		private CharBoxBorderUI _previewControl;

		public CharBoxBorderDialog(CharBoxBorderEditor editor)
			: base()
		{
			InitializeComponent();
			Text = SR.GetString("CharBoxBorderDialog.Text");
		}

		public CharBoxBorderDialog()
			: this(null)
		{
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The values 100 and 101 put the OK and No buttons after the preview control, which
			// has TabIndex 2, in tab order.
			OkButton.TabIndex = 100;
			NoButton.TabIndex = 101;
		}

		private void InitializeComponent()
		{
			_previewControl = new CharBoxBorderUI(null);
			SuspendLayout();
			// 
			// _previewControl
			// 
			_previewControl.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom);
			_previewControl.Location = new Point(12, 12);
			_previewControl.Name = "_previewControl";
			_previewControl.Size = new Size(498, 290);
			_previewControl.TabIndex = 2;
			// 
			// CharBoxBorderDialog
			// 
			AutoScaleDimensions = new SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			ClientSize = new Size(518, 343);
			Controls.Add(_previewControl);
			Name = "CharBoxBorderDialog";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "CharBoxBorderDialog";
			Controls.SetChildIndex(_previewControl, 0);
			ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_previewControl != null)
				{
					_previewControl.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		public override void Start(ITypeDescriptorContext context, IWindowsFormsEditorService editorService, object value)
		{
			if (value == null)
			{
				value = new CharBoxBorderInfo();
			}

			// The "as" cast gives the UI null when value is not a CharBoxBorderInfo.
			_previewControl.Value = value as CharBoxBorderInfo;
			base.Start(context, editorService, value);
		}

		internal override void OnOkButtonClick()
		{
			base.OnOkButtonClick();
			if (DialogResult == System.Windows.Forms.DialogResult.OK)
			{
				Value = _previewControl.Value;
			}
		}
	}
}
