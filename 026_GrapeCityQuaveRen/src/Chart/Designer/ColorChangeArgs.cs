/*
 * Event data carrying one color, read-only after construction; ChooseColorToolBtn copies NewColor
 * into its Color field.
 */
using System;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[System.ComponentModel.ToolboxItem(false)]
    internal class ColorChangeArgs : EventArgs
	{
		private System.Drawing.Color newColor;

		public ColorChangeArgs(System.Drawing.Color newColor)
		{
			this.newColor = newColor;
		}

		public System.Drawing.Color NewColor
		{
			get { return this.newColor; }
		}
	}
}
