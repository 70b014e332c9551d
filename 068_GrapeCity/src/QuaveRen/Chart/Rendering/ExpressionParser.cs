/*
 * Parses an expression string into a tree of SeriesNode objects by recursive descent over tokens
 * from an ExpressionParser2 lexer. Parse creates the lexer, reads the first token, and hands
 * control to ParseExpression; that method and every Parse* method below it builds its own node,
 * checks the current token's kind, consumes tokens through Expect and hangs the node under its
 * caller's node. Optional rules attach their node only when it received children, so rules that
 * match nothing leave no empty nodes. Syntax errors throw GraphXmlException wrapping a ParseError
 * that usually names the offending token.
 */
using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class ExpressionParser
	{
		/// <summary>
		/// Shared by every method: Result is the current token, and Expect or Parse advance it, so
		/// no other method may run before Parse has set it.
		/// </summary>
		private ExpressionParser2 lexer;

		public ExpressionParser()
		{
		}

		/// <summary>
		/// Optional rule: picks access, range or group by the current kind, and when none matches
		/// it consumes nothing and adds no node.
		/// </summary>
		private void ParseSuffix(SeriesNode parent)
		{
			SeriesNode node = new SeriesNode(StringTable.GetString(51563), null);
			string str = this.CurrentKind();
			bool flag = str == StringTable.GetString(51579);
			if (!flag)
			{
				bool flag2 = str == StringTable.GetString(51583);
				if (!flag2)
				{
					bool flag3 = str == StringTable.GetString(51845);
					if (flag3)
					{
						this.ParseGroup(node);
					}
				}
				else
				{
					this.ParseRange(node);
				}
			}
			else
			{
				this.ParseAccess(node);
			}
			bool flag4 = node.Children.Count > 0;
			if (flag4)
			{
				parent.Children.Add(node);
			}
		}

		/// <summary>
		/// Chains suffixes, because after consuming its two tokens it calls ParseSuffix again, so
		/// each further suffix nests one level deeper inside this node.
		/// </summary>
		private void ParseAccess(SeriesNode parent)
		{
			SeriesNode node = new SeriesNode(StringTable.GetString(51854), null);
			string text = null;
			bool flag = this.CurrentKind() != StringTable.GetString(51864);
			if (flag)
			{
				throw new GraphXmlException(new ParseError
				{
					Culprit = this.lexer.Result,
					Message = StringTable.GetString(51879)
				});
			}
			this.Expect(StringTable.GetString(51864));
			node.Children.Add(new SeriesNode(StringTable.GetString(51864), StringTable.GetString(51868)));
			// The text is read before Expect because Expect advances the lexer, after which the
			// current token is the next one.
			text = this.CurrentText();
			this.Expect(StringTable.GetString(51874));
			node.Children.Add(new SeriesNode(StringTable.GetString(51874), text));
			this.ParseSuffix(node);
			parent.Children.Add(node);
		}

		/// <summary>
		/// Never returns normally, yet callers still use throw directly in most places, so the
		/// compiler's reachability checks see only those.
		/// </summary>
		private void Fail(ParseError error)
		{
			throw new GraphXmlException(error);
		}

		/// <summary>
		/// Requires the current kind to be one of seven starting kinds, then reads one term
		/// followed by any run of operator-term pairs.
		/// </summary>
		private void ParseOperand(SeriesNode parent)
		{
			SeriesNode node = new SeriesNode(StringTable.GetString(51903), null);
			string kind = this.CurrentKind();
			bool flag = kind == StringTable.GetString(51908)
				|| kind == StringTable.GetString(51935)
				|| kind == StringTable.GetString(51945)
				|| kind == StringTable.GetString(51913)
				|| kind == StringTable.GetString(51922)
				|| kind == StringTable.GetString(51925)
				|| kind == StringTable.GetString(51941);
			if (!flag)
			{
				throw new GraphXmlException(new ParseError
				{
					Culprit = this.lexer.Result,
					Message = StringTable.GetString(51959)
				});
			}
			this.ParseTerm(node);
			this.ParseOperatorTail(node);
			parent.Children.Add(node);
		}

		/// <summary>
		/// The opening kind is mandatory and the closing kind is demanded by Expect, while the
		/// arguments between them may be absent.
		/// </summary>
		private void ParseGroup(SeriesNode parent)
		{
			SeriesNode node = new SeriesNode(StringTable.GetString(51722), null);
			bool flag = this.CurrentKind() == StringTable.GetString(51732);
			if (flag)
			{
				this.Expect(StringTable.GetString(51732));
				node.Children.Add(new SeriesNode(StringTable.GetString(51732), StringTable.GetString(51741)));
			}
			else
			{
				throw new GraphXmlException(new ParseError
				{
					Culprit = this.lexer.Result,
					Message = StringTable.GetString(51754)
				});
			}
			this.ParseArguments(node);
			this.Expect(StringTable.GetString(51747));
			node.Children.Add(new SeriesNode(StringTable.GetString(51747), StringTable.GetString(51748)));
			parent.Children.Add(node);
		}

		/// <summary>
		/// Returns string.Empty rather than null when the lexer holds no token, so callers can
		/// compare kinds without a null check.
		/// </summary>
		private string CurrentKind()
		{
			bool flag = this.lexer.Result != null;
			string result;
			if (flag)
			{
				result = this.lexer.Result.Kind;
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}

		/// <summary>
		/// Builds three children in order: the opening leaf, a leaf holding the captured text of
		/// the second token, and the closing leaf.
		/// </summary>
		private void ParseRange(SeriesNode parent)
		{
			SeriesNode node = new SeriesNode(StringTable.GetString(51778), null);
			bool flag = this.CurrentKind() == StringTable.GetString(51795);
			if (flag)
			{
				this.Expect(StringTable.GetString(51795));
				node.Children.Add(new SeriesNode(StringTable.GetString(51795), StringTable.GetString(51801)));
				string text = null;
				text = this.CurrentText();
				this.Expect(StringTable.GetString(51807));
				node.Children.Add(new SeriesNode(StringTable.GetString(51807), text));
			}
			else
			{
				throw new GraphXmlException(new ParseError
				{
					Culprit = this.lexer.Result,
					Message = StringTable.GetString(51825)
				});
			}
			this.Expect(StringTable.GetString(51813));
			node.Children.Add(new SeriesNode(StringTable.GetString(51813), StringTable.GetString(51827)));
			parent.Children.Add(node);
		}

		/// <summary>
		/// Consumes the current token only if its kind matches, otherwise throws; when the lexer is
		/// finished with no token left, the error has no culprit and names the expected kind.
		/// </summary>
		private void Expect(string expected)
		{
			bool flag = this.lexer.IsFinished && this.lexer.Result == null;
			if (flag)
			{
				this.Fail(new ParseError
				{
					Culprit = null,
					Message = StringTable.GetString(52104) + expected + StringTable.GetString(52135)
				});
			}
			else
			{
				// Unlike the == checks elsewhere, this comparison ignores case under the invariant
				// culture.
				bool flag2 = string.Equals(this.CurrentKind(), expected, StringComparison.InvariantCultureIgnoreCase);
				if (flag2)
				{
					this.lexer.ParseNext();
				}
				else
				{
					this.Fail(new ParseError
					{
						Culprit = this.lexer.Result,
						Message = expected + StringTable.GetString(52140) + this.lexer.Result.Position.ToString(CultureInfo.CurrentCulture)
					});
				}
			}
		}

		/// <summary>
		/// Right-recursive: for three operands joined by this separator, the tail node holds the
		/// separator, the second operand and a nested tail holding the third, so depth grows with
		/// each repetition.
		/// </summary>
		private void ParseExpressionTail(SeriesNode parent)
		{
			SeriesNode node = new SeriesNode(StringTable.GetString(52168), null);
			bool flag = this.CurrentKind() == StringTable.GetString(52191);
			if (flag)
			{
				this.Expect(StringTable.GetString(52191));
				node.Children.Add(new SeriesNode(StringTable.GetString(52191), StringTable.GetString(52193)));
				this.ParseOperand(node);
				this.ParseExpressionTail(node);
			}
			bool flag2 = node.Children.Count > 0;
			if (flag2)
			{
				parent.Children.Add(node);
			}
		}

		/// <summary>
		/// Same right-recursive shape as ParseExpressionTail but for argument lists, so n extra
		/// arguments give n nested tail nodes.
		/// </summary>
		private void ParseListTail(SeriesNode parent)
		{
			SeriesNode node = new SeriesNode(StringTable.GetString(52199), null);
			bool flag = this.CurrentKind() == StringTable.GetString(52211);
			if (flag)
			{
				this.Expect(StringTable.GetString(52211));
				node.Children.Add(new SeriesNode(StringTable.GetString(52211), StringTable.GetString(52213)));
				this.ParseOperand(node);
				this.ParseListTail(node);
			}
			bool flag2 = node.Children.Count > 0;
			if (flag2)
			{
				parent.Children.Add(node);
			}
		}

		/// <summary>
		/// Loops by recursion over operator-term pairs after the first term of an operand; a
		/// current kind outside its four kinds ends the chain without consuming anything.
		/// </summary>
		private void ParseOperatorTail(SeriesNode parent)
		{
			SeriesNode node = new SeriesNode(StringTable.GetString(52219), null);
			string kind = this.CurrentKind();
			bool flag = kind == StringTable.GetString(51968)
				|| kind == StringTable.GetString(51979)
				|| kind == StringTable.GetString(51981)
				|| kind == StringTable.GetString(51988);
			if (flag)
			{
				this.ParseOperator(node);
				this.ParseTerm(node);
				this.ParseOperatorTail(node);
			}
			bool flag2 = node.Children.Count > 0;
			if (flag2)
			{
				parent.Children.Add(node);
			}
		}

		/// <summary>
		/// Two kinds go through ParseSign; the other two each become a single leaf, and any other
		/// kind throws.
		/// </summary>
		private void ParseOperator(SeriesNode parent)
		{
			SeriesNode node = new SeriesNode(StringTable.GetString(51998), null);
			string kind = this.CurrentKind();
			bool flag = kind == StringTable.GetString(52003) || kind == StringTable.GetString(52006);
			if (flag)
			{
				this.ParseSign(node);
			}
			else
			{
				bool flag2 = kind == StringTable.GetString(52008);
				if (flag2)
				{
					this.Expect(StringTable.GetString(52008));
					node.Children.Add(new SeriesNode(StringTable.GetString(52008), StringTable.GetString(52025)));
				}
				else
				{
					bool flag3 = kind == StringTable.GetString(52023);
					if (flag3)
					{
						this.Expect(StringTable.GetString(52023));
						node.Children.Add(new SeriesNode(StringTable.GetString(52008), StringTable.GetString(52031)));
					}
					else
					{
						throw new GraphXmlException(new ParseError
						{
							Culprit = this.lexer.Result,
							Message = StringTable.GetString(52029)
						});
					}
				}
			}
			parent.Children.Add(node);
		}

		/// <summary>
		/// Optional: an empty list adds no Arguments node, so a group's node then holds only its
		/// opening and closing leaves.
		/// </summary>
		private void ParseArguments(SeriesNode parent)
		{
			SeriesNode node = new SeriesNode(StringTable.GetString(52040), null);
			string kind = this.CurrentKind();
			bool flag = kind == StringTable.GetString(52052)
				|| kind == StringTable.GetString(52079)
				|| kind == StringTable.GetString(52089)
				|| kind == StringTable.GetString(52057)
				|| kind == StringTable.GetString(52066)
				|| kind == StringTable.GetString(52069)
				|| kind == StringTable.GetString(52085);
			if (flag)
			{
				this.ParseOperand(node);
				this.ParseListTail(node);
			}
			bool flag2 = node.Children.Count > 0;
			if (flag2)
			{
				parent.Children.Add(node);
			}
		}

		/// <summary>
		/// Entry point: calling it again discards the previous lexer and starts a new tree.
		/// </summary>
		public SeriesNode Parse(string expression)
		{
			this.lexer = new ExpressionParser2(expression);
			// Reads the first token so CurrentKind and CurrentText see it before any rule runs.
			this.lexer.ParseNext();
			SeriesNode result = this.ParseExpression();
			// Anything left after the expression, even a valid token, is an error whose message
			// quotes that token's text.
			bool flag = this.lexer.IsFinished && this.lexer.Result == null;
			if (!flag)
			{
				this.Fail(new ParseError
				{
					Culprit = this.lexer.Result,
					Message = StringTable.GetString(52359) + this.lexer.Result.Text + StringTable.GetString(52372)
				});
			}
			return result;
		}

		/// <summary>
		/// Creates the root node, demands one of seven starting kinds, then reads an operand
		/// followed by any separator-operand pairs.
		/// </summary>
		private SeriesNode ParseExpression()
		{
			SeriesNode root = new SeriesNode(StringTable.GetString(52378), null);
			string kind = this.CurrentKind();
			bool flag = kind == StringTable.GetString(52385)
				|| kind == StringTable.GetString(52404)
				|| kind == StringTable.GetString(52422)
				|| kind == StringTable.GetString(52390)
				|| kind == StringTable.GetString(52399)
				|| kind == StringTable.GetString(52402)
				|| kind == StringTable.GetString(52418);
			if (!flag)
			{
				throw new GraphXmlException(new ParseError
				{
					Culprit = this.lexer.Result,
					Message = StringTable.GetString(52428)
				});
			}
			this.ParseOperand(root);
			this.ParseExpressionTail(root);
			return root;
		}

		/// <summary>
		/// Accepts exactly one of two kinds as a single leaf and throws on anything else.
		/// </summary>
		private void ParseSign(SeriesNode parent)
		{
			SeriesNode node = new SeriesNode(StringTable.GetString(52449), null);
			string kind = this.CurrentKind();
			bool flag = kind != StringTable.GetString(52452);
			if (!flag)
			{
				this.Expect(StringTable.GetString(52452));
				node.Children.Add(new SeriesNode(StringTable.GetString(52452), StringTable.GetString(52465)));
			}
			else
			{
				bool flag2 = kind != StringTable.GetString(52463);
				if (flag2)
				{
					throw new GraphXmlException(new ParseError
					{
						Culprit = this.lexer.Result,
						Message = StringTable.GetString(52469)
					});
				}
				this.Expect(StringTable.GetString(52463));
				node.Children.Add(new SeriesNode(StringTable.GetString(52463), StringTable.GetString(52471)));
			}
			parent.Children.Add(node);
		}

		/// <summary>
		/// Dispatches on the current kind; every branch adds at least one child before this node is
		/// attached, and an unmatched kind throws.
		/// </summary>
		private void ParseTerm(SeriesNode parent)
		{
			SeriesNode node = new SeriesNode(StringTable.GetString(52230), null);
			// Captured up front because every branch calls Expect, which moves the lexer past this
			// token.
			string text = this.CurrentText();
			string kind = this.CurrentKind();
			if (kind == StringTable.GetString(52233))
			{
				this.Expect(StringTable.GetString(52233));
				node.Children.Add(new SeriesNode(StringTable.GetString(52233), text));
				this.ParseSuffix(node);
			}
			else if (kind == StringTable.GetString(52238))
			{
				this.Expect(StringTable.GetString(52238));
				node.Children.Add(new SeriesNode(StringTable.GetString(52238), StringTable.GetString(52276)));
				// A nested operand between an opening and a closing token, so nesting depth
				// follows the input's nesting.
				this.ParseOperand(node);
				this.Expect(StringTable.GetString(52282));
				node.Children.Add(new SeriesNode(StringTable.GetString(52282), StringTable.GetString(52291)));
			}
			else if (kind == StringTable.GetString(52247) || kind == StringTable.GetString(52250))
			{
				// Signs recurse into ParseTerm, so two signs in a row give a sign node and a term
				// node nested inside another term node.
				this.ParseSign(node);
				this.ParseTerm(node);
			}
			else if (kind == StringTable.GetString(52252))
			{
				this.Expect(StringTable.GetString(52252));
				// The token's text is stored wrapped on both sides with the same table string,
				// while the next two branches store the raw text.
				node.Children.Add(new SeriesNode(StringTable.GetString(52252), StringTable.GetString(52289) + text + StringTable.GetString(52289)));
			}
			else if (kind == StringTable.GetString(52266))
			{
				this.Expect(StringTable.GetString(52266));
				node.Children.Add(new SeriesNode(StringTable.GetString(52266), text));
			}
			else if (kind == StringTable.GetString(52270))
			{
				this.Expect(StringTable.GetString(52270));
				node.Children.Add(new SeriesNode(StringTable.GetString(52270), text));
			}
			else
			{
				throw new GraphXmlException(new ParseError
				{
					Culprit = this.lexer.Result,
					Message = StringTable.GetString(52295)
				});
			}
			parent.Children.Add(node);
		}

		/// <summary>
		/// Returns null, not an empty string, when there is no current token.
		/// </summary>
		private string CurrentText()
		{
			Token token = this.lexer.Result;
			bool flag = token != null;
			string result;
			if (flag)
			{
				result = token.Text;
			}
			else
			{
				result = null;
			}
			return result;
		}
	}
}
