using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// The button, that can change background on hover.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[System.ComponentModel.ToolboxItem(false)]
	public class ToolHoverButton : HoverButton
	{

		/// <summary>
		/// Gets or sets the position of the image.
		/// </summary>
		[System.ComponentModel.DisplayName("Image Position")]
		[System.ComponentModel.Description("Position of the image on the button.")]
		public Point ImagePosition { get; set; }

		/// <summary>
		/// Gets or sets the size of the image.
		/// </summary>
		[System.ComponentModel.Description("Size of the image on the button.")]
		[System.ComponentModel.DisplayName("Image Size")]
		public Size ImageSize { get; set; } = new Size(24, 24);

		/// <summary>
		/// Gets or sets the horizontal text offset.
		/// </summary>
		[System.ComponentModel.Description("Horizontal text offset.")]
		[System.ComponentModel.DisplayName("Horizontal Text Offset")]
		public int HorizontalTextOffset { get; set; }

		/// <summary>
		/// Gets or sets the horizontal text offset for the hotkey text.
		/// </summary>
		[System.ComponentModel.DisplayName("Horizontal Hotkey Text Offset")]
		[System.ComponentModel.Description("Horizontal hotkey text offset.")]
		public int HorizontalHotkeyTextOffset { get; set; }

		/// <summary>
		/// Gets or sets the length of the text.
		/// </summary>
		[System.ComponentModel.DisplayName("Hotkey Text")]
		[System.ComponentModel.Description("Hotkey text.")]
		public string HotkeyText { get; set; }
		
		private readonly Color _disableFontColor = Color.Gray;
		private bool _isHover;

		/// <summary>
		/// Creates new instance of the <see cref="ToolHoverButton"/> class.
		/// </summary>
		public ToolHoverButton()
		{
			MouseEnter += OnMouseEnter;
			MouseLeave += OnMouseLeave;
		}

		private void OnMouseLeave(object sender, System.EventArgs e)
		{
			_isHover = false;
		}

		private void OnMouseEnter(object sender, System.EventArgs e)
		{
			_isHover = true;
		}

    /// <summary>
    /// Do drawing.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
		{
			// Hover color is applied only while the button is enabled.
			var bgColor = (Enabled && _isHover) ? HoverColor : BackColor;
			e.Graphics.Clear(bgColor);

			e.Graphics.TextRenderingHint = TextRenderingHint.SystemDefault;
			const TextFormatFlags textPlacement = TextFormatFlags.VerticalCenter;
			if (!string.IsNullOrEmpty(Text))
			{
				var fontColor = Enabled ? ForeColor : _disableFontColor;
				// The measured height is used to place the text.
				var textSize = e.Graphics.MeasureString(Text, Font);
				// The offsets set only X positions; text is vertically centred on the button's
				// midline.
				var textPoint = new Point(HorizontalTextOffset, (int)(Height - textSize.Height) / 2);
				TextRenderer.DrawText(e.Graphics, Text, Font, textPoint, fontColor, textPlacement);

				// The hotkey hint is drawn only when the main text is present.
				if (!string.IsNullOrEmpty(HotkeyText))
				{
					var hotkeyTextPoint = new Point(HorizontalHotkeyTextOffset, textPoint.Y);
					TextRenderer.DrawText(e.Graphics, HotkeyText, Font, hotkeyTextPoint, fontColor, textPlacement);
				}
			}

			if (Image != null)
			{
				var imagePlace = new Rectangle(ImagePosition, ImageSize);
				// When disabled, a grayed copy of the image is created on every paint.
				e.Graphics.DrawImage(Enabled ? Image : ToolStripRenderer.CreateDisabledImage(Image), imagePlace);
			}
		}
	}
}
