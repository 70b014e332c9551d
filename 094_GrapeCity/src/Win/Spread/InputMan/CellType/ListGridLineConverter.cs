/*
 * Rebuilds a ListGridLinesInfo from the designer's property values by copying the HorizontalLines
 * and VerticalLines entries onto a new instance; creation is always reported as supported.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	internal class ListGridLineConverter : ExpandableObjectConverter
	{
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			ListGridLinesInfo temp = new ListGridLinesInfo();
			temp.HorizontalLines = (Line)propertyValues["HorizontalLines"];
			temp.VerticalLines = (Line)propertyValues["VerticalLines"];
			return temp;
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
