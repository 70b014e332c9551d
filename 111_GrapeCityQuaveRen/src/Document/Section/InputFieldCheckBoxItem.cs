/*
 * Adds a checked flag, a check size and a check style to the common input-field data of its base
 * class. CreateRead uses the private constructor and then Read, which reads the base data first
 * and then a bool, a single and an int. Write emits them in that same order after base.Write, so
 * the two methods must stay in step. Clone passes every base value and its own values to the
 * public constructor.
 */
using System.Drawing;
using System.Globalization;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	public sealed class InputFieldCheckBoxItem : InputFieldItem
	{
		/// <summary>
		/// Leaves every value at its default. Only CreateRead uses it, and Read fills the values
		/// afterwards.
		/// </summary>
		private InputFieldCheckBoxItem() : base(CanvasType.InputFieldCheckBox)
		{
		}

		public InputFieldCheckBoxItem(RectangleF bounds, string fieldName, bool readOnly, bool required, InputBorderStyle borderStyle, float borderWidth, Color borderColor, bool @checked, float checkSize, InputCheckStyle checkStyle) : base(CanvasType.InputFieldCheckBox, bounds, fieldName, readOnly, required, borderStyle, borderWidth, borderColor)
		{
			Checked = @checked;
			CheckSize = checkSize;
			CheckStyle = checkStyle;
		}

		internal static InputFieldItem CreateRead(BinaryReader reader, short fileVersion)
		{
			var item = new InputFieldCheckBoxItem();
			item.Read(reader, fileVersion);
			return item;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			base.Read(reader, fileVersion);
			Checked = reader.ReadBoolean();
			CheckSize = reader.ReadSingle();
			CheckStyle = (InputCheckStyle)reader.ReadInt32();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(Checked);
			writer.Write(CheckSize);
			writer.Write((int)CheckStyle);
		}

		public override CanvasItem Clone()
		{
			return new InputFieldCheckBoxItem(Bounds, FieldName, ReadOnly, Required, BorderStyle, BorderWidth, BorderColor,
				Checked, CheckSize, CheckStyle);
		}

		public override string ToString()
		{
			// Invariant culture with four decimals writes a Left of 1.5 as 1.5000, whatever the
			// current culture is.
			return string.Format(CultureInfo.InvariantCulture,
				"InputFieldCheckBoxItem Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} Checked: {4}",
				Left, Top, Width, Height, Checked);
		}

		public bool Checked { get; private set; }
		public float CheckSize { get; private set; }
		public InputCheckStyle CheckStyle { get; private set; }
	}
}
