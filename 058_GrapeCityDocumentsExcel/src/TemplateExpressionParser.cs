/*
 * Turns an infix arithmetic expression with +, -, *, / and parentheses into a list of postfix
 * tokens using an operator stack: operand characters gather into one token until an operator or
 * parenthesis ends it, operators wait on the stack until one of equal or higher priority arrives,
 * and leftovers are appended at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    internal class TemplateExpressionParser
    {
        private static readonly char[] Operators = { '+', '-', '*', '/' };

        public static List<string> ToPostfix(string expression)
        {
            var output = new List<string>();
            var operand = new StringBuilder();
            var operators = new Stack();
            for (int i = 0; i < expression.Length; i++)
            {
                var ch = expression[i];
                var isOperator = IsOperator(ch);
                // Rejects an operator or ')' as the first character and an operator or '(' as the
                // last.
                if ((i == 0 && (isOperator || ch == ')')) || (i == expression.Length - 1 && (isOperator || ch == '(')))
                {
                    throw new ArgumentException("Invalid template expression: " + expression);
                }
                switch (ch)
                {
                    // Spaces are dropped without ending the current operand, so "1 2+3" yields the
                    // tokens "12", "3", "+".
                    case ' ':
                        continue;
                    case '*':
                    case '+':
                    case '-':
                    case '/':
                    case '(':
                    case ')':
                        {
                            // flush the pending operand
                            if (operand.Length > 0)
                            {
                                output.Add(operand.ToString());
                                operand.Clear();
                            }

                            if (operators.Count == 0)
                            {
                                operators.Push(ch);
                                continue;
                            }

                            if (ch == '(')
                            {
                                operators.Push(ch);
                                continue;
                            }
                            // Pops operators to the output until the matching '(' which is
                            // discarded; running out of operators first means the ')' had no
                            // partner.
                            if (ch == ')')
                            {
                                char popped = (char)operators.Pop();
                                while (popped != '(')
                                {
                                    if (operators.Count == 0)
                                    {
                                        throw new ArgumentException("Invalid template expression: " + expression);
                                    }
                                    output.Add(popped.ToString());
                                    popped = (char)operators.Pop();
                                }
                                continue;
                            }

                            // Pops every operator of equal or higher priority before pushing,
                            // which makes same-level operators left-associative: "8-3-2" gives 8 3
                            // - 2 -, while "1+2*3" gives 1 2 3 * +.
                            while (operators.Count > 0)
                            {
                                var top = (char)operators.Peek();
                                if (ComparePriority(ch, top) > 0)
                                {
                                    operators.Push(ch);
                                    break;
                                }
                                top = (char)operators.Pop();
                                output.Add(top.ToString());
                            }
                            if (operators.Count == 0)
                            {
                                operators.Push(ch);
                            }
                            continue;
                        }
                    // Decimal points and commas belong to operands, so "3.5" stays one token.
                    case ',':
                    case '.':
                        {
                            operand.Append(ch);
                            continue;
                        }
                }
                operand.Append(ch);
            }
            if (operand.Length > 0)
            {
                output.Add(operand.ToString());
            }
            // Operators still on the stack are emitted last, the most recently pushed first.
            while (operators.Count > 0)
            {
                var remaining = (char)operators.Pop();
                output.Add(remaining.ToString());
            }
            return output;
        }

        public static bool IsOperator(char value)
        {
            char[] operators = Operators;
            for (int i = 0; i < operators.Length; i++)
            {
                if (value == operators[i]) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a positive result when current must be pushed above top, 0 or less when top must
        /// be popped first: '(' on top always yields 1, so an operator never pops past an open
        /// parenthesis; * or / over + or - yields 1; + or - over * or / yields -1; the same level
        /// yields 0.
        /// </summary>
        private static int ComparePriority(char current, char top)
        {
            int priority = -2;
            if (top == '(')
            {
                priority = 1;
            }
            else if (top == ')')
            {
                priority = -1;
            }
            else
            {
                switch (current)
                {
                    case '+':
                    case '-':
                        {
                            if (top == '+' || top == '-')
                            {
                                priority = 0;
                                break;
                            }
                            else
                            {
                                priority = -1;
                                break;
                            }
                        }
                    case '*':
                    case '/':
                        {
                            if (top == '+' || top == '-')
                            {
                                priority = 1;
                                break;
                            }
                            else
                            {
                                priority = 0;
                                break;
                            }
                        }
                }
            }
            return priority;
        }
    }
}
