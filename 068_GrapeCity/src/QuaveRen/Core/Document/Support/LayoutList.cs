/*
 * A List of reference-type layout items whose ToString lists the item count and then each item's
 * own text in brackets, e.g. "Total: [2] [a][b]".
 */
using System.Text;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal class LayoutList<T> :
		System.Collections.Generic.List<T> where T : class {
		#region Constructors

		public LayoutList( int a_Capacity ) :
			base( a_Capacity ) {
		}

		#endregion

		#region Public Methods

		public override string ToString() {
			StringBuilder l_StringBuilder = new StringBuilder();

			l_StringBuilder.AppendFormat( "Total: [{0}] ", this.Count );

			this.ForEach(
				delegate( T l_ItemPI ) {
					// Calls ToString on each item, so a null entry throws NullReferenceException.
					l_StringBuilder.AppendFormat( "[{0}]", l_ItemPI.ToString() );
				}
			);

			return l_StringBuilder.ToString();
		}

		#endregion
	}
}
