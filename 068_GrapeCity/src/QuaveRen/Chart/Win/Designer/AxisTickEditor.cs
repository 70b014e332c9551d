using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;
using GrapeCity.QuaveRen.Chart.Win.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win.Designer
{
	/// <summary>
	/// Edits one tick mark set of an axis (major or minor): whether it shows, its step and length,
	/// the tick line and the grid line. Edits go straight to the Tick given to InitFromTickInfo.
	/// </summary>
	internal sealed class AxisTickEditor : UserControl
	{
		private readonly CheckBox cbVisible = new CheckBox();
		private readonly Label label1 = new Label();
		private readonly Label label2 = new Label();
		private readonly Label label3 = new Label();
		private readonly Label label5 = new Label();
		private readonly FlatNumericUpDown nudStep = new FlatNumericUpDown();
		private readonly FlatNumericUpDown nudLength = new FlatNumericUpDown();
		private readonly ToolBarLineStyle tbarLine = new ToolBarLineStyle();
		private readonly ToolBarLineStyle tbarGridLine = new ToolBarLineStyle();
		private Tick tick;
		private bool loading;

		public AxisTickEditor()
		{
			cbVisible.Text = strings.AxisTickEditor_cbVisible;
			label1.Text = strings.AxisTickEditor_label1;
			label2.Text = strings.AxisTickEditor_label2;
			label3.Text = strings.AxisTickEditor_label3;
			label5.Text = strings.AxisTickEditor_label5;

			nudStep.DecimalPlaces = 2;
			nudStep.Maximum = decimal.MaxValue;
			nudLength.Maximum = 100;

			var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			table.Controls.Add(cbVisible, 0, 0);
			table.SetColumnSpan(cbVisible, 2);
			AddRow(table, 1, label1, nudStep);
			AddRow(table, 2, label2, nudLength);
			AddRow(table, 3, label3, tbarLine);
			AddRow(table, 4, label5, tbarGridLine);
			Controls.Add(table);
			Size = new Size(260, 140);

			cbVisible.CheckedChanged += (s, e) => { if (!loading && tick != null) tick.Visible = cbVisible.Checked; };
			nudStep.ValueChanged += (s, e) => { if (!loading && tick != null) tick.Step = (double)nudStep.Value; };
			nudLength.ValueChanged += (s, e) => { if (!loading && tick != null) tick.Length = (float)nudLength.Value; };
			Enabled = false;
		}

		private static void AddRow(TableLayoutPanel table, int row, Label label, Control editor)
		{
			label.AutoSize = true;
			label.Anchor = AnchorStyles.Left;
			editor.Dock = DockStyle.Fill;
			table.Controls.Add(label, 0, row);
			table.Controls.Add(editor, 1, row);
		}

		/// <summary>
		/// Shows the given tick set; null empties and disables the editor.
		/// </summary>
		public void InitFromTickInfo(Tick value)
		{
			tick = value;
			loading = true;
			try
			{
				Enabled = tick != null;
				cbVisible.Checked = tick != null && tick.Visible;
				nudStep.Value = tick == null ? 0 : (decimal)Math.Max(0, tick.Step);
				nudLength.Value = tick == null ? 0 : (decimal)Math.Max(0, Math.Min(100, tick.Length));
				tbarLine.AttachObject(tick?.Line);
				tbarGridLine.AttachObject(tick?.GridLine);
			}
			finally
			{
				loading = false;
			}
		}
	}
}
