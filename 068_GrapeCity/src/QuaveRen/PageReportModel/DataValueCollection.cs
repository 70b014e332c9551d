namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using GrapeCity.Enterprise.Data.Expressions;
	using Rdl;

	/// <summary>
	/// Synonym for generic definition.
	/// </summary>
	[Serializable]
	public sealed class DataValueCollection: Collection<DataValue>
	{
		/// <summary>
		/// Constructs new <see cref="DataValueCollection"/> instance.
		/// </summary>
		public DataValueCollection() { }

		/// <exclude/>
		/// <param name="collection">Add objects to the collection.</param>
		public void AddRange(IEnumerable<DataValue> collection)
		{
			// A null sequence is ignored, but null items inside it are added as they are.
			if (collection == null)
				return;
			foreach (DataValue item in collection)
				this.Add(item);
		}
	}
}
