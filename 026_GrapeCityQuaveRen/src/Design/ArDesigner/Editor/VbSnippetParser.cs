/*
 * Feeds VB script code completion for section reports. VbSnippetParser parses the whole script as
 * the body of a partial class in a fixed namespace and passes report-object work to
 * ScriptParserImpl. On each refresh, ScriptParserImpl first removes everything it registered
 * before. It then registers the report as rpt and generates C# source that declares a public field
 * for each uniquely named section and control. It parses that source into a tree, registers the
 * tree, and reparses the script so those names resolve inside the same class.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Text; 
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using GrapeCity.QuaveRen.SectionReportModel; 
using VelneNo.Editor.TextSource;
using VelneNo.Syntax;
using VelneNo.Syntax.CodeCompletion;
using VelneNo.Syntax.Parsers;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Editor
{
	internal sealed class ScriptParserImpl
	{
		/// <summary>
		/// These two names are used both by the generated C# class and by the namespace and class
		/// nodes built in ParseEmptyClass, so both describe the same partial class.
		/// </summary>
		internal const string ScriptNamespace = "DataDynamics.QuaveRen";
		internal const string ScriptClass = "ReportScript";
		private readonly NetSyntaxParser _parser;
		private bool _pendingRegisteringUsings;
		/// <summary>
		/// _registeredObjects holds only what was passed to RegisterObject ("rpt"). _objectNames
		/// also holds every report item name, for ObjectNames.
		/// </summary>
		private readonly IList<string> _registeredObjects = new List<string>();
		private readonly IList<string> _objectNames = new List<string>();
		private readonly IList<ISyntaxTree> _registeredTrees = new List<ISyntaxTree>();

		public ScriptParserImpl(NetSyntaxParser parser)
		{
			if (parser == null)
				throw new ArgumentNullException("parser");

			_parser = parser;
			// The assembly and default namespaces are registered once, on the first refresh with a
			// non-null report, and are never unregistered.
			_pendingRegisteringUsings = true;
		}

		public void RefreshReportObjects(SectionReport report)
		{
			foreach (string regObject in _registeredObjects)
			{
				_parser.UnregisterObject(regObject);
			}
			_registeredObjects.Clear();

			foreach (ISyntaxTree registeredTree in _registeredTrees)
			{
				_parser.CompletionRepository.UnregisterSyntaxTree(registeredTree);
			}
			_registeredTrees.Clear();
			_objectNames.Clear();

			// A null report returns after the cleanup above, leaving nothing registered and
			// ObjectNames empty.
			if (report == null)
				return;

			if (_pendingRegisteringUsings)
			{
				_parser.RegisterAssembly(typeof(SectionReport).Assembly);
				foreach (string ns in report.ScriptReferences.DefaultNamespaces)
				{
					_parser.RegisterNamespace(ns);
				}
				_pendingRegisteringUsings = false;
			}

			_parser.RegisterObject("rpt", report);
			
			_registeredObjects.Add("rpt");
			_objectNames.Add("rpt");

			// GetReportObjects is an iterator, so the sections are walked again at each
			// enumeration: once for code generation and once more in the loop below.
			IEnumerable<System.Collections.Generic.KeyValuePair<string, object>> namedObjects = GetReportObjects(report);

			var namedItems = GenerateNamedItems(namedObjects).ToString();
			// Everything before the first "class" is dropped and "partial " is prepended. For
			// example, "public class ReportScript {...}" becomes "partial class ReportScript
			// {...}".
			int index = namedItems.IndexOf("class");
			namedItems = "partial " + namedItems.Substring(index);

			// A separate C# parser is used here only to produce a syntax tree for the completion
			// repository.
			var parser = new CsParser
			{
				Strings = new TextStrings
				{
					Text = string.Format("namespace {0} {{ {1} }}", ScriptNamespace, namedItems)
				}
			};
			parser.ReparseText();
			var tree = parser.SyntaxTree;
			_registeredTrees.Add(tree);
			_parser.CompletionRepository.RegisterSyntaxTree(tree);

			foreach (var namedObject in namedObjects)
			{
				_objectNames.Add(namedObject.Key);
			}

			// refresh typeInfo
			_parser.ReparseText();
		}

		/// <summary>
		/// Lists "rpt" first, then the item names in discovery order. It returns the live list, so
		/// its contents change on the next refresh.
		/// </summary>
		public IEnumerable<string> ObjectNames
		{
			get { return _objectNames; }
		}

		private static IEnumerable<KeyValuePair<string, object>> GetReportObjects(SectionReport report)
		{
			if (report == null)
			    throw new ArgumentNullException("report");

			// The first use of a name wins, and empty names are skipped. A section's own name is
			// checked before its controls. If two sections each hold a control named txt1, only
			// the first txt1 is returned.
			var usedNames = new Dictionary<string, bool>();
			foreach (GrapeCity.QuaveRen.SectionReportModel.Section section in report.Sections)
			{
				if (!string.IsNullOrEmpty(section.Name))
				{
					if (!usedNames.ContainsKey(section.Name))
					{
						yield return new KeyValuePair<string, object>(section.Name, section);
						usedNames.Add(section.Name, true);
					}
				}

				foreach (ARControl control in section.Controls)
				{
					if (!string.IsNullOrEmpty(control.Name))
					{
						if (!usedNames.ContainsKey(control.Name))
						{
							yield return new KeyValuePair<string, object>(control.Name, control);
							usedNames.Add(control.Name, true);
						}
					}
				}
			}
		}

		private static StringBuilder GenerateNamedItems(IEnumerable<KeyValuePair<string, object>> reportItems)
		{
			var sb = new StringBuilder();
			using (var writer = new StringWriter(sb))
			{
				using (var provider = new CSharpCodeProvider())
				{
					ICodeGenerator generator = provider.CreateGenerator(writer);

					var scriptClass = new CodeTypeDeclaration(ScriptClass);
					scriptClass.Attributes = MemberAttributes.Public;
					scriptClass.IsClass = true;

					foreach (KeyValuePair<string, object> reportItem in reportItems)
					{
						// The field takes the object's runtime type, so completion on the name
						// offers that concrete class's members.
						var field = new CodeMemberField(reportItem.Value.GetType(), reportItem.Key);
						field.Attributes = MemberAttributes.Public;
						scriptClass.Members.Add(field);
					}

					generator.GenerateCodeFromType(scriptClass, writer, new CodeGeneratorOptions());
				}
			}

			return sb;
		}
	}

	internal sealed class VbSnippetParser : VbParser, IReportScriptParser
	{
		private readonly ScriptParserImpl _scriptStuff;
		private const string EmptyClass = "EmptyClass";
	
		/// <summary>
		///  Initializes a new instance of the VbSnippetParser class.
		/// </summary>
		public VbSnippetParser()
		{
			_scriptStuff = new ScriptParserImpl(this);
		}

		/// <summary>
		/// The whole text is parsed as members of ReportScript, so script code needs no namespace
		/// or class declaration.
		/// </summary>
		protected override bool ParseUnit()
		{
			ISyntaxNode unit = SyntaxTree.Root;

			unit.NodeType = CodeNodeType.Unit;
			unit.Position = Point.Empty;

			bool result = ParseEmptyClass();

			// cater for EOF (include unmatched tokens);
			SyntaxTree.Root.Range.EndPoint = prevPosition;

			// clear stack
			if (!ClearStack())
				result = false;

			// fix regions
			if (!FixupRegions(SyntaxTree.Current))
				result = false;

			return result;
		}

		private bool ParseEmptyClass()
		{
			bool result = true;
			// Both nodes start at the current token. Each is pushed so ParseClassBody adds members
			// beneath it, and each is popped in finally so the tree stack stays balanced if
			// parsing throws.
			ISyntaxNode parentTypeNode = new SyntaxNode(
				TokenPosition,
				TokenString,
				CodeNodeType.Namespace,
				SyntaxNodeOptions.BackIndentation);
			parentTypeNode.Name = ScriptParserImpl.ScriptNamespace;
			// for code completion
			parentTypeNode.Options |= SyntaxNodeOptions.CodeCompletion;

			ISyntaxNode typeNode = new SyntaxNode(
				TokenPosition,
				TokenString,
				CodeNodeType.Class,
				SyntaxNodeOptions.BackIndentation);
			typeNode.Name = ScriptParserImpl.ScriptClass;
			// for code completion
			typeNode.Options |= SyntaxNodeOptions.CodeCompletion;

			typeNode.AddAttribute(
				new SyntaxAttribute(
					TokenPosition,
					NetNodeType.Modifier.ToString(),
					"partial"));

			AddNode(parentTypeNode);
			SyntaxTree.Push(parentTypeNode);
			try
			{
				AddNode(typeNode);
				SyntaxTree.Push(typeNode);
				try
				{
					if (!ParseClassBody())
						result = false;
				}
				finally
				{
					SyntaxTree.Pop();
				}

				// The end is set one row below the current token so the class range covers the
				// last line.
				typeNode.Range.EndPoint = new Point(TokenPosition.X, TokenPosition.Y + 1);
			}
			finally
			{
				SyntaxTree.Pop();
			}

			parentTypeNode.Range.EndPoint = new Point(TokenPosition.X, TokenPosition.Y + 1);

			return result;
		}

		public void RefreshReportObjects(SectionReport report)
		{
			_scriptStuff.RefreshReportObjects(report);
		}

		public IEnumerable<string> ObjectNames
		{
			get { return _scriptStuff.ObjectNames; }
		}

		/// <summary>
		/// Report scripts offer no code snippets.
		/// </summary>
		public override ICodeSnippetsProvider CodeSnippets
		{
			get { return null; }
		}
	}
}
