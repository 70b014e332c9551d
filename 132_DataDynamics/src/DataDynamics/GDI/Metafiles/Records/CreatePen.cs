using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DataDynamics.GDI.Metafiles.Records
{
    // http://msdn2.microsoft.com/en-us/library/aa926421.aspx
    /*
typedef struct tagEMRCREATEPEN
{
	EMR      emr;
	DWORD    ihPen;        // Pen handle index associated with new pen
	LOGPEN   lopn;         // Pen attributes
} EMRCREATEPEN, *PEMRCREATEPEN;
*/

    /// <summary>
    /// Creates a logical pen that has the specified width, line style, and color. Once created, this pen can 
    /// subsequently be selected into a device context. 
    /// </summary>
    internal class CreatePen : MetaRecordBase
    {
        private int penIndex;
        private LogPen logPen;

        public CreatePen(BinaryReader reader, EmfRecordType recordType, int recordSize) :
            base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.CreatePen)
            {
                throw new ArgumentOutOfRangeException("recordType");
            }

            this.penIndex = reader.ReadInt32();
            this.logPen = LogPen.Read(reader);
        }

        public int PenIndex { get { return this.penIndex; } }
        public LogPen LogPen { get { return this.logPen; } }

        /// <summary>
        /// Creates a .Net pen that represents the Win32 logical pen.
        /// </summary>
        public Pen CreateNetPen()
        {
            return logPen.CreateNetPen();
        }

        public override void Render(IRenderDevice renderDevice)
        {
            Pen pen = new Pen(ColorTranslator.FromWin32(logPen.color), logPen.width_x);
            pen.DashStyle = DashStyleFromWin32PenStyles(logPen.style);
            if ((logPen.style & Win32PenStyles.StyleMask) == Win32PenStyles.StyleNull)
            {
                pen.Color = Color.Transparent;
            }

            renderDevice.HandleTable[this.penIndex] = pen;
        }

        public DashStyle DashStyleFromWin32PenStyles(Win32PenStyles style)
        {
            switch (style & Win32PenStyles.StyleMask)
            {
                case Win32PenStyles.StyleDash:
                    return DashStyle.Dash;
                case Win32PenStyles.StyleDashDot:
                    return DashStyle.DashDot;
                case Win32PenStyles.StyleDashDotDot:
                    return DashStyle.DashDotDot;
                case Win32PenStyles.StyleDot:
                    return DashStyle.Dot;
                case Win32PenStyles.StyleInsideFrame:
                    return DashStyle.Solid;
                case Win32PenStyles.StyleNull:
                    return DashStyle.Solid;
                case Win32PenStyles.TypeCosmetic:
                    return DashStyle.Solid;
                case Win32PenStyles.StyleUserStyle:
                    return DashStyle.Solid;
                default:
                    return DashStyle.Solid;
            }
        }
    }
}
