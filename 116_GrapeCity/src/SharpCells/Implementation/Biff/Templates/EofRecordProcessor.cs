namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Represents a processor of EOF records.
	/// </summary>
	internal class EofRecordProcessor : RecordProcessor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EofRecordProcessor"/> class.
		/// </summary>
		public EofRecordProcessor() :base(RecordId.Eof)
		{

		}

		/// <summary>
		/// Processes the record.
		/// </summary>
		/// <param name="context">The processing context.</param>
		public override void Process(TemplateProcessingContext context)
		{
			// The EOF that ends a chart substream must not count as the end of a sheet.
			if(context.InsideChart)
			{
				context.InsideChart= false;
			}
			else
			{
				if(context.InsideSheet)
				{
					context.InsideSheet= false;
					context.ProcessedSheetCount++;
				}
			}

			// After the last sheet: while reading, restore the saved state and step back over the
			// record ID so the EOF is read again; otherwise mark the end of the workbook.
			if(context.ProcessedSheetCount > context.SheetCount - 1)
			{
				if(context.Reading)
				{
					context.Reading= false;
					context.PopState();
					context.Input.BaseStream.Position -= 2;
				}
				else
				{
					context.EndOfWorkbookStream= true;
				}
			}
			else
			{
				// Skips this EOF's body: the length word plus its value are consumed.
				context.Input.BaseStream.Position += context.Input.ReadInt16() + 2;
			}
		}
	}
}
