/*
 * Computes SEARCH and SEARCHB, a case-insensitive search for findText in withinText from a 1-based
 * start that returns the 1-based position of the first match. Patterns with wildcards go through
 * the Wildcard parser. Plain text uses text-element search for Version2 or later workbooks and
 * String.IndexOf otherwise. SEARCHB turns the position into a byte position for a few code pages,
 * and IsChangedBehavior reports whether switching compatibility changes the results.
 */
using System;
using System.Globalization;

namespace GrapeCity.CalcEngine.BuiltInFunctions;

// Search(string findText, string withinText, [Int32 num])
// Searchb(string findText, string withinText, [Int32 num])
internal sealed class SearchFunctionExpression : MultiArgumentsFunctionExpression
{
    public SearchFunctionExpression(Function function, Expression[] args = null) : base(function, args) { }

    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
    {
      string findTextStr = context.GetValue(startIndex).GetText(context);
      string withinTextStr = context.GetValue(startIndex + 1).GetText(context);
      int startNum;

      // The optional third argument becomes the integer start position; without it the search
      // starts at 1.
      if (ExpressionCount > 2)
      {
        double startNumValue = context.GetValue(startIndex + 2).GetNumber(context);
        startNum = context.CastToInt(startNumValue);
      }
      else
      {
        startNum = 1;
      }

      // The start must lie within withinText, so an empty withinText always gives #VALUE!. On
      // "abc", start 1 is valid and 4 is not.
      if ((startNum < 1) || (startNum > withinTextStr.Length))
      {
        context.Error = CalcError.Value;
        return;
      }

      if (context.Error == CalcError.None)
      {
        bool isWildcardPattern = Wildcard.IsWildcardPattern(findTextStr);
        int foundIndex = -1;
        if (isWildcardPattern)
        {
          WildcardToken[] tokens = Wildcard.ParseTokens(findTextStr, false);
          // The search methods take 0-based indices, hence startNum - 1.
          foundIndex = Wildcard.IndexOf(tokens, withinTextStr, startNum - 1);
        }
        else if (context.Compatibility >= WorkbookCompatibility.Version2)
        {
          foundIndex = CalcHelper.IndexOfInTextElements(withinTextStr, startNum - 1, findTextStr, StringComparison.CurrentCultureIgnoreCase);
        }
        else
        {
          foundIndex = withinTextStr.IndexOf(findTextStr, startNum - 1, StringComparison.CurrentCultureIgnoreCase);
        }

        // No match sets #VALUE!.
        if (foundIndex == -1)
        {
          context.Error = CalcError.Value;
          return;
        }

        if (_function._functionId == BuiltinFunction.SEARCHB)
        {
          // For the four listed code pages the result is the byte count of the text before the
          // match, plus 1. Other code pages fall through to the character position.
          int codePage = CultureInfo.CurrentCulture.TextInfo.ANSICodePage;
          switch (codePage)
          {
            case 932:
            case 936:
            case 949:
            case 950:
              startNum = CoreRT.GetByteCount(withinTextStr, 0, foundIndex, codePage);
              result.SetValue(startNum + 1);
              return;
          }
        }

        // Example: finding "b" in "abc" gives index 1 and result 2.
        result.SetValue(foundIndex + 1);
      }
    }

    /// <summary>
    /// Results differ only between Version1 and any later version, so crossing that boundary in
    /// either direction returns true.
    /// </summary>
    internal override bool IsChangedBehavior(WorkbookCompatibility from, WorkbookCompatibility to)
    {
      if (from != WorkbookCompatibility.Version1)
      {
        return to == WorkbookCompatibility.Version1;
      }
      return (to > WorkbookCompatibility.Version1);
    }
}
