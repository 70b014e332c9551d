using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Names;

namespace GrapeCity.Enterprise.Data.Expressions.Parser.Trees.TypeNames
{
	public abstract class TypeName : Tree
	{
		protected TypeName(SyntaxNodeType type, Span span) : base(type, span)
		{
		}
	}

	/// <summary>A type given by its name, as in New System.Text.StringBuilder().</summary>
	public sealed class NamedTypeName : TypeName
	{
		public NamedTypeName(Name name, Span span) : base(SyntaxNodeType.NamedTypeName, span)
		{
			Name = name;
		}

		public Name Name { get; }
	}

	/// <summary>A type given by a keyword, such as Integer or String.</summary>
	public sealed class IntrinsicTypeName : TypeName
	{
		public IntrinsicTypeName(IntrinsicType intrinsicType, Span span) : base(SyntaxNodeType.IntrinsicTypeName, span)
		{
			IntrinsicType = intrinsicType;
		}

		public IntrinsicType IntrinsicType { get; }
	}
}
