/*
 * Holds string constants shared by chart drawing code, including the DrawingML chart namespace
 * URI, and a helper that drains a stream into a byte array sized to exactly the bytes read.
 */
using System.IO;

namespace GrapeCity.Documents.Excel.Drawing
{
    class ChartPartHelpers
    {
        public const string GraphicFrameGuid = "{31F19639-BCED-4A60-ADC4-E9642A236FB7}";
        public const string ChartGraphicGuid = "{E45631CC-5BF2-4C18-A39C-3461C7D3F71A}";
        public const string ChartSpaceGuid = "{909E8E84-426E-40DD-AFC4-6F175D3DCCD1}";
        public const string PlotAreaGuid = "{91240B29-F687-4F45-9708-019B960494DF}";
        public const string ChartNamespaceUri = "http://schemas.openxmlformats.org/drawingml/2006/chart";

        /// <summary>
        /// Reads 1024 bytes at a time into a buffer that starts at 1 MiB and doubles whenever fewer
        /// than 1024 bytes of room remain, then copies out the filled prefix; an already exhausted
        /// stream yields an empty array.
        /// </summary>
        internal static byte[] ReadAllBytes(Stream stream)
        {
            byte[] raw = new byte[1024 * 1024];
            int pos = 0;
            while (true)
            {
                // E.g. at pos 1048000 the next read would pass 1048576, so the buffer grows to 2
                // MiB first.
                if (pos + 1024 > raw.Length)
                {
                    byte[] bu = new byte[raw.Length * 2];
                    System.Array.Copy(raw, bu, raw.Length);
                    raw = bu;
                }
                // Read will return anything from 0 to the requested count.
                int n = stream.Read(raw, pos, 1024);
                // The end of the file is reached.
                if (n <= 0)
                    break;
                pos += n;
            }

            // Trims the buffer.
            var bbuf = new byte[pos];
            System.Array.Copy(raw, bbuf, pos);
            return bbuf;
        }
    }
}
