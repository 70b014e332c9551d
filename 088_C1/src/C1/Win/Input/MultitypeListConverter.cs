using System;
using System.ComponentModel;
using System.Globalization;
using System.Collections;
using System.Reflection;

namespace C1.Win.Input
{
	/// <summary>
	/// Converts an IList instance to/from <see cref="System.String"/>.
	/// </summary>
	internal class MultitypeListConverter : TypeConverter
	{
		/// <summary>
		/// Converts the specified value to the specified destination type using the specified context.
		/// </summary>
		/// <param name="context">
		/// <see cref="ITypeDescriptorContext"/>
		/// that indicates information about the context about this converter.
		/// </param>
		/// <param name="culture">
		/// <see cref="CultureInfo"/>
		/// in which the <paramref name="value"/> should be converted to the <paramref name="destinationType"/>.
		/// </param>
		/// <param name="value">
		/// Instance of IList that should be converted.
		/// </param>
		/// <param name="destinationType">
		/// Type to convert <paramref name="value"/> to. It should be <strong>string</strong> type.
		/// </param>
		/// <returns>If specified type is array then "ItemTypeName[] Array" will be returned.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}

			Validation.PostValidation instance;
			// The label and the per-item rows need the owning PostValidation for its item type;
			// otherwise the base behaviour applies.
			if (context == null || null == (instance = context.Instance as Validation.PostValidation))
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}

			if (destinationType == typeof(string) && value is IList)
			{
				// An int item type gives "Int32[] Array".
				return (instance.DataType).Name + "[] Array";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Returns whether changing a value on this object requires a call to ICustomTypeDescriptor.GetProperties(Attribute[])
		/// to create a new set of properties for the object.
		/// </summary>
		/// <param name="context">
		///   <see cref="ITypeDescriptorContext"/>
		///   that indicates information about the context about this converter.
		/// </param>
		/// <returns>
		/// Always returns true.
		/// </returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns a collection of properties for the type of array specified by the value
		/// parameter, using the specified context and attributes.
		/// </summary>
		/// <param name="context">
		/// <see cref="System.ComponentModel.ITypeDescriptorContext"/>
		/// that indicates information about the context about this converter.
		/// </param>
		/// <param name="value">
		/// List to return the properties for. 
		/// </param>
		/// <param name="attributes">
		/// Array of <see cref="Attribute"/> to use as a filter.
		/// </param>
		/// <returns>
		///  <see cref="PropertyDescriptorCollection"/> containing the properties.
		/// </returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptor[] propertyDescriptors = null;

			Validation.PostValidation instance;
			if (context == null || null == (instance = context.Instance as Validation.PostValidation))
			{
				// Outside a PostValidation context no child rows are shown.
				return new PropertyDescriptorCollection(propertyDescriptors);
			}

			IList list = value as IList;
			if (list != null)
			{
				Type instanceType = instance.DataType;
				Type elementType = instance.DataType;
				int itemCount = list.Count;
				// One grid row per element, named "[0]", "[1]" and so on.
				propertyDescriptors = new PropertyDescriptor[itemCount];
				for (int i = 0; i < itemCount; i++)
				{
					propertyDescriptors[i] = new ListPropertyDescriptor(instanceType, elementType, i);
				}
			}

			return new PropertyDescriptorCollection(propertyDescriptors);
		}

		private class ListPropertyDescriptor : SimplePropertyDescriptor
		{
			public ListPropertyDescriptor(Type arrayType, Type elementType, int index) 
				:base(arrayType, "[" + index.ToString() + "]", elementType)
			{
				_index = index;
			}
			
			public override object GetValue(object instance)
			{
				IList instanceList = instance as IList;

				if (instanceList == null)
				{
					return null;
				}

				// Indexes beyond the list's current length read as null instead of throwing.
				if (instanceList.Count > _index)
				{
					return instanceList[_index];
				}

				return null;
			}

			public override void SetValue(object instance, object value)
			{
				object owner = instance;
				
				IList ownerList = owner as IList;
				if (ownerList == null)
				{
					return;
				}

				// Writes beyond the end are ignored, so the grid cannot grow the list, and no
				// change event is raised.
				if (ownerList.Count > _index)
				{
					ownerList[_index] = value;
					OnValueChanged(owner, EventArgs.Empty);
				}
			}

			private int _index;
		}
	}
}
