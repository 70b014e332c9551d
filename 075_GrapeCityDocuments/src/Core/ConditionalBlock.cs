/*
 * Turns one matched template marker (calc, if, else or endif) into condition data. The marker's
 * whole text is reparsed by an expression parser fed from the data sources, and each field it
 * references is resolved to a binding path. The resolved paths become Condition-scoped tags in
 * Nodes, raw-to-resolved path pairs go into Aliases, and collection-valued paths go into
 * ValueFields. All of this runs once in the constructor, so culture, sources and resolver must be
 * assigned before ParseExpression is called.
 */
namespace GrapeCity.Documents.Core
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Globalization;

	internal class ConditionalBlock
	{
		public const string CalcTag = "calc";
		public const string IfTag = "if";
		public const string ElseIfTag = "eleseif";
		public const string ElseTag = "else";
		public const string EndIfTag = "endif";

		const int DelimiterLength = 2;

		private CultureInfo culture;
		private IDictionary<string, object> sources;
		private List<TemplateTag> nodes;

		private Dictionary<string, TemplateNode> targets;
		private Dictionary<string, string> aliases;
		private TemplateResolver resolver;
		private HashSet<string> valueFields;
		private string condition;
		private readonly MarkerKind ifType;

		public ConditionalBlock(Match match, CultureInfo culture, IDictionary<string, object> sources, TemplateResolver resolver)
		{
			this.culture = culture;
			this.sources = sources;

			this.resolver = resolver;

			// "cond_full" and "if_type" are named groups that the caller's regex must define.
			this.Condition = NormalizeCondition(match.Groups["cond_full"].Value);
			this.ifType = ParseIfType(match.Groups["if_type"].Value);

			// The whole matched text is parsed, not just Condition, so fields anywhere in the
			// marker are collected.
			this.ParseExpression(match.Value);
		}

		public List<TemplateTag> Nodes
		{
			get
			{
				if (nodes == null)
				{
					nodes = new List<TemplateTag>();
				}
				return nodes;
			}
		}

		public Dictionary<string, TemplateNode> Targets
		{
			get
			{
				if (this.targets == null)
				{
					this.targets = new Dictionary<string, TemplateNode>();
				}
				return this.targets;
			}
		}

		public HashSet<string> ValueFields
		{
			get => this.valueFields;
			private set => this.valueFields = value;
		}

		public string Condition
		{
			get => this.condition;
			private set => this.condition = value;
		}

		public MarkerKind IfType => this.ifType;

		public Dictionary<string, string> Aliases
		{
			get
			{
				if (this.aliases == null)
				{
					this.aliases = new Dictionary<string, string>();
				}
				return this.aliases;
			}
		}

		/// <summary>
		/// Reads the field rather than the Targets property, so asking does not create an empty
		/// dictionary.
		/// </summary>
		internal bool HasTargets => this.targets != null;
		internal bool HasValueFields => this.ValueFields != null;

		private void ParseExpression(string expression)
		{
			var parser = new FlaggedExpressionParser(this.culture);
			parser.Enabled = true;
			foreach (var val in this.sources)
			{
				// Every value in sources is cast to ValueSourceBase, so a value of any other type
				// throws InvalidCastException here.
				parser.AddSource(val.Key, ((ValueSourceBase)val.Value).Value);
			}
			parser.Expression = expression;
			var (dictionary, hashSet) = this.CollectBindings(parser);
			var vars = dictionary;
			var ignoredData = hashSet;

			// ValueFields stays null unless at least one collection binding was found, and
			// HasValueFields reports exactly that.
			if (ignoredData != null)
			{
				this.ValueFields = ignoredData;
			}

			foreach (var keyVal in vars)
			{
				var kvKey = keyVal.Key;
				var (path, bindingPath) = ((ValueTuple<string, string>) kvKey);
				if (path != bindingPath)
				{
					// Only the first raw path recorded for a given resolved path is kept as its
					// alias.
					if (!this.Aliases.ContainsKey(bindingPath))
					{
						this.Aliases.Add(bindingPath, path);
					}
				}

				// A Nested binding is replaced by its parent path, e.g. "a.b.c" becomes "a.b".
				// Shorter paths give null and add no tag, while Direct and Conflict bindings keep
				// the full path.
				if (keyVal.Value == BindingKind.Nested)
				{
					bindingPath = GetParentPath(bindingPath);
				}

				if (!string.IsNullOrEmpty(bindingPath))
				{
					var tag = this.CreateTag(bindingPath);
					this.Nodes.Add(tag);
				}
			}
		}

		private (Dictionary<(string, string), BindingKind>, HashSet<string>) CollectBindings(FlaggedExpressionParser parser)
		{
			var bindings = new Dictionary<(string, string), BindingKind>();
			HashSet<string> hashSet = null;

			foreach (var field in parser.ParseFields())
			{
				var (path, bindingPath) = this.ResolvePaths(field);

				var kind = field.IsLeaf ? BindingKind.Direct : BindingKind.Nested;

				// Only the collection flag is used. A collection gets ".value" appended to both
				// paths, e.g. "items" becomes "items.value", and the set records the resolved path
				// without the suffix.
				var (_, isCollection) = this.ClassifyBinding(bindingPath, field.ScopeName);
				if (isCollection)
				{
					if (hashSet == null)
					{
						hashSet = new HashSet<string>();
					}

					hashSet.Add(bindingPath);

					path = $"{path}.value";
					bindingPath = $"{bindingPath}.value";
				}

				// The same path pair seen once as a leaf and once as a non-leaf becomes Conflict,
				// and Conflict is never changed back.
				if (bindings.TryGetValue((path, bindingPath), out BindingKind existing))
				{
					if (existing != BindingKind.Conflict && existing != kind)
					{
						bindings[(path, bindingPath)] = BindingKind.Conflict;
					}
				}

				else
				{
					bindings[(path, bindingPath)] = kind;
				}
			}

			return (bindings, hashSet);
		}

		/// <summary>
		/// Returns (special scope, collection), and names outside the special scope are never
		/// collections. For data kinds, the value is fetched through a binding on the path's first
		/// segment and counts as a collection when it is an IEnumerable&lt;object&gt;, which a
		/// string is not. FieldKind.None throws ArgumentException. Hyperlink paths already ending
		/// in ".value" are not treated as collections, which prevents a second suffix.
		/// </summary>
		private (bool, bool) ClassifyBinding(string path, string scopeName)
		{
			if (!ValidatingExpressionEngine.IsSpecialName(scopeName))
			{
				return (false, false);
			}
			
			switch (TemplateTag.ResolveKind(path, this.sources))
			{
				case FieldKind.Page:
				case FieldKind.Date:
				case FieldKind.Number:
				case FieldKind.Reference:
				case FieldKind.Formula:
					var pathParts = path.Split('.');
					var provider = new DataSourceManager.DictionarySourceProvider(this.sources);
					var binding = provider.CreateBinding(pathParts[0], null);
					
					var value = binding.GetObject(path, -1);
					return value is IEnumerable<object> ? (true, true) : (true, false);

				case FieldKind.None:
					throw new ArgumentException(ErrorMessages.Format(string.Format(LocalizedMessages.Label098, path,
						(object) scopeName)));
				case FieldKind.Hyperlink:
					return (true, !path.EndsWith(".value"));
			}
			return (true, false);
		}
		
		private TemplateTag CreateTag(string path)
		{
			var tag = new TemplateTag(path, null, null, path, this.culture, this.sources, null)
			{
				Scope =
				{
					Kind = MarkerKind.Condition
				}
			};
			return tag;
		}

		/// <summary>
		/// Drops the last dotted segment, e.g. "a.b.c" gives "a.b"; paths with one or two segments
		/// give null.
		/// </summary>
		public static string GetParentPath(string path)
		{
			var array = path.Split('.');
			if (array.Count() < 3)
			{
				return null;
			}

			return array.Take(array.Count() - 1).Aggregate((string) null, (string joined, string part) => joined != null ? (joined + "." + part) : part);
		}

		private static string GetGrandparentPath(FieldReference field)
		{
			if (field.Path.Count < 3)
			{
				return null;
			}

			return field.Path.Take(field.Path.Count - 2)
				.Aggregate((string) null, (string joined, KeyValuePair<string, int> part) => joined != null ? joined + "." + part.Key : part.Key);
		}

		/// <summary>
		/// Joins the field's segment keys with dots to get the raw path, then lets the resolver
		/// rewrite a throwaway tag; the tag's Key afterwards is the binding path, which can differ
		/// from the raw one.
		/// </summary>
		private (string, string) ResolvePaths(FieldReference field)
		{
			var path = field.Path.Aggregate((string) null, (string joined, KeyValuePair<string, int> part) => joined != null ? joined + "." + part.Key : part.Key);

			var tag = new TemplateTag(path, "", "", path, this.culture, this.sources, null);
			this.resolver.ResolveSimple(tag);
			return (path, tag.Key);
		}

		/// <summary>
		/// Strips two characters from each end, trims the rest and rewraps it, e.g. "{{ x &gt; 1
		/// }}" becomes "{{x &gt; 1}}"; input of four characters or fewer gives "{{}}".
		/// </summary>
		private static string NormalizeCondition(string text)
		{
			var enumerable = text.Skip(2).Take(text.Length - 4);
			return "{{" + string.Concat(enumerable.ToArray()).Trim() + "}}";
		}

		/// <summary>
		/// Checks run in this order, so text starting with "elseif" maps to Else, and any other
		/// prefix throws InvalidOperationException.
		/// </summary>
		private static MarkerKind ParseIfType(string text)
		{
			if (text.StartsWith("calc"))
			{
				return MarkerKind.Calc;
			}
			if (text.StartsWith("if"))
			{
				return MarkerKind.If;
			}
			if (text.StartsWith("else"))
			{
				return MarkerKind.Else;
			}
			if (text.StartsWith("endif"))
			{
				return MarkerKind.EndIf;
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Expression engine whose prefix and postfix parsing steps run only while Enabled is true;
		/// ParseExpression turns it on before use.
		/// </summary>
		private class FlaggedExpressionParser : DataTemplateExpressionEngine
		{
			private bool enabled = true;

			public FlaggedExpressionParser(CultureInfo culture = null, bool enabled = true) : base(null, null, culture)
			{
				this.Enabled = enabled;
			}

			public bool Enabled
			{
				get => this.enabled;
				set => this.enabled = value;
			}

			protected override void ParsePostfix(string expression, int position)
			{
				if (this.Enabled)
				{
					base.ParsePostfix(expression, position);
				}
			}

			protected override void ParsePrefix(string expression, int position)
			{
				if (this.Enabled)
				{
					base.ParsePrefix(expression, position);
				}
			}
		}

		/// <summary>
		/// Direct marks a leaf field, Nested a field with children, and Conflict a path pair seen
		/// both ways.
		/// </summary>
		private enum BindingKind
		{
			Direct,
			Nested,
			Conflict
		}
	}
}
