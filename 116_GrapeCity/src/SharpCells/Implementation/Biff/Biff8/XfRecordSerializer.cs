/*
 * Converts XF format records between their 20-byte binary body and XfTable entries. Read decodes
 * font, number format, protection and parent, alignment, orientation, indent, used attributes, two
 * 32-bit border words and a 16-bit pattern word, then adds the entry and advances the context
 * index. Write encodes the entry at the context index. Instance fields carry state between
 * helpers: SetBorders1 leaves diagonal bits for SetBorders2, and Borders1 sets the per-edge flags
 * that Borders2 reads, so each pair must run in that order.
 */
using System;
using System.IO;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
	internal class XfRecordSerializer : RecordSerializer
	{
		/// <summary>
		/// The top two bits of the first border word, saved by SetBorders1 for SetBorders2.
		/// </summary>
		private uint usedDiagonalBorders;
		/// <summary>
		/// 2 font + 2 format + 2 protection + 1 align + 1 orientation + 1 indent + 1 used
		/// attributes + 4 + 4 borders + 2 pattern = 20.
		/// </summary>
		private const short Size = 20;
		/// <summary>
		/// Set by Borders1 when the edge's line style is nonzero and passed to
		/// ExtendedTransformIndexToBiff.
		/// </summary>
		private bool hasLeft = false;
		private bool hasRight = false;
		private bool hasTop = false;
		private bool hasBottom = false;
		private bool hasDiagonalUp = false;
		private bool hasDiagonalDown = false;

		public XfRecordSerializer()
			: base(RecordId.XF)
		{
		}

		public override void Read(SerializationManager manager, Context context)
		{
			WorkbookIndexedItemContext contx = (WorkbookIndexedItemContext)context;
			BinaryReader reader = manager.BinaryReader;
			// Skips the length; the body is treated as fixed-size.
			reader.ReadInt16();
			XfTable.XfData data;

			short fontIndex = reader.ReadInt16();
			short numberFormatIndex = reader.ReadInt16();
			short typeProtection = reader.ReadInt16();
			// The parent index is in bits 4-15; for example 0x0021 gives parent 2 with locked set.
			short parentIndex = (short)(typeProtection >> 4);
			bool locked = (typeProtection & 0x0001) != 0;
			bool hidden = (typeProtection & 0x0002) != 0;
			bool styleXf = (typeProtection & 0x0004) != 0;
			if (styleXf)
				data = new XfTable.StyleXfData();
			else
				data = new XfTable.CellXfData();

			data.Font = contx.Workbook.FontTable[fontIndex];
			data.NumberFormat = contx.Workbook.NumberFormatTable[numberFormatIndex];
			data.Locked = locked;
			data.Hidden = hidden;
			data.IsStyle = styleXf;
			// Only cell XFs resolve a parent, which must already be in the table at that index.
			if (!data.IsStyle)
				((XfTable.CellXfData)data).Parent = (StyleXf)contx.Workbook.XfTable[parentIndex];

			// Bits 0-2 horizontal, bit 3 wrap, bits 4-6 vertical, bit 7 JustLast; 0x1A gives
			// horizontal 2 (Center), wrap, vertical 1 (Center).
			byte alignByte = reader.ReadByte();
			bool wrap = (alignByte & 0x08) != 0;
			byte vAlign = (byte)((alignByte & 0x70) >> 4);
			data.HAlign = GetHAlignByIndex((byte)(alignByte & 0x07));
			data.VAlign = GetVAlignByIndex(vAlign);
			data.JustLast = (alignByte & 0x80) != 0;
			data.WrapText = wrap;

			byte orientation = reader.ReadByte();
			data.Orientation = orientation;
			short indentEtc = reader.ReadByte();
			data.Indent = indentEtc & 0x0f;
			data.ShrinkToFit = (indentEtc & 0x10) != 0;
			data.MergeCells = (indentEtc & 0x20) != 0;
			// The top two bits are kept in place, unshifted, and IndentEtc writes them back the
			// same way.
			data.ReadingOrder = (ReadingOrder)(indentEtc & 0xc0);
			byte usedAttribWithDiagonals = reader.ReadByte();
			// The low two bits are dropped and the six remaining bits moved to bits 0-5.
			usedAttribWithDiagonals &= 0xFC; //6 bits needed!
			usedAttribWithDiagonals >>= 2;
			data.UsedAttrib = (XfUsedAttrib)usedAttribWithDiagonals;
			SetBorders1(reader.ReadUInt32(), data);
			SetBorders2(reader.ReadUInt32(), data);
			SetPattern(reader.ReadUInt16(), data);
			data = contx.Workbook.XfTable.AddReserveItem(data);
			// Moves on so the next XF read gets the next index.
			contx.Index++;
		}

		public override void Write(SerializationManager manager, Context context)
		{
			WorkbookIndexedItemContext contx = (WorkbookIndexedItemContext)context;
			IXf data = contx.Workbook.XfTable[contx.Index];
			BinaryWriter writer = manager.BinaryWriter;
			writer.Write(Id);
			writer.Write((short)Size);

			writer.Write((short)data.Font.Index);
			writer.Write((short)data.NumberFormat.Index);
			writer.Write(ProtectionParent(data));
			writer.Write(AlignAndWrap(data));
			// A negative angle is stored as 90 plus its size, so -45 becomes 135.
			if (data.Orientation >= 0)
				writer.Write((byte)data.Orientation);
			else
				writer.Write((byte)((data.Orientation * -1) + 90));
			writer.Write(IndentEtc(data));
			// Puts the used attributes back in bits 2-7, leaving bits 0-1 zero.
			byte UsedAttribDiagonals = (byte)((byte)data.UsedAttrib << 2);
			writer.Write(UsedAttribDiagonals);
			writer.Write(Borders1(data));
			writer.Write(Borders2(data));
			writer.Write(PatternMethod(data));
		}

		private ushort ProtectionParent(IXf xf)
		{
			XfTypeProtection prot = xf.Protection;
			// Style XFs get 0xFFF0 in the parent field; cell XFs get their parent's index in bits
			// 4-15, e.g. index 3 gives 0x0030, ORed with the protection's low byte.
			ushort parent = (ushort)0xFFF0;
			if ((prot & XfTypeProtection.Style) == 0)
				parent = (ushort)(((CellXf)xf).Parent.Index << 4);
			return (ushort)((byte)prot | parent);
		}

		private byte AlignAndWrap(IXf xf)
		{
			byte align = 0;
			align |= (byte)xf.HAlign;
			if (xf.WrapText)
				align |= 0x08;
			align |= GetVAlign(xf.VAlign);
			if (xf.JustLast)
				align |= 0x80;
			return align;
		}

		private byte IndentEtc(IXf xf)
		{
			byte val = (byte)xf.Indent;
			if (xf.ShrinkToFit)
				val |= 0x10;
			if (xf.MergeCells)
				val |= 0x20;
			val |= (byte)xf.ReadingOrder;
			return val;
		}

		/// <summary>
		/// Line styles take four bits each: left in bits 0-3, right 4-7, top 8-11, bottom 12-15.
		/// Left and right colours take seven bits at 16 and 23; bit 30 marks diagonal down and bit
		/// 31 diagonal up.
		/// </summary>
		private uint Borders1(IXf xf)
		{
			uint rv = 0;
			uint tmpBorder = 0;

			rv |= (uint)xf.Borders.GetLineStyle(BordersIndex.EdgeLeft);
			// If the OR changed the word, this edge has a nonzero style; a left style of 1 turns 0
			// into 1 and sets hasLeft.
			hasBorders(ref hasLeft, rv, ref tmpBorder);

			rv |= ((uint)xf.Borders.GetLineStyle(BordersIndex.EdgeRight) << 4);
			hasBorders(ref hasRight, rv, ref tmpBorder);

			rv |= ((uint)xf.Borders.GetLineStyle(BordersIndex.EdgeTop) << 8);
			hasBorders(ref hasTop, rv, ref tmpBorder);

			rv |= ((uint)xf.Borders.GetLineStyle(BordersIndex.EdgeBottom) << 12);
			hasBorders(ref hasBottom, rv, ref tmpBorder);

			rv |= (uint)((Colors.ExtendedTransformIndexToBiff(xf.Borders.GetColorIndex(BordersIndex.EdgeLeft), hasLeft) & 0x7F) << 16);
			rv |= (uint)((Colors.ExtendedTransformIndexToBiff(xf.Borders.GetColorIndex(BordersIndex.EdgeRight), hasRight) & 0x7F) << 23);
			if (xf.Borders.GetLineStyle(BordersIndex.DiagonalDown) != BorderLineStyle.None)
			{
				rv |= 0x40000000; //bl tr
				hasDiagonalDown = true;
			}
			if (xf.Borders.GetLineStyle(BordersIndex.DiagonalUp) != BorderLineStyle.None)
			{
				rv |= 0x80000000; //tl br
				hasDiagonalUp = true;
			}
			return rv;
		}

		/// <summary>
		/// Compares the word with its last snapshot, sets the flag on any change, then updates the
		/// snapshot for the next edge.
		/// </summary>
		private void hasBorders(ref bool hasSide, uint rv, ref uint tmp)
		{
			if (rv != tmp)
				hasSide = true;
			tmp = rv;
		}

		/// <summary>
		/// The four style nibbles, lowest first, go to slots 2, 3, 0 and 1. Colours at bits 16-22
		/// and 23-29 go to slots 2 and 3.
		/// </summary>
		private void SetBorders1(uint rv, XfTable.XfData xf)
		{
			xf.BorderLineStyles = new BorderLineStyle[8];
			xf.BorderLineStyles[2] = (BorderLineStyle)(rv & 0x0f);
			xf.BorderLineStyles[3] = (BorderLineStyle)((rv & 0xf0) >> 4);
			xf.BorderLineStyles[0] = (BorderLineStyle)((rv & 0xf00) >> 8);
			xf.BorderLineStyles[1] = (BorderLineStyle)((rv & 0xf000) >> 12);
			xf.BorderColors = new int[8];

			xf.BorderColors[2] = Colors.TransformIndexFromBiff((int)(rv & 0x7F0000) >> 16);
			xf.BorderColors[3] = Colors.TransformIndexFromBiff((int)(rv & 0x3f800000) >> 23);
			usedDiagonalBorders = (rv & 0xC0000000) >> 30;
		}

		/// <summary>
		/// Needs SetBorders1 to run first, since it allocates both arrays and sets
		/// usedDiagonalBorders. Bits 0-6 and 7-13 are colours for slots 0 and 1.
		/// </summary>
		private void SetBorders2(uint rv, XfTable.XfData xf)
		{
			xf.BorderColors[0] = Colors.TransformIndexFromBiff((short)(rv & 0x7F));
			xf.BorderColors[1] = Colors.TransformIndexFromBiff((short)((rv & 0x3F80) >> 7));

			// The diagonal colour (bits 14-20) and style (bits 21-24) go to slot 6 when bit 30 was
			// set and to slot 7 when bit 31 was; if both were set, both slots get the same values.
			if ((usedDiagonalBorders & 0x01) != 0)
			{
				xf.BorderColors[6] = Colors.TransformIndexFromBiff((short)((rv & 0x1fc000) >> 14));
				xf.BorderLineStyles[6] = (BorderLineStyle)((rv & 0x1E00000) >> 21);
			}
			if ((usedDiagonalBorders & 0x02) != 0)
			{
				xf.BorderColors[7] = Colors.TransformIndexFromBiff((short)((rv & 0x1fc000) >> 14));
				xf.BorderLineStyles[7] = (BorderLineStyle)((rv & 0x1E00000) >> 21);
			}
			// The fill pattern is in the top six bits.
			uint pat = (uint)(rv & 0xFC000000) >> 26;
			xf.Pattern = (Pattern)pat;
		}

		private uint Borders2(IXf xf)
		{
			// Only one diagonal fits in the word: diagonal down is used when it has a style,
			// otherwise diagonal up.
			BordersIndex diagonal = xf.Borders.GetLineStyle(BordersIndex.DiagonalDown) != BorderLineStyle.None ? BordersIndex.DiagonalDown : BordersIndex.DiagonalUp;
			bool hasDiagonal = diagonal == BordersIndex.DiagonalDown ? hasDiagonalDown : hasDiagonalUp;
			int rv = 0 | ((Colors.ExtendedTransformIndexToBiff(xf.Borders.GetColorIndex(BordersIndex.EdgeTop), hasTop) & 0x7F))
				| ((Colors.ExtendedTransformIndexToBiff(xf.Borders.GetColorIndex(BordersIndex.EdgeBottom), hasBottom) & 0x7F) << 7)
				| ((Colors.ExtendedTransformIndexToBiff(xf.Borders.GetColorIndex(diagonal), hasDiagonal) & 0x7F) << 14)
					| (int)(xf.Borders.GetLineStyle(diagonal)) << 21;

			uint pat = (uint)xf.Interior.Pattern;
			// Any nonzero interior or pattern colour with pattern None is written as Solid.
			if (xf.Interior.ColorIndex != 0 || xf.Interior.PatternColorIndex != 0)
				if (pat == (int)Pattern.None)
					pat = (uint)Pattern.Solid;
			return (uint)rv | (pat << 26);
		}

		/// <summary>
		/// Interior colour goes in bits 0-6 and pattern colour in bits 7-13. Bit 13 is set when the
		/// pattern colour is 0, and 0x20C0 is ORed in when both colours are 0.
		/// </summary>
		private ushort PatternMethod(IXf xf)
		{
			ushort rv = (ushort)((Colors.TransformIndexToBiff(xf.Interior.PatternColorIndex) << 7) & 0x3F80);
			rv |= (ushort)((Colors.TransformIndexToBiff(xf.Interior.ColorIndex) & 0x7F));
			if (xf.Interior.PatternColorIndex == 0)
				rv |= 0x2000; //automatic pattern color
			if (xf.Interior.PatternColorIndex == 0 && xf.Interior.ColorIndex == 0)
				rv |= 0x20C0; //dont fill
			return rv;
		}

		/// <summary>
		/// Bits 0-6 become the background colour and bits 7-13 the foreground colour, the fields
		/// that PatternMethod fills from ColorIndex and PatternColorIndex.
		/// </summary>
		private void SetPattern(ushort rv, XfTable.XfData xf)
		{
			xf.PatternBgColorIndex = Colors.TransformIndexFromBiff((short)(rv & 0x7f));
			xf.PatternFgColorIndex = Colors.TransformIndexFromBiff((short)((rv & 0x3f80) >> 7));
		}

		/// <summary>
		/// Returns the value already shifted into bits 4-6; any other alignment throws an
		/// ApplicationException with a resource message.
		/// </summary>
		private byte GetVAlign(VAlign vAlign)
		{
			switch (vAlign)
			{
				case VAlign.Top:
					return 0x00;
				case VAlign.Center:
					return 0x10;
				case VAlign.Bottom:
					return 0x20;
				case VAlign.Justify:
					return 0x30;
				case VAlign.Distributed:
					return 0x40;
			}
			throw new System.ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("UndefinedItem"), "Vertical Alignment"));
		}

		/// <summary>
		/// Takes the unshifted value 0-4; 5 to 7 give Undefined.
		/// </summary>
		private VAlign GetVAlignByIndex(byte index)
		{
			switch (index)
			{
				case 0:
					return VAlign.Top;
				case 1:
					return VAlign.Center;
				case 2:
					return VAlign.Bottom;
				case 3:
					return VAlign.Justify;
				case 4:
					return VAlign.Distributed;
				default:
					return VAlign.Undefined;
			}
		}

		/// <summary>
		/// Read masks the value to three bits, so all eight cases are reachable and the default is
		/// never reached from Read.
		/// </summary>
		private HAlign GetHAlignByIndex(byte index)
		{
			switch (index)
			{
				case 0:
					return HAlign.General;
				case 1:
					return HAlign.Left;
				case 2:
					return HAlign.Center;
				case 3:
					return HAlign.Right;
				case 4:
					return HAlign.Fill;
				case 5:
					return HAlign.Justify;
				case 6:
					return HAlign.CenterAcrossSelection;
				case 7:
					return HAlign.Distributed;
				default:
					return HAlign.Undefined;
			}
		}
	}
}
