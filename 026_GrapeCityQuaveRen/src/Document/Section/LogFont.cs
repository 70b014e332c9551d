/*
 * Converts between a System.Drawing.Font and a flat record of size, weight, style flags, charset
 * and face name, and reads or writes that record field by field. FontsCollection builds one per
 * font when saving and calls Load then ToFont when reading. The version argument only changes how
 * the face name is stored.
 */
using System;
using System.IO;
using System.Drawing;


namespace GrapeCity.QuaveRen.Document.Section
{
	internal class LogFont
	{
		private const int m_nFaceSize = 32;
		public Int32 m_nHeight;
		public Int32 m_nWidth;
		public Int32 m_nEscapement;
		public Int32 m_nOrientation;
		public Int32 m_nWeight;
		public byte m_bItalic;
		public byte m_bUnderline;
		public byte m_bStrikeOut;
		public byte m_bCharSet;
		public byte m_bOutPrecision;
		public byte m_bClipPrecision;
		public byte m_bQuality;
		public byte m_bPitchAndFamily;
		public String m_strFaceName;

		public LogFont()
		{
		}

		public LogFont(Font font)
		{
			// Point size is kept as an integer scaled by 10000, e.g. 10.5pt becomes 105000;
			// anything finer than 1/10000 point is dropped by the cast.
			this.m_nHeight = (int)(font.SizeInPoints * 10000);
			this.m_nWidth = 0;
			this.m_nEscapement = 0;
			this.m_nOrientation = 0;
			// Only bold versus not bold survives: bold writes 700, anything else 0, and ToFont
			// treats more than 699 as bold.
			this.m_nWeight = (font.Bold ? 700 : 0);
			this.m_bItalic = (byte)(font.Italic == true ? 1 : 0);
			this.m_bUnderline = (byte)(font.Underline == true ? 1 : 0);
			this.m_bStrikeOut = (byte)(font.Strikeout == true ? 1 : 0);
			this.m_bCharSet = font.GdiCharSet;
			this.m_bOutPrecision = 0;
			this.m_bClipPrecision = 0;
			this.m_bQuality = 0;
			this.m_bPitchAndFamily = 0;
			this.m_strFaceName = font.Name;
		}
		/// <summary>
		/// Returns font from LogFont
		/// </summary>
		/// <returns></returns>
		public Font ToFont()
		{
			Font f;

			FontStyle fs = FontStyle.Regular;

			if (this.m_bItalic != 0)
				fs |= FontStyle.Italic;
			if (this.m_bStrikeOut != 0)
				fs |= FontStyle.Strikeout;
			if (this.m_bUnderline != 0)
				fs |= FontStyle.Underline;
			if (this.m_nWeight > 699)
				fs |= FontStyle.Bold;

			// the size is stored multiplied by 10000
			float fSize = (float)this.m_nHeight / 10000;
			try
			{
				f = new Font(m_strFaceName, fSize, fs, GraphicsUnit.Point, this.m_bCharSet);
			}
			catch (Exception)
			{
				// If the Font constructor throws, for example for a size of zero or less, Arial
				// 9pt is used so loading carries on.
				f = new Font("Arial", 9F); 
			}
			return f;
		}


		public static LogFont Load(BinaryReader reader, short fileVersion)
		{
			LogFont lf = new LogFont();

			// Field order must match Save exactly, since the stream holds no field tags.
			lf.m_nHeight = reader.ReadInt32();
			lf.m_nWidth = reader.ReadInt32();
			lf.m_nEscapement = reader.ReadInt32();
			lf.m_nOrientation = reader.ReadInt32();
			lf.m_nWeight = reader.ReadInt32();
			lf.m_bItalic = reader.ReadByte();
			lf.m_bUnderline = reader.ReadByte();
			lf.m_bStrikeOut = reader.ReadByte();
			lf.m_bCharSet = reader.ReadByte();
			lf.m_bOutPrecision = reader.ReadByte();
			lf.m_bClipPrecision = reader.ReadByte();
			lf.m_bQuality = reader.ReadByte();
			lf.m_bPitchAndFamily = reader.ReadByte();
			// Versions above 160 read a length-prefixed string; older ones read a fixed 32-char
			// block and trim it.
			if (fileVersion > 160)
			{
				lf.m_strFaceName = reader.ReadString();
			}
			else
			{
				char[] chr = reader.ReadChars(m_nFaceSize);
				lf.m_strFaceName = new string(chr);
				lf.m_strFaceName = lf.m_strFaceName.Trim();
			}
			return lf;
		}

		public bool Save(BinaryWriter writer, short fileVersion)
		{
			writer.Write(this.m_nHeight);
			writer.Write(this.m_nWidth);
			writer.Write(this.m_nEscapement);
			writer.Write(this.m_nOrientation);
			writer.Write(this.m_nWeight);
			writer.Write(this.m_bItalic);
			writer.Write(this.m_bUnderline);
			writer.Write(this.m_bStrikeOut);
			writer.Write(this.m_bCharSet);
			writer.Write(this.m_bOutPrecision);
			writer.Write(this.m_bClipPrecision);
			writer.Write(this.m_bQuality);
			writer.Write(this.m_bPitchAndFamily);
			if (fileVersion < 161)
			{
				// Names shorter than 32 chars are padded with '\0' and longer names are cut to 32.
				char[] chr = new char[m_nFaceSize];
				for (int i = 0; i < m_nFaceSize; i++)
				{
					if (i < this.m_strFaceName.Length)
						chr[i] = this.m_strFaceName[i];
					else
						chr[i] = '\0';
				}
				writer.Write(chr, 0, m_nFaceSize);
			}
			else
			{
				writer.Write(this.m_strFaceName);
			}
			return true;
		}
	}
}
