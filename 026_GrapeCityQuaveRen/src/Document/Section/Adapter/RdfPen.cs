/*
 * Stores pen settings as plain properties. Apply pushes color, dash style and width onto a draw
 * canvas before a stroke, while caps, joins, alignment and dash pattern are only stored and
 * cloned.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section.Adapter
{
	// GrapeCity.QuaveRen.Document.Drawing would be found first for "Drawing."
	using Drawing = GrapeCity.QuaveRen.Drawing;

	internal sealed class RdfPen : Drawing.PenEx
	{
		#region implementation
		public override Color Color { get; set; }
		public override float Width { get; set; }
		public override Drawing.PenStyleEx DashStyle { get; set; }
		public override Drawing.PenAlignment Alignment { get; set; }
		public override Drawing.LineCap StartCap { get; set; }
		public override Drawing.LineCap EndCap { get; set; }
		public override Drawing.DashCap DashCap { get; set; }
		public override Drawing.LineJoin LineJoin { get; set; }
		public override float[] DashPattern { get; set; }

		/// <summary>
		/// The clone shares the same DashPattern array reference.
		/// </summary>
		public override object Clone() => new RdfPen
		{
			Color = Color,
			Width = Width,
			DashStyle = DashStyle,
			Alignment = Alignment,
			StartCap = StartCap,
			EndCap = EndCap,
			DashCap = DashCap,
			LineJoin = LineJoin,
			DashPattern = DashPattern
		};
		#endregion

		public void Apply(IDrawCanvas canvas)
		{
			canvas.ForeColor = Color;
			canvas.BackColor = Color.Transparent;
			canvas.PenStyle = Convert(DashStyle);
			// Width is divided by ten and truncated to short. The default 15 becomes 1, and any
			// width under 10 becomes 0.
			canvas.PenWidth = (short)(Width / 10);
		}

		private static PenStyles Convert(Drawing.PenStyleEx penStyleEx)
		{
			// Any dash style other than these five throws NotSupportedException carrying the
			// style's name.
			switch (penStyleEx)
			{
				case Drawing.PenStyleEx.Dash:
					return PenStyles.Dash;
				case Drawing.PenStyleEx.DashDot:
					return PenStyles.DashDot;
				case Drawing.PenStyleEx.DashDotDot:
					return PenStyles.DashDotDot;
				case Drawing.PenStyleEx.Dot:
					return PenStyles.Dot;
				case Drawing.PenStyleEx.Solid:
					return PenStyles.Solid;
				default:
					throw new System.NotSupportedException(penStyleEx.ToString());
			}
		}
	}
}
