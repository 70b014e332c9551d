using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.Pdf.AcroForms
{
  /// <summary>
  /// Represents a PDF AcroForms radio button field.
  /// </summary>
  internal class RadioButtonField : Field
  {
    /// <summary>
    /// Radio marks are drawn with the symbol font. Font size 0 means auto size.
    /// </summary>
    internal static readonly Font CaptionFont = AppearanceRendererBase.SymbolFont;
    internal const float AutoFontSize = 0;
    internal static string CheckedValue = "1";

    /// <summary>
    /// Initializes an instance of the <see cref="RadioButtonField"/> class based on the specified PDF dictionary.
    /// </summary>
    /// <param name="pdfObject">Pdf object describing a radio button field.</param>
    internal RadioButtonField(IPdfDict pdfObject)
      : base(pdfObject)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RadioButtonField"/>.
    /// </summary>
    public RadioButtonField()
    {
      // A /Btn field with the Radio flag set is a radio group. Each widget is one button, and /V
      // names the on state of the checked one.
      OwnFieldType = FieldType.Btn;
      OwnFlags = FieldFlags.Radio;
    }

    /// <inheritdoc />
    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData context)
    {
      return new RadioButtonField(null);
    }

    /// <summary>
    /// Default value is "Off".
    /// </summary>
    internal override IPdfObject GetCustomObject()
    {
      // An unset radio group is stored as the name /Off, meaning no button is checked.
      return PdfName.Std.Off;
    }

    /// <summary>
    /// Creates a /V or /DV value using export values. At this point, the values are yet not validated against /Opt, but must 
    /// at least have the same count as there is the number of widgets.
    /// </summary>
    internal override bool TryGetExportValue(IList<string> exportValues, out IPdfObject res)
    {
      res = null;
      // A radio group holds one value, so any count other than exactly one export value is
      // rejected.
      if (exportValues.Count != 1)
        return false;

      string val = exportValues[0];
      // Null or empty erases the value, the literal "Off" maps to the standard /Off name, and
      // anything else becomes a name after percent-hex unescaping. For example, "a%20b" becomes
      // the name "a b".
      if (string.IsNullOrEmpty(val))
        res = null; // means erase value
      else if (val == "Off")
        res = PdfName.Std.Off;
      else
        res = PdfName.GetOrCreate(DocumentUtilities.UnescapePercentHex(val));
      return true;
    }

    /// <summary>
    /// Saves a value passed by user to /V or /DV, as needed.
    /// </summary>
    /// <seealso cref="Value"/>
    /// <seealso cref="DefaultValue"/>
    private protected override IPdfObject ConvertToPdf(object userVal)
    {
      if (userVal == null)
        return null;
      var name = userVal as IPdfName;
      if (name != null)
        return name;
      // An int is read as a widget index. With on-state names [Yes, No], 1 gives /No, and 5 gives
      // the name "5" because it is out of range.
      if (userVal is int)
      {
        var i = (int) userVal;
        PdfName[] apStreamNames = ChoiceOptionsHelper.GetUniqueApStreamNames(this);
        if (i >= 0 && i < apStreamNames.Length)
          return apStreamNames[i];
        return PdfName.GetOrCreate(i.ToString());
      }
      return PdfName.GetOrCreate(userVal.ToString());
    }

    /// <summary>
    /// Converts a /V or /DV value to the index of the checked widget, or -1 if none is checked.
    /// </summary>
    private protected override object ConvertFromPdf(IPdfObject pdfVal)
    {
      var name = pdfVal as IPdfName;
      if (name != null)
      {
        // /Off means no button is checked, so the result is -1.
        if (name.Name == PdfName.Std.Off)
          return -1;

        PdfName[] names = ChoiceOptionsHelper.GetUniqueApStreamNames(this);
        // When several widgets share an on-state name, an index cannot identify one of them, so
        // the name is returned as a string instead.
        if (!PdfName.AreAllPdfNamesUnique(names))
          return name.AsString();

        for (int i = 0; i < names.Length; i++)
        {
          if (names[i] == name.Name)
            return i;
        }
        // A name that matches no widget is returned as the name object, not as -1.
        return name;
      }

      var number = pdfVal as IPdfNumber;
      if (number != null)
      {
        PdfName[] names = ChoiceOptionsHelper.GetUniqueApStreamNames(this);
        // A numeric /V is accepted as an index. Out-of-range numbers read as unchecked.
        int idx = number.AsInt();
        if (idx >= 0 && idx < names.Length)
          return idx;
        return -1;
      }
      return -1;
    }

    /// <summary>
    /// Sets the /V value and updates the appearance states of all widgets.
    /// </summary>
    private protected override void SetPdfValueAndRefresh(IPdfObject pdfVal)
    {
      var name = pdfVal as IPdfName;
      // Null or non-name values uncheck every widget.
      if (name == null)
        name = PdfName.Std.Off;

      for (int i = 0; i < Widgets.Count; i++)
      {
        var w = Widgets[i];
        PdfName onName;
        // Widgets with an on state are switched to it only if it equals the new value, otherwise
        // to /Off. Widgets without one are marked for regeneration instead.
        if (AppearanceRendererBase.TryGetOnStateName(w, out onName))
          w.AppearanceStateName = onName == name.Name ? onName : PdfName.Std.Off;
        else
          w.InvalidateAppearance();
      }
      // The value is stored after the widgets are updated, so their states already match it.
      SetPdfValue(pdfVal);
    }

    /// <summary>
    /// Gets the names of the appearance streams of all widgets of this field.
    /// </summary>
    /// <remarks><b>Note:</b> using values and names that contain white spaces may cause different Adobe products 
    /// to see different values, or even to treat form fields having such values as corrupted.
    /// </remarks>
    /// <returns>The names of /AP appearance streams as C# String objects.</returns>
    public string[] GetCheckedAppearanceStreamNames()
    {
      var states = ChoiceOptionsHelper.GetUniqueApStreamNames(this);
      var ret = new string[states.Length];
      for (int i = 0; i < states.Length; i++)
        ret[i] = states[i].AsString();
      return ret;
    }

    /// <summary>
    /// Gets the name of the appearance stream of the specified widget.
    /// </summary>
    /// <remarks><b>Note:</b> using values and names that contain white spaces may cause different Adobe products 
    /// to see different values, or even to treat form fields having such values as corrupted.
    /// </remarks>
    /// <param name="wa">Widget annotation.</param>
    /// <returns>The name of an /AP appearance stream as a C# String object.</returns>
    public string GetCheckedAppearanceStreamName(WidgetAnnotation wa)
    {
      // The index of the widget in Widgets is also its index in the on-state name array.
      int i = Widgets.IndexOf(wa);
      if (i == -1)
        throw new ArgumentException("wa");

      var names = GetCheckedAppearanceStreamNames();
      return names[i];
    }

    /// <summary>
    /// Sets a name of an appearance stream that should be checked (displayed) in PDF Viewers. 
    /// </summary>
    /// <remarks><b>Note:</b> using values and names that contain white spaces may cause different Adobe products 
    /// to see different values, or even to treat form fields having such values as corrupted.
    /// </remarks>
    /// <param name="wa">Widget annotation.</param>
    /// <param name="name">The name of an /AP appearance stream.</param>
    public void SetCheckedAppearanceStreamName(WidgetAnnotation wa, string name)
    {
      int i = Widgets.IndexOf(wa);
      if (i < 0)
        throw new ArgumentException("wa");

      PdfName dictKey = PdfName.GetOrCreate(name);
      PdfName as_Off;
      // If the widget already has an on state, that state is renamed in the normal, down and
      // rollover appearance dictionaries. Here as_Off holds that existing on-state name, not /Off.
      if (AppearanceRendererBase.TryGetOnStateName(wa, out as_Off))
      {
        wa.RenameAppearanceState(PdfName.Std.N, as_Off, dictKey);
        wa.RenameAppearanceState(PdfName.Std.D, as_Off, dictKey);
        wa.RenameAppearanceState(PdfName.Std.R, as_Off, dictKey);

        // /V and /DV are rewritten so that any value equal to the old on-state name now uses the
        // new name. The parsed caches are reset so the next read sees the rewritten entries.
        m_PdfObject.Set(PdfName.Std.V, GetPdfValueToSerialize(PdfValue));
        m_PdfObject.Set(PdfName.Std.DV, GetPdfValueToSerialize(PdfDefaultValue));
        CustomValueParsed = false;
        CustomDefaultValueParsed = false;

        if (wa.AppearanceStateName?.Name == as_Off)
          wa.AppearanceStateName = dictKey; // make sure widget's AS is in sync with /V value
      }
      else
      {
        // With no existing on state, the name is recorded as the widget's export value. Every
        // widget's appearance state is then recomputed against the current value.
        ChoiceOptionsHelper.SetExportValue(this, wa, dictKey);
        var wVal = PdfValue;
        PdfName[] names = ChoiceOptionsHelper.GetUniqueApStreamNames(this);
        for (int j = 0; j < Widgets.Count; j++)
        {
          var w = Widgets[j];
          bool isChecked = ChoiceOptionsHelper.IsChecked(j, names, wVal);
          w.AppearanceStateName = isChecked ? names[j] : PdfName.Std.Off;
        }
      }

      // Replaces only a name equal to the old on-state name; any other value is returned
      // unchanged.
      IPdfObject GetPdfValueToSerialize(IPdfObject value)
      {
        var valueName = value as IPdfName;
        if (valueName != null && valueName.Name == as_Off)
          return dictKey;
        return value;
      }
    }

    /// <summary>
    /// Sets the name of an appearance stream that should be checked (displayed) in PDF Viewers for
    /// all widgets of this field. 
    /// </summary>
    /// <remarks><b>Note:</b> using values and names that contain white spaces may cause different Adobe products 
    /// to see different values, or even to treat form fields having such values as corrupted.
    /// </remarks>
    /// <param name="name">The name of an /AP appearance stream.</param>
    public void SetCheckedAppearanceStreamNames(string name)
    {
      foreach (var wa in Widgets)
      {
        // Every widget ends up with the same on-state name, so checking one checks all when
        // RadiosInUnison is set.
        SetCheckedAppearanceStreamName(wa, name);
      }
    }

    /// <summary>
    /// Gets or sets the options.
    /// </summary>
    public string[] Opt
    {
      get { return m_PdfObject.GetStringArray(PdfName.Std.Opt, false); }
      set
      {
        var oldVal = Opt;
        // This compares array references, so a new array with equal contents is still written.
        if (oldVal == value)
          return;
        m_PdfObject.SetStringArray(PdfName.Std.Opt, value, false);
      }
    }

    public object Value
    {
      get
      {
        return GetCustomValue();
      }
      set
      {
        SetCustomValue(value);
      }
    }

    public object DefaultValue
    {
      get
      {
        return GetCustomDefaultValue();
      }
      set
      {
        SetCustomDefaultValue(value);
      }
    }

    /// <summary>
    /// Gets or sets whether radio buttons of this field that use the same on state
    /// are turned on and off in unison.
    /// </summary>
    public bool RadiosInUnison
    {
      get { return HasFlag(FieldFlags.RadiosInUnison); }
      set { SetFlag(FieldFlags.RadiosInUnison, value); }
    }

    /// <summary>
    /// Adds a widget annotation to this radio button field.
    /// </summary>
    /// <param name="page">The page on which to place the widget.</param>
    /// <param name="bounds">The placement of a widget on the page.</param>
    /// <param name="checkStyle">The way to mark widgets that are checked.</param>
    /// <param name="borderStyle">The style for the widget.</param>
    public WidgetAnnotation AddItem(Page page, RectangleF bounds, CheckStyle checkStyle = CheckStyle.Circle, BorderStyle borderStyle = BorderStyle.Solid)
    {
      var widget = new WidgetAnnotation(page, bounds);
      widget.Border.Style = borderStyle;
      widget.CheckStyle = checkStyle;
      Widgets.Add(widget);
      return widget;
    }
  }
}
