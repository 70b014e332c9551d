/*
 * Parses a brush-creation record into a handle-table index and a LOGBRUSH32. Render builds the
 * matching System.Drawing brush and stores it in the device's handle table at that index. Solid
 * and hatched styles keep the record's color, the null style becomes a transparent brush, and
 * every pattern, DIB and indexed style becomes plain black. Later lookups of that index get this
 * brush.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace DataDynamics.GDI.Metafiles.Records
{
    /*
typedef struct tagEMRCREATEBRUSHINDIRECT
{
        EMR  emr;
        DWORD  ihBrush;          // brush handle index
        LOGBRUSH32 lb;
} EMRCREATEBRUSHINDIRECT, *PEMRCREATEBRUSHINDIRECT;
*/

    /// <summary>
    /// Creates a logical brush that has the specified style, color, and pattern. An application can subsequently 
    /// set this brush as the current brush by using the SelectObject function.
    /// </summary>
    internal class CreateBrushIndirect : MetaRecordBase
    {
        /// <summary>
        /// Slot in renderDevice.HandleTable that Render fills.
        /// </summary>
        private readonly int ihBrush;
        private LogBrush32 lb;

        /// <summary>
        /// Three int32 values in record order (style, COLORREF color, hatch), so Read consumes 12
        /// bytes.
        /// </summary>
        internal struct LogBrush32
        {
            public Win32BrushStyle lbStyle;
            public int lbColor;
            public Win32HatchStyle lbHatch;

            public static LogBrush32 Read(BinaryReader reader)
            {
                LogBrush32 lpb = new LogBrush32();
                lpb.lbStyle = (Win32BrushStyle)reader.ReadInt32();
                lpb.lbColor = reader.ReadInt32();
                lpb.lbHatch = (Win32HatchStyle)reader.ReadInt32();
                return lpb;
            }

            public override string ToString()
            {
                return String.Format(CultureInfo.InvariantCulture, "{0} {1} {2}",
                    lbStyle.ToString(),
                    ColorTranslator.FromWin32(lbColor).ToString(),
                    lbHatch.ToString());
            }
        }


        public CreateBrushIndirect(BinaryReader reader, EmfRecordType recordType, int recordSize) :
            base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.CreateBrushIndirect)
            {
                throw new ArgumentOutOfRangeException("recordType");
            }

            this.ihBrush = reader.ReadInt32();
            this.lb = LogBrush32.Read(reader);
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", base.ToString(), this.ihBrush, this.lb.ToString());
        }

        public override void Render(IRenderDevice renderDevice)
        {
            Brush brush;
            switch (this.lb.lbStyle)
            {
                case Win32BrushStyle.Solid:
                    // The color is a COLORREF, so 0x000000FF becomes red.
                    brush = new SolidBrush(ColorTranslator.FromWin32(this.lb.lbColor));
                    break;

                case Win32BrushStyle.Hatched:
                    // Horizontal is the fallback when the hatch value matches none of the cases
                    // below.
                    HatchStyle styleHatch = HatchStyle.Horizontal;
                    switch (lb.lbHatch)
                    {
                        case Win32HatchStyle.BDiagonal:
                            styleHatch = HatchStyle.BackwardDiagonal;
                            break;

                        case Win32HatchStyle.Cross:
                            styleHatch = HatchStyle.Cross;
                            break;

                        case Win32HatchStyle.DiagCross:
                            styleHatch = HatchStyle.DiagonalCross;
                            break;

                        case Win32HatchStyle.FDiagonal:
                            styleHatch = HatchStyle.ForwardDiagonal;
                            break;

                        case Win32HatchStyle.Horizontal:
                            styleHatch = HatchStyle.Horizontal;
                            break;

                        case Win32HatchStyle.Vertical:
                            styleHatch = HatchStyle.Vertical;
                            break;
                    }

                    brush = new HatchBrush(styleHatch, ColorTranslator.FromWin32(this.lb.lbColor));
                    break;

                case Win32BrushStyle.Null:
                    // Brushes.Transparent and Brushes.Black are shared static instances, not new
                    // brushes per record.
                    brush = Brushes.Transparent;
                    break;

                case Win32BrushStyle.Pattern8x8:
                case Win32BrushStyle.DibPattern8x8:
                case Win32BrushStyle.MonoPattern:
                case Win32BrushStyle.Pattern:
                case Win32BrushStyle.Indexed:
                case Win32BrushStyle.DibPattern:
                case Win32BrushStyle.DibPatternPt:
                default:
                    brush = Brushes.Black;
                    break;
            }

            // Overwrites the slot without disposing whatever it held before.
            renderDevice.HandleTable[this.ihBrush] = brush;
        }
    }
}
