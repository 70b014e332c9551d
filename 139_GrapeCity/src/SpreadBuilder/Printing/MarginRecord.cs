/*
 * Holds one page margin as a BIFF record ID plus a double value; the ID must be one of the four
 * margin records.
 */
using System;
using System.Resources;
namespace GrapeCity.SpreadBuilder.Printing
{
    using System;

	/// <summary>
	/// Summary description for MarginRecord.
	/// </summary>
	internal class MarginRecord
	{
		public MarginRecord( BiffRecordID marginRecordID )
		{
			this.RecordID = marginRecordID;
		}
		
		private BiffRecordID recordID;
		public BiffRecordID RecordID
		{
			get
			{
				return this.recordID;
			}
			set
			{
				// Any other ID throws ArgumentException; the constructor goes through this setter,
				// so an invalid ID fails at construction too.
				if(value!=BiffRecordID.LeftMargin &&
					value!=BiffRecordID.RightMargin &&
					value!=BiffRecordID.TopMargin &&
					value!=BiffRecordID.BottomMargin )
					throw new ArgumentException(Resources.INVALIDMARGINRECORD,"marginRecordID");
				this.recordID = value;
			}
		}

		private double value;
		public double Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}


		
	}
}
