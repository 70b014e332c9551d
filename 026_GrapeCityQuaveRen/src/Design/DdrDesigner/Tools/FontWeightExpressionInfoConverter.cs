/*
 * Lists font weight choices for a property grid: the theme's major font weight, then its minor
 * font weight, then the base converter's enum values. The list is built once per instance and
 * cached. If the base returns null, nothing is cached and null is returned, so the next call tries
 * again.
 */
using System;
using System.ComponentModel;

using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class FontWeightExpressionInfoConverter : EnumExpressionInfoConverter
	{
		private StandardValuesCollection _standardValues;

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{ 
			if (_standardValues == null)
			{
				StandardValuesCollection convertedValues = base.GetStandardValues(context);
				if (convertedValues != null)
				{
					var expressions = new object[(convertedValues.Count + 2)];
					expressions[0] = ConvertFromString("=Theme.Fonts!MajorFont.Weight");
					expressions[1] = ConvertFromString("=Theme.Fonts!MinorFont.Weight");
                    convertedValues.CopyTo(expressions, 2);
					_standardValues = new StandardValuesCollection(expressions);
				}
			}
			return _standardValues;
		}
	}
}
