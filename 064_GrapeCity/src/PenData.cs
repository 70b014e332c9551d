/*
 * A plain pen whose PenEx properties are all settable auto-properties.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

sealed class PenData : GrapeCity.QuaveRen.Drawing.PenEx
{
	public override Color Color { get; set; }
	public override float Width { get; set; }
	public override PenStyleEx DashStyle { get; set; }
	public override PenAlignment Alignment { get; set; }
	public override LineCap StartCap { get; set; }
	public override LineCap EndCap { get; set; }
	public override DashCap DashCap { get; set; }
	public override LineJoin LineJoin { get; set; }
	public override float[] DashPattern { get; set; }

	public override object Clone()
	{
		// Copies each property one by one; DashPattern is an array, so the clone refers to the
		// same array instance as the source.
		return new PenData
		{
			Color = Color,
			Width = Width,
			DashStyle = DashStyle,
			Alignment = Alignment,
			StartCap = StartCap,
			EndCap = EndCap,
			DashCap = DashCap,
			LineJoin = LineJoin,
			DashPattern = DashPattern,
		};
	}
}
