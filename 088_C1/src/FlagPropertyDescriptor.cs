/*
 * Presents one flag of an enum property, or its zero value, as a separate bool property for a
 * property grid. Reads and writes go through the wrapped descriptor on the captured component. The
 * enum is converted to a long bit field, the bits in the mask are tested or changed, and the
 * result is parsed back into the enum type. An optional disabled value decides whether the flag
 * can be reset and should be serialized, which holds only when the flag's state is opposite to its
 * state in that value. Each write marks the shared EnumValueCollection around the assignment.
 */
using System;
using System.ComponentModel;
using System.Globalization;

internal class FlagPropertyDescriptor : PropertyDescriptor
{
	private object _component;
	private PropertyDescriptor _propertyDescriptor;

	internal string propertyName;
	internal string displayName;
	internal string description;
	internal object maskValue;
	internal object falseValue;
	/// <summary>
	/// Bits this flag stands for; zero means the entry is true only while the whole value is zero.
	/// </summary>
	private long _valuesMask;
	private bool _hasDisabledValue;
	private long _disabledValuesMask;
	private EnumValueCollection _support;

	internal FlagPropertyDescriptor(object component, PropertyDescriptor propertyDescriptor,
		string name, object value, object disabledValue, Attribute[] attributes, EnumValueCollection support)
		: base(name, attributes)
	{
		_component = component;
		_propertyDescriptor = propertyDescriptor;
		propertyName = name;
		maskValue = value;
		_valuesMask = Convert.ToInt64(value, CultureInfo.InvariantCulture);
		_support = support;
		if (disabledValue != null)
		{
			_disabledValuesMask = Convert.ToInt64(disabledValue, CultureInfo.InvariantCulture);
			_hasDisabledValue = true;
		}
	}

	/// <summary>
	/// Null and DBNull read as 0, meaning no flags set.
	/// </summary>
	private long ValueAsInt64(object value)
	{
		if (value != null && value != DBNull.Value)
			return Convert.ToInt64(value, CultureInfo.InvariantCulture);
		return 0;
	}

	public override Type ComponentType => _propertyDescriptor.ComponentType;

	public override string Description => description;

	public override bool DesignTimeOnly => _propertyDescriptor.DesignTimeOnly;

	public override string DisplayName => (displayName == null) ? propertyName : displayName;

	public override string Name => propertyName;

	public override bool IsReadOnly
	{
		get
		{

			// Prefers the read-only state that the component's TypeConverter reports for browsable
			// properties. It falls back to the wrapped descriptor when the converter offers no
			// properties or lacks this one.
			TypeConverter converter = TypeDescriptor.GetConverter(_component.GetType());
			if (converter != null && converter.GetPropertiesSupported(null))
			{
				PropertyDescriptor result =
					converter.GetProperties(null, _component,
						new Attribute[] { BrowsableAttribute.Yes }).Find(_propertyDescriptor.Name, false);

				if (result != null)
				{
					return result.IsReadOnly;
				}
			}

			return _propertyDescriptor.IsReadOnly;
		}
	}
	public override Type PropertyType => typeof(bool);

	/// <summary>
	/// Example with mask 4 and disabled value 4: a current value of 1 has the bit clear while the
	/// disabled value has it set, so the result is true; a current value of 5 gives false.
	/// </summary>
	private bool MatchingDisabledValue()
	{
		long valueBitmapField = ValueAsInt64(_propertyDescriptor.GetValue(_component));

		if (_valuesMask == 0)
		{
			return (valueBitmapField == 0 && _disabledValuesMask != 0) ||
				(valueBitmapField != 0 && _disabledValuesMask == 0);
		}
		else
		{
			return ((valueBitmapField & _valuesMask) == 0 && (_disabledValuesMask & _valuesMask) == _valuesMask) ||
				((valueBitmapField & _valuesMask) == _valuesMask && (_disabledValuesMask & _valuesMask) == 0);
		}
	}
	public override bool CanResetValue(object component)
	{
		bool propCanReset = _propertyDescriptor.CanResetValue(_component);
		if (propCanReset && _hasDisabledValue)
			return MatchingDisabledValue();

		return propCanReset;
	}
	/// <summary>
	/// The component argument is ignored and the captured component is read instead. Example: mask
	/// 4 and value 5 give (5 &amp; 4) == 4, so true.
	/// </summary>
	public override object GetValue(object component)
	{
		var valueBitmapField = ValueAsInt64(_propertyDescriptor.GetValue(_component));

		if (_valuesMask != 0)
			return (valueBitmapField & _valuesMask) == _valuesMask;
		else
			return valueBitmapField == 0;
	}
	/// <summary>
	/// The long is turned back into the enum by parsing its decimal text. skipNextEqual is cleared
	/// before the assignment, and only after it is skippedValue set to the old value and
	/// skipNextEqual set again.
	/// </summary>
	private void PerformSetValue(long value, object oldValueObj)
	{
		_support.skipNextEqual = false;

		_propertyDescriptor.SetValue(_component, Enum.Parse(_propertyDescriptor.PropertyType, value.ToString(CultureInfo.InvariantCulture)));

		_support.skippedValue = oldValueObj;

		_support.skipNextEqual = true;
	}
	/// <summary>
	/// With a disabled value the flag is flipped rather than restored. A zero mask sets the whole
	/// value to the disabled value. Otherwise the mask bits are all set when none were set, and all
	/// cleared in any other case, so mask 6 over value 2 becomes 0.
	/// </summary>
	public override void ResetValue(object component)
	{
		if (_hasDisabledValue)
		{
			object valueBitmapObj = _propertyDescriptor.GetValue(_component);
			if (_valuesMask == 0)
			{
				PerformSetValue(_disabledValuesMask, valueBitmapObj);
			}
			else
			{
				long valueBitmap = ValueAsInt64(valueBitmapObj);
				if ((valueBitmap & _valuesMask) == 0)
					valueBitmap = valueBitmap | _valuesMask;
				else
					valueBitmap = valueBitmap & ~_valuesMask;
				PerformSetValue(valueBitmap, valueBitmapObj);
			}
		}
		else
		{
			_propertyDescriptor.ResetValue(_component);
		}
	}
	public override void SetValue(object component, object value)
	{
		object valueBitmapObj = _propertyDescriptor.GetValue(_component);
		long valueBitmap = ValueAsInt64(valueBitmapObj);
		long newValueBitmap = valueBitmap;

		if (_valuesMask != 0)
		{
			if ((bool)value)
				newValueBitmap = valueBitmap | _valuesMask;
			else
				newValueBitmap = valueBitmap & ~_valuesMask;
		}
		else
		{
			// For the zero entry, true clears every flag, and false applies falseValue when one
			// was given and otherwise leaves the value unchanged.
			if ((bool)value)
				newValueBitmap = 0L;
			else if (falseValue != null)
				newValueBitmap = ValueAsInt64(falseValue);
		}

		// The value is written only when it differs from the current one.
		if (newValueBitmap != valueBitmap)
		{
			PerformSetValue(newValueBitmap, valueBitmapObj);
		}
	}
	public override bool ShouldSerializeValue(object component)
	{
		bool propShouldSerializeValue = _propertyDescriptor.ShouldSerializeValue(_component);
		if (propShouldSerializeValue && _hasDisabledValue)
			return MatchingDisabledValue();

		return propShouldSerializeValue;
	}
}
