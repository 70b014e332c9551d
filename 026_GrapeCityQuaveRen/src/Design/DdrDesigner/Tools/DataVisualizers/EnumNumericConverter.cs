using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers
{
	/// <summary>
	/// Enum converter that rejects values which are not defined by the enum type.
	/// </summary>
	public class EnumNumericConverter : EnumConverter
	{
		public EnumNumericConverter(Type type) : base(type)
		{
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Throws for null results as well as undefined numbers, e.g. 99 for an enum without
			// that value.
			var result = base.ConvertFrom(context, culture, value);
			if (result == null || !Enum.IsDefined(EnumType, result))
			{
				throw new Exception(string.Format(CommonResources.EnumConverterException, result, EnumType.Name));
			}
			return result;
		}
	}
}
