using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a collection of CustomPropertyDefinition objects.
	/// </summary>
	[System.Serializable]
	public sealed class CustomPropertyDefinitionCollection : Collection<CustomPropertyDefinition>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomPropertyDefinitionCollection"/> class.
		/// </summary>
		public CustomPropertyDefinitionCollection()
		{
		}

		/// <summary>
		/// Gets the <see cref="CustomPropertyDefinition"/> with the specified name.
		/// </summary>
		/// <value>
		/// The <see cref="CustomPropertyDefinition"/>.
		/// </value>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		public CustomPropertyDefinition this[string name]
		{
			get
			{
				// An ordinal, case-sensitive match; the first of several items with the same name
				// wins, and null is returned when none matches. A null item in the collection
				// throws here.
				return this.FirstOrDefault( item => string.Equals( name, item.Name ) );
			}
		}

		/// <summary>
		/// Adds the elements of the specified collection to the end of the <see cref="CustomPropertyDefinitionCollection"/>.
		/// </summary>
		/// <param name="collection">The collection whose elements should be added to the end of the <see cref="CustomPropertyDefinitionCollection"/>.
		/// The collection itself cannot be null, but it can contain elements that are null.</param>
		public void AddRange( IEnumerable< CustomPropertyDefinition > collection )
		{
			// A null source is ignored; null items inside it are added as they are.
			if( collection == null )
				return;
			foreach( CustomPropertyDefinition cs in collection )
			{
				Add( cs );
			}
		}
	}
}
