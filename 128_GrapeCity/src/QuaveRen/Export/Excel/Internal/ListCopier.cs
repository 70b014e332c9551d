/*
 * Appends each element of one non-generic IList to another in enumeration order, throwing
 * ArgumentNullException that names the first null argument.
 */
using System.Collections;
using GrapeCity.QuaveRen;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	internal sealed class ListCopier
	{
		internal static void Copy( System.Collections.IList sourceList , System.Collections.IList destList )
		{
			if( sourceList == null || destList == null )
			{
				throw new System.ArgumentNullException( sourceList == null ? "sourceList" : "destList" ) ;
			}
			foreach( object entry in sourceList )
			{
				destList.Add( entry );
			}
		}
	}
}
