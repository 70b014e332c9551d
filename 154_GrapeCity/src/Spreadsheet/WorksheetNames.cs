/*
 * Gives one worksheet's view of defined names: every lookup and addition is scoped to the wrapped
 * sheet, and the workbook's name store does the actual work. Prefix parsing is borrowed from
 * WorkbookNames, after which any result that points at a different sheet is rejected. External
 * variables are not supported at this level.
 */
#nullable enable


namespace GrapeCity.Spreadsheet
{
    internal sealed class WorksheetNames : INames
    {
        //--------------------------------------------------------------------------
        // private fields
        //--------------------------------------------------------------------------

        private Worksheet? _worksheet;

        //--------------------------------------------------------------------------
        // constructors
        //--------------------------------------------------------------------------

        public WorksheetNames(Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        //--------------------------------------------------------------------------
        // public methods
        //--------------------------------------------------------------------------

        IName[] INames.GetNames(FilterOptions filterOption, FilterScopes filterScope, bool includeHidden)
        {
            var worksheet = _worksheet!;
            // The scope argument is ignored; only this sheet's names are listed.
            return worksheet._workbook._names.GetNames(FilterScopes.Worksheet, filterOption, worksheet, includeHidden);
        }

        IName? INames.this[string name, IWorksheet? worksheet]
        {
            get
            {
                var ws = _worksheet!;
                // A worksheet other than this one gives null straight away.
                if (worksheet != null && (object)worksheet != ws)
                    return null;

                var specifiedWorksheet = worksheet;
                // With workbook "Book1", "Book1!X" is accepted only when no worksheet was given,
                // and then resolves against this sheet through the ?? fallback. "Other!X" is
                // parsed to another sheet and rejected. A plain "X" resolves against this sheet.
                if (WorkbookNames.ParseDefinedNameScope(ref name, ref worksheet, ws._workbook))
                {
                    if (worksheet != null && (object)worksheet != ws)
                        return null;

                    if (specifiedWorksheet == null || (object?)worksheet == specifiedWorksheet)
                        return ws._workbook._names.Get(name, (Worksheet?)(object?)worksheet ?? ws);
                }
                return null;
            }
        }

        IName INames.Add(string name, string? refersTo, string? comment, int contextRow, int contextColumn, bool? isA1StyleNotation)
        {
            var ws = _worksheet!;
            // The new name is always scoped to this sheet.
            return ws._workbook._names.Add(name, refersTo, comment, contextRow, contextColumn, ws, isA1StyleNotation);
        }

        /// <summary>
        /// The three external-variable overloads return null, default or false without touching any
        /// state.
        /// </summary>
        ExternalVariable? INames.AddExternalVariable(string name, string formula) => null;
        T? INames.AddExternalVariable<T>(string name, string formula) where T : class => default;
        bool INames.AddExternalVariable(string name, ExternalVariable externalVariable, string formula) => false;

        IName? INames.Get(string name)
        {
            var worksheet = _worksheet!;

            // Only this sheet's local dictionary is searched, with no fallback to workbook names;
            // a sheet without a dictionary gives null.
            if (worksheet._definedNameDict is { } definedNameDict &&
                definedNameDict.TryGetValue(name, out var definedName))
            {
                return definedName;
            }
            return null;
        }

    }
}
