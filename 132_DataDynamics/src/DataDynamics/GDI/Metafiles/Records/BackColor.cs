/*
 * Reads a SetBkColor record's single 32-bit Win32 color and, when rendered, assigns it as the
 * device's background color.
 */
using System.IO;
using System.Drawing;

namespace DataDynamics.GDI.Metafiles.Records
{
    /// <summary>
    /// EmfRecordType.SetBkColor
    /// </summary>
    internal class BackColor : MetaRecordBase
    {
        Color color;

        public BackColor(BinaryReader reader, EmfRecordType recordType, int recordSize)
            : base(recordType, recordSize, reader.BaseStream.Position)
        {

            // FromWin32 reads the COLORREF layout 0x00BBGGRR.
            this.color = ColorTranslator.FromWin32(reader.ReadInt32());
        }

        public override void Render(IRenderDevice renderDevice)
        {
            renderDevice.BackColor = this.color;
        }
    }
}
