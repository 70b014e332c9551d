namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System.Collections;
	using System.IO;

	using GrapeCity.SharpCells.Implementation.Charts;

	/// <summary>
	/// Implements io functionality for 'Label' record described on page 537 
	/// of "Microsoft Excel 97 Developer's Kit"
	/// </summary>
	internal class LabelProcessor
	{
		#region static
		/// <param name="label"></param>
		/// <param name="seriesNumber"></param>
		/// <param name="pointNumber"></param>
		/// <param name="bw"></param>
		public static void WriteItem(string label, int seriesNumber, int pointNumber, BinaryWriter bw)
		{
			//biff8
			bw.Write((ushort)RecordId.Label);		
			// Marks the length position so it can be patched once the string length is known.
			Label lmark = new Label((long)bw.BaseStream.Position);
			bw.Write((ushort)0);							//length
			bw.Write((ushort)pointNumber);					//point number
			bw.Write((ushort)seriesNumber);					//series number
			bw.Write((ushort)0);							//text for whole series


			Utility.WriteN2UnicodeString(bw, label);

			// Back-fills the length word with the number of bytes written after it.
			lmark.WriteInt16(bw);
		}

		/// <summary>
		/// Reads single text element of category axis.
		/// </summary>
		/// <param name="seriesCollection"></param>
		/// <param name="link"></param>
		/// <param name="br"></param>
		public static void ReadItem(GrapeCity.SharpCells.Implementation.Charts.SeriesCollection seriesCollection, uint link, BinaryReader br)
		{
			br.ReadUInt16();				//topdef
			// Point and series numbers are read as signed values, so numbers above 32767 become
			// negative.
			int point = br.ReadInt16();		//point number
			int series = br.ReadInt16();	//series number
			br.ReadInt16();					//series = 0xffff
			string label = Utility.ReadN2UnicodeString(br);

			// The series number must be a valid index into the collection.
			Series currentSeries = seriesCollection[series];
			// Link 0 carries no target and is ignored; 1, 2 and 3 store the text into values, x
			// values or bubble sizes at the point index.
			switch (link)
			{
				case 0 :
					break;

				case 3 :			// size
					currentSeries.BubbleSizeValues[point] = label;
					break;

				case 1 :			// values
					((IList)currentSeries.ValuesNumbers)[point] = label;
					break;

				case 2 :			// xvalues
					currentSeries.XValuesNumbers[point] = label;
					break;
			}			
		}
		#endregion static
	}
}
