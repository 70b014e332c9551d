/*
 * A VB parser variant for code snippets. It parses the whole input as the body of one synthetic
 * class named EmptyClass under a Unit root, so member-level code parses without a class
 * declaration. CreateRepository changes the base code-completion repository when it is
 * reflection-based: it removes System.Windows.Forms and adds the report assembly, the VB runtime
 * assembly and the namespace of Globals.
 */
using VelneNo.Syntax.Parsers;
using System;
using System.Drawing;
using VelneNo.Syntax;
using VelneNo.Syntax.CodeCompletion;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors
{
	internal sealed class VbSnippetParser : VbParser
	{
		private const string EmptyClassName = "EmptyClass";

		public override ICodeCompletionRepository CreateRepository()
		{
			var repository = base.CreateRepository();
			if (repository is IReflectionRepository rRepo) {
				rRepo.UnregisterAssembly("System.Windows.Forms", true);
				rRepo.RegisterAssembly(typeof(GrapeCity.QuaveRen.PageReport).Assembly);
				rRepo.RegisterAssembly(typeof(Microsoft.VisualBasic.VBCodeProvider).Assembly);
				rRepo.RegisterNamespace(typeof(GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Globals).Namespace);
			}
			return repository;
		}

		private bool ParseEmptyClass() {
			bool result = true;

			SyntaxNode clsNode = new SyntaxNode(TokenPosition, EmptyClassName, SyntaxNodeTypes.Class, SyntaxNodeOptions.BackIndentation);
			clsNode.Name = EmptyClassName;
			AddNode(clsNode);
			// Nodes parsed from the body attach under the synthetic class while it is on the tree
			// stack; the pop in finally keeps the stack balanced even if parsing throws.
			SyntaxTree.Push(clsNode);

			try {
				if( !ParseClassBody() ) 
				{
					result = false;
				}
			}
			finally {
				SyntaxTree.Pop();
			}
			
			// The class and root ranges end at prevPosition, where the base parser stood after
			// parsing the body.
			clsNode.Range.EndPoint = prevPosition;
			return result;
		}

		protected override bool ParseUnit() {
			ISyntaxNode unitNode = SyntaxTree.Root;
			unitNode.NodeType = SyntaxNodeTypes.Unit;
			unitNode.Position = Point.Empty;

			bool result = ParseEmptyClass();
			SyntaxTree.Root.Range.EndPoint = prevPosition;

			return result;
		}
	}
}
