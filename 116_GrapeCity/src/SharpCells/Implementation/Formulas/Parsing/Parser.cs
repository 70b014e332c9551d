/*
 * Turns formula text read from a StringReader into a flat list of tokens in postfix order, using
 * an operator stack in the shunting-yard manner. Operands are classified and emitted as they are
 * read, and operators are emitted when a later operator or the end of an expression pops them.
 * Each parenthesised group, function argument and IF or CHOOSE branch is parsed by a fresh Parser
 * over the same reader with the nesting depth raised by one. The caller then splices the returned
 * tokens into its own list or stores them on the IF or CHOOSE token, using where the nested parse
 * stopped to check argument counts. Runs of spaces are gathered into collections and attached to
 * neighbouring tokens, and neither the operator stack nor the token list is cleared at the start
 * of Parse.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using GrapeCity.SharpCells.Implementation.ExternalData;
using System.IO;
using System.Text.RegularExpressions;

namespace GrapeCity.SharpCells.Implementation.Formulas.Parsing
{
	internal class Parser
	{
		/// <summary>
		/// Holds a classified operand until the following character decides its role: a function
		/// name before '(', a value before an operator or ',', or the final value. PreWhitespaces
		/// keeps the spaces read before it.
		/// </summary>
		private	class	Operand
		{
			public	OperandType				OperandType;
			public	string					Value;
			public	StringCollection						PreWhitespaces = new StringCollection();
			public Operand( OperandType operandType, string value )
			{
				OperandType = operandType;
				Value		= value;
			}
			public Operand( OperandType operandType, string value, StringCollection preWhitespaces ) :
				this( operandType, value )
			{
				PreWhitespaces = preWhitespaces;
			}
		}

		/// <summary>
		/// Tokens is the nested parser's own token list. StoppedAt is ')' or the list separator,
		/// and keeps its default '\0' when the text ran out. MoreChars tells whether the reader
		/// still has characters after the stop.
		/// </summary>
		internal	class ParseResult
		{
			public	IList		Tokens;
			public char				StoppedAt;
			public	IList						WhiteSpaces;
			public bool				MoreChars;
		}

		/// <summary>
		/// Chosen by the constructor from the context's reference style; used to tell a cell
		/// reference from a name and to give the style to CellReference.Parse.
		/// </summary>
		private		RefUtil				refUtil;

		private		Context				context;

		/// <summary>
		/// Operators read but not yet emitted; the top is the most recently added.
		/// </summary>
		private		Stack				operators			= new Stack();
		/// <summary>
		/// Output in postfix order; ParseResult hands out this same list, not a copy.
		/// </summary>
		private		ArrayList			tokens				= new ArrayList();
		/// <summary>
		/// Operands and operators keep a reference to this collection, so it is replaced by a new
		/// one after each hand-off; otherwise later whitespace would be appended to an earlier
		/// token.
		/// </summary>
		private		StringCollection	spaces				= new StringCollection();

		public	Parser( Context context )
		{
			switch( context.ReferenceStyle )
			{
				case ReferenceStyle.A1:
					refUtil = new A1RefUtil();
					break;
				case ReferenceStyle.R1C1:
					refUtil = new RCRefUtil();
					break;
				default:
					throw new ApplicationException( String.Format( CultureInfo.InvariantCulture,
						Resources.GetString( "InternalError" ),
						151, "Unknown ReferenceStyle " + context.ReferenceStyle ) );
			}
			this.context	= context;
		}

		/// <summary>
		/// Parses a formula
		/// </summary>
		/// <param name="f">Stream containing the formula</param>
		/// <returns>A list of tokens</returns>
		public	IList		Parse( StringReader f )
		{
			// Depth 0 makes a top-level ')' an error, and because this is not a parameter parse a
			// ',' becomes the Comma operator instead of ending the parse.
			return Parse( f, false, TokenClass.Value, 0).Tokens;
		}

		/// <summary>
		/// Parses a formula
		/// </summary>
		/// <param name="f">Stream containing the formula</param>
		/// <returns>The parse result</returns>
		private	ParseResult		Parse( StringReader f,
			bool isParameter, TokenClass tokenClass, int pabriveFen )
		{
			// Starting as Empty makes an operator at the very start of the text a prefix operator.
			Operand	oldOperand		= new Operand( OperandType.Empty, string.Empty );

			while( true )
			{
				MissSpaces( f );

				// Parentheses here means the previous step (a function call, a bracketed group or
				// a postfix operator) has already emitted the operand, so the next character must
				// be an operator, a separator or the end.
				if( oldOperand.OperandType != OperandType.Parentheses )
				{
					oldOperand	= ParseOperand( f );
					// ParseOperand gave the current collection to the operand, so whitespace read
					// next must go into a fresh one.
					spaces		= new StringCollection();
				}
				
				MissSpaces( f );

				// need to check postfix operator before the end of the formula
				int	c	= f.Peek();
				// Peek returns a negative value at the end of the reader; the pending operand is
				// emitted before the stacked operators so the postfix order stays operand-first.
				if( c < 0 )
				{
					// end of formula
					if( oldOperand.OperandType != OperandType.Empty )
						ProcessOperand( oldOperand );
					CloseFormula();

					return new ParseResult()
					{
						Tokens			= tokens,
						WhiteSpaces	= spaces,
						MoreChars		= false
					};
				}

				// An operator with no operand before it (Empty) is looked up as a prefix operator;
				// otherwise as binary. If no operator of that type exists for the text, the
				// postfix variant is tried.
				if( IsOperatorChar( c ) )
				{
					string	oper		= ParseOperator( f );
					OperatorType	operType	= OperatorType.Binary;
					if( oldOperand.OperandType == OperandType.Empty )
						operType = OperatorType.Prefix;
					Operator		newOpTmp	= Operator.GetOperator( oper, operType );
					if( newOpTmp == null )
						newOpTmp	= Operator.GetOperator( oper, OperatorType.Postfix );
					
					Operator	newOp	= newOpTmp;
					// A binary or postfix operator closes the pending operand, so the operand is
					// emitted first and the spaces read after it become the operator's leading
					// whitespace. A prefix operator takes the whitespace that was read before the
					// empty operand.
					if( newOp.Type != OperatorType.Prefix )
					{
						ProcessOperand( oldOperand );
						newOp.PreWhitespaces = spaces;
					}
					else
					{
						newOp.PreWhitespaces = oldOperand.PreWhitespaces;
					}
					AddOperator( newOp );
					spaces = new StringCollection();

					// After a postfix operator the expression already has its operand, so the
					// state is set to Parentheses to skip reading another operand.
					if( newOp.Type == OperatorType.Postfix )
						oldOperand = new Operand( OperandType.Parentheses, string.Empty );				
					else
					oldOperand = new Operand( OperandType.Empty, string.Empty );				
				}
				else if( c == '(' )
				{
					// Consumes '(' here, so nested parsers start on the first character inside the
					// brackets.
					f.Read();

					// A pending real operand before '(' is a function name, uppercased with the
					// workbook culture before lookup.
					if( oldOperand.OperandType != OperandType.Empty
						&& oldOperand.OperandType != OperandType.Parentheses )
					{
						// functions
						oldOperand.Value	= oldOperand.Value.ToUpper( context.Workbook.CultureInfo );
						switch( oldOperand.Value )
						{
							case "IF":
								ProcessIf( oldOperand, f, tokenClass, pabriveFen );
								break;
							case "CHOOSE":
								ProcessChoose( oldOperand, f, tokenClass, pabriveFen );
								break;
							default:
								ProcessFunction( oldOperand, f, tokenClass, pabriveFen );
								break;
						}
									
						// for the next operator
						oldOperand = new Operand( OperandType.Parentheses, string.Empty );
						continue;
					}

					// no function. just () around a value. needed for prefix minus operator(which is bound
					// stronger)).
					if( oldOperand.OperandType == OperandType.Parentheses )
					{
						// The nested parser starts at pabriveFen + 1 so that its closing ')' is
						// accepted.
						Parser	p	= new Parser( context );
						ParseResult	res	= p.Parse( f, false, tokenClass, pabriveFen + 1 );
						// The group must end at ')' rather than at the end of text, and "()" with
						// nothing inside is rejected.
						if( res.StoppedAt != ')' || res.Tokens.Count == 0 )
							throw new FormatException( String.Format( CultureInfo.InvariantCulture,
								Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
						// The group's tokens come first and the ParenToken follows them, keeping
						// the parentheses and their surrounding whitespace in the postfix stream.
						tokens.AddRange( res.Tokens );
						Token parenTok		= new ParenToken();
						parenTok.PreWhitespaces	= oldOperand.PreWhitespaces;
						parenTok.PostWhitespaces= (StringCollection)res.WhiteSpaces;
						tokens.Add( parenTok );
						continue;
					}
					else
						throw new FormatException( String.Format( CultureInfo.InvariantCulture,
							Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
				}
				else if( c == ')' )
				{
					// Only a nested parse (depth above 0) may end at ')'; the caller has consumed
					// the matching '('.
					if( pabriveFen <= 0 )
						throw new FormatException( String.Format( CultureInfo.InvariantCulture,
							Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
					f.Read();
					// Emits the last operand and then all stacked operators, so the returned list
					// is a complete expression.
					ProcessOperand( oldOperand );
					CloseFormula();
					
					return new ParseResult()
					{
						Tokens			= tokens,
						WhiteSpaces = spaces,
						MoreChars		= f.Peek() >= 0, 
						StoppedAt		= ')'
					};
				}
				else if( c == ListSeparator )
				{
					// In a parameter parse the separator ends the argument. For an empty argument
					// the whitespace comes from the Empty operand, which holds the spaces read
					// before the separator.
					if( isParameter )
					{
						f.Read();
						ProcessOperand( oldOperand );
						CloseFormula();
						
						var result = new ParseResult();
						result.Tokens			= tokens;
						result.StoppedAt		= ListSeparator;
						result.MoreChars		= f.Peek() >= 0; 
						if( oldOperand.OperandType == OperandType.Empty )
							result.WhiteSpaces = oldOperand.PreWhitespaces;
						else
							result.WhiteSpaces = spaces;
						return result; 
                    }
					else if( oldOperand.OperandType != OperandType.Empty )
					{
						// Outside a parameter parse a separator between two operands becomes the
						// Comma operator and goes through the normal precedence handling.
						f.Read();
						ProcessOperand( oldOperand );
						AddOperator( Operator.Comma );
					}
					else
						throw new FormatException( String.Format( CultureInfo.InvariantCulture,
							Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
				}
				else
					throw new FormatException( String.Format( CultureInfo.InvariantCulture,
						Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
			}
		}

		/// <summary>
		/// Consumes only ' ' characters and records the whole run as one string, e.g. three spaces
		/// add "   ".
		/// </summary>
		private	void	MissSpaces( StringReader f )
		{
			string ws = string.Empty;
			for( int c = f.Peek(); c == ' '; c = f.Peek() )
			{
				f.Read();
				ws += " ";
			}
			if( ws.Length > 0 ) spaces.Add( ws );

		}

		/// <summary>
		/// The first argument (the index) is parsed with TokenClass.Value and spliced inline before
		/// the ChooseOperatorToken. Each later argument is parsed separately and stored on the
		/// token, so each choice stays a separate list. The index must not be empty and must be
		/// followed by at least one choice.
		/// </summary>
		private	void	ProcessChoose( Operand operand, StringReader f, TokenClass tokenClass, int pabriveFen )
		{
			Parser	cp		= new Parser( context );
			ParseResult		res		= cp.Parse( f, true, TokenClass.Value, pabriveFen + 1 );
			if( res.Tokens.Count == 0 )
				throw new FormatException( String.Format( CultureInfo.InvariantCulture,
					Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
			if( res.StoppedAt == ')' )
				throw new FormatException( String.Format( CultureInfo.InvariantCulture,
					Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
			tokens.AddRange( res.Tokens );

			ChooseOperatorToken	chooseTok	= new ChooseOperatorToken();
			chooseTok.PreWhitespaces	= operand.PreWhitespaces;
			tokens.Add( chooseTok );

			int		expressionCnt		= 0;
			// Loops until an argument ends at ')'. If the text ends first, each further parse
			// returns with no tokens and '\0', so the counter reaches 30 and throws.
			while( res.StoppedAt != ')' )
			{
				// At most 29 choices are accepted after the index.
				if( ++expressionCnt > 29 )
					throw new FormatException( String.Format( CultureInfo.InvariantCulture,
						Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
				Parser	p		= new Parser( context );
				res		= p.Parse( f, true, tokenClass, pabriveFen + 1 );
				chooseTok.TokensArrays.Add( res.Tokens );
			}
			// The whitespace before the closing ')' belongs to the CHOOSE token.
			chooseTok.PostWhitespaces	= (StringCollection)res.WhiteSpaces;
		}

		/// <summary>
		/// Requires exactly three arguments. The non-empty condition is spliced inline before the
		/// IfOperatorToken, while the true and false branches are kept as separate token lists on
		/// that token. IF(a,b) fails because the true branch stops at ')'.
		/// </summary>
		private	void	ProcessIf( Operand operand, StringReader f, TokenClass tokenClass,
			int pabriveFen )
		{
			Parser	trueParser	= new Parser( context );
			ParseResult		res			= trueParser.Parse( f, true, TokenClass.Value, pabriveFen + 1 );
			if( res.Tokens.Count == 0 )
				throw new FormatException( String.Format( CultureInfo.InvariantCulture,
					Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
			if( res.StoppedAt == ')' )
				throw new FormatException( String.Format( CultureInfo.InvariantCulture,
					Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
			tokens.AddRange( res.Tokens );

			IfOperatorToken	ifTok		= new IfOperatorToken();
			ifTok.PreWhitespaces	= operand.PreWhitespaces;
			tokens.Add( ifTok );

			Parser	trueP		= new Parser( context );
			// The true branch may be empty, but it must be followed by a separator and a false
			// branch.
			res		= trueP.Parse( f, true, tokenClass, pabriveFen + 1 );
			if( res.StoppedAt == ')' )
				throw new FormatException( String.Format( CultureInfo.InvariantCulture,
					Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
			ifTok.TrueTokens	= res.Tokens;

			Parser	falseParser	= new Parser( context );
			res		= falseParser.Parse( f, true, tokenClass, pabriveFen + 1 );
			// The false branch must close the call; a further separator or the end of the text is
			// rejected.
			if( res.StoppedAt != ')' )
				throw new FormatException( String.Format( CultureInfo.InvariantCulture,
					Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
			ifTok.FalseTokens	= res.Tokens;
			ifTok.PostWhitespaces	= (StringCollection)res.WhiteSpaces;
		}

		private	void	ProcessFunction( Operand operand, StringReader f, TokenClass tokenClass,
			int pabriveFen )
		{
			// the following assumes fixed arguments for a function
			// which is OK for we do not support user defined functions
			ExcelFunction	func	= ExcelFunction.GetExcelFunction( operand.Value, context );
			if( func == null )
				throw new FormatException( String.Format( CultureInfo.InvariantCulture,
					Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
			// Without fixed arguments up to 30 arguments are read. With fixed arguments the count
			// is the number of parameter descriptions.
			int	numOfParams	= 30;
			if( func.FixedArguments )
				numOfParams	= func.ParameterDescriptions.Length;

			ArrayList		parameterExpressions	= new ArrayList();
			// For a function with no parameters one nested parse must reach ')' without producing
			// tokens, so "PI()" passes and "PI(1)" throws.
			if( numOfParams == 0 )
			{
				Parser	parser		= new Parser( context );
				ParseResult		res			= parser.Parse( f, true, tokenClass, pabriveFen + 1 );
				if( res.Tokens.Count > 0 )
				{
					// fixed there is a parameter
					throw new FormatException( String.Format( CultureInfo.InvariantCulture,
						Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
				}
				ProcessFunctionCall( operand, parameterExpressions, res.WhiteSpaces );
				return;
			}
			
			// Each argument is parsed with the token class of its position, which GetTokenClass
			// takes from the function's parameter descriptions.
			for( int i = 0; i < numOfParams; i++ )
			{
				TokenClass	tc		= GetTokenClass( func, i );
				Parser		parser	= new Parser( context );
				ParseResult	res		= parser.Parse( f, true, tc, pabriveFen + 1 );
				if( res.StoppedAt == ')' )
				{
					// last parameter
					AddMissParameter( res, parameterExpressions, null );
					if( func.FixedArguments && i + 1 > numOfParams )
						throw new FormatException( String.Format( CultureInfo.InvariantCulture,
							Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
					else if( func.FixedArguments && i + 1 < numOfParams )
					{
						// Stopping early is allowed for fixed-argument functions only when every
						// parameter after the last one given is optional.
						for( int j = i + 1; j < numOfParams; j++ )
							if( func.ParameterDescriptions[j].Required )
								throw new ApplicationException( String.Format( CultureInfo.InvariantCulture,
									Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
					}
					// Example: SUM(1,,2) collects [1], [MissArg] and [2]; the call then emits 1,
					// MissArg, 2 and the function token, and a function without fixed arguments
					// records 3 arguments.
					ProcessFunctionCall( operand, parameterExpressions, res.WhiteSpaces );
					return;
				}
				else if( res.StoppedAt == ListSeparator )
				{
					if( i == numOfParams )
						throw new FormatException( String.Format( CultureInfo.InvariantCulture,
							Resources.GetString( "InvalidFormat" ), " formula. Formula: " + f ) );
					// The whitespace the nested parse reported before the separator is attached to
					// a MissArgToken when the argument is empty.
					AddMissParameter( res, parameterExpressions, res.WhiteSpaces );
				}
			}
		}

		/// <summary>
		/// An empty argument becomes a one-token list holding a MissArgToken, so the argument count
		/// still counts it. A non-empty argument's own token list is stored unchanged.
		/// </summary>
		private void AddMissParameter( ParseResult res, ArrayList parameterExpressions,
									   IList preSpaces )
		{
			if( res.Tokens.Count == 0 )
			{
				ArrayList			emptyParam	= new ArrayList();
				MissArgToken		tok			= new MissArgToken();
				if( preSpaces != null )
					tok.PreWhitespaces	= (StringCollection)preSpaces;
				emptyParam.Add( tok );
				parameterExpressions.Add( emptyParam );
			}
			else
			{
				parameterExpressions.Add( res.Tokens );
			}
		}

		/// <summary>
		/// Positions beyond the described parameters reuse the last description's class, but only
		/// when that parameter is marked as an ellipsis; otherwise the argument is rejected.
		/// </summary>
		private	TokenClass	GetTokenClass( ExcelFunction ef, int i )
		{
			TokenClass	parameterClass;
			if( i < ef.ParameterDescriptions.Length )
			{
				parameterClass	= ef.ParameterDescriptions[i].Class;
			}
			else
			{
				// last parameter
				ParameterDescription	lastParam
					= ef.ParameterDescriptions[ef.ParameterDescriptions.Length - 1];
				if( !lastParam.IsEllipsis )
					throw new FormatException( String.Format( CultureInfo.InvariantCulture,
						Resources.GetString( "InvalidFormat" ), "excel function" ) );
				parameterClass	= lastParam.Class;
			}
			return parameterClass;
		}

		/// <summary>
		/// Looks the function up again and emits nothing if it is not found. Otherwise the
		/// arguments are emitted in order, followed by the function token.
		/// </summary>
		private	void	ProcessFunctionCall( Operand operand, ArrayList expressions, IList postSpaces )
		{
			ExcelFunction	ef	= ExcelFunction.GetExcelFunction( operand.Value, context );
			if( ef == null )
				return;
			FunctionToken		funcTok		= ef.CreateToken();
			funcTok.PreWhitespaces	= operand.PreWhitespaces;
			funcTok.PostWhitespaces	= (StringCollection)postSpaces;
			for( int i = 0; i < expressions.Count; i++ )
				tokens.AddRange( (IList)expressions[i] );
            
			// Only functions with a variable number of arguments store the count on the token;
			// fixed-argument tokens keep whatever CreateToken set.
			if( !ef.FixedArguments )
				funcTok.NumberOfArguments	= expressions.Count;

			tokens.Add( funcTok );
		}

		// we need it only once so lets save it
		private	static readonly char ListSeparator = ',';

		#region Operands
		/// <summary>
		/// Converts the classified operand into a token and appends it. Empty and Parentheses add
		/// nothing, because either there was no operand or its tokens were already emitted.
		/// </summary>
		private	void	ProcessOperand( Operand operand )
		{
			switch( operand.OperandType )
			{
				case OperandType.Int:
					ProcessInt( operand.Value, operand.PreWhitespaces );
					break;
				case OperandType.Bool:
					ProcessBool( operand.Value, operand.PreWhitespaces );
					break;
				case OperandType.StringLiteral:
					ProcessStringLiteral( operand.Value, operand.PreWhitespaces );
					break;
				case OperandType.Name:
					ProcessName( operand.Value, operand.PreWhitespaces );
					break;
				case OperandType.Double:
					ProcessFloat( operand.Value, operand.PreWhitespaces );
					break;
				case OperandType.Reference:
					ProcessReference( operand.Value, operand.PreWhitespaces );
					break;
				case OperandType.Error:
					ProcessError( operand.Value, operand.PreWhitespaces );
					break;
				case OperandType.Empty:
				case OperandType.Parentheses:
					// simply ignore it
					break;
				default:
					throw new ApplicationException( String.Format( CultureInfo.InvariantCulture,
						Resources.GetString( "InternalError" ), 154, "Unknown operand type " + operand.OperandType ) );
			}
		}

		/// <summary>
		/// The switch compares the exact error text, and anything not listed throws.
		/// </summary>
		private void ProcessError( string value, StringCollection preSpaces )
		{
			BoolErr		errValue;
			switch( value )
			{
				case "#DIV/0!":
					errValue	= BoolErr.Div0;
					break;
				case "#NAME?":
					errValue	= BoolErr.Name;
					break;
				case "#NULL!":
					errValue	= BoolErr.Null;
					break;
				case "#NUM!":
					errValue	= BoolErr.Num;
					break;
				case "#REF!":
					errValue	= BoolErr.Ref;
					break;
				case "#VALUE!":
					errValue	= BoolErr.Value;
					break;
				case "#N/A":
					errValue	= BoolErr.NA;
					break;
				default:
					throw new ApplicationException( String.Format( CultureInfo.InvariantCulture,
						Resources.GetString( "InvalidFormat" ), "Error value" ) );
			}
			Token	errTok		= new ErrToken( errValue );
			errTok.PreWhitespaces	= preSpaces;
			tokens.Add( errTok );
		}

		/// <summary>
		/// Strips the first and last characters (the quotes) and decodes the rest, e.g. "ab" in
		/// quotes gives ab. A literal of two quote characters gives an empty string.
		/// </summary>
		private void ProcessStringLiteral( string value, StringCollection preSpaces )
		{
			string	val		= string.Empty;
			if( value.Length > 2 )
				val			= value.Substring( 0 + 1, value.Length - 2 );
			Token			tokFuncTab		= new StrToken( FormulaUtility.DecodeStringLiteral( val ) );
			tokFuncTab.PreWhitespaces		= preSpaces;
			tokens.Add( tokFuncTab );
		}

		/// <summary>
		/// Any text other than TRUE (ignoring case) gives false; the isBoolean check has already
		/// limited the text to TRUE or FALSE.
		/// </summary>
		private void ProcessBool( string value, StringCollection preSpaces )
		{
			Token	boolOperand		= new BoolToken( value.ToUpper( context.Workbook.CultureInfo ) == "TRUE" );
			boolOperand.PreWhitespaces		= preSpaces;
			tokens.Add( boolOperand );
		}

		/// <summary>
		/// Uses the invariant culture, so the decimal separator is always '.', e.g. "1.5e-3" gives
		/// 0.0015.
		/// </summary>
		private void ProcessFloat( string operand, StringCollection preSpaces )
		{
			Token	floatOperand	= new NumToken(
				Convert.ToDouble( operand, CultureInfo.InvariantCulture ) );
			floatOperand.PreWhitespaces = preSpaces;
			tokens.Add( floatOperand );
		}

		private void ProcessName( string operand, StringCollection preSpaces )
		{
            // An unknown name is added to the workbook with an empty definition, so parsing a
            // formula can change the workbook's name list.
            if ( !context.Workbook.Names.Contains( operand ) )
            {
                context.Workbook.Names.Add( operand, "" );
            }

            var tok = new NameToken();

            var name = context.Workbook.Names[ operand ];

            if ( name == null )
            {
                throw new FormatException( String.Format( CultureInfo.InvariantCulture, Resources.GetString( "NotFound" ), "Name", operand ) );
            }

            tok.Name = (Name) name;

            tok.PreWhitespaces = preSpaces;
            tokens.Add( tok );
		}

		private void ProcessInt( string operand, StringCollection preSpaces )
		{
			// IsInt has already limited the value to 0xFFFF, so it fits the unsigned 16-bit
			// conversion.
			Token	refTok	= new IntToken( Convert.ToUInt16( operand, context.Workbook.CultureInfo ) );
			refTok.PreWhitespaces = preSpaces;
			tokens.Add( refTok );
		}

		/// <summary>
		/// Builds a reference token from the operand. A workbook or sheet prefix gives a 3D token
		/// tied to an external sheet; otherwise a plain token is built. A single cell gives a Ref
		/// token and a range gives an Area token.
		/// </summary>
		private void ProcessReference( string operand, StringCollection preSpaces )
		{
            string[]			part		= RefUtil.SplitRef( operand );
			CellReference.Cell	pc			= new CellReference.Cell( 0, 0 );
            CellReference		c;
			// Only the cell part is parsed, relative to cell (0,0) and in this parser's reference
			// style.
			c					= CellReference.Parse( part[3], refUtil.ReferenceStyle, pc );
			Token				refToken	= null;
            WorkbookData		wb			= context.Workbook;
            // external workbook or worksheet
			if( part[0].Length > 0 || part[1].Length > 0 )
			{
				// An empty Cell2 means a single cell rather than a range.
				if( c.Cell2.Equals( CellReference.Cell.Empty ) )
				{
					Ref3dToken t3d					= new Ref3dToken();
					t3d.ExternalReference			= new Implementation.ExternalData.ExternalReference();
					t3d.ExternalReference.ExternalSheet
						= SelectOrCreateExternalSheet( operand, wb );
					t3d.ExternalReference.CellReference		= c;
					refToken						= t3d;
				}
				else
				{
					Area3dToken t3d					= new Area3dToken();
					t3d.ExternalReference			= new Implementation.ExternalData.ExternalReference();
					t3d.ExternalReference.ExternalSheet		= SelectOrCreateExternalSheet( operand, wb );
                    t3d.ExternalReference.CellReference = c;
					refToken						= t3d;
				}
			}
			else
			// no external workbooks or worksheets are referenced
			{
				if( c.Cell2.Equals( CellReference.Cell.Empty ) )
				{
					RefToken t	= new RefToken();
					t.CellReference = c;
					refToken	= t;
				}
				else
				{
					AreaToken t	= new AreaToken();
					t.CellReference= c;
					refToken	= t;
				}
			}
			refToken.PreWhitespaces	= preSpaces;
				tokens.Add( refToken );
		}

		/// <summary>
		/// External sheets are keyed by the whole operand text. An existing one is reused, and
		/// otherwise one is created; failing both throws.
		/// </summary>
		private ExternalSheet SelectOrCreateExternalSheet( string operand, WorkbookData wb )
		{
			ExternalSheet		es	= wb.ExternalData.GetExternalSheet( operand );
			if( es == null)
				es				= wb.ExternalData.CreateExternalSheet( operand );
			if( es == null)
				throw new FormatException( String.Format( CultureInfo.InvariantCulture,
					Resources.GetString( "InternalError" ), 155, "Can't create external sheet. Operand: " + operand ) );
			return es;
		}
        #endregion
        #region number handling
        /// <summary>
        /// Completes a number whose exponent sign stopped operand reading. Example: "1.5e-3" is
        /// read as "1.5e" because '-' is a separator. This method then appends "-" and "3", giving
        /// "1.5e-3".
        /// </summary>
        private string FixFloatOperand(StringBuilder sb, StringReader f)
        {
            // the pattern matches the word char at the end as we've already read it
            // from the formula to figure out whether it is +,- or any digit.
            if ( !isFloatCandidate.IsMatch( sb.ToString()) )
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture,
                    Resources.GetString("InvalidFormat"), "formula. Data: " + f));
            }

            // An exponent marker at the very end of the text cannot be completed.
            int cc = f.Peek();
            if (cc < 0)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture,
                    Resources.GetString("InvalidFormat"), "formula. Data: " + f));
            }

            char c = ((char)cc);
            // At most one sign is taken, and at least one digit must follow, so "1e+" or "1e"
            // followed by a space throws.
            if (c == '+' || c == '-')
            {
                f.Read();
                sb.Append(c);
            }
            bool numFound = false;
            while (true)
            {
                cc = f.Peek();
                if (cc < 0)
                    break;
                c = (char)cc;
                if (!char.IsDigit(c))
                    break;
                f.Read();
                sb.Append(c);
                numFound = true;
            }
            if (!numFound)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture,
                    Resources.GetString("InvalidFormat"), "formula. Data: " + f));
            }
            return sb.ToString();
        }
		#endregion

		#region Close Formula
		/// <summary>
		/// Pops the remaining operators in stack order, so the most recently pushed is emitted
		/// first, each with its stored leading whitespace.
		/// </summary>
		private	void	CloseFormula( )
		{
            while( operators.Count > 0 )
            {
                Operator op			= (Operator)operators.Pop();
                Token newToken			= op.CreateToken();
                newToken.PreWhitespaces	= op.PreWhitespaces;

                tokens.Add( newToken );
            }
		}
		#endregion

		/// <summary>
		/// Shunting-yard step: pops and emits every stacked operator whose Precedence value is
		/// lower than the new one, so a lower number binds tighter. Equal values are also emitted
		/// unless the new operator is a prefix one, so operators of equal precedence are emitted
		/// left to right.
		/// </summary>
		private void AddOperator( Operator op )
		{
			// The stacked operator is popped before comparing, so one that must stay is pushed
			// back before the loop stops.
			while( operators.Count > 0 )
			{
				Operator	oldOp	= (Operator)operators.Pop();
				// For "--1" the second prefix minus does not pop the first, so the output is 1,
				// minus, minus and the inner minus is applied first.
				if( oldOp.Precedence < op.Precedence
					|| ( oldOp.Precedence == op.Precedence && op.Type != OperatorType.Prefix ) )
				{
					Token	newToken = oldOp.CreateToken();
					newToken.PreWhitespaces = oldOp.PreWhitespaces;
					tokens.Add( newToken );
				}
				else
				{
					operators.Push( oldOp );
					break;
				}
			}
			operators.Push( op );
		}

		/// <summary>
		/// Reads one operator character and combines '&lt;' or '&gt;' with a following '=' or
		/// '&gt;' into &lt;=, &gt;= or &lt;&gt;. At the end of the text Peek's -1 becomes a
		/// character that matches none of these.
		/// </summary>
		private string ParseOperator(StringReader f)
        {
            char c1 = ((char) f.Read());
            if (c1 == '<' || c1 == '>')
            {
                char c2 = (char) f.Peek();
                string s2 = "";
                s2 += c1.ToString();
                s2 += c2.ToString();
                if (s2 == "<=" || s2 == ">=" || s2 == "<>")
                {
                    f.Read();
                    return s2;
                }
            }
            return c1.ToString();
        }

		/// <summary>
		/// Reads and classifies one operand. A '(' is not consumed but returned as Parentheses for
		/// the caller to handle.
		/// </summary>
		private	Operand	ParseOperand( StringReader f )
		{
			StringBuilder	sb		= new StringBuilder();
			// a parentheses around a single expression
			if( f.Peek() == '(' )
				return new Operand( OperandType.Parentheses, string.Empty, spaces );

			ReadOperandChars( f, sb );
			// string builder is more efficient than a string
			string			operand	= sb.ToString();

			// No operand characters means the next character is a separator or the end of the
			// text.
			if( operand.Length == 0 )
				return new Operand( OperandType.Empty, string.Empty, spaces );

			// The order of tests matters. "65535" is an Int, "65536" a Double, and "1e" a float
			// candidate. TRUE is tested before names because it also matches isName. Text such as
			// "$A$1", "A1:B2" or a quoted sheet name with '!' falls through to Reference.
			if( isError.IsMatch( operand ) )
				return new Operand( OperandType.Error, operand, spaces );
			else if( isStringLiteral.IsMatch( operand ) )
			{
				return new Operand( OperandType.StringLiteral, operand, spaces );
			}
            // valid float break condition as we have read:
			else if( isFloatCandidate.IsMatch( operand ) )
			{
                // fix for situation e-1
			    return new Operand( OperandType.Double, FixFloatOperand(sb, f), spaces);
			}
			else if( IsInt( operand ) )
				return new Operand( OperandType.Int, operand, spaces );
			else if( isBigInt.IsMatch( operand ) || isFloat.IsMatch( operand ) )
				return new Operand(OperandType.Double, operand, spaces);
			else if( isBoolean.IsMatch( operand ) )
				return new Operand( OperandType.Bool, operand, spaces );
			else if( isName.IsMatch( operand ) )
				return ParseName( f, sb, spaces );
			// must be a reference
			return new Operand( OperandType.Reference, sb.ToString(), spaces );
		}

		#region RegExps
		#region C#
		/// <summary>
		/// One to five digits; IsInt also checks the value against 0xFFFF.
		/// </summary>
		private	static Regex	isInt			= new Regex( @"^\d{1,5}$",
													RegexOptions.Singleline|RegexOptions.Compiled );
		/// <summary>
		/// Any run of digits; used for integers too large for an Int token.
		/// </summary>
		private	static Regex	isBigInt		= new Regex( @"^\d+$",
                                                    RegexOptions.Singleline| RegexOptions.Compiled );
		/// <summary>
		/// Digits with an optional decimal point ending in an exponent marker, e.g. "12e" or ".5E";
		/// FixFloatOperand completes these.
		/// </summary>
		private static Regex	isFloatCandidate = new Regex(@"^(\d+|\d*\.\d+|\d+\.\d*)e$",
													RegexOptions.IgnoreCase
                                                    | RegexOptions.Compiled);
		/// <summary>
		/// Requires a decimal point, with an optional exponent, e.g. "1.5" or "2.e10".
		/// </summary>
		private	static Regex	isFloat			= new Regex( @"^(\d*\.\d+|\d+\.\d*)(e(\+|-)?\d+)?$",
													RegexOptions.IgnoreCase
                                                    | RegexOptions.Compiled);
		/// <summary>
		/// A letter followed by letters, digits or dots; this also matches cell references such as
		/// "AB12", which ParseName separates out.
		/// </summary>
		private	static Regex	isName			= new Regex( @"^[a-zA-Z][0-9a-zA-Z\.]*$",
													RegexOptions.Singleline| RegexOptions.Compiled );
		private	static Regex	isBoolean		= new Regex( "^(TRUE|FALSE)$",
													RegexOptions.Singleline|RegexOptions.IgnoreCase
                                                    | RegexOptions.Compiled);
		/// <summary>
		/// Matches the seven error codes ignoring case; ReadErrorChars also relies on it to know
		/// when to stop.
		/// </summary>
		private static Regex	isError			= new Regex( @"^#(DIV/0!|NAME\?|NULL!|NUM!|REF!|VALUE!|N/A)$",
													RegexOptions.Singleline|RegexOptions.IgnoreCase
                                                    | RegexOptions.Compiled );
		/// <summary>
		/// Only checks for a leading double quote; ReadCharsTillSymbol has already read up to the
		/// closing one.
		/// </summary>
		private static Regex	isStringLiteral = new Regex( @"^""",
													RegexOptions.Singleline | RegexOptions.IgnoreCase
                                                    | RegexOptions.Compiled);
		#endregion C#

		/// <summary>
		/// Splits reference text into a workbook part, first sheet, second sheet and cell part, and
		/// lets each reference style decide what counts as a cell reference.
		/// </summary>
		private abstract class RefUtil
		{
			public static string[] SplitRef(string r)
			{
                string[] part = { string.Empty, string.Empty, string.Empty, string.Empty };
                // [tableName][sheetName]startCellRef[:endCellRef]

                // find table name
                int f = r.LastIndexOf('!');
                if (f < 0)
                {
                    part[3] = r;
                    return part;
                }

                part[3] = r.Substring(f + 1);

                // Example: "[Book1]Sheet1!A1" has '!' at 13 and ']' at 6, giving part[0]
                // "[Book1]", part[1] "Sheet1" and part[3] "A1". "Sheet1:Sheet3!A1" fills part[1]
                // and part[2], and more than one ':' throws.
                int t = r.LastIndexOf(']', f);
                if (t > 0)
                    part[0] = r.Substring(0, t + 1);
                string[] startEndCell = r.Substring(t + 1, f - t - 1).Split(':');
                part[1] = startEndCell[0];
                if (startEndCell.Length == 2)
                    part[2] = startEndCell[1];
                else if (startEndCell.Length > 2)
                    throw new ApplicationException( String.Format( CultureInfo.InvariantCulture,
						Resources.GetString( "InvalidFormat" ), "formula. Data: " + r ) );
				return part;
			}
			public abstract ReferenceStyle ReferenceStyle
			{
				get;
			}
			public abstract bool IsReference( string part );
		}

		/// <summary>
		/// A collection of characters which are not operand characters.
		/// The array is sorted to be able to use a binary search.
		/// </summary>
		private	static char[] SeparatorChars
		{
			// Builds and sorts a new array on each access; the sort is required by the binary
			// search in IsOperandChar.
			get
			{
				char[]	chArr	= new char[] {
									' ', '\t', '(', ')', ',', ';', '+',
									'-', '/', '*', '^', '>', '<', '=', '&', '%'
								};
				Array.Sort( chArr );
				return chArr;
			}
		}

		/// <summary>
		/// Also rebuilt and sorted on each access for IsOperatorChar's binary search. Every
		/// operator character is also a separator, so operator characters always end an operand.
		/// </summary>
		private	static char[]	OperatorChars
		{
			get
			{
				char[]	chArr	= new char[] {
									'+', '-', '*', '/', '%', '&', '^', '<', '>', '='
								};
				Array.Sort( chArr );
				return chArr;
			}
		}

		sealed class RCRefUtil : RefUtil
		{
			private static Regex isRCRefCandidate;

			static RCRefUtil()
			{
				// Matches R and C each with an optional absolute number or bracketed offset, e.g.
				// "R1C1", "RC" or "R[2]C3". Rows are up to five digits and columns up to three.
				isRCRefCandidate = new Regex(@"^R(\d{1,5}|\[[\-+]?\d{1,5}\])?C(\d{1,3}|\[[-+]?\d{1,3}\])?$",
					RegexOptions.IgnoreCase | RegexOptions.Compiled);
			}

			public override bool IsReference(string part)
			{
				return isRCRefCandidate.IsMatch(part);
			}

			public override ReferenceStyle ReferenceStyle
			{
				get
				{
					return ReferenceStyle.R1C1;
				}
			}
		}

		sealed class A1RefUtil : RefUtil
		{
			private static Regex isA1RefCandidate;

			static A1RefUtil()
			{
				// Matches a column of A-Z, AA-HZ or IA-IV and/or a row of up to five digits, each
				// optionally with '$'. "AB12", "$B$2", "IV" and "12" match, while "IW1" and
				// "LOG10" do not and are treated as names.
				isA1RefCandidate = new Regex(
					@"^((\$?([A-Z]|[A-H][A-Z]|I[A-V]))(\$?\d{1,5})?|(\$?([A-Z]|[A-H][A-Z]|I[A-V]))?(\$?\d{1,5}))$",
					RegexOptions.IgnoreCase | RegexOptions.Compiled);
			}

			public override ReferenceStyle ReferenceStyle
			{
				get
				{
					return ReferenceStyle.A1;
				}
			}

			public override bool IsReference(string part)
			{
				return isA1RefCandidate.Matches(part).Count > 0;
			}
		}
		#endregion

		/// <summary>
		/// Casts to char, so a negative end-of-text value never matches.
		/// </summary>
		private	bool IsOperatorChar( int cc )
		{
			char	c	= (char)cc;
			return Array.BinarySearch( OperatorChars, c ) >= 0;
		}

		/// <summary>
		/// Any character not in SeparatorChars belongs to an operand, including '!', ':', '$', '.',
		/// '[' and ']'.
		/// </summary>
		private bool IsOperandChar( int cc )
		{
			if( cc < 0 )
				return false;
			char	c	= (char)cc;
			return Array.BinarySearch( SeparatorChars, c ) < 0;
		}

		/// <summary>
		/// The value limit keeps the later 16-bit conversion in ProcessInt from overflowing.
		/// </summary>
		private bool IsInt( string operand )
		{
			if( isInt.IsMatch( operand )
				&& Convert.ToInt32( operand, context.Workbook.CultureInfo ) <= 0xFFFF )
				return true;
			return false;
		}

		/// <summary>
		/// Name-like text that the style's reference pattern accepts becomes a Reference, e.g.
		/// "A1"; everything else becomes a Name.
		/// </summary>
		private Operand ParseName( StringReader f, StringBuilder sb , StringCollection spaces )
		{
			string	formulaName		= sb.ToString();
			if( refUtil.IsReference( formulaName) )
				return new Operand( OperandType.Reference, sb.ToString(), spaces );
            return new Operand( OperandType.Name, sb.ToString(), spaces );
		}

		/// <summary>
		/// Reads until a separator or the end of the text. Quoted text and error codes are read as
		/// units, so separators inside them, such as ',' in a string or '/' in #DIV/0!, do not end
		/// the operand.
		/// </summary>
		private void ReadOperandChars( StringReader f, StringBuilder sb )
		{
			while( true )
			{
				int	cc			= f.Peek();
				if( cc < 0 || !IsOperandChar( cc ) )
					return;

				char	c			= (char)cc;
				// A doubled quote ends one quoted run and starts the next, so "a""b" in quotes
				// stays in one operand for DecodeStringLiteral.
				if( c == '"' || c == '\'' )
				{
					ReadCharsTillSymbol( f, sb, c );
				}
				else if( c == '#' )
				{
					ReadErrorChars( f, sb );
				}
				else
				{
					sb.Append( (char)f.Read() );
				}
			}
		}
		/// <summary>
		/// Reads at least one character and stops as soon as the whole buffer matches an error
		/// code, e.g. "#N", "#N/", then "#N/A". This works because no code is a prefix of another,
		/// and reaching the end of the text first throws.
		/// </summary>
		private void ReadErrorChars( StringReader f, StringBuilder sb )
		{
			// we need at least one character
			sb.Append( (char)f.Read() );
			while( !isError.IsMatch( sb.ToString() ) )
			{
				int pc	= f.Peek();
				if( pc < 0 )
					throw new FormatException( String.Format( CultureInfo.InvariantCulture,
						Resources.GetString( "IsNot" ), "string", "formula. Data: " + f ) );
				sb.Append( (char)f.Read() );
			}
		}
		/// <summary>
		/// Reads characters till the next given symbol.
		/// </summary>
		private void ReadCharsTillSymbol( StringReader f, StringBuilder sb, char c )
		{
			// Keeps the opening quote and reads through the matching closing quote, which is also
			// appended. A read result below 1 (end of text or '\0') throws.
			sb.Append( (char)f.Read() );
			char	fc;
			do
			{
				int fcc	= f.Read();
				if( fcc < 1 )
					throw new FormatException( String.Format( CultureInfo.InvariantCulture,
						Resources.GetString( "InvalidFormat" ), "formula. Data: " + f ) );
				fc	= (char)fcc;
				sb.Append( fc );
			}
			while( fc != c );
		}

	#region Operand
	/// <summary>
	/// Empty means nothing was read; Parentheses means either a '(' is next or the operand's tokens
	/// have already been emitted by a call, group or postfix operator.
	/// </summary>
	enum OperandType
	{
		Empty,
		Reference,
		Name,
		Double,
		Int,
		StringLiteral,
		Bool,
		Parentheses,
		Error
	}
	#endregion Operand
	}
}
