/*
 * Reads and writes a sheet's window settings record. Read decodes a length-prefixed body (a 16-bit
 * flag word, top row, left column, a 32-bit header colour index and two zoom values) into a
 * Window2Data and appends it to the sheet's window list. Write encodes the entry picked by the
 * context index as a fixed 18-byte body. Read expects a SheetContext and Write a
 * SheetIndexedItemContext.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
	internal class Window2RecordSerializer : RecordSerializer
	{
		public Window2RecordSerializer()
			: base(RecordId.Window2)
		{
		}

		public override void Read(SerializationManager manager, Context context)
		{
			BinaryReader reader = manager.BinaryReader;
			SheetContext contx = (SheetContext)context;
			// The length read here decides how many trailing bytes are skipped after the known
			// fields.
			short len = reader.ReadInt16();
			ushort flags = reader.ReadUInt16();
			Window2Data data = new Window2Data();
			// Each flag is one bit, from bit 0 (formulas) up to bit 11 (page break preview); Write
			// sets the same bits.
			data.DisplayFormulas = (flags & 0x0001) != 0;
			data.DisplayGridlines = (flags & 0x0002) != 0;
			data.DisplayHeadings = (flags & 0x0004) != 0;
			data.FreezePanes = (flags & 0x0008) != 0;
			data.DisplayZeros = (flags & 0x0010) != 0;
			data.HeadersColorNotDefault = (flags & 0x0020) != 0;
			data.Arabic = (flags & 0x0040) != 0;
			data.DisplayGuts = (flags & 0x0080) != 0;
			data.FrozenNoSplit = (flags & 0x0100) != 0;
			data.Selected = (flags & 0x0200) != 0;
			data.Paged = (flags & 0x0400) != 0;
			data.SavedInPageBreakPreview = (flags & 0x0800) != 0;

			data.TopVisibleRow = reader.ReadUInt16();
			data.LeftVisibleColumn = reader.ReadUInt16();
			data.HeaderColorIndex = reader.ReadInt32();
			data.ZoomInPageBreakPreview = reader.ReadUInt16();
			data.ZoomInNormalView = reader.ReadUInt16();
			// Skips whatever follows the 14 bytes decoded after the length, keeping the stream in
			// step; a length of 18 skips 4 bytes.
			reader.ReadBytes(len - (2 + 2 + 2 + 4 + 2 + 2));
			contx.Sheet.Windows.Add(data);
		}

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter writer = manager.BinaryWriter;
			writer.Write(Id);
			// 18 = 2 flags + 2 row + 2 column + 4 colour index + 2 + 2 zoom + 4 trailing zero
			// bytes.
			writer.Write((ushort)18);
			SheetIndexedItemContext contx = (SheetIndexedItemContext)context;
			// The context's Index selects which of the sheet's windows is written.
			Window2Data data = contx.Sheet.Windows[contx.Index];
			ushort flags = 0;
			if (data.DisplayFormulas)
				flags |= 0x01;
			if (data.DisplayGridlines)
				flags |= 0x02;
			if (data.DisplayHeadings)
				flags |= 0x04;
			if (data.FreezePanes)
				flags |= 0x08;
			if (data.DisplayZeros)
				flags |= 0x10;
			if (data.HeadersColorNotDefault)
				flags |= 0x20;
			if (data.Arabic)
				flags |= 0x40;
			if (data.DisplayGuts)
				flags |= 0x80;
			if (data.FrozenNoSplit)
				flags |= 0x100;
			if (data.Selected)
				flags |= 0x200;
			if (data.Paged)
				flags |= 0x400;
			if (data.SavedInPageBreakPreview)
				flags |= 0x800;
			writer.Write(flags);
			writer.Write((short)data.TopVisibleRow);
			writer.Write((short)data.LeftVisibleColumn);
			writer.Write(data.HeaderColorIndex);
			writer.Write((short)data.ZoomInPageBreakPreview);
			writer.Write((short)data.ZoomInNormalView);
			// Four zero bytes fill the body out to the 18 bytes declared above.
			writer.Write((int)0);
		}
	}
}
