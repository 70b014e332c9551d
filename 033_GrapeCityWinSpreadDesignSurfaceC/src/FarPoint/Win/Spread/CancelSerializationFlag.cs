/*
 * Holds a cancel request, a show-dialog switch, and a start time taken at construction with a
 * five-second ShowAfter delay.
 */
using System;

namespace FarPoint.Win.Spread
{
	internal class CancelSerializationFlag
	{
		public bool Cancel = false;
		public bool ShowDialog = false;
		public System.DateTime Start;
		public System.TimeSpan ShowAfter = new TimeSpan(0,0,5);

		public CancelSerializationFlag()
		{
			Start = DateTime.Now;
		}
	}

}
