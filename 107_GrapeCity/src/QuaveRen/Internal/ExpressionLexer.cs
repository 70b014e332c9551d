/*
 * Splits an expression string into tokens for a parser, one token per call to GetToken, with
 * m_curPos marking the next unread character. GetToken skips whitespace and handles operators,
 * punctuation and string and character literals itself. It hands digits to GetNumericToken, which
 * passes 0x literals on to GetHexIntegerLiteralToken, and letters to PeekIdentifierOrKeyword,
 * whose result is then checked against the Keywords table. Each token's text goes into m_tokenStr
 * (read through GetTokenStr) and its typed value into m_tokenValue (read through TokenValue), so
 * callers must read them before the next GetToken or Peek overwrites them.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.QuaveRen.Internal
{
    // The lexing (or tokenizing) class for the Generic Parser
    internal class ExpressionLexer
    {
        #region Constructor

        /// <summary>
        /// Starts scanning at the first character; no token text or value exists until GetToken is
        /// called.
        /// </summary>
        public ExpressionLexer(string expression)
        {
            this.m_exp = expression;
            this.m_curPos = 0;

        }

        #endregion

        #region Lexer Properties

        /// <summary>
        /// Setting a new expression rewinds to position 0 and clears the last token's text and
        /// value, so one lexer can be reused for several strings.
        /// </summary>
        public string Expression
        {
            get { return this.m_exp;}
            set 
            {
				this.m_exp = value;
                this.m_curPos = 0;
                this.m_tokenStr = null;
                this.m_tokenValue = null;
				
			}
        }

        /// <summary>
        /// The parser can move the position directly to rewind or skip; any position at or past the
        /// end makes GetToken report Eof.
        /// </summary>
        public int Position
        {
			get { return this.m_curPos; } 
			set { this.m_curPos = value; } 
		}

        /// <summary>
        /// Holds the typed value of the last token: a boxed int, long, uint, ulong, byte, short,
        /// float, double or decimal for numbers, or the text of an @"..." string. GetToken clears
        /// it at the start of each call, so it is null after operators and identifiers.
        /// </summary>
        public object TokenValue
        {
			get { return this.m_tokenValue; }
		}

        public TokType GetToken()
        {
			this.m_errorStr = null;

            //Skip whitespace -- make sure we're not at the EOF token when we do this!
            this.m_tokenValue = null;
            // This check and the one inside the loop keep the indexer within the string. Because
            // they return before m_tokenStr is cleared, GetTokenStr still gives the previous
            // token's text after an Eof.
            if (this.m_curPos >= this.m_exp.Length)
                return TokType.Eof;

            // Every two-character operator below first compares against this index, so looking one
            // character ahead never reads past the end.
            int lastCharIndex = this.m_exp.Length - 1;
            while ( char.IsWhiteSpace (this.m_exp[this.m_curPos]) || this.m_exp[this.m_curPos]== '\r' || this.m_exp [m_curPos]== '\n')
            {
                ++this.m_curPos;
                if (this.m_curPos >= this.m_exp.Length)
                    return TokType.Eof;
            }

            // Cleared here so that operator and keyword tokens report no text; only literals and
            // identifiers set m_tokenStr again.
            this.m_tokenStr = null;
            this.m_tokenValue = null;

            char curChar = this.m_exp[this.m_curPos];

            string identifier;
            TokType keywordType;

            int endString, len;
            StringBuilder sb;
            char c ;

            switch (curChar)
            {
                case '?': 
					this.m_curPos++;
					return TokType.Question;
                case ':': 
					this.m_curPos++;
					return TokType.Colon;
                // Two bars form the conditional OR; a single bar, or a bar as the last character,
                // is the bitwise OR.
                case '|':
                    if (this.m_curPos != lastCharIndex && this.m_exp[this.m_curPos+1] == '|')
                    {
                        this.m_curPos +=2;
                        return TokType.OrCond;
                    }
                    this.m_curPos++;
                    return TokType.Or;
                case '^': 
					this.m_curPos++;
					return TokType.Xor;
                case '&':
                    if (this.m_curPos != lastCharIndex && this.m_exp[this.m_curPos+1] == '&')
                    {
                        this.m_curPos +=2;
                        return TokType.AndCond;
                    }
                    this.m_curPos++;
                    return TokType.And;
                // Both '=' and '==' return EQCond; the lookahead only decides whether one or two
                // characters are consumed.
                case '=':
                    if(this.m_curPos != lastCharIndex && this.m_exp[this.m_curPos+1] == '=')
                    {
                        this.m_curPos += 2;
                        return TokType.EQCond;
                    } else {
                        this.m_curPos++;
                        return TokType.EQCond;
                    }
                // '!=' is the inequality token NoteQ; a lone '!' is logical Not.
                case '!':
                    if (this.m_curPos != lastCharIndex && this.m_exp[this.m_curPos+1] == '=')
                    {
                        this.m_curPos+=2;
                        return TokType.NoteQ;
                    }
                    this.m_curPos++;
                    return TokType.Not;
                // '<=' and '<<' are checked before falling back to '<'; a '<' at the very end is
                // always Less.
                case '<':
                    if (this.m_curPos != lastCharIndex)
                    {
                        if (this.m_exp[this.m_curPos+1] == '=')
                        {
                            this.m_curPos+=2;
                            return TokType.LessEQ;
                        } else if (this.m_exp[this.m_curPos+1] == '<') 
                        {
                            this.m_curPos+=2;
                            return TokType.ShiftLeft;
                        }
                    }
                    this.m_curPos++;
                    return TokType.Less;            
                // Mirrors the '<' case: '>=' and '>>' first, otherwise Greater.
                case '>':
                    if (this.m_curPos != lastCharIndex) 
                    {
                        if (this.m_exp[this.m_curPos+1] == '=')
                        {
                            this.m_curPos+=2;
                            return TokType.GreaterEQ;
                        } else if (this.m_exp[this.m_curPos+1] == '>')
                        {
                            this.m_curPos+=2;
                            return TokType.ShiftRight;
                        }
                    }
                    this.m_curPos++;
                    return TokType.Greater;   
                case '+':
				    this.m_curPos++;
				    return TokType.Plus;
			    case '-':
				    this.m_curPos ++;
				    return TokType.Minus;
			    case '*':
				    this.m_curPos++;
				    return TokType.Multiply;
                case '/':
				    this.m_curPos++;
				    return TokType.Divide;
                case '%':
                    this.m_curPos++;
				    return TokType.Mod;
                case '(':
                    this.m_curPos++;
                    return TokType.OpenParen;
                case ')':
                    this.m_curPos++;
                    return TokType.CloseParen;
                case '[':
                    this.m_curPos++;
                    return TokType.OpenBracket;
                case ']':
                    this.m_curPos++;
                    return TokType.CloseBracket;
                case '~':
                    this.m_curPos ++;
                    return TokType.Complement;
                // The break leaves curChar as '.', and the numeric test after the switch then
                // parses a number such as .5.
                case '.':
                    // NOTE: Period parsing is special.  If it is followed by a digit, then 
                    //  it is a decimal point.  Otherwise it is just a period.
                    if (this.m_curPos == lastCharIndex || !char.IsDigit (this.m_exp[this.m_curPos+1]))
                    {
                        this.m_curPos ++;
                        return TokType.Period;
                    }
                    break;
                case ',':
                    this.m_curPos ++;
					return TokType.Comma;
                // Builds the decoded text in a StringBuilder and stores it in m_tokenStr;
                // TokenValue stays null for this form. For example, the input "a\"b" yields the
                // three characters a"b.
                case '"':
                    // A string litteral maybe "string \"is\" true" and should produce
                    //  string "is" true.
                    sb = new StringBuilder();
                    this.m_curPos ++;
                    while (this.m_curPos <= lastCharIndex)
		            {	
                        if ( m_exp [m_curPos]== '\\')
			            {
                            this.m_curPos ++;
                            // An escape letter in the final position is rejected, because a
                            // closing quote would still have to follow it.
                            if (this.m_curPos == lastCharIndex)
                            {
                                SetError ("Expecting valid character or escape sequence in string definition");
					            return TokType.Error;
                            }
				            c = this.m_exp[this.m_curPos];
				            switch (c)
				            {
					            case '\'': sb.Append("\'"); break;
					            case '"': sb.Append("\""); break;
					            case '\\': sb.Append("\\"); break;
					            case '0': sb.Append("\0"); break;
					            case 'a': sb.Append("\a"); break;
					            case 'b': sb.Append("\b"); break;
					            case 'f': sb.Append("\f"); break;
					            case 'n': sb.Append("\n"); break;
					            case 'r': sb.Append("\r"); break;
					            case 't': sb.Append("\t"); break;
					            case 'v': sb.Append("\v"); break;

					            // These escapes throw an exception rather than returning an Error
					            // token, so a caller checking only for Error will not catch them.
					            case 'x':
						            throw new Exception (Resources.DDExpressionException4);
					
					            case 'u':
					            case 'U':
						            throw new Exception (Resources.DDExpressionException4);
					
					            default:
						            SetError ("Invalid character escape sequence");
						            return TokType.Error;
				            }
				            // Moves past the escape letter; the continue skips the plain-append
				            // step so the backslash itself is never copied.
				            this.m_curPos ++;

                            // The next character may close the string or start another
                            //  escape sequence, so it is examined on the next pass.
                            continue;
			            }
                        else if (this.m_exp[this.m_curPos] == '"')
			            {
                            // If we hit the close quote then we've got a complete string -
                            //  move past the close quote and output it
                            this.m_tokenStr = sb.ToString();
                            this.m_curPos ++;
                            return TokType.String;
			            }
			
			            // Otherwise just accumulate the character into our string and keep on going
			            sb.Append(this.m_exp[this.m_curPos]);
                        this.m_curPos ++;
		            }
		            // Reached only when the loop ran off the end without finding a closing quote.
		            if (this.m_curPos > lastCharIndex)
		            {
			            SetError ("String not terminated. Missing double quote");
			            return TokType.Error;
                    } 
                    break;

                // A verbatim string takes the text up to the next double quote as it is, with no
                // escape handling, so it cannot contain a double quote. Its text is stored in
                // TokenValue, not in the token string.
                case '@':
                    // Check if this is the beginning of an @"string" syntax
                    if (this.m_curPos == lastCharIndex || this.m_exp [this.m_curPos+1] != '"')
                    {
                        SetError ("Expecting @\" missing double quote");
                        return TokType.Error;
                    }
                    // The search starts after the opening @" so that the opening quote is not
                    // taken as the closing one.
                    endString = this.m_exp.IndexOf ('"', this.m_curPos+2);
                    if (endString == -1)
                    {
                        SetError ("Missing quote in string definition ");
                        return TokType.Error;
                    }

                    // At this point we have a string started with @" and ended by " so we
                    //  take the text between the quotes as it is
                    len = endString-(this.m_curPos+2);
                    if (len < 0)
                    {
			            return TokType.Error;
                    }

                    // For @"ab" at position 0 the closing quote is at 4, so len = 4 - 2 = 2, the
                    // substring is "ab", and the position moves 2 + 3 = 5 places to just past the
                    // closing quote.
                    this.m_tokenValue = this.m_exp.Substring(this.m_curPos+2, len);
                    this.m_curPos += len + 3;
                    return TokType.String;
                // Returns a Character token whose single decoded character is in m_tokenStr, using
                // the same escape letters as string literals.
                case '\'':
                    // Character syntax is of the form 'c' or for special characters,
                    //  the slash operator is supported similar to the string based
                    //  slash operators
                    this.m_curPos ++;
                    // After the opening quote at least two characters must remain: the character
                    // itself and the closing quote.
                    if (this.m_curPos >= lastCharIndex)
                    {
                        SetError ("Expecting character after single quote");
						return TokType.Error;
                    }
                    // An empty '' literal, or either of the two listed characters, is rejected
                    // straight after the opening quote.
                    if (this.m_exp[this.m_curPos] == '\'' ||
                        this.m_exp[this.m_curPos] == '\x13' ||
                        this.m_exp[this.m_curPos] == '\x10')
                    {
                        SetError ("Expecting character after single quote");
						return TokType.Error;
                    }

                    // The escape letter must not be the last character, which keeps the later read
                    // of the closing quote within the string.
                    if (this.m_exp[this.m_curPos] == '\\')
                    {
                        // THis is an escape sequence - the next char will be 
                        // the escape character and then a closing single quote
                        // will end it
                        this.m_curPos ++;
                        if (this.m_curPos == lastCharIndex)
                        {
                            SetError ("Expecting valid character or escape sequence after single quote");
						    return TokType.Error;
                        }
				        c = this.m_exp[this.m_curPos];
				        switch (c)
				        {
					        case '\'': this.m_tokenStr = "\'"; break;
					        case '"': this.m_tokenStr = "\""; break;
					        case '\\': this.m_tokenStr = "\\"; break;
					        case '0': this.m_tokenStr = "\0"; break;
					        case 'a': this.m_tokenStr = "\a"; break;
					        case 'b': this.m_tokenStr = "\b"; break;
					        case 'f': this.m_tokenStr = "\f"; break;
					        case 'n': this.m_tokenStr = "\n"; break;
					        case 'r': this.m_tokenStr = "\r"; break;
					        case 't': this.m_tokenStr = "\t"; break;
					        case 'v': this.m_tokenStr = "\v"; break;

					        case 'x':
						        throw new Exception (Resources.DDExpressionException4);    
					
					        case 'u':
					        case 'U':
						        throw new Exception (Resources.DDExpressionException4);    
					
					        default:
						        SetError ("Invalid character escape sequence");
						        return TokType.Error;
                        }
                    }
                    else
                    {
				        // Just grab it out as a char - unescaped
				        this.m_tokenStr = this.m_exp[this.m_curPos].ToString();
                    }

                    // Next character must be a closing single quote or we've got a problem
                    this.m_curPos ++;
                    // Both branches above leave at least one character after the current one, so
                    // this read stays in range.
                    curChar = this.m_exp[this.m_curPos];
				    if (curChar != '\'')
				    {
					    SetError ("Expecting single quote after character definition");
					    return TokType.Error;
				    }
				    this.m_curPos ++;
				    return TokType.Character;
            }

            // Lastly check if this could be an integer or real since these
            //  may start with a decimal point
            if (char.IsDigit (curChar) || curChar == '.')
                return this.GetNumericToken();

            // If the lexer has run past the end of the input, report EOF
            if (this.m_curPos > lastCharIndex)
                return TokType.Eof;

            // See if this is an identifier or reserved keyword and if
            //  so, return the token type for it.
            if (!this.PeekIdentifierOrKeyword(out identifier))
            {
                SetError("Unrecognized input token");
                return TokType.Error;
            }
            // The lookup is case-sensitive, so "True" is returned as an Identifier. Keyword tokens
            // leave m_tokenStr null, so their spelling is not available through GetTokenStr.
            if (Keywords.TryGetValue(identifier, out keywordType))
                return keywordType;

            this.m_tokenStr = identifier;
            return TokType.Identifier;
        }


        /// <summary>
        /// Built on first use by the Keywords property and shared by all lexer instances.
        /// </summary>
        private static IDictionary<string, TokType> __keywords;
        private static Object __keywordsLock = new object();
        /// <summary>
        /// Maps reserved words to their token types. The null check is repeated inside the lock so
        /// that only one thread builds and fills the table.
        /// </summary>
        private static IDictionary<string, TokType> Keywords
        {
            get
            {
                var res = __keywords; // Prevent querying a reference twice.
                if (res == null) // Ensure static properties are initialized to an appropriate state at the time resource access occurs.
                {
                    lock (__keywordsLock)
                    {
                        if (__keywords == null)
                        {
                            __keywords = new Dictionary<string, TokType>();
                            // Twenty-five reserved words are mapped. "string" maps to StringType,
                            // which keeps the type keyword apart from the String literal token.
                            __keywords.Add("as",     TokType.As);
                            __keywords.Add("bool",   TokType.Bool);         
                            __keywords.Add("byte",   TokType.Byte);         
                            __keywords.Add("char",   TokType.Char);         
                            __keywords.Add("double", TokType.Double);       
                            __keywords.Add("decimal",TokType.Decimal);      
                            __keywords.Add("false",  TokType.False);        
                            __keywords.Add("float",  TokType.Float);        
                            __keywords.Add("is",     TokType.Is);           
                            __keywords.Add("int",    TokType.Int);          
                            __keywords.Add("long",   TokType.Long);         
                            __keywords.Add("new",    TokType.New);          
                            __keywords.Add("null",   TokType.Null);         
                            __keywords.Add("object", TokType.Object);       
                            __keywords.Add("sbyte",  TokType.SByte);        
                            __keywords.Add("short",  TokType.Short);        
                            __keywords.Add("sizeof", TokType.SizeOf);       
                            __keywords.Add("string", TokType.StringType);   
                            __keywords.Add("this",   TokType.This);         
                            __keywords.Add("true",   TokType.True);         
                            __keywords.Add("typeof", TokType.TypeOf);       
                            __keywords.Add("uint",   TokType.Uint);         
                            __keywords.Add("ulong",  TokType.Ulong);        
                            __keywords.Add("ushort", TokType.UShort);       
                            __keywords.Add("void",   TokType.Void);         
                        }
                    }
                }

                return __keywords;
            }
        }

        // This method reads an identifier or reserved keyword starting at the current
        //  position and advances the input pointer past it.  It returns true if it was an
        //  identifier and false if the current character cannot start one; the output
        //  parameter is the identifier it found.
        private bool PeekIdentifierOrKeyword(out string identifier)
        {
            // upper is the last valid index, and the part loop below stops there.
            StringBuilder sb = new StringBuilder();
            int upper = this.m_exp.Length - 1;

            char ch = this.m_exp[this.m_curPos];

            // As per the C# spec an identifier can be:
            // identifier-start-character: 
            //   letter-character
            //   _  (the underscore character U+005F)
            //identifier-part-character:
            //   letter-character
            //   decimal-digit-character
            //   connecting-character
            //   combining-character
            //   formatting-character
            UnicodeCategory category = char.GetUnicodeCategory(ch);
            // The first character must be an underscore or fall in a letter category, so digits,
            // marks and other connectors cannot start an identifier. The underscore is tested on
            // its own because its category, ConnectorPunctuation, is accepted only for later
            // characters.
            if (ch == '_'
                || category == UnicodeCategory.UppercaseLetter
                || category == UnicodeCategory.LowercaseLetter
                || category == UnicodeCategory.TitlecaseLetter
                || category == UnicodeCategory.ModifierLetter
                || category == UnicodeCategory.OtherLetter
                || category == UnicodeCategory.LetterNumber)
            {
                sb.Append(ch);
                this.m_curPos ++;
            }
            else
            {
                this.SetError ("Invalid identifier start character");
                identifier = string.Empty;
                return false;
            }
        
            bool done = false;
            // Consumes characters until one falls outside the allowed categories, leaving the
            // position on it. For "ab+c" this returns "ab" with the position on '+'.
            while (this.m_curPos <= upper)
            {
                ch = this.m_exp[this.m_curPos];
                category = char.GetUnicodeCategory(ch);

                switch (category)
                {
                    case UnicodeCategory.UppercaseLetter:
                    case UnicodeCategory.LowercaseLetter:
                    case UnicodeCategory.TitlecaseLetter:
                    case UnicodeCategory.ModifierLetter:
                    case UnicodeCategory.OtherLetter:
                    case UnicodeCategory.NonSpacingMark:
                    case UnicodeCategory.SpacingCombiningMark:
                    case UnicodeCategory.DecimalDigitNumber:
                    case UnicodeCategory.LetterNumber:
                    case UnicodeCategory.Format:
                    case UnicodeCategory.ConnectorPunctuation:
                        sb.Append(ch);
                        this.m_curPos ++;
                        break;
                    default:
                        done = true;
                        break;
                }

                if (done)
                    break;
            }
            identifier = sb.ToString();
            return true;
        }

        /// <summary>
        /// Called with the position on a digit, or on a period followed by a digit. It splits the
        /// literal into integer, fraction and exponent parts, then uses the suffix character to
        /// pick the value type stored in m_tokenValue.
        /// </summary>
        private TokType GetNumericToken()
        {
            char curChar = this.m_exp[this.m_curPos];
            int lastCharIndex = this.m_exp.Length - 1;

            // A leading 0x or 0X skips the two prefix characters and switches to hexadecimal
            // scanning.
            if (curChar == '0' && this.m_curPos != lastCharIndex)
            {
                char lookAhead = this.m_exp[this.m_curPos+1];
                switch (lookAhead)
                {
                    case 'x':
                    case 'X':
                        this.m_curPos += 2;
                        return GetHexIntegerLiteralToken(); 
                }                
            }

            // sdec holds the integer digits, sfrac the digits after the point, and sexp the
            // exponent including its 'e' and any sign. A part that never appears stays null, and
            // the parts are later joined back together for parsing.
            bool isReal = false;
            string sdec = null;
            string sfrac=null;
            string sexp=null;

            // Check whether fractional or not
            if (curChar == '.')
                isReal = true;
            else
            {
                // This is the first scenario - no leading '.' so loop until we hit a non decimal
                //  digit and then decide what to do
                StringBuilder sb2 = new StringBuilder();
                // When the digits run to the end of the input, the loop breaks with curChar still
                // on the last digit. That matches none of the later tests, so the default branch
                // handles the number.
                while (char.IsDigit(curChar))
                {
                    sb2.Append(curChar);
                    this.m_curPos ++;
                    if (this.m_curPos > lastCharIndex) break;
                    curChar = this.m_exp[this.m_curPos];
                }
                sdec = sb2.ToString();
            }

            // Check for decimal point and adjacent digits - 2 cases - .5 or 123.456
            if (curChar == '.')
            {
                this.m_curPos ++;
                if (this.m_curPos > lastCharIndex)
                    isReal = true;
                else
                {
                    curChar = this.m_exp[this.m_curPos];
                    isReal = true;

                    // This will either be the fraction of .5 or the decimal after 123 - just parse it as digits
                    StringBuilder sb2 = new StringBuilder();
                    while (char.IsDigit(curChar))
                    {
                        sb2.Append(curChar);
                        this.m_curPos ++;
                        if (this.m_curPos > lastCharIndex) break;
                        curChar = this.m_exp[this.m_curPos];
                    }
                    sfrac = sb2.ToString();
                }
            }

            // Check for scientific notation e.g. 1e23
            if (curChar == 'e' || curChar == 'E')
            {
                isReal = true;
                StringBuilder sb2 = new StringBuilder();
                sb2.Append(curChar);

                this.m_curPos ++;
                if (this.m_curPos > lastCharIndex)
                {
                    SetError ("Expecting exponent in number definition");
                    return TokType.Error;
                }
                curChar = this.m_exp[this.m_curPos];

                // If plus or minus than just append this and keep on going
                if (curChar == '+' || curChar == '-')
                {
                    sb2.Append(curChar);
                    this.m_curPos ++;
                }

                if (this.m_curPos > lastCharIndex)
                {
                    SetError ("Expecting exponent in number definition");
                    return TokType.Error;
                }
                curChar = this.m_exp[this.m_curPos];            

                while (char.IsDigit(curChar))
                {
                    sb2.Append(curChar);
                    this.m_curPos ++;
                    if (this.m_curPos > lastCharIndex) break;
                    curChar = this.m_exp[this.m_curPos];
                }
                sexp = sb2.ToString();
            }


            // The character after the number selects its type; any other character is left unread
            // for the next token.
            switch (curChar)
            {
                // An unsigned suffix is refused on reals. A following 'l' or 'L' forces a ulong; a
                // plain 'u' gives a uint when the value fits and otherwise a ulong, so 5000000000u
                // becomes a ulong. ulong.Parse throws for values too large for it.
                case 'u':
                case 'U':
                    if (isReal)
                    {
                        SetError ("Incorrect suffix for a real number");
                        return TokType.Error;
                    }
                    // Eat the next character and see if peek 1 is 'l' or 'L'
                    if (this.m_curPos != lastCharIndex)
                    {
                        curChar = this.m_exp[this.m_curPos+1];
                        if (curChar == 'l' || curChar == 'L')
                        {
                            this.m_curPos +=2;
                            ulong tmp = ulong.Parse(sdec);
					        this.m_tokenValue = tmp;
                            return TokType.Integer;
                        }
                    }

                    this.m_curPos ++;
                    ulong tmp2 = ulong.Parse(sdec);
                    if (tmp2 > uint.MaxValue)
                        this.m_tokenValue = tmp2;
                    else
                        this.m_tokenValue  = (uint)(tmp2 & uint.MaxValue);  // Not sure why we cast to uint but matches bc2
                    return TokType.Integer;
                // Both 'L' and 'LL' produce a ulong value; the second letter is only consumed.
                case 'l':
                case 'L':
                    if (isReal)
                    {
                        SetError ("Incorrect suffix for a real number");
                        return TokType.Error;
                    }
                    // Eat the next character and see if peek 1 is 'l' or 'L'
                    if (this.m_curPos != lastCharIndex)
                    {
                        curChar = this.m_exp[this.m_curPos+1];
                        if (curChar == 'l' || curChar == 'L')
                        {
                            this.m_curPos +=2;
                            ulong tmp = ulong.Parse(sdec);
					        this.m_tokenValue = tmp;
                            return TokType.Integer;
                        }
                    }
                    this.m_curPos ++;
                    ulong tmp3 = ulong.Parse(sdec);
                    this.m_tokenValue = tmp3 ;
                    return TokType.Integer;
                // The joined parts are parsed with the invariant culture, so "1.5f" gives the
                // float 1.5 whatever the current culture is. A parse failure returns Error with no
                // message recorded.
                case 'f':
                case 'F':
                    // Parsing uses the invariant culture, so '.' is always the decimal separator.
                    string stmp = sdec ?? "";
                    if ( sfrac != null) stmp += "." + sfrac;
                    if ( sexp != null ) stmp += sexp;
                    this.m_curPos ++;
                    float ftmp;
                    if (!float.TryParse(stmp, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out ftmp))
                        return TokType.Error;
                    this.m_tokenValue = ftmp;
                    return TokType.Real;
                // Same as the float case but yields a double.
                case 'd':
                case 'D':
                    stmp = sdec ?? "";
                    if ( sfrac != null) stmp += "." + sfrac;
                    if ( sexp != null ) stmp += sexp;
                    this.m_curPos ++;
                    double dtmp;
                    if (!double.TryParse(stmp, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dtmp))
                        return TokType.Error;
                    this.m_tokenValue = dtmp;
                    return TokType.Real;
                // Decimal literals may not carry an exponent; "1.5m" gives the decimal 1.5, which
                // is still reported as a Real token.
                case 'm':
                case 'M':
                    stmp = sdec ?? "";
                    if ( sfrac != null) stmp += "." + sfrac;
                    if ( sexp != null ) 
                    {
                        SetError ("Exponent not allowed in decimal definition");
                        return TokType.Error;
                    }
                    this.m_curPos ++;
                    decimal dectmp;
                    if (!decimal.TryParse(stmp, NumberStyles.Number, CultureInfo.InvariantCulture, out dectmp))
                        return TokType.Error;
                    this.m_tokenValue = dectmp;
                    return TokType.Real;
                // An unsuffixed real becomes a double through double.Parse, which throws rather
                // than returning Error if the text does not parse, for example "1e" with no
                // exponent digits.
                default:
                    if (isReal)
                    {
                        // Defaults to reals are doubles
                        stmp = sdec ?? "";
                        if ( sfrac != null) stmp += "." + sfrac;
                        if ( sexp != null ) stmp += sexp;
                        this.m_tokenValue = double.Parse(stmp, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
                        return TokType.Real;
                    }
                    
                    // Defaults to first the int and if we can't stuff it in we go with successively
                    //  larger values.
                    int tmpVal;  
                    // Unsuffixed integers take the smallest type that holds them, in the order
                    // int, long, ulong. For example, 3000000000 is above int.MaxValue (2147483647)
                    // and becomes a long. Values beyond ulong return Error.
                    if (int.TryParse(sdec, out tmpVal))
                        this.m_tokenValue = tmpVal;
                    else
                    {
                        long tmpVal2;  
                        if (long.TryParse(sdec, out tmpVal2))
                            this.m_tokenValue = tmpVal2;
                        else
                        {
                            ulong tmpVal3;  
                            if (ulong.TryParse(sdec, out tmpVal3))
                                this.m_tokenValue = tmpVal3;
                            else
                                return TokType.Error;
                        }
                    }


                    return TokType.Integer;
            }
        }

        /// <summary>
        /// Starts just past the 0x prefix and collects up to 63 hex digit values into nums. The
        /// digit count then decides the value's type: byte, short, or int.
        /// </summary>
        private TokType GetHexIntegerLiteralToken()
        {
            int lastCharIndex = this.m_exp.Length - 1;
            int[] nums = new int[64];
            int count = 0;
            
            // Stops at the first character that is not a hex digit, leaving the position on it. It
            // also stops once 64 digits have been collected, which the check below rejects.
            while (this.m_curPos <= lastCharIndex && count < 64)
            {
                char ch = this.m_exp[this.m_curPos];
                if (ch >= '0' && ch <= '9')
                    nums[count++] = ch - '0';
                else if (ch >= 'a' && ch <= 'f')
                    nums[count++] = ch - 'a' + 10;
                else if (ch >= 'A' && ch <= 'F')
                    nums[count++] = ch - 'A' + 10;
                else
                    break;
                this.m_curPos ++;
            }

            if (count == 64)
            {
                SetError ("Hexadecimal number too large");
                return TokType.Error;
            }

            if (count == 0)
            {
                SetError ("Expecting hexadecimal number");
                return TokType.Error;
            }

            // One or two digits give a byte. For example, 0xFF gives (15 << 4) | 15 = 255.
            if (count <= 2)
            {
                byte sbyte1;
                if (count == 1)
                    sbyte1 = (byte)nums[0];
                else
                    sbyte1 = (byte)(( (byte)nums[0] << 4) | (byte)nums[1]);
                this.m_tokenValue = sbyte1;
                return TokType.Integer;
            }
            else if (count <= 4)
            {
                // For three or four digits, a leading digit of 7 or less keeps the value within
                // short range (0x7FFF = 32767). A larger leading digit gives an int, so 0x8000 is
                // 32768 rather than a negative short.
                if (nums[0] <= 7)
                {
                    short si1 = 0;
                    for (int i = 0; i < count; i++)
                        si1 = (short)(((ushort)(si1 << 4)) | (ushort)nums[i]);
                    this.m_tokenValue = si1;
                    return TokType.Integer;
                }
                else
                {
                    int i1 = 0;
                    for (int i = 0; i < count; i++)
                        i1 = ((i1) << 4) | nums[i];
                    this.m_tokenValue = i1;
                    return TokType.Integer;
                }
            }
            else if (count <= 8)
            {
                // Five to eight digits fill up to 32 bits of an int. Eight digits with a high
                // first digit set the sign bit, so 0xFFFFFFFF yields -1.
                int i1 = 0;
                for (int i = 0; i < count; i++)
                    i1 = (i1 << 4) | nums[i];
                this.m_tokenValue = i1;
                return TokType.Integer;
            }

            // Nine to 63 digits throw an exception instead of returning an Error token.
            throw new Exception (Resources.DDLexerException1);
        }

        #endregion

        #region Lexer Methods

        /// <summary>
        /// Returns the decoded text of the last string, character or identifier token, or null
        /// after other tokens.
        /// </summary>
        public string GetTokenStr()
        {
            return this.m_tokenStr; 
        }

        /// <summary>
        /// Looks one token ahead by saving and restoring only the position. The token text, value
        /// and error message are left as GetToken set them for the peeked token.
        /// </summary>
        public TokType Peek()
        {
            int saveStack = this.m_curPos;
            TokType t = GetToken();
            this.m_curPos = saveStack;
            return t;
        }

        /// <summary>
        /// Records the message for the current token; GetToken clears it at the start of every
        /// call.
        /// </summary>
        private void SetError(string message)
        {
            this.m_errorStr = message;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Text of the last string, character or identifier token.
        /// </summary>
        private string m_tokenStr;
        /// <summary>
        /// Typed value of the last numeric or @-string token.
        /// </summary>
        private object m_tokenValue;
        private string m_exp;
        /// <summary>
        /// Index of the next unread character in m_exp.
        /// </summary>
        private int m_curPos;
        private string m_errorStr;

        #endregion

        /// <summary>
        /// The kinds of token GetToken can return. Eof marks the end of input and Error marks
        /// malformed input, with a message recorded through SetError.
        /// </summary>
        public enum TokType
        {
			Question, Colon, OrCond, Or, Xor, And, AndCond, EQCond, NoteQ, Less, 
			LessEQ, Greater, GreaterEQ, Is, As, ShiftLeft, ShiftRight, Plus, Minus, Multiply, 
			Divide, Mod, OpenParen, CloseParen, OpenBracket, CloseBracket, Complement, Period, 
			Not, True, False, Null, Integer, Real, String, Character, Identifier, SizeOf, 
			TypeOf, This, New, Void, Comma, Bool, Byte, Char, Decimal, Double, Float, Int, 
			Long, Object, SByte, Short, StringType, Uint, Ulong, UShort, Eof, Error
		};
    }
}
