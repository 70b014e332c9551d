

/*
 * Object-protection flag: reading passes the record through the boolean base without storing
 * anything, and writing always emits true.
 */
namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class ObjProtectRecordSerializer:BooleanRecordSerializer
	{
		public ObjProtectRecordSerializer():base(RecordId.ObjProtect)
		{}

		public override void Read(SerializationManager manager, Context context)
		{
			base.Read(manager, context);
		}

		public override void Write(SerializationManager manager, Context context)
		{
			value=true;
			base.Write(manager, context);
		}
	}
}
