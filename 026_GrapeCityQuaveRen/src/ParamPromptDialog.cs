using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Parameter = GrapeCity.QuaveRen.SectionReportModel.Parameter;
using ParameterCollection = GrapeCity.QuaveRen.SectionReportModel.ParameterCollection;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Asks the user for the values of a section report's parameters that prompt
	/// (<see cref="Parameter.PromptUser"/>): one row a parameter with its prompt and an editor for its
	/// type (text, date, check box), filled with the current value. OK writes the values back;
	/// Cancel leaves them.
	/// </summary>
	internal sealed class ParamPromptDialog : Form
	{
		private readonly List<KeyValuePair<Parameter, Control>> _editors = new List<KeyValuePair<Parameter, Control>>();

		public ParamPromptDialog(ParameterCollection parameters)
		{
			Text = "Parameters";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
			foreach (Parameter parameter in parameters)
			{
				if (!parameter.PromptUser)
					continue;
				table.Controls.Add(new System.Windows.Forms.Label { Text = string.IsNullOrEmpty(parameter.Prompt) ? parameter.Key : parameter.Prompt, AutoSize = true, Anchor = AnchorStyles.Left });
				Control editor = CreateEditor(parameter);
				table.Controls.Add(editor);
				_editors.Add(new KeyValuePair<Parameter, Control>(parameter, editor));
			}

			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			table.Controls.Add(buttons);
			table.SetColumnSpan(buttons, 2);
			Controls.Add(table);
			AcceptButton = ok;
			CancelButton = cancel;
			FormClosing += (sender, e) =>
			{
				if (DialogResult == DialogResult.OK)
					ApplyValues();
			};
		}

		private static Control CreateEditor(Parameter parameter)
		{
			switch (parameter.Type)
			{
				case Parameter.DataType.Boolean:
					bool flag;
					return new System.Windows.Forms.CheckBox { Checked = bool.TryParse(parameter.Value, out flag) && flag, AutoSize = true };
				case Parameter.DataType.Date:
					var picker = new DateTimePicker { Width = 200 };
					DateTime date;
					if (DateTime.TryParse(parameter.Value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
						picker.Value = date;
					return picker;
				default:
					return new System.Windows.Forms.TextBox { Text = parameter.Value ?? string.Empty, Width = 200 };
			}
		}

		/// <summary>Writes the edited values to the parameters, in the form each type keeps.</summary>
		internal void ApplyValues()
		{
			foreach (var pair in _editors)
			{
				var checkBox = pair.Value as System.Windows.Forms.CheckBox;
				var picker = pair.Value as DateTimePicker;
				if (checkBox != null)
					pair.Key.Value = checkBox.Checked.ToString();
				else if (picker != null)
					pair.Key.Value = picker.Value.ToString(CultureInfo.CurrentCulture);
				else
					pair.Key.Value = pair.Value.Text;
			}
		}
	}
}
