using System.ComponentModel;
using static GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	/// <summary>
	/// Offers the report's field names as a drop-down for the supplement's data field, when a field
	/// list provider is available for the owning barcode.
	/// </summary>
	internal class BarCodeSupplementOptionsReportFieldNameConverter : ReportFieldNameConverter
	{
		/// <summary>
		/// Gets a value indicating whether this object supports a standard set of values that can be picked from a list, 
		/// using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context that can be used to extract additional information about the environment from which this converter is invoked.</param>
		/// <returns>true if <see cref="ReportFieldNameConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext)" /> should be called to find a common set of values the object supports; otherwise, false.</returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Falls back to the base behaviour when there is no owning barcode, no site, or no
			// field list provider.
			var instance = context.Instance as DesignSupplementOptions;
			if (instance?._barcode != null)
			{
				var site = ((IComponent)instance._barcode).Site;
				if (site != null)
				{
					var rflProvider = site.GetService(typeof(IReportFieldListProvider)) as IReportFieldListProvider;
					if(rflProvider!=null)
					{
						return rflProvider.IsActive;
					}
				}
			}

			return base.GetStandardValuesSupported(context);
		}

		/// <summary>
		/// Gets a collection of standard values for the data type this validator is designed for 
		/// when provided with the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context that can be used to extract additional information about the environment from which this converter is invoked.</param>
		/// <returns>A TypeConverter.StandardValuesCollection that holds a standard set of valid values, or null if the data type does not support a standard set of values.</returns>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var instance = context.Instance as DesignSupplementOptions;
			if (instance?._barcode != null)
			{
				// Unlike GetStandardValuesSupported, this does not check Site for null before
				// asking it for the service.
				var rflProvider = ((IComponent)instance._barcode).Site.GetService(typeof(IReportFieldListProvider)) as IReportFieldListProvider;
				if (rflProvider != null)
				{
					return new TypeConverter.StandardValuesCollection(rflProvider.RelationalFieldNames);
				}
			}

			return base.GetStandardValues(context);
		}
	}
}
