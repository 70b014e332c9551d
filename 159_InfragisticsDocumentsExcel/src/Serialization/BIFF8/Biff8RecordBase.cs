using System;
using System.Collections.Generic;
using Infragistics.Documents.Core;

namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	/// <summary>
	/// One kind of record of the BIFF8 workbook stream: it reads its data from the load manager's
	/// current record into the workbook, and writes it from the workbook into the save manager's
	/// current record. A record keeps no state: one instance of each kind serves every file.
	/// </summary>
	internal abstract class Biff8RecordBase
	{
		private static Dictionary<BIFF8RecordType, Biff8RecordBase> records;

		public abstract BIFF8RecordType Type { get; }

		public abstract void Load(WorkbookLoadManagerExcel2003 loadManager);

		public abstract void Save(WorkbookSaveManagerExcel2003 saveManager);

		/// <summary>True where the record loads through <see cref="LoadAsync"/>.</summary>
		public virtual bool IsAsyncLoadingSupported { get { return false; } }

		/// <summary>
		/// False for the records that an encrypted file keeps in plain form: their data is not
		/// decrypted on load.
		/// </summary>
		public virtual bool CanBeEncrypted { get { return true; } }

		/// <summary>Loads the record; the work returned runs before the next record is read.</summary>
		public virtual WorkItem LoadAsync(WorkbookLoadManagerExcel2003 loadManager)
		{
			this.Load(loadManager);
			return null;
		}

		/// <summary>The record of the type, or null where this library has none.</summary>
		internal static Biff8RecordBase GetBiffRecord(BIFF8RecordType type)
		{
			if (records == null)
			{
				Dictionary<BIFF8RecordType, Biff8RecordBase> found = new Dictionary<BIFF8RecordType, Biff8RecordBase>();
				foreach (Type recordType in typeof(Biff8RecordBase).Assembly.GetTypes())
				{
					if (recordType.IsAbstract || typeof(Biff8RecordBase).IsAssignableFrom(recordType) == false)
						continue;

					Biff8RecordBase record = (Biff8RecordBase)Activator.CreateInstance(recordType, true);
					found[record.Type] = record;
				}
				records = found;
			}

			Biff8RecordBase result;
			records.TryGetValue(type, out result);
			return result;
		}
	}
}
