/*
 * Singleton Int32 comparer giving ascending order: Compare returns -1, 1 or 0 using only less-than
 * tests; use it through Instance.
 */
using System;
using System.Collections.Generic;



namespace Infragistics.Documents.Excel
{
	internal class UtilitiesInt32Comparer : Comparer<Int32>
	{
		private UtilitiesInt32Comparer() { }


		

		public override int Compare( Int32 x, Int32 y )
		{
			if ( x < y )
				return -1;

			if ( y < x )
				return 1;

			return 0;
		}

		public static readonly UtilitiesInt32Comparer Instance = new UtilitiesInt32Comparer();
	} 

}
