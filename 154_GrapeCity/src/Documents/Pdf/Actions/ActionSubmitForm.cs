/*
 * Wraps a SubmitForm action. The target address is a file specification under F, and every submit
 * option is a bit in the Flags word managed by ActionFieldsBase. SubmitFormat decodes the three
 * format bits into one choice. HtmlFormFormat, FDFFormat and PDFFormat expose the sub-option bits
 * of each format through masks. Their enum members reuse the same constants, so values cast
 * straight between an enum and the flag word.
 */
using System;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Actions
{
  internal class ActionSubmitForm : ActionFieldsBase
  {
    internal ActionSubmitForm(IPdfDict dict):base(dict)
    {
    }

    public ActionSubmitForm():base(PdfName.Std.SubmitForm)
    {
      // A new action starts with the export-format bit set, so SubmitFormat reads HtmlForm until
      // it is changed.
      SetFlagBits(c_aflgExportFormat, c_aflgExportFormat);
    }

    public ActionSubmitForm(string uri):this()
    {
      m_Dict.Set(PdfName.Std.F, FileSpecification.FromURI(uri));
    }

    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
    {
      return new ActionSubmitForm((IPdfDict)null);
    }

    public FileSpecification URI
    {
      get => GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictWrapperInline<FileSpecification, IPdfObject>(m_Dict, PdfName.Std.F, null, FileSpecification.Wrap);
      set
      {
        if(URI == value)
          return;
        m_Dict.Set(PdfName.Std.F, value);
      }
    }

    public bool IncludeFieldsWithNoValue
    {
      get => HasFlag(c_aflgIncludeNoValueFields);
      set => SetFlag(c_aflgIncludeNoValueFields, value);
    }

    public bool CanonicalDateFormat
    {
      get => HasFlag(c_aflgCanonicalFormat);
      set => SetFlag(c_aflgCanonicalFormat, value);
    }

    public SubmitFormatType SubmitFormat
    {
      get
      {
        var flag = FlagValue;
        // The bits are checked in this order, so conflicting bits resolve by precedence. A word of
        // 0x120 has both XFDF and SubmitPDF set and reads as PDF, and a word with no format bit at
        // all reads as FDF.
        if((flag & c_aflgExportFormat) != 0)
          return SubmitFormatType.HtmlForm;
        if ((flag & c_aflgSubmitPDF) != 0)
          return SubmitFormatType.PDF;
        if ((flag & c_aflgXFDF) != 0)
          return SubmitFormatType.XFDF;

        return SubmitFormatType.FDF;
      }
      set
      {
        if(SubmitFormat == value)
          return;

        // All three format bits are cleared first, and at most one is set again; FDF sets none.
        // For example, 0x05 set to XFDF becomes 0x01 and then 0x21.
        int flag = FlagValue & ~((int) (c_aflgExportFormat | c_aflgXFDF | c_aflgSubmitPDF));
        switch (value)
        {
          case SubmitFormatType.HtmlForm:
            flag |= c_aflgExportFormat;
            break;
          case SubmitFormatType.XFDF:
            flag |= c_aflgXFDF;
            break;
          case SubmitFormatType.PDF:
            flag |= c_aflgSubmitPDF;
            break;
        }
        FlagValue = flag;
      }
    }

    public HtmlFormFormatFlags HtmlFormFormat
    {
      // Only the bits under the mask are kept, and no shift is needed because the enum members
      // equal the flag constants.
      get => (HtmlFormFormatFlags)GetFlagBits(c_aflgHtmlFormFormatMask);
      set
      {
        if(HtmlFormFormat == value)
          return;
        SetFlagBits(c_aflgHtmlFormFormatMask, (int) value);
      }
    }

    public FDFFormatFlags FDFFormat
    {
      get => (FDFFormatFlags)GetFlagBits(c_aflgFDFFormatMask);
      set
      {
        if(FDFFormat == value)
          return;
        SetFlagBits(c_aflgFDFFormatMask, (int) value);
      }
    }

    public PDFFormatFlags PDFFormat
    {
      get => (PDFFormatFlags)GetFlagBits(c_aflgPDFFormatMask);
      set
      {
        if(PDFFormat == value)
          return;
        SetFlagBits(c_aflgPDFFormatMask, (int) value);
      }
    }

    [Flags]
    public enum HtmlFormFormatFlags
    {
      GetMethod = c_aflgGetMethod,
      SubmitCoordinates = c_aflgSubmitCoordinates,
    }

    [Flags]
    public enum FDFFormatFlags
    {
      IncludeAppendSaves = c_aflgIncludeAppendSaves,
      IncludeAnnotations = c_aflgIncludeAnnotations,
      ExclNonUserAnnots = c_aflgExclNonUserAnnots,
      ExclFKey = c_aflgExclFKey,
      EmbedForm = c_aflgEmbedForm,
    }

    [Flags]
    public enum PDFFormatFlags
    {
      GetMethod = c_aflgGetMethod,
    }

    public enum SubmitFormatType
    {
      HtmlForm,
      FDF,
      XFDF,
      PDF
    }
  }
}
