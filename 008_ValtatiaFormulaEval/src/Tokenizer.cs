/*
 * Splits a formula string into a flat list of tokens, then records each function token's argument
 * count. Tokenize calls TakeNextToken repeatedly on one StringBuilder that each match shortens
 * from the front. It tells TakeNextToken whether the previous token was an operand, which decides
 * whether '-' is subtraction or a sign. TakeNextToken skips blanks and comments, then tries
 * decimals, integers, booleans, function names, variables, operators and finally quoted strings,
 * in that order. CountFunctionParams runs last, over the finished list.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic.CompilerServices;

#nullable disable
namespace Valtatia.FormulaEval;

internal abstract class Tokenizer
{
  /// <summary>
  /// The match includes the opening parenthesis, so it is consumed with the name and never becomes
  /// its own token; Groups[1] is the name alone.
  /// </summary>
  private static Regex ms_rExtractFunction = new Regex("^([A-Za-z][A-Za-z0-9_]*)\\(");
  private static Regex ms_rExtractVariable = new Regex("^([A-Za-z][A-Za-z0-9_]*)");
  private static Regex ms_rExtractOperator = new Regex("^([+\\-*/^(),])");
  private static Regex ms_rExtractConstBoolean = new Regex("^(true|false)");
  private static Regex ms_rExtractConstDecimal = new Regex("^(-{0,1}\\d+\\.\\d*([Ee\\d]-?\\d+)?)");
  private static Regex ms_rExtractConstInteger = new Regex("^(-{0,1}\\d+)");
  /// <summary>
  /// Characters the string-literal fallback in TakeNextToken keeps appending while outside quotes;
  /// only lowercase e is listed.
  /// </summary>
  private static List<char> ms_lstConstChars = new List<char>()
  {
    '0',
    '1',
    '2',
    '3',
    '4',
    '5',
    '6',
    '7',
    '8',
    '9',
    '.',
    '-',
    'e'
  };

  /// <summary>
  /// Abstract with a private constructor, so no outside code can create or derive from it; every
  /// member shown is static.
  /// </summary>
  private Tokenizer()
  {
  }

  public static List<RpnToken> Tokenize(string strFormula)
  {
    List<RpnToken> rpnTokenList = new List<RpnToken>();
    StringBuilder sbFormula = new StringBuilder(strFormula);
    while (sbFormula.Length != 0)
    {
      RpnToken rpnLast = rpnTokenList.Count > 0 ? rpnTokenList[rpnTokenList.Count - 1] : (RpnToken) null;
      // A constant, variable or ')' counts as an operand. In "a-1" the '-' follows a and becomes
      // an operator; in "a*-1" it follows '*', so "-1" is read as one constant.
      RpnToken rpnToken = Tokenizer.TakeNextToken(sbFormula, rpnLast != null && (rpnLast.TokenType == RpnTokenType.TokenConstant || rpnLast.TokenType == RpnTokenType.TokenVariable || rpnLast.Value == ")"));
      if (rpnToken != null)
        rpnTokenList.Add(rpnToken);
      else
        break;
    }
    Tokenizer.CountFunctionParams(rpnTokenList);
    return rpnTokenList;
  }

  /// <summary>
  /// Consumes one token from the front of sbFormula and returns it. Returns null when only
  /// whitespace or comments remain, or when nothing matches. After an operand (bAfterOperand) a '-'
  /// is the subtraction operator, not the sign of a number.
  /// </summary>
  public static RpnToken TakeNextToken(StringBuilder sbFormula, bool bAfterOperand = false)
  {
    Tokenizer.MoveToNextToken(sbFormula);
    RpnToken rpnToken;
    if (sbFormula.Length == 0)
    {
      rpnToken = (RpnToken) null;
    }
    else
    {
      string input = sbFormula.ToString();
      // Emptying the number input when '-' follows an operand makes both number patterns fail, so
      // the '-' reaches the operator pattern.
      string strNumber = bAfterOperand && input[0] == '-' ? string.Empty : input.ToLower();
      Match match1 = Tokenizer.ms_rExtractConstDecimal.Match(strNumber);
      if (match1.Success)
      {
        sbFormula.Remove(0, match1.Value.Length);
        // A decimal needs a '.' after its digits, so "2.5" ends here while "3" goes on to the
        // integer pattern.
        rpnToken = RpnToken.FromConst((object) decimal.Parse(match1.Value, NumberStyles.Float, CultureInfo.InvariantCulture));
      }
      else
      {
        // A leading '-' where no operand precedes is taken here as part of the number, because
        // constants are tried before operators. "-5" becomes one constant, not an operator and 5.
        Match match2 = Tokenizer.ms_rExtractConstInteger.Match(strNumber);
        if (match2.Success)
        {
          sbFormula.Remove(0, match2.Value.Length);
          rpnToken = RpnToken.FromConst((object) int.Parse(match2.Value));
        }
        else
        {
          // Tried before identifiers and matched case-insensitively, so "TRUE" becomes the
          // constant true.
          Match match3 = Tokenizer.ms_rExtractConstBoolean.Match(input.ToLower());
          if (match3.Success)
          {
            sbFormula.Remove(0, match3.Value.Length);
            rpnToken = RpnToken.FromConst((object) bool.Parse(match3.Value));
          }
          else
          {
            Match match4 = Tokenizer.ms_rExtractFunction.Match(input);
            if (match4.Success)
            {
              sbFormula.Remove(0, match4.Value.Length);
              rpnToken = new RpnToken(RpnTokenType.TokenFunction, match4.Groups[1].Value);
            }
            else
            {
              Match match5 = Tokenizer.ms_rExtractVariable.Match(input);
              if (match5.Success)
              {
                sbFormula.Remove(0, match5.Value.Length);
                rpnToken = new RpnToken(RpnTokenType.TokenVariable, match5.Value);
              }
              else
              {
                Match match6 = Tokenizer.ms_rExtractOperator.Match(input);
                if (match6.Success)
                {
                  sbFormula.Remove(0, match6.Value.Length);
                  rpnToken = new RpnToken(RpnTokenType.TokenOperator, match6.Value);
                }
                else
                {
                  // Quoted-string fallback; flag is true inside quotes, where every character is
                  // kept and a doubled quote yields one quote. Outside, only ms_lstConstChars
                  // characters are kept and any other ends the literal. An unclosed quote takes
                  // the rest of the formula. Example: "say ""hi""" yields say "hi".
                  bool flag = false;
                  StringBuilder sb = new StringBuilder();
                  int nStartLength = sbFormula.Length;
                  while (sbFormula.Length != 0)
                  {
                    if (flag && sbFormula.Length >= 2 && Operators.CompareString(sbFormula.ToString().Substring(0, 2), "\"\"", false) == 0)
                    {
                      sb.Append("\"");
                      sbFormula.Remove(0, 2);
                    }
                    else if (sbFormula.Length >= 1 && sbFormula[0] == '"')
                    {
                      flag = !flag;
                      sbFormula.Remove(0, 1);
                    }
                    else if (!flag && sbFormula.Length >= 1 && Tokenizer.ms_lstConstChars.Contains(sbFormula[0]))
                    {
                      sb.Append(sbFormula[0]);
                      sbFormula.Remove(0, 1);
                    }
                    else
                    {
                      if (!flag)
                        break;
                      sb.Append(sbFormula[0]);
                      sbFormula.Remove(0, 1);
                    }
                  }
                  // If nothing was consumed, as for a leading '&', null is returned and Tokenize
                  // stops, dropping the remaining text.
                  rpnToken = sbFormula.Length == nStartLength ? (RpnToken) null : RpnToken.FromConst(sb.ToString());
                }
              }
            }
          }
        }
      }
    }
    return rpnToken;
  }

  private static void MoveToNextToken(StringBuilder sbFormula)
  {
    while (sbFormula.Length != 0)
    {
      while (sbFormula.Length > 0 && (sbFormula[0] == ' ' || Operators.CompareString(Conversions.ToString(sbFormula[0]), "\r", false) == 0 || Operators.CompareString(Conversions.ToString(sbFormula[0]), "\n", false) == 0))
        sbFormula.Remove(0, 1);
      // An apostrophe starts a comment; the outer loop repeats so blanks and comments may
      // alternate.
      if (sbFormula.Length <= 0 || sbFormula[0] != '\'')
        break;
      // Removes up to, not including, the next carriage return, which the next pass strips as a
      // blank; without one, the rest of the formula is removed.
      while (sbFormula.Length > 0 && Operators.CompareString(Conversions.ToString(sbFormula[0]), "\r", false) != 0)
        sbFormula.Remove(0, 1);
    }
  }

  private static void CountFunctionParams(List<RpnToken> lstTokens)
  {
    Queue<RpnToken> rpnTokenQueue = new Queue<RpnToken>();
    foreach (RpnToken lstToken in lstTokens)
      rpnTokenQueue.Enqueue(lstToken);
    // intStack1 runs parallel to rpnTokenStack: each entry counts arguments seen so far for the
    // open function or '(' at that depth.
    Stack<int> intStack1 = new Stack<int>();
    Stack<RpnToken> rpnTokenStack = new Stack<RpnToken>();
    while (rpnTokenQueue.Count > 0)
    {
      RpnToken rpnToken1 = rpnTokenQueue.Dequeue();
      if (rpnToken1.TokenType == RpnTokenType.TokenFunction)
      {
        // The function's '(' was consumed with its name, so the matching ')' pops this function
        // entry itself.
        intStack1.Push(0);
        rpnTokenStack.Push(rpnToken1);
      }
      else if (rpnToken1.TokenType == RpnTokenType.TokenOperator && Operators.CompareString(rpnToken1.Value, "(", false) == 0)
      {
        // A parenthesized group that opens a function's argument list counts as its first
        // argument.
        if (rpnTokenStack.Count > 0 && rpnTokenStack.Peek().TokenType == RpnTokenType.TokenFunction && intStack1.Peek() == 0)
        {
          Stack<int> intStack2 = intStack1;
          int num = checked (intStack2.Pop() + 1);
          intStack2.Push(num);
        }
        intStack1.Push(0);
        rpnTokenStack.Push(rpnToken1);
      }
      else if (rpnToken1.TokenType == RpnTokenType.TokenOperator && Operators.CompareString(rpnToken1.Value, ")", false) == 0)
      {
        // An unmatched ')' makes Pop throw InvalidOperationException. For f() nothing was counted,
        // so ParamCount is 0.
        int num = intStack1.Pop();
        RpnToken rpnToken2 = rpnTokenStack.Pop();
        if (rpnToken2.TokenType == RpnTokenType.TokenFunction)
          rpnToken2.ParamCount = num;
        // A finished call or group opening the enclosing function's list counts as its first
        // argument. In max(f(x),2), closing f sets max's count to 1.
        if (rpnTokenStack.Count > 0 && rpnTokenStack.Peek().TokenType == RpnTokenType.TokenFunction && intStack1.Peek() == 0)
        {
          Stack<int> intStack3 = intStack1;
          int num1 = checked (intStack3.Pop() + 1);
          intStack3.Push(num1);
        }
      }
      else if (rpnToken1.TokenType == RpnTokenType.TokenOperator && Operators.CompareString(rpnToken1.Value, ",", false) == 0)
      {
        // Each comma adds one to the innermost entry; a comma with nothing open makes Pop throw.
        Stack<int> intStack4 = intStack1;
        int num2 = checked (intStack4.Pop() + 1);
        intStack4.Push(num2);
      }
      else if (rpnTokenStack.Count > 0 && rpnTokenStack.Peek().TokenType == RpnTokenType.TokenFunction && intStack1.Peek() == 0)
      {
        Stack<int> intStack5 = intStack1;
        int num = checked (intStack5.Pop() + 1);
        intStack5.Push(num);
      }
    }
  }
}
