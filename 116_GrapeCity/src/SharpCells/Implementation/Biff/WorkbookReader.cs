using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Reads the records of one substream (the workbook globals or a worksheet) up to its EOF:
	/// each record goes to the manager's serializer for its id; a record without one is kept
	/// after the last known record, so that saving writes it back, unless its id is denied.
	/// </summary>
	internal class WorkbookReader
	{
		public virtual void ReadGlobals(SerializationManager manager, WorkbookContext context)
		{
			// Fonts and cell formats count their own records.
			WorkbookIndexedItemContext fonts = new WorkbookIndexedItemContext(context);
			WorkbookIndexedItemContext xfs = new WorkbookIndexedItemContext(context);
			WorkbookIndexedItemContext others = new WorkbookIndexedItemContext(context);
			ReadRecords(manager, context, id =>
			{
				if (id == (short)RecordId.FilePass)
					throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("Encrypted"), "workbook"));
				if (id == (short)RecordId.Font)
					return fonts;
				if (id == (short)RecordId.XF)
					return xfs;
				return others;
			});
		}

		public virtual void ReadWorksheet(SerializationManager manager, WorksheetContext context)
		{
			// A conditional format's conditions go to the group its CONDFMT record started.
			FormatConditionContext conditions = new FormatConditionContext(context);
			ReadRecords(manager, context, id => id == (short)RecordId.CF ? conditions : context);
		}

		private static void ReadRecords(SerializationManager manager, Context storageContext, Func<short, Context> contextOf)
		{
			short lastKnown = -1;
			while (true)
			{
				short id = manager.BinaryReader.ReadInt16();
				if (id == (short)RecordId.Eof)
				{
					RecordSerializer.EatRecord(manager);
					return;
				}
				Context context = contextOf(id);
				RecordSerializer serializer = manager.GetSerializer(id);
				if (serializer != null)
				{
					serializer.Read(manager, context);
					lastKnown = id;
				}
				else
				{
					short size = manager.BinaryReader.ReadInt16();
					byte[] data = manager.BinaryReader.ReadBytes((ushort)size);
					if (!manager.DeniedRecords.Contains(id))
						storageContext.Storage.Store(id, size, lastKnown, data);
				}
			}
		}
	}
}
