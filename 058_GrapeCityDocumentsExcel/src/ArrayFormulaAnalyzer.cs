/*
 * Decides how the functions in a parsed formula token tree evaluate array arguments, and rewrites
 * the sheet references stored in that tree. ApplyKind clears the per-node flags and then runs
 * marking passes. When the root is a function, each pass walks down from it through MarkArrays,
 * giving every function an ArrayMode and flagging arguments IsDynamic or IsImplicit. A pass also
 * records whether any array evaluation remains and whether the tree is fully resolved. The
 * reference methods collect CellRangeToken, NameToken and FunctionToken nodes through the same
 * post-order EnumerateNodes walk, edit sheet names or ids in place, and report whether anything
 * changed. Kind and IsResolved only reflect the tree after ApplyKind has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    class ArrayFormulaAnalyzer
    {
        public char[] Text
        {
            get => text;
            private set => text = value;
        }

        public FormulaToken2 Root
        {
            get => root;
            // Assigning a new root does not refresh HasNodes or an already cached HasVolatileNode
            // value.
            set => root = value;
        }

        /// <summary>
        /// True when the tree given to the constructor contains at least one TableReferenceToken;
        /// computed once, at construction.
        /// </summary>
        public bool HasNodes
        {
            get => hasNodes;
            private set => hasNodes = value;
        }

        /// <summary>
        /// The context stored by the last ApplyKind; a DynamicArray request is stored as General
        /// when its pass found no array evaluation.
        /// </summary>
        public FormulaContext3 Kind => kind;

        /// <summary>
        /// The first test wins: an unqualified root function always yields true, so the lambda
        /// check under DefinedName is reached only for roots whose Qualifier is set. Every other
        /// context yields false.
        /// </summary>
        public bool IsSingleCellArray
        {
            get
            {

                if (Root is FunctionToken rootFunction && rootFunction.Qualifier == null)
                {
                    return true;
                }

                if (Kind == FormulaContext3.DynamicArray)
                {
                    return Root.IsArrayResult(true, false);
                }

                if (Kind == FormulaContext3.DefinedName)
                {
                    if (Root is FunctionToken lambdaFunction && FormulaUtil.IsLambdaFunction(lambdaFunction.FunctionName))
                    {
                        return Root.IsArrayResult(true, false);
                    }
                }

                return false;

            }
        }

        /// <summary>
        /// Computed on first read and then cached; later edits to the tree, including ApplyKind, do
        /// not recompute it.
        /// </summary>
        public bool HasVolatileNode
        {
            get
            {
                if (!hasVolatileNode.HasValue)
                {
                    hasVolatileNode = false;
                    foreach (var function in GetNodes<FunctionToken>())
                    {
                        if (function.Qualifier != null && function.Qualifier.IsVolatile2)
                        {
                            hasVolatileNode = true;
                            break;
                        }
                    }
                }
                return hasVolatileNode == true;
            }
        }

        /// <summary>
        /// Updated only by a marking pass that found an array; otherwise it keeps its previous
        /// value, which is false on a new instance.
        /// </summary>
        public bool IsResolved => isResolved;

        public ArrayFormulaAnalyzer(char[] text, FormulaToken2 root)
        {
            Text = text;
            Root = root;
            HasNodes = EnumerateNodes<TableReferenceToken>(Root).Any();
        }

        public void ApplyKind(FormulaContext3 context)
        {
            // ResetArrayModes leaves IsImplicit alone, so stale marks from an earlier call are
            // cleared here across the whole tree, ArgumentGroups included.
            foreach (var node in GetNodes<FormulaToken2>())
            {
                node.IsImplicit = false;
            }
            hasArray = false;
            ResetArrayModes(Root);
            // First pass, without argument IsImplicit marks: it settles array modes, hasArray and
            // isResolved for the requested context.
            ApplyArrayModes(context, false);
            // A DynamicArray request falls back to General when no function stayed non-Single and
            // the root value is basic or collapsed.
            if (context == FormulaContext3.DynamicArray)
            {
                if (hasArray)
                {
                    kind = FormulaContext3.DynamicArray;
                }
                else
                {
                    kind = FormulaContext3.General;
                }
            }
            else
            {
                kind = context;
            }
            hasArray = false;
            // For General formulas the implicit marks come from two more passes. The DynamicArray
            // pass marks arguments, and the following ResetArrayModes keeps those IsImplicit
            // values. The General pass then rewrites the marks on arguments of functions that
            // still take arrays. hasArray is not cleared between these two passes.
            if (kind == FormulaContext3.General)
            {
                ResetArrayModes(Root);
                ApplyArrayModes(FormulaContext3.DynamicArray, true);
                ResetArrayModes(Root);
                ApplyArrayModes(FormulaContext3.General, true);
                // Arguments left IsDynamic by the General pass lose their implicit mark, whichever
                // pass set it.
                foreach (var function in GetNodes<FunctionToken>())
                {
                    foreach (var argument in function.Arguments)
                    {
                        if (argument != null && argument.IsDynamic)
                        {
                            argument.IsImplicit = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs one marking pass for context over a tree already reset by ResetArrayModes.
        /// markImplicit decides whether arguments of array-taking functions get IsImplicit marks,
        /// and it is passed through MarkArrays to IsArrayResult.
        /// </summary>
        private void ApplyArrayModes(FormulaContext3 context, bool markImplicit)
        {
            if (Root is FunctionToken)
            {
                var function = (FunctionToken)Root;
                var flag = false;
                if (context == FormulaContext3.DefinedName)
                {
                    // Under DefinedName the root may lift arrays when its value type is basic or
                    // its subtype is one of two array-related flags; in every other context flag
                    // stays false.
                    if (ValueKindExtensions.IsBasicValueKind(function.ValueType) || function.Subtype == ArrayFormulaFlags.CalclateAsArrayInArrayFormula || function.Subtype == ArrayFormulaFlags.LookResultAsSingleValue)
                    {
                        flag = true;
                    }
                }
                // A DynamicArray root not named SINGLE (an exact, case-sensitive compare) is
                // marked permissive and strong. Otherwise permission comes from flag, and strength
                // is on in every context except General.
                if (context == FormulaContext3.DynamicArray && function.FunctionName != "SINGLE")
                {
                    MarkArrays(function, true, true, markImplicit, context);
                }
                else
                {
                    MarkArrays(function, flag, context != FormulaContext3.General, markImplicit, context);
                }
            }
            // Any function left non-Single means the formula evaluates arrays somewhere.
            foreach (var token in GetNodes<FunctionToken>())
            {
                if (token.ArrayMode != ArrayKind.Single)
                {
                    if (markImplicit)
                    {
                        foreach (var argument in token.Arguments)
                        {
                            if (argument != null)
                            {
                                // An argument is implicit when it was flagged dynamic but its own
                                // value type is not basic.
                                argument.IsImplicit = argument.IsDynamic && !ValueKindExtensions.IsBasicValueKind(argument.ValueType);
                            }
                        }
                    }
                    hasArray = true;
                }
            }
            // A root that returns a non-basic value is always marked implicit, but it counts as an
            // array only when it is not collapsed.
            if (!ValueKindExtensions.IsBasicValueKind(Root.ValueType))
            {
                Root.IsImplicit = true;
                if (!Root.IsCollapsed)
                {
                    hasArray = true;
                }
            }
            if (hasArray)
            {
                isResolved = IsFullyResolved(Root);
            }
        }

        /// <summary>
        /// Marks function, then its argument functions recursively, top-down. flag lets this
        /// function lift array-valued arguments, and flag2 picks StrongArray over WeakArray. flag3
        /// is the markImplicit value handed on to IsArrayResult.
        /// </summary>
        private void MarkArrays(FunctionToken function, bool flag, bool flag2, bool flag3, FormulaContext3 context)
        {
            // The function's own mode starts as StrongArray only for a strong call with subtype
            // CalclateAsArrayInArrayFormula; otherwise it is Single. The argument checks below may
            // raise it.
            if (flag2 && function.Subtype == ArrayFormulaFlags.CalclateAsArrayInArrayFormula)
            {
                function.ArrayMode = ArrayKind.StrongArray;
            }
            else
            {
                function.ArrayMode = ArrayKind.Single;
            }
            foreach (var argument in function.Arguments)
            {
                var target = argument;
                // Parentheses are looked through via their first argument, so the wrapped
                // expression is classified. A parenthesis whose first argument is null leaves
                // target null, and the later checks allow for that.
                while (target is ParenthesisToken)
                {
                    target = target.Arguments[0];
                }
                var childFunction = target as FunctionToken;
                if (childFunction != null)
                {
                    var flag4 = false;
                    // A child whose SecondaryValueType is Value sets its own permission from its
                    // type and subtype, whatever the parent's flag is.
                    if (childFunction.SecondaryValueType == ValueKindFlags.Value)
                    {
                        // Outside General, or under a spilled parent, the child recurses as strong
                        // and more subtypes qualify.
                        if (context != FormulaContext3.General || function.IsSpilled)
                        {
                            // && binds tighter than ||, so the context test applies only to the
                            // LookResultAsSingleValueInDynamicArrayFormula subtype.
                            if (ValueKindExtensions.IsBasicValueKind(childFunction.ValueType) || childFunction.Subtype == ArrayFormulaFlags.CalclateAsArrayInArrayFormula || childFunction.Subtype == ArrayFormulaFlags.LookResultAsSingleValue || childFunction.Subtype == ArrayFormulaFlags.LookResultAsSingleValueInDynamicArrayFormula && (context == FormulaContext3.DynamicArray || context == FormulaContext3.DefinedName))
                            {
                                flag4 = true;
                            }
                            MarkArrays(childFunction, flag4, true, flag3, context);
                        }
                        else
                        {
                            // In a plain General formula only a basic value type or
                            // LookResultAsSingleValue qualifies, and the child recurses as weak.
                            if (ValueKindExtensions.IsBasicValueKind(childFunction.ValueType) || childFunction.Subtype == ArrayFormulaFlags.LookResultAsSingleValue)
                            {
                                flag4 = true;
                            }
                            MarkArrays(childFunction, flag4, false, flag3, context);
                        }
                    }
                    else if (context != FormulaContext3.General || flag2)
                    {
                        // Any other child can be permissive only when this function is; it
                        // recurses as strong because the context is not General or this call is
                        // strong.
                        if (flag)
                        {
                            if (ValueKindExtensions.IsBasicValueKind(childFunction.ValueType) || childFunction.Subtype == ArrayFormulaFlags.LookResultAsSingleValue || childFunction.Subtype == ArrayFormulaFlags.LookResultAsSingleValueInDynamicArrayFormula && (context == FormulaContext3.DynamicArray || context == FormulaContext3.DefinedName))
                            {
                                flag4 = true;
                            }
                        }
                        MarkArrays(childFunction, flag4, true, flag3, context);
                    }
                    else
                    {
                        // General context under a weak call: a basic value type is the only way
                        // the child gets permission, and it recurses as weak.
                        if (flag && ValueKindExtensions.IsBasicValueKind(childFunction.ValueType))
                        {
                            flag4 = true;
                        }
                        MarkArrays(childFunction, flag4, false, flag3, context);
                    }
                }
                // Runs after the child's recursion, so the child's marking is settled first.
                // Example: with flag true, flag2 false, and an argument whose IsArrayResult(false,
                // flag3) is true and whose secondary type is basic, this function becomes
                // WeakArray and the argument is flagged dynamic.
                if (flag && target != null && target.IsArrayResult(flag2, flag3) && ValueKindExtensions.IsBasicValueKind(target.SecondaryValueType))
                {
                    if (flag2)
                    {
                        function.ArrayMode = ArrayKind.StrongArray;
                    }
                    else
                    {
                        function.ArrayMode = ArrayKind.WeakArray;
                    }
                    target.IsDynamic = true;
                }
                // An unqualified child function under a permissive function is forced to this
                // call's strength, overriding the mode its own MarkArrays call set.
                if (!(flag && target is FunctionToken targetFunction) || targetFunction.Qualifier != null)
                {
                    continue;
                }
                if (flag2)
                {
                    targetFunction.ArrayMode = ArrayKind.StrongArray;
                }
                else
                {
                    targetFunction.ArrayMode = ArrayKind.WeakArray;
                }
                target.IsDynamic = true;
            }
            // A permissive function that ended up Single lifts nothing, so array modes below it
            // are cleared.
            if (flag && function.ArrayMode == ArrayKind.Single)
            {
                foreach (var item in function.Arguments)
                {
                    ClearArrayModes(item);
                }
            }
        }

        /// <summary>
        /// Walks Arguments only, not ArgumentGroups, and leaves IsImplicit untouched; ApplyKind
        /// clears that separately.
        /// </summary>
        private static void ResetArrayModes(FormulaToken2 node)
        {
            if (node != null)
            {
                node.IsDynamic = false;
                if (node is FunctionToken function)
                {
                    function.ArrayMode = ArrayKind.Single;
                }
                foreach (var child in node.Arguments)
                {
                    ResetArrayModes(child);
                }
            }
        }

        /// <summary>
        /// Recursion stops at nodes that are already Single or whose secondary value type is not
        /// basic; those nodes only lose IsDynamic.
        /// </summary>
        private static void ClearArrayModes(FormulaToken2 node)
        {
            if (node != null)
            {
                node.IsDynamic = false;
                if (node is FunctionToken function && ValueKindExtensions.IsBasicValueKind(function.SecondaryValueType) && function.ArrayMode != ArrayKind.Single)
                {
                    function.ArrayMode = ArrayKind.Single;
                    foreach (var child in function.Arguments)
                    {
                        ClearArrayModes(child);
                    }
                }
            }
        }

        /// <summary>
        /// Post-order over Arguments: it returns false as soon as any non-operator function in the
        /// subtree returns a non-basic value type. A null node counts as resolved.
        /// </summary>
        private static bool IsFullyResolved(FormulaToken2 node)
        {
            if (node == null)
            {
                return true;
            }
            foreach (var child in node.Arguments)
            {
                if (!IsFullyResolved(child))
                {
                    return false;
                }
            }
            if (node is FunctionToken function && !function.IsOperator && !ValueKindExtensions.IsBasicValueKind(function.ValueType))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns 1 when index lies inside a sheet span reference (EndSheetName set) with SheetIndex == 0. The
        /// bound is start exclusive and end inclusive: with start 2 and end 5, indexes 3 to 5
        /// match. Otherwise it returns 0. Names are upper-cased to match the sheetIndexes keys.
        /// </summary>
        public int IndexInNamedRange(int index, IDictionary<string, int> sheetIndexes)
        {
            var flag = false;
            foreach (var range in GetNodes<CellRangeToken>())
            {
                // Only SheetIndex 0 references that also name an end sheet are tested, by their
                // names; the first match ends the scan.
                if (range.Reference.SheetIndex == 0 && range.Reference.EndSheetName != null && sheetIndexes.TryGetValue(range.Reference.SheetName.ToUpper(), out var start) && sheetIndexes.TryGetValue(range.Reference.EndSheetName.ToUpper(), out var end) && index > start && index <= end)
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Rewrites references to sheetName. Span ends move to nextName or previousName, and
        /// single-sheet references get "#REF" as their sheet name. Names with a negative SheetIndex
        /// lose their sheet. Returns 2 if anything was rewritten, otherwise 1 if sheetName lies
        /// strictly inside some span, otherwise 0.
        /// </summary>
        public int ReplaceReference(string sheetName, string previousName, string nextName, IDictionary<string, int> sheetIndexes)
        {
            var flag = false;
            var flag2 = false;
            foreach (var range in GetNodes<CellRangeToken>())
            {
                if (range.Reference.SheetIndex == 0)
                {
                    if (range.Reference.EndSheetName != null)
                    {
                        // When the span's first sheet is named, it moves to nextName. If that
                        // makes both ends equal, the span collapses into a single-sheet reference
                        // by clearing EndSheetName.
                        if (range.Reference.SheetName == sheetName)
                        {
                            range.Reference.SheetName = nextName;
                            if (range.Reference.EndSheetName == nextName)
                            {
                                range.Reference.EndSheetName = null;
                            }
                            flag = true;
                        }
                        else if (range.Reference.EndSheetName == sheetName)
                        {
                            // The last sheet of the span moves back to previousName. Example: span
                            // A:C with C named and previousName B becomes A:B, and span B:C
                            // collapses to B alone.
                            range.Reference.EndSheetName = previousName;
                            if (range.Reference.SheetName == previousName)
                            {
                                range.Reference.EndSheetName = null;
                            }
                            flag = true;
                        }
                        else if (sheetIndexes.TryGetValue(sheetName.ToUpperInvariant(), out var index) && sheetIndexes.TryGetValue(range.Reference.SheetName.ToUpperInvariant(), out var start) && sheetIndexes.TryGetValue(range.Reference.EndSheetName.ToUpperInvariant(), out var end) && index > start && index < end)
                        {
                            // Interior sheet: the span is left unchanged and only the result rises
                            // to 1. Example: with start 2 and end 5, index 3 matches, but 2 or 5
                            // do not. The end checks above compare names with ==, while these
                            // lookups use upper-cased keys.
                            flag2 = true;
                        }
                    }
                    else if (range.Reference.SheetName == sheetName)
                    {
                        // A single-sheet reference to the sheet is rewritten to "#REF" and counts
                        // as a change.
                        range.Reference.SheetName = "#REF";
                        flag = true;
                    }
                }
            }
            foreach (var name in GetNodes<NameToken>())
            {
                // Names with a negative SheetIndex that point at the sheet become SheetIndex 0
                // with no sheet name.
                if (name.SheetIndex < 0 && name.SheetName == sheetName)
                {
                    name.SheetIndex = 0;
                    name.SheetName = null;
                    flag = true;
                }
            }
            if (flag)
            {
                return 2;
            }
            if (flag2)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Renames both ends of SheetIndex 0 references independently, so a span A:A would have
        /// both ends changed. Returns true if any node changed.
        /// </summary>
        public bool RenameReference(string oldName, string newName)
        {
            var flag = false;
            foreach (var range in GetNodes<CellRangeToken>())
            {
                if (range.Reference.SheetIndex == 0)
                {
                    if (range.Reference.SheetName == oldName)
                    {
                        range.Reference.SheetName = newName;
                        flag = true;
                    }
                    if (range.Reference.EndSheetName == oldName)
                    {
                        range.Reference.EndSheetName = newName;
                        flag = true;
                    }
                }
            }
            foreach (var name in GetNodes<NameToken>())
            {
                // Unlike ReplaceReference, names with SheetIndex 0 also match here, not only
                // negative ones.
                if (name.SheetIndex <= 0 && name.SheetName == oldName)
                {
                    name.SheetName = newName;
                    flag = true;
                }
            }
            return flag;
        }

        public bool RemapIds(Dictionary<int, int> ids)
        {
            var flag = false;
            // A null or empty map returns false without walking the tree.
            if (ids != null && ids.Count > 0)
            {
                foreach (var range in GetNodes<CellRangeToken>())
                {
                    // Only positive SheetIndex values are treated as ids, and a mapping to the
                    // same id does not count as a change.
                    if (range.Reference.SheetIndex > 0 && ids.TryGetValue(range.Reference.SheetIndex, out var newId) && range.Reference.SheetIndex != newId)
                    {
                        range.Reference.SheetIndex = newId;
                        flag = true;
                    }
                }
                foreach (var name in GetNodes<NameToken>())
                {
                    if (name.SheetIndex > 0 && ids.TryGetValue(name.SheetIndex, out var newId2) && name.SheetIndex != newId2)
                    {
                        name.SheetIndex = newId2;
                        flag = true;
                    }
                }
                foreach (var function in GetNodes<FunctionToken>())
                {
                    if (function.SheetIndex > 0 && ids.TryGetValue(function.SheetIndex, out var newId3) && function.SheetIndex != newId3)
                    {
                        function.SheetIndex = newId3;
                        flag = true;
                    }
                }
            }
            return flag;
        }

        public IEnumerable<TH> GetNodes<TH>() where TH : FormulaToken2 => EnumerateNodes<TH>(Root);

        /// <summary>
        /// Lazy post-order walk: for each node it visits the Arguments subtrees, then the
        /// ArgumentGroups subtrees, then the node itself if it is a TH. Null children are skipped.
        /// Callers in this class change node properties while iterating, not the child collections.
        /// </summary>
        public static IEnumerable<TH> EnumerateNodes<TH>(FormulaToken2 node) where TH : FormulaToken2
        {
            if (node != null)
            {
                var children = node.Arguments;
                foreach (var child in children)
                {
                    if (child == null)
                    {
                        continue;
                    }
                    foreach (var item in EnumerateNodes<TH>(child))
                    {
                        yield return item;
                    }
                }
                children = node.ArgumentGroups;
                foreach (var child2 in children)
                {
                    if (child2 == null)
                    {
                        continue;
                    }
                    foreach (var item2 in EnumerateNodes<TH>(child2))
                    {
                        yield return item2;
                    }
                }
                if (node is TH)
                {
                    yield return node as TH;
                }
            }
        }

        public ArrayFormulaAnalyzer Clone()
        {
            // Array.Clone gives the copy its own char array, so edits to one Text do not show in
            // the other.
            var array = Text.Clone() as char[];
            var node = Root.CloneTree(true);
            // Only kind is carried over. The constructor recomputes HasNodes, isResolved and
            // IsMarked start false, and the volatile cache is rebuilt on first read.
            return new ArrayFormulaAnalyzer(array, node) { kind = kind };
        }

        public bool IsMarked { get => isMarked; set => isMarked = value; }

        private FormulaContext3 kind;

        /// <summary>
        /// Set by ApplyArrayModes; ApplyKind clears it before the first pass and before the General
        /// passes.
        /// </summary>
        private bool hasArray;

        private bool isResolved;

        /// <summary>
        /// Null until HasVolatileNode is first read.
        /// </summary>
        private bool? hasVolatileNode;

        private char[] text;

        private FormulaToken2 root;

        private bool hasNodes;

        private bool isMarked;
    }
}
