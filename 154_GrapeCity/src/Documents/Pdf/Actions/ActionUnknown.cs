/*
 * Wraps an existing action dictionary and adds no properties of its own. It has no constructor
 * that creates a new dictionary.
 */
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Actions
{
  internal class ActionUnknown : ActionBase
  {
    internal ActionUnknown(IPdfDict dict):base(dict)
    {
    }

    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
    {
      return new ActionUnknown(null);
    }
  }
}
