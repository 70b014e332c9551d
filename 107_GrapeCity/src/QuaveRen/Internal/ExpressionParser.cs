/*
 * Parses one expression string by recursive descent and emits its operations into an Evaluator,
 * which Execute later runs. Tokens come from ExpressionLexer, and each precedence level calls the
 * next tighter one, from ?: down to unary and primary expressions. Operands are pushed before
 * their operator, so the evaluator receives postfix order. Dotted names are held in m_idStack
 * until ResolveIDStack turns them into class, named-item and member pushes by searching the loaded
 * assemblies and the named-item table. Callers set Expr, then add named items and subscribe
 * GetNamedValue, call Parse, and finally call Execute, because setting Expr resets every earlier
 * setting.
 */
using System;
using System.Text;
using System.Reflection;
using System.Collections;

namespace GrapeCity.QuaveRen.Internal
{
	internal class ExpressionParser
	{
		/// <summary>
		/// Null until an expression is given; Expr's getter and every parse method dereference it
		/// without a check.
		/// </summary>
		ExpressionLexer m_lexer;			// Lexical Analyzer
		/// <summary>
		/// Rebuilt by each Parse call, so Params and Execute only see the operations from the
		/// latest parse.
		/// </summary>
		Evaluator m_eval;					// Code Generator
		/// <summary>
		/// Holds identifier parts collected by ParsePrimaryExpression; ResolveIDStack consumes them
		/// and empties the list when it does not throw.
		/// </summary>
		ArrayList m_idStack;			// Order of Id's encountered
		/// <summary>
		/// Consulted by CheckForKnownIdentifiers only after the name is missing from m_namedItems,
		/// and never while no named item has been added.
		/// </summary>
		internal delegate	bool NameCheckHandler(string name);
		internal event NameCheckHandler CheckNamedItem;
		/// <summary>
		/// Created lazily by AddSyntaxError, so it stays null while no error has been recorded;
		/// messages are kept in the order they were added.
		/// </summary>
		ArrayList m_errors;			// Error collection
		/// <summary>
		/// Parallel to m_namedValues: the name at index i belongs to the value at index i, and both
		/// lists are created together in AddNamedItem.
		/// </summary>
		ArrayList m_namedItems;		// Acceptable external items
		ArrayList m_namedValues;
		object m_thisObject;
		/// <summary>
		/// Receives lookups that the evaluator raises at run time, relayed through OnFetchValue.
		/// </summary>
		internal delegate void NamedValueHandler(string name, out object Value);
		internal event NamedValueHandler GetNamedValue;

		/// <summary>
		/// When true, a name list that resolves to nothing is discarded silently instead of
		/// throwing from ResolveIDStack.
		/// </summary>
		internal bool DontThrowExceptionInResolveIDStack;

		public ExpressionParser()
		{
			Clear();
		}

		public ExpressionParser(string expression)
		{
			Clear();
			m_lexer = new ExpressionLexer(expression);
		}

		/// <summary>
		/// Resets every setting, including named items and the this object, so anything added
		/// before Expr is set again is lost.
		/// </summary>
		private void Clear()
		{
			m_lexer = null;
			m_eval = null;
			m_errors = null;
			m_idStack = new ArrayList();
			m_namedItems = null;
			m_namedValues = null;
			m_thisObject = null;
		}

		/// <summary>
		/// Null until Parse has created an evaluator.
		/// </summary>
		internal ArrayList Params
		{
			get
			{
				if (m_eval == null)
					return null;
				return m_eval.Params;
			}
		}

		public string Expr
		{
			get {return m_lexer.Expression;}
			set
			{
				// Clear runs before the new lexer is made, so named items, errors and the previous
				// evaluator are discarded.
				Clear();
				m_lexer = new ExpressionLexer(value);
			}
		}

		/// <summary>
		/// Parses the expression and generates the evaluator code
		/// </summary>
		/// <returns>true if the expression was parsed</returns>
		public bool Parse()
		{
			// The handler is attached to the fresh evaluator, so value requests during Execute
			// reach this parser's GetNamedValue subscribers.
			m_eval = new Evaluator();
			m_eval.GetNamedValue +=new Evaluator.ValueFetchHandler(OnFetchValue);
			return ParseExpression();
		}

		public void OnFetchValue(string name, out object result)
		{
			// Without a subscriber there is nowhere to get a value, so the request ends in an
			// exception instead of a default result.
			if (GetNamedValue != null)
				this.GetNamedValue(name, out result);
			else
				throw new Exception(Resources.DDExpressionException1);
		}

		// ParseExpression
		//	: ConditionalOrExpression ['?' ConditionalOrExpression ':' ConditionalOrExpression]
		//
		private bool ParseExpression()
		{
			// Condition, true branch and false branch are pushed in that order before IfTrue, so
			// "a ? 1 : 2" becomes a, 1, 2, IfTrue.
			if (ParseConditionalOrExpression() == false)
				return false;
			switch (m_lexer.Peek())
			{
				case ExpressionLexer.TokType.QuestionMark :
					m_lexer.GetToken();
					if (ParseConditionalOrExpression() == false)
					{
						AddSyntaxError("Expecting expression after '?'");
						return false;
					}
					// A missing ':' is recorded as an error but parsing goes on with the third
					// operand.
					if (m_lexer.GetToken() != ExpressionLexer.TokType.Colon)
						AddSyntaxError("Expecting ':' in   expr1 ? expr2 : expr2");
					if (ParseConditionalOrExpression() == false)
					{
						AddSyntaxError("Expecting expression ':' ");
						return false;
					}
					m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.IfTrue);
					break;
				default:
					break;
			}
			return true;
		}

		// ParseConditionalOrExpression
		//	: ConditionalAndExpression { || ConditionalAndExpression }
		//
		private bool ParseConditionalOrExpression()
		{
			if (ParseConditionalAndExpression() == false)
				return false;
			// The loop makes the operator left-associative: each new operand is followed at once
			// by its operator.
			while (m_lexer.Peek() == ExpressionLexer.TokType.OrCond)
			{
				ExpressionLexer.TokType token = m_lexer.GetToken();
				if (ParseConditionalAndExpression() == false)
				{
					AddSyntaxError("Expection expression after ||");
					return false;
				}
				m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Cond_Or);
			}
			return true;
		}

		// ParseConditionalAndExpression
		//	: InclusiveOrExpression { && InclusiveOrExpression }
		//
		private bool ParseConditionalAndExpression()
		{
			if (ParseInclusiveOrExpression() == false)
				return false;
			while (m_lexer.Peek() == ExpressionLexer.TokType.AndCond)
			{
				// The token value is not used; GetToken only consumes the operator that Peek
				// matched.
				ExpressionLexer.TokType token = m_lexer.GetToken();
				if (ParseInclusiveOrExpression() == false)
				{
					AddSyntaxError("Expection expression after &&");
					return false;
				}
				m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.And);
			}
			return true;
		}

		// ParseInclusiveOrExpression
		//	: ExclusiveOrExpression { | ExclusiveOrExpression }
		//
		private bool ParseInclusiveOrExpression()
		{
			if (ParseExclusiveOrExpression() == false)
				return false;
			while (m_lexer.Peek() == ExpressionLexer.TokType.Or)
			{
				ExpressionLexer.TokType token = m_lexer.GetToken();
				if (ParseExclusiveOrExpression() == false)
				{
					AddSyntaxError("Expection expression after |");
					return false;
				}
				m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Or);
			}
			return true;
		}

		// ParseExclusiveOrExpession
		//	: AndExpression { ^ AndExpression}
		//
		private bool ParseExclusiveOrExpression()
		{
			if (ParseAndExpression() == false)
				return false;
			while (m_lexer.Peek() == ExpressionLexer.TokType.Xor)
			{
				ExpressionLexer.TokType token = m_lexer.GetToken();
				if (ParseAndExpression() == false)
				{
					AddSyntaxError("Expection expression after ^");
					return false;
				}
				m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Xor);
			}
			return true;
		}

		// ParseAndExpression
		//	: EqualityExpression { & EqualityExpression }
		private bool ParseAndExpression()
		{
			if (ParseEqualityExpression() == false)
				return false;
			while (m_lexer.Peek() == ExpressionLexer.TokType.And)
			{
				ExpressionLexer.TokType token = m_lexer.GetToken();
				if (ParseEqualityExpression() == false)
				{
					AddSyntaxError("Expection expression after &");
					return false;
				}
				m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.And);
			}
			return true;
		}

		// ParseEqualityExpession
		//	: RelationalExpression { ==, != RelationalExpression }
		private bool ParseEqualityExpression()
		{
			if (ParseRelationalExpression() == false)
				return false;
			// Runs until Peek finds a token other than == or !=, so chains like "a == b != c" fold
			// from the left.
			while (1 == 1)
			{
				ExpressionLexer.TokType token = m_lexer.Peek();
				switch (token)
				{
					case ExpressionLexer.TokType.EQCond:
					case ExpressionLexer.TokType.NoteQ:
						m_lexer.GetToken();
						if (ParseRelationalExpression() == false)
						{
							if (token == ExpressionLexer.TokType.EQCond)
								AddSyntaxError("Expection expression after ==");
							else
								AddSyntaxError("Expection expression after !=");
							return false;
						}
						if (token == ExpressionLexer.TokType.EQCond)
							m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Equal);
						else
							m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.NotEqual);
						break;
					default:
						return true;
				}
			}
		}


		// ParseRelationalExpression
		//	: ShiftExpression { <, >, <=, >=, is, as... ShiftExpression}
		private bool ParseRelationalExpression()
		{
			if (ParseShiftExpression() == false)
				return false;
			while (1 == 1)
			{
				ExpressionLexer.TokType token = m_lexer.Peek();
				// The operator text is read right after Peek and is used only in the error message
				// if the right operand fails.
				string relOp = m_lexer.GetTokenStr();
				switch (token)
				{
					case ExpressionLexer.TokType.Less:
					case ExpressionLexer.TokType.Greater:
					case ExpressionLexer.TokType.LessEQ:
					case ExpressionLexer.TokType.GreaterEQ:
					case ExpressionLexer.TokType.Is:
					case ExpressionLexer.TokType.As:
						m_lexer.GetToken();
						if (ParseShiftExpression() == false)
						{
							AddSyntaxError(string.Format("Expection expression after {0}", relOp));
							return false;
						}
						// This switch repeats the outer case list, so the Debug.Assert branch
						// cannot be reached while both lists match.
						switch (token)
						{
							case ExpressionLexer.TokType.Less:
								m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Less);
								break;
							case ExpressionLexer.TokType.Greater:
								m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Greater);
								break;
							case ExpressionLexer.TokType.LessEQ:
								m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.LessEqual);
								break;
							case ExpressionLexer.TokType.GreaterEQ:
								m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.GreaterEqual);
								break;
							case ExpressionLexer.TokType.Is:
								m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Is);
								break;
							case ExpressionLexer.TokType.As:
								m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.As);
								break;
							default:
								System.Diagnostics.Debug.Assert(false);
								break;
						}
						break;
					default:
						return true;
				}
			}
		}

		// ParseShiftExpression
		//	: AdditiveExpression { <<|>> AdditiveExpression }
		private bool ParseShiftExpression()
		{
			if (ParseAdditiveExpression() == false)
				return false;
			while (1 == 1)
			{
				ExpressionLexer.TokType token = m_lexer.Peek();
				string shiftOp = m_lexer.GetTokenStr();
				switch (token)
				{
					case ExpressionLexer.TokType.ShiftLeft:
					case ExpressionLexer.TokType.ShiftRight:
						m_lexer.GetToken();
						if (ParseAdditiveExpression() == false)
						{
							AddSyntaxError(string.Format("Expection expression after {0}", shiftOp));
							return false;
						}
						if (token == ExpressionLexer.TokType.ShiftLeft)
							m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.ShiftLeft);
						else
							m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.ShiftRight);
						break;
					default:
						return true;
				}
			}
		}		

		// ParseAdditiveExpression
		//	: MultiplicativeExpression { + | - MultiplicativeExpression}
		private bool ParseAdditiveExpression()
		{
			if (ParseMultiplicativeExpression() == false)
				return false;
			// Left-associative: "1 - 2 - 3" emits 1, 2, Sub, 3, Sub, giving -4; because operands
			// come from ParseMultiplicativeExpression, "2 + 3 * 4" emits 2, 3, 4, Multiply, Add.
			while (1 == 1)
			{
				ExpressionLexer.TokType token = m_lexer.Peek();
				string addOp = m_lexer.GetTokenStr();
				switch (token)
				{
					case ExpressionLexer.TokType.Plus:
					case ExpressionLexer.TokType.Minus:
						m_lexer.GetToken();
						if (ParseMultiplicativeExpression() == false)
						{
							AddSyntaxError(string.Format("Expection expression after {0}", addOp));
							return false;
						}
						if (token == ExpressionLexer.TokType.Plus)
							m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Add);
						else
							m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Sub);
						break;
					default:
						return true;
				}
			}
		}

		// ParseMultiplicativeExpression
		//	: UnaryExpression { *|/|% UnaryExpression }
		private bool ParseMultiplicativeExpression()
		{
			if (ParseUnaryExpression() == false)
				return false;
			while (1 == 1)
			{
				ExpressionLexer.TokType token = m_lexer.Peek();
				string multOp = m_lexer.GetTokenStr();
				switch (token)
				{
					case ExpressionLexer.TokType.Multiply:
					case ExpressionLexer.TokType.Divide:
					case ExpressionLexer.TokType.Mod:
						m_lexer.GetToken();
						if (ParseUnaryExpression() == false)
						{
							AddSyntaxError(string.Format("Expection expression after {0}", multOp));
							return false;
						}
						// Each case of the outer switch reaches exactly one PushOp here, so one
						// operator adds one opcode.
						switch (token)
						{
							case ExpressionLexer.TokType.Multiply:		
								m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Multiply);		
								break;
							case ExpressionLexer.TokType.Divide:		
								m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Divide);		
								break;
							case ExpressionLexer.TokType.Mod:		
								m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Mod);	
								break;
						}
						break;
					default:
						return true;
				}
			}
		}

		// ParseUnaryExpression
		//	: + | - | ! | ~ | * | (type) Expression
		private bool ParseUnaryExpression()
		{
			bool parsed;
			// The operand is parsed before its operator is pushed, so "-x" emits x then
			// ReverseSign. Unary plus pushes nothing, and recursion allows stacked prefixes such
			// as "- -5".
			switch (m_lexer.Peek())
			{
				case ExpressionLexer.TokType.Plus:
					m_lexer.GetToken();
					return ParseUnaryExpression();
				case ExpressionLexer.TokType.Minus:
					m_lexer.GetToken();
					parsed = ParseUnaryExpression();
					// The opcode is pushed even when the operand failed; the failure still reaches
					// the caller through the returned flag.
					m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.ReverseSign);
					return parsed;
				case ExpressionLexer.TokType.Not:
					m_lexer.GetToken();
					parsed = ParseUnaryExpression();
					m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Cond_Not);
					return parsed;
				case ExpressionLexer.TokType.Complement:
					m_lexer.GetToken();
					parsed = ParseUnaryExpression();
					m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.BitwiseComplement);
					return parsed;
				case ExpressionLexer.TokType.Star:
					m_lexer.GetToken();
					parsed = ParseUnaryExpression();
					m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.Dereference);
					return parsed;
				case ExpressionLexer.TokType.OpenParen:
					// A '(' may start a cast or a parenthesized expression. The cast is tried
					// first; if it fails, the lexer is rewound to the '(' and the errors from that
					// attempt are dropped, so "(a + b)" falls through to ParsePrimaryExpression.
					int position = m_lexer.Position;
					if (ParseCastExpression())
						return true;
					else
					{
						m_lexer.Position = position;
						m_errors.Clear();
					}
					break;
			}
			return ParsePrimaryExpression();
		}

		// ParseCastExpression
		//  :'(' type ')'
		//
		private bool ParseCastExpression()
		{
			// This consumes the '(' that ParseUnaryExpression only peeked.
			ExpressionLexer.TokType token = m_lexer.GetToken();
			if (token != ExpressionLexer.TokType.OpenParen)
				return false;
			Type type;
			// ParseType returns true even for unknown names, so a null type is what rejects "(a +
			// b)" as a cast.
			if (ParseType(out type) == false || type == null)
			{
				AddSyntaxError("Expecting type in cast expression");
				return false;
			}
			if (m_lexer.GetToken() != ExpressionLexer.TokType.CloseParen)
			{
				AddSyntaxError("Expecting ')' in cast expression");
				return false;
			}
			// The operand binds as a unary expression and is pushed before the cast, so "(int)x"
			// emits x then the cast to int.
			bool parsed = ParseUnaryExpression();
			m_eval.PushCast(type);
			return parsed;
		}

		// ParsePrimaryExpression
		private bool ParsePrimaryExpression()
		{
			ExpressionLexer.TokType tok = m_lexer.Peek();
			Type type = null;
			switch (tok)
			{
				case ExpressionLexer.TokType.True:
					m_lexer.GetToken();
					m_eval.PushValue(true);
					break;
				case ExpressionLexer.TokType.False:
					m_lexer.GetToken();
					m_eval.PushValue(false);
					break;
				case ExpressionLexer.TokType.Null:
					m_lexer.GetToken();
					m_eval.PushValue(null);
					break;
				// The lexer has already converted the literal, so TokenValue is pushed as is.
				case ExpressionLexer.TokType.Integer:
					m_lexer.GetToken();
					m_eval.PushValue(m_lexer.TokenValue);
					break;
				case ExpressionLexer.TokType.Real:
					m_lexer.GetToken();
					m_eval.PushValue(m_lexer.TokenValue);
					break;
				case ExpressionLexer.TokType.Character:
					m_lexer.GetToken();
					// Only the first character of the token text is pushed.
					m_eval.PushValue(m_lexer.GetTokenStr()[0]);
					break;
				case ExpressionLexer.TokType.String:
					m_lexer.GetToken();
					m_eval.PushValue(m_lexer.GetTokenStr());
					break;
				case ExpressionLexer.TokType.SizeOf:
					return ParseSizeOf();
				case ExpressionLexer.TokType.TypeOf:
					this.ParseTypeOf();
					break;
				case ExpressionLexer.TokType.This:
					m_lexer.GetToken();
					m_eval.PushOp(DataDynamics.JaldaFen.DDExpression.Opcodes.This);
					break;
				case ExpressionLexer.TokType.New:
					ParseObjectCreationExpression();
					break;
				// After the inner expression comes back, a ')' must follow.
				case ExpressionLexer.TokType.OpenParen:
					m_lexer.GetToken();
					if (ParseExpression() == false)
						return false;
					tok = m_lexer.GetToken();
					if (tok != ExpressionLexer.TokType.CloseParen)
					{
						AddSyntaxError("Expecting ) in parenthesized expression");
						return false;
					}
					break;

				// A type keyword pushes the matching Type as a type name for later member access.
				case ExpressionLexer.TokType.Bool:
					m_lexer.GetToken();
					type = typeof(bool);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.Byte:
					m_lexer.GetToken();
					type = typeof(byte);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.Char:
					m_lexer.GetToken();
					type = typeof(char);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.Decimal:
					m_lexer.GetToken();
					type = typeof(decimal);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.Double:
					m_lexer.GetToken();
					type = typeof(double);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.Float:
					m_lexer.GetToken();
					type = typeof(float);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.Int:
					m_lexer.GetToken();
					type = typeof(int);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.Long:
					m_lexer.GetToken();
					type = typeof(long);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.Object:
					m_lexer.GetToken();
					type = typeof(object);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.SByte:
					m_lexer.GetToken();
					type = typeof(sbyte);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.Short:
					m_lexer.GetToken();
					type = typeof(short);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.StringType:
					m_lexer.GetToken();
					type = typeof(string);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.Uint:
					m_lexer.GetToken();
					type = typeof(UInt32);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.Ulong:
					m_lexer.GetToken();
					type = typeof(UInt64);
					m_eval.PushTypeName(type);
					break;
				case ExpressionLexer.TokType.UShort:
					m_lexer.GetToken();
					type = typeof(UInt16);
					m_eval.PushTypeName(type);
					break;
				// Dotted parts are consumed here. idName joins them with '.', and _idNameList
				// keeps them apart. Before a '(' the parts go on m_idStack one by one, so the last
				// can be taken as the method name. Otherwise the joined name goes on as one entry,
				// and ResolveIDStack splits it when needed.
				case ExpressionLexer.TokType.Identifier:
					m_lexer.GetToken();
					string idName = m_lexer.GetTokenStr();
					tok = m_lexer.Peek();
					ArrayList _idNameList = new ArrayList();
					_idNameList.Add(idName);
					while (tok == ExpressionLexer.TokType.Period)
					{
						m_lexer.GetToken();
						tok = m_lexer.Peek();
						if (tok == ExpressionLexer.TokType.Identifier)
						{
							m_lexer.GetToken();
							_idNameList.Add(m_lexer.GetTokenStr());
							idName += "." + m_lexer.GetTokenStr();
							tok = m_lexer.Peek();
						}
					}
					if (m_lexer.Peek() == ExpressionLexer.TokType.OpenParen)
					{
						// For "System.Math.Max(1, 2)" the stack becomes System, Math, Max. Later,
						// Max is popped as the method name, System.Math resolves to a class, and
						// the call is pushed as Invoke("Max", 2).
						for (int i = 0; i < _idNameList.Count; i++)
							m_idStack.Add((string)_idNameList[i]);

					}
					else
						m_idStack.Add(idName);

					break;
				// A bracketed field name may hold several identifiers. They are joined with single
				// spaces, so "[Order Date]" is pushed as the one name "Order Date".
				case ExpressionLexer.TokType.OpenBracket:
				{
					m_lexer.GetToken();
					tok = m_lexer.GetToken();
					string newName = "";
					while (tok == ExpressionLexer.TokType.Identifier || tok == ExpressionLexer.TokType.Period)
					{
						string part = m_lexer.GetTokenStr();
						if (tok == ExpressionLexer.TokType.Period)
							newName += ".";
						else
						{
							if (newName.Length > 0)
								newName += " ";
							newName += part;
						}
						tok = m_lexer.GetToken();
					}
					if (tok != ExpressionLexer.TokType.CloseBracket)
					{
						AddSyntaxError("Expecting ] in field name");
						return false;
					}
					if (newName.Length > 0)
						m_idStack.Add(newName);
					else
					{
						AddSyntaxError("Expecting field name");
						return false;
					}
					break;
				}
				default:		// Anything else
					AddSyntaxError("Expecting primary expression");
					return false;
			}
			// Postfix parts follow the primary: an index list, a call, or a period that begins
			// another primary expression.
			tok = m_lexer.Peek();
			if (tok == ExpressionLexer.TokType.OpenBracket)
			{
				m_lexer.GetToken();
				ResolveIDStack();
				// listCount is the number of comma-separated index expressions, so "a[1, 2]"
				// passes 2.
				int listCount;
				if (ParseExpressionList(out listCount) == false)
					return false;
				tok = m_lexer.GetToken();
				if (tok != ExpressionLexer.TokType.CloseBracket)
				{
					AddSyntaxError("Expecting ] in element access");
					return false;
				}
				// The indexed target is resolved before the index expressions are parsed, and
				// PushArrayAccess receives the number of indices given.
				m_eval.PushArrayAccess(listCount);
				tok = m_lexer.Peek();
			}
			else if (tok == ExpressionLexer.TokType.OpenParen)
			{
				int count = 0;
				// The last name collected is the method name. The names before it are resolved
				// first, so the call target is pushed before the arguments.
				string name = (string)m_idStack[m_idStack.Count - 1];
				m_idStack.RemoveAt(m_idStack.Count - 1);
				ResolveIDStack();
				m_lexer.GetToken();
				// An immediate ')' skips ParseArgumentList, leaving count at 0 for a call with no
				// arguments.
				if (m_lexer.Peek() == ExpressionLexer.TokType.CloseParen || ParseArgumentList(out count) == true)
				{
					tok = m_lexer.GetToken();
					if (tok != ExpressionLexer.TokType.CloseParen)
					{
						AddSyntaxError("Expecting ) in invocation expression");
						return false;
					}
					m_eval.PushInvoke(name, count);
					tok = m_lexer.Peek();
				}
				else return false;
			}
			// After a call or an index, a period continues with another primary expression parsed
			// against the value just produced.
			if (tok == ExpressionLexer.TokType.Period)
			{
				m_lexer.GetToken();
				return (ParsePrimaryExpression());
			}
			// Any names still pending are resolved here, so each primary leaves m_idStack empty
			// unless resolution throws.
			ResolveIDStack();
			return (true);
		}

		// ResolveIDStack
		void ResolveIDStack()
		{
			// The first pass searches the parts for the longest prefix that names a public type.
			// Parts are joined with '.', and with '+' once a type has been found, which is the
			// reflection form for nested types. The second pass pushes that class, or a named item
			// in first place, and then a GetMember for each later part. A lone dotted entry that
			// resolves to nothing is split at its dots, and the passes run again.
			if (m_idStack.Count == 0)
				return;

			bool again;
			int idUsed;
			do
			{
				again = false;
				idUsed = 0;
				StringBuilder name = new StringBuilder();
				int itemCount = m_idStack.Count;
				int exprLen = 0;
				bool dotNeeded = false;
				int typeItem = -1;
				string typeClassName = null;

				// When the first part is a named item, the class search is skipped and the named
				// item takes priority.
				if (!this.CheckForKnownIdentifiers((string)m_idStack[0]))
				{
					for (int nameItem = 0; nameItem < itemCount; nameItem++)
					{
						if (exprLen != 0)
							if (typeItem == -1)
								name.Append(".");
							else
								name.Append("+");
						name.Append((string)m_idStack[nameItem]);
						string fullName = name.ToString();
						if (CheckForValidClassName(fullName) != null)
						{
							typeItem = nameItem + 1;
							typeClassName = fullName;
						}

						exprLen++;
					}
				}

				// Are there any class names in the list of names?
				int firstItem = 0;
				// For System, DateTime, Now the prefix System.DateTime is a type, so typeItem is
				// 2. The class is pushed and only Now is left for the member loop.
				if (typeItem != -1)
				{
					// Yes, push the class name followed by any rightward identifiers
					// that are part of the interpretation in the context of that class
					Type className = CheckForValidClassName(typeClassName);
					if (className != null)
					{
						dotNeeded = true;
						m_eval.PushClassName(className);
						idUsed++;
					}
					firstItem = typeItem;
				}
				name = new StringBuilder();
					
				exprLen = 0;
				for (int subitem = firstItem; subitem < itemCount; subitem++)
				{
					if (exprLen != 0)
						name.Append(".");
					name.Append((string)m_idStack[subitem]);
					string partName = name.ToString();

					exprLen++;

					// If there is a class context already, the next identifier
					// represents a field, property, constant, or a method
					if (dotNeeded)
					{
						m_eval.PushGetMember(partName);
						idUsed++;
						name = new StringBuilder();
						exprLen = 0;
					}
					// no class context yet
					else
					{
						// see if its a valid class name
						Type className = CheckForValidClassName(partName);

						// yes it is, remeber we have found a class
						if (className != null)
						{
							dotNeeded = true;
							m_eval.PushClassName(className);
							idUsed++;
							name = new StringBuilder();
							exprLen = 0;
						}

						// its not a class name but a known named item
						if (subitem == 0 && CheckForKnownIdentifiers(partName))
						{
							dotNeeded = true;
							m_eval.PushNamedItem(partName);
							idUsed++;
							name = new StringBuilder();
							exprLen = 0;
						}
					
					}
				}
				
				// Example: "System.DateTime.Now" arrives as one entry, and nothing matches it
				// whole. The entry is replaced by System, DateTime and Now, and again makes the
				// loop retry. The second pass pushes the DateTime class and GetMember("Now").
				if (itemCount == 1 && idUsed == 0)
				{
					int pos = 0;
					for (int i = 0; i < name.Length; i++)
					{
						if (name[i].CompareTo('.') == 0)
						{
							// The list is cleared only at the first dot, so the single joined
							// entry is replaced by its parts.
							if (pos == 0)
								m_idStack.Clear();
							m_idStack.Add(name.ToString(pos, i - pos));
							pos = i + 1;
						}
					}
					// A name without dots leaves pos at 0, so no retry happens and idUsed stays 0.
					if (pos > 0)
					{
						m_idStack.Add(name.ToString(pos, name.Length - pos));
						again = true;
					}
				}
			}
			while (again);

			// Nothing could be resolved; unless the flag is set, this ends the parse with an
			// exception.
			if (idUsed == 0)
			{
				if (!DontThrowExceptionInResolveIDStack)
				 throw new Exception(Resources.DDExpressionException1);
			}
			m_idStack.Clear();
		}

		// CheckForValidClassName
		static Type CheckForValidClassName(string className)
		{
			// Every loaded assembly is searched in the order the AppDomain returns them, and the
			// first type with IsPublic true wins. ResolveIDStack calls this once per prefix, so
			// long dotted names cost one full scan per part.
			Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly asm in assemblies)
			{
				Type type = null;
				if (asm != null)
					type = asm.GetType(className);
				if (type != null && type.IsPublic)
					return (type);
			}
			return null;
		}

		// CheckForKnownIdentifiers
		private bool CheckForKnownIdentifiers(string name)
		{
			// With no named items added, the CheckNamedItem handler is never asked.
			if (m_namedItems == null)
				return false;
			if (m_namedItems.Contains(name))
				return true;
			if (this.CheckNamedItem != null)
				return this.CheckNamedItem(name);
			return false;
		}

		// ParseSizeOf
		//  : 'sizeof' '(' unmanaged-type ')'
		//
		private bool ParseSizeOf()
		{
			// The syntax is checked in full, but a valid sizeof expression ends in an exception
			// and pushes nothing.
			ExpressionLexer.TokType tok = m_lexer.GetToken();
			if (tok != ExpressionLexer.TokType.SizeOf)
			{
				AddSyntaxError("Expecting 'sizeof' keyword");
				return false;
			}
			tok = m_lexer.GetToken();
			if (tok != ExpressionLexer.TokType.OpenParen)
			{
				AddSyntaxError("Expecting ( in sizeof expression");
				return false;
			}
			Type type;
			if (ParseUnmanagedType(out type) == false)
			{
				AddSyntaxError("Expecting unmanaged type in sizeof expression");
				return false;
			}
			if (m_lexer.GetToken() != ExpressionLexer.TokType.CloseParen)
			{
				AddSyntaxError("Expecting ) in sizeof expression");
				return false;
			}
			throw new Exception(Resources.DDExpressionException2);
		}	//  : 'sizeof' '(' unmanaged-type ')'

		// ParseTypeOf
		// : 'typeof' '(' type ')'
		//
		private bool ParseTypeOf()
		{
			ExpressionLexer.TokType tok = m_lexer.GetToken();
			if (tok != ExpressionLexer.TokType.TypeOf)
			{
				AddSyntaxError("Expecting 'typeof' keyword");
				return false;
			}
			tok = m_lexer.GetToken();
			if (tok != ExpressionLexer.TokType.OpenParen)
			{
				AddSyntaxError("Expecting ( in typeof expression");
				return false;
			}
			Type type = null;
			if (m_lexer.Peek() == ExpressionLexer.TokType.Void)
				type = typeof(void);					// Special case
			else
			{
				if (this.ParseType(out type) == false || type == null)
				{
					AddSyntaxError("Expecting type in typeof expression");
					return false;
				}
			}
			if (m_lexer.GetToken() != ExpressionLexer.TokType.CloseParen)
			{
				AddSyntaxError("Expecting ) in typeof expression");
				return false;
			}
			// The type was checked above, so only typeof(void) can reach PushTypeOf without a
			// lookup.
			if (type == null)
				throw new Exception(Resources.DDExpressionException3);
			m_eval.PushTypeOf(type);
			return true;
		}	//  : 'typeof' '(' type ')'

		//	: 'new' type '(' argument-list-opt ')'
		private bool ParseObjectCreationExpression()
		{
			ExpressionLexer.TokType tok = m_lexer.GetToken();
			if (tok != ExpressionLexer.TokType.New)
			{
				AddSyntaxError("Expecting 'new' keyword");
				return false;
			}
			Type type = null;
			// The type is parsed before the argument list. Arguments are pushed first, then the
			// Type value and the create operation with their count. "new
			// System.Text.StringBuilder(\"x\")" therefore emits "x", the Type, and
			// CreateObject(1).
			if (ParseType(out type) == false || type == null)
			{
				AddSyntaxError("Expecting data type after new keyword");
				return false;
			}
			if (m_lexer.GetToken() != ExpressionLexer.TokType.OpenParen)
			{
				AddSyntaxError("Expecting ( in typeof expression");
				return false;
			}
			int argCount = 0;
			// An immediate ')' means no arguments, so argCount stays 0 and ParseArgumentList is
			// skipped.
			if (m_lexer.Peek() != ExpressionLexer.TokType.CloseParen && ParseArgumentList(out argCount) == false)
			{
				AddSyntaxError("Expecting argument list in object create expression");
				return false;
			}
			if (m_lexer.GetToken() != ExpressionLexer.TokType.CloseParen)
			{
				AddSyntaxError("Expecting ) in typeof expression");
				return false;
			}
			m_eval.PushValue(type);
			m_eval.PushCreateObject(argCount);
			return true;
		}	//	: 'new' typename '(' argument-list-opt ')'

		// ParseExpressionList
		//  : Expression { ',' Expression }
		//
		private bool ParseExpressionList(out int listCount)
		{
			listCount = 0;
			// Each expression pushes its own operations, and listCount counts them. The list ends
			// at the first expression not followed by a comma; a failed expression, including an
			// empty list, returns false.
			while (ParseExpression() == true)
			{
				listCount++;
				if (m_lexer.Peek() != ExpressionLexer.TokType.Comma)
					return true;
				m_lexer.GetToken();
			}
			return false;
		}

		// ArgumentList ::= Argument | ArgumentList , Argument 
		private bool ParseArgumentList(out int listCount)
		{
			return (ParseExpressionList(out listCount));
		}

		// UnmanagedType ::= Type
		private bool ParseUnmanagedType(out Type sysType)
		{
			return (ParseType(out sysType));
		}

		// Type ::= PredefinedType | Identifier
		//
		// PredefinedType :: one-of
		//  : bool | byte | char | decimal | double | float | int | long | object | sbyte
		//		| short | string | uint | ulong | ushort
		//
		// Identifier ::= IDENT { Dot IDENT }
		private bool ParseType(out Type type)
		{
			// Returns true or throws. An unknown type name leaves type null, so every caller
			// checks type as well as the result. A '[' after a known type throws, so array types are
			// not accepted.
			type = null;
			ExpressionLexer.TokType tok = m_lexer.Peek();
			switch (tok)
			{
				case ExpressionLexer.TokType.Bool:
					ExpressionLexer.TokType tb = m_lexer.GetToken();
					type = typeof(bool);
					break;
				case ExpressionLexer.TokType.Decimal:
					m_lexer.GetToken();
					type = typeof(decimal);
					break;
				case ExpressionLexer.TokType.SByte:
					m_lexer.GetToken();
					type = typeof(sbyte);
					break;
				case ExpressionLexer.TokType.Byte:
					m_lexer.GetToken();
					type = typeof(byte);
					break;
				case ExpressionLexer.TokType.Short:
					m_lexer.GetToken();
					type = typeof(Int16);
					break;
				case ExpressionLexer.TokType.UShort:
					m_lexer.GetToken();
					type = typeof(UInt16);
					break;
				case ExpressionLexer.TokType.Int:
					m_lexer.GetToken();
					type = typeof(Int32);
					break;
				case ExpressionLexer.TokType.Uint:
					m_lexer.GetToken();
					type = typeof(UInt32);
					break;
				case ExpressionLexer.TokType.Long:
					m_lexer.GetToken();
					type = typeof(Int64);
					break;
				case ExpressionLexer.TokType.Ulong:
					m_lexer.GetToken();
					type = typeof(UInt64);
					break;
				case ExpressionLexer.TokType.Char:
					m_lexer.GetToken();
					type = typeof(char);
					break;
				case ExpressionLexer.TokType.Float:
					m_lexer.GetToken();
					type = typeof(float);
					break;
				case ExpressionLexer.TokType.Double:
					m_lexer.GetToken();
					type = typeof(double);
					break;
				case ExpressionLexer.TokType.Object:
					m_lexer.GetToken();
					type = typeof(object);
					break;
				case ExpressionLexer.TokType.StringType:
					m_lexer.GetToken();
					type = typeof(string);
					break;
				// CollectDelimitedPart consumes the whole dotted name, such as
				// System.Text.StringBuilder, before the lookup.
				case ExpressionLexer.TokType.Identifier:
					string typeName = CollectDelimitedPart();
					type = ResolveTypeName(typeName);
					break;
			}
			tok = m_lexer.Peek();
			if (tok == ExpressionLexer.TokType.OpenBracket && type != null)
				throw new Exception(Resources.DDExpressionException4);
			return (true);
		}

		// ResolveTypeName - using current environment find the type
		private Type ResolveTypeName(string name)
		{
			// The full dotted name is tried as is first; the rebuilt name below is used only when
			// that fails.
			Type className = CheckForValidClassName(name);
			if (className != null)
				return (className);
			string[] names = name.Split('.');
			int typeItem = -1;
			Type typeClassName = null;
			StringBuilder n = new StringBuilder();
			// The name is rebuilt part by part, with '.' until a type is found and '+' after it.
			// "Outer.Inner" becomes "Outer+Inner" once "Outer" is a type.
			for (int i = 0; i < names.Length; i++)
			{
				if (typeItem != -1)
					n.Append("+");
				else if (i != 0)
					n.Append(".");
				n.Append(names[i]);
				className = CheckForValidClassName(n.ToString());
				if (className != null)
				{
					typeItem = i + 1;
					typeClassName = className;
				}
			}
			// The type must be found at the last part; otherwise null is returned even if an
			// earlier prefix named a type.
			if (typeItem != names.Length)
				return (null);
			return (typeClassName);
		}

		// CollectDelimitedPart()
		private string CollectDelimitedPart()
		{
			StringBuilder delimitedPart = new StringBuilder();
			while (m_lexer.Peek() == ExpressionLexer.TokType.Identifier)
			{
				ExpressionLexer.TokType tok = m_lexer.GetToken();
				delimitedPart.Append(m_lexer.GetTokenStr());
				// A trailing period is consumed and appended even when no identifier follows it.
				if (m_lexer.Peek() == ExpressionLexer.TokType.Period)
				{
					m_lexer.GetToken();
					delimitedPart.Append(".");
				}
			}
			return (delimitedPart.ToString());
		}

		// AddSyntaxError
		void AddSyntaxError(string Message)
		{
			if (m_errors == null)
				m_errors = new ArrayList();
			m_errors.Add(Message);
		}

		// runs the evaluator
		public object Execute()
		{
			// The this object and both named-item lists go to the evaluator together, so Parse
			// must have run and named items must be added before this call. The evaluator may
			// return an exception as its result, and it is rethrown here.
			object results = m_eval.Execute(m_thisObject, m_namedItems, m_namedValues);
			if (results is Exception)
			{
				throw (Exception)results;
			}
			return results;
		}

		public void SetThisObject(object Value)
		{
			m_thisObject = Value;
		}

		// adds items to the name table
		public void AddNamedItem(string name, object Value)
		{
			// Both lists are created at once, which keeps names and values aligned by index.
			if (m_namedItems == null)
			{
				m_namedItems = new ArrayList();
				m_namedValues = new ArrayList();
			}
			// Duplicate names are appended rather than replaced; List.Contains in
			// CheckForKnownIdentifiers only tests presence.
			m_namedItems.Add(name);
			m_namedValues.Add(Value);
		}
	}
}
