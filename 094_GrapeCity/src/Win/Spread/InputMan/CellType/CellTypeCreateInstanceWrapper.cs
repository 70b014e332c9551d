/*
 * Carries the property-value dictionary that a converter's CreateInstance received, in place of a
 * constructed object.
 */
using System.Collections;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	internal class CellTypeCreateInstanceWrapper
	{
		public IDictionary PropertyValues { get; private set; }
		public CellTypeCreateInstanceWrapper(IDictionary propertyValues) {
			PropertyValues = propertyValues;
		}
	}
}
