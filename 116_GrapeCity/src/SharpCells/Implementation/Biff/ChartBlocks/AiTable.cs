/*
 * Writes and reads the four Ai records that tie a chart series to its name, values, X values and
 * bubble sizes, in that order. Each record holds either a formula reference or a flag. Write emits
 * rows 0 to 3, and each row starts with the record id and a zero length word whose Label gets
 * WriteInt16 after the row body. A custom series name adds a SeriesText record after row 0. Read
 * loops over consecutive Ai records and puts the results back on the Series, peeking once after
 * the first row for a SeriesText record.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System;
	using System.IO;
	using System.Globalization;

	using GrapeCity.SharpCells.Implementation.Charts;

	internal class AiTable
	{
		static public void Write( Series series, BinaryWriter bw )
		{
			for (int i = 0;i < 4;i++)
			{
				WriteRow(series, i, bw);
			}
		}

		static private void WriteRow( Series series, int index, BinaryWriter bw )
		{
			bw.Write((ushort) RecordId.Ai);//sid
			Label labelStart = new Label( bw.BaseStream.Position );
			bw.Write((ushort) 0);//rgce

			// Each row uses ref type 2 with a formula when a reference exists, else 1 when a
			// literal value exists, else 0. The values row (case 1) uses 1 whenever there is no
			// reference.
			switch (index)
			{
				case 0:		
					if (series.NameReference != null)
					{
						WriteLinkedData(series.NameReference, bw, series.seriesCollection.chart.Workbook, index);
					}
					else if (series.Name != null)
					{
						WriteDefault(bw, index, 1);
					}
					else
					{
						WriteDefault(bw, index, 0);
					}
					break;

				case 1:
					if (series.ValuesReference != null)
					{
						WriteLinkedData(series.ValuesReference, bw, series.seriesCollection.chart.Workbook, index);
					}
					else
					{
						WriteDefault(bw, index, 1);
					}
					break;

				case 2:
					if (series.XValuesReference != null)
					{
						WriteLinkedData(series.XValuesReference, bw, series.seriesCollection.chart.Workbook, index);
					}
					else if (series.XValuesNumbers != null)
					{
						WriteDefault(bw, index, 1);
					}
					else
					{
						WriteDefault(bw, index, 0);
					}
					break;

				case 3:
					if (series.BubbleReference != null)
					{
						WriteLinkedData(series.BubbleReference, bw, series.seriesCollection.chart.Workbook, index);
					}
					else if (series.BubbleSizeValues != null)
					{
						WriteDefault(bw, index, 1);
					}
					else
					{
						WriteDefault(bw, index, 0);
					}
					break;
			}

			labelStart.WriteInt16(bw);

			// A SeriesText record follows row 0 only when the name differs from the default built
			// from the one-based index. For example, Index 2 gives "Series3": a series named
			// "Series3" writes no SeriesText, while one named "Sales" writes one.
			if(index ==0 && series.Name != null && series.Name.ToString() != string.Format(CultureInfo.InvariantCulture, "Series{0}", series.Index + 1))
			{
				// Without a reference the name is written as its string; with one, the Name object
				// itself goes to the other SeriesTextProcessor.WriteItem overload.
				if(series.NameReference==null)
				{
					SeriesTextProcessor.WriteItem( series.Name.ToString(), bw );
				}else
				{
					SeriesTextProcessor.WriteItem( series.Name, bw );
				}
			}
		}


		
		/// <summary>
		/// Writes a linked row body: the row index as link id, ref type 2, two zero words, then a
		/// length placeholder followed by the formula written into the stream, with
		/// valueLabel.WriteInt16 called after it.
		/// </summary>
		internal static void WriteLinkedData(Formula formula, BinaryWriter bw, WorkbookData workbook, int index)
		{
			bw.Write((byte)index);
			bw.Write((byte)2);//refType
			bw.Write((ushort)0);//unused options
			bw.Write((ushort)0);//reserved int4
			Label valueLabel = new Label( bw.BaseStream.Position );
			bw.Write((ushort) 0);//rgce
			
			FormulaFormatter formatter = new FormulaFormatter();
			WorkbookContext tempContext = new WorkbookContext( null );
			tempContext.Workbook = workbook;
			formatter.Write( SerializationManager.GetManager( FileFormat.WorkbookNormal, bw.BaseStream ), formula );
			valueLabel.WriteInt16( bw );
		}


		/// <summary>
		/// Writes an 8-byte body with no formula: the row index, the given ref type and three zero
		/// words. The last word sits where a linked row keeps its formula length.
		/// </summary>
		static private void WriteDefault( BinaryWriter bw, int index, byte value )
		{
			bw.Write((byte) index);
			bw.Write((byte) value);//refType
			bw.Write((short)0);//unused options
			bw.Write((short)0);//resrved int4
			bw.Write((short)0);//resrved int4
		}

		/// <summary>
		/// Precondition: the caller has already read the first Ai record id, since the loop starts
		/// as if it had. After each row the next record id is read. The loop ends on the first
		/// non-Ai id and steps back 2 bytes so the caller reads that id again.
		/// </summary>
		static public void Read( Series series, BinaryReader br )
		{
			RecordId readed = RecordId.Ai;
			int index = 0;
			while( readed == RecordId.Ai )
			{
				ReadRow( series, index, br );
				index++;
				readed = (RecordId)br.ReadUInt16();//next record
			}
			br.BaseStream.Position -= 2;
		}

		static private void ReadRow( Series series, int index, BinaryReader br )
		{
			br.ReadUInt16();//sid
			byte linkId = br.ReadByte();
			byte refType = br.ReadByte();
			br.ReadInt16();//unused
			br.ReadInt16();
			// After the leading word, link id and ref type, two words are skipped before the
			// formula length. A length of zero means no formula, and readed stays null.
			ushort length = br.ReadUInt16();//length
			FormulaFormatter formatter = new FormulaFormatter();
			SerializationManager m_sm = SerializationManager.GetManager( FileFormat.WorkbookNormal, br.BaseStream );
			WorkbookContext tempContext = new WorkbookContext( null );
			tempContext.Workbook = series.seriesCollection.chart.Workbook;
			Formula readed = null;
			string tempString = String.Empty;


			if( length > 0 )
			{//formula
				readed = formatter.Read( m_sm, tempContext.Workbook, length, length, false );
			}
			
			// The link id picks the target: 0 name, 1 values, 2 X values, 3 bubble sizes. Ref type
			// 0 clears the target and 2 stores the formula (the name as its string). Ref type 1,
			// other ref types and other link ids change nothing.
			switch( linkId )
			{
				case 0:
					switch( refType )
					{
						case 0:
							series.Name = null;
							break;
						case 2:
							series.Name = readed.ToString();
							break;
					}
					break;
				case 1:
					switch( refType )
					{
						case 0:
							series.ValuesNumbers = null;
							break;
						case 2:
							series.ValuesReference = readed;
							break;
					}
					break;
				case 2:
					switch( refType )
					{
						case 0:
							series.XValuesNumbers = null;
							break;
						case 2:
							series.XValuesReference = readed;
							break;
					}
					break;
				case 3:
					switch( refType )
					{
						case 0:
							series.BubbleSizeValues = null;
							break;
						case 2:
							series.BubbleReference = readed;
							break;
					}
					break;
			}

			//look for SERIESTEXT
			if (index == 0)
			{
				// The next id is peeked only after the first row read, meaning loop counter 0 and
				// not link id 0. A SeriesText record is consumed and its text replaces Name;
				// otherwise the stream is rewound 2 bytes for Read's loop.
				RecordId nextRecord = (RecordId)br.ReadUInt16();
				if (nextRecord == RecordId.SeriesText)
				{
					tempString = SeriesTextProcessor.ReadItem( br );
					series.Name = tempString;
				}
				else
				{
					br.BaseStream.Position -= 2;
				}
			}
		}
	}
}
