/*
 * A choice field created with the Combo flag. Text and DefaultText turn the stored value into
 * display text, while Value and DefaultValue are aliases of the index-based selection properties.
 * The format and value setters hand off to shared helpers in the base types; the value setters
 * also pass the default appearance's SetFormattedText as a callback.
 */
using System;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	internal class ComboBoxField : ChoiceField
	{
		internal ComboBoxField(IPdfDict pdfObject) : base(pdfObject)
		{
		}

		public ComboBoxField()
		{
			OwnFlags = FieldFlags.Combo;
		}

        #region PdfMerge
        /// <summary>
        /// The merge creates an empty ComboBoxField to copy into, so the merged field keeps its
        /// concrete type.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
        {
            return new ComboBoxField(null);
        }
        #endregion PdfMerge

        /// <summary>
        /// A stored string is returned as it is, even if it matches no item. Otherwise the value is
        /// reduced to an index, and that item's display text, not its export value, is returned;
        /// e.g. index 1 over Apple, Pear gives Pear. An out-of-range index gives null.
        /// </summary>
        string getIndexAsStr(object value)
		{
			if (value is string s)
			{
				return s;
			}
			var index = ValueToIndex(value);
			var items = Items;
			if (index >= 0 && index < items.Count)
			{
				return items[index].Text;
			}
			return null;
		}

		public string Text
		{
			get { return getIndexAsStr(GetCustomValue()); }
			// Stores the string itself rather than an index.
			set { SetCustomValue(value); }
		}

		public string DefaultText
		{
			get { return getIndexAsStr(GetCustomDefaultValue()); }
			set { SetCustomDefaultValue(value); }
		}

		/// <summary>
		/// Same index as SelectedIndex; reading it maps a stored string to its item's index.
		/// </summary>
		public int Value
		{
			get { return SelectedIndex; }
			set { SelectedIndex = value; }
		}

		public int DefaultValue
		{
			get { return DefaultSelectedIndex; }
			set { DefaultSelectedIndex = value; }
		}

		/// <summary>
		/// Maps to the Edit field flag.
		/// </summary>
		public bool Editable
		{
			get { return HasFlag(FieldFlags.Edit); }
			set { SetFlag(FieldFlags.Edit, value); }
		}

		public void SetPercentFormat(int decimalPlaces, NumberSeparatorStyle separatorStyle)
			=> SetPercentFormat2(decimalPlaces, separatorStyle);

		public void SetPercentValue(double value, int decimalPlaces, NumberSeparatorStyle separatorStyle)
			=> SetPercentValue2(value, decimalPlaces, separatorStyle, Appearances.DefaultAppearance2.SetFormattedText);

		public void SetNumberFormat(
			int decimalPlaces,
			NumberSeparatorStyle separatorStyle,
			NumberNegativeStyle negativeStyle,
			string currencySymbol,
			CurrencySymbolStyle currencySymbolStyle)
			=> SetNumberFormat2(decimalPlaces, separatorStyle, negativeStyle, currencySymbol, currencySymbolStyle);

		public void SetNumberValue(double value,
			int decimalPlaces,
			NumberSeparatorStyle separatorStyle,
			NumberNegativeStyle negativeStyle,
			string currencySymbol,
			CurrencySymbolStyle currencySymbolStyle)
			=> SetNumberValue2(value, decimalPlaces, separatorStyle, negativeStyle, currencySymbol, currencySymbolStyle, Appearances.DefaultAppearance2.SetFormattedText);

		public void SetDateFormat(string format) => SetDateFormat2(format);

		public void SetDateValue(DateTime value, string format)
			=> SetDateValue2(value, format, Appearances.DefaultAppearance2.SetFormattedText);

		public void SetTimeFormat(string format) => SetTimeFormat2(format);

		public void SetTimeValue(DateTime value, string format) => SetTimeValue2(value, format, Appearances.DefaultAppearance2.SetFormattedText);

		public void SetSpecialFormat(SpecialFormat specialFormat) => SetSpecialFormat2(specialFormat);

		public void SetSpecialFormatValue(string value, SpecialFormat format)
			=> SetSpecialValue(value, format, Appearances.DefaultAppearance2.SetFormattedText);
	}
}
