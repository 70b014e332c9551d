/*
 * Reads a default-text block. It skips a leading record's body by its length without checking that
 * record's id. Then, only if the next id is 4133, it reads chart text in the default-text context;
 * otherwise it rewinds two bytes so the caller reads that id.
 */
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation.Biff.ChartBlocks;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class DefaultTextBlock
    {
        public static void Read(Chart chart, System.IO.BinaryReader br)
        {
            ReadBegin(br);
            ReadTextProperties(chart, br);
        }

        private static void ReadTextProperties(Chart chart, System.IO.BinaryReader br)
        {
            if ((short)br.ReadUInt16() == 4133)
            {
                ChartText.Read(TextContext.DefaultText, chart, br);
                return;
            }
            else
            {
                br.BaseStream.Position -= (long)2;
                return;
            }
        }

        private static void ReadBegin(System.IO.BinaryReader br)
        {
            ushort num1 = br.ReadUInt16();
            br.ReadBytes(num1);
        }

        public DefaultTextBlock()
        {
        }
    }
}
