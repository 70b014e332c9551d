/*
 * Gives format properties their own converter type while keeping string-expression behaviour:
 * ConvertFrom only forwards to the base, so format text parses exactly like any other string
 * expression.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Converter of ExpressionInfo for Format value.
	/// </summary>
	internal sealed class FormatExpressionInfoConverter : StringExpressionInfoConverter
	{
		/// <summary>
		/// Converter.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return base.ConvertFrom(context, culture, value);
		}
	}
}
