/*
 * Implements FILTERXML: the XML text is parsed, the XPath query is run against it, and each
 * matched node's string value becomes one row of a single-column array. Namespace declarations
 * found in the document are registered so queries can use their prefixes, with an unprefixed
 * namespace registered as "default". Only queries starting with "//" are accepted. Empty text, a
 * rejected query, unparsable XML or an invalid XPath all give #VALUE!.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    // https://support.microsoft.com/en-us/office/filterxml-function-4df3b08a-1bd4-4a13-a591-f249dbf5188a
    internal sealed class FILTERXMLFunctionExpression : TwoArgumentsFunctionExpression
    {
        public FILTERXMLFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        private XmlNamespaceManager GetXmlNamespaceManager(XPathNavigator navigator)
        {
            var mgr = new XmlNamespaceManager(navigator.NameTable);
            // Selects namespace nodes whose value does not appear among the namespaces of the
            // element's parent, so declarations inherited unchanged from the parent are not
            // visited again.
            var iter = navigator.Select("//namespace::*[not(. = ../../namespace::*)]");
            while (iter.MoveNext())
            {
                var node = iter.Current;
                string name = node.LocalName;
                if (string.IsNullOrEmpty(name)) name = "default";
                mgr.AddNamespace(name, node.Value);
            }

            return mgr;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            // A context value is borrowed, filled, copied into the cell result and then released.
            Value value = context.AllocValue();
            this.EvaluateAsMultiCells(context, operand1, operand2, value);
            value.AssignValue(context, ref result, true, true);
            context.DeallocValue();
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, Value result)
        {
            // Both arguments are evaluated here before their text is read; an error from either
            // leaves context.Error set and skips all parsing.
            this.FirstArgument.EvaluateCore(context, operand1, true);
            string xml = operand1.GetText(context, true);
            this.SecondArgument.EvaluateCore(context, operand2, true);
            string query = operand2.GetText(context, true);

            if (context.Error == CalcError.None)
            {
                if (xml != "" && query != "")
                {
                    if (IsValidToken(query))
                    {
                        var xmlReader = new StringReader(xml);
                        if (TryParseXml(xmlReader, out var doc))
                        {
                            var navigator = doc.CreateNavigator();
                            var namesapceManager = GetXmlNamespaceManager(navigator);

                            XPathNodeIterator iter;
                            int cnt;
                            try
                            {
                                iter = navigator.Select(query, namesapceManager);
                                // Count is read inside the try, so a query that fails only when it
                                // runs is also mapped to #VALUE!.
                                cnt = iter.Count;
                            }
                            catch (XPathException)
                            {
                                context.Error = CalcError.Value;
                                return;
                            }
                            // The array is sized by the match count with one column, and the loop
                            // advances the iterator once per row. Example:
                            // "<a><b>1</b><b>x</b></a>" with "//b" gives the rows 1 and "x".
                            ArrayConstants values = result.CreateValuesArray(cnt, 1);
                            CellValue[] items = values._items;

                            double dblValue = 0; // Just to use the TryConvertTo*, the value is not important
                            for (int i = 0; i < cnt; i++)
                            {
                                iter.MoveNext();
                                string val = iter.Current.Value;
                                if (!string.IsNullOrEmpty(val))
                                {
                                    // Node text that converts to a number or a date is stored as a
                                    // number; other text stays text, and an empty node value is
                                    // stored as an empty string.
                                    if (context.TryConvertToDouble(val, ref dblValue) || context.TryConvertToDateTime(val, ref dblValue))
                                        items[i].SetValue(context, dblValue);
                                    else
                                        items[i].SetValue(val);
                                }
                                else items[i].SetValue(string.Empty);
                            }
                            result.SetValue(values);
                            return;
                        }
                    }
                }
                context.Error = CalcError.Value;
            }
        }

        private bool IsValidToken(string xpath)
        {
            // Only the prefix is checked: "//b" passes while "/a/b" does not.
            if (xpath.Length >= 2 && xpath[0] == '/' && xpath[1] == '/')
                return true;

            return false;
        }

        private bool TryParseXml(StringReader stringReader, out XPathDocument res)
        {
            try
            {
                // DTD content is ignored and no resolver is set, so no external resources are
                // fetched. Any exception while reading makes this method report failure.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (XmlReader reader = XmlReader.Create(stringReader, settings))
                    res = new XPathDocument(reader);
                return true;
            }
            catch { res = null; return false; }
        }

        /// <summary>
        /// Declares an array as the expected return type.
        /// </summary>
        internal override ExpressionFlags GuessReturnTypeCore() => ExpressionFlags.Array;
    }
}
