using System;
using System.Reflection;
using System.Globalization;
using System.ComponentModel;

namespace C1.Win.Input
{
	/// <summary>
	/// Converts a C1.Win.C1Input.MultitypeValue to/from a string.
	/// </summary>
	internal class MultitypeValueConverter : StringConverter
	{
		/// <summary>
		/// Indicates whether the current instance supports a standard set of values,
		/// which can be selected from a drop-down list.
		/// </summary>
		/// <param name="context">
		/// <see cref="System.ComponentModel.ITypeDescriptorContext"/>
		/// that indicates information about the context about this converter.
		/// </param>
		/// <returns>
		/// true if the current instance supports a standard set of values,
		/// which can be selected from a drop-down list, which is true if
		/// the specified value  <see cref="C1.Win.C1Input.MultitypeValue.DataType"/>
		/// of <see cref="C1.Win.C1Input.C1MultitypeBox"/> is set to typeof(bool));
		/// otherwise false.
		/// </returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			if (context != null)
			{
				object instance = context.Instance;
				// Multi-selection gives an object array, which has no single DataType, so no list
				// is offered.
				if ((instance != null) && !(instance is object[]))
				{
					// The data type is read by reflection, so any object with a public DataType
					// property works.
					PropertyInfo dtProp = instance.GetType().GetProperty("DataType");
					if (dtProp != null)
					{
						object type = dtProp.GetValue(instance, BindingFlags.Default, null, null, CultureInfo.InvariantCulture);
						// Only a bool data type turns on the True/False drop-down; other types
						// stay free text.
						return ((type != null) && type.Equals(typeof(bool)));
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Indicates whether the specified drop-down value list is an exclusive list of possible values,
		/// which are applicable only for owner property.
		/// </summary>
		/// <param name="context">
		/// <see cref="System.ComponentModel.ITypeDescriptorContext"/>
		/// that indicates information about the context about this converter.
		/// </param>
		/// <returns>
		/// true if the specified drop-down value list is an exclusive list of possible values,
		/// which are applicable only for owner property.
		/// </returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// When the list is offered it is also exclusive, so a bool value can only be picked
			// from it.
			return GetStandardValuesSupported(context);
		}

		/// <summary>
		/// Returns collection of standard values applicable for owner property.
		/// </summary>
		/// <param name="context">
		/// <see cref="System.ComponentModel.ITypeDescriptorContext"/>
		/// that indicates information about the context about this converter.
		/// </param>
		/// <returns>Collection of standard values applicable for owner property</returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return TypeDescriptor.GetConverter(typeof(bool)).GetStandardValues(context);
		}
	}
}
