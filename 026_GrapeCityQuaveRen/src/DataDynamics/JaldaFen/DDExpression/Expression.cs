/*
 * Parses a C#-like expression string by recursive descent and compiles it into a postfix program
 * on a DDEval instance, which later runs it against a "this" object and a set of named items. Each
 * grammar level parses its operands first and then pushes its operator, so operators come out
 * after their operands in precedence order. Dotted identifiers are held in m_idStack until the
 * parser knows whether they end in a call, an index or a plain value, and are then resolved
 * through reflection into class names, member reads or named items. Callers set the expression,
 * add named items, call Parse, then call Execute.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using Type=System.Type;
using Lexer = GrapeCity.QuaveRen.Internal.ExpressionLexer;
namespace DataDynamics.JaldaFen.DDExpression
{
	internal class Expression 
	{
		/// <summary>
		/// Tokenizer over the expression text; every Parse method reads from it through Peek and
		/// GetToken, and the cast parser rewinds it through Position.
		/// </summary>
		Lexer m_lexer;
		/// <summary>
		/// Postfix program being built; created by Parse, so Params and Execute depend on Parse
		/// having run first.
		/// </summary>
		DDEval m_eval;
		/// <summary>
		/// Identifier parts read by ParsePrimaryExpression and not yet turned into evaluator
		/// operations; ResolveIDStack empties it.
		/// </summary>
		ArrayList m_idStack;
		/// <summary>
		/// Syntax error messages, created on the first AddSyntaxError call.
		/// </summary>
		ArrayList m_errors;
		/// <summary>
		/// Names added by AddNamedItem; m_namedValues holds their values at the same indexes.
		/// </summary>
		ArrayList m_namedItems;
		ArrayList m_namedValues;
		/// <summary>
		/// Object handed to the evaluator as the target of the This opcode.
		/// </summary>
		object m_thisObject;
		/// <summary>
		/// When true, ResolveIDStack silently drops identifiers that match no type, member or named
		/// item instead of throwing.
		/// </summary>
		internal bool DontThrowExceptionInResolveIDStack = false;
	
		/// <summary>
		/// Raised through OnFetchValue when the evaluator asks for the value of a name.
		/// </summary>
		internal delegate void GetNamedValueHandler(string name, out object Value);
		internal event GetNamedValueHandler GetNamedValue;
		/// <summary>
		/// Consulted by CheckForKnownIdentifiers for names not in m_namedItems.
		/// </summary>
		internal delegate bool CheckNamedItemHandler(string name);
		internal event CheckNamedItemHandler CheckNamedItem;
		
		
		public Expression()
		{
			Clear();
		}


		public Expression(string expression)
		{
			Clear();
			
			m_lexer = new Lexer(expression);
		}

		
		/// <summary>
		/// Resets the parser; this also drops named items and the this object, so AddNamedItem and
		/// SetThisObject must be called after the expression is set.
		/// </summary>
		private void Clear()
		{
			m_lexer = null;
			m_eval = null;
			m_errors = null;
			m_idStack = new ArrayList();
			m_thisObject = null;
			m_namedItems = null;
			m_namedValues = null;
		}


        /// <summary>
        /// Null until Parse has created the evaluator.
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
			get { return m_lexer.Expression; }
			set 
			{ 
				// Setting a new expression discards the compiled program and all named items, not
				// just the text.
				Clear();
				m_lexer = new Lexer(value);
			}
		}


		/// <summary>
		/// A fresh evaluator is made on every call, so parsing again replaces the previous program;
		/// the result is false when a syntax error stops parsing.
		/// </summary>
		public bool Parse()
		{
			m_eval = new DDEval();
			m_eval.GetNamedValue += new DDEval.GetNamedValueHandler(OnFetchValue);

			return ParseExpression();
		}

        /// <summary>
        /// Bridges the evaluator's value requests to this object's GetNamedValue subscribers; with
        /// none attached it throws.
        /// </summary>
        public void OnFetchValue(string name, out object result)
        {
            if (GetNamedValue != null)
                GetNamedValue(name, out result);
            else
                throw new Exception(GrapeCity.QuaveRen.Resources.DDExpressionException1);
        }

        /// <summary>
        /// Lowest precedence level, the conditional operator; condition, then-branch and
        /// else-branch are emitted in that order and followed by IfTrue, so "a ? b : c" becomes a b
        /// c IfTrue.
        /// </summary>
        private bool ParseExpression()
		{
			if (false == ParseConditionalOrExpression())
				return false;
		
			Lexer.TokType tok = m_lexer.Peek();
			if (tok == Lexer.TokType.Question)
			{
				m_lexer.GetToken();
				if (false == ParseConditionalOrExpression())
				{
					AddSyntaxError("Expecting expression after '?'");
					return false;
				}
				tok = m_lexer.GetToken();
				if (tok != Lexer.TokType.Colon)
				{
					AddSyntaxError("Expecting ':' in   expr1 ? expr2 : expr2");
				}
				if (false == ParseConditionalOrExpression())
				{
					AddSyntaxError("Expecting expression ':' ");
					return false;
				}
				m_eval.PushOp(Opcodes.IfTrue);
				return true;
			}
			return true;
		}
		
		
		/// <summary>
		/// Each binary level below follows the same left-associative loop: parse one operand, then
		/// for each operator parse the next operand and push the opcode, so "a || b || c" yields a
		/// b Cond_Or c Cond_Or.
		/// </summary>
		private bool ParseConditionalOrExpression()
		{
			if (false == ParseConditionalAndExpression())
				return false;
			
			while (m_lexer.Peek() == Lexer.TokType.OrCond)
			{
				m_lexer.GetToken();
				if (false == ParseConditionalAndExpression())
				{
					AddSyntaxError("Expection expression after ||");
					return false;
				}
				m_eval.PushOp(Opcodes.Cond_Or);
			}
			return true;
		}


		/// <summary>
		/// Binds tighter than || because its operands come from ParseInclusiveOrExpression.
		/// </summary>
		private bool ParseConditionalAndExpression()
		{
			if (false == ParseInclusiveOrExpression())
				return false;
			
			while (m_lexer.Peek() == Lexer.TokType.AndCond)
			{
				m_lexer.GetToken();
				if (false == ParseInclusiveOrExpression())
				{
					AddSyntaxError("Expection expression after &&");
					return false;
				}
				m_eval.PushOp(Opcodes.And);
			}
			return true;
		}
		
		
		private bool ParseInclusiveOrExpression()
		{
			if (false == ParseExclusiveOrExpression())
				return false;
			
			while (m_lexer.Peek() == Lexer.TokType.Or)
			{
				m_lexer.GetToken();
				if (false == ParseExclusiveOrExpression())
				{
					AddSyntaxError("Expection expression after |");
					return false;
				}
				m_eval.PushOp(Opcodes.Or);
			}
			return true;
		}
		
		
		private bool ParseExclusiveOrExpression()
		{
			if (false == ParseAndExpression())
				return false;
			
			while (m_lexer.Peek() == Lexer.TokType.Xor)
			{
				m_lexer.GetToken();
				if (false == ParseAndExpression())
				{
					AddSyntaxError("Expection expression after ^");
					return false;
				}
				m_eval.PushOp(Opcodes.Xor);
			}
			return true;
		}
		
		
		private bool ParseAndExpression()
		{
			if (false == ParseEqualityExpression())
				return false;
			
			while (m_lexer.Peek() == Lexer.TokType.And)
			{
				m_lexer.GetToken();
				if (false == ParseEqualityExpression())
				{
					AddSyntaxError("Expection expression after &");
					return false;
				}
				m_eval.PushOp(Opcodes.And);
			}
			return true;
		}
		
		
		/// <summary>
		/// Both equality operators share one level, so "a == b != c" emits a b Equal c NotEqual.
		/// </summary>
		private bool ParseEqualityExpression()
		{
			if (false == ParseRelationalExpression())
				return false;
			
			while (true)
			{
				Lexer.TokType tok = m_lexer.Peek();
				if (tok != Lexer.TokType.EQCond && 
					tok != Lexer.TokType.NoteQ)
					break;

				m_lexer.GetToken();
				
				if (false == this.ParseRelationalExpression())
				{
					if (tok == Lexer.TokType.EQCond)
						AddSyntaxError("Expection expression after ==");
					else
						AddSyntaxError("Expection expression after !=");
					return false;
				}
				
				if (tok == Lexer.TokType.EQCond)
				{
					m_eval.PushOp(Opcodes.Equal);
				}
				else
				{
					m_eval.PushOp(Opcodes.NotEqual);
				}
			}
			return true;
		}


		private bool ParseRelationalExpression()
		{
			if (false == ParseShiftExpression())
				return false;
			
			while (true)
			{
				Lexer.TokType tok = m_lexer.Peek();
                // The operator text is captured before the token is consumed so the error message
                // can name it.
                string tokStr = m_lexer.GetTokenStr();
				// "is" and "as" share precedence with the comparison operators here, and their
				// right operand is parsed as a shift expression.
				if (tok != Lexer.TokType.Less && 
					tok != Lexer.TokType.Greater && 
					tok != Lexer.TokType.LessEQ && 
					tok != Lexer.TokType.GreaterEQ && 
					tok != Lexer.TokType.Is && 
					tok != Lexer.TokType.As)
					break;
				
				m_lexer.GetToken();
				if (false == this.ParseShiftExpression())
				{
					AddSyntaxError(string.Format("Expection expression after {0}", tokStr));
					return false;
				}

				switch (tok)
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
				}
			}
			return true;
		}


		/// <summary>
		/// Shifts bind looser than + and -, so "1 &lt;&lt; 2 + 3" emits 1 2 3 Add ShiftLeft.
		/// </summary>
		private bool ParseShiftExpression()
		{
			if (false == ParseAdditiveExpression())
				return false;
			
			while (true)
			{
				Lexer.TokType tok = m_lexer.Peek();
                string tokStr = m_lexer.GetTokenStr();
				if (tok != Lexer.TokType.ShiftLeft && tok != Lexer.TokType.ShiftRight)
					break;
				
				m_lexer.GetToken();
				if (false == ParseAdditiveExpression())
				{
					AddSyntaxError(string.Format("Expection expression after {0}", tokStr));
					return false;
				}


				if (tok == Lexer.TokType.ShiftLeft)
				{
					m_eval.PushOp(Opcodes.ShiftLeft);
				}
				else
				{
					m_eval.PushOp(Opcodes.ShiftRight);
				}
			}
			
			return true;
		}
		
		
		/// <summary>
		/// Left associativity matters for Sub: "8 - 3 - 2" emits 8 3 Sub 2 Sub, giving 3.
		/// </summary>
		private bool ParseAdditiveExpression()
		{
			if (false == ParseMultiplicativeExpression())
				return false;
			
			while (true)
			{
				Lexer.TokType tok = m_lexer.Peek();
                string tokStr = m_lexer.GetTokenStr();
				if (tok != Lexer.TokType.Plus && tok != Lexer.TokType.Minus)
					break;

				m_lexer.GetToken();
				if (false == ParseMultiplicativeExpression())
				{
					AddSyntaxError(string.Format("Expection expression after {0}", tokStr));
					return false;
				}

				if (tok == Lexer.TokType.Plus)
				{
					m_eval.PushOp(Opcodes.Add);
				}
				else
				{
					m_eval.PushOp(Opcodes.Sub);
				}
			}
			return true;
		}
		
		
		/// <summary>
		/// Operands come from ParseUnaryExpression, so "-a * b" negates a before multiplying.
		/// </summary>
		private bool ParseMultiplicativeExpression()
		{
			if (false == ParseUnaryExpression())
				return false;
			
			while (true)
			{
				Lexer.TokType tok = m_lexer.Peek();
                string tokStr = m_lexer.GetTokenStr();
				if (tok != Lexer.TokType.Multiply && 
					tok != Lexer.TokType.Divide && 
					tok != Lexer.TokType.Mod)
					break;
				
				m_lexer.GetToken();
				if (false == ParseUnaryExpression())
				{
					AddSyntaxError(string.Format("Expection expression after {0}", tokStr));
					return false;
				}

				switch (tok)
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
				}
			}
			return true;
		}
		
		
		/// <summary>
		/// Prefix operators recurse and push their opcode after the operand, so "- -x" emits x
		/// ReverseSign ReverseSign; unary plus emits nothing.
		/// </summary>
		private bool ParseUnaryExpression()
		{
			Lexer.TokType tok = m_lexer.Peek();
			switch (tok)
			{
				case Lexer.TokType.Plus:
					m_lexer.GetToken();
					return ParseUnaryExpression();
				case Lexer.TokType.Minus:
					m_lexer.GetToken();
					bool bRes = ParseUnaryExpression();
					m_eval.PushOp(Opcodes.ReverseSign);
					return bRes;
				case Lexer.TokType.Not:
					m_lexer.GetToken();
					bRes = ParseUnaryExpression();
					m_eval.PushOp(Opcodes.Cond_Not);
					return bRes;
				case Lexer.TokType.Complement:
					m_lexer.GetToken();
					bRes = ParseUnaryExpression();
					m_eval.PushOp(Opcodes.BitwiseComplement);
					return bRes;
				case Lexer.TokType.Multiply:
					m_lexer.GetToken();
					bRes = ParseUnaryExpression();
					m_eval.PushOp(Opcodes.Dereference);
					return bRes;
				// A '(' may start either a cast or a parenthesized expression, so a cast is tried
				// first from a saved position and, on failure, the lexer is rewound and the cast's
				// errors dropped before parsing it as a primary.
				case Lexer.TokType.OpenParen:
					int savePosition = m_lexer.Position;
					if (ParseCastExpression())
						return true;
					m_lexer.Position = savePosition;
					m_errors.Clear();
					break;
			 }
			return ParsePrimaryExpression();
		}


		/// <summary>
		/// Accepts "(type) operand"; the cast is pushed after the operand so the evaluator converts
		/// the value already on its stack.
		/// </summary>
		private bool ParseCastExpression()
		{
			if (m_lexer.GetToken() != Lexer.TokType.OpenParen)
				return false;
			
			Type type;
			// ParseType reports success even for an identifier that names no type, so the null
			// check is what makes "(a)" fall back to a parenthesized expression.
			if (false == ParseType(out type) || type == null)
			{
				AddSyntaxError("Expecting type in cast expression");
				return false;
			}
			if (m_lexer.GetToken() != Lexer.TokType.CloseParen)
			{
				AddSyntaxError("Expecting ')' in cast expression");
				return false;
			}
			
			bool bRes = ParseUnaryExpression();
			m_eval.PushCast(type);
			return bRes;
		}

		
		/// <summary>
		/// Handles literals, keywords, parenthesized expressions, type keywords, dotted identifiers
		/// and bracketed field names, then an optional index or call and a further member chain.
		/// </summary>
		private bool ParsePrimaryExpression()
		{
			Lexer.TokType tok = m_lexer.Peek();

			Type type = null;
			switch (tok)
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
				// Numeric literals take the value the lexer has already converted.
				case Lexer.TokType.Integer:
				case Lexer.TokType.Real:
					m_lexer.GetToken();
					m_eval.PushValue(m_lexer.TokenValue);
					break;
				case Lexer.TokType.Character:
					m_lexer.GetToken();
					// A character literal becomes the first character of the token text.
					m_eval.PushValue(m_lexer.GetTokenStr()[0]);
					break;
				case Lexer.TokType.String:
					m_lexer.GetToken();
					m_eval.PushValue(m_lexer.GetTokenStr());
					break;
				case Lexer.TokType.SizeOf:
					return ParseSizeOf();
				case Lexer.TokType.TypeOf:
					ParseTypeOf();
					break;
				case Lexer.TokType.This:
					m_lexer.GetToken();
					m_eval.PushOp(Opcodes.This);
					break;
				case Lexer.TokType.New:
					ParseObjectCreationExpression();
					break;
				// The nested ParseExpression restarts at the lowest precedence, so "(a + b) * c"
				// groups as written.
				case Lexer.TokType.OpenParen:
					m_lexer.GetToken();
					if (false == ParseExpression())
						return false;
					tok = m_lexer.GetToken();
					if (tok != Lexer.TokType.CloseParen)
					{
						AddSyntaxError("Expecting ) in parenthesized expression");
						return false;
					}
					break;

				// Type keywords push the matching System type as an operand.
				case Lexer.TokType.Bool:
					m_lexer.GetToken();
					type = typeof(Boolean);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Byte:
					m_lexer.GetToken();
					type = typeof(Byte);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Char:
					m_lexer.GetToken();
					type = typeof(Char);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Decimal:
					m_lexer.GetToken();
					type = typeof(Decimal);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Double:
					m_lexer.GetToken();
					type = typeof(Double);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Float:
					m_lexer.GetToken();
					type = typeof(Single);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Int:
					m_lexer.GetToken();
					type = typeof(Int32);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Long:
					m_lexer.GetToken();
					type = typeof(Int64);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Object:
					m_lexer.GetToken();
					type = typeof(object);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.SByte:
					m_lexer.GetToken();
					type = typeof(SByte);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Short:
					m_lexer.GetToken();
					type = typeof(Int16);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.StringType:
					m_lexer.GetToken();
					type = typeof(string);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Uint:
					m_lexer.GetToken();
					type = typeof(UInt32);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.Ulong:
					m_lexer.GetToken();
					type = typeof(UInt64);
					m_eval.PushTypeName(type);
					break;
				case Lexer.TokType.UShort:
					m_lexer.GetToken();
					type = typeof(UInt16);
					m_eval.PushTypeName(type);
					break;
				
				// Reads "a.b.c" into one dotted name and also into its separate parts.
				case Lexer.TokType.Identifier:
					m_lexer.GetToken();
					string name;
					name = m_lexer.GetTokenStr();
					tok = m_lexer.Peek();

					ArrayList nameStack = new ArrayList();
					nameStack.Add(name);
					while (tok == Lexer.TokType.Period)
					{
						m_lexer.GetToken();
						tok = m_lexer.Peek();
						if (tok == Lexer.TokType.Identifier)
						{
							m_lexer.GetToken();
							nameStack.Add(m_lexer.GetTokenStr());
							name = name + "." + m_lexer.GetTokenStr();
							tok = m_lexer.Peek();
						}
					}

					// Before a call each part is kept separately so the last one can be taken as
					// the method name; otherwise the whole dotted name is one entry that
					// ResolveIDStack splits later if needed.
					if (m_lexer.Peek() == Lexer.TokType.OpenParen)
					{
						for (int i = 0; i < nameStack.Count; i++)
							m_idStack.Add((string)nameStack[i]);
					}
					else
					{
						m_idStack.Add(name);
					}
					break;
				// Bracketed field names allow spaces: "[Order Date]" is read as the two
				// identifiers Order and Date and joined with one space, while periods are appended
				// as they are.
				case Lexer.TokType.OpenBracket:
				{
					m_lexer.GetToken();
					tok = m_lexer.GetToken();
					string FieldName = "";
					while (tok == Lexer.TokType.Identifier || tok == Lexer.TokType.Period)
					{
						string str = m_lexer.GetTokenStr();
						if (tok == Lexer.TokType.Period)
							FieldName += ".";
						else
						{
							if (FieldName.Length > 0)
								FieldName += " ";
							FieldName += str;
						}
						tok = m_lexer.GetToken();
					}
					if (tok != Lexer.TokType.CloseBracket)
					{
						AddSyntaxError("Expecting ] in field name");
						return false;
					}
					// "[]" with no identifiers is rejected.
					if (FieldName.Length > 0)
					{
						m_idStack.Add(FieldName);
					}
					else
					{
						AddSyntaxError("Expecting field name");
						return false;
					}
					break;
				}
				default:
					AddSyntaxError("Expecting primary expression");
					return false;
			}

			// ident . ident {. ident}
			// ident '(' [ arg {, arg } ] ')'
			// ident '[' arg { ',' arg } ']'

			tok = m_lexer.Peek();
			if (tok == Lexer.TokType.OpenBracket)
			{
				m_lexer.GetToken();
				// The pending identifiers must be emitted before the index expressions so that the
				// indexed object is already on the evaluator stack.
				this.ResolveIDStack();
				int listCount;
				if (false == ParseExpressionList(out listCount))
					return false;
				tok = m_lexer.GetToken();
				if (tok != Lexer.TokType.CloseBracket)
				{
					AddSyntaxError("Expecting ] in element access");
					return false;
				}
				// The evaluator receives the number of index expressions so it knows how many
				// values to pop after the indexed object.
				m_eval.PushArrayAccess(listCount);
				tok = m_lexer.Peek();
			}
			else if (tok == Lexer.TokType.OpenParen)
			{
				// For "System.Math.Max(1, 2)" m_idStack holds System, Math, Max; Max is removed as
				// the method name, System.Math is resolved to a class name, the two arguments are
				// parsed and PushInvoke("Max", 2) is emitted.
				int argCount = 0;
				string methodName = (string)m_idStack[m_idStack.Count - 1];
				m_idStack.RemoveAt(m_idStack.Count - 1);
				this.ResolveIDStack();
				m_lexer.GetToken();
				if (m_lexer.Peek() != Lexer.TokType.CloseParen && false == ParseArgumentList(out argCount))
					return false;
				tok = m_lexer.GetToken();
				if (tok != Lexer.TokType.CloseParen)
				{
					AddSyntaxError("Expecting ) in invocation expression");
					return false;
				}
				m_eval.PushInvoke(methodName, argCount);
				tok = m_lexer.Peek();
			}
			
			// A period after an index or call continues the chain by parsing the next member as a
			// new primary.
			if (tok == Lexer.TokType.Period)
			{
				m_lexer.GetToken();
				return ParsePrimaryExpression();
			}
			else
			{
				// Reached after every primary, including literals, which is why ResolveIDStack
				// returns at once when nothing is pending.
				this.ResolveIDStack();
				return true;
			}
		}


		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private void ResolveIDStack()
		{
			if (m_idStack.Count == 0)
				return;

			bool bRerun;
			int operatorCount;
			do
			{
				operatorCount = 0;
				StringBuilder StrExpression = new StringBuilder();
				int StrCount = m_idStack.Count;
				int Position = 0;
				string Name;
				int I;
				bool typeStart = false;
				int classNameEnd = -1;
				string className = null;
				bRerun = false;
				// A leading named item takes priority over any type of the same name, so type
				// lookup is skipped for it.
				if (false == CheckForKnownIdentifiers((string)m_idStack[0]))
				{
					Position = 0;
					// Create one or more expressions joined by '.'
					for (I = 0; I < StrCount; I++)
					{
						// Once a type has been found, further parts are joined with '+', the
						// reflection syntax for nested types.
						if (Position != 0)
						{
							if (classNameEnd == -1)
								StrExpression.Append(".");
							else
								StrExpression.Append("+");
						}
						
						StrExpression.Append((string)m_idStack[I]);
						Name = StrExpression.ToString();
						// The last successful lookup wins, so classNameEnd ends up just past the
						// longest prefix that names a type.
						Type objType = CheckForValidClassName(Name);
						if (objType != null)
						{
							// we're able to lookup this name ...
							// but may have more part ...
							// like System.Math.PI, check for it ...
							classNameEnd = I + 1;
							className = Name;
						}
						
						Position += 1;
					}
				}
				// Create a name from the elements that we can't resolve to
				// object types (items to the left of the type being found
				// and items to its right)

				int StartingPosition;
				if (classNameEnd != -1)
				{
					Type objType = CheckForValidClassName(className);
					if (objType != null)
					{
						typeStart = true;
						m_eval.PushClassName(objType);
						
						operatorCount += 1;
						
						// Clear the expression
						StrExpression = new StringBuilder();
						Position = 0;
					}

					StartingPosition = classNameEnd;
					StrExpression = new StringBuilder();
				}
				else
				{
					StartingPosition = 0;
					StrExpression = new StringBuilder();
				}
				Position = 0;
				
				// Parts after the class name become member reads; without a class name, each
				// growing prefix is still tried as a type and the first part as a named item.
				for (I = StartingPosition; I < StrCount; I++)
				{
					if (Position != 0)
						StrExpression.Append(".");
					StrExpression.Append((string)m_idStack[I]);
					Name = StrExpression.ToString();
					Position += 1;

					if (typeStart)
					{	// found a type ... take elements to the 
						// right of the type and get their members 
						
						m_eval.PushGetMember(Name);
						operatorCount += 1;

						// Clear the expression
						StrExpression = new StringBuilder();
						Position = 0;
					}
					else
					{	// can't find a type ... try to resolve element 
						// as a class name ...
						Type objType = CheckForValidClassName(Name);
						if (objType != null)
						{
							typeStart = true;
							m_eval.PushClassName(objType);
							operatorCount += 1;
							StrExpression = new StringBuilder();
							Position = 0;
						}

						// can't find a type ... test whether we're on a known identifier...
						if (I == 0 && CheckForKnownIdentifiers(Name))
						{
							typeStart = true;
							m_eval.PushNamedItem(Name);
							operatorCount += 1;
							StrExpression = new StringBuilder();
							Position = 0;
						}
					}
				}
				
				// Example for "System.Math.PI": the single entry matches nothing, so it is split
				// into System, Math and PI and the loop reruns; then System.Math is found,
				// PushClassName is emitted and PI becomes PushGetMember("PI").
				if (StrCount == 1 && operatorCount == 0)
				{
					int Index = 0;
					for (int J = 0; J < StrExpression.Length; J++)
					{
						if (StrExpression[J].CompareTo('.') == 0)
						{
							if (Index == 0)
								m_idStack.Clear();
							m_idStack.Add(StrExpression.ToString(Index, J - Index));
							Index = J + 1;
						}
					}

					// The rerun happens only when at least one period was found, so an undotted
					// unknown name cannot loop forever.
					if (Index > 0)
					{
						m_idStack.Add(StrExpression.ToString(Index, StrExpression.Length - Index));
						bRerun = true;
					}

				}
			} while(bRerun);

			// An identifier that produced no operation is an error unless
			// DontThrowExceptionInResolveIDStack is set.
			if (operatorCount == 0 && !this.DontThrowExceptionInResolveIDStack)
			{
				throw new Exception(GrapeCity.QuaveRen.Resources.DDExpressionException1);
			}
			
			m_idStack.Clear();
		}


		/// <summary>
		/// Searches every assembly loaded in the current application domain and returns the first
		/// match; names must be fully qualified, with '+' for nested types.
		/// </summary>
		private Type CheckForValidClassName(string className)
		{
			Assembly[] AsmArr = AppDomain.CurrentDomain.GetAssemblies();

			int Count = AsmArr.Length;
			for (int I = 0; I < Count; I++)
			{
				Type type = AsmArr[I].GetType(className);
				if (type != null)
					return type;
			}

			return null;	
		}


		
		/// <summary>
		/// Returns false whenever no named item has been added, even if a CheckNamedItem handler is
		/// attached.
		/// </summary>
		private bool CheckForKnownIdentifiers(string name)
		{
			if (m_namedItems == null)
				return false;
			
			if (m_namedItems.Contains(name))
				return true;

			if (CheckNamedItem != null)
				return CheckNamedItem(name);

			else
				return false;
		}
		
		
		/// <summary>
		/// Checks the form "sizeof(type)", recording a syntax error for each part that is missing;
		/// a complete sizeof expression ends in an exception instead of producing a value.
		/// </summary>
		private bool ParseSizeOf()
		{
			if (m_lexer.GetToken() != Lexer.TokType.SizeOf)
			{
				AddSyntaxError("Expecting 'sizeof' keyword");
				return false;
			}
			if (m_lexer.GetToken() != Lexer.TokType.OpenParen)
			{
				AddSyntaxError("Expecting ( in sizeof expression");
				return false;
			}
			Type type;
			if (false == ParseUnmanagedType(out type))
			{
				AddSyntaxError("Expecting unmanaged type in sizeof expression");
				return false;
			}
			if (m_lexer.GetToken() != Lexer.TokType.CloseParen)
			{
				AddSyntaxError("Expecting ) in sizeof expression");
				return false;
			}
			throw new Exception(GrapeCity.QuaveRen.Resources.DDExpressionException2);
		}


		/// <summary>
		/// typeof accepts void as well as any type ParseType can resolve, and pushes the Type
		/// object as a constant-like operand.
		/// </summary>
		private bool ParseTypeOf()
		{
			if (m_lexer.GetToken() != Lexer.TokType.TypeOf)
			{
				AddSyntaxError("Expecting 'typeof' keyword");
				return false;
			}
			if (m_lexer.GetToken() != Lexer.TokType.OpenParen)
			{
				AddSyntaxError("Expecting ( in typeof expression");
				return false;
			}
			Type type = null;
			if (m_lexer.Peek() == Lexer.TokType.Void)
				type = typeof(void);
			else if (false == ParseType(out type) || type == null)
			{
				AddSyntaxError("Expecting type in typeof expression");
				return false;
			}
			
			if (m_lexer.GetToken() != Lexer.TokType.CloseParen)
			{
				AddSyntaxError("Expecting ) in typeof expression");
				return false;
			}

			if (type == null)
				throw new Exception(GrapeCity.QuaveRen.Resources.DDExpressionException3);
			
			m_eval.PushTypeOf(type);
			return true;
		}


		/// <summary>
		/// Parses "new Type(args)"; the arguments are emitted first, then the type as a value, then
		/// PushCreateObject with the argument count so the evaluator can find the type on top of
		/// the arguments.
		/// </summary>
		private bool ParseObjectCreationExpression()
		{
			if (m_lexer.GetToken() != Lexer.TokType.New)
			{
				AddSyntaxError("Expecting 'new' keyword");
				return false;
			}

			Type type = null;
			if (false == ParseType(out type) || type == null)
			{
				AddSyntaxError("Expecting data type after new keyword");
				return false;
			}
			
			if (m_lexer.GetToken() != Lexer.TokType.OpenParen)
			{
				AddSyntaxError("Expecting ( in typeof expression");
				return false;
			}

			int argListCount = 0;
			if (m_lexer.Peek() != Lexer.TokType.CloseParen && false == ParseArgumentList(out argListCount))
			{
				AddSyntaxError("Expecting argument list in object create expression");
				return false;
			}
			
			if (m_lexer.GetToken() != Lexer.TokType.CloseParen)
			{
				AddSyntaxError("Expecting ) in typeof expression");
				return false;
			}
			m_eval.PushValue(type);
			m_eval.PushCreateObject(argListCount);
			
			return true;
		}


		/// <summary>
		/// Parses one or more comma-separated full expressions and reports how many were emitted;
		/// an empty list is handled by callers checking for ')' first.
		/// </summary>
		private bool ParseExpressionList(out int listCount)
		{
			listCount = 0;
			while (true)
			{
				if (false == ParseExpression())
					return false;
				listCount += 1;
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


		private bool ParseUnmanagedType(out Type sysType)
		{
			return ParseType(out sysType);
		}


		/// <summary>
		/// Maps C# keyword types to System types and resolves dotted identifiers through
		/// ResolveTypeName; it returns true in every case that does not throw, leaving callers to
		/// treat a null type as "not a type".
		/// </summary>
		private bool ParseType(out Type type)
		{
			type = null;
			
			Lexer.TokType tok = m_lexer.Peek();
			switch (tok)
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
					string delimitedName = CollectDelimitedPart();
					// Check to see if there is a type named delimitedName
					type = ResolveTypeName(delimitedName);
					break;
			}

			//Multi-dimension arrays isn't supported.
			if (m_lexer.Peek() == Lexer.TokType.OpenBracket && type != null)
				throw new Exception(GrapeCity.QuaveRen.Resources.DDExpressionException4);

			return true;
		}

		/// <summary>
		/// Tries the full dotted name first, then rebuilds it with '+' after the first part that
		/// names a type; for "NS.Outer.Inner", NS.Outer is found at index 1 and "NS.Outer+Inner" at
		/// index 2, so typeStart equals the part count and the nested type is returned.
		/// </summary>
		private Type ResolveTypeName(string name)
		{
			Type result = CheckForValidClassName(name);
			if (result != null)
				return result;

			// try expression with '+' delimiter
			string[] clsPortions = name.Split(new char[]{'.'});
			int typeStart = -1;
			Type typeFound = null;
			StringBuilder clsName = new StringBuilder();
			for (int i = 0; i < clsPortions.Length; i++)
			{
				if (typeStart != -1)
					clsName.Append("+");
				else if (i != 0)
					clsName.Append(".");
				
				clsName.Append(clsPortions[i]);
				string currentClsName = clsName.ToString();
				result = CheckForValidClassName(currentClsName);
				if (result != null)
				{
					// we're able to lookup this name ...
					// but may have more part ...
					// like System.Math.PI, check for it ...
					typeStart = i + 1;
					typeFound = result;
				}
			}
			// If the final part did not resolve, the name refers to something beyond a type, so
			// null is returned.
			if (typeStart != clsPortions.Length)
				return null;

			return typeFound;
		}


		/// <summary>
		/// Consumes "a.b.c" as identifier-period pairs and stops at the first token that does not
		/// continue the pattern, leaving it unread.
		/// </summary>
		private string CollectDelimitedPart()
		{
			StringBuilder value = new StringBuilder();
			while (m_lexer.Peek() == Lexer.TokType.Identifier)
			{
				m_lexer.GetToken();
				value.Append(m_lexer.GetTokenStr());
				if (m_lexer.Peek() != Lexer.TokType.Period)
					break;
				m_lexer.GetToken();
				value.Append(".");
			}
			return value.ToString();
		}
		

		private void AddSyntaxError(string Message)
		{
			if (m_errors == null)
				m_errors = new ArrayList();
			
			m_errors.Add(Message);
		}


		/// <summary>
		/// Runs the compiled program with the current this object and named items; an Exception
		/// object returned by the evaluator is rethrown instead of returned.
		/// </summary>
		public object Execute()
		{
			object result = m_eval.Execute(m_thisObject, m_namedItems, m_namedValues);
			Exception e = result as Exception;
			if (e != null)
				throw e;
			return result;
		}


		public void SetThisObject(object Value)
		{
			m_thisObject = Value;
		}


		/// <summary>
		/// Names and values are appended in parallel, so a duplicate name is stored twice and both
		/// entries reach the evaluator.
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
	}
}
