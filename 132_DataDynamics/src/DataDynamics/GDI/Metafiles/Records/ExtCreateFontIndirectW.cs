/*
 * Parses an EMF font creation record and, when rendered, stores the resulting font in the device
 * handle table at the record's index. The constructor measures how many bytes the font structure
 * consumed. It then skips ahead or rewinds so the reader ends exactly at the record's end.
 */
using System.IO;

namespace DataDynamics.GDI.Metafiles.Records
{
    internal class ExtCreateFontIndirectW : MetaRecordBase
    {
        private readonly int ihFont;
        private readonly ExtLogFont elfw;

        public ExtCreateFontIndirectW(BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.ExtCreateFontIndirectW)
                throw new System.ArgumentException("recordType");

            long start = reader.BaseStream.Position;

            ihFont = reader.ReadInt32();
            elfw = ExtLogFont.Read(reader);
            long end = reader.BaseStream.Position;

            // Example: recordSize 100 with 88 bytes consumed gives 4 bytes to skip; a negative
            // result rewinds the stream by that amount.
            long jump = recordSize - (end - start) - 8; // remove size and type field from record size

            if (jump > 0)
                reader.ReadBytes((int)jump);
            else if (jump < 0)
                reader.BaseStream.Position += jump; // Jump back so we don't go past the end of the font record.
        }

        public override void Render(IRenderDevice renderDevice)
        {
            var wordpad = renderDevice.IsWordpadDocObject;
            // This replaces whatever object already sits in that slot, and the font built depends
            // on the device's IsWordpadDocObject flag.
            renderDevice.HandleTable[ihFont] = elfw.ToFont(wordpad);
            renderDevice.FontEscapement = elfw.elfLogFont.lfEscapement;
        }

        public override string ToString()
        {
            // The face name is a fixed char array, so padding spaces, tabs, line breaks and nulls
            // are trimmed for display.
            string faceName = new string(elfw.elfLogFont.lfFaceName).Trim(new char[] { ' ', '\t', '\r', '\0', '\n' });
            return (string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, Face name: {1}, {2} {3}", base.ToString(), faceName, elfw.elfLogFont.lfClipPrecision, elfw.elfLogFont.lfOutPrecision));
        }
    }
}
