/*
 * Reads one clip rectangle from either an IntersectClipRect or an ExcludeClipRect record. Render
 * applies it only for IntersectClipRect; an ExcludeClipRect record is parsed but leaves the device
 * clip unchanged.
 */
using System;
using System.IO;
using System.Drawing;
using System.Globalization;

namespace DataDynamics.GDI.Metafiles.Records
{
    /*
typedef struct tagEMRINTERSECTCLIPRECT {
    EMR emr;
    RECTL rclClip;
} EMRINTERSECTCLIPRECT, *PEMRINTERSECTCLIPRECT;
*/

    internal class ChangeClipRect : MetaRecordBase
    {
        private RectL rclClip;

        public ChangeClipRect(BinaryReader reader, EmfRecordType recordType, int recordSize) :
            base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.IntersectClipRect && recordType != EmfRecordType.ExcludeClipRect)
            {
                throw new ArgumentException("invalid recordType");
            }

            this.rclClip = RectL.Read(reader);
        }

        public override void Render(IRenderDevice renderDevice)
        {
            if (RecordType == EmfRecordType.IntersectClipRect)
            {
                // FromLTRB turns edges into a size: left 10 and right 50 give a width of 40.
                renderDevice.IntersectClip(Rectangle.FromLTRB(rclClip.Left, rclClip.Top, rclClip.Right, rclClip.Bottom));
            }
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "IntersectClip: {0}", rclClip.ToString());
        }
    }

}
