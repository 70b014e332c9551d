namespace GrapeCity.Enterprise.Data.Expressions.Parser.Trees
{
	/// <summary>
	/// The kind of a node of an expression tree.
	/// </summary>
	public enum SyntaxNodeType
	{
		BadExpression,
		SimpleNameExpression,
		QualifiedExpression,
		DictionaryLookupExpression,
		CallOrIndexExpression,
		LiteralExpression,
		BinaryOperatorExpression,
		UnaryOperatorExpression,
		ParentheticalExpression,
		NothingExpression,
		IntrinsicCastExpression,
		NewExpression,
		TypeReferenceExpression,
		InstanceExpression,
		SimpleName,
		QualifiedName,
		NamedTypeName,
		IntrinsicTypeName,
		Argument
	}

	/// <summary>
	/// A node of a parsed expression, with the stretch of text it came from.
	/// </summary>
	public abstract class Tree
	{
		protected Tree(SyntaxNodeType type, Span span)
		{
			Type = type;
			Span = span;
		}

		public SyntaxNodeType Type { get; }

		public Span Span { get; }

		/// <summary>True where the text could not be parsed.</summary>
		public virtual bool IsBad => false;
	}
}
