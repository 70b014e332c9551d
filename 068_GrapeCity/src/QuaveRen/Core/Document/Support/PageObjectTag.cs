/*
 * Holds one tagged value read from a binary stream: a 16-bit type code, followed by data whose
 * layout depends on that code.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal class PageObjectTag : System.ICloneable
	{
		public object Value;

		internal void ClearValue()
		{
			Value = null;
		}

		public bool ReadValue(BinaryReader binaryReader, short version)
		{
			switch ((VariantType)binaryReader.ReadUInt16())
			{
				case VariantType.Text:
					// Versions before 3 store a 16-bit count followed by half that many
					// characters, so a count of 10 gives 5 characters; later versions use the
					// reader's length-prefixed string.
					if (version < 3)
					{
						int byteCount = binaryReader.ReadInt16();
						Value = new string(binaryReader.ReadChars(byteCount >> 1));
					}
					else
					{
						Value = binaryReader.ReadString();
					}
					break;
				case VariantType.Bool:
					Value = binaryReader.ReadInt16() != 0;
					break;
				case VariantType.Short:
					Value = binaryReader.ReadInt16();
					break;
				case VariantType.Int:
					Value = binaryReader.ReadInt32();
					break;
				case VariantType.Double:
					Value = binaryReader.ReadDouble();
					break;
				case VariantType.Decimal:
					Value = binaryReader.ReadDecimal();
					break;
			}
			// Type codes with no case, such as Empty, Float or Currency, read nothing more and
			// leave Value as it was.
			return true;
		}

		/// <summary>
		/// The copy shares the same Value reference.
		/// </summary>
		public object Clone()
		{
			return new PageObjectTag
			{
				Value = Value
			};
		}

		private enum VariantType
		{
			Short = 2,
			Int = 3,
			Float = 4,
			Double = 5,
			Currency = 6,
			Text = 8,
			Bool = 11,
			Empty = 0,
			Decimal = 1
		}
	}
}
