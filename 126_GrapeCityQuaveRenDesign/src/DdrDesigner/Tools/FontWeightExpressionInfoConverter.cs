/*
 * Extends the font weight choices with the theme's major and minor font weight expressions, placed
 * ahead of the base converter's values.
 */
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class FontWeightExpressionInfoConverter : EnumExpressionInfoConverter
	{
		private TypeConverter.StandardValuesCollection _standardValues;

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (_standardValues == null)
			{
				var list = base.GetStandardValues(context);
				if (list != null)
				{
					// Two slots are reserved at the front. A base list of n values becomes n + 2,
					// with the theme entries at indexes 0 and 1 and the base values from index 2.
					var newList = new object[list.Count + 2];
					newList[0] = ConvertFromString("=Theme.Fonts!MajorFont.Weight");
					newList[1] = ConvertFromString("=Theme.Fonts!MinorFont.Weight");
					list.CopyTo(newList, 2);
					_standardValues = new TypeConverter.StandardValuesCollection(newList);
				}
			}
			return _standardValues;

		}
	}
}
