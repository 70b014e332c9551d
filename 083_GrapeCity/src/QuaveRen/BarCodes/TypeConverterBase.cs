/*
 * Shared base for the barcode option converters. Each options type can be typed as text, printed
 * with its ToString, and expanded into sub-properties. String input goes to the abstract
 * ConvertFromStringImpl, which each subclass maps to its own string constructor. Other input types
 * and target types go to ExpandableObjectConverter. A nested descriptor lets a subclass show a
 * property under a different label while it keeps its real name and behaviour.
 */
namespace GrapeCity.QuaveRen.BarCodes
{
	using System;
	using System.ComponentModel;
	using System.Globalization;

	/// <summary>
	/// ExpandableObjectConverter supplies the sub-property list that GetProperties overrides
	/// refine.
	/// </summary>
	internal abstract class TypeConverterBase : ExpandableObjectConverter
	{
		/// <summary>
		/// Called only for string input. Subclasses parse the text or throw.
		/// </summary>
		protected abstract object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value);
		
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Strings are accepted for every subclass unless the subclass overrides this, as
			// GS1CompositeOptionsConverter does.
			if (sourceType == typeof(string)) return true;
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// The string check uses the runtime value, not CanConvertFrom, so a subclass that
			// refuses strings must still handle them here.
			if (value is string) return ConvertFromStringImpl(context, culture, value);
			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string)) return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// The text comes from each options class's ToString, which writes Name=value pairs
			// that its string constructor reads back. A null value throws NullReferenceException
			// here.
			if (destinationType == typeof(string)) return value.ToString();
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Returning true lets a property grid expand the options object into child rows.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) { return true; }

		/// <summary>
		/// A wrapper that replaces only DisplayName and forwards every other member to the wrapped
		/// descriptor, so reads, writes and change events reach the real property.
		/// </summary>
		protected class DisplayNamePropertyDescriptor : PropertyDescriptor
		{
			private readonly string _displayName;
			private readonly PropertyDescriptor _parent;
			
			/// <summary>
			/// The base(parent) call copies the parent's name and attributes. The parent is also
			/// kept so the overrides can forward to it.
			/// </summary>
			public DisplayNamePropertyDescriptor(PropertyDescriptor parent, string displayName):base(parent)
			{
				this._displayName = displayName;
				this._parent = parent;
			}
			
			public override string DisplayName
			{
				get { return _displayName; }
			}

			#region PropertyDescriptor Stub methods
			/// <summary>
			/// Every member in this region delegates to the parent with no other logic.
			/// </summary>
			public override bool ShouldSerializeValue(object component) { return this._parent.ShouldSerializeValue(component); }

			public override void SetValue(object component, object value) { this._parent.SetValue(component, value); }

			public override object GetValue(object component) { return this._parent.GetValue(component); }

			public override void ResetValue(object component) { this._parent.ResetValue(component); }

			public override bool CanResetValue(object component) { return this._parent.CanResetValue(component); }

			public override bool IsReadOnly {	get { return this._parent.IsReadOnly; } }

			public override void AddValueChanged(object component, EventHandler handler) { this._parent.AddValueChanged(component, handler); }

			public override void RemoveValueChanged(object component, EventHandler handler) { this._parent.RemoveValueChanged(component, handler); }

			public override bool SupportsChangeEvents {	get { return this._parent.SupportsChangeEvents; } }

			public override Type PropertyType	{ get { return this._parent.PropertyType; } }

			public override TypeConverter Converter	{ get	{ return this._parent.Converter; } }

			public override Type ComponentType { get	{ return this._parent.ComponentType; }	}

			public override string Description { get { return this._parent.Description; } }

			public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter) { return this._parent.GetChildProperties(instance, filter); }

			/// <summary>
			/// The original Name is kept so lookups by name, such as the CreateInstance dictionary
			/// keys, are unaffected by the new label.
			/// </summary>
			public override string Name {	get {	return this._parent.Name;} }
			#endregion
		}
	}
}
