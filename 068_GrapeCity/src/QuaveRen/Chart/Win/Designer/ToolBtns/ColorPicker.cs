using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	using Graphics = System.Drawing.Graphics;

	/// <summary>
	/// The colour drop-down of the style toolbars: a grid of custom colours and lists of the web
	/// and system colours. A click picks the colour, raises Picked and closes the drop-down that
	/// hosts the picker.
	/// </summary>
	internal sealed class ColorPicker : UserControl
	{
		private const int Columns = 8;
		private const int CellSize = 22;

		private static readonly Color[] baseColors =
		{
			Color.Red, Color.Orange, Color.Yellow, Color.Lime, Color.Cyan, Color.Blue, Color.Purple, Color.Magenta
		};

		private readonly TabControl tabs = new TabControl();
		private readonly Panel customPanel = new Panel();
		private readonly ListBox webList = new ListBox();
		private readonly ListBox systemList = new ListBox();
		private readonly List<Color> customColors = new List<Color>();
		private Color color = Color.Empty;

		public event ItemActionHandler Picked;

		public ColorPicker()
		{
			// First row: white to black; then each base hue from light to dark.
			for (int i = 0; i < Columns; i++)
			{
				int v = 255 - i * 255 / (Columns - 1);
				customColors.Add(Color.FromArgb(v, v, v));
			}
			foreach (float step in new[] { 0.6f, 0.3f, 0f, -0.3f, -0.6f })
				foreach (Color c in baseColors)
					customColors.Add(step > 0 ? ControlPaint.Light(c, step) : step < 0 ? ControlPaint.Dark(c, -step) : c);

			customPanel.Dock = DockStyle.Fill;
			customPanel.Paint += CustomPanel_Paint;
			customPanel.MouseUp += CustomPanel_MouseUp;

			FillList(webList, c => !c.IsSystemColor && c.A == 255);
			FillList(systemList, c => c.IsSystemColor);

			tabs.Dock = DockStyle.Fill;
			tabs.TabPages.Add(NewPage(strings.ColorPicker_customColorsTabText, customPanel));
			tabs.TabPages.Add(NewPage(strings.ColorPicker_webColorsTabText, webList));
			tabs.TabPages.Add(NewPage(strings.ColorPicker_systemColorsTabText, systemList));
			Controls.Add(tabs);
		}

		/// <summary>
		/// The colour picked last.
		/// </summary>
		public Color Color
		{
			get => color;
			set => color = value;
		}

		private static TabPage NewPage(string text, Control content)
		{
			var page = new TabPage(text);
			content.Dock = DockStyle.Fill;
			page.Controls.Add(content);
			return page;
		}

		private void FillList(ListBox list, Func<Color, bool> filter)
		{
			list.DrawMode = DrawMode.OwnerDrawFixed;
			list.IntegralHeight = false;
			foreach (KnownColor known in Enum.GetValues(typeof(KnownColor)))
			{
				Color c = Color.FromKnownColor(known);
				if (filter(c))
					list.Items.Add(c);
			}
			list.DrawItem += List_DrawItem;
			list.MouseUp += (s, e) =>
			{
				int index = list.IndexFromPoint(e.Location);
				if (index >= 0)
					Pick((Color)list.Items[index]);
			};
		}

		private void List_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index < 0)
				return;
			var c = (Color)((ListBox)sender).Items[e.Index];
			var swatch = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, 20, e.Bounds.Height - 4);
			using (Brush b = new SolidBrush(c))
				e.Graphics.FillRectangle(b, swatch);
			e.Graphics.DrawRectangle(SystemPens.ControlDark, swatch);
			TextRenderer.DrawText(e.Graphics, c.Name, e.Font, new Point(swatch.Right + 4, e.Bounds.Y), e.ForeColor);
		}

		private Rectangle CellBounds(int index)
		{
			return new Rectangle(4 + index % Columns * (CellSize + 2), 4 + index / Columns * (CellSize + 2), CellSize, CellSize);
		}

		private void CustomPanel_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			for (int i = 0; i < customColors.Count; i++)
			{
				Rectangle r = CellBounds(i);
				using (Brush b = new SolidBrush(customColors[i]))
					g.FillRectangle(b, r);
				g.DrawRectangle(customColors[i] == color ? SystemPens.Highlight : SystemPens.ControlDark, r);
			}
		}

		private void CustomPanel_MouseUp(object sender, MouseEventArgs e)
		{
			for (int i = 0; i < customColors.Count; i++)
			{
				if (CellBounds(i).Contains(e.Location))
				{
					Pick(customColors[i]);
					return;
				}
			}
		}

		private void Pick(Color picked)
		{
			color = picked;
			customPanel.Invalidate();
			Picked?.Invoke(this, new PickedColorEventArgs(picked));
			(Parent as ToolStripDropDown)?.Close(ToolStripDropDownCloseReason.ItemClicked);
		}
	}
}
