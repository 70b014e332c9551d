using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using System;
using System.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.Pdf.AcroForms
{
  /// <summary>
  /// Represents a PDF AcroForms signature field.
  /// </summary>
  internal class SignatureField : Field
  {
    internal const float AutoFontSize = 0;

    /// <summary>
    /// Initializes an instance of the <see cref="SignatureField"/> class based on the specified PDF dictionary.
    /// </summary>
    /// <param name="pdfObject">Pdf object describing a signature field.</param>
    internal SignatureField(IPdfDict pdfObject)
      : base(pdfObject)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignatureField"/>.
    /// </summary>
    public SignatureField()
    {
      OwnFieldType = FieldType.Sig;
      OwnFlags = FieldFlags.None;
    }

    /// <inheritdoc />
    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData context)
    {
      return new SignatureField(null);
    }

    /// <inheritdoc />
    private protected override bool KeepsValueOnMerge()
    {
      // A signature value is not carried into a merged document.
      return false;
    }

    /// <inheritdoc />
    private protected override void LoadSignature()
    {
      base.LoadSignature();
      // An indirect /V is resolved to a Signature wrapper and then stored inline. It is resolved
      // while the incremental source is locked, so the source cannot change during the read.
      if (m_PdfObject.TryGetValue(PdfName.Std.V, out var pvObj) && pvObj is IPdfRef pvRef)
      {
        using (pvRef.Ref.Doc.IncrementalSource.BeginRawScope())
        {
          var pv = PdfResolveHelpers.ResolveWrapperInline<Signature, IPdfDict>(pvRef.Ref.Doc, pvRef, Signature.Create);
          if (pv != null)
            m_PdfObject.SetSilent(PdfName.Std.V, pv);
        }
      }
    }

    /// <summary>
    /// Creates a widget annotation and sets it as the single annotation of this signature field, if none is present. 
    /// </summary>
    public WidgetAnnotation Widget
    {
      get
      {
        // As with push buttons, reading Widget adds a light gray, solid-bordered widget when there
        // is none.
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

    /// <summary>
    /// Gets or sets the <see cref="SignatureLockedFields"/> object associated with this signature field.
    /// </summary>
    public SignatureLockedFields LockedFields
    {
      get
      {
        // A missing /Lock entry reads as null.
        return PdfResolveHelpers.GetDictWrapperInline<SignatureLockedFields, IPdfDict>(m_PdfObject, PdfName.Std.Lock, null, SignatureLockedFields.Create);
      }
      set
      {
        // The check is by reference, so the same wrapper assigned again does not rewrite /Lock.
        if (object.ReferenceEquals(LockedFields, value))
          return;

        m_PdfObject.Set(PdfName.Std.Lock, value);
      }
    }

    /// <summary>
    /// Gets the <see cref="Signature"/> object associated with this field. May return null if the
    /// field is not signed.
    /// </summary>
    public Signature Value
    {
      // Any /V that is not a Signature reads as null.
      get { return base.Value as Signature; }
      set { base.Value = value; }
    }

    internal static readonly Font CaptionFont = AppearanceRendererBase.StandardFont;
  }
}
