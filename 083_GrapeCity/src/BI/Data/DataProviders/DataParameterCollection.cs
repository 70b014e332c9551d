using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.BI.Data.DataProviders
{
	/// <summary>
	/// Implementation of IDataParameterCollection interface
	/// </summary>
	public sealed class DataParameterCollection : CollectionBase, IDataParameterCollection 
	{
		#region Implementation of IDataParameterCollection

		/// <summary>
		/// Add new IDataParameter to the collection
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns>The position into which the new element was inserted.</returns>
		public int Add(IDataParameter parameter)
		{
			// The returned index comes from CollectionBase, so it equals the count before the add.
			return List.Add(parameter);
		}
		#endregion

		#region Overriden CollectionBase methods
		/// <summary>
		/// Calls OnValidate before the validation self processing
		/// </summary>
		/// <param name="value">Value being added/udpated etc.</param>
		protected override void OnValidate(object value)
		{
			// CollectionBase calls this on every add, insert and set, so anything that is not an
			// IDataParameter is rejected even when added through the untyped IList.
			ErrorUtility.ThrowIfInvalidCollectionElementType(typeof(IDataParameter), value);
		}
		#endregion
	}
}
