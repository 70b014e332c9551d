/*
 * Pairs a page margin value with the record ID that names which side it belongs to.
 */
using System;
using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder.Printing
{
	internal class MarginRecord
	{
		#region Private Variables
		BiffRecordID recordID;
		double value;
		#endregion

		#region Public Properties
		public BiffRecordID RecordID
		{
			get
			{
				return recordID;
			}
			set
			{
				// Only the four margin record IDs are accepted and any other throws, so an
				// instance never holds a non-margin ID.
				switch (value)
				{
					case BiffRecordID.Bottommargin:
					case BiffRecordID.Topmargin:
					case BiffRecordID.Leftmargin:
					case BiffRecordID.Rightmargin:
						recordID = value;
						break;
					default:
						throw new ArgumentException(Resources.INVALIDMARGINRECORD, "marginRecordID");
				}
			}
		}
		/// <summary>
		/// Stored as given, with no range check.
		/// </summary>
		public double Value
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
			}
		}
		#endregion

		#region Public Constructors
		public MarginRecord(BiffRecordID marginRecordID)
		{
			// Goes through the RecordID setter, so the constructor applies the same check.
			RecordID = marginRecordID;
		}
		#endregion
	}
}
