using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Arguments;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Names;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.TypeNames;

namespace GrapeCity.Enterprise.Data.Expressions.Parser
{
	/// <summary>
	/// Parses one report expression (Visual Basic syntax) into an expression tree. Faults are added to
	/// the error list as <see cref="SyntaxError"/> and stand in the tree as bad expressions.
	/// </summary>
	internal sealed class Parser
	{
		private Scanner _scanner;
		private IList _errors;

		private static readonly Dictionary<string, IntrinsicType> Casts = new Dictionary<string, IntrinsicType>(StringComparer.OrdinalIgnoreCase)
		{
			{ "CBool", IntrinsicType.Boolean }, { "CByte", IntrinsicType.Byte }, { "CChar", IntrinsicType.Char },
			{ "CDate", IntrinsicType.Date }, { "CDbl", IntrinsicType.Double }, { "CDec", IntrinsicType.Decimal },
			{ "CInt", IntrinsicType.Integer }, { "CLng", IntrinsicType.Long }, { "CObj", IntrinsicType.Object },
			{ "CShort", IntrinsicType.Short }, { "CSng", IntrinsicType.Single }, { "CStr", IntrinsicType.String }
		};

		private static readonly Dictionary<string, IntrinsicType> TypeKeywords = new Dictionary<string, IntrinsicType>(StringComparer.OrdinalIgnoreCase)
		{
			{ "Boolean", IntrinsicType.Boolean }, { "Byte", IntrinsicType.Byte }, { "Short", IntrinsicType.Short },
			{ "Integer", IntrinsicType.Integer }, { "Long", IntrinsicType.Long }, { "Decimal", IntrinsicType.Decimal },
			{ "Single", IntrinsicType.Single }, { "Double", IntrinsicType.Double }, { "Date", IntrinsicType.Date },
			{ "Char", IntrinsicType.Char }, { "String", IntrinsicType.String }, { "Object", IntrinsicType.Object }
		};

		// Operator words that can't stand as a name.
		private static readonly HashSet<string> Reserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"And", "AndAlso", "Or", "OrElse", "Xor", "Not", "Mod", "Is", "IsNot", "Like"
		};

		public Expression ParseExpression(Scanner scanner, IList errors)
		{
			_scanner = scanner ?? throw new ArgumentNullException(nameof(scanner));
			_errors = errors ?? new ArrayList();
			return ParseXor();
		}

		private Location Start => _scanner.Peek().Span.Start;

		private Span From(Location start) => new Span(start, _scanner.PreviousEnd);

		private Expression Binary(Expression left, OperatorType op, Expression right, Location start)
			=> new BinaryOperatorExpression(left, op, right, From(start));

		private Expression ParseXor()
		{
			var start = Start;
			var left = ParseOr();
			while (_scanner.Peek().Is("Xor"))
			{
				_scanner.Read();
				left = Binary(left, OperatorType.Xor, ParseOr(), start);
			}
			return left;
		}

		private Expression ParseOr()
		{
			var start = Start;
			var left = ParseAnd();
			while (true)
			{
				OperatorType op;
				if (_scanner.Peek().Is("Or")) op = OperatorType.Or;
				else if (_scanner.Peek().Is("OrElse")) op = OperatorType.OrElse;
				else return left;
				_scanner.Read();
				left = Binary(left, op, ParseAnd(), start);
			}
		}

		private Expression ParseAnd()
		{
			var start = Start;
			var left = ParseNot();
			while (true)
			{
				OperatorType op;
				if (_scanner.Peek().Is("And")) op = OperatorType.And;
				else if (_scanner.Peek().Is("AndAlso")) op = OperatorType.AndAlso;
				else return left;
				_scanner.Read();
				left = Binary(left, op, ParseNot(), start);
			}
		}

		private Expression ParseNot()
		{
			if (!_scanner.Peek().Is("Not"))
				return ParseComparison();
			var start = Start;
			_scanner.Read();
			var operand = ParseNot();
			return new UnaryOperatorExpression(OperatorType.Not, operand, From(start));
		}

		private OperatorType ComparisonOperator()
		{
			var token = _scanner.Peek();
			switch (token.Type == TokenType.Punctuator ? token.Text : string.Empty)
			{
				case "=": return OperatorType.Equals;
				case "<>": return OperatorType.NotEquals;
				case "<": return OperatorType.LessThan;
				case ">": return OperatorType.GreaterThan;
				case "<=": case "=<": return OperatorType.LessThanEquals;
				case ">=": case "=>": return OperatorType.GreaterThanEquals;
			}
			if (token.Is("Is")) return OperatorType.Is;
			if (token.Is("IsNot")) return OperatorType.IsNot;
			if (token.Is("Like")) return OperatorType.Like;
			return OperatorType.None;
		}

		private Expression ParseComparison()
		{
			var start = Start;
			var left = ParseShift();
			OperatorType op;
			while ((op = ComparisonOperator()) != OperatorType.None)
			{
				_scanner.Read();
				left = Binary(left, op, ParseShift(), start);
			}
			return left;
		}

		private Expression ParseShift()
		{
			var start = Start;
			var left = ParseConcatenation();
			while (true)
			{
				OperatorType op;
				if (_scanner.Peek().Is("<<")) op = OperatorType.ShiftLeft;
				else if (_scanner.Peek().Is(">>")) op = OperatorType.ShiftRight;
				else return left;
				_scanner.Read();
				left = Binary(left, op, ParseConcatenation(), start);
			}
		}

		private Expression ParseConcatenation()
		{
			var start = Start;
			var left = ParseAdditive();
			while (_scanner.Peek().Is("&"))
			{
				_scanner.Read();
				left = Binary(left, OperatorType.Concatenate, ParseAdditive(), start);
			}
			return left;
		}

		private Expression ParseAdditive()
		{
			var start = Start;
			var left = ParseModulus();
			while (true)
			{
				OperatorType op;
				if (_scanner.Peek().Is("+")) op = OperatorType.Plus;
				else if (_scanner.Peek().Is("-")) op = OperatorType.Minus;
				else return left;
				_scanner.Read();
				left = Binary(left, op, ParseModulus(), start);
			}
		}

		private Expression ParseModulus()
		{
			var start = Start;
			var left = ParseIntegralDivision();
			while (_scanner.Peek().Is("Mod"))
			{
				_scanner.Read();
				left = Binary(left, OperatorType.Modulus, ParseIntegralDivision(), start);
			}
			return left;
		}

		private Expression ParseIntegralDivision()
		{
			var start = Start;
			var left = ParseMultiplicative();
			while (_scanner.Peek().Is("\\"))
			{
				_scanner.Read();
				left = Binary(left, OperatorType.IntegralDivide, ParseMultiplicative(), start);
			}
			return left;
		}

		private Expression ParseMultiplicative()
		{
			var start = Start;
			var left = ParseUnary();
			while (true)
			{
				OperatorType op;
				if (_scanner.Peek().Is("*")) op = OperatorType.Multiply;
				else if (_scanner.Peek().Is("/")) op = OperatorType.Divide;
				else return left;
				_scanner.Read();
				left = Binary(left, op, ParseUnary(), start);
			}
		}

		// Sign binds looser than ^, so -2 ^ 2 is -(2 ^ 2).
		private Expression ParseUnary()
		{
			OperatorType op;
			if (_scanner.Peek().Is("+")) op = OperatorType.UnaryPlus;
			else if (_scanner.Peek().Is("-")) op = OperatorType.Negate;
			else return ParsePower();
			var start = Start;
			_scanner.Read();
			var operand = ParseUnary();
			return new UnaryOperatorExpression(op, operand, From(start));
		}

		private Expression ParsePower()
		{
			var start = Start;
			var left = ParsePostfix();
			while (_scanner.Peek().Is("^"))
			{
				_scanner.Read();
				left = Binary(left, OperatorType.Power, ParsePowerOperand(), start);
			}
			return left;
		}

		private Expression ParsePowerOperand()
		{
			OperatorType op;
			if (_scanner.Peek().Is("+")) op = OperatorType.UnaryPlus;
			else if (_scanner.Peek().Is("-")) op = OperatorType.Negate;
			else return ParsePostfix();
			var start = Start;
			_scanner.Read();
			return new UnaryOperatorExpression(op, ParsePowerOperand(), From(start));
		}

		private Expression ParsePostfix()
		{
			var start = Start;
			var expression = ParsePrimary();
			while (!expression.IsBad)
			{
				var token = _scanner.Peek();
				if (token.Is("."))
				{
					_scanner.Read();
					var name = ParseSimpleName(true);
					if (name == null)
						return Bad(start);
					expression = new QualifiedExpression(expression, name, From(start));
				}
				else if (token.Is("!"))
				{
					_scanner.Read();
					var name = ParseSimpleName(true);
					if (name == null)
						return Bad(start);
					expression = new DictionaryLookupExpression(expression, name, From(start));
				}
				else if (token.Is("("))
				{
					var arguments = ParseArguments();
					if (arguments == null)
						return Bad(start);
					expression = new CallOrIndexExpression(expression, arguments, From(start));
				}
				else
					break;
			}
			return expression;
		}

		private Expression ParsePrimary()
		{
			var start = Start;
			var token = _scanner.Peek();
			switch (token.Type)
			{
				case TokenType.IntegerLiteral:
					_scanner.Read();
					return new IntegerLiteralExpression(token.Value, token.Span);
				case TokenType.FloatingPointLiteral:
					_scanner.Read();
					return new FloatingPointLiteralExpression(token.Value, token.Span);
				case TokenType.DecimalLiteral:
					_scanner.Read();
					return new DecimalLiteralExpression((decimal)token.Value, token.Span);
				case TokenType.StringLiteral:
					_scanner.Read();
					return new StringLiteralExpression((string)token.Value, token.Span);
				case TokenType.CharacterLiteral:
					_scanner.Read();
					return new CharacterLiteralExpression((char)token.Value, token.Span);
				case TokenType.DateLiteral:
					_scanner.Read();
					return new DateLiteralExpression((DateTime)token.Value, token.Span);
				case TokenType.Punctuator:
					if (token.Is("("))
					{
						_scanner.Read();
						var operand = ParseXor();
						if (operand.IsBad)
							return operand;
						if (!Expect(")"))
							return Bad(start);
						return new ParentheticalExpression(operand, From(start));
					}
					break;
				case TokenType.Identifier:
					return ParseIdentifierPrimary(token, start);
			}
			return Error(token.Type == TokenType.Error ? (string)token.Value : token.Type == TokenType.EndOfStream ? "Expression expected." : "Unexpected '" + token.Text + "'.", token.Span);
		}

		private Expression ParseIdentifierPrimary(Token token, Location start)
		{
			if (!token.Escaped)
			{
				IntrinsicType type;
				if (token.Is("True") || token.Is("False"))
				{
					_scanner.Read();
					return new BooleanLiteralExpression(token.Is("True"), token.Span);
				}
				if (token.Is("Nothing"))
				{
					_scanner.Read();
					return new NothingExpression(token.Span);
				}
				if (token.Is("Me") || token.Is("MyClass") || token.Is("MyBase"))
				{
					_scanner.Read();
					var instance = token.Is("Me") ? InstanceType.Me : token.Is("MyClass") ? InstanceType.MyClass : InstanceType.MyBase;
					return new InstanceExpression(instance, token.Span);
				}
				if (Casts.TryGetValue(token.Text, out type) && _scanner.Peek(1).Is("("))
				{
					_scanner.Read();
					_scanner.Read();
					var operand = ParseXor();
					if (operand.IsBad)
						return operand;
					if (!Expect(")"))
						return Bad(start);
					return new IntrinsicCastExpression(type, operand, From(start));
				}
				if (TypeKeywords.TryGetValue(token.Text, out type))
				{
					_scanner.Read();
					return new TypeReferenceExpression(new IntrinsicTypeName(type, token.Span), token.Span);
				}
				if (token.Is("New"))
				{
					_scanner.Read();
					var typeName = ParseTypeName();
					if (typeName == null)
						return Bad(start);
					ArgumentCollection arguments = null;
					if (_scanner.Peek().Is("("))
					{
						arguments = ParseArguments();
						if (arguments == null)
							return Bad(start);
					}
					return new NewExpression(typeName, arguments, From(start));
				}
			}
			var name = ParseSimpleName(false);
			if (name == null)
				return Bad(start);
			return new SimpleNameExpression(name, name.Span);
		}

		private TypeName ParseTypeName()
		{
			var token = _scanner.Peek();
			IntrinsicType type;
			if (token.Type == TokenType.Identifier && !token.Escaped && TypeKeywords.TryGetValue(token.Text, out type))
			{
				_scanner.Read();
				return new IntrinsicTypeName(type, token.Span);
			}
			var start = Start;
			Name name = ParseSimpleName(false);
			if (name == null)
				return null;
			while (_scanner.Peek().Is("."))
			{
				_scanner.Read();
				var part = ParseSimpleName(true);
				if (part == null)
					return null;
				name = new QualifiedName(name, part, From(start));
			}
			return new NamedTypeName(name, From(start));
		}

		/// <summary>Reads a name; after '.' or '!' any word is a name, elsewhere operator words are not.</summary>
		private SimpleName ParseSimpleName(bool anyWord)
		{
			var token = _scanner.Peek();
			if (token.Type != TokenType.Identifier || (!anyWord && !token.Escaped && Reserved.Contains(token.Text)))
			{
				Error(token.Type == TokenType.EndOfStream ? "Identifier expected." : "Unexpected '" + token.Text + "'.", token.Span);
				return null;
			}
			_scanner.Read();
			return new SimpleName(token.Text, token.TypeCharacter, token.Escaped, token.Span);
		}

		private ArgumentCollection ParseArguments()
		{
			var start = Start;
			_scanner.Read();
			var arguments = new List<Argument>();
			if (_scanner.Peek().Is(")"))
			{
				_scanner.Read();
				return new ArgumentCollection(arguments, From(start));
			}
			while (true)
			{
				var token = _scanner.Peek();
				if (token.Is(",") || token.Is(")"))
					arguments.Add(null);
				else
				{
					var argStart = Start;
					SimpleName name = null;
					if (token.Type == TokenType.Identifier && _scanner.Peek(1).Is(":") && _scanner.Peek(2).Is("="))
					{
						name = ParseSimpleName(true);
						_scanner.Read();
						_scanner.Read();
					}
					var value = ParseXor();
					if (value.IsBad)
						return null;
					arguments.Add(new Argument(name, value, From(argStart)));
				}
				if (_scanner.Peek().Is(","))
				{
					_scanner.Read();
					continue;
				}
				if (!Expect(")"))
					return null;
				return new ArgumentCollection(arguments, From(start));
			}
		}

		private bool Expect(string punctuator)
		{
			var token = _scanner.Peek();
			if (token.Is(punctuator))
			{
				_scanner.Read();
				return true;
			}
			Error("'" + punctuator + "' expected.", token.Span);
			return false;
		}

		private Expression Error(string message, Span span)
		{
			_errors.Add(new SyntaxError(message, span));
			return new BadExpression(span);
		}

		private Expression Bad(Location start) => new BadExpression(From(start));
	}
}
