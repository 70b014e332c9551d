/*
 * Turns SVG path text into SvgPathData in a single pass over its characters. Command letters start
 * a new command. Digits, signs, dots and exponent letters build a number token in a StringBuilder,
 * and whitespace or commas end it. Each finished token goes to the current command through
 * SetArgument at the running index pos. Commands are collected in an SvgPathBuilder, whose
 * ToPathData result becomes pathData. Numbers beyond what the current command takes continue in a
 * command from CreateImplicitCommand. Malformed text throws an SvgException rather than returning
 * false.
 */
#nullable disable
using System.Collections.Generic;
using System.Text;
namespace GrapeCity.Documents.OpenType;

internal class SvgPathAttribute : GrapeCity.Documents.Svg.SvgAttribute
{
  private GrapeCity.Documents.Svg.SvgPathData pathData;

  internal SvgPathAttribute(GrapeCity.Documents.Svg.SvgAttributeType attributeType)
    : base(attributeType)
  {
  }

  internal override GrapeCity.Documents.Svg.SvgAttribute Clone() => new SvgPathAttribute(this.AttributeType)
  {
    pathData = this.pathData
  };

  public GrapeCity.Documents.Svg.SvgPathData PathData
  {
    get => this.pathData;
    internal set => this.pathData = value;
  }

  internal override bool Parse(
    string value,
    ref List<GrapeCity.Documents.Svg.SvgAttribute> animatedValues)
  {
    // Blank text returns false and leaves pathData as it was. So does text for which
    // SvgAttribute.e with "none" returns true.
    if (string.IsNullOrWhiteSpace(value) || GrapeCity.Documents.Svg.SvgAttribute.e(value, "none"))
      return false;
    GrapeCity.Documents.Svg.SvgPathBuilder svgPathBuilder = new GrapeCity.Documents.Svg.SvgPathBuilder();
    StringBuilder stringBuilder = new StringBuilder();
    GrapeCity.Documents.Svg.SvgPathCommand currentCommand = null;
    int pos = 0;
    // Token state works as follows. inNumber is set while a token is open, and hasIntegerDigits
    // and hasFractionDigits record digits in the current part. afterSign, afterDot, afterExponent
    // and afterExponentSign mark a token that still needs a digit; a token that ends while any of
    // them is set throws. pendingComma stays set after a comma until a number starts.
    bool inNumber = false;
    bool hasIntegerDigits = false;
    bool afterSign = false;
    bool afterDot = false;
    bool hasFractionDigits = false;
    bool afterExponent = false;
    bool pendingComma = false;
    bool afterExponentSign = false;
    int length = value.Length;
    for (int index = 0; index < length; ++index)
    {
      char ch = value[index];
      GrapeCity.Documents.Svg.SvgPathCommand newCommand = null;
      bool isComma = false;
      bool isDigit = false;
      bool isSign = false;
      bool isExponent = false;
      bool isDot = false;
      bool isSeparator = false;
      if (ch <= '9')
      {
        if (ch >= '0')
        {
          isDigit = true;
        }
        else if (ch == ' ' || ch == '\t' || ch == '\n' || ch == '\f' || ch == '\r')
        {
          isSeparator = true;
        }
        else if (ch == ',')
        {
          // A comma with no open token and no argument yet for the current command throws, as in
          // "M,10".
          if (!inNumber && pos == 0)
            throw GrapeCity.Documents.Svg.SvgException.UnrecognizedPathCharacter(ch);
          isComma = true;
          isSeparator = true;
        }
        else if (ch == '.')
        {
          isDot = true;
          // A dot starts a new token when the current part already holds a dot. For example,
          // "0.5.5" reads as 0.5 and then .5, because the first dot cleared hasIntegerDigits.
          if (!hasIntegerDigits && !afterSign)
            isSeparator = true;
        }
        else if (ch == '+' || ch == '-')
        {
          isSign = true;
          // A sign starts a new token unless it directly follows an exponent letter. So "10-5"
          // gives 10 and -5, while "1e-3" stays one token.
          if (!afterExponent)
            isSeparator = true;
        }
        else
        {
          throw GrapeCity.Documents.Svg.SvgException.UnrecognizedPathCharacter(ch);
        }
      }
      else
      {
        isSeparator = true;
        switch (ch)
        {
          case 'A':
          case 'a':
            newCommand = new GrapeCity.Documents.Svg.SvgEllipticalArcCommand(ch == 'a');
            break;
          case 'C':
          case 'c':
            newCommand = new GrapeCity.Documents.Svg.SvgCurveToCommand(ch == 'c');
            break;
          case 'E':
          case 'e':
            // An exponent letter is accepted only right after digits of the open token. Outside a
            // number, or right after a sign or a dot, it throws.
            if (!hasIntegerDigits && !hasFractionDigits)
              throw GrapeCity.Documents.Svg.SvgException.UnrecognizedPathCharacter(ch);
            isExponent = true;
            isSeparator = false;
            break;
          case 'H':
          case 'h':
            newCommand = new GrapeCity.Documents.Svg.SvgHorizontalLineToCommand(ch == 'h');
            break;
          case 'L':
          case 'l':
            newCommand = new GrapeCity.Documents.Svg.SvgLineToCommand(ch == 'l');
            break;
          case 'M':
          case 'm':
            newCommand = new GrapeCity.Documents.Svg.SvgMoveToCommand(ch == 'm');
            break;
          case 'Q':
          case 'q':
            newCommand = new GrapeCity.Documents.Svg.SvgQuadraticBezierCurveToCommand(ch == 'q');
            break;
          case 'S':
          case 's':
            newCommand = new GrapeCity.Documents.Svg.SvgSmoothCurveToCommand(ch == 's');
            break;
          case 'T':
          case 't':
            newCommand = new GrapeCity.Documents.Svg.SvgSmoothQuadraticBezierCurveToCommand(ch == 't');
            break;
          case 'V':
          case 'v':
            newCommand = new GrapeCity.Documents.Svg.SvgVerticalLineToCommand(ch == 'v');
            break;
          case 'Z':
          case 'z':
            newCommand = new GrapeCity.Documents.Svg.SvgClosePathCommand(ch == 'z');
            break;
          default:
            throw GrapeCity.Documents.Svg.SvgException.UnrecognizedPathCharacter(ch);
        }
      }
      if (inNumber)
      {
        // Characters that continue a token are appended and only move the flags. Each digit clears
        // the pending flag it satisfies, so in "1e-3" the flags go e, then sign, then digit, and
        // end with nothing pending.
        if (!isSeparator)
        {
          stringBuilder.Append(ch);
          if (isDigit)
          {
            if (afterDot)
            {
              afterDot = false;
              hasFractionDigits = true;
              continue;
            }
            if (afterSign)
            {
              afterSign = false;
              hasIntegerDigits = true;
              continue;
            }
            if (!(afterExponent | afterExponentSign))
              continue;
            afterExponent = false;
            afterExponentSign = false;
            continue;
          }
          if (isDot)
          {
            // Clearing hasIntegerDigits here is what makes a second dot in the same token start a
            // new number.
            hasIntegerDigits = false;
            afterSign = false;
            afterDot = true;
            continue;
          }
          if (isExponent)
          {
            hasIntegerDigits = false;
            hasFractionDigits = false;
            afterExponent = true;
            continue;
          }
          if (!isSign)
            continue;
          afterExponent = false;
          afterExponentSign = true;
          continue;
        }
        // The token ends here. A token left ending in a sign, dot, exponent or exponent sign, such
        // as "1." or "2e", throws instead of being stored.
        if (afterSign | afterDot | afterExponent | afterExponentSign)
          throw GrapeCity.Documents.Svg.SvgException.PathArgumentOfCommand(pos, currentCommand);
        currentCommand.SetArgument(pos, stringBuilder.ToString());
        ++pos;
        inNumber = false;
        hasIntegerDigits = false;
        hasFractionDigits = false;
        stringBuilder.Clear();
      }
      else if (pendingComma)
      {
        // After a comma only a number may follow, so "10,,20" or "10,L" throws. Whitespace between
        // the comma and the number is allowed.
        if (isComma || newCommand != null)
          throw GrapeCity.Documents.Svg.SvgException.UnrecognizedPathCharacter(',');
      }
      if (newCommand != null)
      {
        pendingComma = false;
        // A new command letter resets pos to 0. The previous command is added only when
        // IsValidArgumentIndex(pos) returns true for the number of arguments it received.
        if (currentCommand != null && currentCommand.IsValidArgumentIndex(pos))
          svgPathBuilder.Add(currentCommand);
        currentCommand = newCommand;
        pos = 0;
      }
      else if (isDigit | isSign | isDot)
      {
        pendingComma = false;
        // A number before any command letter throws, so path text has to begin with a command.
        if (currentCommand == null)
          throw GrapeCity.Documents.Svg.SvgException.UnrecognizedPathCharacter(ch);
        // When IsValidArgumentIndex(pos) is true as a new number begins, the current command is
        // added and replaced by CreateImplicitCommand, and the number goes to that command at pos
        // 0.
        if (currentCommand.IsValidArgumentIndex(pos))
        {
          svgPathBuilder.Add(currentCommand);
          currentCommand = currentCommand.CreateImplicitCommand();
          pos = 0;
        }
        inNumber = true;
        if (isDigit)
          hasIntegerDigits = true;
        else if (isSign)
          afterSign = true;
        else if (isDot)
        {
          // A token starting with a dot gets a leading '0', so ".5" is stored as "0.5".
          stringBuilder.Append('0');
          afterDot = true;
        }
        stringBuilder.Append(ch);
      }
      else if (isComma)
        pendingComma = true;
    }
    // After the loop, an open token is closed with the same checks as inside the loop. The last
    // command is added under the same IsValidArgumentIndex test.
    if (currentCommand != null)
    {
      if (inNumber)
      {
        if (afterSign | afterDot | afterExponent | afterExponentSign)
          throw GrapeCity.Documents.Svg.SvgException.PathArgumentOfCommand(pos, currentCommand);
        currentCommand.SetArgument(pos, stringBuilder.ToString());
        ++pos;
      }
      if (currentCommand.IsValidArgumentIndex(pos))
        svgPathBuilder.Add(currentCommand);
    }
    // A comma left at the end throws, as in "M1,2,".
    if (pendingComma)
      throw GrapeCity.Documents.Svg.SvgException.UnrecognizedPathCharacter(',');
    // pathData is replaced only after the whole string has parsed, so any throw above keeps the
    // old value.
    this.pathData = svgPathBuilder.ToPathData();
    GrapeCity.Documents.Svg.SvgAttribute.c(ref animatedValues).Add(this);
    return true;
  }

  internal override void WriteValue(
    System.Xml.XmlWriter writer,
    GrapeCity.Documents.Svg.SvgElement element)
  {
    writer.WriteAttributeString(this.AttributeName, this.pathData.ToString());
  }
}
