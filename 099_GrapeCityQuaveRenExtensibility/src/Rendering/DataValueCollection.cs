namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents a collection of DataValue objects which are name/value pairs.
	/// </summary>
	public abstract class DataValueCollection {
		
		/// <summary>
		/// Gets the total number of DataValue objects in this DataValueCollection object
		/// </summary>
		public abstract int Count {get;}
 
		
		/// <summary>
		/// Indexer for a collection, returns DataValue object at a particular index
		/// </summary>
		public abstract DataValue this[int index] {get;}
	}
}
