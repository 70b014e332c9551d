using System;
using System.Collections;


namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Defines a record processor factory.
	/// The processors of records are stored in the Hashtable object where a key is the RecordId value as type of Short.
	/// </summary>
	internal class RecordProcessorFactory
	{
		/// <summary>
		/// Keeps the recordProcessors in field of Hashtable.
		/// </summary>
		private Hashtable recordProcessors= new Hashtable(200);

		/// <summary>
		/// Initializes a new instance of the <see cref="RecordProcessorFactory"/> class.
		/// </summary>
		public RecordProcessorFactory()
		{
			// The fallback processor under key -1 handles unrecognized records; GetProcessor
			// returns null for any other unmapped id.
			this.Assign(-1, new RecordProcessor(RecordId.Unrecognized));
			this.Assign(new BofRecordProcessor());
			this.Assign(new EofRecordProcessor());
			this.Assign(new BoundSheetRecordProcessor());
			this.Assign(new SstRecordProcessor());
			this.Assign(new ExtSstRecordProcessor());
			this.Assign(new MergeAreasRecordProcessor());
			this.Assign(new CondFmtRecordProcessor());
			this.Assign(new ExternSheetRecordProcessor());
			this.Assign(new XfRecordProcessor());
			this.Assign(new FontRecordProcessor());
			this.Assign(new ColInfoRecordProcessor());
			this.Assign(new SeriesRecordProcessor());
			this.Assign(new SupBookRecordProcessor());
		}

		/// <summary>
		/// Gets the record processor corresponding to the specified identifier.
		/// </summary>
		/// <param name="id">The record identifier for which processor is wanted.</param>
		/// <returns>The processor corresponding to the specified identifier.</returns>
		public virtual RecordProcessor GetProcessor(short id)
		{
			// Keys are boxed shorts, so lookups must pass a short.
			return (RecordProcessor)recordProcessors[id];
		}

		/// <summary>
		/// Assigns a new record processor to the specified identifier.
		/// </summary>
		/// <param name="id">The record identifier for which processor is assigned.</param>
		/// <param name="recordProcessor">The new record processor.</param>
		protected void Assign(short id, RecordProcessor recordProcessor)
		{
			// Add throws on duplicate ids, unlike the other Assign overload.
			recordProcessors.Add(id, recordProcessor);
		}

		/// <summary>
		/// Assigns a new record processor to the record of the specified processor's type.
		/// </summary>
		/// <param name="recordProcessor">The record processor.</param>
		protected void Assign(RecordProcessor recordProcessor)
		{
			// A later processor with the same id replaces the earlier one.
			if (recordProcessors.Contains((short)recordProcessor.Id))
			{
				recordProcessors[(short)recordProcessor.Id]= recordProcessor;
			}
			else
			{
				recordProcessors.Add((short)recordProcessor.Id, recordProcessor);
			}
		}
	}
}
