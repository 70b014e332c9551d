
/*
 * Carries a sheet's 16-bit password hash; only worksheet contexts supply or store it, while other
 * contexts write a zero hash and discard the value read.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class PasswordRecordSerializer:RecordSerializer
	{
		public PasswordRecordSerializer():base(RecordId.PassWord)
		{}

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter writer=manager.BinaryWriter;
			writer.Write(Id);
			// The payload is always just the 2-byte hash.
			writer.Write((short)2);
			ushort passHash=0;
			if(context is WorksheetContext)
			{
				passHash=((WorksheetContext)context).Worksheet.passwordHash;
			}

			writer.Write(passHash);
		}

		public override void Read(SerializationManager manager, Context context)
		{
			BinaryReader reader=manager.BinaryReader;
			reader.ReadUInt16();
			ushort num=reader.ReadUInt16();

			if(context is WorksheetContext)
			{
				((WorksheetContext)context).Worksheet.passwordHash=num;
			}
		}
	}
}
