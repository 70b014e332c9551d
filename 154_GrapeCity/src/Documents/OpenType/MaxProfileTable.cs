/*
 * Reads the maximum-profile table in one of two forms and writes the same form back. The short
 * form holds only the glyph count; the full form adds thirteen limits. The version word decides
 * which form is read and is remembered for Write. Write adds a TableRecord holding the unpadded
 * length and then pads to four bytes.
 */
using GrapeCity.Documents.Text;
using System.Collections.Generic;

#pragma warning disable 1591

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    ///  Maximum Profile
    /// </summary>
    internal unsafe class MaxProfileTable : TableBase
    {
        private readonly ushort numGlyphs;
        private readonly ushort maxPoints;
        private readonly ushort maxContours;
        private readonly ushort maxCompositePoints;
        private readonly ushort maxCompositeContours;
        private readonly ushort maxZones;
        private readonly ushort maxTwilightPoints;
        private readonly ushort maxStorage;
        private readonly ushort maxFunctionDefs;
        private readonly ushort maxInstructionDefs;
        private readonly ushort maxStackElements;
        private readonly ushort maxSizeOfInstructions;
        private readonly ushort maxComponentElements;
        private readonly ushort maxComponentDepth;
        private readonly bool isVersion10;

        internal MaxProfileTable(byte* data)
        {
            uint by = BigEndian.ReadUInt32(data);
            // In 16.16 fixed point, 65536 is version 1.0 (the full form) and 20480 is version 0.5
            // (the short form).
            if (by == 65536u)
                isVersion10 = true;
            else if (by == 20480u)
                isVersion10 = false;
            else
            {
                // Any other version goes to ErrorThrower; if that call returns, the table is read
                // as the short form.
                ErrorThrower.ThrowErrorUInt02(by);
                isVersion10 = false;
            }

            numGlyphs = BigEndian.ReadUInt16BigEndian(data + 4);
            // In the short form every limit keeps its default of 0, so the limit properties return
            // 0.
            if (isVersion10)
            {
                // Thirteen 16-bit limits sit at offsets 6 through 30, in file order.
                maxPoints = BigEndian.ReadUInt16BigEndian(data + 6);
                maxContours = BigEndian.ReadUInt16BigEndian(data + 8);
                maxCompositePoints = BigEndian.ReadUInt16BigEndian(data + 10);
                maxCompositeContours = BigEndian.ReadUInt16BigEndian(data + 12);
                maxZones = BigEndian.ReadUInt16BigEndian(data + 14);
                maxTwilightPoints = BigEndian.ReadUInt16BigEndian(data + 16);
                maxStorage = BigEndian.ReadUInt16BigEndian(data + 18);
                maxFunctionDefs = BigEndian.ReadUInt16BigEndian(data + 20);
                maxInstructionDefs = BigEndian.ReadUInt16BigEndian(data + 22);
                maxStackElements = BigEndian.ReadUInt16BigEndian(data + 24);
                maxSizeOfInstructions = BigEndian.ReadUInt16BigEndian(data + 26);
                maxComponentElements = BigEndian.ReadUInt16BigEndian(data + 28);
                maxComponentDepth = BigEndian.ReadUInt16BigEndian(data + 30);
            }
        }

        /// <summary>
        /// The short form writes 6 bytes (Length 6, padded to 8). The full form writes 32 bytes,
        /// matching the capacity reserved.
        /// </summary>
        internal void Write(FontWriter w, List<TableRecord> list)
        {
            var record = new TableRecord() { Tag = TableTag.maxp, Offset = w.Position };

            if (!isVersion10)
            {
                // Writes version 0.5, the same value the constructor accepted for the short form.
                w.WriteInt32(20480);
                w.WriteUInt16(numGlyphs);
            }
            else
            {
                w.EnsureCapacityAhead(32);
                w.WriteInt32(65536);
                w.WriteUInt16(numGlyphs);
                w.WriteUInt16(maxPoints);
                w.WriteUInt16(maxContours);
                w.WriteUInt16(maxCompositePoints);
                w.WriteUInt16(maxCompositeContours);
                w.WriteUInt16(maxZones);
                w.WriteUInt16(maxTwilightPoints);
                w.WriteUInt16(maxStorage);
                w.WriteUInt16(maxFunctionDefs);
                w.WriteUInt16(maxInstructionDefs);
                w.WriteUInt16(maxStackElements);
                w.WriteUInt16(maxSizeOfInstructions);
                w.WriteUInt16(maxComponentElements);
                w.WriteUInt16(maxComponentDepth);
            }

            record.Length = w.Position - record.Offset; list.Add(record);

            w.PadToFourBytes();
        }

        public bool IsVersion10 => isVersion10;

        public ushort NumGlyphs => numGlyphs;

        public int MaxPoints => maxPoints;

        public int MaxContours => maxContours;

        public int MaxCompositePoints => maxCompositePoints;

        public int MaxCompositeContours => maxCompositeContours;

        public int MaxZones => maxZones;

        public int MaxTwilightPoints => maxTwilightPoints;

        public int MaxStorage => maxStorage;

        public int MaxFunctionDefs => maxFunctionDefs;

        public int MaxInstructionDefs => maxInstructionDefs;

        public int MaxStackElements => maxStackElements;

        public int MaxSizeOfInstructions => maxSizeOfInstructions;

        public int MaxComponentElements => maxComponentElements;

        public int MaxComponentDepth => maxComponentDepth;
    }
}
