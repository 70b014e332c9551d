using System.Collections.Generic;
using System.Collections.ObjectModel;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Names;

namespace GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Arguments
{
	/// <summary>One argument of a call; Name is set for a named argument (name := value).</summary>
	public sealed class Argument : Tree
	{
		public Argument(SimpleName name, Expression expression, Span span) : base(SyntaxNodeType.Argument, span)
		{
			Name = name;
			Expression = expression;
		}

		public SimpleName Name { get; }
		public Expression Expression { get; }
	}

	/// <summary>The arguments of a call; an omitted argument, as in f(a,,b), is null.</summary>
	public sealed class ArgumentCollection : ReadOnlyCollection<Argument>
	{
		public ArgumentCollection(IList<Argument> arguments, Span span) : base(arguments)
		{
			Span = span;
		}

		public Span Span { get; }
	}
}
