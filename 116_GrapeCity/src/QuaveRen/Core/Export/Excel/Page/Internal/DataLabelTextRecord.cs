/*
 * Writes one text value for a series point as a record with id 516, and reads such a record into
 * the series data list that link selects.
 */
using System.Collections;
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal class DataLabelTextRecord
	{
		public static void WriteItem(string label, int seriesNumber, int pointNumber, BinaryWriter bw)
		{
			bw.Write((ushort)516);
			// The position of the length field is captured before its zero placeholder is written.
			// sizePatcher.WriteInt16 is called only after the variable-length string, when the
			// body size is known.
			RecordSizePatcher sizePatcher = new RecordSizePatcher(bw.BaseStream.Position);
			bw.Write((ushort)0);
			bw.Write((ushort)pointNumber);
			bw.Write((ushort)seriesNumber);
			bw.Write((ushort)0);
			BiffCodec.WriteN2UnicodeString(bw, label);
			sizePatcher.WriteInt16(bw);
		}

		public static void ReadItem(ChartSeriesDataCollection seriesCollection, uint link, BinaryReader br)
		{
			br.ReadUInt16();
			var pointNumber = br.ReadInt16();
            var seriesNumber = br.ReadInt16();
			br.ReadInt16();
			var text = BiffCodec.ReadN2UnicodeString(br);
            var item = seriesCollection[seriesNumber];
		    // Link 1 stores into ValuesNumbers, 2 into XValuesNumbers and 3 into BubbleSizeValues.
		    // Any other link leaves the data unchanged, though the record has still been consumed.
		    switch (link)
		    {
		        case 1:
		            ((IList)item.ValuesNumbers)[(int)pointNumber] = text;
		            break;
		        case 2:
		            item.XValuesNumbers[(int)pointNumber] = text;
		            break;
		        case 3:
		            item.BubbleSizeValues[(int)pointNumber] = text;
		            break;
            }
		}
	}
}
