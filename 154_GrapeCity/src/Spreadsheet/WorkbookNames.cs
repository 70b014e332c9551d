/*
 * Gives workbook-wide access to defined names by handing calls on to the workbook's name store,
 * with a null worksheet to mean workbook scope. ParseDefinedNameScope splits an optional "Book!"
 * or "Sheet!" prefix off a name and turns it into a scope; the worksheet-level collection reuses
 * it too. Get searches every sheet's local names before the workbook's own.
 */
#nullable enable

using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.IO;

namespace GrapeCity.Spreadsheet
{
    internal sealed class WorkbookNames : INames
    {
        //--------------------------------------------------------------------------
        // private fields
        //--------------------------------------------------------------------------

        private WorkbookBase _workbook;

        //--------------------------------------------------------------------------
        // constructors
        //--------------------------------------------------------------------------

        public WorkbookNames(WorkbookBase workbook)
        {
            _workbook = workbook;
        }

        //--------------------------------------------------------------------------
        // public methods
        //--------------------------------------------------------------------------

        IName[] INames.GetNames(FilterOptions filterOption, FilterScopes filterScope, bool includeHidden)
            => _workbook._names.GetNames(filterScope, filterOption, null, includeHidden);

        /// <summary>
        /// Resolves a possibly prefixed name; a prefix that cannot be parsed, or that conflicts
        /// with the given sheet, gives null.
        /// </summary>
        IName? INames.this[string name, IWorksheet? worksheet]
        {
            get
            {
                if (ParseDefinedNameScope(ref name, ref worksheet, _workbook))
                    return _workbook._names.Get(name, worksheet);
                return null;
            }
        }

        /// <summary>
        /// Splits at the first '!'. Returns false for a leading or trailing '!', and returns true
        /// with both arguments unchanged when there is no '!'. With workbook "Book1", "Book1!Total"
        /// becomes "Total" at workbook scope, "Sheet2!Rate" becomes "Rate" with worksheet set to
        /// Sheet2, and "a!b!c" keeps "b!c" as the name.
        /// </summary>
        internal static bool ParseDefinedNameScope(ref string name, ref IWorksheet? worksheet, WorkbookBase _workbook)
        {
            var nameLength = name.Length;
            var index = CoreRT.IndexOf(name, '!', 0, nameLength);
            if (index == 0)
                return false;

            if (index > 0)
            {
                if (index + 1 == nameLength)
                    return false;

                // ブック名がついていた場合は、ブック名のチェックを行う。
                var bookName = name.Substring(0, index);
                // The prefix is compared to the workbook name with an ordinal, case-insensitive
                // match. A match means workbook scope, which cannot be combined with an explicit
                // worksheet.
                if (CoreRT.EqualsOrdinalIgnoreCase(bookName, _workbook._name))
                {
                    // 第2引数がシートを指していた場合はエラー
                    if (worksheet != null!)
                        return false;
                }
                else
                {
                    // 与えられたシート名取得しそれが見つかればTrue
                    var ws = _workbook.GetWorksheetBase(bookName);
                    if (ws == null!)
                        return false;

                    // 第2引数シート名と同じシート名でないなら、エラーを返す。
                    if (worksheet != null! && (object)ws != worksheet)
                        return false;

                    // A prefix that is not the workbook name is treated as a sheet name and
                    // becomes the scope, provided it agrees with any worksheet the caller passed
                    // in.
                    worksheet = ws as IWorksheet;
                }

                name = name.Substring(index + 1);
            }
            return true;
        }

        /// <summary>
        /// Names added through the workbook collection are workbook-scoped, since no worksheet is
        /// passed on.
        /// </summary>
        IName INames.Add(string name, string? refersTo, string? comment, int contextRow, int contextColumn, bool? isA1StyleNotation)
            => _workbook._names.Add(name, refersTo, comment, contextRow, contextColumn, null, isA1StyleNotation);

        ExternalVariable? INames.AddExternalVariable(string name, string formula)
            => _workbook._names.AddExternalVariable(name, formula);

        T? INames.AddExternalVariable<T>(string name, string formula) where T : class
            => _workbook._names.AddExternalVariable<T>(name, formula);

        bool INames.AddExternalVariable(string name, ExternalVariable externalVariable, string formula)
            => _workbook._names.AddExternalVariable(name, externalVariable, formula, null);

        /// <summary>
        /// Looks the name up in each sheet's local dictionary in sheet order and then in the
        /// workbook's dictionary, returning the first match, so a sheet-level name wins over a
        /// workbook-level name of the same text.
        /// </summary>
        IName? INames.Get(string name)
        {
            bool TryGetDefinedName(Dictionary<string, DefinedName>? definedNameDict,
                string name, out DefinedName? definedName)
            {
                // Sheets that have no local names have no dictionary, and the local function
                // treats that as "not found".
                if (definedNameDict != null)
                    return definedNameDict.TryGetValue(name, out definedName);

                definedName = null;
                return false;
            }

            var names = _workbook;
            var count = names.GetWorksheetCount();
            for (int i = 0; i != count; ++i)
            {
                var worksheet = names.GetWorksheetBase(i);
                if (TryGetDefinedName(worksheet._definedNameDict, name, out var definedName))
                    return definedName;
            }

            if (names._names._definedNameDict.TryGetValue(name, out var definedName2))
                return definedName2;

            return null;
        }
    }
}
