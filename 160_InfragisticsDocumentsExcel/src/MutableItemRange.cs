/*
 * Holds a first and last item index in public fields that callers may overwrite after
 * construction.
 */
namespace Infragistics.Documents.Excel
{
	using System.Diagnostics.CodeAnalysis;



	#region MutableItemRange

	internal sealed class MutableItemRange
	{
		public int FirstItem;
		public int LastItem;

		internal MutableItemRange( int first, int last )
		{
			this.FirstItem = first;
			this.LastItem = last;
		}
	}
	#endregion MutableItemRange
}
