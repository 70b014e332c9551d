using System.ComponentModel;
using System.Drawing;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Converter of ExpressionInfo for the font family: a string constant or an expression, with the
	/// installed font families as standard values. The list is made once, so the font editors find the
	/// chosen family by the same instance.
	/// </summary>
	internal sealed class FontFamilyExpressionInfoConverter : StringExpressionInfoConverter
	{
		private static StandardValuesCollection _families;

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return _families ?? (_families = new StandardValuesCollection(FontFamily.Families
				.Select(family => ExpressionInfo.Parse(family.Name, ExpressionResultType.String)).ToArray()));
		}
	}
}
