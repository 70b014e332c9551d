/*
 * Checks that a set of areas all lie on one sheet, stopping at the first problem. A reference
 * carrying an end sheet name yields a name error, and a sheet index or name that differs from the
 * first seen yields a value error.
 */
using System.Collections.Generic;


namespace GrapeCity.Documents.Excel
{
    static class ReferenceErrorChecker
    {
        internal static void ValidateReferences(IEnumerable<CellReference> references, ref CalcError error)
        {
            int sheetIndex = -1;
            string sheetName = null;

            foreach (var reference in references)
            {
                // Each check fires only while error is still None, so an error set by an earlier
                // step is never overwritten.
                if (reference.EndSheetName != null && error == CalcError.None)
                {
                    error = CalcError.Name;
                    return;
                }

                // While sheetIndex is negative the current index is adopted, so the first
                // non-negative index is the one later references must match. An empty sequence
                // leaves error unchanged.
                if (sheetIndex < 0)
                {
                    sheetIndex = reference.SheetIndex;
                }
                else if (reference.SheetIndex != sheetIndex && error == CalcError.None)
                {
                    error = CalcError.Value;
                    return;
                }

                if (sheetName == null)
                {
                    sheetName = reference.SheetName;
                }
                else if (reference.SheetName != sheetName && error == CalcError.None)
                {
                    error = CalcError.Value;
                    return;
                }
            }
        }
    }
}
