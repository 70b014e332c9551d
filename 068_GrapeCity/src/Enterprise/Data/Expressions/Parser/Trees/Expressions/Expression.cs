/*
 * Defines the immutable syntax-tree nodes that a parser builds for report expressions, one sealed
 * class per kind of expression. Each constructor passes a fixed SyntaxNodeType and a source Span
 * to the Tree base and stores its children in get-only properties, so a node's parts are set only
 * when it is built. Composite nodes such as binary, call and qualified expressions hold other
 * Expression nodes, and the nesting of these nodes forms the tree. All literal classes share one
 * node type and expose their value as an object through Value.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Arguments;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Names;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.TypeNames;

namespace GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Expressions
{
	/// <summary>The operators of report expressions.</summary>
	public enum OperatorType
	{
		/// <summary>
		/// None is the first member, so it is the enum's default value (0). Unary and binary
		/// operators share this enum, and the node constructors accept any member, so the caller
		/// must choose one that fits the node's arity.
		/// </summary>
		None,
		UnaryPlus,
		Negate,
		Not,
		Plus,
		Minus,
		Multiply,
		Divide,
		IntegralDivide,
		Concatenate,
		ShiftLeft,
		ShiftRight,
		Power,
		Modulus,
		Or,
		/// <summary>
		/// Or and OrElse are separate members, as are And and AndAlso, so the tree keeps which of
		/// the two spellings the source used.
		/// </summary>
		OrElse,
		And,
		AndAlso,
		Xor,
		Like,
		Is,
		IsNot,
		Equals,
		NotEquals,
		LessThan,
		LessThanEquals,
		GreaterThan,
		GreaterThanEquals
	}

	/// <summary>
	/// The constructor is protected, so only subclasses can create nodes, each supplying its own
	/// SyntaxNodeType.
	/// </summary>
	public abstract class Expression : Tree
	{
		protected Expression(SyntaxNodeType type, Span span) : base(type, span)
		{
		}
	}

	/// <summary>Text that could not be parsed as an expression.</summary>
	public sealed class BadExpression : Expression
	{
		public BadExpression(Span span) : base(SyntaxNodeType.BadExpression, span)
		{
		}

		/// <summary>
		/// Only this class in this set of nodes overrides IsBad to return true.
		/// </summary>
		public override bool IsBad => true;
	}

	public sealed class SimpleNameExpression : Expression
	{
		public SimpleNameExpression(SimpleName name, Span span) : base(SyntaxNodeType.SimpleNameExpression, span)
		{
			Name = name;
		}

		public SimpleName Name { get; }
	}

	/// <summary>Member access: Qualifier.Name.</summary>
	public sealed class QualifiedExpression : Expression
	{
		public QualifiedExpression(Expression qualifier, SimpleName name, Span span) : base(SyntaxNodeType.QualifiedExpression, span)
		{
			Qualifier = qualifier;
			Name = name;
		}

		public Expression Qualifier { get; }
		public SimpleName Name { get; }
	}

	/// <summary>Lookup by name: Qualifier!Name, as in Fields!Amount.</summary>
	public sealed class DictionaryLookupExpression : Expression
	{
		public DictionaryLookupExpression(Expression qualifier, SimpleName name, Span span) : base(SyntaxNodeType.DictionaryLookupExpression, span)
		{
			Qualifier = qualifier;
			Name = name;
		}

		public Expression Qualifier { get; }
		public SimpleName Name { get; }
	}

	/// <summary>
	/// A call and an index share one node because both are written as a target followed by a
	/// parenthesized argument list; this node does not record which of the two is meant.
	/// </summary>
	public sealed class CallOrIndexExpression : Expression
	{
		public CallOrIndexExpression(Expression targetExpression, ArgumentCollection arguments, Span span) : base(SyntaxNodeType.CallOrIndexExpression, span)
		{
			TargetExpression = targetExpression;
			Arguments = arguments;
		}

		public Expression TargetExpression { get; }
		public ArgumentCollection Arguments { get; }
	}

	public abstract class LiteralExpression : Expression
	{
		/// <summary>
		/// Every literal subclass reports SyntaxNodeType.LiteralExpression, so code that needs the
		/// literal's kind must check its runtime type or the type of Value.
		/// </summary>
		protected LiteralExpression(Span span) : base(SyntaxNodeType.LiteralExpression, span)
		{
		}

		public abstract object Value { get; }
	}

	public sealed class IntegerLiteralExpression : LiteralExpression
	{
		/// <summary>
		/// The literal is stored as object, so its numeric type is whatever the caller passed in,
		/// and Value returns that same object unchanged.
		/// </summary>
		public IntegerLiteralExpression(object literal, Span span) : base(span)
		{
			Literal = literal;
		}

		public object Literal { get; }
		public override object Value => Literal;
	}

	public sealed class FloatingPointLiteralExpression : LiteralExpression
	{
		public FloatingPointLiteralExpression(object literal, Span span) : base(span)
		{
			Literal = literal;
		}

		public object Literal { get; }
		public override object Value => Literal;
	}

	public sealed class DecimalLiteralExpression : LiteralExpression
	{
		public DecimalLiteralExpression(decimal literal, Span span) : base(span)
		{
			Literal = literal;
		}

		public decimal Literal { get; }
		/// <summary>
		/// Value boxes the decimal on each read; for example, a Literal of 1.5m is returned as a
		/// boxed decimal 1.5.
		/// </summary>
		public override object Value => Literal;
	}

	public sealed class StringLiteralExpression : LiteralExpression
	{
		public StringLiteralExpression(string literal, Span span) : base(span)
		{
			Literal = literal;
		}

		public string Literal { get; }
		public override object Value => Literal;
	}

	public sealed class CharacterLiteralExpression : LiteralExpression
	{
		public CharacterLiteralExpression(char literal, Span span) : base(span)
		{
			Literal = literal;
		}

		public char Literal { get; }
		public override object Value => Literal;
	}

	public sealed class BooleanLiteralExpression : LiteralExpression
	{
		public BooleanLiteralExpression(bool literal, Span span) : base(span)
		{
			Literal = literal;
		}

		public bool Literal { get; }
		public override object Value => Literal;
	}

	public sealed class DateLiteralExpression : LiteralExpression
	{
		public DateLiteralExpression(DateTime literal, Span span) : base(span)
		{
			Literal = literal;
		}

		public DateTime Literal { get; }
		public override object Value => Literal;
	}

	/// <summary>
	/// Nothing is not a LiteralExpression and has no Value, so code that walks literals through
	/// Value does not see it.
	/// </summary>
	public sealed class NothingExpression : Expression
	{
		public NothingExpression(Span span) : base(SyntaxNodeType.NothingExpression, span)
		{
		}
	}

	public sealed class BinaryOperatorExpression : Expression
	{
		/// <summary>
		/// The operands keep their source order, which matters for operators that are not
		/// commutative: for a - b, LeftOperand is a and RightOperand is b.
		/// </summary>
		public BinaryOperatorExpression(Expression leftOperand, OperatorType @operator, Expression rightOperand, Span span) : base(SyntaxNodeType.BinaryOperatorExpression, span)
		{
			LeftOperand = leftOperand;
			Operator = @operator;
			RightOperand = rightOperand;
		}

		public Expression LeftOperand { get; }
		public OperatorType Operator { get; }
		public Expression RightOperand { get; }
	}

	public sealed class UnaryOperatorExpression : Expression
	{
		public UnaryOperatorExpression(OperatorType @operator, Expression operand, Span span) : base(SyntaxNodeType.UnaryOperatorExpression, span)
		{
			Operator = @operator;
			Operand = operand;
		}

		public OperatorType Operator { get; }
		public Expression Operand { get; }
	}

	public sealed class ParentheticalExpression : Expression
	{
		/// <summary>
		/// Parentheses stay in the tree as their own node, so (a + b) * c becomes a Multiply node
		/// whose left operand is this node wrapping a Plus node.
		/// </summary>
		public ParentheticalExpression(Expression operand, Span span) : base(SyntaxNodeType.ParentheticalExpression, span)
		{
			Operand = operand;
		}

		public Expression Operand { get; }
	}

	/// <summary>A conversion by keyword, such as CInt(x) or CStr(x).</summary>
	public sealed class IntrinsicCastExpression : Expression
	{
		public IntrinsicCastExpression(IntrinsicType intrinsicType, Expression operand, Span span) : base(SyntaxNodeType.IntrinsicCastExpression, span)
		{
			IntrinsicType = intrinsicType;
			Operand = operand;
		}

		public IntrinsicType IntrinsicType { get; }
		public Expression Operand { get; }
	}

	public sealed class NewExpression : Expression
	{
		public NewExpression(TypeName target, ArgumentCollection arguments, Span span) : base(SyntaxNodeType.NewExpression, span)
		{
			Target = target;
			Arguments = arguments;
		}

		public TypeName Target { get; }
		public ArgumentCollection Arguments { get; }
	}

	/// <summary>A type keyword used as a value, as in Integer.MaxValue.</summary>
	public sealed class TypeReferenceExpression : Expression
	{
		public TypeReferenceExpression(TypeName typeName, Span span) : base(SyntaxNodeType.TypeReferenceExpression, span)
		{
			TypeName = typeName;
		}

		public TypeName TypeName { get; }
	}

	/// <summary>Me, MyClass or MyBase.</summary>
	public sealed class InstanceExpression : Expression
	{
		/// <summary>
		/// The constructor and InstanceType are internal, so only code in the same assembly can
		/// create this node or read which of the three instance keywords it holds.
		/// </summary>
		internal InstanceExpression(InstanceType instanceType, Span span) : base(SyntaxNodeType.InstanceExpression, span)
		{
			InstanceType = instanceType;
		}

		internal InstanceType InstanceType { get; }
	}
}
