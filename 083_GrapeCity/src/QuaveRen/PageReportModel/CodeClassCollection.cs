namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Represents a collection of class instances specified in the report definition element.
	/// </summary>
	[Serializable]
	public sealed class CodeClassCollection : Collection<CodeClass>
	{
		internal CodeClassCollection()
		{
		}

		/// <summary>
		/// A null source is ignored instead of throwing; items are appended in enumeration order
		/// and duplicates are kept.
		/// </summary>
		internal void AddRange(IEnumerable<CodeClass> collection)
		{
			if (collection == null)
				return;
			foreach (CodeClass item in collection)
				Add(item);
		}
	}
}
