/*
 * Evaluates the nodes of a parsed formula that refer to defined names, call functions, and
 * implement LAMBDA and LET. When context.CurrentResult is a CalculationTarget, results are cached
 * in a tree of CalcNode2 nodes: target.Result is the root, target.SecondaryResult is the current
 * parent, and each evaluation sets the parent to its own node before evaluating inner parts and
 * restores it afterwards, so nested calls attach as children. Nodes move between Dirty,
 * ChildReady, ArrayDirty and Valid states, and asynchronous functions finish through
 * CompletionCallback. Outside a target, evaluation calls the function directly. LAMBDA and LET
 * bind upper-cased names in scopes pushed onto the EvalContext, and lambda invocations travel as
 * stacks of argument lists in Results.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Argument that evaluates a defined name through its FormulaRef. Before each evaluation it
	/// resolves the name, which matters when argument lists for a lambda call are pending in
	/// Results. Under a CalculationTarget the result is cached in a CalcNode2.
	/// </summary>
	internal class NamedReference : Argument
    {
        public override bool IsResolved
        {
            get
            {
                return this.formulaRef.HasError;
            }
        }
        /// <summary>
        /// Used as the lookup key for names; callers upper-case it with the workbook culture first,
        /// so lookups ignore case.
        /// </summary>
        public string Name
        {
            get
            {
                return this.formulaRef.LocalName;
            }
        }
        readonly FormulaRef formulaRef;

        public NamedReference(FormulaRef formulaRef)
            : base()
        {
            this.formulaRef = formulaRef;
        }


        /// <summary>
        /// Creates the node when missing, attaching it under dependee or as the target root, and
        /// marks it Dirty. It then evaluates the reference with this node as the current parent, so
        /// nodes made inside the name's formula become its children. The value and error are stored
        /// only when the node was Dirty or already Valid. Finally the parent is reset to dependee.
        /// </summary>
        private CalcReferenceBase EvaluateNode(EvalContext context, CalculationTarget target, CalcNode2 dependee, CalcNode2 node)
        {
            if (node == null)
            {
                node = new CalcNode2(target);
                node.Formula = this;
                if (dependee != null) dependee.AddChild(node);
                else target.Result = node;

                node.SetState(CalcFlags.Dirty);
            }

            target.SecondaryResult = node;
            CalcReferenceBase rv = null;

            if (this.formulaRef.Formula != null)
            {
                // target.dependencies maps the formula being computed (target.Key) to the names it
                // uses. A name is registered once per key, and the first formula recorded for it
                // is kept.
                var prev = target.Key;
                var dic = default(Dictionary<string, Formula2>);
                if (!target.dependencies.TryGetValue(prev, out dic))
                {
                    dic = new Dictionary<string, Formula2>();
                    target.dependencies.Add(prev, dic);
                }
                if (!dic.ContainsKey(this.Name)) dic.Add(this.Name, this.formulaRef.Formula);

                // Key points at the name's formula only while it is evaluated, so names used
                // inside it are recorded against that formula. Key is then put back for the
                // caller.
                target.Key = this.formulaRef.Formula;
                rv = this.formulaRef.Evaluate(context);
                target.Key = prev;
            }
            else
            {
                rv = this.formulaRef.Evaluate(context);
            }

            // A node in any other state, such as ChildReady, keeps its previous value and state;
            // the computed result is still returned.
            if (node.IsDirty || node.IsValid)
            {
                node.Value = rv;
                node.Error = context.Error;
                node.SetState(CalcFlags.Valid);
            }

            target.SecondaryResult = dependee;
            return rv;
        }
        /// <summary>
        /// Does nothing unless argument lists are pending in Results. A name that is not bound to a
        /// formula is looked up in the context. A lambda name hands the pending lists to the
        /// lambda's entry table. Any other found name is bound with SetResult. Otherwise the owning
        /// Formula2 is asked to resolve the name.
        /// </summary>
        private void Resolve(EvalContext context)
        {
            if (this.Results.Count > 0)
            {
                if (this.formulaRef.Formula == null)
                {
                    // Upper-casing with the workbook culture makes the lookup ignore case; the
                    // same rule is used by ISOMITTED and by the LAMBDA and LET scopes.
                    var fn = context.FindName(this.Name.ToUpper(context.Sheet.Workbook.Culture.cc));
                    if (fn != null)
                    {
                        if (fn.RefKind == ReferenceKind2.Lambda)
                        {
                            FormulaUtil.PushAll(fn.EntryTable.Results, this.Results);
                            return;
                        }

                        this.formulaRef.SetResult(fn);
                        return;
                    }
                    ((Formula2)this.Context).ResolveName(this.formulaRef, null);
                }
                // If a formula is bound at this point, the pending argument lists are pushed onto
                // the results of that formula's root, so the call applies to what the name
                // evaluates to.
                if (this.formulaRef.Formula != null)
                {
                    FormulaUtil.PushAll(this.formulaRef.Formula.Root.Results, this.Results);
                    return;
                }
                CalcRange range = new CalcRange(context.Context, true);
                range.OnError(CalcError.Name);
            }
        }
        /// <summary>
        /// Resolves first, then, under a CalculationTarget, looks for this reference's node among
        /// the children of the current parent, or takes target.Result when there is no parent. A
        /// Valid node returns its cached value and restores its cached error. A Dirty or ChildReady
        /// node is evaluated again, and a missing node is created and evaluated. Outside a target,
        /// the reference is evaluated directly.
        /// </summary>
        public override CalcReferenceBase Evaluate(EvalContext context)
        {
            this.Resolve(context);
            if (context.CurrentResult is CalculationTarget target)
            {
                var cur = target.SecondaryResult;
                CalcNode2 vn = null;

                if (cur != null)
                {
                    vn = cur.FindChild(this);
                }
                else vn = target.Result;

                if (vn != null)
                {
                    if (vn.IsValid)
                    {
                        context.Error = vn.Error;
                        return FunctionCall.ConvertResult<CalcReferenceBase>(vn.Value, context);
                    }
                    else if (vn.IsDirty || vn.IsChildReady)
                    {
                        return this.EvaluateNode(context, target, cur, vn);
                    }
                }
                else return this.EvaluateNode(context, target, cur, vn);
                // A node found in any other state, for example still waiting, yields null instead
                // of being evaluated again.
                return null;
            }
            return this.formulaRef.Evaluate(context);
        }
        /// <summary>
        /// The typed evaluators all go through Evaluate, so they share its node caching, and then
        /// convert the resulting reference to the requested type.
        /// </summary>
        public override CalcValue EvaluateValue(EvalContext context)
        {
            return this.Evaluate(context).Evaluate(context);
        }
        public override double EvaluateNumber(EvalContext context)
        {
            return this.Evaluate(context).EvaluateNumber(context);
        }
        public override string EvaluateText(EvalContext context)
        {
            return this.Evaluate(context).EvaluateText(context);
        }
        public override bool EvaluateLogical(EvalContext context)
        {
            return this.Evaluate(context).EvaluateBool(context);
        }
    }

    /// <summary>
    /// Argument that applies a FunctionCallInfo to an ArgumentList. Evaluate picks one path in this
    /// order: the instance cache, a #NUM guard for deep stacks, the array path when Cache is not
    /// Single, LAMBDA, ISOMITTED, node caching under a CalculationTarget, or a direct call. When
    /// IsValueOnly is set, each typed evaluator also keeps its own cached result on this instance.
    /// </summary>
    internal class FunctionCall : Argument
    {
        /// <summary>
        /// False for volatile functions and for functions whose ResultCategory includes Row.
        /// Otherwise every non-null argument must be resolved. When its parameter accepts a
        /// non-empty subset of Number, Text, Logical, Error and CellReference and nothing else, the
        /// argument must also be of a basic value kind or a range. Null arguments still advance i,
        /// so parameter positions stay aligned.
        /// </summary>
        public override bool IsResolved
        {
            get
            {
                if (this.Function.IsVolatile2 || this.Function.ResultCategory.HasFlag(AxisKind.Row)) return false;
                int i = 0;
                foreach (var arg in this.arguments.Items)
                {
                    if (arg == null) { }
                    else
                    {
                        if (!arg.IsResolved) return false;
                        var argDesc = this.Function.GetArgument(i);
                        if (argDesc != null && (argDesc.Type & (ArgumentValueFlags.Number | ArgumentValueFlags.Text | ArgumentValueFlags.Logical | ArgumentValueFlags.Error | ArgumentValueFlags.CellReference)) != 0
                            && (argDesc.Type & ~(ArgumentValueFlags.Number | ArgumentValueFlags.Text | ArgumentValueFlags.Logical | ArgumentValueFlags.Error | ArgumentValueFlags.CellReference)) == 0
                            && !ValueKindExtensions.IsBasicValueKind(arg.Kind) && !arg.IsRange) return false;
                    }
                    i++;
                }

                return true;
            }
        }
        /// <summary>
        /// The getter returns this call's own flag. The setter passes the value to the base and to
        /// every non-null argument, then keeps it only if the call is also resolved.
        /// </summary>
        public override bool IsValueOnly
        {
            get
            {
                return this.isValueOnly;
            }
            set
            {
                base.IsValueOnly = value;
                foreach (var arg in this.Arguments.Items)
                {
                    if (arg != null)
                    {
                        arg.IsValueOnly = value;
                    }
                }
                // Because IsResolved is false for volatile functions, a volatile call never caches
                // its result, even when asked to.
                this.isValueOnly = value && this.IsResolved;
            }
        }
        bool isValueOnly = false;
        /// <summary>
        /// Single selects scalar evaluation; any other ArrayKind sends Evaluate through
        /// EvaluateArrayFormula.
        /// </summary>
        ArrayKind cache = ArrayKind.Single;
        public ArrayKind Cache
        {
            get { return this.cache; }
            set { this.cache = value; }
        }
        ArgumentList arguments;
        public ArgumentList Arguments
        {
            // FillFromParams runs on every assignment and reads Function, so the constructor sets
            // Function before Arguments.
            set
            {
                this.arguments = value;
                if (this.arguments != null)
                {
                    this.arguments.FillFromParams(this.Function);
                }
            }
            get
            {
                return this.arguments;
            }
        }
        FunctionCallInfo function;
        public FunctionCallInfo Function
        {
            get { return this.function; }
            private set { this.function = value; }
        }

        public override CalcContext Context
        {
            get { return base.Context; }
            // Passes the context to the argument list as well, which requires Arguments to be set
            // already.
            set { base.Context = value; this.Arguments.Context = value; }
        }

        public FunctionCall(FunctionCallInfo function, ArgumentList arguments)
            : base()
        {
            this.Function = function;
            this.Arguments = arguments;
            this.Kind = ValueKindConverter.ToValueKind(this.Function.ResultType);
        }

        /// <summary>
        /// Functions flagged CalclateAsArrayInArrayFormula, such as LAMBDA and LET, run once on the
        /// whole argument list, and any error is turned into an error range. Other functions run
        /// per cell through EvaluateBroadcast. The exception is an array-argument function outside
        /// a calculation target, which runs once through EvaluateReference. The caller's error and
        /// row/column position are saved around the work and restored.
        /// </summary>
        private CalcReferenceBase EvaluateArrayFormula(EvalContext context)
        {
            if (this.Function.ResultFormat == ArrayFormulaFlags.CalclateAsArrayInArrayFormula)
            {
                this.Arguments.IsDirty = true;
                CalcReferenceBase rr;
                if (this.Function is LambdaFunction) rr = this.EvaluateLambda(context);
                else if (this.Function is Functions.IsOmittedFunction) rr = this.EvaluateIsOmitted(context);
                else rr = this.Function.EvaluateResult(context, this.Arguments);
                this.Arguments.IsDirty = false;
                if (context.Error != CalcError.None)
                {
                    rr = new CalcRange(this.Host, true);
                    rr.OnError(context.Error);
                }
                return rr;
            }
            else
            {
                // Per-cell evaluation overwrites ColumnAnchor, CurrentColumn and the error, so the
                // caller's values are saved here and restored before returning.
                var savedError = context.Error;
                context.ResetError();
                var savedRow = context.ColumnAnchor;
                var savedColumn = context.CurrentColumn;
                CalcReferenceBase rv;
                if (this.Function.IsArrayArgument && context.CurrentResult == null)
                {
                    if (this.Function is Functions.IfFunction)
                    {
                        var first = this.Arguments.Items.First();
                        CalcReferenceBase condition = first.Evaluate(context);
                        // A multi-cell condition, such as a 3×1 comparison, makes IF evaluate per
                        // cell. A 1×1 condition lets IF run once through EvaluateReference.
                        if (condition.RowCount > 1 || condition.ColumnCount > 1)
                        {
                            rv = this.EvaluateBroadcast(context);
                        }
                        else rv = this.Function.EvaluateReference(context, this.Arguments);
                    }
                    else rv = this.Function.EvaluateReference(context, this.Arguments);
                }
                else rv = this.EvaluateBroadcast(context);
                // A Busy error stays in the context so callers can see the array work is
                // unfinished; any other error is dropped and the saved error restored.
                if (context.Error != CalcError.Busy)
                {
                    context.ResetError();
                    context.Error = savedError;
                }
                context.ColumnAnchor = savedRow;
                context.CurrentColumn = savedColumn;
                return rv;
            }
        }
        /// <summary>
        /// Under a CalculationTarget this hands off to the resumable node version. Otherwise it
        /// evaluates the arguments once, sizes the grid from the largest range arguments, and calls
        /// the function once per cell with ColumnAnchor as the row and CurrentColumn as the column.
        /// A cell error becomes that cell's error value and is cleared, so the next cell starts
        /// clean.
        /// </summary>
        private CalcReferenceBase EvaluateBroadcast(EvalContext context)
        {
            if (context.CurrentResult is CalculationTarget target)
            {
                return this.EvaluateArrayNode(context, target);
            }
            ArgumentList te = this.PrepareArguments(context, out int ida, out int idb);
            CalcReferenceBase rr = null;
            CellMatrix rrm = null;
            if (this.Function.ResultType == ArgumentValueFlags.Value)
            {
                // Example: range arguments of 3×1 and 1×2 give ida=3 and idb=2, so the function is
                // called six times and the results are merged by CombineResults.
                var rrvs = new CalcReferenceBase[ida, idb];
                for (int i = 0; i < ida; i++)
                {
                    context.ColumnAnchor = i;
                    for (int ii = 0; ii < idb; ii++)
                    {
                        context.CurrentColumn = ii;
                        rrvs[i, ii] = this.Function.EvaluateResult(context, te);
                        if (context.Error != CalcError.None)
                        {
                            var ls = new CalcRange(this.Host, true);
                            ls.OnError(context.Error);
                            rrvs[i, ii] = ls;
                            context.ResetError();
                        }
                    }
                }
                // A 1×1 grid returns the single reference as it is, without building a matrix.
                if (ida == 1 && idb == 1)
                {
                    rr = rrvs[0, 0];
                }
                else
                {
                    rrm = CombineResults(rrvs);
                    rr = new CalcRange(this.Host, true);
                    rr.OnArea(rrm);
                }
            }
            else
            {
                CellMatrix xp = new CellMatrix(ida, idb);

                ChunkCursor sx;
                CalcValue u = default(CalcValue);
                // With a cursor, each cell is written after Advance, and the loops go row by row,
                // which is the same order as the indexer branch below; without a cursor, cells are
                // written by index.
                sx = xp.GetRows(0, xp.GetDimension(0)).TryGetCursor();
                if (sx != null)
                {
                    for (int i = 0; i < ida; i++)
                    {
                        context.ColumnAnchor = i;

                        for (int ii = 0; ii < idb; ii++)
                        {
                            sx.Advance();
                            context.CurrentColumn = ii;

                            sx.Current2 = this.Function.EvaluateSafeValue(context, te);
                            if (context.Error != CalcError.None)
                            {
                                u = default(CalcValue);
                                u.ErrorValue = context.Error;
                                sx.Current2 = u;
                                context.ResetError();
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < ida; i++)
                    {
                        context.ColumnAnchor = i;
                        for (int ii = 0; ii < idb; ii++)
                        {
                            context.CurrentColumn = ii;
                            xp[i, ii] = this.Function.EvaluateSafeValue(context, te);
                            if (context.Error != CalcError.None)
                            {
                                u = default(CalcValue);
                                u.ErrorValue = context.Error;
                                xp[i, ii] = u;
                                context.ResetError();
                            }
                        }
                    }
                }
                rr = new CalcRange(this.Host, true);
                rr.OnArea(xp);
            }

            return rr;
        }
        /// <summary>
        /// Resumable per-cell evaluation whose progress lives on the node. Settings holds the
        /// prepared arguments, Priority and Depth the grid rows and columns, Tag the partial
        /// results, and Row and Column the next cell. Each pass continues from that cell and stops
        /// at the first cell that cannot finish. The node becomes Valid, with the combined result
        /// in Value, only after the last cell.
        /// </summary>
        private CalcReferenceBase EvaluateArrayNode(EvalContext context, CalculationTarget target)
        {
            var cur = target.SecondaryResult;
            CalcNode2 vn = null;

            if (cur != null)
            {
                vn = cur.FindChild(this);
            }
            else vn = target.Result;

            // A finished grid returns its combined result without changing context.Error.
            if (vn != null && vn.IsValid) return vn.Value;

            if (vn == null)
            {
                vn = new CalcNode2(target);
                vn.Formula = this;
                if (cur != null) cur.AddChild(vn);
                else target.Result = vn;
                // Dirty together with ArrayDirty marks a new node whose cells are not all computed
                // yet.
                vn.SetState(CalcFlags.Dirty | CalcFlags.ArrayDirty);
            }

            target.SecondaryResult = vn;
            try
            {
                var te = vn.Settings;
                var id = vn.Priority;
                var idd = vn.Depth;
                CalcReferenceBase[,] rrvs = null;
                CellMatrix rrm = null;
                if (te == null)
                {
                    te = this.PrepareArguments(context, out id, out idd);
                    // Settings, Priority and Depth are stored only after this check, so a pass
                    // that returns Busy here prepares the arguments again next time.
                    if ((vn.State & (CalcFlags.WaitChild | CalcFlags.ChildReady)) != 0)
                    {
                        // いずれかの子が、配列計算中
                        // 計算は必ず失敗するので、Busyを入れる。
                        var busy = new CellMatrix(1, 1);
                        CalcValue busyValue = default(CalcValue);
                        busyValue.ErrorValue = CalcError.Busy;
                        busy[0, 0] = busyValue;
                        var busyRange = new CalcRange(this.Host, true);
                        busyRange.OnArea(busy);
                        return busyRange;
                    }
                    vn.Settings = te;
                    vn.Priority = id;
                    vn.Depth = idd;
                }

                // Partial results stay in Tag between passes, so cells finished earlier are not
                // computed again.
                if (this.Function.ResultType == ArgumentValueFlags.Value)
                {
                    rrvs = vn.Tag as CalcReferenceBase[,];
                    if (rrvs == null) { rrvs = new CalcReferenceBase[id, idd]; vn.Tag = rrvs; }
                }
                else
                {
                    rrm = vn.Tag as CellMatrix;
                    if (rrm == null) { rrm = new CellMatrix(id, idd); vn.Tag = rrm; }
                }

                while (true)
                {
                    CalcReferenceBase rv1 = null;
                    // A state of exactly ArrayDirty means the current cell's result is already in
                    // vn.Value, for example from CompletionCallback, so it is used without calling
                    // the function.
                    if (vn.State == CalcFlags.ArrayDirty)
                    {
                        rv1 = vn.Value;
                    }
                    else
                    {
                        context.ColumnAnchor = vn.Row;
                        context.CurrentColumn = vn.Column;
                        if (this.Function.IsAsync)
                        {
                            rv1 = this.Function.EvaluateWithContext(context, te, new CompletionCallback(vn));
                        }
                        else
                        {
                            rv1 = this.Function.EvaluateResult(context, te);
                            // A synchronous cell counts as finished only when every child node
                            // created while computing it is Valid. If any is not, the state stays
                            // Dirty|ArrayDirty and the pass stops.
                            if (vn.State == (CalcFlags.Dirty | CalcFlags.ArrayDirty))
                            {
                                bool r = true;
                                if (vn.Children != null)
                                {
                                    foreach (var arg in vn.Children)
                                    {
                                        if (!arg.IsValid)
                                        {
                                            r = false;
                                            break;
                                        }
                                    }
                                }
                                if (r) vn.SetState(CalcFlags.ArrayDirty);
                            }
                        }
                        // Any state other than plain ArrayDirty, such as a pending async call or
                        // unready children, ends the pass. The same Row and Column are tried again
                        // next time.
                        if (vn.State != CalcFlags.ArrayDirty) break;
                    }
                    if (context.Error != CalcError.None)
                    {
                        rv1 = new CalcRange(this.Host, true);
                        rv1.OnError(context.Error);
                        context.ResetError();
                    }

                    // Functions returning Value keep a whole reference per cell; all others store
                    // the converted scalar value.
                    if (this.Function.ResultType == ArgumentValueFlags.Value && rrvs != null) rrvs[vn.Row, vn.Column] = rv1;
                    else if (rrm != null) rrm[vn.Row, vn.Column] = ConvertResult<CalcValue>(rv1, context);

                    // Advances across the row, then down to the next row, within the grid size.
                    // After the last cell, the node becomes Valid.
                    if (vn.Column < idd - 1) ++vn.Column;
                    else if (vn.Row < id - 1)
                    {
                        ++vn.Row;
                        vn.Column = 0;
                    }
                    else
                    {
                        vn.SetState(CalcFlags.Valid);
                        break;
                    }
                    // Child nodes belong to the cell just finished. They are cleared and Dirty is
                    // added back, so the next cell builds its own dependencies.
                    vn.Children.Clear();
                    vn.SetState(vn.State | CalcFlags.Dirty);
                }

                CalcReferenceBase rr = null;
                if (this.Function.ResultType == ArgumentValueFlags.Value)
                {
                    if (id == 1 && idd == 1)
                    {
                        rr = rrvs[0, 0];
                    }
                    else
                    {
                        rrm = CombineResults(rrvs);
                        rr = new CalcRange(this.Host, true);
                        rr.OnArea(rrm);
                    }
                }
                else
                {
                    rr = new CalcRange(this.Host, true);
                    rr.OnArea(rrm);
                }

                // An unfinished grid still returns the partial matrix, but the node keeps no value
                // and the context reports Busy.
                if (vn.IsValid)
                {
                    vn.Value = rr;
                }
                else
                {
                    context.ResetError();
                    context.Error = CalcError.Busy;
                }
                return rr;

            }
            finally
            {
                // Restores the caller's parent node on every exit, including the early Busy
                // return.
                target.SecondaryResult = cur;
            }
        }

        /// <summary>
        /// Evaluates each argument once and wraps it in a ReferenceArgument. A null argument stays
        /// null so positions are kept, and a null result becomes an EmptyArgument. An error with a
        /// null, volatile or Reference-kind result becomes an error range. Only range arguments
        /// widen the grid, to their largest row and column counts, and are marked IsCalculated.
        /// Scalar arguments leave the grid at 1×1.
        /// </summary>
        private ArgumentList PrepareArguments(EvalContext context, out int ida, out int idb)
        {
            ida = 1;
            idb = 1;
            var la = new List<Argument>();
            foreach (var arg in this.Arguments.Items)
            {
                if (arg == null) { la.Add(null); continue; }
                context.ResetError();
                CalcReferenceBase arg2 = arg.Evaluate(context);
                // An error that comes with any other kind of result keeps that result, so the
                // error stays with the value instead of replacing it.
                if (context.Error != CalcError.None && (arg2 == null || arg2.IsVolatile || arg2.RefKind == ReferenceKind2.Reference))
                {
                    CalcRange range = new CalcRange(context.Context, true);
                    range.OnError(context.Error);
                    la.Add(new ReferenceArgument(range));
                }
                else
                {
                    if (arg2 == null) la.Add(new EmptyArgument());
                    else
                    {
                        if (arg.IsRange) { arg2.IsCalculated = true; if (ida < arg2.RowCount) ida = arg2.RowCount; if (idb < arg2.ColumnCount) idb = arg2.ColumnCount; }
                        la.Add(new ReferenceArgument(arg2));
                    }
                }
            }

            context.ResetError();
            // The error is cleared so that per-cell evaluation does not start with an error left
            // over from evaluating the arguments.
            return new ArgumentList(this.Context, la) { IsDirty = true };
        }

        /// <summary>
        /// Merges a grid of per-cell references into one matrix. A 1×1 grid is converted directly.
        /// A single row grows to its tallest entry, and a single column grows to its widest entry.
        /// Example: row results of 3×1 and 1×1 give a 3×2 matrix. Cell [2,1] calls
        /// GetBroadcastValue on the 1×1 result with (2,1), and both indexes fall back to 0, so that
        /// value repeats down the column.
        /// </summary>
        private static CellMatrix CombineResults(CalcReferenceBase[,] results)
        {
            int rows = results.GetLength(0);
            int columns = results.GetLength(1);
            var cr = CalcError.None;
            if (rows == 1 && columns == 1)
            {
                return ValueConversion.ToArrayWithError(results[0, 0], ref cr);
            }
            else if (rows == 1)
            {
                for (int ii = 0; ii < columns; ii++)
                {
                    // Like the column case, a null entry is skipped here.
                    if (results[0, ii] != null && rows < results[0, ii].RowCount) rows = results[0, ii].RowCount;
                }
                CellMatrix rrq = new CellMatrix(rows, columns);
                for (int ii = 0; ii < rows; ii++)
                {

                    for (int iii = 0; iii < columns; iii++)
                    {
                        rrq[ii, iii] = FunctionCall.GetBroadcastValue(results[0, iii], ii, iii);
                    }
                }
                return rrq;
            }
            else if (columns == 1)
            {
                for (int ii = 0; ii < rows; ii++)
                {
                    if (results[ii, 0] != null && columns < results[ii, 0].ColumnCount) columns = results[ii, 0].ColumnCount;
                }
                CellMatrix rrq = new CellMatrix(rows, columns);
                for (int ii = 0; ii < rows; ii++)
                {

                    for (int iii = 0; iii < columns; iii++)
                    {
                        rrq[ii, iii] = FunctionCall.GetBroadcastValue(results[ii, 0], ii, iii);
                    }
                }
                return rrq;
            }
            else
            {
                // With several rows and columns, each cell takes the element at its own position
                // from its own reference, under the same broadcast rules.
                CellMatrix rrq = new CellMatrix(rows, columns);
                for (int ii = 0; ii < rows; ii++)
                {
                    for (int iii = 0; iii < columns; iii++)
                    {
                        rrq[ii, iii] = FunctionCall.GetBroadcastValue(results[ii, iii], ii, iii);
                    }
                }
                return rrq;
            }
        }

        /// <summary>
        /// A null reference gives a default value. An index past a dimension of size 1 falls back
        /// to 0, so a single value repeats. An index past a dimension larger than 1 gives #N/A.
        /// Example: a 2×1 reference asked for row 3 returns #N/A, while a 1×1 reference returns its
        /// only cell at any position.
        /// </summary>
        private static CalcValue GetBroadcastValue(CalcReferenceBase rv, int x, int i)
        {
            if (rv == null) return default(CalcValue);
            int xnum = rv.RowCount;
            int ynum = rv.ColumnCount;
            if (x >= xnum)
            {
                if (xnum > 1) return new CalcValue() { ErrorValue = CalcError.NA };
                x = 0;
            }
            if (i >= ynum)
            {
                if (ynum > 1) return new CalcValue() { ErrorValue = CalcError.NA };
                i = 0;
            }
            return rv.GetCell(x, i);
        }

        /// <summary>
        /// Per-instance caches, filled only when IsValueOnly is true. cachedError is shared by all
        /// the typed caches and holds the error from the most recent evaluation that cached.
        /// </summary>
        CalcError cachedError = CalcError.None;

        bool hasCachedResult = false;
        CalcReferenceBase cachedResult = null;

        bool hasCachedValue = false;
        CalcValue cachedValue = new CalcValue();

        bool hasCachedNumber = false;
        double cachedNumber = 0d;

        bool hasCachedText = false;
        string cachedText = "";

        bool hasCachedLogical = false;
        bool cachedLogical = false;

        /// <summary>
        /// Each typed evaluator below follows the same order: cached result, deep-stack guard,
        /// special functions, then node caching or a direct call. This reference version alone also
        /// takes the array path when Cache is not Single. Any error left in the context after the
        /// ordinary path replaces the result with an error range.
        /// </summary>
        public override CalcReferenceBase Evaluate(EvalContext context)
        {
            if (this.hasCachedResult)
            {
                context.Error = this.cachedError;
                return this.cachedResult;
            }
            else if (context.IsDeepStack)
            {
                CalcRange range = new CalcRange(context.Context, true);
                range.OnError(CalcError.Num);
                return range;
            }

            CalcReferenceBase rrx1;
            if (this.Cache != ArrayKind.Single)
            {
                rrx1 = this.EvaluateArrayFormula(context);
            }
            else if (this.Function is LambdaFunction)
            {
                rrx1 = this.EvaluateLambda(context);
            }
            else if (this.Function is Functions.IsOmittedFunction)
            {
                rrx1 = this.EvaluateIsOmitted(context);
            }
            else
            {

                if (context.CurrentResult is CalculationTarget target)
                {
                    rrx1 = this.EvaluateCached<CalcReferenceBase>(context, target);
                }
                else
                {
                    rrx1 = this.Function.EvaluateResult(context, this.Arguments);
                }
                // A Lambda-kind result carries its entry table. This call's pending argument lists
                // are pushed onto it, and it is evaluated at once, so the caller gets a value
                // instead of the lambda.
                if (rrx1 != null && rrx1.RefKind == ReferenceKind2.Lambda)
                {
                    FormulaUtil.PushAll(rrx1.EntryTable.Results, this.Results);
                    rrx1 = rrx1.EntryTable.Evaluate(context);
                }
                if (context.Error != CalcError.None)
                {
                    rrx1 = new CalcRange(this.Host, true);
                    rrx1.OnError(context.Error);
                }
            }
            if (this.IsValueOnly)
            {
                this.cachedError = context.Error;
                this.cachedResult = rrx1;
                this.hasCachedResult = true;
            }
            return rrx1;
        }

        /// <summary>
        /// Results is a stack of argument lists for pending invocations, rebuilt from SavedResults
        /// whenever any are saved. With no list pending, it returns a Lambda-kind range whose
        /// EntryTable is this call, which is the uncalled lambda as a value. Otherwise the top list
        /// is invoked and popped. If lists remain and the result is itself a lambda, they move to
        /// that lambda, which is then evaluated.
        /// </summary>
        private CalcReferenceBase EvaluateLambda(EvalContext context)
        {
            if (this.SavedResults != null && this.SavedResults.Count > 0) this.Results = new Stack<ArgumentReader>(this.SavedResults);

            CalcReferenceBase rr;
            if (this.Results.Count > 0)
            {
                ArgumentList ks = (ArgumentList)this.Results.Peek();
                rr = this.Function.EvaluateResult(context, ks);
                this.Results.Pop();
            }
            else
            {
                rr = new CalcRange(this.Host, true);
                rr.EntryTable = this;
                return rr;
            }
            if (this.Results.Count > 0)
            {

                if (rr.RefKind == ReferenceKind2.Lambda)
                {
                    FormulaUtil.PushAll(rr.EntryTable.Results, this.Results);
                    // After the move this call has no pending lists left, so a later evaluation
                    // starts from SavedResults again.
                    this.Results.Clear();
                    return rr.EntryTable.Evaluate(context);
                }
                else return rr;
            }
            else if (rr.RefKind == ReferenceKind2.Lambda)
            {
                return rr.EntryTable.Evaluate(context);
            }
            return rr;
        }

        /// <summary>
        /// Needs exactly one argument; zero or several give a reset range. With one argument the
        /// result is false unless the argument list is a List and its first item is a named
        /// reference whose upper-cased name IsBlankName reports as blank.
        /// </summary>
        private CalcReferenceBase EvaluateIsOmitted(EvalContext context)
        {
            CalcReferenceBase rr;
            int ac = this.Arguments.Count;
            if (ac == 0 || ac > 1)
            {
                rr = new CalcRange(context.Context, true);
                rr.OnReset();

            }
            else
            {
                rr = new CalcRange(context.Context, true);

                rr.OnLogical(false);

                if (this.Arguments.Items is List<Argument> kts && kts[0] is NamedReference named)
                {
                    rr.OnLogical(context.IsBlankName(named.Name.ToUpper(context.Sheet.Workbook.Culture.cc)));
                }
            }
            return rr;
        }

        /// <summary>
        /// Unlike Evaluate, Cache is not checked here, and a lambda still unapplied after
        /// EvaluateLambda yields #VALUE with a default value. A deep stack sets #NUM and returns
        /// the value of a #NUM range.
        /// </summary>
        public override CalcValue EvaluateValue(EvalContext context)
        {
            if (this.hasCachedValue)
            {
                context.Error = this.cachedError;
                return this.cachedValue;
            }
            else if (context.IsDeepStack)
            {
                CalcRange range = new CalcRange(context.Context, true);
                range.OnError(CalcError.Num);
                context.Error = CalcError.Num;
                return range.Evaluate(context);
            }
            CalcValue rr;

            if (this.Function is LambdaFunction)
            {

                CalcReferenceBase rvH = this.EvaluateLambda(context);
                if (rvH.RefKind == ReferenceKind2.Lambda)
                {
                    context.Error = CalcError.Value;
                    rr = default(CalcValue);
                }
                else
                {
                    rr = rvH.Evaluate(context);
                }
            }
            else if (this.Function is Functions.IsOmittedFunction)
            {
                rr = this.EvaluateIsOmitted(context).Evaluate(context);
            }
            else
            {
                if (context.CurrentResult is CalculationTarget target)
                {
                    rr = this.EvaluateCached<CalcValue>(context, target);
                }
                else
                {
                    rr = this.Function.EvaluateSafeValue(context, this.Arguments);
                }
            }

            if (this.IsValueOnly)
            {
                this.cachedError = context.Error;
                this.cachedValue = rr;
                this.hasCachedValue = true;
            }
            return rr;
        }
        /// <summary>
        /// A deep stack returns 0 with #NUM, and an unapplied lambda returns 0 with #VALUE.
        /// </summary>
        public override double EvaluateNumber(EvalContext context)
        {
            if (this.hasCachedNumber)
            {
                context.Error = this.cachedError;
                return this.cachedNumber;
            }
            else if (context.IsDeepStack)
            {
                context.Error = CalcError.Num;
                return 0d;
            }
            double rr;

            if (this.Function is LambdaFunction)
            {

                CalcReferenceBase rvH = this.EvaluateLambda(context);
                if (rvH.RefKind == ReferenceKind2.Lambda)
                {
                    context.Error = CalcError.Value;
                    rr = 0;
                }
                else
                {
                    rr = rvH.EvaluateNumber(context);
                }
            }
            else if (this.Function is Functions.IsOmittedFunction)
            {
                rr = this.EvaluateIsOmitted(context).EvaluateNumber(context);
            }
            else
            {
                if (context.CurrentResult is CalculationTarget target)
                {

                    rr = this.EvaluateCached<double>(context, target);
                }
                else
                {
                    rr = this.Function.EvaluateSafeNumber(context, this.Arguments);
                }
            }

            if (this.IsValueOnly)
            {
                this.cachedError = context.Error;
                this.cachedNumber = rr;
                this.hasCachedNumber = true;
            }
            return rr;
        }

        /// <summary>
        /// Finds this call's node the same way NamedReference.Evaluate does. A Valid node returns
        /// its cached value and error. A Dirty, ChildReady or missing node is computed. A node in
        /// any other state returns the conversion of an empty CalcRange.
        /// </summary>
        private T EvaluateCached<T>(EvalContext context, CalculationTarget target)
        {

            var cur = target.SecondaryResult;
            CalcNode2 vn = null;

            if (cur != null)
            {
                vn = cur.FindChild(this);
            }
            else vn = target.Result;

            if (vn != null)
            {
                if (vn.IsValid)
                {

                    context.Error = vn.Error;
                    return ConvertResult<T>(vn.Value, context);
                }
                else if (vn.IsDirty || vn.IsChildReady)
                {
                    return EvaluateNode<T>(context, target, cur, vn);
                }
            }
            else
            {
                return EvaluateNode<T>(context, target, cur, vn);
            }
            return ConvertResult<T>(new CalcRange(context.Context, true), context);
        }
        /// <summary>
        /// A new node is created under dependee or at the root, marked Dirty and computed. For an
        /// async function, a ChildReady node first re-evaluates its Dirty or ChildReady children
        /// with itself as parent. The node is recomputed only if that leaves it Dirty; otherwise an
        /// empty result is returned while it waits. All other cases compute directly.
        /// </summary>
        private T EvaluateNode<T>(EvalContext context, CalculationTarget target, CalcNode2 dependee, CalcNode2 node)
        {
            if (node == null)
            {

                node = new CalcNode2(target);
                node.Formula = this;
                if (dependee != null) dependee.AddChild(node);
                else target.Result = node;

                node.SetState(CalcFlags.Dirty);

                return ComputeNode<T>(context, target, dependee, node);
            }
            else if (node.IsChildReady)
            {

                if (Function.IsAsync)
                {

                    target.SecondaryResult = node;
                    foreach (var child in node.Children)
                    {
                        if (child.IsDirty || child.IsChildReady)
                        {
                            EvaluateNode<T>(context, target, node, child);

                        }
                    }
                    target.SecondaryResult = dependee;
                    if (node.IsDirty)
                    {
                        return EvaluateNode<T>(context, target, dependee, node);
                    }
                    else return ConvertResult<T>(new CalcRange(context.Context, true), context);
                }
                else
                {
                    return ComputeNode<T>(context, target, dependee, node);
                }
            }
            return ComputeNode<T>(context, target, dependee, node);
        }

        /// <summary>
        /// With the node as current parent, an async function gets a CompletionCallback that
        /// records the result later. A synchronous result is recorded as the node's value and error
        /// only when the state is exactly Dirty and every child is Valid. The converted result is
        /// returned either way, and the parent is restored.
        /// </summary>
        private T ComputeNode<T>(EvalContext context, CalculationTarget target, CalcNode2 dependee, CalcNode2 node)
        {
            target.SecondaryResult = node;
            CalcReferenceBase rr = null;

            if (Function.IsAsync)
            {
                rr = this.Function.EvaluateWithContext(context, this.Arguments, new CompletionCallback(node));
            }
            else
            {

                rr = this.Function.EvaluateResult(context, this.Arguments);
                // A node with extra flags or unfinished children stays unrecorded, so a later pass
                // evaluates it again.
                if (node.State == CalcFlags.Dirty)
                {
                    bool r = true;
                    if (node.Children != null)
                    {
                        foreach (var arg in node.Children)
                        {
                            if (!arg.IsValid)
                            {
                                r = false;
                                break;
                            }
                        }
                    }
                    if (r)
                    {
                        node.Value = rr;
                        node.Error = context.Error;
                        node.SetState(CalcFlags.Valid);
                    }
                }
            }
            target.SecondaryResult = dependee;
            return ConvertResult<T>(rr, context);
        }

        /// <summary>
        /// Converts a reference to the requested result type with that type's evaluator. A null
        /// reference gives default(T): 0, null, false or an empty CalcValue. Any type other than
        /// double, string, bool, CalcValue or CalcReferenceBase throws NotSupportedException.
        /// </summary>
        internal static T ConvertResult<T>(CalcReferenceBase rx, EvalContext context)
        {
            if (rx == null)
            {
                return default(T);
            }
            else if (typeof(T) == typeof(double))
            {
                // The cast goes through object because T is only known at runtime to be double.
                var tPos = (T)(object)rx.EvaluateNumber(context);
                return tPos;
            }
            else if (typeof(T) == typeof(string))
            {
                var tPos = (T)(object)rx.EvaluateText(context);
                return tPos;
            }
            else if (typeof(T) == typeof(bool))
            {
                var tPos = (T)(object)rx.EvaluateBool(context);
                return tPos;
            }
            else if (typeof(T) == typeof(CalcValue))
            {
                var tPos = (T)(object)rx.Evaluate(context);
                return tPos;
            }
            else if (typeof(T) == typeof(CalcReferenceBase))
            {
                var tPos = (T)(object)rx;
                return tPos;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// A deep stack returns an empty string with #NUM, and an unapplied lambda returns an empty
        /// string with #VALUE.
        /// </summary>
        public override string EvaluateText(EvalContext context)
        {
            if (this.hasCachedText)
            {
                context.Error = this.cachedError;
                return this.cachedText;
            }
            else if (context.IsDeepStack)
            {
                context.Error = CalcError.Num;
                return "";
            }
            string rr;

            if (this.Function is LambdaFunction)
            {
                CalcReferenceBase rvH = this.EvaluateLambda(context);
                if (rvH.RefKind == ReferenceKind2.Lambda)
                {
                    context.Error = CalcError.Value;
                    rr = string.Empty;
                }
                else
                {
                    rr = rvH.EvaluateText(context);
                }
            }
            else if (this.Function is Functions.IsOmittedFunction)
            {
                rr = this.EvaluateIsOmitted(context).EvaluateText(context);
            }
            else
            {
                if (context.CurrentResult is CalculationTarget target)
                {

                    rr = this.EvaluateCached<string>(context, target);
                }
                else
                {
                    rr = this.Function.EvaluateText(context, this.Arguments);
                }
            }

            if (this.IsValueOnly)
            {
                this.cachedError = context.Error;
                this.cachedText = rr;
                this.hasCachedText = true;
            }
            return rr;
        }
        /// <summary>
        /// A deep stack returns false with #NUM, and an unapplied lambda returns false with #VALUE.
        /// </summary>
        public override bool EvaluateLogical(EvalContext context)
        {
            if (this.hasCachedLogical)
            {
                context.Error = this.cachedError;
                return this.cachedLogical;
            }
            else if (context.IsDeepStack)
            {
                context.Error = CalcError.Num;
                return false;
            }
            bool rr;

            if (this.Function is LambdaFunction)
            {
                CalcReferenceBase rvH = this.EvaluateLambda(context);
                if (rvH.RefKind == ReferenceKind2.Lambda)
                {
                    context.Error = CalcError.Value;
                    rr = false;
                }
                else
                {
                    rr = rvH.EvaluateBool(context);
                }
            }
            else if (this.Function is Functions.IsOmittedFunction)
            {
                rr = this.EvaluateIsOmitted(context).EvaluateBool(context);
            }
            else
            {
                if (context.CurrentResult is CalculationTarget target)
                {
                    rr = this.EvaluateCached<bool>(context, target);
                }
                else
                {
                    rr = this.Function.EvaluateLogical(context, this.Arguments);
                }
            }

            if (this.IsValueOnly)
            {
                this.cachedError = context.Error;
                this.cachedLogical = rr;
                this.hasCachedLogical = true;
            }
            return rr;
        }

        /// <summary>
        /// Connects an async function's completion to its node, locking on node.Engine so state
        /// changes do not interleave with other completions on that engine. It reports itself
        /// enabled while the node is Dirty.
        /// </summary>
        private sealed class CompletionCallback : CalcCallback
        {
            private readonly CalcNode2 node;

            public bool IsEnabled { get { return node.IsDirty; } }

            public CompletionCallback(CalcNode2 node)
            {
                this.node = node;
            }

            /// <summary>
            /// A node in array mode returns to ArrayDirty, so EvaluateArrayNode picks up Value as
            /// the current cell's result; any other node becomes Valid. Children are cleared in
            /// both cases.
            /// </summary>
            public void OnCalculated(CalcReferenceBase result)
            {
                lock (node.Engine)
                {
                    node.Value = result;
                    if ((node.State & CalcFlags.ArrayDirty) == CalcFlags.ArrayDirty)
                    {
                        node.SetState(CalcFlags.ArrayDirty);
                    }
                    else node.SetState(CalcFlags.Valid);
                    node.Children.Clear();
                }
            }

            public void OnCompleted()
            {
                lock (node.Engine)
                {
                    // Adds WaitFunction and keeps the node's other flags.
                    node.SetState(node.State | CalcFlags.WaitFunction);
                }
            }
        }

        /// <summary>
        /// For a LAMBDA call this is the number of parameter names; every other function reports 0.
        /// </summary>
        public override int ArgumentCount
        {
            get
            {
                var lambda = this.Function as LambdaFunction;
                if (lambda != null) return lambda.ParameterNames2.Count;
                return 0;
            }
        }
    }

    /// <summary>
    /// Function named LAMBDA. Every argument before the last gives a parameter name through
    /// NamedReference.Name. The last argument is the body, whose context is set to the defining
    /// context. The lambda is volatile when its body calls a volatile function.
    /// </summary>
    internal class LambdaFunction : FormulaFunction
    {
        public override bool IsAsync => false;

        private readonly Argument body;
        private List<string> parameterNames;
        private readonly CalcContext scope;
        internal List<string> ParameterNames2
        {
            get
            {
                if (this.parameterNames == null) this.parameterNames = new List<string>();
                return this.parameterNames;
            }
        }
        public LambdaFunction(CalcContext context, List<Argument> arguments)
            : base(new[] { "LAMBDA" })
        {
            this.ResultFormat = ArrayFormulaFlags.CalclateAsArrayInArrayFormula;
            this.IsRangeResult = true;
            this.scope = context;
            this.body = arguments.Last();
            this.body.Context = context;
            for (int i = 0; i < arguments.Count - 1; i++)
            {
                var arg = arguments[i];
                this.ParameterNames2.Add((arg as NamedReference).Name);
            }
            if (this.body is FunctionCall call) this.IsVolatile2 = call.Function.IsVolatile2;
        }
        public override bool EvaluateLogical(EvalContext context, ArgumentReader reader)
        {
            return this.Invoke(context, reader).EvaluateBool(context);
        }
        public override string EvaluateText(EvalContext context, ArgumentReader reader)
        {
            return this.Invoke(context, reader).EvaluateText(context);
        }
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader reader)
        {
            return this.Invoke(context, reader);
        }
        protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
        {
            return this.Invoke(context, reader).Evaluate(context);
        }
        protected override double EvaluateNumber(EvalContext context, ArgumentReader reader)
        {
            return this.Invoke(context, reader).EvaluateNumber(context);
        }

        /// <summary>
        /// Every typed evaluator goes through this method. A wrong argument count gives #VALUE; for
        /// example, a two-parameter lambda called with one argument. Each argument is evaluated in
        /// order and bound under its upper-cased parameter name in a new scope. Parameter names
        /// that differ only by case make Dictionary.Add throw. If the body is another lambda call,
        /// it returns a Lambda-kind range and leaves the scope pushed, with ScopeDepth raised.
        /// </summary>
        private CalcReferenceBase Invoke(EvalContext context, ArgumentReader reader)
        {
            var uv = this.body;

            if (reader.Count != this.ParameterNames2.Count)
            {
                context.Error = CalcError.Value;
                var errorRange = new CalcRange(reader.Host, true);
                errorRange.OnError(context.Error);
                return errorRange;
            }
            Dictionary<string, CalcReferenceBase> rv = new Dictionary<string, CalcReferenceBase>();
            for (int i = 0; i < this.ParameterNames2.Count; i++)
            {
                var vn = this.ParameterNames2[i];
                var rvc = reader.EvaluateAt(context, i);
                rv.Add(vn.ToUpper(context.Sheet.Workbook.Culture.cc), rvc);
            }
            context.PushScope(rv);
            if (uv is FunctionCall call && call.Function is LambdaFunction)
            {
                context.ScopeDepth++;
                return new CalcRange(context.Context, true) { EntryTable = uv };
            }
            // Otherwise the body is evaluated inside the scope, which is then popped before the
            // scopes are unwound.
            CalcReferenceBase rr = uv.Evaluate(context);
            context.PopScope();
            context.UnwindScopes();
            return rr;
        }
    }

    //Let関数
    internal class LetFunction : FormulaFunction
    {
        public override bool IsAsync => false;

        private Argument body;
        /// <summary>
        /// One dictionary per instance, cleared at every bind and pushed as the scope for LET's
        /// names.
        /// </summary>
        private Dictionary<string, CalcReferenceBase> variables;
        private readonly CalcContext scope;
        internal Dictionary<string, CalcReferenceBase> Variables
        {
            get
            {
                if (this.variables == null) this.variables = new Dictionary<string, CalcReferenceBase>();
                return this.variables;
            }
        }

        /// <summary>
        /// Unlike LAMBDA, the body is not known until evaluation; BindVariables takes it from the
        /// last argument each time.
        /// </summary>
        public LetFunction(CalcContext context)
            : base(new[] { "LET" })
        {
            this.ResultFormat = ArrayFormulaFlags.CalclateAsArrayInArrayFormula;
            this.IsRangeResult = true;
            this.scope = context;
        }
        /// <summary>
        /// Each typed evaluator binds the names, evaluates the body with the matching typed method,
        /// and pops the scope that BindVariables pushed.
        /// </summary>
        public override bool EvaluateLogical(EvalContext context, ArgumentReader reader)
        {
            this.BindVariables(context, reader);
            bool jk = this.body.EvaluateLogical(context);
            context.PopScope();
            return jk;
        }
        public override string EvaluateText(EvalContext context, ArgumentReader reader)
        {
            this.BindVariables(context, reader);
            string jk = this.body.EvaluateText(context);
            context.PopScope();
            return jk;
        }
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader reader)
        {
            this.BindVariables(context, reader);
            CalcReferenceBase jk = this.body.Evaluate(context);
            context.PopScope();
            return jk;
        }
        protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
        {
            this.BindVariables(context, reader);
            CalcValue jk = this.body.EvaluateValue(context);
            context.PopScope();
            return jk;
        }
        protected override double EvaluateNumber(EvalContext context, ArgumentReader reader)
        {
            this.BindVariables(context, reader);
            double jk = this.body.EvaluateNumber(context);
            context.PopScope();
            return jk;
        }

        /// <summary>
        /// The arguments are name/value pairs followed by the body, and the reader must be an
        /// ArgumentList. Variables is pushed as a scope before any value is evaluated and is filled
        /// in order, so each earlier name is in the scope while the next value is evaluated.
        /// Example: LET(x,1,y,x+1,y*2) has five items, binds x at i=0 and y at i=2, and the body is
        /// y*2.
        /// </summary>
        private void BindVariables(EvalContext context, ArgumentReader reader)
        {
            this.Variables.Clear();
            var l1 = new List<Argument>((reader as ArgumentList).Items);
            this.body = l1[l1.Count - 1];
            this.body.Context = this.scope;
            context.PushScope(this.Variables);
            for (int i = 0; i < l1.Count - 2; i += 2)
            {
                var nm = (l1[i] as NamedReference).Name;
                CalcReferenceBase rr;
                // A missing value binds a reset range. Names that differ only by case make
                // Dictionary.Add throw.
                if (l1[i + 1] == null) { rr = new CalcRange(context.Context, true); rr.OnReset(); }
                else rr = l1[i + 1].Evaluate(context);
                this.Variables.Add(nm.ToUpper(context.Sheet.Workbook.Culture.cc), rr);
            }
        }
    }
}
