using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// A node of a parsed template expression. Operators and functions keep their operands and
    /// arguments in Children, where an omitted argument is a null entry.
    /// </summary>
    internal class Expr
    {
        private List<Expr> children = new List<Expr>();

        public List<Expr> Children => this.children;

        public virtual ValueKindMask ValueType { get; set; }

        public virtual ValueKindMask ResultType { get; set; }

        public virtual bool IsVolatile { get; set; }

        public virtual bool IsArray { get; set; }

        /// <summary>Set on PAGENUMBER/PAGECOUNT calls and on a root that holds one.</summary>
        public bool HasPageFunction { get; set; }

        /// <summary>An operand that is written as nothing.</summary>
        public bool IsOmitted { get; set; }

        /// <summary>A copy of the node alone: the copy has no children.</summary>
        public virtual Expr Clone()
        {
            Expr copy = (Expr)this.MemberwiseClone();
            copy.children = new List<Expr>();
            return copy;
        }

        public virtual void WriteTo(FormulaWriter writer, FormulaContext context)
        {
        }
    }

    /// <summary>A leaf of the expression: a literal, a cell reference, a field path or a table specifier.</summary>
    internal class Operand : Expr
    {
    }

    /// <summary>A field path such as Orders.Item.Price, one entry per dotted part.</summary>
    internal class ArrayExpr : Operand
    {
        public ArrayExpr(List<string> names)
        {
            this.Names = names;
        }

        public List<string> Names { get; }

        /// <summary>The path as written, its parts joined by '.'.</summary>
        public string Path => string.Join(".", this.Names);

        public override void WriteTo(FormulaWriter writer, FormulaContext context)
        {
            writer.Write(this.Path);
        }
    }

    internal class NumberLiteral : Operand
    {
        public NumberLiteral(double value)
        {
            this.Value = value;
            this.ValueType = ValueKindMask.Number;
        }

        public double Value { get; }

        public override void WriteTo(FormulaWriter writer, FormulaContext context)
        {
            writer.Write(this.Value.ToString(CultureInfo.InvariantCulture));
        }
    }

    internal class TextLiteral : Operand
    {
        public TextLiteral(string value)
        {
            this.Value = value;
            this.ValueType = ValueKindMask.Text;
        }

        public string Value { get; }

        public override void WriteTo(FormulaWriter writer, FormulaContext context)
        {
            writer.Write("\"" + (this.Value ?? string.Empty).Replace("\"", "\"\"") + "\"");
        }
    }

    internal class BoolLiteral : Operand
    {
        public BoolLiteral(bool value)
        {
            this.Value = value;
            this.ValueType = ValueKindMask.Logical;
        }

        public bool Value { get; }

        public override void WriteTo(FormulaWriter writer, FormulaContext context)
        {
            writer.Write(this.Value ? "TRUE" : "FALSE");
        }
    }

    internal class ErrorLiteral : Operand
    {
        public ErrorLiteral(CalcError value)
        {
            this.Value = value;
            this.ValueType = ValueKindMask.Error;
        }

        public CalcError Value { get; }
    }

    /// <summary>
    /// A cell or range reference: the range as written (Reference) and the anchor cell, which is
    /// the written cell moved by the parse offsets where it is relative.
    /// </summary>
    internal class CellRefExpr : Operand
    {
        public CellRefExpr(CellRangeInfo reference, int row, int column)
        {
            this.Reference = reference;
            this.Row = row;
            this.Column = column;
        }

        public CellRangeInfo Reference { get; }

        public int Row { get; }

        public int Column { get; }

        public override void WriteTo(FormulaWriter writer, FormulaContext context)
        {
            if ((this.Reference.Flags & TemplateReferenceFlags.Error) != 0)
            {
                writer.Write("#REF!");
                return;
            }
            if (!string.IsNullOrEmpty(this.Reference.SheetName))
                writer.Write(this.Reference.SheetName + (this.Reference.LastSheetName != null ? ":" + this.Reference.LastSheetName : string.Empty) + "!");
            writer.Write(CellAddressing.ToColumnName(this.Column) + (this.Row + 1).ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>A reference as the template tokenizer reads it (TemplateReferenceFlags).</summary>
    internal class CellRangeInfo
    {
        public TemplateReferenceFlags Flags;
        public int Row;
        public int Column;
        public int LastRow;
        public int LastColumn;
        public string SheetName;
        public string LastSheetName;

        public bool IsRange => (this.Flags & TemplateReferenceFlags.Range) != 0;

        public bool IsRowRelative => (this.Flags & TemplateReferenceFlags.RowIsRelative) != 0;

        public bool IsColumnRelative => (this.Flags & TemplateReferenceFlags.ColumnIsRelative) != 0;
    }

    /// <summary>A structured table reference ([Column], [#This Row], [A]:[B]).</summary>
    internal class TableSpecifier : Operand
    {
        public TableSpecifier(int bookIndex, string tableName, TableItemSelection selection, string columnName)
        {
            this.BookIndex = bookIndex;
            this.TableName = tableName;
            this.Selection = selection;
            this.ColumnName = columnName;
        }

        public int BookIndex { get; }

        public string TableName { get; }

        public TableItemSelection Selection { get; set; }

        public string ColumnName { get; set; }

        public string LastColumnName { get; set; }
    }

    /// <summary>What the template tokenizer and parser read a formula with.</summary>
    internal class ParseOptions
    {
        public ParseOptions(int rowOffset, int columnOffset)
        {
            this.RowOffset = rowOffset;
            this.ColumnOffset = columnOffset;
        }

        /// <summary>Added to relative rows (the row of the cell that holds the template).</summary>
        public int RowOffset { get; }

        /// <summary>Added to relative columns.</summary>
        public int ColumnOffset { get; }

        public CultureInfo Culture { get; set; } = CultureInfo.InvariantCulture;

        public char DecimalSeparator { get; set; } = '.';

        public char ArgumentSeparator { get; set; } = ',';

        /// <summary>References are read in R1C1 style.</summary>
        public bool UseR1C1 { get; set; }

        /// <summary>Cell references are recognised at all (else every word is a name).</summary>
        public bool ParseReferences { get; set; } = true;
    }

    /// <summary>Collects the text of a template expression written back.</summary>
    internal class FormulaWriter
    {
        private readonly StringBuilder text = new StringBuilder();

        public void Write(string value) => this.text.Append(value);

        public string ToFormula() => this.text.ToString();
    }

    /// <summary>Writes a function's argument list. TO VERIFY: the split of the list between the two calls.</summary>
    internal static class ExpressionFormatter
    {
        /// <summary>Closes the argument list.</summary>
        public static void CloseArguments(OperatorExpression node, FormulaWriter writer, FormulaContext context)
        {
            writer.Write(")");
        }

        /// <summary>Opens the argument list and writes the arguments; an omitted one writes nothing.</summary>
        public static void WriteArguments(OperatorExpression node, FormulaWriter writer, FormulaContext context)
        {
            writer.Write("(");
            for (int i = 0; i < node.Children.Count; i++)
            {
                if (i > 0)
                    writer.Write(",");
                if (node.Children[i] != null && !node.Children[i].IsOmitted)
                    node.Children[i].WriteTo(writer, context);
            }
        }
    }
}
