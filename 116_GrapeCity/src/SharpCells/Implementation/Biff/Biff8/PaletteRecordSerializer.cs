/*
 * Writes the workbook's Colors as a palette record, a count followed by four bytes per colour, and
 * reads such a record back into the existing colour table.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
    using System;
    using System.Drawing;
    using System.IO;

    internal class PaletteRecordSerializer : RecordSerializer
    {
        public PaletteRecordSerializer() : base(RecordId.Palette)
        {
        }

        public override void Write(Biff.SerializationManager manager, Context context)
        {
            Colors colors = ((WorkbookContext) context).Workbook.Colors;
            BinaryWriter binaryWriter = manager.BinaryWriter;
            binaryWriter.Write(this.Id);
            // The length is the two-byte count plus four bytes per colour, so 56 colours give 226.
            binaryWriter.Write((short) ((4 * colors.Count) + 2));
            binaryWriter.Write((short) colors.Count);
            // Colour indexes run from 1, palette entries from 0.
            for (int i = 1; i <= colors.Count; i++)
            {
                byte r = colors[i].R;
                byte g = colors[i].G;
                byte b = colors[i].B;
                byte a = colors[i].A;
                binaryWriter.Write(r);
                binaryWriter.Write(g);
                binaryWriter.Write(b);
                binaryWriter.Write(a);
            }
        }

        public override void Read(Biff.SerializationManager manager, Context context)
        {
            WorkbookContext context2 = (WorkbookContext) context;
            BinaryReader binaryReader = manager.BinaryReader;
            binaryReader.ReadInt16();
            short num2 = binaryReader.ReadInt16();
            Colors colors = context2.Workbook.Colors;
            // Every entry is read so the stream stays in step, but entries past colors.Count are
            // dropped and the table never grows.
            for (int i = 0; i < num2; i++)
            {
                byte red = binaryReader.ReadByte();
                byte green = binaryReader.ReadByte();
                byte blue = binaryReader.ReadByte();
                byte alpha = binaryReader.ReadByte();
                if (i < colors.Count)
                {
                    // The fourth byte is ignored here: colours are stored with alpha 0xFF, while
                    // Write sends each colour's A in that place.
                    colors[i + 1] = Color.FromArgb(0xFF, red, green, blue);
                }
            }
        }
    }
}
