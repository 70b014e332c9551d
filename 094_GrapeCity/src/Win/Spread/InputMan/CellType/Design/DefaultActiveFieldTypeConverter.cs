/*
 * Lets a property grid show and pick a Field reference as text of the form "index:TypeName". The
 * abstract base keeps one dictionary from Field to display name, and each subclass refills it from
 * the edited object through UpdateDefaultActiveFieldNames. ConvertTo and GetStandardValues refresh
 * the dictionary before using it. ConvertFrom only reads it, so it maps text back to the fields
 * found by the most recent refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Converts the DefaultActiveField property of GcMask and GcMaskedComboBox to display the values based on the number mask.
	/// </summary>
	internal abstract class DefaultActiveFieldTypeConverter : TypeConverter
	{
		#region Constructors 

		protected DefaultActiveFieldTypeConverter() {}

		#endregion Constructors 

		#region Methods 

		// Public Methods 

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(String);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(String);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			// Refreshing first makes the name reflect the field's current position in the edited
			// object's Fields.
			UpdateDefaultActiveFieldNames(context, _defaultActiveFieldNames);

			if (destinationType == typeof(String))
			{
				string name;
				Field field = value as Field;
				// A null value, a value that is not a Field, or a field no longer in the list all
				// fall through to the shared null text.
				if (field != null && _defaultActiveFieldNames.TryGetValue(field, out name))
				{
					return name;
				}
				else
				{
					return SR.GetString("Common.NullString");
				}
			}
			// A destination other than string gives null; the base converter is not consulted.
			return null;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			string name = value as string;
			// Empty text and the null text both mean no field, so picking the null entry clears
			// the property.
			if (String.IsNullOrEmpty(name) || name == SR.GetString("Common.NullString"))
			{
				return null;
			}
			// Linear search by display name; the first matching entry wins, and null is returned
			// when nothing matches, for example before any refresh has filled the dictionary.
			foreach (var pair in _defaultActiveFieldNames)
			{
				if (pair.Value == name)
				{
					return pair.Key;
				}
			}
			return null;
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			UpdateDefaultActiveFieldNames(context, _defaultActiveFieldNames);
			// An empty dictionary yields null rather than an empty collection.
			if (_defaultActiveFieldNames.Count > 0)
			{
				return new TypeConverter.StandardValuesCollection(_defaultActiveFieldNames.Keys); 
			}
			else
			{
				return null;
			}
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		// Protected Methods (1) 

		protected abstract void UpdateDefaultActiveFieldNames(ITypeDescriptorContext context, IDictionary<Field, string> defaultActiveFieldNames);

		#endregion Methods 

		#region Fields (1) 

		// Private Fields (1) 

		private Dictionary<Field, string> _defaultActiveFieldNames = new Dictionary<Field, string>();

		#endregion Fields 
	}

	/// <summary>
	/// Converts the DefaultActiveField property of GcDateTime to display the values based on the number mask.
	/// </summary>
	internal class GcDateTimeDefaultActiveFieldTypeConverter : DefaultActiveFieldTypeConverter
	{
		protected override void UpdateDefaultActiveFieldNames(ITypeDescriptorContext context, IDictionary<Field, string> defaultActiveFieldNames)
		{
			if (context == null)
			{
				return;
			}
			// Cleared only after the null-context check, so a call without context keeps the
			// previous entries.
			defaultActiveFieldNames.Clear();
			GcDateTime self = context.Instance as GcDateTime;
			if (self != null)
			{
				// The index is the position in Fields, with skipped items still counted, so a
				// DateInputField at position 3 is listed as "3:" followed by its runtime type
				// name. Dictionary.Add throws if the same instance occurs twice.
				for (int i = 0; i < self.Fields.Count; i++)
				{
					DateInputField field = self.Fields[i] as DateInputField;
					if (field != null)
					{
						defaultActiveFieldNames.Add(field, String.Format("{0}:{1}", i, field.GetType().Name));
					}
				}
			}
		}
	}

	/// <summary>
	/// Converts the DefaultActiveField property of GcTimeSpan to display the values based on the number mask.
	/// </summary>
	internal class GcTimeSpanDefaultActiveFieldTypeConverter : DefaultActiveFieldTypeConverter
	{
		protected override void UpdateDefaultActiveFieldNames(ITypeDescriptorContext context, IDictionary<Field, string> defaultActiveFieldNames)
		{
			if (context == null)
			{
				return;
			}
			defaultActiveFieldNames.Clear();
			GcTimeSpan self = context.Instance as GcTimeSpan;
			if (self != null)
			{
				// Same scheme as the GcDateTime version, keeping only TimeSpanInputField items.
				for (int i = 0; i < self.Fields.Count; i++)
				{
					TimeSpanInputField field = self.Fields[i] as TimeSpanInputField;
					if (field != null)
					{
						defaultActiveFieldNames.Add(field, String.Format("{0}:{1}", i, field.GetType().Name));
					}
				}
			}
		}

	}
}
