using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
    /// <summary>
    /// The workbook part's writer: so far only the order its definedNames element takes, which
    /// Names.GetNamesInternal sorts by.
    /// </summary>
    internal partial class WorkbookWriter
    {
        /// <summary>
        /// By name as written (a built-in name with its _xlnm. prefix), ignoring case; one name in
        /// several scopes: the workbook's first, then by sheet id (as DefinedName.CompareTo orders
        /// scopes).
        /// </summary>
        internal sealed class DefinedNameExportComparer : IComparer<DefinedName>
        {
            public int Compare(DefinedName x, DefinedName y)
            {
                int result = string.Compare(ExportName(x), ExportName(y), StringComparison.OrdinalIgnoreCase);
                if (result != 0 || x._worksheet == y._worksheet)
                    return result;
                if (x._worksheet == null)
                    return -1;
                if (y._worksheet == null)
                    return 1;
                return x._worksheet._sheetId.CompareTo(y._worksheet._sheetId);
            }

            private static string ExportName(DefinedName name)
                => (name._flags & DefinedName.DefinedNameFlags.BuiltIn) != 0 ? "_xlnm." + name.Name : name.Name;
        }
    }
}
