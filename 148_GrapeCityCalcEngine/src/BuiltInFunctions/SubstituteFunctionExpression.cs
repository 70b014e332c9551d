/*
 * Computes SUBSTITUTE. With three arguments every occurrence of findText is replaced; with a
 * fourth, only the occurrence at that 1-based instance number is replaced. The single replacement
 * is assembled in the context's shared StringBuilder, which is emptied again after use.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions;

// Substitute(string text, string findText, string replaceText, [double instanceNum])
internal sealed class SubstituteFunctionExpression : MultiArgumentsFunctionExpression
{
    public SubstituteFunctionExpression(Function function, Expression[] args) : base(function, args) { }

    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
    {
      string text = context.GetValue(startIndex).GetText(context);
      string findText = context.GetValue(startIndex + 1).GetText(context);
      string replaceText = context.GetValue(startIndex + 2).GetText(context);

      if (_arguments.Length == 4)
      {
        double instanceNum = context.GetValue(startIndex + 3).GetNumber(context);
        int intInstanceNum = context.CastToInt(instanceNum);

        if (context.Error == CalcError.None)
        {
          int startIndex1 = 0;
          int findTextLength = findText.Length;

          // Instance numbers below 1 set #VALUE!.
          if (intInstanceNum < 1)
          {
            context.Error = CalcError.Value;
            return;
          }

          // Each pass moves past one match, so after the loop startIndex1 points just after the
          // requested occurrence; too few matches return text unchanged. Example: in "a-b-c" with
          // "-" and instance 2, matches at 1 and 3 end at 4, which steps back to 3 and gives "a-b"
          // + replaceText + "c".
          for (int i = 0; i < intInstanceNum; i++)
          {
            startIndex1 = text.IndexOf(findText, startIndex1);

            if (startIndex1 == -1)
            {
              result.SetValue(context, text);
              return;
            }

            startIndex1 += findTextLength;
          }

          startIndex1 -= findTextLength;

          // An empty findText returns text unchanged.
          if (findTextLength == 0)
          {
            result.SetValue(context, text);
            return;
          }

          var builder = context._stringBuilder;
          if (startIndex1 != 0)
          {
            builder.Append(text, 0, startIndex1);
          }
          builder.Append(replaceText);

          startIndex1 += findTextLength;
          int textLength = text.Length;
          if (startIndex1 < textLength)
          {
            builder.Append(text, startIndex1, textLength - startIndex1);
          }

          result.SetValue(context, builder.ToString());
          // Resetting the length leaves the shared builder empty for its next use.
          builder.Length = 0;
        }
      }
      else // ExpressionCount == 3
      {
        if (context.Error == CalcError.None)
        {
          // String.Replace rejects an empty search string, so this case returns text unchanged.
          if (findText.Length == 0)
          {
            result.SetValue(text);
            return;
          }

          result.SetValue(context, text.Replace(findText, replaceText));
        }
      }
    }
}
