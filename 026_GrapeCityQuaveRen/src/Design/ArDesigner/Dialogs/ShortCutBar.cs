using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	/// <summary>One entry of a ShortCutBar: its caption and picture.</summary>
	internal sealed class ShortCutButton
	{
		public ShortCutButton(string text, Image image)
		{
			Text = text;
			Image = image;
		}

		public string Text { get; }

		public Image Image { get; }
	}

	/// <summary>
	/// Vertical bar of picture buttons that picks a page of a settings dialog (ReportSettingsDlg):
	/// the buttons stand one under the other, ButtonHeight high; clicking one selects it and raises
	/// SelectionChanged.
	/// </summary>
	internal sealed class ShortCutBar : Control
	{
		private int _selectedIndex = -1;
		private int _buttonHeight = 80;

		public ShortCutBar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			var buttons = new ObservableCollection<ShortCutButton>();
			buttons.CollectionChanged += (s, e) => Invalidate();
			Buttons = buttons;
		}

		public event EventHandler SelectionChanged;

		public Collection<ShortCutButton> Buttons { get; }

		public int ButtonHeight
		{
			get => _buttonHeight;
			set
			{
				_buttonHeight = Math.Max(1, value);
				Invalidate();
			}
		}

		public int SelectedIndex
		{
			get => _selectedIndex;
			set
			{
				if (_selectedIndex == value)
					return;
				_selectedIndex = value;
				Invalidate();
				SelectionChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private Rectangle GetButtonBounds(int index)
		{
			return new Rectangle(0, index * _buttonHeight, ClientSize.Width, _buttonHeight);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			var index = e.Y / _buttonHeight;
			if (e.Button == MouseButtons.Left && index >= 0 && index < Buttons.Count)
				SelectedIndex = index;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.Clear(SystemColors.ControlDark);
			for (var i = 0; i < Buttons.Count; i++)
			{
				var bounds = GetButtonBounds(i);
				var button = Buttons[i];
				if (i == _selectedIndex)
				{
					e.Graphics.FillRectangle(SystemBrushes.ControlLight, bounds);
					ControlPaint.DrawBorder3D(e.Graphics, bounds, Border3DStyle.SunkenOuter);
				}
				var textHeight = Font.Height;
				if (button.Image != null)
				{
					var x = bounds.X + (bounds.Width - button.Image.Width) / 2;
					var y = bounds.Y + Math.Max(2, (bounds.Height - button.Image.Height - textHeight) / 2);
					e.Graphics.DrawImage(button.Image, x, y, button.Image.Width, button.Image.Height);
				}
				var textBounds = new Rectangle(bounds.X, bounds.Bottom - textHeight - 4, bounds.Width, textHeight + 2);
				TextRenderer.DrawText(e.Graphics, button.Text, Font, textBounds,
					i == _selectedIndex ? SystemColors.ControlText : SystemColors.HighlightText,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
			}
		}
	}
}
