/*
 * Stores a named document position as a label, a page number and an offset, and serializes it in
 * one of two binary layouts chosen by a format version. From version 161 on, the three fields are
 * written directly. Older versions use a length-prefixed character buffer, a zero-based page
 * number and the offset as a signed 16-bit twip count.
 */
using System.IO;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
	public sealed class Bookmark
	{
		private string label;

		private float offset;

		private int pageNumber;

		public Bookmark()
			: this(string.Empty, 0f)
		{
		}

		internal Bookmark(string label, float offset)
		{
			this.label = label;
			this.offset = offset;
		}

		public string Label
		{
			get
			{
				return label;
			}
			set
			{
				label = value;
			}
		}

		public int PageNumber
		{
			get
			{
				return pageNumber;
			}
			set
			{
				pageNumber = value;
			}
		}

		public float Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
			}
		}

		internal bool ReadBinary(BinaryReader reader, short version)
		{
			if (version >= 161)
			{
				label = reader.ReadString();
				pageNumber = reader.ReadInt32();
				offset = reader.ReadSingle();
			}
			else
			{
				// The legacy length is a byte count that includes a two-byte terminator. A
				// five-character label is stored as 12, which gives (12 >> 1) - 1 = 5 characters,
				// and the following ReadChar consumes the terminator.
				ushort length = reader.ReadUInt16();
				length = (ushort)((length >> 1) - 1);
				char[] value = reader.ReadChars(length);
				label = new string(value);
				reader.ReadChar();
				pageNumber = reader.ReadInt32() + 1;
				offset = Globals.RoundedTwipsToInches(reader.ReadInt16());
			}
			return true;
		}

		internal bool WriteBinary(BinaryWriter writer, short version)
		{
			bool result = true;
			if (version < 161)
			{
				ushort num = (ushort)((label.Length + 1) << 1);
				writer.Write(num);
				writer.Write(label.ToCharArray());
				num = 0;
				writer.Write(num);
				writer.Write(pageNumber - 1);
				// The offset is converted from inches to twips here, matching the reader, which converts
				// the stored value from twips with Globals.RoundedTwipsToInches.
				num = (ushort)(short)System.Math.Round(offset * 1440f);
				writer.Write(num);
				return result;
			}
			writer.Write(label);
			writer.Write(pageNumber);
			writer.Write(offset);
			return result;
		}
	}
}
