/*
 * Turns a formula reference to a sheet of another workbook into the right expression for a given
 * formula engine, and writes it back as formula text. CloneDeeply makes a plain local reference
 * when the linked sheet belongs to the target engine's own workbook. Otherwise it resolves the
 * sheet again by workbook and sheet name and keeps the original external sheet when that fails.
 * Unparse writes an index form "[n]Sheet" while exporting from a workbook or worksheet source, and
 * otherwise a "[Book]Sheet" form, optionally preceded by a quoted folder.
 * BuiltExternalWorkbookPath only opens that quote and writes the folder; Unparse closes the quote
 * after the sheet name.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using System.IO;
using System.Text;

namespace GrapeCity.Spreadsheet
{
    internal sealed class ExternalReferenceSourceExpression : ReferenceSourceExpression
    {
        /// <summary>
        /// The external sheet this reference names; the same object is also passed to the base
        /// constructor.
        /// </summary>
        internal ExternalWorksheet _worksheet;

        public ExternalReferenceSourceExpression(ExternalWorksheet worksheet) : base(worksheet)
        {
            _worksheet = worksheet;
            // Marks the expression as depending on an external workbook.
            _exprFlags |= ExpressionFlags.IsRequiredExternalWorkbook;
        }

        /// <summary>
        /// Three cases: a linked sheet in the target engine's workbook becomes local, a linked
        /// sheet elsewhere is looked up again through the target's context workbook, and an
        /// unlinked sheet is resolved by name.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression expression;
            var linkedWorksheet = _worksheet._associatedWorksheet;
            if (linkedWorksheet != null)
            {
                // Same engine means the referenced workbook is the one being cloned into, so no
                // external wrapper is needed.
                if (linkedWorksheet._workbook?._formulaEngine == engine)
                {
                    expression = new ReferenceSourceExpression(linkedWorksheet);
                }
                else
                {
                    // The cast requires the engine to be a SpreadsheetFormulaEngine.
                    var seFormulaEngine = (SpreadsheetFormulaEngine)engine;
                    if (linkedWorksheet._workbook != null)
                    {
                        var workbook = linkedWorksheet._workbook;
                        var contextWorkbook = seFormulaEngine.ContextWorkbook;
                        // Finds the context workbook's own external entries for the open workbook
                        // and sheet by name, so the clone points at objects owned by the target
                        // side.
                        var externalWorkbook = contextWorkbook.GetExternalWorkbook(workbook.Name, true);
                        var externalWorksheet = externalWorkbook.GetExternalWorksheet(linkedWorksheet.Name, true, true);
                        expression = new ExternalReferenceSourceExpression(externalWorksheet);
                    }
                    else
                    {
                        // The linked sheet has no workbook, so the existing external sheet is
                        // reused as is.
                        expression = new ExternalReferenceSourceExpression(_worksheet);
                    }
                }
            }
            else
            {
                var externalWorkbook = _worksheet._externalWorkbook;
                if (externalWorkbook != null)
                {
                    // Resolves by external workbook name and sheet name; a null result or a null
                    // expression falls back to the current external sheet.
                    var worksheet = engine.ResolveReferenceSource(null, externalWorkbook.Name, _worksheet.Name);
                    expression = worksheet?.GetReferenceExpression(engine) ?? new ExternalReferenceSourceExpression(_worksheet);
                }
                else
                {
                    expression = new ExternalReferenceSourceExpression(_worksheet);
                }
            }

            // Copying the surrounding whitespace keeps the formula text unchanged when the clone
            // is unparsed.
            expression._prefixWhitespace = _prefixWhitespace;
            expression._suffixWhitespace = _suffixWhitespace;
            return expression;
        }

        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            Unparse(engine, sb, _worksheet);
        }

        /// <summary>
        /// Example of the export form: a sheet "A B" in the external workbook at index 0 gives
        /// "'[1]A B'" when IsEncodeRequired returns true.
        /// </summary>
        internal static void Unparse(FormulaEngine engine, StringBuilder sb, ExternalWorksheet worksheet)
        {
            var encoded = false;
            var name = worksheet.Name;
            if (engine.IsExporting)
            {
                // With any other reference source, only the bare sheet name is written during
                // export.
                if (engine.ReferenceSource is WorkbookBase or WorksheetBase)
                {
                    if (IsEncodeRequired(name))
                    {
                        encoded = true;
                        // Inside a quoted name each apostrophe is doubled, so "Bob's" becomes
                        // "Bob''s".
                        name = name.Replace("'", "''");
                        sb.Append('\'');
                    }
                    sb.Append('[');
                    // _workbookIndex is zero-based and the written index is one-based.
                    sb.Append((worksheet._externalWorkbook._workbookIndex + 1).ToString(SpreadsheetHelper.InvariantCultureInfo));
                    sb.Append(']');
                }
            }
            else
            {
                var seFormulaEngine = (SpreadsheetFormulaEngine)engine;
                var externalWorkbook = worksheet._externalWorkbook;
                var workbookName = externalWorkbook.Name;
                // A folder prefix is only tried for workbooks that have no open associated
                // workbook.
                if (!externalWorkbook.IsLinked())
                {
                    encoded = BuiltExternalWorkbookPath(sb, externalWorkbook);
                    // FullName as long as Name means the link holds only a file name; in that case
                    // the owner workbook's _path is used, but only if a file with that name exists
                    // there.
                    if (!encoded && externalWorkbook.FullName.Length == externalWorkbook.Name.Length)
                    {
                        var ownerWorkbook = externalWorkbook._ownerWorkbook;
                        var path = ownerWorkbook._path;
                        // if only file name is specified in the LinkStr, use owner workbook's folder.
                        if (!string.IsNullOrEmpty(path) && File.Exists(System.IO.Path.Combine(path, workbookName)))
                        {
                            sb.Append('\'');
                            sb.Append(path);
                            char ch = System.IO.Path.DirectorySeparatorChar;
                            // Adds a trailing separator when missing, so a folder "C:\Books" is
                            // written as "'C:\Books\".
                            if (path[path.Length - 1] != ch)
                            {
                                sb.Append(ch);
                            }
                            encoded = true;
                        }
                    }
                }
                // The quote is already open from the folder prefix, so the name only needs
                // escaping.
                if (encoded)
                {
                    name = name.Replace("'", "''");
                }
                else if (!string.IsNullOrEmpty(name) && IsEncodeRequired(name))
                {
                    encoded = true;
                    name = name.Replace("'", "''");
                    sb.Append('\'');
                }
                // The workbook name goes between brackets unescaped, after the folder and before
                // the sheet name.
                sb.Append('[');
                sb.Append(workbookName);
                sb.Append(']');
            }
            sb.Append(name);

            // Closes the quote opened for the folder or the name, e.g.
            // "'C:\Books\[Book1.xlsx]Sheet1'".
            if (encoded)
            {
                sb.Append('\'');
            }
        }

        /// <summary>
        /// Returns true only after appending an opening quote and a folder ending in a separator;
        /// on false nothing has been written.
        /// </summary>
        internal static bool BuiltExternalWorkbookPath(
            StringBuilder sb, ExternalWorkbook externalWorkbook)
        {
            var linkStr = externalWorkbook.FullName;
            if (!string.IsNullOrEmpty(linkStr))
            {
                // A link equal to the bare name of a workbook that is not missing takes its folder
                // from the owner workbook; any other link takes the folder from the link itself.
                if (CoreRT.EqualsOrdinal(linkStr, externalWorkbook.Name) && !externalWorkbook.IsMissing)
                {
                    var ownerWorkbook = externalWorkbook._ownerWorkbook;
                    // If the externalWorkbook is being referenced for the first time (that is through a defined name), 
                    // ownerWorkbook._lastSavedPath may not have been set. 
                    // Hence to get the external workbook path we are checking if _lastSavedPath is null or empty. If yes, we are using path.
                    var path = ownerWorkbook._lastSavedPath;
                    if (string.IsNullOrEmpty(path))
                    {
                        path = ownerWorkbook.Path;
                    }
                    // An owner workbook with neither a last saved path nor a path gives no prefix.
                    if (!string.IsNullOrEmpty(path))
                    {
                        sb.Append('\'');
                        sb.Append(path);
                        char ch = System.IO.Path.DirectorySeparatorChar;
                        if (path[path.Length - 1] != ch)
                        {
                            sb.Append(ch);
                        }
                        return true;
                    }
                }
                else
                {
                    var idValue = linkStr.Length;
                    var i = linkStr.LastIndexOf(System.IO.Path.DirectorySeparatorChar, idValue - 1);
                    // A link with no separator (for example a missing workbook given by bare name)
                    // yields no prefix.
                    if (i >= 0)
                    {
                        i++;
                        var id = linkStr.StartsWith("file:///", System.StringComparison.OrdinalIgnoreCase) ? 8 : 0;
                        sb.Append('\'');
                        sb.Append(linkStr, id, i - id);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
