/*
 * Treats template cells as equal when == holds and hashes them by object identity through
 * RuntimeHelpers.GetHashCode, ignoring any GetHashCode override.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Excel
{
	internal class ReferenceComparer : IEqualityComparer<TemplateCell>
	{
		public bool Equals(TemplateCell x, TemplateCell y)
		{
			return x == y;
		}

		public int GetHashCode(TemplateCell obj)
		{
			return RuntimeHelpers.GetHashCode(obj);
		}
	}
}
