using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.AcroForms
{
    /// <summary>Turns a choice field's PDF values into the indexes of its items.</summary>
    internal static class FieldValueConverter
    {
        /// <summary>The index of the first item whose export value is the text, or -1.</summary>
        internal static int FindItemByPdfValue(ChoiceField field, string value)
        {
            var items = field.Items;
            for (int i = 0; i < items.Count; i++)
                if (items[i].GetExportValue() == value)
                    return i;
            return -1;
        }

        /// <summary>The indexes of the items the array's strings name, in the array's order; strings that name no item are skipped.</summary>
        internal static int[] GetSelectedIndices(ChoiceField field, IPdfArray values)
        {
            var result = new List<int>();
            foreach (var value in values.Array)
            {
                if (value is IPdfString s)
                {
                    int i = FindItemByPdfValue(field, s.AsString());
                    if (i >= 0)
                        result.Add(i);
                }
            }
            return result.ToArray();
        }
    }
}
