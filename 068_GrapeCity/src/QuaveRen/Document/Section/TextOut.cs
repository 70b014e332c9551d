using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
	using GrapeCity.QuaveRen;
	using GrapeCity.QuaveRen.Core.Document;
	using GrapeCity.QuaveRen.Document;


namespace GrapeCity.QuaveRen.Document.Section
{
	///<summary>
	///A text fragment at arbitrary place on the report page.
	///</summary>
	public class TextOut: CanvasItem
	{
		/// <summary>
		/// Left coordinate.
		/// </summary>
		float x;
		/// <summary>
		/// Bottom coordinate.
		/// </summary>
		float y;
		/// <summary>
		/// Number of bytes in text string
		/// </summary>
		private short len;
		/// <summary>
		/// Text string
		/// </summary>
		private string text;

		/// <summary>
		/// Parameterless constructor used only by CreateRead, which fills every field from the
		/// stream afterwards.
		/// </summary>
		private TextOut()
			: base(CanvasType.TextOut)
		{
		}

		internal TextOut(string text, float x, float y)
			: base(CanvasType.TextOut)
		{
			this.x = x;
			this.y = y;
			this.text = text;
		}
		public override CanvasItem Clone()
		{
			return new TextOut(text, x, y);
		}

		/// <summary>
		/// Provides a string representation of this object for debugging purposes.
		/// </summary>
		/// <returns>String containing the type, X and Y of item, text contained in it.</returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Type = TextOut, X = {0}, Y = {1}, Text = '{2}'", this.x, this.y, DrawText.EscapeText(text));
		}

		/// <summary>
		/// Reads data from a stream in binary format.
		/// </summary>
		/// <param name="reader">The BinaryReader class for reading binary object properties.</param>
		/// <param name="fileVersion">File version (for version with fix or distribution or complex file write/read option, use major version only.)</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static TextOut CreateRead(BinaryReader reader, short fileVersion)
		{
            TextOut canvasItem = new TextOut();
			canvasItem.Read(reader, fileVersion);
			return canvasItem;
		}
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// Before file version 3, coordinates are stored as Int32 twips and the text as a
			// length-prefixed char block; from version 3 on, floats in inches and a
			// length-prefixed string are used.
			if (fileVersion < 3)
			{
                // Leading Int16 carries no data and is discarded; it keeps the old layout aligned
                // with Write, which emits a zero here.
                short Junk = reader.ReadInt16();
                x = Globals.TwipsToInches(reader.ReadInt32());
                // Y goes through the rounded twips conversion while X does not, matching the
                // rounded conversion Write uses for Y.
                y = Globals.RoundedTwipsToInches(reader.ReadInt32());
                len = reader.ReadInt16();
                reader.ReadInt16();
                // The stored length counts a trailing terminator char, so len - 1 chars are text
                // and the next ReadChar consumes the terminator. A stored length of 0 makes the
                // count negative and ReadChars throws.
                char[] c = reader.ReadChars(len - 1);
                reader.ReadChar();
                text = new string(c);
            }
            else
            {
                x = reader.ReadSingle();
                y = reader.ReadSingle();
                text = reader.ReadString();
            }
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
            // Base header is written here, but Read does not read it, so the caller must consume
            // it before calling Read.
            base.Write(writer, fileVersion);
            if (fileVersion < 3)
            {
                short Junk = 0;
                writer.Write(Junk);
                writer.Write(Globals.InchesToTwips(x));
                writer.Write(Globals.RoundedInchesToTwips(y));
                // Text longer than short.MaxValue chars wraps to a wrong or negative length in the
                // old format.
                short length = (short)(text.Length + 1);
                writer.Write(length);
                writer.Write(Junk);
                // The stored length counts a trailing terminator char, matching Read, which takes
                // length - 1 chars of text and then the terminator.
                writer.Write(text.ToCharArray());
                writer.Write('\0');
            }
            else
            {
                writer.Write(x);
                writer.Write(y);
                writer.Write(text);
            }
        }

		/// <summary>
		/// Returns the Y coordinate of this item.
		/// </summary>
		/// <returns>The Y coordinate of this item.</returns>
		public override float PageOffset()
		{
			return y;
		}

		#region Search

		internal override bool IsTextSearchable
		{
			get { return true; }
		}

		internal override void SearchInit(bool reverse)
		{
			_searchText = text;

			// Forward search starts at the first char, reverse at the last; for empty text the
			// reverse offset is -1.
			if (!reverse)
				_searchOffset = 0;
			else
				_searchOffset = text.Length - 1;
		}
		#endregion

		/// <summary>
		/// Gets the contained text.
		/// </summary>
		/// <remarks>
		/// This property is for internal purposes only.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Text { get { return text; } }

		/// <summary>
		/// Gets the <see cref="PointF">location</see> of the text fragment on a page.
		/// </summary>
		/// <remarks>
		/// This property is for internal purposes only.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PointF Location { get { return new PointF(x, y); } }

		/// <summary>
		/// Gets the X value of the <see cref="Location"/>.
		/// </summary>
		/// <remarks>
		/// This property is for internal purposes only.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float X { get { return x; } }

		/// <summary>
		/// Gets the Y value of the <see cref="Location"/>.
		/// </summary>
		/// <remarks>
		/// This property is for internal purposes only.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float Y { get { return y; } }
	}
}
