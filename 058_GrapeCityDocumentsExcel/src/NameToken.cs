/*
 * Represents a defined name, optionally qualified by a sheet index, workbook name or sheet name,
 * and writes it back as formula text. Write normally builds the sheet prefix with the
 * context-aware GetSheetPrefix overload. For names that need the _xlpm. prefix outside format 0,
 * it goes through ToString, which uses the context-free overload. Argument groups follow the name,
 * and IsValidName separately checks whether text must be quoted.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class NameToken : ReferenceToken
    {
        private int sheetIndex;
        private string workbookName;
        private string sheetName;
        private string name;
        private IFormulaResolver resolver;

        public int SheetIndex
        {
            get => sheetIndex;
            set => sheetIndex = value;
        }

        public string WorkbookName
        {
            get => workbookName;
            set => workbookName = value;
        }

        public string SheetName
        {
            get => sheetName;
            set => sheetName = value;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        public IFormulaResolver Resolver
        {
            get => resolver;
            set => resolver = value;
        }

        /// <summary>
        /// A SheetIndex of -1 means there is no sheet index; the prefix builders test for &gt;= 0.
        /// </summary>
        public NameToken(string name, int startIndex, int endIndex) : this(name, -1, null, startIndex, endIndex)
        {
        }

        public NameToken(string name, string sheetName, int startIndex, int endIndex) : this(name, -1, sheetName, startIndex, endIndex)
        {
        }

        public NameToken(string name, int sheetIndex, string sheetName, int startIndex, int endIndex) : base(startIndex, endIndex)
        {
            // Six is the length of _xlpm., and only one leading copy is removed. A null name
            // throws here.
            if (name.StartsWith("_xlpm.", StringComparison.Ordinal))
                name = name.Substring(6);
            Name = name;
            SheetIndex = sheetIndex;
            SheetName = sheetName;

            ValueType = ValueKindFlags.Value;
        }

        public override string ToString()
        {
            return GetSheetPrefix(null) + Name;
        }

        private string GetSheetPrefix(string defaultSheetName)
        {
            string text = string.Empty;
            bool flag = false;
            // A sheet index wins over a workbook name, and the workbook path also forces quoting.
            // The sheet text is appended directly, so workbook Book1 and sheet Data give
            // 'Book1Data'!.
            if (SheetIndex >= 0)
                text = "[" + SheetIndex + "]";
            else if (!string.IsNullOrEmpty(WorkbookName))
            {
                text = WorkbookName;
                flag = true;
            }

            string sheet = SheetName ?? defaultSheetName;
            if (!string.IsNullOrEmpty(sheet))
                text += sheet;
            // With nothing to prefix, an empty-string sheet still gives a lone !, while a null
            // sheet gives an empty prefix.
            if (!string.IsNullOrEmpty(text))
            {
                if (flag || CellReference.IsValidName(sheet))
                    text = "'" + text.Replace("'", "''") + "'";
                text += "!";
            }
            else if (sheet == string.Empty)
                text = "!";

            return text;
        }

        private string GetSheetPrefix(string defaultSheetName, ExpressionBase expression)
        {
            string text = string.Empty;
            bool flag = false;
            if (SheetIndex >= 0)
            {
                // In format 0 on an unlocked expression, the sheet's display text is looked up
                // with SheetIndex - 1 and quoted when found. An index above the expression's own
                // SheetIndex yields no prefix text; otherwise the bracketed index is used.
                if (expression != null && expression.Format == 0 && !expression.IsLocked)
                {
                    text = expression.ToDisplayText(SheetIndex - 1, SheetName);
                    if (!string.IsNullOrEmpty(text))
                        flag = true;
                }
                else if (expression != null && SheetIndex > expression.SheetIndex)
                    text = string.Empty;
                else
                    text = "[" + SheetIndex + "]";
            }
            else if (!string.IsNullOrEmpty(workbookName))
            {
                text = workbookName;
                flag = true;
            }

            string sheet = SheetName ?? defaultSheetName;
            if (!string.IsNullOrEmpty(sheet))
                text += sheet;
            if (!string.IsNullOrEmpty(text))
            {
                // Quoting here uses NameValidator.LooksLikeReference, while the other overload
                // uses CellReference.IsValidName.
                if (flag || NameValidator.LooksLikeReference(sheet))
                    text = "'" + text.Replace("'", "''") + "'";
                text += "!";
            }
            else if (sheet == string.Empty)
                text = "!";

            return text;
        }

        public override FormulaToken2 CreateInstance()
        {
            var result = new NameToken(Name, SheetIndex, SheetName, StartIndex, EndIndex);
            result.Resolver = Resolver;
            result.NeedsPrefix = NeedsPrefix;
            result.WorkbookName = WorkbookName;
            return result;
        }

        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            string prefix = string.Empty;
            string text = string.Empty;
            // This path writes _xlpm. followed by the full ToString text, sheet prefix included,
            // so an unqualified name x gives _xlpm.x.
            if (context.Format != 0 && NeedsPrefix && !Name.StartsWith("_xlpm."))
            {
                text = ToString();
                prefix = "_xlpm.";
            }
            else
            {
                prefix = GetSheetPrefix(null, context);
                text = Name;
            }

            // When the context has a cached value, a name containing a space is wrapped in single
            // quotes, without escaping any inner quotes.
            if (text.Contains(" ") && context.HasCachedValue)
                text = "'" + text + "'";

            builder.AppendString(prefix + text);

            // Groups are written after the name, so a name applied to the arguments 1 and 2 comes
            // out as f(1,2).
            TokenWriter.WriteArgumentGroups(this, builder, context);
        }

        /// <summary>
        /// Gets whether text needs to be quoted
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        internal static bool IsValidName(string text)
        {
            // Returns true when the text must be quoted. Empty text and #REF give false, and a
            // first character other than a letter, underscore or [ gives true, so 1abc needs
            // quotes.
            if (string.IsNullOrEmpty(text)) return false;

            var hasLeadingBrace = false;

            if (text == "#REF") return false;

            if (!char.IsLetter(text[0]) && text[0] != '_')
            {
                if (text[0] == '[')
                {
                    hasLeadingBrace = true;
                }
                else
                {
                    return true;
                }
            }

            // Later characters must be ASCII letters, digits or underscores. After a leading [,
            // one ] past the second position is allowed, so [Book]Sheet passes, while a space, as
            // in Sales 2, means quotes are needed.
            for (var i = 1; i < text.Length; i++)
            {
                var ch = text[i];

                if (!(ch >= 'A' && ch <= 'Z' || ch >= 'a' && ch <= 'z' || (ch >= '0' && ch <= '9') || ch == '_'))
                {
                    if (i > 1 & hasLeadingBrace && ch == ']')
                    {
                        hasLeadingBrace = false;
                        continue;
                    }

                    return true;
                }
            }

            // Text that parses as a boolean, such as TRUE or false, also needs quotes.
            if (bool.TryParse(text, out var _))
                return true;

            return false;
        }
    }
}
