using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines
{
	/// <summary>
	/// Determines the direction in which snapping to the SnapLine is performed.
	/// </summary>
	/// <remarks>
	/// A symbol control can be snapped to the horizontal BoundLeft and BoundRight lines and to the vertical BoundTop and BoundBottom lines.
	/// A symbol cannot be snapped to the horizontal BoundTop and BoundBottom lines nor to the vertical BoundLeft and BoundRight lines.
	/// Both means that the control can be snapped to both horizontal and vertical lines.
	/// </remarks>
	[Flags]
	internal enum SnapDirection
	{
		/// <summary>
		/// Bit flags, so Both (3) holds both the Horizontal and the Vertical bit.
		/// </summary>
		Horizontal = 1,
		Vertical = 2,
		Both = Horizontal | Vertical
	}

	/// <summary>
	/// Identifies a SnapLine type - the structure to snap symbols. Also serves as snap points descriptor - see SnapPoint class.
	/// </summary>
	[Flags]
	internal enum SnapLineType
	{
		None = 0,
		BoundLeft = 0x0001,
		BoundRight = 0x0002,
		BoundTop = 0x0004,
		BoundBottom = 0x0008,
		/// <summary>
		/// The values are single bits, so several line types can be combined in one value. Bit
		/// 0x40 is unused.
		/// </summary>
		Control = 0x0010,
		/// <summary>
		/// Marks a centre line; it is combined with the bound the line runs along.
		/// </summary>
		CenterLine = 0x0020,
		/// <summary>
		/// A SnapLine that is defined for symbol container control (like Page) for auxiliary snapping.
		/// </summary>
		Container = 0x0080,
	}
}
