/*
 * Writes and reads single Ai records of chart data. One write overload emits a fixed 8-byte body
 * with no formula. The other writes a header and then serializes a formula straight into the
 * writer's stream. Reading expects the caller to have consumed the record id already, and it
 * stores any formula it finds as the text reference of a TextBlock.TextInfo.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System.IO;
	using System.Globalization;

	using SharpCells = GrapeCity.SharpCells;

	using GrapeCity.SharpCells.Implementation.Charts;

	internal class AiProcessor
	{		
		static public void WriteItem( byte linkId, byte refType,
			BinaryWriter bw )
		{
			bw.Write((ushort) RecordId.Ai);//sid			
			// The body length of 8 equals the bytes that follow: link id 1 + ref type 1 + options
			// 2 + value 4.
			bw.Write((ushort) 8);//rgce
			bw.Write((byte)  linkId);//link id
			bw.Write((byte)  refType);// ref type
			bw.Write((ushort) 0);//options
			bw.Write((int) 0);//value
		}

		static public void WriteItem( byte linkId, byte refType,
			Formula formula, BinaryWriter bw, WorkbookData workbook )
		{
			bw.Write((ushort) RecordId.Ai);//sid
			Label labelValueStart = new Label( bw.BaseStream.Position );
			bw.Write((ushort) 0);//rgce
			bw.Write((byte)  linkId);//link id
			bw.Write((byte)  refType);// ref type
			bw.Write((ushort) 0);//options
			bw.Write((ushort) 0);//index
			Label labelStart = new Label( bw.BaseStream.Position );
			bw.Write((ushort) 0);//count of formula bytes

			FormulaFormatter formatter = new FormulaFormatter();
			WorkbookContext tempContext = new WorkbookContext( null );
			tempContext.Workbook = workbook;
			// The formula bytes go into bw.BaseStream directly. Both Label objects take their zero
			// placeholders' positions before this call, and WriteInt16 is called on them only
			// after the formula is written.
			formatter.Write( SerializationManager.GetManager( FileFormat.WorkbookNormal, bw.BaseStream ), formula );
			labelStart.WriteInt16( bw );
			labelValueStart.WriteInt16( bw );
		}

		static public void ReadItem( TextBlock.TextInfo info, BinaryReader br, WorkbookData workbook )
		{
			br.ReadUInt16();//sid
			br.ReadByte();//link id
			br.ReadByte();//ref type
			br.ReadInt16();
			br.ReadInt16();
			ushort len = br.ReadUInt16();//length
			// A zero length means no formula follows, and TextReference keeps its previous value.
			if( len > 0 )
			{//formula
				WorkbookContext tempContext = new WorkbookContext( null );
				tempContext.Workbook = workbook;
				FormulaFormatter formatter = new FormulaFormatter();
				info.TextReference = formatter.Read( SerializationManager.GetManager( FileFormat.WorkbookNormal, br.BaseStream ),
					tempContext.Workbook, len, len, false );
			}
		}
		
		
	}		
}
