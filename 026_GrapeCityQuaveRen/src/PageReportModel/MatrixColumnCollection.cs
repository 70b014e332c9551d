using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{

	/// <summary>
	/// Represents an ordered collection of MatrixColumn objects.
	/// </summary>
	[Serializable]
	public sealed class MatrixColumnCollection : Collection<MatrixColumn>
	{
		/// <summary>
		/// The constructor is internal, so only this assembly creates column collections.
		/// </summary>
		internal MatrixColumnCollection() { }
		/// <summary>
		/// Add a range of MatrixColumn to this collection
		/// </summary>
		/// <param name="collection"></param>
		public void AddRange(IEnumerable<MatrixColumn> collection)
		{
			// A null range is ignored. Null items inside a range are added as they are.
			if (collection == null) return;
			foreach (MatrixColumn item in collection)
				Add(item);
		}
	}
}
