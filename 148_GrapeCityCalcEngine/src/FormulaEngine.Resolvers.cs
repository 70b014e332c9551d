/*
 * Wraps range expressions in trim-reference nodes, keeps the parser's separator characters in step
 * with a culture through a nesting counter, and turns expression trees back into text through one
 * reused StringBuilder. It also keeps three growable, duplicate-free arrays of symbol, function
 * and operator resolvers, each with a count and a flag that says whether any are registered. Most
 * lookups walk a resolver array in insertion order and return the first non-null answer, with a
 * shortcut when exactly one resolver is registered. Function lookup asks the function resolvers
 * first, then the language package and the built-in table, and ends with an unknown-function
 * placeholder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The FormulaEngine class parses string into ExpressionTree.
    /// FormulaExpression class and its derived classes represent the nodes of an ExpressionTree.
    /// </summary>
    public partial class FormulaEngine
    {
        #region partial methods
        /// <summary>
        /// Maps the token subtype to the matching expression type; any subtype other than leading
        /// or trailing falls through to TrimRefsAll.
        /// </summary>
        private Expression CreateTrimRefs(Expression a, TokenSubType trimType)
        {
            var type =
                trimType == TokenSubType.TrimRefsLeading ? ExpressionTypes.TrimRefsLeading :
                trimType == TokenSubType.TrimRefsTrailing ? ExpressionTypes.TrimRefsTrailing :
                ExpressionTypes.TrimRefsAll;
            return GetTrimRefs(a, type);
        }

        /// <summary>
        /// A source operator or range reference becomes the single operand, with null as the
        /// second. Any other node is taken apart, so it must have at least two children; children 0
        /// and 1 become the two operands of the trim node.
        /// </summary>
        internal static Expression GetTrimRefs(Expression rangeOpExpr, ExpressionTypes exprType)
        {
            var oldType = rangeOpExpr._exprType;
            if(oldType == ExpressionTypes.SourceOperator || oldType == ExpressionTypes.RangeReference)
                return new TrimRefsOperatorExpression(rangeOpExpr, null, exprType);

            return new TrimRefsOperatorExpression(rangeOpExpr.GetExpression(0), rangeOpExpr.GetExpression(1), exprType);
        }

        /// <summary>
        /// Accepts a chain of nested parentheses of any depth.
        /// </summary>
        private bool IsPhysicalRange(Expression a)
        {
            while(true)
            {
                switch(a._exprType)
                {
                    case ExpressionTypes.Parentheses:
                        // Unwraps one parenthesis level and re-checks the inner node, so three
                        // nested pairs take three passes before the type test.
                        a = ((ParenthesesExpression)a)._expr;
                        continue;
                    case ExpressionTypes.RangeReference:
                    // Only these three node kinds count as a physical range; every other kind,
                    // including a function call that might return a range, gives false.
                    case ExpressionTypes.SourceOperator:
                    case ExpressionTypes.CellCoverReference:
                        return true;
                    default:
                        return false;
                }
            }
        }

        //--Parse--

        //Judge express contains word only
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private bool IsValidNameToCreate(string symbol)
        {
            // Accepts one to three ASCII letters, case-folded by OR-ing 0x20. The first letter
            // must fall in a..x and any later letter in a..z. For example "AB" folds to 'a','b'
            // and passes, "Y" folds to 'y', which is past 'x', and fails, and "A1" fails on '1'.
            // Any other length returns false.
            switch(symbol.Length)
            {
                case 1:
                    if(('a' <= (symbol[0] | 0x20) && (symbol[0] | 0x20) <= 'x')
                    )
                        return true;
                    break;
                case 2:
                    if(('a' <= (symbol[0] | 0x20) && (symbol[0] | 0x20) <= 'x')
                    && ('a' <= (symbol[1] | 0x20) && (symbol[1] | 0x20) <= 'z')
                    )
                        return true;
                    break;
                case 3:
                    if(('a' <= (symbol[0] | 0x20) && (symbol[0] | 0x20) <= 'x')
                    && ('a' <= (symbol[1] | 0x20) && (symbol[1] | 0x20) <= 'z')
                    && ('a' <= (symbol[2] | 0x20) && (symbol[2] | 0x20) <= 'z')
                    )
                        return true;
                    break;
            }
            return false;
        }

        #endregion

        #region Culture

        void SetCulture(CultureInfo culture)
        {
            _culture = culture;
            // Defaults are ',' between columns and ';' between rows. Only the first character of
            // each culture string is used.
            _columnSeparator = ',';
            _rowSeparator = ';';
            _decimalSeparator = culture.NumberFormat.NumberDecimalSeparator[0];
            _listSeparator = culture.TextInfo.ListSeparator[0];
            // A comma decimal separator would clash with comma delimiters. In that case the list
            // separator moves to ';' if it was ',', and the column separator becomes a backslash.
            // A culture with decimal ',' and list ';' thus ends with list ';' and column '\'.
            if(_decimalSeparator == ',')
            {
                if(_listSeparator == ',')
                    _listSeparator = ';';

                _columnSeparator = '\\';
            }
        }

        /// <summary>
        /// Stores the CultureInfo and set separators from it.
        /// </summary>
        /// <param name="culture"></param>
        public void SetExplicitCulture(CultureInfo culture)
        {
            // The counter tracks nesting, so only the outermost call saves the culture in effect.
            // Each call must be paired with RestoreDefaultCulture.
            if(_g == 0)
                _defaultCulture = _culture;

            _g++;

            SetCulture(culture);
        }

        /// <summary>
        /// Restore the culture which set before SetExplicitCulture called.
        /// </summary>
        public void RestoreDefaultCulture()
        {
            // Only the call that brings the counter back to zero restores the saved culture. After
            // Set(A), Set(B), Restore, the engine still uses B; the second Restore returns to the
            // culture saved before A.
            if(--_g == 0)
            {
                SetCulture(_defaultCulture);
                _defaultCulture = null;
            }
        }
        #endregion //Culture

        #region Unparse

        /// <summary>
        /// Restores the expression to a LiteralExpression string.
        /// </summary>
        /// <param name="contextSource">The current <see cref="IReferenceSource"/></param>
        /// <param name="contextRow"></param>
        /// <param name="contextColumn"></param>
        /// <param name="expr"></param>
        /// <returns>A LiteralExpression string.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Unparse(IReferenceSource contextSource, int contextRow, int contextColumn, Expression expr)
        {
            // Sets the source, row and column context before writing the expression and clears it
            // afterwards, so references are written for that context.
            EnterContext(contextSource, contextRow, contextColumn);
            string s = Unparse(expr);
            ExitContext();
            return s;
        }

        /// <summary>
        /// Restores the expression to a LiteralExpression string.
        /// </summary>
        /// <param name="expr"></param>
        /// <returns>A LiteralExpression string.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Unparse(Expression expr)
        {
            // The builder is shared between calls. It is emptied after its text is read so the
            // next unparse starts from an empty buffer.
            StringBuilder sb = _h;
            expr.Unparse(this, sb);

            string s = sb.ToString();
            sb.Length = 0;
            return s;
        }

        /// <summary>
        /// Parses the formula and, on success, has the tree rebuild itself with indentation within
        /// maxWidth, measuring text through measureTextFunc, then unparses the result. If parsing
        /// fails or yields no expression, the formula comes back unchanged. Only input beginning
        /// with '=' gets the indented text back, with '=' put in front again; any other input
        /// returns the original string.
        /// </summary>
        public string AutoIndent(string formula, int maxWidth, Func<string, int> measureTextFunc, int formatWidthLimit, int indentSize = 1)
        {
            bool result = Parse(formula, out Expression expr, true);
            if(result && expr != null)
            {
                // Starts with room for five indent levels; the array is passed by ref, so the
                // indenting code may swap in a larger one.
                var indentChars = new string[indentSize * 5];
                bool isFormula = formula.StartsWith("=");
                var indentedExpr = expr.AutoIndent(this, measureTextFunc, ref indentChars, indentSize, 0, maxWidth, formatWidthLimit);
                // Clears the root's leading whitespace so the indented text does not begin with
                // blanks.
                indentedExpr._prefixWhitespace = null;
                var str = Unparse(indentedExpr);
                if(isFormula)
                    return "=" + str;
            }
            return formula;
        }

        /// <summary>
        /// Restores the expression to a LiteralExpression string and retrieve the char array for it.
        /// </summary>
        /// <param name="expr"></param>
        /// <param name="data">The char array containing the LiteralExpression string.</param>
        /// <returns>The number of charactors written into the char array.</returns>
        internal int Unparse(Expression expr, ref char[] data)
        {
            StringBuilder buf = _h;
            expr.Unparse(this, buf);

            int len = buf.Length;
            // Grows to at least the needed length, doubling when that is larger. A 16-char array
            // needing 20 becomes 32; needing 40 it becomes 40.
            if(data.Length < len)
                Array.Resize(ref data, Math.Max(len, data.Length << 1));
            buf.CopyTo(0, data, 0, len);
            // Empties the shared builder for the next call; the returned count, not data.Length,
            // marks where the text ends.
            buf.Length = 0;
            return len;
        }

        /// <summary>
        /// Overridable hooks; the base gives the source's own Name and no active reference source.
        /// </summary>
        internal virtual string GetReferenceSourceName(IReferenceSource constantValue)
        {
            return constantValue.Name;
        }

        internal virtual ReferenceSourceExpression CreateActiveReferenceSource(Expression expr)
        {
            return null;
        }
        #endregion

        #region Resolvers & Operations

        /// <summary>
        /// The first add creates a one-element array. Later adds skip a resolver already present,
        /// so duplicates never enter. When full, capacity doubles: count 2 in a length-2 array
        /// grows to length 4 before the new entry goes in.
        /// </summary>
        private static void ResolverAdd<T>(ref T[] resolvers, ref int resolverCount, T resolver)
        {
            // first
            if(resolvers == null)
            {
                resolvers = new[] { resolver };
                resolverCount = 1;
                return;
            }

            var i = Array.IndexOf(resolvers, resolver);
            if(i < 0)
            {
                if(resolverCount == resolvers.Length)
                    Array.Resize(ref resolvers, resolverCount << 1);
                resolvers[resolverCount++] = resolver;
            }
        }

        /// <summary>
        /// Removal shifts later entries one slot left and clears the vacated last slot. Removing A
        /// from [A,B,C] gives after = 2, copies B and C down, clears slot 2 and leaves count 2. A
        /// resolver that is not present is ignored.
        /// </summary>
        private static void ResolverRemove<T>(ref T[] resolvers, ref int resolverCount, T resolver)
        {
            if(resolvers != null && resolverCount > 0)
            {
                var i = Array.IndexOf(resolvers, resolver);
                if(i >= 0)
                {
                    var after = resolverCount - i - 1;
                    if(after > 0)
                        Array.Copy(resolvers, i + 1, resolvers, i, after);
                    resolvers[--resolverCount] = default(T);

                    //Set null when count == 0, for Resolve Order performance.
                    if(resolverCount == 0)
                        resolvers = null;
                }
            }
        }

        /// <summary>
        /// Adds the specified Symbol parser to Engine' s list Symbol parser.
        /// </summary>
        /// <param name="resolver"></param>
        [CLSCompliant(false)]
        public void AddResolver(ISymbolResolver resolver)
        {
            // Marks that symbol resolvers exist; the remove method below recomputes the flag from
            // the count. The function and operator pairs follow the same pattern.
            ResolverAdd(ref _l, ref _o, resolver);
            _r = true;
        }

        /// <summary>
        /// Removes the specified Symbol parser from Engine' s list Symbol parser.
        /// </summary>
        /// <param name="resolver"></param>
        [CLSCompliant(false)]
        public void RemoveResolver(ISymbolResolver resolver)
        {
            ResolverRemove(ref _l, ref _o, resolver);
            _r = _o != 0;
        }

        /// <summary>
        /// Adds the specified function parser to Engine' s list function parser.
        /// </summary>
        /// <param name="resolver"></param>
        public void AddResolver(IFunctionResolver resolver)
        {
            ResolverAdd(ref _k, ref _n, resolver);
            _q = true;
        }

        /// <summary>
        /// Removes the specified function parser from Engine' s list function parser.
        /// </summary>
        /// <param name="resolver"></param>
        public void RemoveResolver(IFunctionResolver resolver)
        {
            ResolverRemove(ref _k, ref _n, resolver);
            _q = _n != 0;
        }

        /// <summary>
        /// Adds the specified operator resolver to the list.
        /// </summary>
        /// <param name="resolver"></param>
        public void AddResolver(IOperatorResolver resolver)
        {
            ResolverAdd(ref _m, ref _p, resolver);
            _s = true;
        }

        /// <summary>
        /// Removes the specified operator resolver from the list.
        /// </summary>
        /// <param name="resolver"></param>
        public void RemoveResolver(IOperatorResolver resolver)
        {
            ResolverRemove(ref _m, ref _p, resolver);
            _s = _p != 0;
        }

        [System.Security.SecuritySafeCritical]
        internal virtual unsafe Expression Resolve(char* formula, int index, int length, bool allowCreatingDefinedName)
        {
            // Copies the count and array into locals before calling out. With one resolver its
            // answer is returned directly, even if null; otherwise the first non-null result in
            // registration order wins. No resolvers gives null.
            int curResolverCount = _o;
            if(curResolverCount != 0)
            {
                if(curResolverCount == 1)
                    return _l[0].Resolve(this, formula, index, length);

                Expression expr;
                var resolvers = _l;
                for(var i = 0; i < curResolverCount; i++)
                {
                    if((expr = resolvers[i].Resolve(this, formula, index, length)) != null)
                        return expr;
                }
            }// if(curResolverCount != 0) end
            return null;
        }

        internal virtual Expression Resolve(string symbol, bool allowCreatingDefinedName)
        {
            // Same order and shortcut as the pointer overload, working on a ready-made symbol
            // string.
            int curResolverCount = _o;
            if(curResolverCount != 0)
            {
                if(curResolverCount == 1)
                    return _l[0].Resolve(this, symbol);

                Expression expr;
                var resolvers = _l;
                for(var i = 0; i < curResolverCount; i++)
                {
                    if((expr = resolvers[i].Resolve(this, symbol)) != null)
                        return expr;
                }
            }// if(curResolverCount != 0) end
            return null;
        }

        [System.Security.SecuritySafeCritical]
        internal virtual unsafe Expression GetUndefinedExpression(
            char* formula,
            int length,
            bool forcelyUndefinedExpr = false,
            byte checkingRef = 0 /*bit*/
        )
        {
            // Gated on the symbol-resolver flag rather than the count. The flag is true only while
            // at least one symbol resolver is registered, so the loop is skipped when none are.
            if(_r)
            {
                if(_o == 1)
                    return _l[0].GetUndefinedExpression(this, formula, length);

                for(int i = 0; i < _o; i++)
                {
                    Expression expr;
                    if((expr = _l[i].GetUndefinedExpression(this, formula, length)) != null)
                        return expr;
                }
            }
            return null;
        }

        internal virtual Expression GetUndefinedExpression(string symbol, bool forcelyUndefinedExpr = false)
        {
            if(_r)
            {
                if(_o == 1)
                    return _l[0].GetUndefinedExpression(this, symbol);

                for(int i = 0; i < _o; i++)
                {
                    Expression expr;
                    if((expr = _l[i].GetUndefinedExpression(this, symbol)) != null)
                        return expr;
                }
            }
            return null;
        }

        /// <summary>
        /// Asks each symbol resolver in turn to find a source by path, workbook and worksheet name;
        /// the first non-null source is returned.
        /// </summary>
        internal virtual IReferenceSource ResolveReferenceSource(string path, string workbookName, string worksheetName)
        {
            if(_r)
            {
                if(_o == 1)
                    return _l[0].ResolveReferenceSource(this, path, workbookName, worksheetName);

                for(int i = 0; i < _o; i++)
                {
                    IReferenceSource source;
                    if((source = _l[i].ResolveReferenceSource(this, path, workbookName, worksheetName)) != null)
                        return source;
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup keyed by a book index instead of path and workbook name.
        /// </summary>
        internal virtual IReferenceSource ResolveReferenceSource(int bookIndex, string worksheetName)
        {
            if(_r)
            {
                if(_o == 1)
                    return _l[0].ResolveReferenceSource(this, bookIndex, worksheetName);

                for(int i = 0; i < _o; i++)
                {
                    IReferenceSource source;
                    if((source = _l[i].ResolveReferenceSource(this, bookIndex, worksheetName)) != null)
                        return source;
                }
            }
            return null;
        }

        /// <summary>
        /// Base implementations pass the object through unchanged or report nothing found;
        /// subclasses may override them.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal virtual IStructuredObject ResolveStructuredObject(IStructuredObject structuredObject) { return structuredObject; }

        internal virtual IDefinedName ResolveDefinedName(IDefinedName definedName) { return definedName; }

        [System.Security.SecuritySafeCritical]
        internal virtual unsafe IStructuredObject ResolveStructuredObject(char* formula, int index, int length)
        {
            // Returns the first structured object a symbol resolver recognizes in the formula
            // span, or null.
            if(_r)
            {
                if(_o == 1)
                    return _l[0].ResolveStructuredObject(this, formula, index, length);

                for(int i = 0; i < _o; i++)
                {
                    IStructuredObject temp;
                    if((temp = _l[i].ResolveStructuredObject(this, formula, index, length)) != null)
                        return temp;
                }
            }
            return null;
        }

        internal virtual IDefinedName ResolveDefinedName(string name) { return null; }

        [System.Security.SecuritySafeCritical]
        internal virtual
        IStructuredObject ResolveStructuredObject(string name) { return null; }

        /// <summary>
        /// Cell-position variant of the structured-object lookup, with the same first-non-null
        /// rule.
        /// </summary>
        internal virtual IStructuredObject ResolveStructuredObject(int row, int column)
        {
            if(_r)
            {
                if(_o == 1)
                    return _l[0].ResolveStructuredObject(this, row, column);

                for(int i = 0; i < _o; i++)
                {
                    IStructuredObject temp;
                    if((temp = _l[i].ResolveStructuredObject(this, row, column)) != null)
                        return temp;
                }
            }
            return null;
        }

        /// <summary>
        /// Asks operator resolvers in order to build a node for the operator and its operands. With
        /// none registered it returns null.
        /// </summary>
        private Expression ResolveOperation(OperatorType operatorType, Expression exprA, Expression exprB)
        {
            if(_p == 1)
                return _m[0].Resolve(this, operatorType, exprA, exprB);
            if(_p > 0)
            {
                Expression expr;
                for(var i = 0; i < _p; i++)
                {
                    if((expr = _m[i].Resolve(this, operatorType, exprA, exprB)) != null)
                        return expr;
                }
            }
            return null;
        }

        /// <summary>
        /// Function resolvers take priority in registration order; only when all return null does
        /// the built-in lookup run.
        /// </summary>
        internal Function ResolveFunctionByResolvers(string name)
        {
            for(int i = 0; i < _n; i++)
            {
                Function func;
                if((func = _k[i].Resolve(name)) != null)
                    return func;
            }
            return ResolveFunction(name);
        }

        /// <summary>
        /// Concatenates each function resolver's matches in registration order. Matches are not
        /// deduplicated, and with no resolvers the list stays empty.
        /// </summary>
        internal DynamicArray<Function> FindFunctions(string prefix)
        {
            var list = new DynamicArray<Function>(0);
            for(var i = 0; i < _n; i++)
            {
                var funcs = _k[i].Find(prefix);
                list.Add(funcs, 0, funcs.Length);
            }
            return list;
        }

        internal Function ResolveFunction(string name)
        {
            // A language package that maps the name to an index of 0 or more wins, and the
            // function comes from the built-in data by that index.
            var lp = _languagePackage;
            Function func;
            if(lp != null)
            {
                var builtinFunc = lp.GetBuiltinFunction(name);
                if(builtinFunc >= 0)
                    return BuiltInDatas.GetFunction(builtinFunc);
            }
            func = BuiltInDatas.BuiltInFunctions.GetFunction(name);
            if(func == null)
            {
                // While importing, a name starting with "_xll." becomes an Xll unknown function
                // with the five-character prefix removed, so "_xll.Addin" yields "Addin".
                if(
                    IsImporting
                    && name.StartsWith("_xll.", StringComparison.Ordinal)
                )
                {
                    return new Function.UnknownFunction(name.Substring(5), FunctionType.Xll);
                }
                else
                    return Function.UnknownFunction.Default;
            }
            return func;
        }

        /// <summary>
        /// Returns a specified function instance.
        /// </summary>
        /// <param name="name"></param>
        public Function GetFunction(string name)
        {
            // Uses the function-resolver flag to skip the resolver loop when none are registered.
            return !_q ?
                ResolveFunction(name)
                : ResolveFunctionByResolvers(name);
        }

        #endregion
    }
}
