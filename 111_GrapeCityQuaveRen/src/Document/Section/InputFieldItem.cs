/*
 * Base for form input fields placed on a canvas, holding their bounds and the field, validation
 * and border settings they share. Read and Write use one fixed field order (bounds, name, flags,
 * border) that subclasses extend by handling these base fields first and then their own.
 */
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
	public abstract class InputFieldItem : CanvasItem, IBordered
	{
		protected InputFieldItem(CanvasType type) : base(type)
		{
		}

		protected InputFieldItem(
			CanvasType type, 
			RectangleF bounds,
			string fieldName, 
			bool readOnly, 
			bool required,
			InputBorderStyle borderStyle,
			float borderWidth,
			Color borderColor) : base(type)
		{
			Left = bounds.X;
			Top = bounds.Y;
			Width = bounds.Width;
			Height = bounds.Height;
			FieldName = fieldName;
			ReadOnly = readOnly;
			Required = required;
			BorderStyle = borderStyle;
			BorderWidth = borderWidth;
			BorderColor = borderColor;
		}

		/// <summary>
		/// The order must match Write field for field, starting after the output of base.Write.
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			Left = reader.ReadSingle();
			Top = reader.ReadSingle();
			Width = reader.ReadSingle();
			Height = reader.ReadSingle();
			FieldName = reader.ReadString();
			ReadOnly = reader.ReadBoolean();
			Required = reader.ReadBoolean();
			BorderStyle = (InputBorderStyle)reader.ReadInt32();
			BorderWidth = reader.ReadSingle();
			// The colour travels as its 32-bit ARGB value, so a named colour comes back as an
			// unnamed one with the same components.
			int argb = reader.ReadInt32();
			BorderColor = Color.FromArgb(argb);
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(Left);
			writer.Write(Top);
			writer.Write(Width);
			writer.Write(Height);
			// A null name is written as empty, so it reads back as "" rather than null.
			writer.Write(FieldName ?? string.Empty);
			writer.Write(ReadOnly);
			writer.Write(Required);
			writer.Write((int)BorderStyle);
			writer.Write(BorderWidth);
			writer.Write(BorderColor.ToArgb());
		}

		public override float PageOffset()
		{
			return Top;
		}

		/// <summary>
		/// Only the position moves and the size stays the same, e.g. Offset(5, -2) turns (10, 20)
		/// into (15, 18).
		/// </summary>
		internal override void Offset(float x, float y)
		{
			Left += x;
			Top += y;
		}

		public float Left { get; private set; }
		public float Top { get; private set; }
		public float Width { get; private set; }
		public float Height { get; private set; }
		public RectangleF Bounds => new RectangleF(Left, Top, Width, Height);
		public string FieldName { get; private set; }
		public bool ReadOnly { get; private set; }
		public bool Required { get; private set; }
		public InputBorderStyle BorderStyle { get; private set; }
		public float BorderWidth { get; private set; }
		public Color BorderColor { get; private set; }
	}
}
