/*
 * A resolver, hidden from IntelliSense, that turns formula symbols into expressions, reference
 * sources and structured objects. Most lookups come in two forms: a string, or a char pointer with
 * an index and length into the formula text, so that a symbol can be read in place. The pointer
 * overloads are unsafe and marked SecuritySafeCritical, and pointer types are why the interface is
 * declared non-CLS-compliant.
 */
using System;
using System.ComponentModel;
using System.Security;

namespace GrapeCity.CalcEngine
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [CLSCompliant(false)]
    public interface ISymbolResolver
    {
        [SecuritySafeCritical]
        unsafe Expression Resolve(FormulaEngine engine, char* formula, int index, int length);
        Expression Resolve(FormulaEngine engine, string symbol);

        /// <summary>
        /// Supplies the expression used when a symbol cannot be resolved, either from a string or
        /// from a pointer and length.
        /// </summary>
        Expression GetUndefinedExpression(FormulaEngine engine, string symbol);
        [SecuritySafeCritical]
        unsafe Expression GetUndefinedExpression(FormulaEngine engine, char* symbol, int length);

        /// <summary>
        /// A reference source resolves either by path, book name and source name, or by book index
        /// and source name.
        /// </summary>
        IReferenceSource ResolveReferenceSource(FormulaEngine engine, string path, string bookName, string refSourceName);
        IReferenceSource ResolveReferenceSource(FormulaEngine engine, int bookIndex, string refSourceName);

        [SecuritySafeCritical]
        unsafe IStructuredObject ResolveStructuredObject(FormulaEngine engine, char* formula, int index, int length);
        /// <summary>
        /// Besides the pointer form, a structured object can also be looked up by a cell's row and
        /// column.
        /// </summary>
        IStructuredObject ResolveStructuredObject(FormulaEngine engine, int row, int column);
    }
}
