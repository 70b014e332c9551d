/*
 * Flag values for the four corners, one bit each; All is 15, all four combined.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
	[Flags]
	internal enum CornerType
	{
		None = 0x0,
		TopLeft = 1,
		TopRight = 2,
		BottomLeft = 4,
		BottomRight = 8,
		All = 15,
	}
}
