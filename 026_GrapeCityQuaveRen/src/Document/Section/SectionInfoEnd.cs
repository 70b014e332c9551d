using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// SectionInfoEnd is a render item which is used for writing the sections to a file.
	/// <seealso cref="T:GrapeCity.QuaveRen.Document.Section.SectionInfo"/>
	/// </summary>
	public class SectionInfoEnd : CanvasItem
	{
		internal SectionInfoEnd() : base(CanvasType.SectionInfoEnd)
		{
		}

		/// <summary>
		/// Clone the <see cref="SectionInfoEnd">SectionInfoEnd</see> into a new instance
		/// </summary>
		/// <returns>A new <see cref="SectionInfoEnd">SectionInfoEnd</see> instance in the exact same state as the original</returns>
		public override CanvasItem Clone()
		{
			return new SectionInfoEnd();
		}

		/// <summary>
		/// Returns a string representation for this <see cref="SectionInfoEnd">SectionInfoEnd</see> instance
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Format("{0}", base.ToString());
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
