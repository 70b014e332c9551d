using System.Collections.Generic;

namespace Valtatia.FormulaEval
{
    /// <summary>
    /// Shunting-yard conversion; the tokens must already be split into functions, operators
    /// (including parentheses and commas) and operands.
    /// </summary>
    internal abstract class RpnConverter
    {
        private RpnConverter()
        {
        }

        /// <summary>
        /// Attempts to convert the given regular token list into an equivalent Reverse-Polish-Notation token list
        /// </summary>
        /// <param name="lstTokens">Regular Infix notation tokens</param>
        public static List<RpnToken> ConvertToRpn(List<RpnToken> lstTokens)
        {
            List<RpnToken> lstOutQueue = new List<RpnToken>();
            Stack<RpnToken> stkOpStack = new Stack<RpnToken>();

            // Simply read over the list of tokens from left to right
            foreach (RpnToken t in lstTokens)
            {
                // The function token stays on the stack until its closing parenthesis, which is
                // then emitted after the arguments.
                if (t.TokenType == RpnTokenType.TokenFunction)
                {
                    // If the token is a function push it onto the stack
                    stkOpStack.Push(t);
                }
                else if (t.TokenType == RpnTokenType.TokenOperator && t.Value == ",")
                {
                    // A comma flushes the operators of the current argument down to the enclosing
                    // "(" or function token, and the comma itself is dropped.
                    while (!((stkOpStack.Count == 0)) && stkOpStack.Peek().Value != "(" && stkOpStack.Peek().TokenType != RpnTokenType.TokenFunction)
                        lstOutQueue.Add(stkOpStack.Pop());
                }
                else if (t.TokenType != RpnTokenType.TokenOperator && t.Value != "(" && t.Value != ")")
                {
                    // If the token is an operand, add it to the output queue
                    lstOutQueue.Add(t);
                }
                else if (t.TokenType == RpnTokenType.TokenOperator && t.Value == "(")
                {
                    // If the token is a left parentheses push it onto the stack
                    stkOpStack.Push(t);
                }
                else if (t.TokenType == RpnTokenType.TokenOperator && t.Value == ")")
                {
                    // If the token is a right parentheses
                    while (!((stkOpStack.Count == 0)) && stkOpStack.Peek().Value != "(" && stkOpStack.Peek().TokenType != RpnTokenType.TokenFunction && stkOpStack.Peek().Value != ",")
                        lstOutQueue.Add(stkOpStack.Pop());

                    // If there is a function on top of the stack, pop it into the queue
                    if (stkOpStack.Peek().TokenType == RpnTokenType.TokenFunction)
                    {
                        // Assumes the stack is not empty; an unmatched ")" makes Peek throw
                        // InvalidOperationException. The "(" that opened the call is expected to
                        // come right after the function token and to be consumed here together
                        // with it.
                        lstOutQueue.Add(stkOpStack.Pop());

                        // Otherwise, discard the left parentheses from the top of the stack
                    }
                    else
                    {
                        // Discards the matching "(" without writing it to the output.
                        stkOpStack.Pop();
                    }
                }
                else if (t.TokenType == RpnTokenType.TokenOperator)
                {
                    // If the token is an operator
                    if (stkOpStack.Count == 0)
                    {
                        // Stack is empty, so push it on the stack
                        stkOpStack.Push(t);
                    }
                    // If there is anything other than a left-paren on the stack
                    else if (GetOpPrecedence(t.Value) > GetOpPrecedence(stkOpStack.Peek().Value))
                    {
                        // Push it onto the stack; Current operator has higher precedence
                        stkOpStack.Push(t);
                    }
                    else
                    {
                        // Pop operators from the stack to the output queue until you find
                        // an operator that has less precendence than the current operator
                        while (!((stkOpStack.Count == 0)) && GetOpPrecedence(t.Value) <= GetOpPrecedence(stkOpStack.Peek().Value) && stkOpStack.Peek().Value != "(" && !stkOpStack.Peek().Value.EndsWith("()"))
                        {
                            // Equal precedence pops first, so operators are left-associative: 2 ^
                            // 3 ^ 2 is evaluated as (2 ^ 3) ^ 2 = 64.
                            lstOutQueue.Add(stkOpStack.Pop());
                        }
                        stkOpStack.Push(t);
                    }
                }
            }

            // We've read to the end of the expression
            while (!(stkOpStack.Count == 0))
            {
                // Drain the tokens off the StkOpStack
                lstOutQueue.Add(stkOpStack.Pop());
            }

            // Any unmatched "(" left on the stack is drained into the output as well.
            return lstOutQueue;
        }

        /// <summary>
        /// Gets a numeric operator weight for the passed operator
        /// </summary>
        /// <param name="strOperator">The operator to get priority for</param>
        private static int GetOpPrecedence(string strOperator)
        {
            // Define supported operators and their precedence values
            char[] achrSupportedOperators = {
		'+',
		'-',
		'*',
		'/',
		'^'
	    };
            // The two arrays are parallel: index i of this array gives the priority of the
            // operator at index i, so + and - share 0, * and / share 1, and ^ has 2.
            int[] achrSupportedOperatorPriority = {
		0,
		0,
		1,
		1,
		2
	    };

            // Map op to priority
            for (int i = 0; i <= achrSupportedOperators.Length - 1; i++)
            {
                // Binary comparison of the one-character operator string with the token value.
                if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(achrSupportedOperators[i]), strOperator, false) == 0)
                    return achrSupportedOperatorPriority[i];
            }

            // Failed to locate priority for operator
            return -1;
        }
    }
}
