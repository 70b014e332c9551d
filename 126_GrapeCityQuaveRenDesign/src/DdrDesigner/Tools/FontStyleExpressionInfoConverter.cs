/*
 * Extends the font style choices with the theme's major and minor font style expressions, placed
 * ahead of the values the base converter offers.
 */
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class FontStyleExpressionInfoConverter : EnumExpressionInfoConverter
	{
		private TypeConverter.StandardValuesCollection _standardValues;

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The list is built once per converter instance and then cached. While the base
			// returns null, nothing is cached and null is returned, so a later call tries again.
			if (_standardValues == null)
			{
				var list = base.GetStandardValues(context);
				if (list != null)
				{
					var newList = new object[list.Count + 2];
					newList[0] = ConvertFromString("=Theme.Fonts!MajorFont.Style");
					newList[1] = ConvertFromString("=Theme.Fonts!MinorFont.Style");
					list.CopyTo(newList, 2);
					_standardValues = new TypeConverter.StandardValuesCollection(newList);
				}
			}
			return _standardValues;

		}
	}
}
