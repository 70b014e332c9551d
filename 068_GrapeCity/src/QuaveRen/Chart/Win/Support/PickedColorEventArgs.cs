/*
 * Event data carrying the single color chosen in a picker. The color is fixed at construction and
 * exposed read-only through PickedColor.
 */
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	[ToolboxItem(false)]
	internal class PickedColorEventArgs : System.EventArgs
	{
        /// <summary>
        /// Color Picked
        /// </summary>
        private Color color;

		public PickedColorEventArgs(System.Drawing.Color color)
		{
			this.color = color;
		}

		public System.Drawing.Color PickedColor
		{
			get
			{
				return color;
			}
		}

	}

}
