using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
	/// <summary>
	/// The layout of the chart designer's small value dialogs (BevelDialog, MarkerDialog, FillDialog; written with them): one column of
	/// choices and labelled fields over OK and Cancel. OK runs the dialog's own handler; Cancel closes it.
	/// </summary>
	internal static class ChartDialogLayout
	{
		public static RadioButton AddRadio(Form form, string name, string text)
			=> Add(form, new RadioButton { Name = name, Text = text, AutoSize = true });

		public static T AddField<T>(Form form, string label, T field) where T : Control
		{
			var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(16, 0, 0, 0) };
			row.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
			row.Controls.Add(field);
			Add(form, row);
			return field;
		}

		public static NumericUpDown AddNumber(Form form, string name, string label, decimal minimum, decimal maximum)
			=> AddField(form, label, new NumericUpDown { Name = name, Minimum = minimum, Maximum = maximum, DecimalPlaces = 2, Increment = 0.25m });

		/// <summary>A button showing a colour; a click picks another in the colour dialog.</summary>
		public static Button AddColor(Form form, string name, string label)
		{
			var button = AddField(form, label, new Button { Name = name, BackColor = Color.White, Width = 48 });
			button.Click += delegate
			{
				using (var dialog = new ColorDialog { Color = button.BackColor, FullOpen = true })
				{
					if (dialog.ShowDialog(form) == DialogResult.OK)
						button.BackColor = dialog.Color;
				}
			};
			return button;
		}

		public static void AddButtons(Form form, string ok, string cancel, EventHandler okClick)
		{
			var buttonOK = new Button { Name = "buttonOK", Text = ok };
			var buttonCancel = new Button { Name = "buttonCancel", Text = cancel, DialogResult = DialogResult.Cancel };
			buttonOK.Click += okClick;
			var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Bottom, Padding = new Padding(8) };
			buttons.Controls.Add(buttonCancel);
			buttons.Controls.Add(buttonOK);
			form.Controls.Add(buttons);
			form.AcceptButton = buttonOK;
			form.CancelButton = buttonCancel;
		}

		private static T Add<T>(Form form, T control) where T : Control
		{
			var column = form.Controls["column"] as FlowLayoutPanel;
			if (column == null)
			{
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MaximizeBox = form.MinimizeBox = false;
				form.ShowInTaskbar = false;
				form.StartPosition = FormStartPosition.CenterParent;
				form.AutoSize = true;
				form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				column = new FlowLayoutPanel { Name = "column", FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
				form.Controls.Add(column);
			}
			column.Controls.Add(control);
			return control;
		}
	}
}
