/*
 * Implements TRANSPOSE, INDIRECT in two arities that share ResolveAddress, HYPERLINK's displayed
 * text, FORMULATEXT and FILTERXML. TRANSPOSE swaps rows and columns into a new matrix, or returns
 * the argument as one evaluated value. INDIRECT hands the text to the sheet's calculator to parse
 * as A1 or R1C1 and turns any failure into #REF!. FILTERXML loads the XML, runs the XPath with the
 * document's own namespace prefixes, and turns each matched element into one row of a
 * single-column result. It also remembers the number format of the last numeric node for
 * FormatResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    #region t

    /// <summary>
    /// Transpose関数
    /// </summary>
    internal class TransposeFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public TransposeFunction()
            : base(new string[] { "TRANSPOSE" })
        {
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        /// <summary>
        /// Rows and columns of at most zero give #NULL!. A multi-cell constant array, or any
        /// multi-cell argument when CurrentNumberFormat is nonzero, is swapped into a new matrix;
        /// every other case is returned as one evaluated value.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader c)
        {
            CalcReferenceBase srcArray = c.EvaluateAt(context, 0);
            CalcRange result = new CalcRange(srcArray.Owner, true);
            int rows = srcArray.RowCount;
            int cols = srcArray.ColumnCount;
            if (rows <= 0 || cols <= 0)
            {
                context.Error = CalcError.Null;
                return result;
            }

            if (rows > 1 || cols > 1)
            {
                // The result has cols rows and rows columns, filled with a[i,j] = src[j,i]: a 2x3
                // source gives a 3x2 result.
                if (srcArray.RefKind == ReferenceKind2.Const || c.CurrentNumberFormat != 0)
                {
                    // 行列を入れ替える
                    CellMatrix a = new CellMatrix(cols, rows, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                    for (int i = 0; i < cols; i++)
                    {
                        for (int j = 0; j < rows; j++)
                        {
                            a[i, j] = srcArray.GetCell(j, i);
                        }
                    }
                    result.OnArea(a);
                    return result;
                }
            }
            // 単一の値として返す。
            result.OnValue(srcArray.Evaluate(context));
            return result;
        }
    }

    /// <summary>
    /// INDIRECT関数
    /// </summary>
    internal class IndirectFunction : ReferenceFunction
    {
        public IndirectFunction()
            : base(new string[] { "INDIRECT" })
        {
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Text, ArgumentValueFlags.Logical });
            IsVolatile2 = true;
        }

        public override IEnumerable<CellReference> EnumerateResults(EvalContext context, ArgumentReader c)
        {
            // The second argument selects A1 text when true.
            string str = c.GetTextAt(context, 0);
            bool a1 = c.GetLogicalAt(context, 1);

            return ResolveAddress(context, str, a1);
        }

        /// <summary>
        /// "A1"表記あるいは"R1C1"表記の文字列で表されたセル番地またはセル範囲を返す。
        /// </summary>
        /// <param name="context">計算コンテキスト。</param>
        /// <param name="referenceText">A1表記あるいはR1C1表記のセル参照文字列。</param>
        /// <param name="a1">"A1"表記で表記されていることを表す。falseのとき、"R1C1"表記を表す。</param>
        /// <returns>セル番地またはセル範囲配列。</returns>
        public static IEnumerable<CellReference> ResolveAddress(EvalContext context, string referenceText, bool a1)
        {
            // Null or empty text gives #REF! and a null sequence instead of an empty one.
            if (string.IsNullOrEmpty(referenceText))
            {
                context.Error = CalcError.Ref;
                return null;
            }
            try
            {
                // Passing !a1 asks the calculator for R1C1 parsing when a1 is false. Any exception
                // thrown during parsing is caught and reported as #REF! below.
                return context.Sheet.Calculator.GetFormulaRanges(referenceText, context, !a1);
            }
            catch
            {
            }
            context.Error = CalcError.Ref;
            return null;
        }
    }

    /// <summary>
    /// INDIRECT関数
    /// </summary>
    internal class IndirectTextFunction : ReferenceFunction
    {
        public IndirectTextFunction()
            : base(new string[] { "INDIRECT" })
        {
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Text });
            IsVolatile2 = true;
        }

        public override IEnumerable<CellReference> EnumerateResults(EvalContext context, ArgumentReader c)
        {
            string str = c.GetTextAt(context, 0);

            // The one-argument form always parses the text as A1.
            return IndirectFunction.ResolveAddress(context, str, true);
        }
    }

    /// <summary>
    /// HYPERLINK関数
    /// </summary>
    internal class HyperlinkFunction : TextFunction
    {
        public HyperlinkFunction()
            : base(new string[] { "HYPERLINK" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 2);
        }

        public override string EvaluateText(EvalContext context, ArgumentReader c)
        {
            string linkUrl = c.GetTextAt(context, 0);
            string targetName = c.GetTextAt(context, 1);

            // When an argument failed, the link text is returned with the error still set.
            // Otherwise the optional second argument is the displayed text, and the link text is
            // used when it is null.
            if (context.HasError)
                return linkUrl;

            if (targetName != null)
            {
                return targetName;
            }
            return linkUrl;
        }
    }

    /// <summary>
    /// FORMULATEXT関数
    /// </summary>
    internal class FormulaTextFunction : TextFunction
    {
        public FormulaTextFunction()
            : base(new string[] { "FORMULATEXT" })
        {
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        public override string EvaluateText(EvalContext context, ArgumentReader c)
        {
            CalcReferenceBase rangeArray = c.EvaluateAt(context, 0);
            CalcError error = CalcError.None;
            // Only the first range of the argument is used. A resolution error is copied to the
            // context with an empty string.
            CellReference r = rangeArray.GetRanges(context.Sheet.Name, ref error).First();
            if (error != CalcError.None)
            {
                context.Error = error;
                return String.Empty;
            }
            string formula = context.Sheet.Workbook.Sheets[r.SheetName].GetDisplayText(r.Row + context.ColumnAnchor, r.Column + context.CurrentColumn, false, false, false);
            // A null or empty text, or one longer than 8192 characters, gives #N/A.
            if (formula == null || formula.Length <= 0 || formula.Length > 8192)
            {
                context.Error = CalcError.NA;
                return string.Empty;
            }
            // The stored text is rewritten with the context's culture formats and locale engine
            // before the leading "=" is added.
            return "=" + Revert(formula, context.Context);
        }

        private string Revert(string formula, CalcContext2 calcContext)
        {
            InvariantFormats formats = calcContext.Culture;
            return calcContext.Locale.CalcEngine.ReplaceFormulaText(formula, formats.m, false, false);
        }
    }

    /// <summary>
    /// FILTERXML関数
    /// </summary>
    internal class FilterXmlFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public override bool IsInlineResult => true;

        /// <summary>
        /// Holds the format string of the most recent node that parsed as a number and is cleared
        /// after a text node, so FormatResult reports whatever the last parsed node left behind.
        /// </summary>
        string _methodErrorMessage;
        readonly NumberParser formatParser = new NumberParser();

        public FilterXmlFunction()
            : base(new string[] { "FILTERXML" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 2);
        }

        public override string FormatResult(InvariantFormats formats)
        {
            return _methodErrorMessage;
        }

        public CellMatrix EvaluateXml(EvalContext context, ArgumentReader c)
        {
            // An error recorded before this point returns null without reading the arguments.
            if (context.Error != CalcError.None)
                return null;
            string xml = c.GetTextAt(context, 0);
            string xpath = c.GetTextAt(context, 1);

            // Any exception from loading, XPath or parsing is caught, and it gives #VALUE!, the
            // same as a query that matches no cells.
            try
            {
                var formats = context.Context.Culture;

                var array = ComputeValuesOfNodesFromXpath(xml, xpath, formats);
                if (array == null || array.CellCount == 0)
                {
                    context.Error = CalcError.Value;
                    return null;
                }
                return array;
            }
            catch (Exception)
            {
                context.Error = CalcError.Value;
                return null;
            }
        }

        private CellMatrix ComputeValuesOfNodesFromXpath(string xml, string xpath, InvariantFormats formats)
        {
            var xmldoc = new System.Xml.XmlDocument();
            // With no XmlResolver, XmlDocument does not fetch external resources while loading.
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(xml);
            var namespaceManager = CreateNamespaceManager(xmldoc);
            var nodes = xmldoc.SelectNodes(xpath, namespaceManager);

            // Only element nodes are kept, so matched attributes or text nodes are dropped. Each
            // element becomes one row of a single-column matrix, in document order.
            return CellMatrix.FromArray(ToArray2D(nodes.OfType<System.Xml.XmlElement>().Select(x => ParseNode(x, formats))));
        }

        private System.Xml.XmlNamespaceManager CreateNamespaceManager(System.Xml.XmlDocument doc)
        {
            var nmsgr = new System.Xml.XmlNamespaceManager(doc.NameTable);
            // The XPath picks namespace nodes whose URI is not already in scope on the owning
            // element's parent, which are the places where a namespace is first declared.
            foreach (System.Xml.XmlAttribute attr in doc.SelectNodes("//namespace::*[not(. = ../../namespace::*)]").OfType<System.Xml.XmlAttribute>())
            {
                if (attr.ChildNodes.Count == 1 && attr.FirstChild is System.Xml.XmlText)
                {
                    // name="xmlns" value="xxx" は name="" value="xxx" に変換する
                    var name = attr.Name;
                    var prefix = name == "xmlns" ? string.Empty : attr.LocalName;
                    nmsgr.AddNamespace(prefix, attr.FirstChild.Value);
                }
            }
            return nmsgr;
        }

        public CalcValue ParseNode(System.Xml.XmlNode xmlnode, InvariantFormats formats)
        {
            // Only an element whose sole child is a text node yields a value; an empty element or
            // one with nested children gives a #VALUE! cell.
            if (xmlnode.ChildNodes.Count == 1 && xmlnode.FirstChild is System.Xml.XmlText)
            {
                var value = xmlnode.FirstChild.Value;
                if (formatParser.c(value, out var n, out var format, formats))
                {
                    // When the parser call succeeds, the node becomes a number and the format it
                    // reports is kept for FormatResult.
                    _methodErrorMessage = format;
                    return new CalcValue { NumberValue = n };
                }
                else
                {
                    _methodErrorMessage = null;
                    return new CalcValue { TextValue = value };
                }
            }
            return new CalcValue { ErrorValue = CalcError.Value };
        }

        /// <summary>
        /// Returns a count-by-1 array, or null when the sequence is empty.
        /// </summary>
        public T[,] ToArray2D<T>(IEnumerable<T> enumerable)
        {
            T[,] result = null;
            int count = 0;
            // A known-size collection is copied once into an array of exactly the right size.
            if (enumerable is ICollection<T> array)
            {
                // リストの要素数が分かっているのでまとめる。
                count = array.Count;
                if (count > 0)
                {
                    result = new T[count, 1];
                    int i = 0;
                    foreach (var item in enumerable)
                    {
                        result[i, 0] = item;
                        i++;
                    }
                }
            }
            else
            {
                // Otherwise storage starts at 4 rows and doubles when full. With 5 items it grows
                // from 4 to 8 rows and is trimmed to 5 below; checked makes an overflowing
                // doubling throw.
                foreach (var item in enumerable)
                {
                    if (result == null)
                        result = new T[4, 1];
                    else if (result.Length == count)
                    {
                        var resizedArray = new T[checked(count * 2), 1];
                        // Array.Copy treats a 2D array as flat, and with a single column the flat
                        // index equals the row index, so the first count items copy correctly.
                        Array.Copy(result, 0, resizedArray, 0, count);
                        result = resizedArray;
                    }
                    result[count, 0] = item;
                    count++;
                }
            }

            // Trims spare capacity so the result has exactly count rows.
            if (result != null && count != result.Length)
            {
                var reshapedArray = new T[count, 1];
                Array.Copy(result, reshapedArray, count);
                result = reshapedArray;
            }
            return result;
        }

        /// <summary>
        /// A null matrix means an error is already set in the context, so null is returned without
        /// wrapping.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader c)
        {
            var myArray = EvaluateXml(context, c);
            if (myArray == null)
                return null;

            var resultArray = new CalcRange(context.Context, true);
            resultArray.OnArea(myArray);
            return resultArray;
        }
    }
    #endregion
}
