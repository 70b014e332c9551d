/*
 * Parses an EMF text output record, in ANSI or wide form, and draws its text on the device. The
 * constructor reads the bounds, graphics mode, scales and the nested EmrText header. It then reads
 * the string and the per-character spacing values in whichever order their offsets put them. Gap
 * and trailing bytes are skipped so the reader ends at the record's end. The string is shaped
 * once, then drawn in Render inside a saved context, with optional clipping and background fill.
 */
using System.IO;
using System.Text;
using System.Drawing;
using System;
using GrapeCity.QuaveRen.Export.Pdf.AR.Implementation;

namespace DataDynamics.GDI.Metafiles.Records
{
    internal class ExtTextOut : MetaRecordBase
    {

        private RectL rclBounds;
        private int iGraphicsMode;
        private float exScale;
        private float eyScale;
        /// <summary>
        /// Mirrors the fixed text header: reference point, character count, string and spacing
        /// offsets, options, and clip rectangle.
        /// </summary>
        internal class EmrText
        {
            [Flags]
            internal enum TextOptions
            {
                /// <summary>
                /// Option values combine bitwise, and Render tests each one with its own mask.
                /// </summary>
                Opaque = 0x00000002,
                Clipped = 0x00000004
            }

            /// <summary>
            /// Reads the fields in stream order, 40 bytes in all.
            /// </summary>
            public static EmrText Read(BinaryReader reader)
            {
                EmrText et = new EmrText();
                et.ptlReference = new Point(reader.ReadInt32(), reader.ReadInt32());
                et.nChars = reader.ReadInt32();
                et.offString = reader.ReadInt32();
                et.fOptions = (TextOptions)reader.ReadInt32();
                et.rcl = RectL.Read(reader);
                et.offDx = reader.ReadInt32();
                return (et);
            }
            public Point ptlReference;
            public int nChars;
            public int offString;
            public TextOptions fOptions;
            public RectL rcl;
            public int offDx;
        }

        private EmrText emrText;

        private string textToRender;
        public string TextToRender => textToRender;

        public float EXScale => exScale;

        public float EYScale => eyScale;

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0} bounds: {1} Scale X: {2} Scale Y: {3} Text: {4}", base.ToString(), rclBounds, exScale, eyScale, textToRender);
            return (sb.ToString());
        }

        public ExtTextOut(BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.ExtTextOutA && recordType != EmfRecordType.ExtTextOutW)
                throw new System.ArgumentException("invalid record type");
            rclBounds = RectL.Read(reader);
            iGraphicsMode = reader.ReadInt32();
            exScale = reader.ReadSingle();
            eyScale = reader.ReadSingle();
            emrText = EmrText.Read(reader);

            int countOfChars = emrText.nChars;
            int offsetOfString = emrText.offString;
            int offsetOfDx = emrText.offDx;

            char[] vector = new char[countOfChars];

            string s;
            // Whichever block lies earlier in the record is read first, since the reader only
            // moves forward. The 76 bytes (18 * 4 + 4) are the 8-byte type and size header plus
            // the 68 bytes read above, so offString 76 skips nothing.
            if (emrText.offString < emrText.offDx)
            {
                // first string. then vector
                // first, read extra bytes to jump us up to the string
                reader.ReadBytes(offsetOfString - (18 * 4 + 4)); // offsets are counted from the start of the record
                // Wide records store 2 bytes per character and ANSI records store 1.
                if (RecordType == EmfRecordType.ExtTextOutW)
                    s = StreamUtil.GetNullTermString(reader, countOfChars);
                else
                    s = StreamUtil.GetNullTermStringASCII(reader, countOfChars);
                // This skips the gap after the string; for example, a wide record with 5
                // characters, offString 76 and offDx 88 skips 88 - (76 + 10) = 2 bytes.
                reader.ReadBytes(offsetOfDx - (offsetOfString + (RecordType == EmfRecordType.ExtTextOutW ? 2 : 1) * countOfChars));
                for (int i = 0; i < countOfChars; i++)
                    vector[i] = (char)reader.ReadInt32();
                // OK, now we're at the end of the Dx vector. We might have some extra bytes left in this ExtTextOut
                reader.ReadBytes(((int)RecordSize) - (offsetOfDx + (4 * countOfChars)));
            }
            else
            {
                // first vector, then string
                reader.ReadBytes(offsetOfDx - (18 * 4 + 4));
                // Here the spacing values come first, so the gap before the string is measured
                // from where the 4-byte values end.
                for (int i = 0; i < countOfChars; i++)
                    vector[i] = (char)reader.ReadInt32();
                reader.ReadBytes(offsetOfString - (offsetOfDx + (4 * countOfChars)));
                if (RecordType == EmfRecordType.ExtTextOutW)
                    s = StreamUtil.GetNullTermString(reader, countOfChars);
                else
                    s = StreamUtil.GetNullTermStringASCII(reader, countOfChars);
                // Trailing bytes after the string are skipped so the next record starts at the
                // right place.
                reader.ReadBytes(((int)RecordSize) - (offsetOfString + ((RecordType == EmfRecordType.ExtTextOutW ? 2 : 1) * countOfChars)));
            }

            // The shaped string is what Render draws and what TextToRender exposes.
            textToRender = RTextForPdf.ShapeText(s, false);
        }

        public override void Render(IRenderDevice device)
        {

            // The context is saved so that the clip set below is undone by RestoreContext at the
            // end.
            device.SaveContext();

            if ((emrText.fOptions & EmrText.TextOptions.Clipped) != 0)
                device.IntersectClip(emrText.rcl.ToRectangle());

            // The Opaque option fills the text rectangle with the device background color, through
            // a new solid brush, before the text is drawn.
            if ((emrText.fOptions & EmrText.TextOptions.Opaque) != 0)
            {
                RectL r = emrText.rcl;
                var oldBrush = device.Brush;
                device.Brush = new SolidBrush(device.BackColor);
                device.Rectangle(r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top);
            }
            if (device.Font.GdiVerticalFont)
            {
                // Vertical fonts aren't rendered correctly if we call the underlying GDI implementation as follows, 
                // so we approximate by aligning the point to be the top left of the rectangle.
                device.DrawString(textToRender, new Point(rclBounds.Left, rclBounds.Top));
            }
            else
            {
                // Horizontal fonts are drawn at the record's reference point.
                device.DrawString(textToRender, emrText.ptlReference);
            }

            device.RestoreContext(-1);
        }
    }
}
