namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Represents a processor of EXTSST records.
	/// </summary>
	internal class ExtSstRecordProcessor : RecordProcessor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ExtSstRecordProcessor"/> class.
		/// </summary>
		public ExtSstRecordProcessor() :base(RecordId.ExtSst)
		{

		}

		/// <summary>
		/// Processes the record.
		/// </summary>
		/// <param name="context">The processing context.</param>
		public override void Process(TemplateProcessingContext context)
		{
			// Kept whole so it can be written again later; nothing in it is parsed here.
			context.ExtSst= new BiffRecord((short)this.id, context.Input.ReadBytes(context.Input.ReadInt16()));
		}
	}
}
