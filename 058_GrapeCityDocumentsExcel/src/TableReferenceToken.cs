/*
 * Represents a structured reference to a table, with an optional region, a column or column range,
 * and a sheet index or name. FormatTableReference builds the text in three steps: first the region
 * and column part, then the decision whether to put the table name in front, and finally a sheet
 * prefix. Write passes the formula context, while ToString passes null, which takes the format-0
 * style branches. QuoteColumnName escapes special characters in column names.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class TableReferenceToken : ReferenceToken
    {
        private int sheetIndex;
        private string sheetName;
        public string TableName;
        public TableRegion2 Area;
        public string ColumnStart;
        public string ColumnEnd;

        public int SheetIndex
        {
            get => sheetIndex;
            set => sheetIndex = value;
        }

        public string SheetName
        {
            get => sheetName;
            set => sheetName = value;
        }

        public TableReferenceToken(int sheetIndex, string tableName, TableRegion2 area, string columnStart, int startIndex, int endIndex)
            : this(sheetIndex, tableName, area, columnStart, null, startIndex, endIndex)
        {
        }

        public TableReferenceToken(int sheetIndex, string tableName, TableRegion2 area, string columnStart, string columnEnd, int startIndex, int endIndex) : base(startIndex, endIndex)
        {
            SheetIndex = sheetIndex;
            TableName = tableName;
            Area = area;
            ColumnStart = columnStart;
            ColumnEnd = columnEnd;

            ValueType = ValueKindFlags.Value;
        }

        public override FormulaToken2 CreateInstance()
        {
            return new TableReferenceToken(SheetIndex, TableName, Area, ColumnStart, ColumnEnd, StartIndex, EndIndex)
            {
                SheetName = SheetName
            };
        }

        /// <inheritdoc />
        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            builder.AppendString(FormatTableReference(context));
        }

        public override string ToString()
        {
            return FormatTableReference(null);
        }

        public string FormatTableReference(FormulaCell context)
        {
            string text = null;
            string text2 = null;
            int num = 0;
            if (Area != 0)
            {
                // This-row references without a context or in format 0 use the @ form, such as
                // [@Qty], [@[Unit Price]] or [@[A]:[B]]. Other formats use [#This Row] below.
                if ((context == null || context.Format == 0) && Area == TableRegion2.ThisRow)
                {
                    text = "@";
                    if (ColumnStart != null)
                    {
                        if (ColumnEnd != null)
                            text = text + QuoteColumnName(ColumnStart, true) + ":" + QuoteColumnName(ColumnEnd, true);
                        else
                            text += QuoteColumnName(ColumnStart, false);
                    }
                    text = "[" + text + "]";
                }
                else if (Area == TableRegion2.All)
                {
                    text2 += "[#All]";
                    num++;
                }
                else if (Area == TableRegion2.ThisRow)
                {
                    text2 += "[#This Row]";
                    num++;
                }
                else
                {
                    // Region flags combine in a fixed order, so Headers plus Data gives
                    // [#Headers],[#Data] and counts as two parts.
                    if ((Area & TableRegion2.Headers) == TableRegion2.Headers)
                    {
                        if (text2 != null)
                        {
                            text2 += ",";
                        }

                        text2 += "[#Headers]";
                        num++;
                    }

                    if ((Area & TableRegion2.Data) == TableRegion2.Data)
                    {
                        if (text2 != null)
                        {
                            text2 += ",";
                        }

                        text2 += "[#Data]";
                        num++;
                    }

                    if ((Area & TableRegion2.Totals) == TableRegion2.Totals)
                    {
                        if (text2 != null)
                        {
                            text2 += ",";
                        }

                        text2 += "[#Totals]";
                        num++;
                    }
                }
            }

            if (text == null)
            {
                // A column range counts as two parts, and any region text goes in front. So Data
                // with column Qty gives [#Data],[Qty], which counts as two parts.
                if (ColumnStart != null)
                {
                    if (ColumnEnd != null)
                    {
                        text = text + QuoteColumnName(ColumnStart, true) + ":" + QuoteColumnName(ColumnEnd, true);
                        num += 2;
                    }
                    else
                    {
                        text += QuoteColumnName(ColumnStart, true);
                        num++;
                    }
                    if (text2 != null)
                    {
                        text = text2 + "," + text;
                    }
                }
                else
                {
                    text = text2;
                }

                // More than one part, or a column name with a leading or trailing space, is
                // wrapped in an outer bracket, giving [[#Data],[Qty]]. A single column stays
                // [Qty].
                if (num > 1 || (ColumnStart != null && (ColumnStart.StartsWith(" ", StringComparison.Ordinal) || ColumnStart.EndsWith(" ", StringComparison.Ordinal))))
                {
                    text = "[" + text + "]";
                }
            }

            // With neither a region nor a column, format 0 or a null context writes just the table
            // name, and other formats add empty brackets, as in Table1[]. Otherwise the table name
            // is prepended when the context's Text differs from it, or else when there is a column
            // range or a region other than this row. So ToString of a single-column reference
            // yields just [Qty].
            if (text == null)
            {
                if (context != null && context.Format != 0)
                {
                    text = TableName + "[]";
                }
                else
                {
                    text = TableName;
                }
            }
            else if (context != null && TableName != context.Text)
            {
                text = TableName + text;
            }
            else if (ColumnEnd != null || (Area != 0 && Area != TableRegion2.ThisRow))
            {
                text = TableName + text;
            }

            // A positive SheetIndex is shown in format 0 as the quoted display name for SheetIndex
            // - 1, and otherwise as [n]. Without an index, a non-empty SheetName is quoted, with
            // inner apostrophes doubled.
            if (SheetIndex > 0)
            {
                string text3 = string.Empty;
                if (context != null && context.Format == 0)
                {
                    text3 = context.ToDisplayText(SheetIndex - 1, null);
                    text3 = "'" + text3.Replace("'", "''") + "'";
                }
                else
                {
                    text3 = "[" + SheetIndex + "]";
                }

                text = text3 + "!" + text;
            }
            else if (!string.IsNullOrEmpty(SheetName))
            {
                text = "'" + SheetName.Replace("'", "''") + "'!" + text;
            }

            return text;
        }

        /// <param name="isBracket">\[text\]</param>
        private static string QuoteColumnName(string text, bool isBracket)
        {
            // Apostrophes are doubled before the other escapes, so the apostrophes added in front
            // of #, [ and ] are not doubled again; a#b becomes a'#b.
            text = text.Replace("'", "''");
            text = text.Replace("#", "'#");
            text = text.Replace("[", "'[");
            text = text.Replace("]", "']");
            if (isBracket)
            {
                return "[" + text + "]";
            }

            // Without forced brackets, a name made only of letters and digits stays bare, while
            // any other character, such as a space, brackets it: Unit Price gives [Unit Price]. An
            // empty name stays empty.
            bool flag = true;
            for (int i = 0; i < text.Length; i++)
            {
                if (!char.IsLetterOrDigit(text[i]))
                {
                    flag = false;
                    break;
                }
            }
            if (!flag)
            {
                return "[" + text + "]";
            }

            return text;
        }
    }
}
