using System;
using System.IO;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// SectionInfo is a render item which is used for writing the sections to a file.
	/// <seealso cref="T:GrapeCity.QuaveRen.Document.Section.SectionInfoEnd"/>
	/// </summary>
	public class SectionInfo : CanvasItem
	{
		#region Constructors/Finalizers

		internal SectionInfo() : base(CanvasType.SectionInfo)
		{
		}

		internal SectionInfo(SectionType type, string name) : base(CanvasType.SectionInfo)
		{
			this.type = type;
			this.name = name;
		}

		#endregion

		#region Public/private methods

		/// <summary>
		/// Gets type of the section.
		/// <seealso cref="T:GrapeCity.QuaveRen.Document.Section.ControlInfo"/>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SectionType SectionType { get { return type; } }

		/// <summary>
		/// Gets name of the section.
		/// <seealso cref="T:GrapeCity.QuaveRen.Document.Section.ControlInfo"/>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Name { get { return name; } }

		/// <summary>
		/// Clone the SectionInfo into a new instance
		/// </summary>
		/// <returns>A new instance in the exact same state as the original</returns>
		public override CanvasItem Clone()
		{
			return new SectionInfo(this.type, this.name);
		}

		/// <summary>
		/// Returns a string representation for this SectionInfo instance
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Format("{0} Section Type: {1}", base.ToString(), this.type.ToString());
		}

		internal static SectionInfo CreateRead(BinaryReader reader, short fileVersion)
		{
			var si = new SectionInfo();
			si.Read(reader, fileVersion);
			return si;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			type = (SectionType)(byte)reader.ReadInt16();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write((Int16)(byte)type);
		}

		#endregion

		#region Fields
		private string name = string.Empty;
		private SectionType type = SectionType.Detail;
		#endregion
	}
}
