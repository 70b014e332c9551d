/*
 * Decodes a color palette table into palette objects holding color arrays plus, from version 1,
 * background-usability flags and name ids for palette and entry labels. Name ids become strings
 * only when ResolveLabels is called with the font's name table; after that LabelsResolved is true
 * and EntryLabels is set if entry label ids were present.
 */
using System;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType;

internal class CpalTable : TableBase
{
	private readonly CpalPalette[] palettes;

	private string[] entryLabels;

	private readonly ushort[] paletteLabelIds;

	private readonly ushort[] entryLabelIds;

	private bool labelsResolved;

	public bool LabelsResolved => labelsResolved;

	public CpalPalette[] Palettes => palettes;

	public string[] EntryLabels => entryLabels;

	internal unsafe CpalTable(byte* data)
	{
		int version = BigEndian.ReadUInt16AsInt32(data);
		int entryCount = BigEndian.ReadUInt16AsInt32(data + 2);
		int paletteCount = BigEndian.ReadUInt16AsInt32(data + 4);
		int colorRecordCount = BigEndian.ReadUInt16AsInt32(data + 6);
		// Color records are located by a 32-bit offset from the table start stored at byte 8;
		// entry count is at byte 2 and palette count at byte 4.
		uint* colors = (uint*)(data + BigEndian.ReadInt32(data + 8));
		byte* start = data;
		data += 12;
		// Each palette copies entryCount 4-byte color records without byte swapping, e.g. 4
		// entries are 16 bytes, starting at the palette's first color index read from the array at
		// byte 12.
		ulong paletteSize = (uint)(entryCount << 2);
		CpalPalette[] array = new CpalPalette[paletteCount];
		palettes = array;
		for (int i = 0; i < paletteCount; i++)
		{
			int firstColor = BigEndian.ReadUInt16AsInt32(data);
			uint[] paletteColors = new uint[entryCount];
			fixed (uint* dst = paletteColors)
			{
				Buffer.MemoryCopy(colors + firstColor, dst, paletteSize, paletteSize);
			}
			array[i] = new CpalPalette(paletteColors);
			data += 2;
		}
		// Version 1 adds three 32-bit offsets right after the first-color indices; an offset of 0
		// means that array is absent.
		if (version >= 1)
		{
			uint typesOffset = BigEndian.ReadUInt32(data);
			uint labelsOffset = BigEndian.ReadUInt32(data + 4);
			uint entryLabelsOffset = BigEndian.ReadUInt32(data + 8);
			if (typesOffset != 0)
			{
				data = start + typesOffset;
				for (int j = 0; j < paletteCount; j++)
				{
					uint type = BigEndian.ReadUInt32(data);
					// Bit 0 marks a palette usable on light backgrounds, bit 1 on dark ones.
					if ((type & 1) != 0)
					{
						array[j].UsableWithLightBackground = true;
					}
					if ((type & 2) != 0)
					{
						array[j].UsableWithDarkBackground = true;
					}
					data += 4;
				}
			}
			if (labelsOffset != 0)
			{
				data = start + labelsOffset;
				this.paletteLabelIds = new ushort[paletteCount];
				fixed (ushort* dst = this.paletteLabelIds)
				{
					BigEndian.CopySwappingBytes(data, (byte*)dst, paletteCount);
				}
			}
			if (entryLabelsOffset != 0)
			{
				data = start + entryLabelsOffset;
				this.entryLabelIds = new ushort[entryCount];
				fixed (ushort* dst2 = this.entryLabelIds)
				{
					BigEndian.CopySwappingBytes(data, (byte*)dst2, entryCount);
				}
			}
		}
	}

	public void ResolveLabels(NameTable2 nameTable)
	{
		NameTable2.NameRecord[] nameRecords = nameTable.NameRecords;
		ushort[] array = this.paletteLabelIds;
		if (array != null)
		{
			CpalPalette[] array2 = palettes;
			for (int i = 0; i < array.Length; i++)
			{
				int nameId = array[i];
				// 65535 means no label, so that label stays null.
				if (nameId != 65535)
				{
					array2[i].Label = Font.FindBestName(nameRecords, nameId);
				}
			}
		}
		ushort[] array3 = this.entryLabelIds;
		if (array3 != null)
		{
			entryLabels = new string[array3.Length];
			for (int j = 0; j < array3.Length; j++)
			{
				int nameId2 = array3[j];
				if (nameId2 != 65535)
				{
					entryLabels[j] = Font.FindBestName(nameRecords, nameId2);
				}
			}
		}
		labelsResolved = true;
	}
}
