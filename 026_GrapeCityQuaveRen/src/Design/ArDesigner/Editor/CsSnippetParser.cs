/*
 * Parses a C# script as the body of a partial class nested inside one fixed outer node, so bare
 * member declarations get completion and outlining. ParseUnit sets up the root and calls
 * ParseEmptyClass, which pushes the two synthetic nodes around ParseClassBody; it then clears the
 * stack and fixes regions. Report-object data lives in a ScriptParserImpl that holds this parser;
 * RefreshReportObjects fills it and ObjectNames reads from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Syntax;
using VelneNo.Syntax.CodeCompletion;
using VelneNo.Syntax.Parsers;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Editor
{
    internal sealed class CsSnippetParser : CsParser, IReportScriptParser
    {
        private readonly ScriptParserImpl _scriptStuff;

        public CsSnippetParser() {
            _scriptStuff = new ScriptParserImpl(this);
        }
        protected override bool ParseUnit() {
            ISyntaxNode ns = this.SyntaxTree.Root;
            ns.NodeType = 1;
            ns.Position = Point.Empty;

            // Each later step runs even after an earlier one returns false, so the parse always
            // finishes and only the returned flag records failure.
            bool result = this.ParseEmptyClass();
            this.SyntaxTree.Root.Range.EndPoint = this.prevPosition;

            if (!ClearStack())
                result = false;

            if (!FixupRegions(this.SyntaxTree.Current))
                result = false;

            return result;
        }
        private bool ParseEmptyClass() {
            bool result = true;

            // Two synthetic nodes start at the current token: an outer one of type 7 and an inner
            // one of type 8 named "ReportScript" that carries a partial modifier.
            ISyntaxNode ns = new SyntaxNode(this.TokenPosition, this.TokenString, 7, SyntaxNodeOptions.BackIndentation);
            ns.Name = "DataDynamics.QuaveRen";
            ns.Options |= SyntaxNodeOptions.CodeCompletion;

            ISyntaxNode classNamespace = new SyntaxNode(this.TokenPosition, this.TokenString, 8, SyntaxNodeOptions.BackIndentation);
            classNamespace.Name = "ReportScript";
            classNamespace.Options |= SyntaxNodeOptions.CodeCompletion;
            classNamespace.AddAttribute(new SyntaxAttribute(TokenPosition, NetNodeType.Modifier.ToString(), "partial"));
            AddNode(ns);
            SyntaxTree.Push(ns);
            // The try/finally blocks pop what was pushed, so the tree stack stays balanced even if
            // ParseClassBody throws.
            try {
                this.AddNode(classNamespace);
                this.SyntaxTree.Push(classNamespace);
                try {
                    if (!ParseClassBody())
                        result = false;
                } finally {
                    this.SyntaxTree.Pop();
                }
                // The end point is set one line below the current token so the range includes the
                // last line of the script.
                classNamespace.Range.EndPoint = new Point(this.TokenPosition.X, this.TokenPosition.Y + 1);
            } finally {
                this.SyntaxTree.Pop();
            }

            ns.Range.EndPoint = new Point(this.TokenPosition.X, this.TokenPosition.Y + 1);

            return result;
        }

        public void RefreshReportObjects(SectionReport report) {
            _scriptStuff.RefreshReportObjects(report);
        }

        public override ICodeSnippetsProvider CodeSnippets {
            get {
                return null;
            }
        }

        public IEnumerable<string> ObjectNames {
            get {
                return this._scriptStuff.ObjectNames;
            }
        }
    }
}
