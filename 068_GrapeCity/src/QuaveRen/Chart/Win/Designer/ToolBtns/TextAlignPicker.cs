using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	/// <summary>
	/// Picks a text alignment from a 3 by 3 grid of buttons (top left to bottom right). The chosen
	/// alignment is shown pressed; a click raises Picked and closes the hosting drop-down.
	/// </summary>
	internal sealed class TextAlignPicker : UserControl
	{
		private static readonly Alignment[] cells =
		{
			Alignment.TopLeft, Alignment.Top, Alignment.TopRight,
			Alignment.Left, Alignment.Center, Alignment.Right,
			Alignment.BottomLeft, Alignment.Bottom, Alignment.BottomRight
		};

		private readonly CheckBox[] buttons = new CheckBox[cells.Length];
		private Alignment alignment = Alignment.Center;

		public event EventHandler Picked;

		public TextAlignPicker()
		{
			var grid = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 3 };
			for (int i = 0; i < 3; i++)
			{
				grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3f));
				grid.RowStyles.Add(new RowStyle(SizeType.Percent, 33.3f));
			}
			for (int i = 0; i < cells.Length; i++)
			{
				var button = new CheckBox
				{
					Appearance = Appearance.Button,
					Dock = DockStyle.Fill,
					Tag = cells[i],
					Text = cells[i].ToString(),
					TextAlign = ContentAlignment.MiddleCenter,
					AutoCheck = false,
				};
				button.Click += Button_Click;
				buttons[i] = button;
				grid.Controls.Add(button, i % 3, i / 3);
			}
			Controls.Add(grid);
			UpdateButtons();
		}

		public Alignment Alignment
		{
			get => alignment;
			set
			{
				alignment = value;
				UpdateButtons();
			}
		}

		private void UpdateButtons()
		{
			foreach (CheckBox button in buttons)
				button.Checked = (Alignment)button.Tag == alignment;
		}

		private void Button_Click(object sender, EventArgs e)
		{
			Alignment = (Alignment)((Control)sender).Tag;
			Picked?.Invoke(this, EventArgs.Empty);
			(Parent as ToolStripDropDown)?.Close(ToolStripDropDownCloseReason.ItemClicked);
		}
	}
}
