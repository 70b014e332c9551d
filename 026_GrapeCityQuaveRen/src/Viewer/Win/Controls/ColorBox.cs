using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// A drop-down list of colours, each drawn as a swatch with its name; a colour that is not in
	/// the list is added when it is selected.
	/// </summary>
	[ToolboxItem(false)]
	internal class ColorBox : ComboBox
	{
		public ColorBox(IContainer container)
		{
			if (container != null)
				container.Add(this);
			DrawMode = DrawMode.OwnerDrawFixed;
			DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (var known in Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>())
			{
				var color = Color.FromKnownColor(known);
				if (!color.IsSystemColor && color.A == 255)
					Items.Add(color);
			}
		}

		/// <summary>
		/// Gets or sets the selected colour; <see cref="Color.Empty"/> when nothing is selected.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color SelectedColor
		{
			get { return SelectedItem is Color color ? color : Color.Empty; }
			set
			{
				if (value.IsEmpty)
				{
					SelectedIndex = -1;
					return;
				}
				var index = Items.Cast<Color>().ToList().FindIndex(c => c.ToArgb() == value.ToArgb());
				if (index < 0)
					index = Items.Add(value);
				SelectedIndex = index;
			}
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index >= 0)
			{
				var color = (Color)Items[e.Index];
				var swatch = new Rectangle(e.Bounds.Left + 2, e.Bounds.Top + 2, e.Bounds.Height * 2, e.Bounds.Height - 4);
				using (var brush = new SolidBrush(color))
					e.Graphics.FillRectangle(brush, swatch);
				e.Graphics.DrawRectangle(SystemPens.WindowText, swatch);
				var name = color.IsNamedColor ? color.Name : "#" + color.ToArgb().ToString("X8");
				TextRenderer.DrawText(e.Graphics, name, e.Font, new Point(swatch.Right + 4, e.Bounds.Top + 1), e.ForeColor);
			}
			e.DrawFocusRectangle();
			base.OnDrawItem(e);
		}
	}
}
