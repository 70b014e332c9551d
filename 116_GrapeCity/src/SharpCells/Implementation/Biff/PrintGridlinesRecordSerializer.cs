

/*
 * Maps the page setup's print-gridlines flag onto a boolean record; Write must assign the
 * inherited value before the base writes it, and Read copies it only after the base has parsed it.
 */
namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class PrintGridlinesRecordSerializer:BooleanRecordSerializer
	{
		public PrintGridlinesRecordSerializer():base(RecordId.PrintGridlines)
		{}

		public override void Read(SerializationManager manager, Context context)
		{
			base.Read(manager, context);
			((SheetContext)context).Sheet.PageSetup.PrintGridlines=value;
		}

		public override void Write(SerializationManager manager, Context context)
		{
			value=((SheetContext)context).Sheet.PageSetup.PrintGridlines;
			base.Write(manager, context);
		}
	}
}
