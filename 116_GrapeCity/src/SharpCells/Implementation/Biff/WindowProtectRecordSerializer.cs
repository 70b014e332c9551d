/*
 * Links the workbook's WindowProtect flag to a Boolean record through the inherited value field:
 * Read sets the model after the base read, and Write sets the field before the base write.
 */
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class WindowProtectRecordSerializer : BooleanRecordSerializer
	{
		public WindowProtectRecordSerializer() : base(RecordId.WindowProtect)
		{
		}

		public override void Read(SerializationManager manager, Context context)
		{
			base.Read(manager, context);
			((WorkbookContext)context).Workbook.WindowProtect = value;
		}

		public override void Write(SerializationManager manager, Context context)
		{
			value = ((WorkbookContext)context).Workbook.WindowProtect;
			base.Write(manager, context);
		}
	}
}
