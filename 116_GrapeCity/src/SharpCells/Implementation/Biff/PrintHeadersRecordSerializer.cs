

/*
 * Maps the page setup's PrintHeadings flag onto a boolean record, setting the inherited value
 * before the base writes it and copying it out after the base reads it.
 */
namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class PrintHeadersRecordSerializer:BooleanRecordSerializer
	{
		public PrintHeadersRecordSerializer():base(RecordId.PrintHeaders)
		{}

		public override void Read(SerializationManager manager, Context context)
		{
			base.Read(manager, context);
			((SheetContext)context).Sheet.PageSetup.PrintHeadings=value;
		}

		public override void Write(SerializationManager manager, Context context)
		{
			value=((SheetContext)context).Sheet.PageSetup.PrintHeadings;
			base.Write(manager, context);
		}
	}
}
