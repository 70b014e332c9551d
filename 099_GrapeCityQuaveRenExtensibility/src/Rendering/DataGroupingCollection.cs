namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// A DataGroupingCollection object represents a dimension defined by the 
	/// grouping of data.
	/// </summary>
	public abstract class DataGroupingCollection
	{	
		/// <summary>
		/// Gets the total number of DataMember objects in this DataGroupingCollection object.
		/// </summary>
		public abstract int Count {get;}
		
		/// <summary>
		/// Gets the DataMemberCollection object at a particular index in this DataGroupingCollection object.
		/// </summary>
		public abstract DataMemberCollection this[int index] {get;}	
	}
}
