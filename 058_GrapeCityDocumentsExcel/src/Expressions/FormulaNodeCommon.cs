/*
 * Defines the syntax visitor base and four visitors that walk a formula tree, where each node's
 * Accept calls the matching Visit method. NodeCloner rebuilds a tree by reading Result after every
 * child visit. NodeComparer holds one node in Node, is accepted by the other node, and leaves the
 * answer in IsEqual. FormulaWriter turns a tree back into formula text through a
 * FormulaTokenWriter configured from an UnParseContext. ReferenceShifter moves relative cell
 * references in place by row and column offsets. Because results travel through shared fields
 * rather than return values, each result must be read right after the Accept call that produced
 * it.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Resources;
using Microsoft.Extensions.Logging;
using System.Globalization;

namespace GrapeCity.Documents.Excel.Expressions
{
    /// <summary>
    /// Copies a tree; after x.Accept(cloner), Result holds the new node built for x. Leaf values go
    /// into new nodes, while EmptyNode stays the shared instance.
    /// </summary>
    internal class NodeCloner : ISyntaxVisitor
    {
        SyntaxNode _child;

        public SyntaxNode Result
        {
            get { return _child; }
            private set
            {
                _child = value;
            }
        }

        public override void VisitEmpty(EmptyNode node)
        {
            Result = EmptyNode.Instance;
        }

        public override void VisitArray(ArrayNode node)
        {
            var value = node.Elements;
            // Array.Clone makes a shallow copy, so replacing cells in the copy's array does not
            // touch the source node's array; the new ArrayNode constructor validates the copy
            // again.
            if (value != null)
                value = (object[,])value.Clone();
            Result = new ArrayNode(value);
        }

        public override void VisitError(ErrorNode node)
        {
            Result = new ErrorNode(node.Value);
        }

        public override void VisitFunction(FunctionNode node)
        {
            var f = new FunctionNode(node.Name);
            Process(node, f);

            Result = f;
        }

        /// <summary>
        /// Visits each child in order and appends the copy it produced. Result is overwritten by
        /// every child visit, so it is read immediately after each Accept, and callers set Result
        /// to the parent copy only after this returns.
        /// </summary>
        void Process(NonTerminalNode node, NonTerminalNode childNode)
        {
            foreach (var x in node.Children)
            {
                x.Accept(this);
                childNode.Children.Add(Result);
            }
        }

        public override void VisitLogical(LogicalNode node)
        {
            Result = new LogicalNode(node.Value);
        }

        public override void VisitName(NameNode node)
        {
            var f = new NameNode(node.Name, node.Workbook, node.WorksheetName, node.LastWorksheetName);
            Result = f;
        }

        public override void VisitNumber(NumberNode node)
        {
            Result = new NumberNode(node.Value);
        }

        public override void VisitOperator(OperatorNode node)
        {
            OperatorNode opNode = new OperatorNode(node.Kind);
            Process(node, opNode);

            Result = opNode;
        }

        public override void VisitParenthesis(ParenthesisNode node)
        {
            ParenthesisNode parenNode = new ParenthesisNode();
            Process(node, parenNode);

            Result = parenNode;
        }

        public override void VisitReference(ReferenceNode node)
        {
            // ReferenceShifter edits a node's Reference in place, which is why the copy is given
            // Reference.Clone() rather than the same Reference.
            Result = new ReferenceNode(node.Reference.Clone());
        }

        public override void VisitTableItem(TableItemNode node)
        {
            Result = new TableItemNode(node.TableName, node.ItemType, node.ColumnFrom, node.ColumnTo);
        }

        public override void VisitText(TextNode node)
        {
            Result = new TextNode(node.Value);
        }
    }

    /// <summary>
    /// Compares trees by structure. Set Node to the left node, call Accept on the right node, then
    /// read IsEqual. Each Visit first checks that the left node has the same concrete type, then
    /// compares values and, for nodes with children, compares the children recursively.
    /// </summary>
    internal class NodeComparer : ISyntaxVisitor
    {
        SyntaxNode _node;

        /// <summary>
        /// One comparer per thread is reused; ThreadStatic keeps threads from overwriting each
        /// other's Node and IsEqual.
        /// </summary>
        [ThreadStatic]
        static NodeComparer _instance;

        bool _equal;

        /// <summary>
        /// Returns this thread's shared comparer with Node replaced and IsEqual reset to false, so
        /// any state left on it by an earlier caller on the same thread is discarded.
        /// </summary>
        public static NodeComparer GetInstance(SyntaxNode node = null)
        {
            if (_instance == null)
                _instance = new NodeComparer(node);
            else
            {
                _instance.Node = node;
                _instance.IsEqual = false;
            }
            return _instance;
        }

        protected NodeComparer(SyntaxNode node)
        {
            Node = node;
        }

        public SyntaxNode Node
        {
            get { return _node; }
            private set
            {
                _node = value;
            }
        }

        public bool IsEqual
        {
            get { return _equal; }
            private set
            {
                _equal = value;
            }
        }

        bool Compare(IList<SyntaxNode> xChildren, IList<SyntaxNode> yChildren)
        {
            // The same list instance, including both lists being null, counts as equal without
            // looking at the children.
            if (xChildren == yChildren)
                return true;

            if (xChildren == null)
                return false;

            if (xChildren.Count != yChildren.Count)
                return false;

            if (xChildren.Count < 1)
                return true;

            // This is the same shared instance as the caller, so the loop overwrites its Node and
            // IsEqual. The caller still gets the right answer because it assigns IsEqual from this
            // method's return value afterwards. Node is left pointing at the last child compared.
            var v = GetInstance();
            for (int i = 0; i < xChildren.Count; i++)
            {
                v.Node = xChildren[i];
                yChildren[i].Accept(v);
                if (!v.IsEqual)
                    return false;
            }

            return true;
        }

        public override void VisitArray(ArrayNode node)
        {
            if (Node is ArrayNode)
            {
                var x = (ArrayNode)Node;
                IsEqual = Compare(x.Elements, node.Elements);
            }
            else
                IsEqual = false;
        }

        bool Compare(object[,] x, object[,] y)
        {
            if (x == y)
                return true;

            if (x == null || y == null)
                return false;

            // All checked arrays start at 0, so equal upper bounds mean equal shapes; for example,
            // a 2-by-3 array has upper bounds 1 and 2.
            if (x.GetUpperBound(0) != y.GetUpperBound(0) || x.GetUpperBound(1) != y.GetUpperBound(1))
                return false;

            for (int i = 0; i <= x.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= x.GetUpperBound(1); j++)
                {
                    // object.Equals compares boxed values by type as well as value, so an int 1
                    // and a double 1.0 in the same cell count as different.
                    if (!object.Equals(x[i, j], y[i, j]))
                        return false;
                }
            }

            return true;
        }

        public override void VisitEmpty(EmptyNode node)
        {
            IsEqual = Node is EmptyNode;
        }

        public override void VisitError(ErrorNode node)
        {
            if (Node is ErrorNode)
            {
                var x = (ErrorNode)Node;
                IsEqual = object.Equals(x.Value, node.Value);
            }
            else
                IsEqual = false;
        }

        public override void VisitFunction(FunctionNode node)
        {
            if (Node is FunctionNode)
            {
                var x = (FunctionNode)Node;
                IsEqual = x.Name == node.Name && Compare(x.Children, node.Children);
            }
            else
                IsEqual = false;
        }

        public override void VisitLogical(LogicalNode node)
        {
            if (Node is LogicalNode)
            {
                var x = (LogicalNode)Node;
                IsEqual = x.Value == node.Value;
            }
            else
                IsEqual = false;
        }

        public override void VisitName(NameNode node)
        {
            if (Node is NameNode)
            {
                var x = (NameNode)Node;
                // Names match only when the name, both sheet names and the workbook are all equal;
                // the workbook is compared with its default equality comparer.
                IsEqual =
                    x.Name == node.Name
                    && x.LastWorksheetName == node.LastWorksheetName
                    && EqualityComparer<WorkbookReference>.Default.Equals(x.Workbook, node.Workbook)
                    && x.WorksheetName == node.WorksheetName;
            }
            else
                IsEqual = false;
        }

        public override void VisitNumber(NumberNode node)
        {
            if (Node is NumberNode)
            {
                var x = (NumberNode)Node;
                IsEqual = x.Value == node.Value;
            }
            else
                IsEqual = false;
        }

        public override void VisitOperator(OperatorNode node)
        {
            if (Node is OperatorNode)
            {
                var x = (OperatorNode)Node;
                IsEqual = x.Kind == node.Kind && Compare(x.Children, node.Children);
            }
            else
                IsEqual = false;
        }

        public override void VisitParenthesis(ParenthesisNode node)
        {
            if (Node is ParenthesisNode)
            {
                var x = (ParenthesisNode)Node;
                IsEqual = Compare(x.Children, node.Children);
            }
            else
                IsEqual = false;
        }

        public override void VisitReference(ReferenceNode node)
        {
            if (Node is ReferenceNode)
            {
                var x = (ReferenceNode)Node;
                IsEqual = EqualityComparer<Reference>.Default.Equals(x.Reference, node.Reference);
            }
            else
                IsEqual = false;
        }

        public override void VisitTableItem(TableItemNode node)
        {
            if (Node is TableItemNode)
            {
                var x = (TableItemNode)Node;
                IsEqual = x.ColumnFrom == node.ColumnFrom && x.ColumnTo == node.ColumnTo && x.ItemType == node.ItemType && x.TableName == node.TableName;
            }
            else
                IsEqual = false;
        }

        public override void VisitText(TextNode node)
        {
            if (Node is TextNode)
            {
                var x = (TextNode)Node;
                IsEqual = x.Value == node.Value;
            }
            else
                IsEqual = false;
        }
    }

    /// <summary>
    /// Writes a tree as formula text by visiting it depth-first and sending tokens to a
    /// FormulaTokenWriter over the given FragmentBuilder. The context chooses A1 or R1C1
    /// references, the external-link format and the current sheet name.
    /// </summary>
    internal class FormulaWriter : ISyntaxVisitor
    {
        readonly FormulaTokenWriter _textWriter;

        readonly UnParseContext _ctx;

        readonly ILogger _logger = LogHelper.GetLogger<FormulaWriter>();

        public FormulaWriter(FragmentBuilder builder, UnParseContext ctx)
        {
            _textWriter = new FormulaTokenWriter(builder, ctx.FormulaSettings);
            _ctx = ctx;
        }

        public override void VisitArray(ArrayNode node)
        {
            _textWriter.WriteText("{");
            var items = node.Elements;
            if (items != null)
                _textWriter.WriteArray(items);
            _textWriter.WriteText("}");
        }

        public override void VisitEmpty(EmptyNode node)
        {
        }

        public override void VisitError(ErrorNode node)
        {
            CalcError val = node.Value;
            _textWriter.WriteError(val);
        }

        public override void VisitFunction(FunctionNode node)
        {
            // In File format, a name found in FormulaParser.KnownFunctionNames is written with the
            // _xlfn. prefix; all other names are written as they are.
            if (_ctx.ExternalLinks == FormulaFormat.File && FormulaParser.KnownFunctionNames.Contains(node.Name))
                _textWriter.WriteText("_xlfn." + node.Name);
            else
                _textWriter.WriteText(node.Name);
            _textWriter.WriteText("(");

            // Arguments are separated by commas. An EmptyNode writes nothing, so a function F with
            // children 1, EmptyNode and 2 comes out as F(1,,2).
            bool firstParameter = true;
            foreach (var param in node.Children)
            {
                if (!firstParameter)
                {
                    _textWriter.WriteText(",");
                }
                param.Accept(this);
                firstParameter = false;
            }
            _textWriter.WriteText(")");
        }

        public override void VisitLogical(LogicalNode node)
        {
            _textWriter.WriteBoolean(node.Value);
        }

        /// <summary>
        /// Builds an optional book-and-sheet prefix before the name. With no workbook, sheet Sheet1
        /// and name X, the output is Sheet1!X; with last sheet Sheet3 it is Sheet1:Sheet3!X. A
        /// workbook, or a sheet name that IsAmbiguousName flags, puts the whole prefix in single
        /// quotes and doubles any quote inside it.
        /// </summary>
        public override void VisitName(NameNode node)
        {
            string w = null;
            string book = String.Empty;
            if (node.Workbook != null)
                book = node.Workbook.ToString();
            var ws = node.WorksheetName ?? w;
            if (!String.IsNullOrEmpty(ws))
            {
                if (node.LastWorksheetName != null)
                    book = book + ws + ":" + node.LastWorksheetName;
                else
                    book += ws;
            }
            if (!String.IsNullOrEmpty(book))
            {
                if (Reference.IsAmbiguousName(ws) || Reference.IsAmbiguousName(node.LastWorksheetName) || node.Workbook != null)
                    book = "'" + book.Replace("'", "''") + "'";
                book += "!";
            }
            else if (ws == String.Empty)
                book = "!";
            _textWriter.WriteText(book + node.Name);
        }

        public override void VisitNumber(NumberNode node)
        {
            _textWriter.WriteNumber(node.Value);
        }

        public override void VisitOperator(OperatorNode node)
        {
            var children = node.Children;
            // CheckOperatorNode throws unless the child count and empty children fit the kind.
            CheckOperatorNode(node.Kind, children);
            if (children.Count == 0)
                return;

            // With one child (Percentage or Spill), the operator is written after the operand, for
            // example A1 followed by %.
            if (children.Count == 1)
            {
                children[0].Accept(this);
                _textWriter.WriteOperator(node.Kind);
            }
            else
                WriteInfix(node.Kind, children);
        }

        /// <summary>
        /// Addition, Subtraction and Single need two children, and only the second may not be
        /// EmptyNode. This lets an EmptyNode first child stand for a unary form: WriteInfix writes
        /// nothing for it, then the operator, then the operand, as in -5. The other binary kinds
        /// need two non-empty children, Percentage and Spill need one, and any other kind throws.
        /// </summary>
        static void CheckOperatorNode(OperatorKind kind, IList<SyntaxNode> children)
        {
            switch (kind)
            {
                case OperatorKind.Single:
                case OperatorKind.Addition:
                case OperatorKind.Subtraction:
                    if (children.Count != 2)
                        throw CreateInvalidOperationException(kind, 2, children.Count);
                    CheckEmptyNode(children[1]);
                    break;
                case OperatorKind.Multiply:
                case OperatorKind.Division:
                case OperatorKind.Exponent:
                case OperatorKind.Concatenate:
                case OperatorKind.Equality:
                case OperatorKind.Inequality:
                case OperatorKind.LessThan:
                case OperatorKind.LessThanOrEqual:
                case OperatorKind.GreaterThan:
                case OperatorKind.GreaterThanOrEqual:
                case OperatorKind.Intersection:
                case OperatorKind.Range:
                case OperatorKind.Union:
                    if (children.Count != 2)
                        throw CreateInvalidOperationException(kind, 2, children.Count);
                    CheckEmptyNode(children[0]);
                    CheckEmptyNode(children[1]);
                    break;
                case OperatorKind.Percentage:
                case OperatorKind.Spill:
                    if (children.Count != 1)
                        throw CreateInvalidOperationException(kind, 1, children.Count);
                    CheckEmptyNode(children[0]);
                    break;
                default:
                    throw new InvalidOperationException("OperatorKind = " + kind);
            }
        }

        static void CheckEmptyNode(SyntaxNode node)
        {
            // A reference comparison is enough because EmptyNode has only one instance.
            if (node == EmptyNode.Instance)
                throw new InvalidOperationException(ResourceStrings.ExceptionOperatorNodeChildType2);
        }

        static Exception CreateInvalidOperationException(OperatorKind kind, int expected, int actual)
        {
            var msg = ResourceStrings.ExceptionOperatorNodeChildrenCount2;
            return new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, msg, kind.ToString(), expected, actual));
        }

        /// <summary>
        /// Writes the operator between children but not before the first; children a and b give a,
        /// operator, b.
        /// </summary>
        public void WriteInfix(OperatorKind kind, IList<SyntaxNode> children)
        {
            for (int i = 0; i < children.Count; i++)
            {
                if (i > 0)
                    _textWriter.WriteOperator(kind);
                children[i].Accept(this);
            }
        }

        /// <summary>
        /// Writes the children comma-separated inside one pair of parentheses, for example (A1,B1).
        /// </summary>
        public override void VisitParenthesis(ParenthesisNode node)
        {
            _textWriter.WriteText("(");
            var children = node.Children;
            for (int i = 0; i < children.Count; i++)
            {
                if (i > 0)
                    _textWriter.WriteText(",");
                children[i].Accept(this);
            }
            _textWriter.WriteText(")");
        }

        public override void VisitReference(ReferenceNode node)
        {
            // The context chooses the reference style: R1C1 text is built as a string, while A1 is
            // written directly to the underlying writer.
            if (_ctx.IsR1C1)
                _textWriter.WriteText(node.Reference.FormatR1C1(null, _ctx));
            else
                node.Reference.WriteA1(_textWriter.GetWriter(), _ctx);
        }

        /// <summary>
        /// The context's sheet name is passed as the table name, so the table prefix can be left
        /// out when the two match.
        /// </summary>
        public override void VisitTableItem(TableItemNode node)
        {
            var s = GetText(node, _ctx.ExternalLinks, _ctx.SheetName);
            _textWriter.WriteText(s);
        }

        /// <summary>
        /// Builds a structured table reference from the item type (special items), an optional
        /// column or column range, and the table name. Body collects the bracketed part, text
        /// collects the special items, and propertyCount counts the parts that need an outer pair
        /// of brackets when there is more than one.
        /// </summary>
        static string GetText(TableItemNode node, FormulaFormat formulaType = FormulaFormat.General, string tableName = null)
        {
            string body = null;
            string text = null;
            int propertyCount = 0;

            // Structured References examples:
            // https://support.office.com/en-us/article/using-structured-references-with-excel-tables-f5ed2452-2337-4f71-bed3-c8ae6d2b276e#ID0EABAAA

            if (node.ItemType != 0)
            {
                // In General format, This Row uses the @ shorthand. Column Col1 gives [@Col1] and
                // "My Col" gives [@[My Col]], because a space forces brackets; a column range is
                // always bracketed, as in [@[A]:[B]].
                if (formulaType == FormulaFormat.General && node.ItemType == TableItemType.ThisRow)
                {
                    body = "@";
                    if (node.ColumnFrom != null)
                    {
                        if (node.ColumnTo != null)
                            body += GetColumnName(node.ColumnFrom, true) + ":" + GetColumnName(node.ColumnTo, true);
                        else
                            body += GetColumnName(node.ColumnFrom, false);
                    }
                    body = "[" + body + "]";
                }
                else if (node.ItemType == TableItemType.All)
                {
                    text += "[#All]";
                    propertyCount++;
                }
                else if (node.ItemType == TableItemType.ThisRow)
                {
                    text += "[#This Row]";
                    propertyCount++;
                }
                else
                {
                    if ((node.ItemType & TableItemType.Headers) == TableItemType.Headers)
                    {
                        if (text != null)
                            text += ",";
                        text += "[#Headers]";
                        propertyCount++;
                    }
                    if ((node.ItemType & TableItemType.Data) == TableItemType.Data)
                    {
                        if (text != null)
                            text += ",";
                        text += "[#Data]";
                        propertyCount++;
                    }
                    if ((node.ItemType & TableItemType.Totals) == TableItemType.Totals)
                    {
                        if (text != null)
                            text += ",";
                        text += "[#Totals]";
                        propertyCount++;
                    }
                }
            }

            // Columns here are always bracketed. With ItemType Data and column Sales, text is
            // [#Data] and body becomes [#Data],[Sales] with a count of 2. It is then wrapped as
            // [[#Data],[Sales]] and prefixed with the table name, giving Table1[[#Data],[Sales]].
            if (body == null)
            {
                if (node.ColumnFrom != null)
                {
                    if (node.ColumnTo != null)
                    {
                        body += GetColumnName(node.ColumnFrom, true) + ":" + GetColumnName(node.ColumnTo, true);
                        propertyCount += 2;
                    }
                    else
                    {
                        body += GetColumnName(node.ColumnFrom, true);
                        propertyCount++;
                    }
                    if (text != null)
                        body = text + "," + body;
                }
                else
                    body = text;
                // A single column whose name starts or ends with a space gets an extra outer pair,
                // so " X" becomes [[ X]].
                if (propertyCount > 1 || node.ColumnFrom != null && (node.ColumnFrom.StartsWith(" ", StringComparison.Ordinal) || node.ColumnFrom.EndsWith(" ", StringComparison.Ordinal)))
                    body = "[" + body + "]";
            }

            // With neither special items nor columns the whole table is meant: the bare table name
            // in General format, and the name followed by [] otherwise.
            if (body == null)
            {
                if (formulaType != FormulaFormat.General)
                    return node.TableName + "[]";
                return node.TableName;
            }
            if (node.TableName != tableName)
                return node.TableName + body;
            // When the table matches the context name, the prefix is dropped only for a single
            // column with no item type or with This Row; for example, column Sales in the current
            // table is written as [Sales].
            if (node.ColumnTo == null)
            {
                if (node.ItemType == 0 || node.ItemType == TableItemType.ThisRow)
                    return body;
            }
            return node.TableName + body;
        }

        /// <summary>
        /// Escapes ', #, [ and ] with a leading apostrophe, so a[1] becomes a'[1']. The name is
        /// returned without brackets only when escaping is not forced and every character is a
        /// letter or digit.
        /// </summary>
        static string GetColumnName(string name, bool forceEscape)
        {
            name = name.Replace("'", "''");
            name = name.Replace("#", "'#");
            name = name.Replace("[", "'[");
            name = name.Replace("]", "']");
            if (forceEscape)
                return "[" + name + "]";
            var useEscape = true;
            for (int i = 0; i < name.Length; i++)
            {
                if (!Char.IsLetterOrDigit(name[i]))
                {
                    useEscape = false;
                    break;
                }
            }
            if (!useEscape)
                return "[" + name + "]";
            return name;
        }

        public override void VisitText(TextNode node)
        {
            var text = node.Value;
            // A null value logs a warning and writes nothing, so that operand is missing from the
            // output text.
            if (text == null)
            {
                _logger.LogWarning("Partial deserialization detected in TextNode.");
                return;
            }
            _textWriter.WriteString(text);
        }
    }

    /// <summary>
    /// Abstract base for all visitors, with one Visit method for each of the twelve node types;
    /// every visitor must implement all of them, even as empty bodies.
    /// </summary>
    internal abstract class ISyntaxVisitor
    {
        public abstract void VisitEmpty(EmptyNode node);

        public abstract void VisitArray(ArrayNode node);

        public abstract void VisitParenthesis(ParenthesisNode node);

        public abstract void VisitFunction(FunctionNode node);

        public abstract void VisitOperator(OperatorNode node);

        public abstract void VisitTableItem(TableItemNode node);

        public abstract void VisitName(NameNode node);

        public abstract void VisitReference(ReferenceNode node);

        public abstract void VisitError(ErrorNode node);

        public abstract void VisitLogical(LogicalNode node);

        public abstract void VisitText(TextNode node);

        public abstract void VisitNumber(NumberNode node);
    }

    /// <summary>
    /// Shifts relative references by RowOffset and ColumnOffset, changing the Reference objects of
    /// the visited tree in place; nodes that hold no reference are left unchanged. Clone the tree
    /// first if the original must keep its positions.
    /// </summary>
    internal class ReferenceShifter : ISyntaxVisitor
    {
        public int ColumnOffset { get; set; }

        public int RowOffset { get; set; }

        public override void VisitArray(ArrayNode node)
        {
        }

        public override void VisitEmpty(EmptyNode node)
        {
        }

        public override void VisitError(ErrorNode node)
        {
        }

        public void ShiftChildren(NonTerminalNode node)
        {
            foreach (var x in node.Children)
                x.Accept(this);
        }

        public override void VisitFunction(FunctionNode node)
        {
            ShiftChildren(node);
        }

        public override void VisitLogical(LogicalNode node)
        {
        }

        public override void VisitName(NameNode node)
        {
        }

        public override void VisitNumber(NumberNode node)
        {
        }

        public override void VisitOperator(OperatorNode node)
        {
            ShiftChildren(node);
        }

        public override void VisitParenthesis(ParenthesisNode node)
        {
            ShiftChildren(node);
        }

        public override void VisitReference(ReferenceNode node)
        {
            Reference reference = node.Reference;
            // Error references have no position to move, so they are skipped.
            if (reference.IsError)
                return;
            // Only relative parts move. With RowOffset 2, a relative row 3 becomes 5 while an
            // absolute row stays put. The last row and column of a range are shifted separately,
            // only when they are themselves relative.
            if (reference.HasRow)
            {
                if (reference.IsRowRelative)
                    reference.Row += RowOffset;
                if (reference.IsRange && reference.IsLastRowRelative)
                    reference.LastRow += RowOffset;
            }

            if (reference.HasColumn)
            {
                if (reference.IsColumnRelative)
                    reference.Column += ColumnOffset;
                if (reference.IsRange && reference.IsLastColumnRelative)
                    reference.LastColumn += ColumnOffset;
            }
        }

        public override void VisitTableItem(TableItemNode node)
        {

        }

        public override void VisitText(TextNode node)
        {
        }
    }
}
