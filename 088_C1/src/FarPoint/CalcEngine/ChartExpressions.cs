using System;

namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A parsed chart data formula (Model.Parser.ParseChartDataSource): references to cells of a
    /// sheet, constant arrays, strings and unions of them. The grid's own formulas are calculated by
    /// 154's engine; these are only read and written back as text.
    /// </summary>
    public abstract class Expression
    {
    }

    /// <summary>A reference to a cell, possibly of another sheet: the sheet's data model (null: no sheet named) and the cell.</summary>
    public class ExternalReferenceExpression : Expression
    {
        public ExternalReferenceExpression(object source, int row, int column)
        {
            Source = source;
            Row = row;
            Column = column;
        }

        /// <summary>The data model of the sheet referred to, or null.</summary>
        public object Source { get; }

        public int Row { get; }

        public int Column { get; }
    }

    /// <summary>A reference to a block of cells (a row or column of -1: whole columns or rows).</summary>
    public class ExternalRangeExpression : ExternalReferenceExpression
    {
        public ExternalRangeExpression(object source, int row, int column, int rowCount, int columnCount)
            : base(source, row, column)
        {
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        public int RowCount { get; }

        public int ColumnCount { get; }
    }

    /// <summary>A constant array: its values by row and column.</summary>
    public class ArrayExpression : Expression
    {
        public ArrayExpression(object[,] values)
        {
            Values = values ?? throw new ArgumentNullException(nameof(values));
        }

        public object[,] Values { get; }
    }

    public class StringExpression : Expression
    {
        public StringExpression(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }

    /// <summary>A constant number.</summary>
    public class DoubleExpression : Expression
    {
        public DoubleExpression(double value)
        {
            Value = value;
        }

        public double Value { get; }
    }

    /// <summary>A binary operator of formulas.</summary>
    public abstract class OperatorInfo
    {
    }

    /// <summary>The union of two references (the comma between them).</summary>
    public class UnionOperatorInfo : OperatorInfo
    {
        public static readonly UnionOperatorInfo Instance = new UnionOperatorInfo();
    }

    public class BinaryOperatorExpression : Expression
    {
        public BinaryOperatorExpression(OperatorInfo op, Expression arg0, Expression arg1)
        {
            Operator = op;
            Arg0 = arg0;
            Arg1 = arg1;
        }

        public OperatorInfo Operator { get; }

        public Expression Arg0 { get; }

        public Expression Arg1 { get; }
    }
}
