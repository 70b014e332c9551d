/*
 * A flat button that opens and closes a pop-up panel, tracking whether the panel is open in
 * Active, which also triggers repaints. Assigning PopUpPanel builds the drop-down and subscribes
 * to its Closed event, so OpenPopUp does nothing until a panel is set. Mouse enter and leave set a
 * hover flag that picks the background color. OnPaint draws the background, an optional image, the
 * text, and an arrow whose direction follows Active and the opening direction.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DropDownButton : HoverButton
	{
		private Image _activeImage;
		private Image _inActiveImage;
		private bool _isHover;
		private bool _openedDown;
		private int _panelVerticalOffset;
		private int _panelHorizontalOffset;
		private bool _isActive;

		public override bool Active
		{
			get => _isActive;
			set
			{
				// Only a real change invalidates, so repeated assignments cause no extra repaints.
				if (_isActive != value)
				{
					_isActive = value;
					Invalidate();
				}
			}
		}

		public bool ShowArrow { get; set; }

		/// <summary>
		/// When false, clicks are ignored, but OpenPopUp and HidePopUp still work when called
		/// directly.
		/// </summary>
		public bool ClickAllow = true;

		public DropDownButton(bool openedDown = true, int verticalOffset = 0, int horisontalOffset = 0)
		{
			_openedDown = openedDown;
			_panelVerticalOffset = verticalOffset;
			_panelHorizontalOffset = horisontalOffset;
			FlatStyle = FlatStyle.Flat;
			FlatAppearance.BorderSize = 0;
			Active = false;
			Click += DropDownButton_Click;
			MouseEnter += DropDownButton_MouseEnter;
			MouseLeave += DropDownButton_MouseLeave;
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(DropDownButton));

			// When opening downward, the active arrow is ArrowUp and the inactive one is
			// ArrowDown; otherwise the two are swapped.
			_activeImage = _openedDown ? (Image)resources.GetObject("ArrowUp") : (Image)resources.GetObject("ArrowDown");
			_inActiveImage = _openedDown ? (Image)resources.GetObject("ArrowDown") : (Image)resources.GetObject("ArrowUp");
		}

		private void DropDownButton_MouseLeave(object sender, EventArgs e)
		{
			_isHover = false;
		}

		private void DropDownButton_MouseEnter(object sender, EventArgs e)
		{
			_isHover = true;
		}

		private void DropDownButton_Click(object sender, EventArgs e)
		{
			if(!ClickAllow)
			{
				return;
			}
			if (Active)
			{
				HidePopUp();
				return;
			}
			OpenPopUp();
		}

		public Action BeforeShowAction;

		private PopUpDropDown _dropDown;

		private PopUpPanel _panel;

		public PopUpPanel PopUpPanel
		{
			get
			{
				return _panel;
			}
			set
			{
				_panel = value;
				if (_panel == null)
				{
					return;
				}

				// Each non-null assignment creates a new drop-down; assigning null leaves the
				// earlier _dropDown in place.
				_dropDown = new PopUpDropDown(_panel, _panelVerticalOffset, _panelHorizontalOffset);
				_dropDown.IsDropDown = _openedDown;

				_dropDown.Closed += _dropDown_Closed;
			}
		}

		private void _dropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			var bounds = ClientRectangle;
			// Active is cleared only when the pointer is outside the button. When it is inside,
			// Active stays true, so a following Click takes the HidePopUp branch.
			if (!bounds.Contains(PointToClient(Control.MousePosition)))
			{
				Active = false;
			}
		}

		public void OpenPopUp()
		{
			// BeforeShowAction runs before Show, and Active becomes true only after the drop-down
			// is shown.
			if (_dropDown == null)
				return;
			BeforeShowAction?.Invoke();
			_dropDown.Show(this);
			Active = true;
		}

		public void HidePopUp()
		{
			_dropDown.Close();
			Active = false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// tempInt caps the image's left offset and spaces the text. For example, Width 100 and
			// a 16px image give ceil(84/2)=42, capped to x=10.
			int tempInt = 10;
			var backColor = Enabled ? (_isHover ? HoverColor : BackColor) : BackColor;

			e.Graphics.Clear(backColor);
			e.Graphics.TextRenderingHint = TextRenderingHint.SystemDefault;

			// background drawing
			using (SolidBrush brush = new SolidBrush(backColor))
			{
				e.Graphics.FillRectangle(brush, new Rectangle(0, 0, Width, Height));
			}

			if (Image != null)
			{
				if (Enabled)
				{
					e.Graphics.DrawImage(
						Image,
						new Rectangle(
							Math.Min((int)Math.Ceiling((Width - Image.Width) / 2f), tempInt),
							(Height - Image.Height) / 2,
							Image.Width,
							Image.Height
						)
					);
				}
				else
				{
					e.Graphics.DrawImage(
						ToolStripRenderer.CreateDisabledImage(Image),
						new Rectangle(
							Math.Min((int)Math.Ceiling((Width - Image.Width) / 2f), tempInt),
							(Height - Image.Height) / 2,
							Image.Width,
							Image.Height
						)
					);
				}
			}

			var arrowImage = ShowArrow ? (_isActive ? _activeImage : _inActiveImage) : null;

			if (!string.IsNullOrEmpty(Text) && IsTextShown)
			{
				var format = new StringFormat()
				{
					LineAlignment = StringAlignment.Center,
					FormatFlags = StringFormatFlags.NoWrap
				};
				using (SolidBrush brush = new SolidBrush(Enabled ? ForeColor : Color.FromArgb(100, 100, 100)))
				{
					int border = Width;
					// border is the width left for text once the image, its spacing and the arrow
					// are removed.
					if (Image != null) border -= Image.Width + tempInt;
					if (arrowImage != null) border -= arrowImage.Width;
					var length = e.Graphics.MeasureString(Text, Font);
					if (TextAlign == ContentAlignment.MiddleCenter || TextAlign == ContentAlignment.BottomCenter || TextAlign == ContentAlignment.TopCenter)
					{
						// With a 16px image, the text starts at 16+20=36. Without an image, it is
						// centered in border, and non-center alignments cap that offset at 10.
						e.Graphics.DrawString(Text, Font, brush, new Rectangle((Image != null ? Image.Width + tempInt * 2 : (int)Math.Ceiling((border - length.Width) / 2f)), 0, (int)Math.Ceiling(length.Width), Height), format);
					}
					else
					{
						e.Graphics.DrawString(Text, Font, brush, new Rectangle((Image != null ? Image.Width + tempInt * 2 : Math.Min((int)Math.Ceiling((border - length.Width) / 2f), tempInt)), 0, (int)Math.Ceiling(length.Width), Height), format);
					}
				}
			}
			// The arrow sits flush right and is centered vertically.
			if (arrowImage != null)
				e.Graphics.DrawImage(arrowImage, new Rectangle(Width - arrowImage.Width, (Height - arrowImage.Height) / 2, arrowImage.Width, arrowImage.Height));
		}
	}
}
