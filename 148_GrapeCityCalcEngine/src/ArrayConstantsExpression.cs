/*
 * Represents an array constant in a formula, a braced grid of numbers, text, logicals and errors,
 * as an expression node whose value is fixed. Evaluation passes the stored ArrayConstants to the
 * result unchanged. Reference adjustments return the node itself, since the grid holds no cell
 * references. Unparse writes the grid back out row by row using the engine's column and row
 * separators. AutoIndentCore fills the two inner whitespace fields that Unparse places inside the
 * braces, and equality and cloning cover both the outer and the inner whitespace so rewritten text
 * keeps its layout.
 */
#nullable disable

using System;
using System.Globalization;
using System.Security;
using System.Text;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// A class to represent an array constants.
  /// </summary>
  internal sealed class ArrayConstantsExpression : ConstantExpression<ArrayConstants>
  {
    /// <summary>
    /// Text written at the start of every row, so the first copy sits just after the opening brace;
    /// null writes nothing.
    /// </summary>
    internal string _innerPrefixWhitespace;
    /// <summary>
    /// Text written once after the last item, just before the closing brace; null writes nothing.
    /// </summary>
    internal string _innerSuffixWhitespace;

    /// <summary>
    /// The flags mark the node as spillable and able to yield number, text and date values, because
    /// the items can be of mixed types.
    /// </summary>
    public ArrayConstantsExpression(ArrayConstants constantsArray)
      : base(constantsArray, ExpressionTypes.ArrayConstants, ExpressionFlags.ArrayConstants | ExpressionFlags.Spillable | ExpressionFlags.Number | ExpressionFlags.Text | ExpressionFlags.Date)
    {
    }

    /// <summary>
    /// Builds the copy from ConstantValue.Clone(null) rather than the same instance, and carries
    /// over all four whitespace fields so the copy unparses exactly like this node.
    /// </summary>
    internal override Expression CloneDeeply(FormulaEngine engine)
    {
      ArrayConstantsExpression expr = new ArrayConstantsExpression(ConstantValue.Clone(null));
      expr._prefixWhitespace = this._prefixWhitespace;
      expr._suffixWhitespace = this._suffixWhitespace;
      expr._innerPrefixWhitespace = this._innerPrefixWhitespace;
      expr._innerSuffixWhitespace = this._innerSuffixWhitespace;
      return expr;
    }

    /// <summary>
    /// An array constant exports as an array whatever cell it sits in.
    /// </summary>
    internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
    {
      return true;
    }

    /// <summary>
    /// The whole grid becomes the result, so a caller can spill it; allowSpilling is not consulted
    /// here.
    /// </summary>
    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
      result.SetValue(this.ConstantValue);
    }

    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
      result.SetValue(this.ConstantValue);
    }

    /// <summary>
    /// The reference check settles self-comparison at once. The type check must come before the
    /// casts to ArrayConstantsExpression, which assume the other node is one.
    /// </summary>
    public override bool Equals(Expression other)
    {
      if ((object)this == (object)other)
      {
        return true;
      }
      return ExpressionTypes.ArrayConstants == other._exprType
             && ConstantValue.Equals(((ArrayConstantsExpression)other).ConstantValue)
             && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
             && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal)
             && string.Equals(_innerPrefixWhitespace, ((ArrayConstantsExpression)other)._innerPrefixWhitespace, StringComparison.Ordinal)
             && string.Equals(_innerSuffixWhitespace, ((ArrayConstantsExpression)other)._innerSuffixWhitespace, StringComparison.Ordinal);
    }

    [SecuritySafeCritical]
    internal protected override void Unparse(FormulaEngine engine, StringBuilder sb)
    {
      // Output order is: prefix whitespace, '{', then each row led by the inner prefix whitespace,
      // with items joined by the engine's column separator and rows joined by its row separator,
      // then inner suffix whitespace, '}' and suffix whitespace. For a 2x3 grid with ',' and ';'
      // as separators and no whitespace, this gives {1,2,3;4,5,6}.
      var whitespace = this._prefixWhitespace;
      if (whitespace != null)
        sb.Append(whitespace);
      var arrayConstants = this.ConstantValue;
      // Items are read row-major through one running index that all the loops below share.
      CellValue[] constants = arrayConstants.GetArrayItems();
      sb.Append('{');
      int index = 0;
      CellValue term;
      // Both counts are one less than the grid size. The loops write every row but the last with a
      // trailing row separator, and every item but the last in a row with a trailing column
      // separator; the last row and last item are written after the loops.
      int rowCount = arrayConstants._rowCount - 1;
      int colCount = arrayConstants._columnCount - 1;
      // Numbers use invariant formatting, so their decimal point is '.' whatever the engine
      // culture is.
      var nfi = NumberFormatInfo.InvariantInfo;
      var colSep = engine._columnSeparator;
      var rowSep = engine._rowSeparator;

      for (int row = 0; row < rowCount; row++)
      {
        whitespace = this._innerPrefixWhitespace;
        if (whitespace != null)
          sb.Append(whitespace);
        for (int col = 0; col < colCount; col++)
        {
          term = constants[index++];
          var vt = term._valueType;
          switch (vt)
          {
            case ValueType.Error:
              // An error item is written as the text found in the tokenizer's error map at the
              // error's byte value.
              sb.Append(Tokenizer.ERROR_2_CHAR_MAP[(byte)term._error]); break;
            case ValueType.Logical:
              sb.Append(term._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE); break;
            case ValueType.Text:
              var str = term._text;
              // A text item is quoted, each embedded '"' is doubled, and each '”' is written
              // followed by a '"'.
              sb.Append('"');
              {
                char chr;
                for (int i = 0, l = str.Length; i < l; i++)
                {
                  var c = chr = str[i];
                  switch (c)
                  {
                    case '"':
                      sb.Append('"');
                      sb.Append('"');
                      continue;
                    case '”':
                      sb.Append('”');
                      sb.Append('"');
                      continue;
                    default: break;
                  }

                  sb.Append(chr);
                }
              }
              sb.Append('"');
              break;
            case ValueType.Number:
              sb.Append(term._number.ToString(nfi)); break;
            // An item of any other type writes nothing, but the column separator after it is still
            // written, so item positions stay aligned.
            default: break;
          }
          sb.Append(colSep);
        }
        // The last item of the row is written without a column separator and is followed by the
        // row separator.
        term = constants[index++];
        var lastType = term._valueType;
        switch (lastType)
        {
          case ValueType.Error:
            sb.Append(Tokenizer.ERROR_2_CHAR_MAP[(byte)term._error]); break;
          case ValueType.Logical:
            sb.Append(term._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE); break;
          case ValueType.Text:
            var str = term._text;
            sb.Append('"');
            {
              char chr;
              for (int i = 0, l = str.Length; i < l; i++)
              {
                var c = chr = str[i];
                switch (c)
                {
                  case '"':
                    sb.Append('"');
                    sb.Append('"');
                    continue;
                  case '”':
                    sb.Append('”');
                    sb.Append('"');
                    continue;
                  default: break;
                }

                sb.Append(chr);
              }
            }
            sb.Append('"');
            break;
          case ValueType.Number:
            sb.Append(term._number.ToString(nfi)); break;
          default: break;
        }
        sb.Append(rowSep);
      }

      // The final row is written the same way, but ends without a row separator.
      whitespace = this._innerPrefixWhitespace;
      if (whitespace != null)
        sb.Append(whitespace);
      for (int i = 0; i < colCount; i++)
      {
        term = constants[index++];
        var vt = term._valueType;
        switch (vt)
        {
          case ValueType.Error:
            sb.Append(Tokenizer.ERROR_2_CHAR_MAP[(byte)term._error]); break;
          case ValueType.Logical:
            sb.Append(term._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE); break;
          case ValueType.Text:
            var str = term._text;
            sb.Append('"');
            {
              char chr;
              for (int j = 0, l = str.Length; j < l; j++)
              {
                var c = chr = str[j];
                switch (c)
                {
                  case '"':
                    sb.Append('"');
                    sb.Append('"');
                    continue;
                  case '”':
                    sb.Append('”');
                    sb.Append('"');
                    continue;
                  default: break;
                }

                sb.Append(chr);
              }
            }
            sb.Append('"');
            break;
          case ValueType.Number:
            sb.Append(term._number.ToString(nfi)); break;
          default: break;
        }
        sb.Append(colSep);
      }
      // The very last item; after it the running index has passed every item in the grid.
      term = constants[index++];
      var valueType = term._valueType;
      switch (valueType)
      {
        case ValueType.Error: sb.Append(Tokenizer.ERROR_2_CHAR_MAP[(byte)term._error]); break;
        case ValueType.Logical: sb.Append(term._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE); break;
        case ValueType.Text:
          var str = term._text;
          sb.Append('"');
          {
            char chr;
            for (int i = 0, l = str.Length; i < l; i++)
            {
              var c = chr = str[i];
              switch (c)
              {
                case '"':
                  sb.Append('"');
                  sb.Append('"');
                  continue;
                case '”':
                  sb.Append('”');
                  sb.Append('"');
                  continue;
                default: break;
              }

              sb.Append(chr);
            }
          }
          sb.Append('"');
          break;
        case ValueType.Number: sb.Append(term._number.ToString(nfi)); break;
        default: break;
      }

      // Closing whitespace goes inside the brace; the outer suffix follows it.
      whitespace = this._innerSuffixWhitespace;
      if (whitespace != null)
        sb.Append(whitespace);
      sb.Append('}');
      whitespace = this._suffixWhitespace;
      if (whitespace != null)
        sb.Append(whitespace);
    }

    internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
    {
      return Expression.NeedAutoIndent(this, engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit);
    }

    /// <summary>
    /// Works on a new node from CreateNewIndentExpression rather than on this one. Rows get the
    /// indent string of the next deeper level and the closing brace gets the current level's
    /// string, so at level 1 the rows use the level-2 string and the brace the level-1 string.
    /// </summary>
    internal override Expression AutoIndentCore(FormulaEngine formulaEngine, Func<string, int> measureTextFunc, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit)
    {
      var expr = (ArrayConstantsExpression)CreateNewIndentExpression(formulaEngine);
      var whitespace = GetIndentString(ref autoIndentCacheStrings, indentSize, level + 1);
      expr._innerPrefixWhitespace = whitespace;
      whitespace = GetIndentString(ref autoIndentCacheStrings, indentSize, level);
      expr._innerSuffixWhitespace = whitespace;
      return expr;
    }

    /// <summary>
    /// The constants hold no references, so structured-reference and position changes leave the
    /// node untouched.
    /// </summary>
    internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
    {
      return this;
    }

    internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
    {
      return this;
    }
  }

}
