using System.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.Pdf.AcroForms
{
  /// <summary>
  /// Represents a PDF AcroForms push button field.
  /// </summary>
  internal class PushButtonField : Field
  {
    /// <summary>
    /// Captions fall back to the standard font at this size when the widget's default appearance
    /// does not resolve one.
    /// </summary>
    internal static readonly Font CaptionFont = AppearanceRendererBase.StandardFont;
    internal const float DefaultFontSize = 9;

    /// <summary>
    /// Initializes an instance of the <see cref="PushButtonField"/> class based on the specified PDF dictionary.
    /// </summary>
    /// <param name="pdfObject">Pdf object describing a push button field.</param>
    internal PushButtonField(IPdfDict pdfObject)
      : base(pdfObject)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PushButtonField"/>.
    /// </summary>
    public PushButtonField()
    {
      OwnFieldType = FieldType.Btn;
      // The Pushbutton flag on a /Btn field is what tells viewers this is a push button rather
      // than a check box or radio group.
      OwnFlags = FieldFlags.Pushbutton;
    }

    /// <inheritdoc/>
    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData context)
    {
      return new PushButtonField(null);
    }

    /// <summary>
    /// Gets the widget annotation referring to this push button field.
    /// </summary>
    /// <seealso cref="Field.Widgets"/>
    public WidgetAnnotation Widget
    {
      get
      {
        // Reading Widget on a field with no widgets creates one with a light gray background and a
        // solid border. A getter call therefore changes the field, and later reads return that
        // same first widget.
        if (Widgets.Count <= 0)
        {
          var widget = new WidgetAnnotation();
          widget.BackColor = Color.LightGray;
          widget.Border.Style = BorderStyle.Solid;
          Widgets.Add(widget);
        }
        return Widgets[0];
      }
    }
  }
}
