/*
 * A list of custom property definitions. The string indexer returns the first item whose name
 * matches exactly and case-sensitively, or null. AddRange ignores a null source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class CustomPropertyDefinitionCollection : Collection<CustomPropertyDefinition>
	{
		public CustomPropertyDefinition this[string name] => this.FirstOrDefault((CustomPropertyDefinition item) => string.Equals(name, item.Name));

		public void AddRange(IEnumerable<CustomPropertyDefinition> collection)
		{
			if (collection == null)
			{
				return;
			}
			foreach (CustomPropertyDefinition item in collection)
			{
				Add(item);
			}
		}
	}
}
