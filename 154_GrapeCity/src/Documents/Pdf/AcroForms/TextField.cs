using System;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.AcroForms
{
  /// <summary>
  /// Represents a PDF AcroForms text field.
  /// </summary>
  internal class TextField : Field
  {
    internal static readonly Font CaptionFont = AppearanceRendererBase.StandardFont;
    internal const float DefaultFontSize = 9;

    /// <summary>
    /// Initializes an instance of the <see cref="TextField"/> class based on the specified PDF dictionary.
    /// </summary>
    /// <param name="pdfObject">Pdf object describing a text field.</param>
    internal TextField(IPdfDict pdfObject)
      : base(pdfObject)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextField"/>.
    /// </summary>
    public TextField()
    {
      OwnFieldType = FieldType.Tx;
      OwnFlags = FieldFlags.None;
    }

    /// <inheritdoc />
    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData context)
    {
      return new TextField(null);
    }

    /// <summary>
    /// Empty string as PdfString value.
    /// </summary>
    internal override IPdfObject GetCustomObject()
    {
      // An unset text field value is an empty PDF string.
      return PdfString.Empty;
    }

    /// <summary>
    /// Creates a /V or /DV value using export values. At this point, the values are yet not validated against /Opt, but must 
    /// at least have the same count as there is the number of widgets.
    /// </summary>
    internal override bool TryGetExportValue(System.Collections.Generic.IList<string> exportValues, out IPdfObject res)
    {
      // A text field holds a single string, so exactly one export value is required.
      if (exportValues.Count != 1)
      {
        res = null;
        return false;
      }
      res = PdfString.FromString(exportValues[0]);
      return true;
    }

    /// <summary>
    /// Converts a user specified value into a /V or /DV value.
    /// </summary>
    /// <seealso cref="Value"/>
    /// <seealso cref="DefaultValue"/>
    private protected override IPdfObject ConvertToPdf(object userVal)
    {
      if (userVal == null)
        return null;
      var str = userVal as IPdfString;
      if (str != null)
        return str;
      // Non-string values are stored through ToString. For example, 42 is stored as "42".
      return PdfString.FromString(userVal.ToString());
    }

    /// <summary>
    /// Converts /V or /DV value into a user object.
    /// </summary>
    /// <seealso cref="Value"/>
    /// <seealso cref="DefaultValue"/>
    private protected override object ConvertFromPdf(IPdfObject pdfVal)
    {
      if (pdfVal == null)
        return null;
      var str = pdfVal as IPdfString;
      if (str != null)
        return str.AsString();
      // Values that are not strings, such as a name or a number, read as null.
      return null;
    }

    /// <summary>
    /// Gets or sets the rich text value of the field.
    /// </summary>
    /// <seealso cref="DefaultStyleString"/>
    public string RichTextValue
    {
      get
      {
        return m_PdfObject.GetString(PdfName.Std.RV);
      }
      set
      {
        string oldVal = RichTextValue;
        if (oldVal == value)
          return;

        // don't apply a nullOrEmpty semantics: we don't want to remove the /RV entry -- 
        // otherwise, when loading PDF in Adobe, the field would display its /V value, not RV. 
        m_PdfObject.SetRichTextNotEmpty(PdfName.Std.RV, value);
        RefreshWidgets();
      }
    }

    /// <summary>
    /// Gets or sets the default style string, read by some PDF viewers.
    /// </summary>
    /// <remarks>
    /// Examples: <list type="bullet">
    /// <item>"font: Arial,sans-serif 14pt; text-align:right; color:#FF0000"</item>
    /// <item><para>"font: bold italic 12pt courier-new"</para></item>
    /// </list></remarks>
    /// <seealso cref="RichTextValue"/>
    public string DefaultStyleString
    {
      get { return m_PdfObject.GetString(PdfName.Std.DS); }
      set
      {
        var oldVal = DefaultStyleString;
        if (oldVal == value)
          return;

        // An empty or null style string removes /DS. Widgets are then refreshed so their
        // appearances reflect the new style.
        m_PdfObject.SetStringNotEmpty(PdfName.Std.DS, value);
        RefreshWidgets();
      }
    }

    /// <summary>
    /// Gets the widget annotation referring to this text field.
    /// </summary>
    /// <seealso cref="Field.Widgets"/>
    public WidgetAnnotation Widget
    {
      get
      {
        // A new text widget gets only a solid border; unlike push buttons, no background color is
        // set.
        if (Widgets.Count <= 0)
        {
          var widget = new WidgetAnnotation();
          widget.Border.Style = BorderStyle.Solid;
          Widgets.Add(widget);
        }
        return Widgets[0];
      }
    }

    public string Value
    {
      get
      {
        return (string)ConvertFromPdf(PdfValue);
      }
      set
      {
        var oldVal = Value;
        // Skipping an equal value avoids replacing /V and refreshing appearances for nothing.
        if (oldVal == value)
          return;

        PdfValue = ConvertToPdf(value);
      }
    }
    public string DefaultValue
    {
      get
      {
        return (string)ConvertFromPdf(PdfDefaultValue);
      }
      set
      {
        var oldVal = DefaultValue;
        if (oldVal == value)
          return;

        PdfDefaultValue = ConvertToPdf(value);
      }
    }

    /// <summary>
    /// Gets or sets the maximum number of characters of the field's text.
    /// </summary>
    public int MaxLen
    {
      get { return MaxLength; }
      set { MaxLength = value; }
    }
    public bool Multiline
    {
      get { return HasFlag(FieldFlags.Multiline); }
      set { SetFlag(FieldFlags.Multiline, value); }
    }
    public bool Password
    {
      get { return HasFlag(FieldFlags.Password); }
      set { SetFlag(FieldFlags.Password, value); }
    }
    public bool SpellCheck
    {
      // The PDF flag is stored in negative form, so SpellCheck is true while DoNotSpellCheck is
      // clear.
      get { return !HasFlag(FieldFlags.DoNotSpellCheck); }
      set { SetFlag(FieldFlags.DoNotSpellCheck, !value); }
    }
    public bool Scrollable
    {
      // Scrollable is likewise the inverse of the DoNotScroll flag.
      get { return !HasFlag(FieldFlags.DoNotScroll); }
      set { SetFlag(FieldFlags.DoNotScroll, !value); }
    }

    /// <summary>
    /// Indicates whether a text field is a rich text field.
    /// </summary>
    public bool RichText
    {
      get { return HasFlag(FieldFlags.RadiosInUnison); }
      set { SetFlag(FieldFlags.RadiosInUnison, value); }
    }

    #region Formatting Utilities

    /// <summary>
    /// Sets the field to display its value as a percentage.
    /// </summary>
    /// <param name="decimalPlaces">The number of decimal places to display.</param>
    /// <param name="separatorStyle">The separator style.</param>
    public void SetPercentFormat(int decimalPlaces, NumberSeparatorStyle separatorStyle)
    {
      SetPercentFormat2(decimalPlaces, separatorStyle);
    }

    /// <summary>
    /// Sets the text field to display the value as a percentage.
    /// </summary>
    /// <param name="value">The percentage value to set.</param>
    /// <param name="decimalPlaces">The number of decimal places to display.</param>
    /// <param name="separatorStyle">The separator style.</param>
    public void SetPercentValue(double value, int decimalPlaces, NumberSeparatorStyle separatorStyle)
    {
      // The field's own value formatter is used if it has one; otherwise the default formatter
      // writes the formatted text.
      var asq = (GetFieldKind() as ValueFormatter) ?? ValueFormatter.Default;
      SetPercentValue2(value, decimalPlaces, separatorStyle, asq.SetFormattedText);
    }
    /// <summary>
    /// Sets the text field to display its value as a number.
    /// </summary>
    /// <param name="decimalPlaces">The number of decimal places to display.</param>
    /// <param name="separatorStyle">The number separator style.</param>
    /// <param name="negativeStyle">The number negative style.</param>
    /// <param name="currencySymbol">The currency symbol to be used or <b>NULL</b> if the none symbol is needed.</param>
    /// <param name="currencySymbolStyle">The currency symbol style.</param>
    public void SetNumberFormat(int decimalPlaces, NumberSeparatorStyle separatorStyle, 
      NumberNegativeStyle negativeStyle, string currencySymbol, CurrencySymbolStyle currencySymbolStyle)
    {
      SetNumberFormat2(decimalPlaces, separatorStyle, negativeStyle, currencySymbol, currencySymbolStyle);
    }

    /// <summary>
    /// Sets value formatted as a number and updates field appearance.
    /// </summary>
    /// <param name="value">The value to display.</param>
    /// <param name="decimalPlaces">The number of decimal places.</param>
    /// <param name="separatorStyle">The separator style.</param>
    /// <param name="negativeStyle">The negative number style.</param>
    /// <param name="currencySymbol">The currency symbol.</param>
    /// <param name="currencySymbolStyle">The currency symbol style.</param>
    public void SetNumberValue(double value, int decimalPlaces, NumberSeparatorStyle separatorStyle,
      NumberNegativeStyle negativeStyle, string currencySymbol, CurrencySymbolStyle currencySymbolStyle)
    {
      var asq = (GetFieldKind() as ValueFormatter) ?? ValueFormatter.Default;
      SetNumberValue2(value, decimalPlaces, separatorStyle, negativeStyle, currencySymbol, currencySymbolStyle,
        asq.SetFormattedText);
    }

    /// <summary>
    /// Sets the text field to display its value as a date.
    /// </summary>
    /// <param name="format">
    /// A string specifying the date format, for example 'mm/dd/yyyy'.
    /// </param>
    public void SetDateFormat(string format)
    {
      SetDateFormat2(format);
    }

    /// <summary>
    /// Sets the text field to display the value as a date.
    /// </summary>
    /// <param name="value">The date value.</param>
    /// <param name="format">
    /// A string specifying the date format, for example 'mm/dd/yyyy'.
    /// </param>
    public void SetDateValue(DateTime value, string format)
    {
      var asq = (GetFieldKind() as ValueFormatter) ?? ValueFormatter.Default;
      SetDateValue2(value, format, asq.SetFormattedText);
    }

    /// <summary>
    /// Sets this text field to display the value as a time.
    /// </summary>
    /// <param name="format">
    /// A string specifying the time format, for example 'HH:MM'.
    /// </param>
    public void SetTimeFormat(string format)
    {
      SetTimeFormat2(format);
    }

    /// <summary>
    /// Sets this text field to display the value as a time.
    /// </summary>
    /// <param name="value">The time value.</param>
    /// <param name="format">
    /// A string specifying the time format, for example 'HH:MM'.
    /// </param>
    public void SetTimeValue(DateTime value, string format)
    {
      var asq = (GetFieldKind() as ValueFormatter) ?? ValueFormatter.Default;
      SetTimeValue2(value, format, asq.SetFormattedText);
    }

    /// <summary>
    /// Sets the field to display the value as a specially formed number, such as ZIP code, Social Security number, or phone number.
    /// </summary>
    /// <param name="specialFormat">The specified number formatting.</param>
    public void SetSpecialFormat(SpecialFormat specialFormat)
    {
      SetSpecialFormat2(specialFormat);
    }


    /// <summary>
    /// Sets the field to display the value as a specified special format, updating the field value accordingly.
    /// </summary>
    /// <param name="value">The field value.</param>
    /// <param name="format">The specified number formatting.</param>
    public void SetSpecialFormatValue(string value, SpecialFormat format)
    {
      var asq = (GetFieldKind() as ValueFormatter) ?? ValueFormatter.Default;
      SetSpecialValue(value, format, asq.SetFormattedText);
    }
    #endregion
  }
}
