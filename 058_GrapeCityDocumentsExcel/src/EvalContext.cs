/*
 * Per-evaluation state for a formula: the sheet and CalcContext2, offsets, current and anchor
 * positions, an error slot with a reset, and name scopes. PushScope adds a dictionary mapping
 * names to CalcReferenceBase values, PopScope and UnwindScopes remove scopes, and FindName looks a
 * name up.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal interface EvalContext
    {
        IWorksheet3 Sheet { get; }
        CalcContext2 Context { get; }
        int ExtraRowOffset { get; }
        int RowOffset { get; }
        int ColumnOffset { get; }
        int CurrentRow { get; }
        int RowAnchor { get; }
        int ColumnAnchor { get; set; }
        int CurrentColumn { get; set; }
        CalcError Error { get; set; }
        bool IsNotAvailable { get; set; }
        bool HasError { get; }
        void ResetError();
        void PushScope(Dictionary<string, CalcReferenceBase> names);
        void PopScope();
        int ScopeDepth { get; set; }
        void UnwindScopes();
        CalcReferenceBase FindName(string name);
        bool IsBlankName(string name);
        bool IsDeepStack { get; }
        object CurrentResult { get; set; }
    }
}
