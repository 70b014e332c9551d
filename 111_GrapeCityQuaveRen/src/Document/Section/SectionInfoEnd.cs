/*
 * Marks the end of a section's items and holds no data, so CreateRead reads nothing and Write
 * emits only what base.Write emits.
 */
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class SectionInfoEnd : CanvasItem
	{
		public SectionInfoEnd() : base(CanvasType.SectionInfoEnd)
		{
		}

		public override CanvasItem Clone()
		{
			return new SectionInfoEnd();
		}

		public override string ToString()
		{
			return $"{base.ToString()}";
		}

		internal static SectionInfoEnd CreateRead(BinaryReader reader, short fileVersion)
		{
			return new SectionInfoEnd();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
		}
	}
}
