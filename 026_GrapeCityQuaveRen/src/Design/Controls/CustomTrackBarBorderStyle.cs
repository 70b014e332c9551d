/*
 * Lists the border styles a custom track bar can be drawn with, starting with None.
 */
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal enum CustomTrackBarBorderStyle
	{
		None,
		Dashed,
		Dotted,
		Inset,
		Outset,
		Solid,
		Adjust,
		Bump,
		Etched,
		Flat,
		Raised,
		RaisedInner,
		RaisedOuter,
		Sunken,
		SunkenInner,
		SunkenOuter
	}
}
