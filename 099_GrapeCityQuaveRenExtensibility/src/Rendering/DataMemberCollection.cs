using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Provides members of a dimension defined by the grouping of data as a collection of DataMember objects
	/// </summary>
	public abstract class DataMemberCollection : IEnumerable
	{
		/// <summary>
		/// Returns the total number of DataMember objects in this DataMemberCollection object
		/// </summary>
		public abstract int Count {get;}
		
		
		/// <summary>
		/// Gets the DataMember object at a particular index in this DataMemberCollection object
		/// </summary>
		public abstract DataMember this[int index] {get;}

		#region IEnumerable Members

		/// <summary>
		/// GetEnumerator method provides the standard way to enumerate
		/// a collection which supports IEnumerable interface
		/// </summary>
		/// <returns>IEnumerator interface</returns>
		public abstract IEnumerator GetEnumerator();

        #endregion
    }
}
