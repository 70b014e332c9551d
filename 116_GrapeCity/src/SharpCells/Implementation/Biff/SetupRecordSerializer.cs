
/*
 * Converts a sheet's page setup to and from the setup record: paper size, scale, first page
 * number, fit-to-pages counts, an option bit field, print resolution, header and footer margins
 * and copies. Read fills PageSetupData in record order, then decodes the bit field into page
 * order, orientation, colour, draft, comment and error printing settings. Write builds the same
 * bit field and emits the fields in the same order.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class SetupRecordSerializer:RecordSerializer
	{
		public SetupRecordSerializer() : base(RecordId.Setup)
		{}

		public override void Read(SerializationManager manager, Context context)
		{
			SheetContext rc=(SheetContext)context;
			BinaryReader binaryReader=manager.BinaryReader;
			binaryReader.ReadUInt16();
			PageSetupData pSetup=rc.Sheet.PageSetup;
			pSetup.PaperSize=(PaperSize)binaryReader.ReadUInt16();
			pSetup.Zoom=(int)binaryReader.ReadUInt16();
			pSetup.FirstPageNumber=(int)binaryReader.ReadUInt16();
			pSetup.FitToPagesWide=(int)binaryReader.ReadUInt16();
			pSetup.FitToPagesTall=(int)binaryReader.ReadUInt16();
			int grbit=(int)binaryReader.ReadUInt16();
			int printQuality=(int)binaryReader.ReadUInt16();
			// Skips the second resolution field; Write fills both with PrintQuality.
			binaryReader.ReadUInt16();
			pSetup.PrintQuality=printQuality;
			pSetup.HeaderMargin=binaryReader.ReadDouble();
			pSetup.FooterMargin=binaryReader.ReadDouble();
			// Skips the copies count; Write always stores 1.
			binaryReader.ReadUInt16();

			
			// Bit 0 set means OverThenDown and bit 1 set means Portrait; for example grbit 0x0422
			// gives DownThenOver, Portrait, comments in place, error mode 1 and, with bit 7 clear,
			// FirstPageNumber -1.
			pSetup.Order=((grbit & 0x0001)==0) ? Order.DownThenOver : Order.OverThenDown;
			pSetup.PageOrientation=((grbit & 0x0002)!=0) ? PageOrientation.Portrait : PageOrientation.Landscape;
			pSetup.NoPls=((grbit & 0x0004)!=0);
			pSetup.BlackAndWhite=((grbit & 0x0008)!=0);
			pSetup.Draft=((grbit & 0x0010)!=0);
			pSetup.PrintNotes=((grbit & 0x0020)!=0);
			if(pSetup.PrintNotes)
			{
				if((grbit & 0x0200)!=0) // - SheetEnd
				{
					pSetup.PrintComments=PrintLocation.SheetEnd;
				}
				else
				{
					pSetup.PrintComments=PrintLocation.InPlace;
				}
			}
			else
			{
				pSetup.PrintComments=PrintLocation.NoComments;
			}

			int  bits  = ( (grbit & 0x0C00) >> 10 ) ;
			// With bit 0x0080 clear the stored page start is discarded and -1 marks that no first
			// page number is used.
			if((grbit & 0x0080)==0)
			{
				pSetup.FirstPageNumber=-1;
			}

			pSetup.PrintError=(PrintError)bits;
			if(pSetup.NoPls)
			{
				// If fNoPLS is TRUE, then the printer is the defining factor
				// for the print parameters, which MUST have the following values:
				pSetup.PaperSize=PaperSize.A4;
				pSetup.Zoom=100;
				pSetup.PrintQuality=300;
				pSetup.PageOrientation=PageOrientation.Portrait;
			}
		}

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter writer=manager.BinaryWriter;
			SheetContext cs=(SheetContext)context;

			PageSetupData pSetup=cs.Sheet.PageSetup;
			ushort grBit=0x0000;

			if(pSetup.NoPls)
			{
				// The NoPls flag is set only when the sheet has it, so on read only those sheets get the fixed
				// printer values.
				grBit|=0x0004;/*NoPls*/
			}

			if(pSetup.Order==Order.OverThenDown)
			{
				grBit|=0x0001;/*iOrder*/
			}

			if(pSetup.PageOrientation==PageOrientation.Portrait)
			{
				grBit|=0x0002;/*iOrientation*/
			}

			if(pSetup.BlackAndWhite)
			{
				grBit|=0x0008;/*fBlackPrint*/
			}

			if(pSetup.Draft)
			{
				grBit|=0x0010; /*fDraftPrint*/
			}

			if(pSetup.PrintNotes)
			{
				grBit|=0x0020; /*fPrintNotes*/
				if(pSetup.PrintComments==PrintLocation.SheetEnd)
				{
					grBit|=0x0200; /*fNotes*/
				}
			}

			// PrintError goes into bits 10-11, the inverse of the shift used on read.
			ushort  bits = (ushort)( (ushort) pSetup.PrintError << 10 );
			grBit |= bits;
			
			writer.Write(Id);
			writer.Write((short)RecordSizes.Setup);
			writer.Write((short)pSetup.PaperSize);//iPaperSize
			writer.Write((short)pSetup.Zoom);//iScale
			
			// fUsePage is OR'd into grBit here, before grBit is written below, so this branch must
			// stay ahead of that write; -1 round-trips as page start 1 with the bit clear.
			if(pSetup.FirstPageNumber!=-1)
			{
				writer.Write((short)pSetup.FirstPageNumber);//iPageStart
				grBit |= 0x0080; /*fUsePage*/
			}
			else
			{
				writer.Write((short)1);//iPageStart (must be >=1)
			}

			writer.Write((short)pSetup.FitToPagesWide);//iFitWidth
			writer.Write((short)pSetup.FitToPagesTall);//iFitHeight
			writer.Write((short)grBit);//GrBit

			// Both horizontal and vertical resolution receive PrintQuality.
			writer.Write((short)pSetup.PrintQuality);//iRes
			writer.Write((short)pSetup.PrintQuality);//IVRes

			writer.Write(pSetup.HeaderMargin);
			writer.Write(pSetup.FooterMargin);
			writer.Write((short)1);//iCopies
		}	
	}
}
