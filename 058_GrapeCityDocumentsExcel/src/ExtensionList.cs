/*
 * Wraps the given parts, in order, as children of an extLst element.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class ExtensionList : XmlPart
	{
		public ExtensionList(params XmlPart[] parts) : base("extLst")
		{
			this.Children.AddRange(parts);
		}
	}
}
