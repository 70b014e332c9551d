/*
 * Marks the end of a control's items and carries no data, so CreateRead reads nothing from the
 * stream and Write emits only what base.Write emits.
 */
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class ControlInfoEnd : CanvasItem
	{
		public ControlInfoEnd() : base(CanvasType.ControlInfoEnd)
		{
		}

		public override CanvasItem Clone()
		{
			return new ControlInfoEnd();
		}

		public override string ToString()
		{
			return $"{base.ToString()}";
		}

		internal static ControlInfoEnd CreateRead(BinaryReader reader, short fileVersion)
		{
			return new ControlInfoEnd();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
		}
	}
}
