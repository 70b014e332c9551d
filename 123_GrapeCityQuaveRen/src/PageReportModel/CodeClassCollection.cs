using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a collection of CodeClass objects.
	/// </summary>
	/// <seealso cref="System.Collections.ObjectModel.Collection{ CodeClass }" />
	[System.Serializable]
	public sealed class CodeClassCollection: Collection< CodeClass >
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CodeClassCollection"/> class.
		/// </summary>
		internal CodeClassCollection()
		{
		}

		/// <summary>
		/// Adds the elements of the specified collection to the end of the <see cref="CodeClassCollection"/>.
		/// </summary>
		/// <param name="collection">The collection whose elements should be added to the end of the <see cref="CodeClassCollection"/>. 
		/// The collection itself cannot be null, but it can contain elements that are null.</param>
		internal void AddRange( IEnumerable< CodeClass > collection )
		{
			// A null source is ignored; null items inside it are added as they are.
			if( collection == null )
				return;
			foreach( CodeClass cs in collection )
			{
				Add( cs );
			}
		}
	}
}
