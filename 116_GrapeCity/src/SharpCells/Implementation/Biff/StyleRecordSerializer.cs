/*
 * Converts between style records and the workbook's style table. Read splits the first 16-bit
 * field into a built-in flag (0x8000) and a 12-bit XF index. It then builds either a built-in
 * style chosen by number or a user style named by a length-prefixed Unicode string. Both kinds are
 * linked to that entry of the XF table, so the XF table must already hold the index. Write picks
 * the record form from the runtime type of the style at the context's index.
 */
using System;
using System.Globalization;
using System.IO;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class StyleRecordSerializer : RecordSerializer
	{
		private const short size = 4;

		public StyleRecordSerializer() : base(RecordId.Style)
		{
		}

		private void ReadBuiltInStyle(BinaryReader br, WorkbookContext wbc, ushort ixfe)
		{
			byte b = br.ReadByte();
			byte b2 = br.ReadByte();
			string[] array = new string[10]
			{
				BuiltInStyles.Normal,
				"RowLevel_",
				"ColLevel_",
				BuiltInStyles.Comma,
				BuiltInStyles.Currency,
				BuiltInStyles.Percent,
				BuiltInStyles.Comma0,
				BuiltInStyles.Currency0,
				"Hyperlink",
				"FollowedHyperlink"
			};
			// The style byte indexes this ten-name table directly, so only 0 to 9 are accepted.
			// The level byte is read for every built-in style but is used only for the two outline
			// styles.
			string text = array[b];
			if (b == 1 || b == 2)
			{
				// The level is stored zero-based: style byte 1 with level 0 gives "RowLevel_1".
				text += (b2 + 1).ToString(wbc.Workbook.CultureInfo);
			}
			if (!wbc.Workbook.StyleTable.Contains(text))
			{
				wbc.Workbook.StyleTable.CreateBuiltInStyle(text, (StyleXf)wbc.Workbook.XfTable[(int)ixfe]);
			}
		}

		private void ReadUserDefinedStyle(BinaryReader br, WorkbookContext wbc, ushort ixfe)
		{
			string name = Utility.ReadN2UnicodeString(br);
			wbc.Workbook.StyleTable.Create(name);
			wbc.Workbook.StyleTable[name].StyleXf = (StyleXf)wbc.Workbook.XfTable[(int)ixfe];
		}

		public override void Read(SerializationManager manager, Context context)
		{
			WorkbookContext wbc = (WorkbookContext)context;
			BinaryReader binaryReader = manager.BinaryReader;
			binaryReader.ReadInt16();
			ushort num = binaryReader.ReadUInt16();
			if ((num & 32768) != 0)
			{
				ReadBuiltInStyle(binaryReader, wbc, (ushort)(num & 4095));
			}
			else
			{
				ReadUserDefinedStyle(binaryReader, wbc, (ushort)(num & 4095));
			}
		}

		public override void Write(SerializationManager manager, Context context)
		{
			WorkbookIndexedItemContext workbookIndexedItemContext = (WorkbookIndexedItemContext)context;
			StyleData styleData = workbookIndexedItemContext.Workbook.StyleTable[workbookIndexedItemContext.Index];
			BuiltInStyleData builtInStyleData = styleData as BuiltInStyleData;
			if (builtInStyleData != null)
			{
				WriteBuiltInStyle(manager.BinaryWriter, builtInStyleData);
				return;
			}
			UserStyleData userStyleData = styleData as UserStyleData;
			if (userStyleData != null)
			{
				WriteUserDefinedStyle(manager.BinaryWriter, userStyleData);
				return;
			}
			// Any other StyleData subtype has no record form here, so writing stops with an
			// exception.
			throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 114, "Can't write not user and not built-in style"));
		}

		private void WriteBuiltInStyle(BinaryWriter bw, BuiltInStyleData style)
		{
			ushort num = (ushort)style.StyleXf.Index;
			// Sets the built-in flag; Read masks the index with 4095, so only indexes up to 4095
			// come back unchanged.
			num |= 32768;
			bw.Write((short)659);
			bw.Write((short)4);
			bw.Write(num);
			bw.Write((byte)style.BuiltInStyle);
			bw.Write(style.Level);
		}

		private void WriteUserDefinedStyle(BinaryWriter bw, UserStyleData style)
		{
			// Body length: 2 for the XF index, 3 for the string's count and flag, and 2 per
			// character because WriteN2UnicodeString always writes uncompressed; "Good" gives
			// 4*2+5 = 13.
			short n = (short)(style.Name.Length * 2 + 5);
			bw.Write((short)659);
			bw.Write(n);
			bw.Write((ushort)style.StyleXf.Index);
			Utility.WriteN2UnicodeString(bw, style.Name);
		}
	}
}
