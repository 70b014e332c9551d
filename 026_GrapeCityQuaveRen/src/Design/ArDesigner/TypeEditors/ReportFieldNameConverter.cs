using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	/// <summary>
	/// Offers the report's field names (from the designer's IReportFieldListProvider) as a drop-down
	/// for a data field property; any other text, such as an expression, may still be typed.
	/// </summary>
	internal class ReportFieldNameConverter : StringConverter
	{
		internal static IReportFieldListProvider GetProvider(ITypeDescriptorContext context)
		{
			if (context == null)
				return null;
			return context.GetService(typeof(IReportFieldListProvider)) as IReportFieldListProvider
				?? (context.Instance as IComponent)?.Site?.GetService(typeof(IReportFieldListProvider)) as IReportFieldListProvider;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			var provider = GetProvider(context);
			return provider != null && provider.IsActive;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var provider = GetProvider(context);
			return new StandardValuesCollection(provider?.RelationalFieldNames ?? new string[0]);
		}
	}

	/// <summary>
	/// Offers the report class names of the designer's IReportFieldListProvider as a drop-down.
	/// </summary>
	internal class ReportClassNameConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			var provider = ReportFieldNameConverter.GetProvider(context);
			return provider != null && provider.IsActive;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var provider = ReportFieldNameConverter.GetProvider(context);
			return new StandardValuesCollection(provider?.ReportClassNames ?? new string[0]);
		}
	}
}
