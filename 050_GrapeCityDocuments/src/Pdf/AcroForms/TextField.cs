using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Collections;
using GrapeCity.Documents.Pdf.Resources;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	/// <summary>
	/// Represents the PDF interactive form (AcroForm) text field.
	/// </summary>
	public class TextField : Field
	{
		/// <summary>
		/// Default text size, in points, for this field's text.
		/// </summary>
		internal const float DefaultFontSize = 9;

		/// <summary>
		/// Wraps an existing field dictionary as it stands; no type or flags are set here, because
		/// the dictionary already carries them.
		/// </summary>
		internal TextField(IPdfDict pdfObject)
			: base(pdfObject)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextField"/> class.
		/// </summary>
		public TextField()
			: base()
		{
			// A new field is marked as a text field so that writers and viewers treat it as one.
			fType = FieldType.Tx;
			// Starts with no flags, so a new field is single-line, not a password field,
			// spell-checked and scrollable.
			fFlags = FieldFlags.None;
		}

		/// <summary>
		/// Merging needs a blank instance of the same class to copy into, so no field dictionary is
		/// passed.
		/// </summary>
		private protected override PdfWrapperBase CreateWrapperForMerge(MergeDocumentsData mdd)
		{
			return new TextField(null);
		}

		/// <summary>
		/// Clearing a text field stores an empty string rather than removing the value.
		/// </summary>
		internal override IPdfObject GetEmptyValue()
		{
			return PdfString.Empty;
		}

		/// <summary>
		/// A text field holds exactly one string, so any other count of values is refused rather
		/// than joined or cut short.
		/// </summary>
		internal override bool TryParseValues(IList<string> values, out IPdfObject pdfValue)
		{
			if (values.Count != 1)
			{
				pdfValue = null;
				return false;
			}

			pdfValue = PdfString.FromString(values[0]);
			return true;
		}

		/// <summary>
		/// Null passes through as null. A PDF string is kept as it is. Anything else is stored as
		/// its ToString() text, so 12.5 becomes the string "12.5".
		/// </summary>
		private protected override IPdfObject ToPdfObject(object value)
		{
			if (value is null)
				return null;
			if (value is IPdfString pdfStr)
				return pdfStr;
			return PdfString.FromString(value.ToString());
		}

		/// <summary>
		/// Only a PDF string yields text. Any other stored object type reads back as null rather
		/// than throwing.
		/// </summary>
		private protected override object FromPdfObject(IPdfObject pdfValue)
		{
			if (pdfValue is null)
				return null;

			if (pdfValue is IPdfString pdfStr)
				return pdfStr.AsString();

			return null;
		}

		#region public

		/// <summary>
		/// Gets or sets the rich text contents of the field.
		/// </summary>
		/// <remarks>
		/// This entry corresponds to the optional <b>RV</b> entry in the Field dictionary.
		/// </remarks>
		public string RichTextValue
		{
			get => m_PdfObject.GetString(PdfName.Std.RV, null);
			set
			{
				// Skips the write when nothing changed, so an unchanged value does not mark the
				// dictionary or trigger Update.
				if (RichTextValue == value)
					return;
				// Writes the entry only when the text is not empty.
				m_PdfObject.SetRichTextNotEmpty(PdfName.Std.RV, value);
				// Refreshes the field after the rich text changes.
				Update();
			}
		}

		/// <summary>
		/// Gets or sets the default style string for the rich text.
		/// </summary>
		/// <remarks>
		/// This entry corresponds to the optional <b>DS</b> entry in the Field dictionary.
		/// </remarks>
		public string DefaultStyleString
		{
			get => m_PdfObject.GetString(PdfName.Std.DS, null);
			set
			{
				// Same no-op guard as RichTextValue, so setting an equal style string leaves the
				// document unchanged.
				if (DefaultStyleString == value)
					return;
				m_PdfObject.SetStringNotEmpty(PdfName.Std.DS, value);
				Update();
			}
		}

		/// <summary>
		/// Gets the wiget annotation associated with the interactive form field.
		/// </summary>
		public WidgetAnnotation Widget
		{
			// Reading this property can change the field. If there are no widgets, it adds a
			// solid-bordered widget, so the field always has widget 0 afterwards.
			get
			{
				if (Widgets.Count <= 0)
				{
					var widget = new WidgetAnnotation();
					widget.Border.Style = BorderStyle.Solid;
					Widgets.Add(widget);
				}

				return Widgets[0];
			}
		}

		/// <summary>
		/// Gets or sets the field value - the text to be presented by the interactive form field.
		/// </summary>
		public string Value
		{
			// Goes through FromPdfObject, so a stored value that is not a string reads as null.
			get => (string)FromPdfObject(PdfValue);
			set
			{
				// Setting an equal value returns early, so the PDF value is not rewritten.
				if (Value == value)
					return;
				PdfValue = ToPdfObject(value);
			}
		}

		/// <summary>
		/// Gets or sets the default field value - the value to be used to reset the field to its default state.
		/// </summary>
		public string DefaultValue
		{
			// Same conversion as Value, but it reads the default value used when the field is
			// reset.
			get => (string)FromPdfObject(PdfDefaultValue);
			set
			{
				if (DefaultValue == value)
					return;
				PdfDefaultValue = ToPdfObject(value);
			}
		}

		/// <summary>
		/// Gets or sets the maximum length of the field’s text, in characters.
		/// </summary>
		public int MaxLen
		{
			// Stores the number as given; this setter neither checks the range nor checks the
			// current text against it.
			get => fMaxLen;
			set => fMaxLen = value;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text field can contain multiple lines of text.
		/// </summary>
		public bool Multiline
		{
			get => GetFlag(FieldFlags.Multiline);
			set => SetFlag(FieldFlags.Multiline, value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text field is intended for entering a secure a password that should not be echoed visibly to the screen.
		/// </summary>
		public bool Password
		{
			get => GetFlag(FieldFlags.Password);
			set => SetFlag(FieldFlags.Password, value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text in this field should be subject to spell-checking.
		/// </summary>
		public bool SpellCheck
		{
			// The stored flag has the opposite sense, so true here means the DoNotSpellCheck flag
			// is cleared.
			get => !GetFlag(FieldFlags.DoNotSpellCheck);
			set => SetFlag(FieldFlags.DoNotSpellCheck, !value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text field scrolls if the text does not fit into its rectangle of the widget annotation.
		/// </summary>
		public bool Scrollable
		{
			// Inverted like SpellCheck: Scrollable is true when DoNotScroll is clear.
			get => !GetFlag(FieldFlags.DoNotScroll);
			set => SetFlag(FieldFlags.DoNotScroll, !value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field is a rich text field.
		/// </summary>
		public bool RichText
		{
			// In PDF, RichText for text fields and RadiosInUnison for buttons are the same bit,
			// 26, so the button flag constant is used here.
			get => GetFlag(FieldFlags.RadiosInUnison);
			set => SetFlag(FieldFlags.RadiosInUnison, value);
		}

		/// <summary>
		/// Sets the format of the field value as a percentage - to conform to the rules of Acrobat’s JavaScript util.printf built-in
		/// function with the 
		/// <b>%,.precision[separatorStyle]f</b> format.
		/// </summary>
		/// <param name="decimalPlaces">The number of digits displayed to the right of the decimal point.</param>
		/// <param name="separatorStyle">The style of the number - decimal separators.</param>
		public void SetPercentFormat(int decimalPlaces, NumberSeparatorStyle separatorStyle)
		{
			SetPercentFormatInternal(decimalPlaces, separatorStyle);
		}

		/// <summary>
		/// Sets the format and value of the field as a percentage - to conform to the rules of Acrobat’s JavaScript util.printf built-in
		/// function with the 
		/// <b>%,.precision[separatorStyle]f</b> format.
		/// </summary>
		/// <param name="value">The field value.</param>
		/// <param name="decimalPlaces">The number of digits displayed to the right of the decimal point.</param>
		/// <param name="separatorStyle">The style of the number - decimal separators.</param>
		public void SetPercentValue(double value, int decimalPlaces, NumberSeparatorStyle separatorStyle)
		{
			// Uses the field's own widget maker when it is a FieldValueFormatter; otherwise it
			// falls back to the shared instance, so a formatter is always available.
			var formatter = GetPdfWidgetMaker() as FieldValueFormatter ?? FieldValueFormatter.Instance;
			// The formatter's DrawWidget is passed so that the widget appearance shows the
			// formatted value, not the raw number.
			SetPercentValueInternal(value, decimalPlaces, separatorStyle, formatter.DrawWidget);
		}

		/// <summary>
		/// Sets the format of the field value as a number - to conform to the rules of Acrobat’s JavaScript util.printf built-in
		/// function with the 
		/// <b>%,.precision[negativeStyle][separatorStyle][f]</b> format or 
		/// <b>%,.precision[negativeStyle][separatorStyle]S</b> format if a currency symbol is specified.
		/// </summary>
		/// <param name="decimalPlaces">The number of digits displayed to the right of the decimal point.</param>
		/// <param name="separatorStyle">The style of the number - decimal separators.</param>
		/// <param name="negativeStyle">The notation style of the negative numbers.</param>
		/// <param name="currencySymbol">The currency sign to show alongside the value. This property is optional.</param>
		/// <param name="currencySymbolStyle">The style of the currency sign - whether it is displayed before or after the number. This property is optional.</param>
		public void SetNumberFormat(int decimalPlaces, NumberSeparatorStyle separatorStyle, NumberNegativeStyle negativeStyle, string currencySymbol, CurrencySymbolStyle currencySymbolStyle)
		{
			SetNumberFormatInternal(decimalPlaces, separatorStyle, negativeStyle, currencySymbol, currencySymbolStyle);
		}

		/// <summary>
		/// Sets the format and value of the field as a number - to conform to the rules of Acrobat’s JavaScript util.printf built-in
		/// function with the 
		/// <b>%,.precision[negativeStyle][separatorStyle][f]</b> format or 
		/// <b>%,.precision[negativeStyle][separatorStyle]S</b> format if a currency symbol is specified.
		/// </summary>
		/// <param name="value">The field value.</param>
		/// <param name="decimalPlaces">The number of digits displayed to the right of the decimal point.</param>
		/// <param name="separatorStyle">The style of the number - decimal separators.</param>
		/// <param name="negativeStyle">The notation style of the negative numbers.</param>
		/// <param name="currencySymbol">The currency sign to show alongside the value. This property is optional.</param>
		/// <param name="currencySymbolStyle">The style of the currency sign - whether it is displayed before or after the number. This property is optional.</param>
		public void SetNumberValue(double value, int decimalPlaces, NumberSeparatorStyle separatorStyle, NumberNegativeStyle negativeStyle, string currencySymbol, CurrencySymbolStyle currencySymbolStyle)
		{
			var formatter = GetPdfWidgetMaker() as FieldValueFormatter ?? FieldValueFormatter.Instance;
			SetNumberValueInternal(value, decimalPlaces, separatorStyle, negativeStyle, currencySymbol, currencySymbolStyle, formatter.DrawWidget);
		}

		/// <summary>
		/// Sets the format of the field value as a date - to conform to the rules of Acrobat’s JavaScript util.printd built-in
		/// function with a valid format.
		/// </summary>
		/// <param name="format">The Acrobat’s JavaScript util.printd format, such as m/d/yyyy or mm/dd/yyyy.</param>
		public void SetDateFormat(string format)
		{
			SetDateFormatInternal(format);
		}

		/// <summary>
		/// Sets the format and value of the field as a date - to conform to the rules of Acrobat’s JavaScript util.printd built-in
		/// function with a valid format.
		/// </summary>
		/// <param name="value">The field value.</param>
		/// <param name="format">The Acrobat’s JavaScript util.printd format, such as m/d/yyyy or mm/dd/yyyy.</param>
		public void SetDateValue(DateTime value, string format)
		{
			var formatter = GetPdfWidgetMaker() as FieldValueFormatter ?? FieldValueFormatter.Instance;
			SetDateValueInternal(value, format, formatter.DrawWidget);
		}

		/// <summary>
		/// Sets the format of the field value as a time - to conform to the rules of Acrobat’s JavaScript util.printd built-in
		/// function with a valid format.
		/// </summary>
		/// <param name="format">The Acrobat’s JavaScript util.printd format, such as m/d/yyyy or mm/dd/yyyy.</param>
		public void SetTimeFormat(string format)
		{
			SetTimeFormatInternal(format);
		}

		/// <summary>
		/// Sets the format and value of the field as a time - to conform to the rules of Acrobat’s JavaScript util.printd built-in
		/// function with a valid format.
		/// </summary>
		/// <param name="value">The field value.</param>
		/// <param name="format">The Acrobat’s JavaScript util.printd format, such as m/d/yyyy or mm/dd/yyyy.</param>
		public void SetTimeValue(DateTime value, string format)
		{
			var formatter = GetPdfWidgetMaker() as FieldValueFormatter ?? FieldValueFormatter.Instance;
			SetTimeValueInternal(value, format, formatter.DrawWidget);
		}

		/// <summary>
		/// Sets the format of the field value as a special value.
		/// </summary>
		/// <param name="specialFormat">The field special format type.</param>
		public void SetSpecialFormat(SpecialFormat specialFormat)
		{
			SetSpecialFormatInternal(specialFormat);
		}

		/// <summary>
		/// Sets the format and value of the field as a special value.
		/// </summary>
		/// <param name="value">The field value.</param>
		/// <param name="format">The field special format type.</param>
		public void SetSpecialFormatValue(string value, SpecialFormat format)
		{
			var formatter = GetPdfWidgetMaker() as FieldValueFormatter ?? FieldValueFormatter.Instance;
			SetSpecialFormatValueInternal(value, format, formatter.DrawWidget);
		}
		#endregion

		#region private
		/// <summary>
		/// One default font shared by all text fields.
		/// </summary>
		internal static readonly GrapeCity.Documents.Text.Font DefaultFont = FontDefaults.DefaultFont;
		#endregion
	}
}
