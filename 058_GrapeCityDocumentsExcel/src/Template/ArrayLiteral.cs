/*
 * Holds a constant array value in a template expression as a rectangular object[,], indexed by row
 * then column. The constructor marks the value kind as an array. Clone gives the copy its own
 * array slots. WriteTo emits brace syntax with ';' between rows and ',' between items in a row.
 */
using System;
using DataType = GrapeCity.Documents.Excel.Template.ValueKindMask;

namespace GrapeCity.Documents.Excel.Template
{
    internal class ArrayLiteral : Expr
    {
        private object[,] values;
        public object[,] Values {
            get {
                return this.values;
            }
            set {
                if (this.values != value) {
                    this.values = value;
                }
            }
        }
        public ArrayLiteral() {
            this.ValueType = DataType.Array;
        }
        public override Expr Clone()
        {
            ArrayLiteral o = new ArrayLiteral();
            if (this.Values != null)
            {
                // Array.Clone is shallow, so the copy shares the element objects with the
                // original.
                o.Values = (this.Values.Clone() as object[,]);
            }
            return o;
        }

        public override void WriteTo(FormulaWriter writer, FormulaContext context)
        {
            writer.Write("{");
            for (int r = 0; r < this.values.GetLength(0); r++)
            {
                if (r > 0)
                {
                    writer.Write(";");
                }
                for (int r2 = 0; r2 < this.values.GetLength(1); r2++)
                {
                    if (r2 > 0)
                    {
                        writer.Write(",");
                    }
                }
            }
            writer.Write("}");
        }
    }
}
