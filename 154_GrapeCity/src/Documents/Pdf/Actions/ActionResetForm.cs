/*
 * Wraps a ResetForm action. The Fields list and the include-or-exclude flag come from
 * ActionFieldsBase, and this class only supplies the subtype and the merge copy.
 */
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Actions
{
  internal class ActionResetForm : ActionFieldsBase
  {
    internal ActionResetForm(IPdfDict dict) : base(dict)
    {
    }

    public ActionResetForm() : base(PdfName.Std.ResetForm)
    {
    }

    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
    {
      return new ActionResetForm((IPdfDict)null);
    }
  }
}
