/*
 * Holds a section's type and name as a canvas item. CreateRead fills a default instance, which has
 * the Detail type and an empty name, through Read. Read takes a two-byte type code that matches
 * the short Write emits after base.Write. Clone copies the type and the name.
 */
using System.ComponentModel;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class SectionInfo : CanvasItem
	{
		private string name = string.Empty;
		private SectionType type = SectionType.Detail;

		internal SectionInfo() : base(CanvasType.SectionInfo)
		{

		}

		public SectionInfo(SectionType type, string name) : base(CanvasType.SectionInfo)
		{
			this.type = type;
			this.name = name;
		}

		/// <summary>
		///Gets the <see cref="SectionType"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SectionType SectionType
		{
			get { return type; }
		}

		/// <summary>
		///Gets the section name.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Name
		{
			get { return name; }
		}

		public override CanvasItem Clone()
		{
			return new SectionInfo(type, name);
		}

		public override string ToString()
		{
			return $"{base.ToString()} Section Type: {type.ToString()}";
		}

		internal static SectionInfo CreateRead(BinaryReader reader, short fileVersion)
		{
			var item = new SectionInfo();
			item.Read(reader, fileVersion);
			return item;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// The cast accepts any short, so an unknown code yields an undefined SectionType value
			// instead of throwing.
			type = (SectionType)reader.ReadInt16();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write((short)type);
		}
	}
}
