/*
 * Reports instance creation as supported, and answers CreateInstance with the given property
 * values wrapped in a CellTypeCreateInstanceWrapper, not with a built object.
 */
using System.Collections;
using System.ComponentModel;
namespace GrapeCity.Win.Spread.InputMan.CellType
{
	internal class CellTypeExpandableObjectConverter : ExpandableObjectConverter
	{
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new CellTypeCreateInstanceWrapper(propertyValues);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
