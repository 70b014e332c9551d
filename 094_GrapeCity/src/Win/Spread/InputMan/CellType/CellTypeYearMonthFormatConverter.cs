/*
 * Applies the same wrapping on top of YearMonthFormatConverter: creation is reported as supported
 * and returns the property values inside a CellTypeCreateInstanceWrapper, while every other
 * conversion is left to the base converter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace GrapeCity.Win.Spread.InputMan.CellType
{
	internal class CellTypeYearMonthFormatConverter : YearMonthFormatConverter
	{
		public override Object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			return new CellTypeCreateInstanceWrapper(propertyValues);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
