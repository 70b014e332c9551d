/*
 * Holds a control's type, name and rectangle as a canvas item and carries them through a binary
 * stream. CreateRead builds a default instance and fills it with Read, which takes a short type
 * code, a length-prefixed string and four singles in the same order that Write emits them after
 * base.Write. Clone copies the three values into a new instance.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class ControlInfo : CanvasItem
	{
		private ControlType type;
		private RectangleF bounds = RectangleF.Empty;
		private string name = string.Empty;

		public ControlInfo() : base(CanvasType.ControlInfo)
		{
			// Label is only a placeholder until Read overwrites it when CreateRead uses this
			// constructor.
			type = ControlType.Label;
		}

		public ControlInfo(ControlType type, string name, RectangleF bounds) : base(CanvasType.ControlInfo)
		{
			this.type = type;
			this.bounds = bounds;
			this.name = name;
		}

		/// <summary>
		///Gets the <see cref="ControlType"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ControlType ControlType
		{
			get { return type; }
		}

		/// <summary>
		///Gets the control name.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		///Gets the <see cref="RectangleF"/> bounds.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF Bounds
		{
			get { return bounds; }
		}

		public override CanvasItem Clone()
		{
			return new ControlInfo(type, name, bounds);
		}

		public override string ToString()
		{
			return $"{base.ToString()} Control Type: {type.ToString()} Name: {name}";
		}

		internal static ControlInfo CreateRead(BinaryReader reader, short fileVersion)
		{
			var item = new ControlInfo();
			item.Read(reader, fileVersion);
			return item;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// The cast accepts any short, so an unknown code becomes an undefined enum value
			// rather than an error.
			type = (ControlType)reader.ReadInt16();
			name = reader.ReadString();
			// bounds is a field, so assigning X through Height updates the stored rectangle in
			// place.
			bounds.X = reader.ReadSingle();
			bounds.Y = reader.ReadSingle();
			bounds.Width = reader.ReadSingle();
			bounds.Height = reader.ReadSingle();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			// Casting to short keeps the code at two bytes, matching ReadInt16 in Read.
			writer.Write((short)type);
			writer.Write(name);
			writer.Write(bounds.X);
			writer.Write(bounds.Y);
			writer.Write(bounds.Width);
			writer.Write(bounds.Height);
		}
	}
}
