/*
 * Default handler for one BIFF record whose id has already been read: each case starts by reading
 * the 16-bit body length from context.Input. Depending on Id, it skips the record, turns cell
 * records into objects in the current worksheet's Contents, keeps the raw body in the current
 * sheet, or copies it unchanged to context.Output. Subclasses override Process for records that
 * need their own handling.
 */
using System.IO;


namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Represents a record processor.
	/// </summary>
	internal class RecordProcessor
	{
		/// <summary>
		/// Represents the ID of the record.
		/// </summary>
		protected RecordId id;

		/// <summary>
		/// Initializes a new instance of the <see cref="RecordProcessor"/> class.
		/// </summary>
		/// <param name="id">ID of the record.</param>
		public RecordProcessor(RecordId id)
		{
			this.id= id;
		}

		/// <summary>
		/// Gets or sets the ID of the record.
		/// </summary>
		public virtual RecordId Id
		{
			get
			{
				return id;
			}
			// Process branches on this value and CopyContents writes it as the record id, so
			// changing it changes how the next record is handled and written.
			set
			{
				id= value;
			}
		}

		/// <summary>
		/// Processes the record.
		/// </summary>
		/// <param name="context">The processing context.</param>
		public virtual void Process(TemplateProcessingContext context)
		{
			BinaryReader br= context.Input;
			switch(this.Id)
			{
				case RecordId.DBCell:
				case RecordId.Index:
					SkipRecord(context);
					break;
				case RecordId.Window2:
					// WINDOW2 ends the sheet's pre-contents section; its body is kept with the
					// sheet.
					context.CurrentSheet.ReadingPreConntents= false;
					WriteRecordToSheet(context);
					break;
				case RecordId.LabelSst:
					short size= br.ReadInt16();
					ushort row= br.ReadUInt16();
					ushort column= br.ReadUInt16();
					short xf= br.ReadInt16();
					int labelIndex= br.ReadInt32();
					
					
					// The text comes from the shared string table; strings with template markup go
					// to TemplateStrings instead of Contents.
					string s= context.Sst[labelIndex];
					LabelSstRecord labelSstRecord= new LabelSstRecord(row, column, xf, labelIndex, s);
					if(TemplateString.IsTemplate(s))
					{
						((Worksheet)context.CurrentSheet).TemplateStrings.Add(new TemplateString(labelSstRecord, context));
					}
					else
					{
						((Worksheet)context.CurrentSheet).Contents.Add(labelSstRecord);
					}
					break;
				case RecordId.Blank:
					size= br.ReadInt16();
					row= br.ReadUInt16();
					column= br.ReadUInt16();
					xf= br.ReadInt16();
					if(context.CurrentSheet is Worksheet)
					{
						((Worksheet)context.CurrentSheet).Contents.Add(new BlankRecord(row, column, xf));
					}
					break;
				case RecordId.MulBlank:
					size= br.ReadInt16();
					row= br.ReadUInt16();
					column= br.ReadUInt16();
					xf= br.ReadInt16();
					// The body is row, first column, one xf per cell and a last column, so the
					// size is 6 + 2n. The first xf is already read, leaving (size - 8) / 2; for
					// columns 3 to 5 the size is 12, giving two more xfs for columns 4 and 5.
					short[] xfs= new short[ (size - 8) / 2];
					for(int i= 0; i < xfs.Length; i++)
					{
						xfs[i]= br.ReadInt16();
					}
					ushort lastColumn= br.ReadUInt16();
					if(context.CurrentSheet is Worksheet)
					{
						((Worksheet)context.CurrentSheet).Contents.Add(new BlankRecord(row, column, xf));
					}
					// The remaining blanks take consecutive columns after the first; lastColumn is
					// read only to consume it.
					for(int i= 0; i < xfs.Length; i++)
					{
						BlankRecord br1= new BlankRecord(row, (ushort)(column + i + 1), xfs[i]);
						((Worksheet)context.CurrentSheet).Contents.Add(br1);
					}
					break;
				case RecordId.Formula:
					size= br.ReadInt16();
					row= br.ReadUInt16();
					column= br.ReadUInt16();
					xf= br.ReadInt16();
					ReadFormula(context, size, row, column, xf);
					break;
				case RecordId.String:
					this.SkipRecord(context);
					break;
				case RecordId.Rk:
				case RecordId.MulRk:
				case RecordId.Number:
				case RecordId.Label:
				case RecordId.Rk2:
					size= br.ReadInt16();
					row= br.ReadUInt16();
					column= br.ReadUInt16();
					xf= br.ReadInt16();
					// Row, column and xf took six bytes, so the rest of the body is stored raw
					// under the original record id.
					byte[] buffer= br.ReadBytes(size - 6);
					if(context.CurrentSheet is Worksheet)
					{
						((Worksheet)context.CurrentSheet).Contents.Add((short)this.id, row, column, xf, buffer);
					}
					break;
				case RecordId.Row:
					size= br.ReadInt16();
					row= br.ReadUInt16();
					column= br.ReadUInt16();
					ushort lastalumn= br.ReadUInt16();
					ushort heigth= br.ReadUInt16();
					br.ReadInt32();
					ushort grbit= br.ReadUInt16();
					xf= br.ReadInt16();
					// The low three bits of the options hold the outline level; options 0x0102
					// give level 2.
					int level= grbit & 7;
					((Worksheet) context.CurrentSheet).Contents.AddRow(row, column, lastalumn, heigth, grbit, (ushort)xf);
					((Worksheet) context.CurrentSheet).Contents[row].Level= (short)level;
					((Worksheet) context.CurrentSheet).ReadingPreConntents = false;
					break;
				// Shape
				case RecordId.MsoDrawingGroup:
					context.ShapeGroupHelper= GrapeCity.SharpCells.Implementation.Biff.Templates.Drawing.MsoDrawingGroup.Read(br);
					break;
				case RecordId.MsoDrawing:
					GrapeCity.SharpCells.Implementation.Biff.Templates.Drawing.MsoDrawing.Read(br, context.CurrentSheet);
					break;
				case RecordId.VerticalPageBreaks:
				case RecordId.HorizontalPageBreaks:
				case RecordId.Guts:
					// Page breaks and GUTS records are read and dropped: neither stored nor
					// copied.
					br.ReadBytes(br.ReadUInt16());
					break;
				default:
					// With CurrentSheetIndex at -1 the record goes straight to the output;
					// otherwise it is kept with the current sheet.
					if(context.CurrentSheetIndex != -1)
					{
						WriteRecordToSheet(context);
					}
					else
					{
						CopyContents(context);
					}
					break;
			}
		}

		private void ReadFormula(TemplateProcessingContext context, short size, ushort row,
			ushort column, short xf)
		{
			BinaryReader br= context.Input;
			// The cached result, options and four further bytes precede the token length;
			// FormulaRecord.Write later writes a zero result instead.
			br.ReadDouble();
			ushort grbit= br.ReadUInt16();
			br.ReadInt32();
			short cce= br.ReadInt16();
			byte[] formula= br.ReadBytes(cce);
			
			FormulaRecord fr= new FormulaRecord(row, column, xf, grbit, formula, context.BiffVersion, context.ExternalData);
			((Worksheet) context.CurrentSheet).Contents.Add(fr);
		}


		private void WriteRecordToSheet(TemplateProcessingContext context)
		{
			short size= context.Input.ReadInt16();
			byte[] buffer= context.Input.ReadBytes(size);
			context.CurrentSheet.Add((short)id, buffer);
		}
		
		/// <summary>
		/// Copies the data of the record to the output stream.
		/// </summary>
		/// <param name="context">The processing context.</param>
		protected void CopyContents(TemplateProcessingContext context)
		{
			
			// The cast makes the length round-trip as an unsigned 16-bit value.
			ushort size= (ushort)context.Input.ReadInt16();
			byte[] buffer= context.Input.ReadBytes(size);
			context.Output.Write((ushort)(short)Id);
			context.Output.Write(size);
			context.Output.Write(buffer);
		}

		/// <summary>
		/// Skips the record.
		/// </summary>
		/// <param name="context">The processing context.</param>
		protected void SkipRecord(TemplateProcessingContext context)
		{
			// Position is captured before ReadInt16 advances past the length, hence the + 2: from
			// position 100 with length 10 the stream moves to 112.
			context.Input.BaseStream.Position += context.Input.ReadInt16() + 2;
		}
		
	}
}
