namespace GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Names
{
	public abstract class Name : Tree
	{
		protected Name(SyntaxNodeType type, Span span) : base(type, span)
		{
		}
	}

	/// <summary>A single name, such as Fields or [Order Date].</summary>
	public sealed class SimpleName : Name
	{
		internal SimpleName(string name, TypeCharacter typeCharacter, bool escaped, Span span) : base(SyntaxNodeType.SimpleName, span)
		{
			Name = name;
			TypeCharacter = typeCharacter;
			Escaped = escaped;
		}

		public new string Name { get; }
		internal TypeCharacter TypeCharacter { get; }
		public bool Escaped { get; }
		public override string ToString() => Name;
	}

	/// <summary>A dotted name, such as System.Text.StringBuilder.</summary>
	public sealed class QualifiedName : Name
	{
		public QualifiedName(Name qualifier, SimpleName name, Span span) : base(SyntaxNodeType.QualifiedName, span)
		{
			Qualifier = qualifier;
			Name = name;
		}

		public Name Qualifier { get; }
		public new SimpleName Name { get; }
		public override string ToString() => Qualifier + "." + Name;
	}
}
