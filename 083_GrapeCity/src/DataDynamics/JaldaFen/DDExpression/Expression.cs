/*
 * Parses a C#-like expression with recursive descent and compiles it into a postfix instruction
 * list held by a DDEval, which later evaluates it. Each precedence-level method parses its
 * operands first and then pushes its opcode, so every operator follows its operands. Identifier
 * chains are gathered in m_idStack and turned by ResolveIDStack into class-name, named-item and
 * member pushes, using types from the loaded assemblies and the registered named items. The
 * expected order is: set the text (constructor or Expr), register named items and the this-object,
 * call Parse, then call Execute. At evaluation time, requests for named values pass through
 * OnFetchValue to the GetNamedValue event.
 */
namespace DataDynamics.JaldaFen.DDExpression
{
	using System;
	using System.Text;
	using System.Collections;
	using System.Reflection;
	
	#region Expression Class
	//
	//Expression::= ConditionalExpression {,ConditionalExpression}*
	//
	internal class Expression
	{
		#region Common Events
		/// <summary>
		/// Consulted by CheckForKnownIdentifiers for names that were not registered with
		/// AddNamedItem, but only once at least one item has been registered.
		/// </summary>
		internal delegate bool CheckNamedItemHandler(string name);
		internal event CheckNamedItemHandler CheckNamedItem;
		/// <summary>
		/// Raised through OnFetchValue whenever the DDEval asks for a named value; without a
		/// subscriber that request throws.
		/// </summary>
		internal delegate void GetNamedValueHandler(string name, out object Value);
		internal event GetNamedValueHandler GetNamedValue;
		#endregion

		#region Private Members
		/// <summary>
		/// All parse methods share this lexer's read position: Peek looks ahead without consuming,
		/// and GetToken consumes. It is replaced whenever Expr is set.
		/// </summary>
		private Lexer			m_lexer			= null;
		/// <summary>
		/// Built anew by each Parse call, so reparsing discards the previous program; it stays null
		/// until the first Parse.
		/// </summary>
		private DDEval			m_eval			= null;
		/// <summary>
		/// Holds identifier parts that have been read but not yet emitted. ParsePrimaryExpression
		/// fills it and ResolveIDStack empties it.
		/// </summary>
		private ArrayList		m_idStack		= null;
		/// <summary>
		/// Created lazily by AddSyntaxError and reset to null by Clear.
		/// </summary>
		private ArrayList		m_errors		= null;
		/// <summary>
		/// Paired by index with m_namedValues: entry i of each list comes from the same
		/// AddNamedItem call.
		/// </summary>
		private ArrayList		m_namedItems	= null;
		private ArrayList		m_namedValues	= null;
		private object			m_thisObject	= null;

		// don't throw exception in ResolveIDStack on failure to compile expression and create new IDStack.
		internal bool DontThrowExceptionInResolveIDStack = false;
		#endregion

		#region Constructors
		public Expression()
		{
			Clear();
		}

		public Expression(string expression)
		{
			Clear();
			m_lexer = new Lexer(expression);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Resets everything except the event subscriptions and DontThrowExceptionInResolveIDStack.
		/// m_idStack gets a fresh empty list, so it is never null afterwards.
		/// </summary>
		private void Clear()
		{
			m_lexer			= null;
			m_eval			= null;
			m_errors		= null;
			m_idStack		= new ArrayList();
			m_thisObject	= null;
			m_namedItems	= null;
			m_namedValues	= null;
		}

		/// <summary>
		/// Returns null until Parse has created the evaluator.
		/// </summary>
		internal ArrayList Params
		{
			get
			{
				if (m_eval == null)
					return null;
				else
					return m_eval.Params;
			}
		}

		public string Expr
		{
			get
			{
				return m_lexer.Expression;
			}
			// Setting the text also discards the parsed program, the named items and the
			// this-object, so register those again after assigning.
			set
			{
				Clear();
				m_lexer = new Lexer(value);
			}
		}
		#endregion

		#region Parse
		/// <summary>
		/// Returns false on a syntax error and records the messages through AddSyntaxError.
		/// ResolveIDStack, sizeof, typeof and array types can throw instead of returning false.
		/// Named items must be registered before this call, because identifier resolution happens
		/// during parsing.
		/// </summary>
		public bool Parse()
		{
			m_eval = new DDEval();

			m_eval.GetNamedValue += new DDEval.GetNamedValueHandler(OnFetchValue);

			return ParseExpression();
		}

		public void OnFetchValue(string name, out object result)
		{
			if (GetNamedValue != null)
			{
				GetNamedValue(name, out result);
				return;
			}
			
			throw new System.Exception(GrapeCity.QuaveRen.Resources.DDExpressionException1);
		}

		//
		//Expression ::= ConditionalOrExpression {? ConditionalOrExpression : ConditionalOrExpression}
		//					[Sender.Value > 50 ? "Risky" : "Ok"]
		//
		private bool ParseExpression()
		{
			// The condition, the true branch and the false branch are pushed in that order,
			// followed by IfTrue. For example, a > 50 ? "Risky" : "Ok" becomes a, 50, Greater,
			// "Risky", "Ok", IfTrue. Each branch is a ConditionalOrExpression, so a nested ternary
			// inside a branch needs parentheses.
			bool bResult = ParseConditionalOrExpression();
			if (!bResult)
				return false;

			Lexer.TokType Token = m_lexer.Peek();
			if (Token == Lexer.TokType.QuestionMark)
			{
				m_lexer.GetToken();

				bResult = ParseConditionalOrExpression();
				if (!bResult)
				{
					AddSyntaxError("Expecting expression after '?'");
					return false;
				}

				Token = m_lexer.GetToken();

				// A missing ':' is recorded as an error, but parsing continues with the false
				// branch.
				if (Token != Lexer.TokType.Colon)
					AddSyntaxError("Expecting ':' in   expr1 ? expr2 : expr2");
            
				bResult = ParseConditionalOrExpression();
				if (!bResult)
				{
					AddSyntaxError("Expecting expression ':' ");
					return false;
				}

				m_eval.PushOp(Opcodes.IfTrue);
				return true;
			}
			return true;
		}

		//
		//ConditionalOrExpression::= ConditionalAndExpression ||  ConditionalAndExpression
		//
		private bool ParseConditionalOrExpression()
		{
			// The loop makes the operator left-associative: a || b || c becomes a b Cond_Or c
			// Cond_Or.
			if (!ParseConditionalAndExpression())
				return false;

			while (m_lexer.Peek() == Lexer.TokType.OrCond)
			{
				m_lexer.GetToken();
				
				if (!ParseConditionalAndExpression())
				{
					AddSyntaxError("Expection expression after ||");
					return false;
				}

				m_eval.PushOp(Opcodes.Cond_Or);
			}
			return true;
		}

		//
		//ConditionalAndExpression ::=  InclusiveOrExpression && InclusiveOrExpression
		//
		private bool ParseConditionalAndExpression()
		{
			// Binds tighter than ||. It emits the same And opcode that ParseAndExpression uses for
			// a single &.
			if (!ParseInclusiveOrExpression())
				return false;

			while (m_lexer.Peek() == Lexer.TokType.AndCond)
			{
				m_lexer.GetToken();
				
				if (!ParseInclusiveOrExpression())
				{
					AddSyntaxError("Expection expression after &&");
					return false;
				}

				m_eval.PushOp(Opcodes.And);
			}
			return true;
		}

		//
		//InclusiveOrExpression ::= ExclusiveOrExpression | ExclusiveOrExpression
		//
		private bool ParseInclusiveOrExpression()
		{
			// Precedence from loosest to tightest runs: ternary, ||, &&, |, ^, &, equality,
			// relational, shift, additive, multiplicative, unary, primary.
			if (!ParseExclusiveOrExpression())
				return false;

			while (m_lexer.Peek() == Lexer.TokType.Or)
			{
				m_lexer.GetToken();
				
				if (!ParseExclusiveOrExpression())
				{
					AddSyntaxError("Expection expression after |");
					return false;
				}
				m_eval.PushOp(Opcodes.Or);
			}
			return true;
		}

		//
		//ExclusiveOrExpression ::= AndExpression ^ AndExpression
		//
		private bool ParseExclusiveOrExpression()
		{
			// Sits between | and &; operands and Xor are pushed left to right.
			if (!ParseAndExpression())
				return false;

			while (m_lexer.Peek() == Lexer.TokType.Xor)
			{
				m_lexer.GetToken();
				
				if (!ParseAndExpression())
				{
					AddSyntaxError("Expection expression after ^");
					return false;
				}
				m_eval.PushOp(Opcodes.Xor);
			}
			return true;
		}

		//
		//AndExpression::= EqualityExpression & EqualityExpression
		//
		private bool ParseAndExpression()
		{
			if (!ParseEqualityExpression())
				return false;

			while (m_lexer.Peek() == Lexer.TokType.And)
			{
				m_lexer.GetToken();
				
				if (!ParseEqualityExpression())
				{
					AddSyntaxError("Expection expression after &");
					return false;
				}
				m_eval.PushOp(Opcodes.And);
			}
			return true;
		}

		//
		//EqualityExpression::= RelationalExpression {==|!= RelationalExpression}
		//
		private bool ParseEqualityExpression()
		{
			if (!ParseRelationalExpression())
				return false;

			// Handles chains such as a == b != c left to right, pushing Equal or NotEqual after
			// each right operand.
			while (true) 
			{
				Lexer.TokType eTokenType = m_lexer.Peek();
				
				if (eTokenType != Lexer.TokType.EQCond && eTokenType != Lexer.TokType.NoteQ)
					break;

				m_lexer.GetToken();
				
				if (!ParseRelationalExpression())
				{
					if (eTokenType == Lexer.TokType.EQCond)
						AddSyntaxError("Expection expression after ==");
					else
						AddSyntaxError("Expection expression after !=");
					return false;
				}
				if (eTokenType == Lexer.TokType.EQCond)
					m_eval.PushOp(Opcodes.Equal);
				else
					m_eval.PushOp(Opcodes.NotEqual);
			}
			return true;
		}

		//
		//RelationalExpression ::= ShiftExpression {(< | > | <= | >= | is | as) ShiftExpressiony}
		//
		private bool ParseRelationalExpression()
		{
			if (!ParseShiftExpression())
				return false;

			while (true)
			{
				Lexer.TokType eTokenType = m_lexer.Peek();
				// The token text is read before the token is consumed, so the error message can
				// name the operator that lacked a right operand.
				string strTokenName = m_lexer.GetTokenStr();
				
				if (	eTokenType != Lexer.TokType.Less
					&&	eTokenType != Lexer.TokType.Greater
					&&	eTokenType != Lexer.TokType.LessEQ
					&&	eTokenType != Lexer.TokType.GreaterEQ
					&&	eTokenType != Lexer.TokType.Is
					&&	eTokenType != Lexer.TokType.As)
					break;

				m_lexer.GetToken();

				// Each right operand is a ShiftExpression, so a + 1 < b parses the addition before
				// the comparison.
				if (!ParseShiftExpression())
				{
					AddSyntaxError(string.Format("Expection expression after {0}", strTokenName));
					return false;
				}
				switch (eTokenType)
				{
					case Lexer.TokType.Less:
						m_eval.PushOp(Opcodes.Less);
						break;
					case Lexer.TokType.Greater:
						m_eval.PushOp(Opcodes.Greater);
						break;
					case Lexer.TokType.LessEQ:
						m_eval.PushOp(Opcodes.LessEqual);
						break;
					case Lexer.TokType.GreaterEQ:
						m_eval.PushOp(Opcodes.GreaterEqual);
						break;
					case Lexer.TokType.Is:
						m_eval.PushOp(Opcodes.Is);
						break;
					case Lexer.TokType.As:
						m_eval.PushOp(Opcodes.As);
						break;
					default:
						break;
				}
			}
			return true;
		}

		//
		//ShiftExpression :== AdditiveExpression {(<< | >>) AdditiveExpression}
		//
		private bool ParseShiftExpression()
		{
			// The operator kind is captured before the right operand is parsed, because parsing
			// that operand moves the lexer on.
			if (!ParseAdditiveExpression())
				return false;

			while (true)
			{
				Lexer.TokType eTokenType = m_lexer.Peek();
				string strTokenName = m_lexer.GetTokenStr();
				
				if (eTokenType != Lexer.TokType.ShiftLeft && eTokenType != Lexer.TokType.ShiftRight)
					break;

				m_lexer.GetToken();

				if (!ParseAdditiveExpression())
				{
					AddSyntaxError(string.Format("Expection expression after {0}", strTokenName));
					return false;
				}
				if (eTokenType == Lexer.TokType.ShiftLeft)
					m_eval.PushOp(Opcodes.ShiftLeft);
				else
					m_eval.PushOp(Opcodes.ShiftRight);
			}
			return true;
		}

		//
		//AdditiveExpression ::= MultiplicativeExpression {(+ | -) MultiplicativeExpression}
		//
		private bool ParseAdditiveExpression()
		{
			// Left-associative: 1 - 2 + 3 becomes 1 2 Sub 3 Add, which evaluates to 2 rather than
			// -4.
			if (!ParseMultiplicativeExpression())
				return false;

			while (true)
			{
				Lexer.TokType eTokenType = m_lexer.Peek();
				string strTokenName = m_lexer.GetTokenStr();
				
				if (eTokenType != Lexer.TokType.Plus && eTokenType != Lexer.TokType.Minus)
					break;

				m_lexer.GetToken();

				if (!ParseMultiplicativeExpression())
				{
					AddSyntaxError(string.Format("Expection expression after {0}", strTokenName));
					return false;
				}
				if (eTokenType == Lexer.TokType.Plus)
					m_eval.PushOp(Opcodes.Add);
				else
					m_eval.PushOp(Opcodes.Sub);
			}
			return true;
		}

		//
		//MultiplicativeExpression ::= UnaryExpression {(*|/|%) UnaryExpression}
		//
		private bool ParseMultiplicativeExpression()
		{
			// Binds tighter than the additive level: 2 + 3 * 4 becomes 2 3 4 Multiply Add, giving
			// 14.
			if (!ParseUnaryExpression())
				return false;

			while (true)
			{
				Lexer.TokType eTokenType = m_lexer.Peek();
				string strTokenName = m_lexer.GetTokenStr();

				if (	eTokenType != Lexer.TokType.Multiply
					&&  eTokenType != Lexer.TokType.Divide
					&&	eTokenType != Lexer.TokType.Mod)
					break;

				m_lexer.GetToken();

				if (!ParseUnaryExpression())
				{
					AddSyntaxError(string.Format("Expection expression after {0}", strTokenName));
					return false;
				}
				switch (eTokenType)
				{
					case Lexer.TokType.Multiply:
						m_eval.PushOp(Opcodes.Multiply);
						break;
					case Lexer.TokType.Divide:
						m_eval.PushOp(Opcodes.Divide);
						break;
					case Lexer.TokType.Mod:
						m_eval.PushOp(Opcodes.Mod);
						break;
					default:
						break;
				}
			}
			return true;
		}

		//
		//UnaryExpression::= Primary | -Primary | +Primary | !Primary
		//
		private bool ParseUnaryExpression()
		{
			bool bResult;

			// Prefix operators recurse, so stacked prefixes nest, and each opcode is pushed after
			// its operand: - -x becomes x ReverseSign ReverseSign. A unary plus emits nothing.
			Lexer.TokType Token = m_lexer.Peek();
			switch (Token)
			{
				case Lexer.TokType.Plus:
					m_lexer.GetToken();
					return ParseUnaryExpression();
				case Lexer.TokType.Minus:
					m_lexer.GetToken();
					bResult = ParseUnaryExpression();
					m_eval.PushOp(Opcodes.ReverseSign);
					return bResult;
				case Lexer.TokType.Not:
					m_lexer.GetToken();
					bResult = ParseUnaryExpression();
					m_eval.PushOp(Opcodes.Cond_Not);
					return bResult;
				case Lexer.TokType.Complement:
					m_lexer.GetToken();
					bResult = ParseUnaryExpression();
					m_eval.PushOp(Opcodes.BitwiseComplement);
					return bResult;
				// A prefix '*' is read as dereference here, not as multiplication.
				case Lexer.TokType.Multiply:
					m_lexer.GetToken();
					bResult = ParseUnaryExpression();
					m_eval.PushOp(Opcodes.Dereference);
					return bResult;
				default:
					break;
			}
        
			// A '(' may start either a cast or a parenthesized expression. The cast is tried
			// first; if it fails, the lexer is rewound and the errors from the failed attempt are
			// cleared. For (a + b), ParseType finds no type named a, so the text is reparsed as a
			// parenthesized expression.
			if (Token == Lexer.TokType.OpenParen)
			{
				int Position = m_lexer.Position;
				if (ParseCastExpression())
					return true;
				m_lexer.Position = Position;
				m_errors.Clear();
			}

			return ParsePrimaryExpression();
		}

		//
		//CastExpression ::= ( CastTarget) UnaryExpression
		//
		private bool ParseCastExpression()
		{
			// The operand is parsed before PushCast, so (int)x emits x followed by a cast to int.
			Lexer.TokType Token = m_lexer.GetToken();
			if (Token != Lexer.TokType.OpenParen)
				return false;

			System.Type type;
			bool bResult = ParseType(out type);
			if (!bResult || type == null)
			{
				AddSyntaxError("Expecting type in cast expression");
				return false;
			}

			Token = m_lexer.GetToken();
			if (Token != Lexer.TokType.CloseParen)
			{
				AddSyntaxError("Expecting ')' in cast expression");
				return false;
			}

			bResult = ParseUnaryExpression();
			m_eval.PushCast(type);

			return bResult;
		}

		//
		//PrimaryExpression ::= Literal | ParenthesizedExpression | invocation-expression // primary-expression
		//
		//PrimaryExpression ::= e1.ID<(>e2,e3<)>
		//				 
		//PrimaryExpression////invocation-expression
		//     : Primary-expression ( argument-listopt ) 
		//
		//PrimaryExpression::= e1[e2, e3...] 
		// i.e Sender.Field[Row.RowNumber, ColumnIndex+2]   -- array access
		//
		//
		private bool ParsePrimaryExpression()
		{
			// After the base item (literal, keyword, identifier chain, bracketed name or
			// parenthesized expression), one element access or invocation may follow. A '.' after
			// that continues the chain through recursion.
			Lexer.TokType		Token;
			System.Type			type = null;
		
			Token = m_lexer.Peek();

			switch (Token)
			{
				case Lexer.TokType.True:
					m_lexer.GetToken();
					m_eval.PushValue(true);
					break;
				case Lexer.TokType.False:
					m_lexer.GetToken();
					m_eval.PushValue(false);
					break;
				case Lexer.TokType.Null:
					m_lexer.GetToken();
					m_eval.PushValue(null);
					break;
				case Lexer.TokType.Integer:
					m_lexer.GetToken();
					m_eval.PushValue(m_lexer.TokenValue);
					break;
				case Lexer.TokType.Real:			
					m_lexer.GetToken();
					m_eval.PushValue(m_lexer.TokenValue);
					break;
				case Lexer.TokType.Character:	
					m_lexer.GetToken();
					// Pushes only the first character of the token text as a char.
					m_eval.PushValue(m_lexer.GetTokenStr()[0]);
					break;			
				case Lexer.TokType.String:		// A String
					m_lexer.GetToken();
					m_eval.PushValue(m_lexer.GetTokenStr());
					break;				
				case Lexer.TokType.SizeOf:							// sizeof() expression
					// Returns directly because ParseSizeOf either fails or throws.
					return ParseSizeOf();
				case Lexer.TokType.TypeOf:							// typeof() expression
					ParseTypeOf();
					break;
				case Lexer.TokType.This:							// Keyword 'this'
					m_lexer.GetToken();
					m_eval.PushOp(Opcodes.This);
					break;				
				case Lexer.TokType.New:								// 'new'	
					ParseObjectCreationExpression();
					break;
				case Lexer.TokType.OpenParen:						// '('expression')'	
					m_lexer.GetToken();

					if (!ParseExpression())
						return false;

					Token = m_lexer.GetToken();
					if (Token != Lexer.TokType.CloseParen)
					{
						AddSyntaxError("Expecting ) in parenthesized expression");
						return false;
					}
					break;			
				
				// Keyword types push a type name. A following '.' lets the chain continue, e.g.
				// int.MaxValue reaches the Identifier case through the recursion further down.
				case Lexer.TokType.Bool:							// Types after new operator
					m_lexer.GetToken();
					type = typeof(bool);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Byte:            			
					m_lexer.GetToken();
					type = typeof(byte);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Char:            			
					m_lexer.GetToken();
					type = typeof(char);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Decimal:         			
					m_lexer.GetToken();
					type = typeof(decimal);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Double:          			
					m_lexer.GetToken();
					type = typeof(double);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Float:           			
					m_lexer.GetToken();
					type = typeof(float);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Int:     		  			
					m_lexer.GetToken();
					type = typeof(int);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Long:            			
					m_lexer.GetToken();
					type = typeof(long);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Object:          			
					m_lexer.GetToken();
					type = typeof(object);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.SByte:           			
					m_lexer.GetToken();
					type = typeof(sbyte);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Short:           			
					m_lexer.GetToken();
					type = typeof(short);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.StringType:      			
					m_lexer.GetToken();
					type = typeof(string);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Uint:            			
					m_lexer.GetToken();
					type = typeof(uint);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Ulong:           			
					m_lexer.GetToken();
					type = typeof(ulong);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.UShort:          			
					m_lexer.GetToken();
					type = typeof(ushort);
					m_eval.PushTypeName(type);
					break;
				// Reads Identifier(.Identifier)*. When '(' follows, each part becomes its own
				// entry so the method name can later be popped off, e.g. System.Math.Max gives
				// System, Math, Max. Otherwise the whole dotted string is one entry, e.g.
				// Sender.Value, which ResolveIDStack splits later if needed.
				case Lexer.TokType.Identifier:
					m_lexer.GetToken();
					string strBaseTokenStr = m_lexer.GetTokenStr();
                
					Token = m_lexer.Peek();
					ArrayList AlternateCheckOrder = new ArrayList();
					AlternateCheckOrder.Add(strBaseTokenStr);
					while( Token == Lexer.TokType.Period ) 
					{
						m_lexer.GetToken();
						Token = m_lexer.Peek();
						if(Token == Lexer.TokType.Identifier)
						{
							m_lexer.GetToken();
							AlternateCheckOrder.Add(m_lexer.GetTokenStr());
							strBaseTokenStr +=  "." + m_lexer.GetTokenStr();
							Token = m_lexer.Peek();
						}
					}
					if( m_lexer.Peek() == Lexer.TokType.OpenParen) 
					{
						//class name is in the AlternateCheckOrder
						for(int ctr=0;ctr<AlternateCheckOrder.Count;ctr++)
							m_idStack.Add((string)(AlternateCheckOrder[ctr]));
					}
					else
						m_idStack.Add(strBaseTokenStr);
					break;
				// A bracketed name joins identifiers with spaces, so [Order Date] yields the
				// single entry "Order Date". The first token after '[' is consumed, and reading
				// stops at the first token that is neither an identifier nor a period; that token
				// must be ']'.
				case Lexer.TokType.OpenBracket:			// Parse [name(.name)*]
					m_lexer.GetToken();
					Token = m_lexer.GetToken();
					StringBuilder sbName = new StringBuilder();
					while ((Token == Lexer.TokType.Identifier) || (Token == Lexer.TokType.Period))
					{
						string strTmp = m_lexer.GetTokenStr();
						if (Token == Lexer.TokType.Period)
							sbName.Append(".");
						else
						{
							if (sbName.Length > 0)
								sbName.Append(" ");
							sbName.Append(strTmp);
						}
						Token = m_lexer.GetToken();
					}
					if (Token != Lexer.TokType.CloseBracket)
					{
						AddSyntaxError("Expecting ] in field name");
						return false;
					}
					if (sbName.Length > 0)
					{
						m_idStack.Add(sbName.ToString());
					}
					else 
					{
						AddSyntaxError("Expecting field name");
						return false;
					}
					break;
				default:
					AddSyntaxError("Expecting primary expression");
					return false;
			}

			Token = m_lexer.Peek();
			// The pending identifiers are resolved before the index expressions are parsed, so the
			// collection is emitted first. Sender.Field[Row.RowNumber, ColumnIndex+2] then pushes
			// two index values and PushArrayAccess(2).
			if (Token == Lexer.TokType.OpenBracket)			// Element access
			{
				m_lexer.GetToken();
				ResolveIDStack();

				int ListCount;
				if (!ParseExpressionList(out ListCount))
					return false;
				Token = m_lexer.GetToken();
				if (Token != Lexer.TokType.CloseBracket)
				{
					AddSyntaxError("Expecting ] in element access");
					return false;
				}
				m_eval.PushArrayAccess(ListCount);
				Token = m_lexer.Peek();
			}
			else if (Token == Lexer.TokType.OpenParen)		// Method Invocation - General handling for methods
			{
				int		ListCount = 0;
				string	methodName = (string)m_idStack[m_idStack.Count-1];
				m_idStack.RemoveAt(m_idStack.Count-1);

				ResolveIDStack();
  
				m_lexer.GetToken();
				
				if (m_lexer.Peek() != Lexer.TokType.CloseParen)
					if (!ParseArgumentList(out ListCount))
						return false;

				Token = m_lexer.GetToken();
				if (Token != Lexer.TokType.CloseParen)
				{
					AddSyntaxError("Expecting ) in invocation expression");
					return false;
				}
				m_eval.PushInvoke(methodName,ListCount);
				Token = m_lexer.Peek();
			}
			// A member access after an index or a call parses the next primary recursively, and
			// that primary emits its own pushes.
			if (Token == Lexer.TokType.Period)
			{
				m_lexer.GetToken();
				return ParsePrimaryExpression();
			}

			// Emits whatever identifiers are still pending when the chain ends.
			ResolveIDStack();

			return true;
		}

		/// <summary>
		/// Turns the pending parts into pushes. First, unless the first part is a named item,
		/// ever-longer prefixes are tried as type names, joined by '.' until a match and by '+'
		/// (the nested-type form) after it; the longest matching prefix is kept. That type is then
		/// pushed as a class name and each later part as a member. Otherwise the first part may be
		/// a named item, with later parts as members. A single dotted entry that matched nothing is
		/// split at the dots and tried once more, so there are at most two passes.
		/// </summary>
		private void ResolveIDStack()
		{
			if (m_idStack.Count == 0)
				return;

			bool bContinue;
			int PartsUsed;
			do
			{
				bContinue = false;
				PartsUsed = 0;
				StringBuilder Member = new StringBuilder();
				int stackCount = m_idStack.Count;

				int part = 0;
				string Name;
				int i;
				bool bMethod = false;
				int IdentifierStart = -1;
				string LastValidIdentifier = null;

				// Example: a registered item Sender with entry "Sender.Value". The first pass
				// matches nothing and splits the entry into Sender and Value. The second pass sees
				// Sender as known, pushes it as a named item, then pushes Value as a member.
				if (!CheckForKnownIdentifiers((string)m_idStack[0]))
				{
					part = 0;
					for (i = 0; i < stackCount; ++i)
					{
						if (part != 0)
						{
							if (IdentifierStart == -1)
								Member.Append(".");
							else
								Member.Append("+");
						}
						Member.Append((string)m_idStack[i]);
						Name = Member.ToString();
						if (CheckForValidClassName(Name) != null)
						{
							IdentifierStart = i + 1;
							LastValidIdentifier = Name;
						}
						++part;
					}
				}
				int iStart;
				if (IdentifierStart != -1)
				{
					// With parts System and Math, the prefix System.Math is found, so Math is
					// pushed as a class name and the loop below starts after it.
					System.Type type = CheckForValidClassName(LastValidIdentifier);
					if (type != null)
					{
						bMethod = true;
						m_eval.PushClassName(type);
						++PartsUsed;
						Member = new StringBuilder();
						part = 0;
					}
					iStart = IdentifierStart;
					Member = new StringBuilder();
				}
				else
				{
					iStart = 0;
					Member = new StringBuilder();
				}

				part = 0;
				for (i = iStart; i < stackCount; ++i)
				{
					if (part != 0)
						Member.Append(".");
					Member.Append((string)m_idStack[i]);
					Name = Member.ToString();
					++part;

					// Once a class or named item has been emitted, each further part is pushed on
					// its own as a member access.
					if (bMethod)
					{
						m_eval.PushGetMember(Name);
						++PartsUsed;
						Member = new StringBuilder();
						part = 0;
					}
					else
					{
						System.Type t = CheckForValidClassName(Name);
						if (t != null)
						{
							bMethod = true;
							m_eval.PushClassName(t);
							++PartsUsed;
							Member = new StringBuilder();
							part = 0;
						}
						// Only the first part may be a named item; later parts are never checked
						// against the registered names.
						if (i == 0 && CheckForKnownIdentifiers(Name))
						{
							bMethod = true;
							m_eval.PushNamedItem(Name);
							++PartsUsed;
							Member = new StringBuilder();
							part = 0;
						}
					}
				}

				// Splitting applies only to a lone entry that produced nothing. Setting bContinue
				// only when at least one dot was found ends the loop when there is nothing left to
				// split.
				if (stackCount == 1 && PartsUsed == 0)
				{
					int iTok = 0;
					for (int tail = 0; tail < Member.Length; ++tail)
					{
						if (Member[tail].CompareTo('.') == 0)
						{
							if (iTok == 0)
								m_idStack.Clear();

							m_idStack.Add(Member.ToString(iTok, tail - iTok));
							iTok = tail + 1;
						}
					}
					if (iTok > 0)
					{
						m_idStack.Add(Member.ToString(iTok, Member.Length - iTok));
						bContinue = true;
					}
				}
			} while (bContinue);

			// If nothing was emitted, an exception is thrown unless
			// DontThrowExceptionInResolveIDStack is set. In both cases the pending parts are
			// cleared.
			if (PartsUsed == 0 && !DontThrowExceptionInResolveIDStack)
				throw new System.Exception(GrapeCity.QuaveRen.Resources.DDExpressionException1);

			m_idStack.Clear();
		}

		/// <summary>
		/// Searches every assembly loaded in the current AppDomain, in GetAssemblies order, and
		/// returns the first match. Assembly.GetType needs the full namespace-qualified name, e.g.
		/// System.Math, and returns null when the type is absent. It is called once per prefix, so
		/// the cost grows with the number of parts times the number of assemblies.
		/// </summary>
		private System.Type CheckForValidClassName(string className)
		{
			Assembly[] Assemblies = AppDomain.CurrentDomain.GetAssemblies();
			
			int i;
			int count = Assemblies.Length;
			for (i = 0; i < count; ++i)
			{
				Type t = Assemblies[i].GetType(className);
				if (t != null)
					return t;
			}

			return null;
		}

		/// <summary>
		/// Checks the registered names first, comparing strings case-sensitively through
		/// ArrayList.Contains, and only then raises the event. While no item has been registered,
		/// the method returns false without raising CheckNamedItem.
		/// </summary>
		private bool CheckForKnownIdentifiers(string name)
		{
			if (m_namedItems == null)
				return false;
			else
				if (m_namedItems.Contains(name))
					return true;
				else
					if (CheckNamedItem != null)
						return CheckNamedItem(name);
					else
						return false;
		}

		//
		//sizeof is not supported right now, it will need unsafe code.
		//
		private bool ParseSizeOf()
		{
			// Checks the sizeof(type) syntax and returns false with an error if it is malformed.
			// Well-formed input always ends in the exception at the end of this method.
			Lexer.TokType t = m_lexer.GetToken();
			if (t != Lexer.TokType.SizeOf)
			{
				AddSyntaxError("Expecting 'sizeof' keyword");
				return false;
			}
			t = m_lexer.GetToken();
			if (t != Lexer.TokType.OpenParen)
			{
				AddSyntaxError("Expecting ( in sizeof expression");
				return false;
			}
			System.Type unamangedtype;
			if (!ParseUnmanagedType(out unamangedtype))
			{
				AddSyntaxError("Expecting unmanaged type in sizeof expression");
				return false;
			}
			t = m_lexer.GetToken();
			if (t != Lexer.TokType.CloseParen)
			{
				AddSyntaxError("Expecting ) in sizeof expression");
				return false;
			}
			
			throw new System.Exception(GrapeCity.QuaveRen.Resources.DDExpressionException2);
		}

		/// <summary>
		/// typeof(void) is handled before ParseType because void is not among the types ParseType
		/// accepts. The resolved Type is pushed through PushTypeOf.
		/// </summary>
		private bool ParseTypeOf()
		{
			Lexer.TokType t = m_lexer.GetToken();
			if (t != Lexer.TokType.TypeOf)
			{
				AddSyntaxError("Expecting 'typeof' keyword");
				return false;
			}
			t = m_lexer.GetToken();
			if (t != Lexer.TokType.OpenParen)
			{
				AddSyntaxError("Expecting ( in typeof expression");
				return false;
			}
			System.Type type = null;
			if (m_lexer.Peek() == Lexer.TokType.Void)
			{
				m_lexer.GetToken();
				type = typeof(void);
			}
			else
			{
				bool bOk = ParseType(out type);
				if (!bOk || type == null)
				{
					AddSyntaxError("Expecting type in typeof expression");
					return false;
				}
			}
			t = m_lexer.GetToken();
			if (t != Lexer.TokType.CloseParen)
			{
				AddSyntaxError("Expecting ) in typeof expression");
				return false;
			}
			if (type == null)
				throw new System.Exception(GrapeCity.QuaveRen.Resources.DDExpressionException3);
			m_eval.PushTypeOf(type);
			return true;
		}

		/// <summary>
		/// For new System.Text.StringBuilder(16), the type is resolved, the argument 16 is pushed,
		/// then the type is pushed as a value and PushCreateObject(1) follows. The arguments
		/// therefore come before the type in the instruction list.
		/// </summary>
		private bool ParseObjectCreationExpression()
		{
			Lexer.TokType t = m_lexer.GetToken();
			if (t != Lexer.TokType.New)
			{
				AddSyntaxError("Expecting 'new' keyword");
				return false;
			}
			System.Type type = null;
			bool bOk = ParseType(out type);
			if (!bOk || type == null)
			{
				AddSyntaxError("Expecting data type after new keyword");
				return false;
			}
			t = m_lexer.GetToken();
			if (t != Lexer.TokType.OpenParen)
			{
				AddSyntaxError("Expecting ( in typeof expression");
				return false;
			}
			int listCount = 0;
			if (m_lexer.Peek() != Lexer.TokType.CloseParen)
			{
				bOk = ParseArgumentList(out listCount);
				if (!bOk)
				{
					AddSyntaxError("Expecting argument list in object create expression");
					return false;
				}
			}
			t = m_lexer.GetToken();
			if (t != Lexer.TokType.CloseParen)
			{
				AddSyntaxError("Expecting ) in typeof expression");
				return false;
			}
			m_eval.PushValue(type);
			m_eval.PushCreateObject(listCount);
			return true;
		}
	
		/// <summary>
		/// Parses comma-separated full expressions and counts them: "a, b + 1" gives 2. At least
		/// one expression is required, which is why invocation and object creation check for ')'
		/// before calling it.
		/// </summary>
		private bool ParseExpressionList(out int listCount)
		{
			listCount = 0;
			while (true)
			{
				if (!ParseExpression())
					return false;
				++listCount;
				if (m_lexer.Peek() != Lexer.TokType.Comma)
					break;
				m_lexer.GetToken();
			}
			return true;
		}

		private bool ParseArgumentList(out int listCount)
		{
			return ParseExpressionList(out listCount);
		}

		private bool ParseUnmanagedType(out System.Type sysType)
		{
			return ParseType(out sysType);
		}
		/// <summary>
		/// Returns true even when no type matched, leaving type null, so every caller tests type
		/// for null as well. A resolved type followed by '[' throws, so array types are not
		/// accepted.
		/// </summary>
		private bool ParseType(out System.Type type)
		{
			type = null;
			switch (m_lexer.Peek())
			{
				case Lexer.TokType.Bool:
					m_lexer.GetToken();
					type = typeof(bool);
					break;
				case Lexer.TokType.Decimal:
					m_lexer.GetToken();
					type = typeof(decimal);
					break;
				case Lexer.TokType.SByte:
					m_lexer.GetToken();
					type = typeof(sbyte);
					break;
				case Lexer.TokType.Byte:
					m_lexer.GetToken();
					type = typeof(byte);
					break;
				case Lexer.TokType.Short:
					m_lexer.GetToken();
					type = typeof(short);
					break;
				case Lexer.TokType.UShort:
					m_lexer.GetToken();
					type = typeof(ushort);
					break;
				case Lexer.TokType.Int:
					m_lexer.GetToken();
					type = typeof(int);
					break;
				case Lexer.TokType.Uint:
					m_lexer.GetToken();
					type = typeof(uint);
					break;
				case Lexer.TokType.Long:
					m_lexer.GetToken();
					type = typeof(long);
					break;
				case Lexer.TokType.Ulong:
					m_lexer.GetToken();
					type = typeof(ulong);
					break;
				case Lexer.TokType.Char:
					m_lexer.GetToken();
					type = typeof(char);
					break;
				case Lexer.TokType.Float:
					m_lexer.GetToken();
					type = typeof(float);
					break;
				case Lexer.TokType.Double:
					m_lexer.GetToken();
					type = typeof(double);
					break;
				case Lexer.TokType.Object:
					m_lexer.GetToken();
					type = typeof(object);
					break;
				case Lexer.TokType.StringType:
					m_lexer.GetToken();
					type = typeof(string);
					break;
				case Lexer.TokType.Identifier:
					string strClassName = CollectDelimitedPart();
					type = ResolveTypeName(strClassName);
					break;
			}
			if (m_lexer.Peek() == Lexer.TokType.OpenBracket && type != null)
				throw new System.Exception(GrapeCity.QuaveRen.Resources.DDExpressionException4);
			return true;
		}

		/// <summary>
		/// Tries the whole dotted name first, then grows prefixes, switching the separator to '+'
		/// after the first match so Ns.Outer.Inner can be found as Ns.Outer+Inner. The final part
		/// must belong to a match: for System.Math.Foo, System.Math matches but System.Math+Foo
		/// does not, so the result is null.
		/// </summary>
		private System.Type ResolveTypeName(string name)
		{
			System.Type t = CheckForValidClassName(name);
			if (t != null)
				return t;

			string[] dotParts = name.Split('.');
			int iStart = -1;
			System.Type typeFound = null;
			StringBuilder sbName = new StringBuilder();
			for (int i = 0; i < dotParts.Length; ++i)
			{
				if (iStart != -1)
					sbName.Append("+");
				else if (i != 0)
					sbName.Append(".");
				sbName.Append(dotParts[i]);
				string strName = sbName.ToString();
				t = CheckForValidClassName(strName);
				if (t != null)
				{
					iStart = i + 1;
					typeFound = t;
				}
			}

			if (iStart != dotParts.Length)
				return null;

			return typeFound;
		}

		/// <summary>
		/// Consumes Identifier(.Identifier)* and returns the joined text, e.g.
		/// System.Text.StringBuilder. A trailing period is consumed and kept in the result.
		/// </summary>
		private string CollectDelimitedPart()
		{
			StringBuilder sb = new StringBuilder();

			while (m_lexer.Peek() == Lexer.TokType.Identifier)
			{
				m_lexer.GetToken();
				sb.Append(m_lexer.GetTokenStr());

				if (m_lexer.Peek() != Lexer.TokType.Period)
					break;

				m_lexer.GetToken();
				sb.Append(".");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Errors are only appended; they are cleared by Clear and by a cast attempt that falls
		/// back to another parse.
		/// </summary>
		private void AddSyntaxError(string Message)
		{
			if (m_errors == null)
				m_errors= new ArrayList();
			m_errors.Add(Message);
		}
		#endregion

		#region Execute and AddNamedItem
		/// <summary>
		/// Requires a prior Parse. An Exception object returned by the evaluator is rethrown, so an
		/// expression whose value is an Exception instance also surfaces as a throw.
		/// </summary>
		public object Execute()
		{
			object Result = m_eval.Execute(m_thisObject, m_namedItems, m_namedValues);
			Exception e = Result as Exception;
			if (e != null)
			{
				throw e;
			}
			return Result;
		}

		#endregion

		#region Debugging
		/// <summary>
		/// Passed to the evaluator on each Execute and kept until Expr is set again.
		/// </summary>
		public void SetThisObject(object Value)
		{
			m_thisObject = Value;
		}

		/// <summary>
		/// Appends to both parallel lists, so duplicate names are kept as separate entries.
		/// Register names before Parse so ResolveIDStack can recognise them.
		/// </summary>
		public void AddNamedItem(string name, object Value)
		{
			if (m_namedItems == null)
			{
				m_namedItems = new ArrayList();
				m_namedValues = new ArrayList();
			}
			m_namedItems.Add(name);
			m_namedValues.Add(Value);
		}
		#endregion
	}
	#endregion
}
