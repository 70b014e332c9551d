/*
 * Lets a grouping property be edited as one expression string in a property grid. A string is
 * parsed by the base expression converter and becomes the only group expression of a new Grouping.
 * A Grouping is shown as the text of its first group expression, or as an empty string when it has
 * none.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Grouping=GrapeCity.QuaveRen.PageReportModel.Grouping;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class SimpleGroupingConverter : ExpressionInfoConverterBase
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || (base.CanConvertFrom(context, sourceType));
		}

		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (!(value is string))
				return base.ConvertFrom(context, culture, value);
			var grouping = new Grouping();
			grouping.GroupExpressions.Add((ExpressionInfo)base.ConvertFrom(context, culture, value));
			return grouping;
		}
		
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType != typeof(string))
				return base.ConvertTo(context, culture, value, destinationType);
			// Values that are not a Grouping still format as text, and null gives an empty string.
			if (!(value is Grouping))
				return (value == null)? String.Empty : value.ToString()!;

			var group = (Grouping)value;
			// Only the first group expression is shown, and converting that text back yields a new
			// Grouping with that single expression.
			return group.GroupExpressions.Count == 0? String.Empty: base.ConvertTo(context, culture, group.GroupExpressions[0], destinationType);
		}
	}
}
