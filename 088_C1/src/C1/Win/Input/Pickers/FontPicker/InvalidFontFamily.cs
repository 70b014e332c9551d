using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using C1.Win.Input.Pickers.Localization;

namespace C1.Win.Input.Pickers.FontPicker
{
	using DesignStrings = C1.Win.Input.Pickers.Localization.DesignStrings;

	/// <summary>
	/// A value that determines whether the user can set an incorrect string as 
	/// <see cref="FontPickerControl.SelectedFontFamily"/> or not and provides additional settings for processing incorrect input.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	internal class InvalidFontFamily : INotifyPropertyChanged
	{
		
		/// <summary>
		/// The model is shared with the owning control. AllowInvalidFontFamily lives in the model,
		/// not in this object.
		/// </summary>
		private IFontFamilyPicker _pm;
		/// <summary>
		/// The default fallback is the system default font family. ShouldSerialize and Reset
		/// compare against the same value.
		/// </summary>
		private string _selectedFontFamily = SystemFonts.DefaultFont.FontFamily.Name;
		/// <summary>
		/// Default text. ShouldSerializeDisplayedText and Reset use the same localized string.
		/// </summary>
		private string _displayedText = DesignStrings.FontPicker.InvalidFontFamilyText;

		public InvalidFontFamily(FontPickerControl fontPicker)
		{
			// The control's PickerCore must already be set when this runs.
			_pm = fontPicker.PickerCore;
		}

		/// <summary>
		/// Returns a string that represents the current <see cref="InvalidFontFamily"/>.
		/// </summary>
		/// <returns>A string that represents the current <see cref="InvalidFontFamily"/>.</returns>
		public override string ToString()
		{
			return "InvalidFontFamily";
		}

		/// <summary>
		/// A value indicating whether the user can set an incorrect string as <see cref="FontPickerControl.SelectedFontFamily"/>
		/// or not.
		/// </summary>
		[C1Description("C1FontPicker.InvalidFontFamily.AllowInvalidFontFamily", "A value indicating whether the user can set an incorrect string as C1FontPicker.SelectedFontFamily or not.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(false)]
		public bool AllowInvalidFontFamily
		{
			get => _pm.AllowInvalidFontFamily;
			set => _pm.AllowInvalidFontFamily = value;
		}

		/// <summary>
		/// A FontFamily name of one of the installed fonts that will be returned as
		/// <see cref="FontPickerControl.SelectedFontFamily"/> for any incorrect input.
		/// </summary>
		[C1Description("C1FontPicker.InvalidFontFamily.SelectedFontFamily", "A FontFamily name of one of the installed fonts that will be returned as C1FontPicker.SelectedFontFamily for any incorrect input.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter(typeof(FontPickerControl.FontFamilyConverter))]
		public string SelectedFontFamily
		{
			get => _selectedFontFamily;
			set
			{
				// Null, empty and unchanged values are ignored and raise no event.
				if (string.IsNullOrEmpty(value) || _selectedFontFamily == value) return;
				// Only a name the model finds at a non-negative index is kept. Anything else is
				// dropped with no event.
				if (_pm.FindFontFamily(value) >= 0)
				{
					_selectedFontFamily = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Determines whether the <see cref="SelectedFontFamily"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property value should be persisted; otherwise, <c>false</c>.
		/// </returns>
		protected bool ShouldSerializeSelectedFontFamily()
		{
			return SelectedFontFamily != SystemFonts.DefaultFont.FontFamily.Name;
		}

		/// <summary>
		/// Resets the <see cref="SelectedFontFamily"/> property.
		/// </summary>
		protected void ResetSelectedFontFamily()
		{
			SelectedFontFamily = SystemFonts.DefaultFont.FontFamily.Name;
		}
		/// <summary>
		/// The text shown in the <see cref="FontPickerControl"/>'s editor for any incorrect input.
		/// </summary>
		[C1Description("C1FontPicker.InvalidFontFamily.DisplayedText", "The text shown in the C1FontPicker's editor for any incorrect input.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string DisplayedText
		{
			get => _displayedText;
			set
			{
				// Unlike SelectedFontFamily, null and empty are accepted. An empty text makes the
				// control show the raw string.
				if (_displayedText == value) return;
				_displayedText = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Determines whether the <see cref="DisplayedText"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property value should be persisted; otherwise, <c>false</c>.
		/// </returns>
		protected bool ShouldSerializeDisplayedText()
		{
			return DisplayedText != DesignStrings.FontPicker.InvalidFontFamilyText;
		}

		/// <summary>
		/// Resets the <see cref="DisplayedText"/> property.
		/// </summary>
		protected void ResetDisplayedText()
		{
			DisplayedText = DesignStrings.FontPicker.InvalidFontFamilyText;
		}

		internal bool ShouldSerializeAnyValue()
		{
			// Goes through TypeDescriptor so the ShouldSerialize methods and DefaultValue
			// attributes above decide each property.
			var properties = TypeDescriptor.GetProperties(this);
			foreach (PropertyDescriptor property in properties)
			{
				if (property.SerializationVisibility != DesignerSerializationVisibility.Hidden &&
				    property.ShouldSerializeValue(this))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Resets the <see cref="InvalidFontFamily"/> object to its defaults.
		/// </summary>
		public void Reset()
		{
			// The fallback changes while invalid names may still be allowed, so the control can
			// react to it. The DisplayedText change comes after the flag is cleared, which the
			// control ignores.
			SelectedFontFamily = SystemFonts.DefaultFont.FontFamily.Name;
			AllowInvalidFontFamily = false;
			DisplayedText = DesignStrings.FontPicker.InvalidFontFamilyText;
		}

		/// <inheritdoc />
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Invokes the <see cref="PropertyChanged" />.
		/// </summary>
		/// <param name="propertyName">The base name of the related property.</param>
		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Sets the datafield and invokes the <see cref="PropertyChanged" />.
		/// </summary>
		/// <typeparam name="T">The type of the related value.</typeparam>
		/// <param name="field">Datafield, the value of which is updated.</param>
		/// <param name="value">New value of the datafield and the related public property.</param>
		/// <param name="propertyName">The base name of the related property.</param>
		/// <returns></returns>
		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			// Equal values return false and raise no event.
			if (EqualityComparer<T>.Default.Equals(field, value)) return false;
			field = value;

			OnPropertyChanged(propertyName);
			return true;
		}
	}
}
