

/*
 * Carries the protection flag for either a worksheet or a workbook, choosing the target by the
 * context type.
 */
namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class ProtectRecordSerializer:BooleanRecordSerializer
	{
		public ProtectRecordSerializer():base(RecordId.Protect)
		{}

		public override void Read(SerializationManager manager, Context context)
		{
			base.Read(manager, context);
			// Any context that is not a WorksheetContext is cast to WorkbookContext, so other
			// context types throw InvalidCastException on read.
			if(context is WorksheetContext)
			{
				((WorksheetContext)context).Worksheet.Protected=value;
			}
			else
			{
				((WorkbookContext)context).Workbook.Protect=value;
			}
		}

		public override void Write(SerializationManager manager, Context context)
		{
			if(context is WorksheetContext)
			{
				value=((WorksheetContext)context).Worksheet.Protected;
			}
			else if (context is WorkbookContext)
			{
				value=((WorkbookContext)context).Workbook.Protect;
			}
			else
			{
				// Unrecognised contexts write false rather than failing.
				value=false;
			}
			base.Write(manager, context);
		}
	}
}
