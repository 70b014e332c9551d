
/*
 * Writes the sheet's outline gutter record, which gives the number of outline levels used by rows
 * and by columns.
 */
namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Summary description for GutsRecordSerializer.
	/// </summary>
	internal class GutsRecordSerializer : RecordSerializer
	{
		public GutsRecordSerializer() : base(RecordId.Guts)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			int maxCol = MaxColumnOutlineLevel((WorksheetContext)context);
			int maxRow = MaxRowOutlineLevel((WorksheetContext)context);

			manager.BinaryWriter.Write(Id);
			// A length of 8 covers the four ushort fields.
			manager.BinaryWriter.Write((short)8);

			manager.BinaryWriter.Write((ushort)0);
			manager.BinaryWriter.Write((ushort)0);
			// Rows come before columns in the record, even though the column level is computed
			// first.
			manager.BinaryWriter.Write((ushort)maxRow);
			manager.BinaryWriter.Write((ushort)maxCol);
		}

		static int MaxColumnOutlineLevel(WorksheetContext wsc)
		{
			int max = 0;
			WorksheetData.ColumnInfoCollection infos = wsc.Worksheet.ColumnInfos;
            System.Collections.Generic.ICollection<int> keys = infos.Keys;

			if(keys.Count == 0) return 0;

			foreach(int i in keys)
			{
				if(infos[i].OutLevel > max) max = infos[i].OutLevel;
			}

			// The result is one more than the deepest level, so levels 0, 2 and 1 give 3, and
			// infos that are all at level 0 give 1; no infos at all give 0.
			return max + 1;
		}

		static int MaxRowOutlineLevel(WorksheetContext wsc)
		{
			int max = 0;
			WorksheetData.RowInfoCollection infos = wsc.Worksheet.RowInfos;
			System.Collections.Generic.ICollection<int> keys = infos.Keys;

			if(keys.Count == 0) return 0;

            foreach (int i in keys)
                if (infos[i].OutLevel > max) max = infos[i].OutLevel;

			return max + 1;
		}
	}
}
