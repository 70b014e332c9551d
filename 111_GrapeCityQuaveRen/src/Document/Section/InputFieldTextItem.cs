/*
 * Text input field that adds maximum length, mode flags, alignment and initial text to the shared
 * input-field settings. The text arrives as lines that MakeText joins into one string.
 * Serialization appends these fields after the base fields, in the same order for reading and
 * writing.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
	public sealed class InputFieldTextItem : InputFieldItem
	{
		private InputFieldTextItem() : base(CanvasType.InputFieldText)
		{}

		public InputFieldTextItem(
			RectangleF bounds,
			string fieldName, 
			bool readOnly, 
			bool required,			
			InputBorderStyle borderStyle,
			float borderWidth,
			Color borderColor,
			int maxLength,
			bool multiline,
			bool password,
			bool spellCheck,
			InputTextAlign alignment,
			string[] textArray) : base(CanvasType.InputFieldText, bounds, fieldName, readOnly, required, borderStyle, borderWidth, borderColor)
		{
			MaxLength = maxLength;
			Multiline = multiline;
			Password = password;
			SpellCheck = spellCheck;
			Alignment = alignment;
			Text = MakeText(textArray);
		}

		/// <summary>
		/// Joins the non-null lines with "\n" and skips null entries, and a null array gives "".
		/// For ["a", "b"] the result is "a\nb", but for ["a", null] it is "a\n", because the
		/// separator is added after every entry that is not the last.
		/// </summary>
		private static string MakeText(string[] textArray)
		{
			StringBuilder sb = new StringBuilder();
			if (textArray != null)
			{
				var count = textArray.Length;
				for (var i = 0; i < count; i++)
				{
					var s = textArray[i];
					if (s != null)
					{
						if (i != count - 1)
						{
							sb.Append(s);
							sb.Append("\n");
						}
						else
						{
							sb.Append(s);
						}
					}
				}
			}
			// The string is interned so that items with equal text share one instance.
			return string.Intern(sb.ToString());
		}

		internal static InputFieldItem CreateRead(BinaryReader reader, short fileVersion)
		{
			var item = new InputFieldTextItem();
			item.Read(reader, fileVersion);
			return item;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			base.Read(reader, fileVersion);
			MaxLength = reader.ReadInt32();
			Multiline = reader.ReadBoolean();
			Password = reader.ReadBoolean();
			SpellCheck = reader.ReadBoolean();
			Alignment = (InputTextAlign)reader.ReadInt32();
			Text = reader.ReadString();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(MaxLength);
			writer.Write(Multiline);
			writer.Write(Password);
			writer.Write(SpellCheck);
			writer.Write((int)Alignment);
			// Text is never null here, because both MakeText and ReadString return a string.
			writer.Write(Text);	
		}

		public override CanvasItem Clone()
		{
			// The current text is passed as a single line, so MakeText keeps it unchanged,
			// embedded newlines included.
			return new InputFieldTextItem(Bounds, FieldName, ReadOnly, Required, BorderStyle, BorderWidth, BorderColor, 
				MaxLength, Multiline, Password, SpellCheck, Alignment, new[]{Text});
		}

		public override string ToString()
		{
			// The invariant culture keeps the decimal separator the same on every machine.
			return string.Format(CultureInfo.InvariantCulture,
				"InputFieldTextItem Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} Text: {4}",
				Left, Top, Width, Height, DrawText.QuoteString(Text));
		}

		public int MaxLength { get; private set; }
		public bool Multiline { get; private set; }
		public bool Password { get; private set; }
		public bool SpellCheck { get; private set; }
		public InputTextAlign Alignment { get; private set; }
		public string Text { get; private set; }
	}
}
