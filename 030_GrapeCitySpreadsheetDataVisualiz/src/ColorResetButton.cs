using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.DataVisualization
{
	/// <summary>
	/// The button at the end of a colour band row of <see cref="GaugeKPISparklineStyleSettingForm"/>: the last row's button adds
	/// a row (it shows a plus), any other row's button removes its row (it shows a minus). Its images are not in the sources,
	/// so the sign is drawn.
	/// </summary>
	internal class ColorResetButton : Button
	{
		private bool isLastPanelButton;

		public ColorResetButton()
		{
			Size = new Size(Height, Height);
		}

		/// <summary>Gets or sets whether this is the last row's button (adds a row) rather than a row's remove button.</summary>
		public bool IsLastPanelButton
		{
			get { return isLastPanelButton; }
			set
			{
				isLastPanelButton = value;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int half = Height / 5;
			var center = new Point(Width / 2, Height / 2);
			using (var pen = new Pen(Enabled ? ForeColor : SystemColors.GrayText, 2f))
			{
				e.Graphics.DrawLine(pen, center.X - half, center.Y, center.X + half, center.Y);
				if (isLastPanelButton)
					e.Graphics.DrawLine(pen, center.X, center.Y - half, center.X, center.Y + half);
			}
		}
	}
}
