/*
 * Yields, for each source element, the values of properties whose names equal any configured name.
 * The root and recursive arguments are not used here.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
	internal class NamedPropertyFilter : JsonElementFlattener
	{
		private List<string> m_names;

		public NamedPropertyFilter(List<string> names)
		{
			m_names = names;
		}

		public override IEnumerable<JsonElement> FilterElements(JsonElement root, IEnumerable<JsonElement> source, bool recursive)
		{
			foreach (JsonElement element in source)
			{
				// Pairs with a null name are skipped. A name listed twice in m_names yields the
				// same value twice, and matching is case-sensitive.
				foreach (var property in ty(element))
				{
					if (property.Item1 == null)
					{
						continue;
					}
					foreach (string name in m_names)
					{
						if (property.Item1 == name)
						{
							yield return property.Item2;
						}
					}
				}
			}
		}
	}
}
