/*
 * Wraps one reflected field or property and lazily works out, from its XML serialization markers,
 * the type, order, converter and property descriptor used for it. All marker lookups go through
 * one cached MemberAttributeAnalysis. Type and Order both check the content, element and attribute
 * markers in that order, so the first marker present wins.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
	internal class MemberAnalysis
	{
		private MemberInfo _memberInfo;
		private MemberAttributeAnalysis _attributeAnalysis;

		public MemberAnalysis(MemberInfo memberInfo)
		{
			_memberInfo = memberInfo;
		}

		public MemberInfo MemberInfo
		{
			get { return _memberInfo; }
		}

		public MemberAttributeAnalysis AttributeAnalysis
		{
			get
			{
				if (_attributeAnalysis == null)
				{
					_attributeAnalysis = new MemberAttributeAnalysis(_memberInfo);
				}
				return _attributeAnalysis;
			}
		}

		private PropertyDescriptor _propertyDescriptor;
		/// <summary>
		/// Only properties get a descriptor. For a field this stays null and the check runs again
		/// on each read. The lookup is by member name among the declaring type's TypeDescriptor
		/// properties.
		/// </summary>
		public PropertyDescriptor PropertyDescriptor
		{
			get
			{
				if (_propertyDescriptor == null)
				{
					if (_memberInfo.MemberType == MemberTypes.Property)
					{
						_propertyDescriptor = TypeDescriptor.GetProperties(_memberInfo.DeclaringType)[_memberInfo.Name];
					}
				}
				return _propertyDescriptor;
			}
		}

		public TypeConverter TypeConverter
		{
			get { return this.AttributeAnalysis.TypeConverter; }
		}

		private Type _type;
		/// <summary>
		/// A Type set on the first present marker overrides the declared type, e.g. an object
		/// property marked with an element naming string yields string. If the marker sets no Type,
		/// the field or property type is used. The result is cached after the first read.
		/// </summary>
		public System.Type Type
		{
			get
			{
				if (_type == null)
				{
					if (this.AttributeAnalysis.XmlContentAttribute != null)
						_type = this.AttributeAnalysis.XmlContentAttribute.Type;
					else if (this.AttributeAnalysis.XmlElementAttribute != null)
						_type = this.AttributeAnalysis.XmlElementAttribute.Type;
					else if (this.AttributeAnalysis.XmlAttributeAttribute != null)
						_type = this.AttributeAnalysis.XmlAttributeAttribute.Type;
					if (_type == null)
					{
						if (_memberInfo is FieldInfo)
							_type = (_memberInfo as FieldInfo).FieldType;
						else
							_type = (_memberInfo as PropertyInfo).PropertyType;
					}
				}
				return _type;
			}
		}

		/// <summary>
		/// Returns 0 when no marker is present, the same value a marker reports when its Order was
		/// never set.
		/// </summary>
		public int Order
		{
			get
			{
				if (this.AttributeAnalysis.XmlContentAttribute != null)
					return this.AttributeAnalysis.XmlContentAttribute.Order;
				if (this.AttributeAnalysis.XmlElementAttribute != null)
					return this.AttributeAnalysis.XmlElementAttribute.Order;
				if (this.AttributeAnalysis.XmlAttributeAttribute != null)
					return this.AttributeAnalysis.XmlAttributeAttribute.Order;
				return 0;
			}
		}
	}
}
