/*
 * Formats a number by choosing among three part formatters (zero, negative, positive), plus a text
 * formatter for strings. All four are built once in the constructor from the parsed format tree,
 * with the parse routines chosen by the CurrencyKind. Each parse routine reads its fields from
 * fixed node positions inside its section, so the tree shape must match the routine the kind
 * selects. At render time the double becomes a DecimalNumber and is routed by zero and sign into
 * prefix tokens, suffix tokens and a pad character. The positive and negative formatters each own
 * a DigitWriter2 that every Render call reuses; the zero formatter writes no digits and emits only
 * fixed texts.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  /// <summary>支持以下格式分段：<c>[正数格式];[负数格式];[0格式];[文本格式]</c></summary>
  /// <summary>Supported formats: <c>[positive_format];[negative_format];[zero_format];[text_format]</c></summary>
  internal sealed class AccountingNumberFormat : NumberFormatSection
  {
    /// <summary>
    /// Each formatter is built once in the constructor and read by every later call; being
    /// readonly, none is replaced after construction.
    /// </summary>
    private readonly NumberPartFormatter positiveFormatter;
    private readonly SpacedPartFormatter negativeFormatter;
    private readonly SymbolPartFormatter zeroFormatter;
    private readonly TextPartFormatter textFormatter;

    /// <summary>
    /// Sections are read at root child indices 0, 2, 4 and 6, skipping the nodes between them, so
    /// the tree is assumed to have at least seven children.
    /// </summary>
    public AccountingNumberFormat(FormatTree tree, CurrencyKind kind, InvariantFormats formats)
    {
      // The provider taken from formats supplies the currency decimal and group separators that
      // each numeric parse routine hands to its DigitWriter2.
      var loc = formats.i;
      // The kind picks one parse routine per numeric section. SymbolCNY, SymbolJPY and SymbolUSD
      // share the positive and zero routines and differ only in how the negative section is read.
      // A value outside the seven listed cases throws ArgumentOutOfRangeException before the text
      // formatter is parsed.
      switch (kind)
      {
        case CurrencyKind.Constant:
          positiveFormatter = NumberPartFormatter.ParseStandard(tree.Root.ChildNodes[0].ChildNodes, tree.Text, loc);
          negativeFormatter = SpacedPartFormatter.ParseStandard(tree.Root.ChildNodes[2].ChildNodes, tree.Text, loc);
          zeroFormatter = SymbolPartFormatter.ParseStandard(tree.Root.ChildNodes[4].ChildNodes, tree.Text);
          break;
        case CurrencyKind.SymbolCNY:
          positiveFormatter = NumberPartFormatter.ParseSymbolPrefix(tree.Root.ChildNodes[0].ChildNodes, tree.Text, loc);
          negativeFormatter = SpacedPartFormatter.ParseFractionLeader(tree.Root.ChildNodes[2].ChildNodes, tree.Text, loc);
          zeroFormatter = SymbolPartFormatter.ParseSymbolPrefix(tree.Root.ChildNodes[4].ChildNodes, tree.Text);
          break;
        case CurrencyKind.Word:
          positiveFormatter = NumberPartFormatter.ParseGroupedDigits(tree.Root.ChildNodes[0].ChildNodes, tree.Text, loc);
          negativeFormatter = SpacedPartFormatter.ParseFractionRepeat(tree.Root.ChildNodes[2].ChildNodes, tree.Text, loc);
          zeroFormatter = SymbolPartFormatter.ParseGrouped(tree.Root.ChildNodes[4].ChildNodes, tree.Text);
          break;
        case CurrencyKind.Null:
          positiveFormatter = NumberPartFormatter.ParseNoDigits(tree.Root.ChildNodes[0].ChildNodes, tree.Text, loc);
          negativeFormatter = SpacedPartFormatter.ParseEscaped(tree.Root.ChildNodes[2].ChildNodes, tree.Text, loc);
          zeroFormatter = SymbolPartFormatter.ParseNoDigits(tree.Root.ChildNodes[4].ChildNodes, tree.Text);
          break;
        case CurrencyKind.Dollar:
          positiveFormatter = NumberPartFormatter.ParseSymbolSuffix(tree.Root.ChildNodes[0].ChildNodes, tree.Text, loc);
          negativeFormatter = SpacedPartFormatter.ParseSpacedFraction(tree.Root.ChildNodes[2].ChildNodes, tree.Text, loc);
          zeroFormatter = SymbolPartFormatter.ParseSymbolSuffix(tree.Root.ChildNodes[4].ChildNodes, tree.Text);
          break;
        case CurrencyKind.SymbolJPY:
          positiveFormatter = NumberPartFormatter.ParseSymbolPrefix(tree.Root.ChildNodes[0].ChildNodes, tree.Text, loc);
          negativeFormatter = SpacedPartFormatter.ParseFractionSimple(tree.Root.ChildNodes[2].ChildNodes, tree.Text, loc);
          zeroFormatter = SymbolPartFormatter.ParseSymbolPrefix(tree.Root.ChildNodes[4].ChildNodes, tree.Text);
          break;
        case CurrencyKind.SymbolUSD:
          positiveFormatter = NumberPartFormatter.ParseSymbolPrefix(tree.Root.ChildNodes[0].ChildNodes, tree.Text, loc);
          negativeFormatter = SpacedPartFormatter.ParseFractionSpaced(tree.Root.ChildNodes[2].ChildNodes, tree.Text, loc);
          zeroFormatter = SymbolPartFormatter.ParseSymbolPrefix(tree.Root.ChildNodes[4].ChildNodes, tree.Text);
          break;
        default:
          throw new System.ArgumentOutOfRangeException(nameof(kind));
      }

      // The text section is parsed the same way for every kind.
      textFormatter = TextPartFormatter.Parse(tree.Root.ChildNodes[6].ChildNodes, tree.Text);
    }

    public override CellFormatKind Kind => CellFormatKind.TextLayout;

    public override bool HasCondition => true;

    public override bool HasText => false;

    /// <summary>
    /// Zero is tested before sign, so a DecimalNumber reporting IsZero goes to the zero formatter
    /// even if IsNegative were also set. Anything neither zero nor negative uses the positive
    /// formatter. For example, -5 goes to negativeFormatter, while 0 goes to zeroFormatter, which
    /// ignores the digits and returns only its fixed texts.
    /// </summary>
    public override FormatSymbolInfo Format(double value)
    {
      DecimalNumber number = DecimalNumber.FromDoubleWithNextPlace(value);
      if (number.IsZero)
        return zeroFormatter.Render(number);
      if (number.IsNegative)
        return negativeFormatter.Render(number);
      return positiveFormatter.Render(number);
    }

    /// <summary>
    /// The same alignment is returned for every value, whichever part formatter would render it.
    /// </summary>
    public override HorizontalAlignment2 GetAlignmentFor(double value) => HorizontalAlignment2.Stretch;

    /// <summary>
    /// Strings never reach the numeric formatters; only the text section's prefix and suffix are
    /// placed around them.
    /// </summary>
    public override FormatSymbolInfo FormatString(string value) => textFormatter.Render(value);

    /// <summary>
    /// Shared by the positive and negative formatters so both write their digits in the same call
    /// order from a FormatPart.
    /// </summary>
    static class PatternWriter
    {
      /// <summary>
      /// The number is rounded to part.decimalCount before either digit group is read, so the
      /// fraction and integer digits come from the same rounded value. The b call runs only for a
      /// positive count and the e call only when the section had a dot; the integer digits always
      /// go to d last, with 1 as the second argument. A section whose dot has no digits after it
      /// has hasDecimal true and decimalCount 0, so only e and d run. part is passed by ref so the
      /// struct is not copied, and it is only read here.
      /// </summary>
      internal static void WritePart(DecimalNumber number, DigitWriter2 writer, ref FormatPart part)
      {
        number = number.RoundToDecimals(part.decimalCount);
        if (part.decimalCount > 0)
          writer.b(number.FractionDigits, part.decimalCount);
        if (part.hasDecimal)
          writer.e();
        writer.d(number.IntegerDigits, 1);
      }
    }

    /// <summary>
    /// Renders the positive section. The suffix tokens are the written digits plus a transparent
    /// suffix text; the prefix tokens are a transparent leading text plus an optional visible extra
    /// text. Its part and suffixText are filled only by the static parse routines below.
    /// </summary>
    class NumberPartFormatter
    {
      /// <summary>
      /// One writer per instance, reused by every Render call, so concurrent renders on the same
      /// formatter share its state.
      /// </summary>
      readonly DigitWriter2 writer;
      private FormatPart part;
      private string suffixText;

      public NumberPartFormatter(string decimalSeparator, string groupSeparator)
      {
        writer = new DigitWriter2(decimalSeparator, groupSeparator);
      }

      /// <summary>
      /// Render calls u on the shared writer before PatternWriter adds the digits, then turns the
      /// characters from x into the first suffix token. suffixText follows it with a transparent
      /// color.
      /// </summary>
      internal FormatSymbolInfo Render(DecimalNumber number)
      {
        writer.u();
        PatternWriter.WritePart(number, writer, ref part);

        var r = new FormatSymbolInfo();
        r.SuffixTokens = new[]
        {
          new FormatPart2 { Text = new string(writer.x()) },
          new FormatPart2 { Color = PaletteColor.Transparent, Text = suffixText }
        };

        // A null extraText, as ParseNoDigits leaves it, yields a single prefix token instead of an
        // empty second one.
        if (part.extraText == null)
        {
          r.PrefixTokens = new[]
          {new FormatPart2 {Color = PaletteColor.Transparent, Text = part.mainText}};
        }
        else
        {
          r.PrefixTokens = new[]
          {
            new FormatPart2 {Color = PaletteColor.Transparent, Text = part.mainText},
            new FormatPart2 {Text = part.extraText},
          };
        }

        r.Symbol = part.padChar;
        return r;
      }

      /// <summary>
      /// Node layout: 0 is the leading text, 1 the extra text taken with GetInnerText, and 2 holds
      /// the pad character at index 1 of its text. ReadTrailing then reads the last three nodes.
      /// Node 2's text must be at least two characters long, or the [1] index throws
      /// IndexOutOfRangeException.
      /// </summary>
      public static NumberPartFormatter ParseStandard(IReadOnlyList<FormatNode> nodes, string text, NumberFormatProvider2 provider)
      {
        var decimalSeparator = provider.CurrencyDecimalSeparator;
        var groupSeparator = provider.CurrencyGroupSeparator;
        var r = new NumberPartFormatter(decimalSeparator, groupSeparator);
        ReadLeadingText(nodes, text, r);
        r.part.extraText = TextSpanExtensions.GetInnerText(nodes[1].Span, text);
        r.part.padChar = TextSpanExtensions.GetText(nodes[2].Span, text)[1];
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// Decimals are decided from the last three nodes. If the third-from-last is a Dot, the
      /// second-from-last span's length is the decimal count, so a two-character span after the dot
      /// gives decimalCount 2. If instead the second-from-last is the Dot, the section has a point
      /// but no decimal digits. Otherwise both fields keep their defaults of false and 0. The list
      /// needs at least three nodes.
      /// </summary>
      private static void ReadTrailing(IReadOnlyList<FormatNode> nodes, string text, NumberPartFormatter formatter)
      {
        if (nodes[nodes.Count - 3].Kind == NumberFormatTokenKind.Dot)
        {
          formatter.part.decimalCount = nodes[nodes.Count - 2].Span.Count;
          formatter.part.hasDecimal = true;
        }
        else if (nodes[nodes.Count - 2].Kind == NumberFormatTokenKind.Dot)
        {
          formatter.part.hasDecimal = true;
        }

        // The suffix is read starting one character into the last node's span.
        formatter.suffixText = TextSpanExtensions.GetTextFrom(nodes[nodes.Count - 1].Span, text, 1);
      }

      /// <summary>
      /// The leading text likewise skips the first character of node 0's span.
      /// </summary>
      private static void ReadLeadingText(IReadOnlyList<FormatNode> nodes, string text, NumberPartFormatter formatter)
      {
        formatter.part.mainText = TextSpanExtensions.GetTextFrom(nodes[0].Span, text, 1);
      }

      /// <summary>
      /// Same layout as ParseStandard, except the extra text is the text of the span FindSeparator
      /// returns for node 1, not GetInnerText of node 1.
      /// </summary>
      public static NumberPartFormatter ParseSymbolPrefix(IReadOnlyList<FormatNode> nodes, string text, NumberFormatProvider2 provider)
      {
        var decimalSeparator = provider.CurrencyDecimalSeparator;
        var groupSeparator = provider.CurrencyGroupSeparator;
        var r = new NumberPartFormatter(decimalSeparator, groupSeparator);
        ReadLeadingText(nodes, text, r);
        r.part.extraText = TextSpanExtensions.GetText(TextSpanExtensions.FindSeparator(nodes[1].Span, text), text);
        r.part.padChar = TextSpanExtensions.GetText(nodes[2].Span, text)[1];
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// The extra text joins two nodes: the FindSeparator span of node 1 followed by all of node
      /// 2, which shifts the pad character to node 3.
      /// </summary>
      public static NumberPartFormatter ParseGroupedDigits(IReadOnlyList<FormatNode> nodes, string text, NumberFormatProvider2 provider)
      {
        var decimalSeparator = provider.CurrencyDecimalSeparator;
        var groupSeparator = provider.CurrencyGroupSeparator;
        var r = new NumberPartFormatter(decimalSeparator, groupSeparator);
        ReadLeadingText(nodes, text, r);
        r.part.extraText = TextSpanExtensions.GetText(TextSpanExtensions.FindSeparator(nodes[1].Span, text), text) + TextSpanExtensions.GetText(nodes[2].Span, text);
        r.part.padChar = TextSpanExtensions.GetText(nodes[3].Span, text)[1];
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// There is no extra-text node: the pad character sits at node 1 and extraText stays null, so
      /// Render emits one prefix token.
      /// </summary>
      public static NumberPartFormatter ParseNoDigits(IReadOnlyList<FormatNode> nodes, string text, NumberFormatProvider2 provider)
      {
        var decimalSeparator = provider.CurrencyDecimalSeparator;
        var groupSeparator = provider.CurrencyGroupSeparator;
        var r = new NumberPartFormatter(decimalSeparator, groupSeparator);
        ReadLeadingText(nodes, text, r);
        r.part.padChar = TextSpanExtensions.GetText(nodes[1].Span, text)[1];
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// The extra text is node 1's full text, with no FindSeparator or inner-text step.
      /// </summary>
      public static NumberPartFormatter ParseSymbolSuffix(IReadOnlyList<FormatNode> nodes, string text, NumberFormatProvider2 provider)
      {
        var decimalSeparator = provider.CurrencyDecimalSeparator;
        var groupSeparator = provider.CurrencyGroupSeparator;
        var r = new NumberPartFormatter(decimalSeparator, groupSeparator);
        ReadLeadingText(nodes, text, r);
        r.part.extraText = TextSpanExtensions.GetText(nodes[1].Span, text);
        r.part.padChar = TextSpanExtensions.GetText(nodes[2].Span, text)[1];
        ReadTrailing(nodes, text, r);
        return r;
      }
    }

    /// <summary>
    /// Renders the negative section. Unlike the positive formatter, it can pass literal text to the
    /// writer around the digits. trailingText goes to t before the digits unless the last node is
    /// an EscapeSpace, in which case it becomes a separate transparent suffix token. afterText goes
    /// to t after the digits when one was parsed. The leading node likewise decides between one
    /// plain prefix token and the transparent-plus-extra form.
    /// </summary>
    class SpacedPartFormatter
    {
      readonly DigitWriter2 writer;
      private FormatPart part;
      private string trailingText;
      /// <summary>
      /// Both flags are set by ReadTrailing and ReadLeadingText. They decide where each text goes
      /// and how many tokens Render allocates.
      /// </summary>
      private bool hasEscapedTrailing = false;
      private bool hasPlainLeading = false;

      /// <summary>
      /// Stays null unless the parse routine reads it; ParseFractionSimple is the only routine here
      /// that does not. Render skips the t call when it is null.
      /// </summary>
      private string afterText;

      public SpacedPartFormatter(string decimalSeparator, string groupSeparator)
      {
        writer = new DigitWriter2(decimalSeparator, groupSeparator);
      }

      /// <summary>
      /// The calls on the shared writer run in this order: u, then trailingText via t unless it is
      /// rendered as a token, then the digits from PatternWriter, then afterText. The suffix array
      /// has a second, transparent trailingText entry only when hasEscapedTrailing is set.
      /// </summary>
      internal FormatSymbolInfo Render(DecimalNumber number)
      {
        writer.u();
        if (!hasEscapedTrailing)
        {
          writer.t(trailingText);
        }
        PatternWriter.WritePart(number, writer, ref part);
        if (afterText != null)
          writer.t(afterText);
        var fg = new FormatPart2[hasEscapedTrailing ? 2 : 1];
        fg[0].Text = new string(writer.x());
        if (hasEscapedTrailing)
        {
          fg[1].Color = PaletteColor.Transparent;
          fg[1].Text = trailingText;
        }

        var val = new FormatPart2[hasPlainLeading ? 1 : 2];
        // With a plain leading node, main and extra text merge into one token with the default
        // color. A null extraText concatenates as an empty string, so the token is just mainText.
        if (hasPlainLeading)
        {
          val = new FormatPart2[1];
          val[0].Text = part.mainText + part.extraText;
        }
        else
        {
          // With an escaped leading node, the main text is transparent, and the extra text, when
          // present, follows as a visible second token.
          if (part.extraText == null)
          {
            val = new FormatPart2[1];
            val[0].Color = PaletteColor.Transparent;
            val[0].Text = part.mainText;
          }
          else
          {
            val = new FormatPart2[2];
            val[0].Color = PaletteColor.Transparent;
            val[0].Text = part.mainText;
            val[1].Text = part.extraText;
          }
        }

        return new FormatSymbolInfo {PrefixTokens = val, SuffixTokens = fg, Symbol = part.padChar};
      }

      /// <summary>
      /// Node layout: 0 leading text, 1 inner extra text, 2 pad character at index 1, 3 afterText.
      /// The last three nodes then supply the decimals and the trailing text.
      /// </summary>
      public static SpacedPartFormatter ParseStandard(IReadOnlyList<FormatNode> nodes, string text, NumberFormatProvider2 provider)
      {
        var decimalSeparator = provider.CurrencyDecimalSeparator;
        var groupSeparator = provider.CurrencyGroupSeparator;
        var r = new SpacedPartFormatter(decimalSeparator, groupSeparator);
        ReadLeadingText(nodes, text, r);
        r.part.extraText = TextSpanExtensions.GetInnerText(nodes[1].Span, text);
        r.part.padChar = TextSpanExtensions.GetText(nodes[2].Span, text)[1];
        r.afterText = TextSpanExtensions.GetText(nodes[3].Span, text);
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// Decimal detection matches NumberPartFormatter.ReadTrailing. The last node is then kept
      /// whole as text for the writer, or, if it is an EscapeSpace, read from its second character
      /// so it can be shown as a transparent token.
      /// </summary>
      private static void ReadTrailing(IReadOnlyList<FormatNode> nodes, string text, SpacedPartFormatter formatter)
      {
        if (nodes[nodes.Count - 3].Kind == NumberFormatTokenKind.Dot)
        {
          formatter.part.decimalCount = nodes[nodes.Count - 2].Span.Count;
          formatter.part.hasDecimal = true;
        }
        else if (nodes[nodes.Count - 2].Kind == NumberFormatTokenKind.Dot)
        {
          formatter.part.hasDecimal = true;
        }

        formatter.hasEscapedTrailing = nodes[nodes.Count - 1].Kind == NumberFormatTokenKind.EscapeSpace;
        if (formatter.hasEscapedTrailing)
        {
          formatter.trailingText = TextSpanExtensions.GetTextFrom(nodes[nodes.Count - 1].Span, text, 1);
        }
        else
        {
          formatter.trailingText = TextSpanExtensions.GetText(nodes[nodes.Count - 1].Span, text);
        }
      }

      /// <summary>
      /// A leading node of any kind other than EscapeSpace is kept whole and sets hasPlainLeading;
      /// an EscapeSpace node is read from its second character.
      /// </summary>
      private static void ReadLeadingText(IReadOnlyList<FormatNode> nodes, string text, SpacedPartFormatter formatter)
      {
        formatter.hasPlainLeading = nodes[0].Kind != NumberFormatTokenKind.EscapeSpace;
        if (formatter.hasPlainLeading)
        {
          formatter.part.mainText = TextSpanExtensions.GetText(nodes[0].Span, text);
        }
        else
        {
          formatter.part.mainText = TextSpanExtensions.GetTextFrom(nodes[0].Span, text, 1);
        }
      }

      /// <summary>
      /// There is no extra-text node: the pad character is at 1 and afterText at 2, so extraText
      /// stays null.
      /// </summary>
      public static SpacedPartFormatter ParseEscaped(IReadOnlyList<FormatNode> nodes, string text, NumberFormatProvider2 provider)
      {
        var decimalSeparator = provider.CurrencyDecimalSeparator;
        var groupSeparator = provider.CurrencyGroupSeparator;
        var r = new SpacedPartFormatter(decimalSeparator, groupSeparator);
        ReadLeadingText(nodes, text, r);
        r.part.padChar = TextSpanExtensions.GetText(nodes[1].Span, text)[1];
        r.afterText = TextSpanExtensions.GetText(nodes[2].Span, text);
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// The extra text is node 1's full text; the rest follows the layout of ParseStandard.
      /// </summary>
      public static SpacedPartFormatter ParseSpacedFraction(IReadOnlyList<FormatNode> nodes, string text, NumberFormatProvider2 provider)
      {
        var decimalSeparator = provider.CurrencyDecimalSeparator;
        var groupSeparator = provider.CurrencyGroupSeparator;
        var r = new SpacedPartFormatter(decimalSeparator, groupSeparator);
        ReadLeadingText(nodes, text, r);
        r.part.extraText = TextSpanExtensions.GetText(nodes[1].Span, text);
        r.part.padChar = TextSpanExtensions.GetText(nodes[2].Span, text)[1];
        r.afterText = TextSpanExtensions.GetText(nodes[3].Span, text);
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// Uses the FindSeparator span of node 1 as extra text, with the pad character at 2 and
      /// afterText at 3.
      /// </summary>
      internal static SpacedPartFormatter ParseFractionLeader(IReadOnlyList<FormatNode> nodes, string text, NumberFormatProvider2 provider)
      {
        var decimalSeparator = provider.CurrencyDecimalSeparator;
        var groupSeparator = provider.CurrencyGroupSeparator;
        var r = new SpacedPartFormatter(decimalSeparator, groupSeparator);
        ReadLeadingText(nodes, text, r);
        r.part.extraText = TextSpanExtensions.GetText(TextSpanExtensions.FindSeparator(nodes[1].Span, text), text);
        r.part.padChar = TextSpanExtensions.GetText(nodes[2].Span, text)[1];
        r.afterText = TextSpanExtensions.GetText(nodes[3].Span, text);
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// Like ParseFractionLeader, but reads no afterText, so Render passes nothing to t after the
      /// digits.
      /// </summary>
      internal static SpacedPartFormatter ParseFractionSimple(IReadOnlyList<FormatNode> nodes, string text, NumberFormatProvider2 provider)
      {
        var decimalSeparator = provider.CurrencyDecimalSeparator;
        var groupSeparator = provider.CurrencyGroupSeparator;
        var r = new SpacedPartFormatter(decimalSeparator, groupSeparator);
        ReadLeadingText(nodes, text, r);
        r.part.extraText = TextSpanExtensions.GetText(TextSpanExtensions.FindSeparator(nodes[1].Span, text), text);
        r.part.padChar = TextSpanExtensions.GetText(nodes[2].Span, text)[1];
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// Performs the same steps as ParseFractionLeader.
      /// </summary>
      internal static SpacedPartFormatter ParseFractionSpaced(IReadOnlyList<FormatNode> nodes, string text, NumberFormatProvider2 provider)
      {
        var decimalSeparator = provider.CurrencyDecimalSeparator;
        var groupSeparator = provider.CurrencyGroupSeparator;
        var r = new SpacedPartFormatter(decimalSeparator, groupSeparator);
        ReadLeadingText(nodes, text, r);
        r.part.extraText = TextSpanExtensions.GetText(TextSpanExtensions.FindSeparator(nodes[1].Span, text), text);
        r.part.padChar = TextSpanExtensions.GetText(nodes[2].Span, text)[1];
        r.afterText = TextSpanExtensions.GetText(nodes[3].Span, text);
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// The extra text is node 1's FindSeparator span plus all of node 2, which moves the pad
      /// character to node 3 and afterText to node 4.
      /// </summary>
      internal static SpacedPartFormatter ParseFractionRepeat(IReadOnlyList<FormatNode> nodes, string text, NumberFormatProvider2 provider)
      {
        var decimalSeparator = provider.CurrencyDecimalSeparator;
        var groupSeparator = provider.CurrencyGroupSeparator;
        var r = new SpacedPartFormatter(decimalSeparator, groupSeparator);
        ReadLeadingText(nodes, text, r);
        r.part.extraText = TextSpanExtensions.GetText(TextSpanExtensions.FindSeparator(nodes[1].Span, text), text) + TextSpanExtensions.GetText(nodes[2].Span, text);
        r.part.padChar = TextSpanExtensions.GetText(nodes[3].Span, text)[1];
        r.afterText = TextSpanExtensions.GetText(nodes[4].Span, text);
        ReadTrailing(nodes, text, r);
        return r;
      }
    }

    /// <summary>
    /// Renders the zero section without looking at the number: Render uses only texts fixed at
    /// parse time. It has no DigitWriter2 and no decimal settings.
    /// </summary>
    class SymbolPartFormatter
    {
      private string trailingText;
      private string innerText;
      private string symbolText;
      private string leadingText;
      private char padChar;

      /// <summary>
      /// The prefix tokens are the transparent leading text plus, when symbolText was parsed, a
      /// visible symbol. The suffix tokens are innerText followed by the transparent trailingText.
      /// </summary>
      internal FormatSymbolInfo Render(DecimalNumber number)
      {
        var fi = new FormatPart2[symbolText != null ? 2 : 1];
        fi[0].Color = PaletteColor.Transparent;
        fi[0].Text = leadingText;
        if (symbolText != null)
          fi[1].Text = symbolText;
        return new FormatSymbolInfo
        {
          PrefixTokens = fi,
          SuffixTokens = new[]
          {
            new FormatPart2 { Text = innerText },
            new FormatPart2 { Color = PaletteColor.Transparent, Text = trailingText },
          },
          Symbol = padChar,
        };
      }

      /// <summary>
      /// Node layout: 0 leading text, 1 inner symbol text, 2 pad character at index 1, 3 inner
      /// text. The last two nodes go to ReadTrailing.
      /// </summary>
      public static SymbolPartFormatter ParseStandard(IReadOnlyList<FormatNode> nodes, string text)
      {
        var r = new SymbolPartFormatter();
        ReadLeadingText(nodes, text, r);
        r.symbolText = TextSpanExtensions.GetInnerText(nodes[1].Span, text);
        r.padChar = TextSpanExtensions.GetText(nodes[2].Span, text)[1];
        r.innerText = TextSpanExtensions.GetInnerText(nodes[3].Span, text);
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// If the node before the last is a QuestionMarkSequence, that span's length in '0'
      /// characters is placed before the trailing text. For example, a span of length 2 with
      /// trailing text ")" gives "00)". Otherwise trailingText is just the last node read from its
      /// second character.
      /// </summary>
      private static void ReadTrailing(IReadOnlyList<FormatNode> nodes, string text, SymbolPartFormatter formatter)
      {
        var previous = nodes[nodes.Count - 2];
        int? zeroCount = null;
        if (previous.Kind == NumberFormatTokenKind.QuestionMarkSequence)
        {
          zeroCount = previous.Span.Count;
        }

        formatter.trailingText = TextSpanExtensions.GetTextFrom(nodes[nodes.Count - 1].Span, text, 1);
        if (zeroCount.HasValue)
        {
          formatter.trailingText = new string(Enumerable.Repeat('0', zeroCount.Value).ToArray()) + formatter.trailingText;
        }
      }

      private static void ReadLeadingText(IReadOnlyList<FormatNode> nodes, string text, SymbolPartFormatter formatter)
      {
        formatter.leadingText = TextSpanExtensions.GetTextFrom(nodes[0].Span, text, 1);
      }

      /// <summary>
      /// The symbol text is the FindSeparator span of node 1 instead of its inner text.
      /// </summary>
      public static SymbolPartFormatter ParseSymbolPrefix(IReadOnlyList<FormatNode> nodes, string text)
      {
        var r = new SymbolPartFormatter();
        ReadLeadingText(nodes, text, r);
        r.symbolText = TextSpanExtensions.GetText(TextSpanExtensions.FindSeparator(nodes[1].Span, text), text);
        r.padChar = TextSpanExtensions.GetText(nodes[2].Span, text)[1];
        r.innerText = TextSpanExtensions.GetInnerText(nodes[3].Span, text);
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// The symbol text joins node 1's FindSeparator span and all of node 2, so the pad character
      /// and inner text shift to nodes 3 and 4.
      /// </summary>
      public static SymbolPartFormatter ParseGrouped(IReadOnlyList<FormatNode> nodes, string text)
      {
        var r = new SymbolPartFormatter();
        ReadLeadingText(nodes, text, r);
        r.symbolText = TextSpanExtensions.GetText(TextSpanExtensions.FindSeparator(nodes[1].Span, text), text) + TextSpanExtensions.GetText(nodes[2].Span, text);
        r.padChar = TextSpanExtensions.GetText(nodes[3].Span, text)[1];
        r.innerText = TextSpanExtensions.GetInnerText(nodes[4].Span, text);
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// There is no symbol node, so symbolText stays null and Render gives a single prefix token;
      /// the pad character is at 1 and the inner text at 2.
      /// </summary>
      public static SymbolPartFormatter ParseNoDigits(IReadOnlyList<FormatNode> nodes, string text)
      {
        var r = new SymbolPartFormatter();
        ReadLeadingText(nodes, text, r);
        r.padChar = TextSpanExtensions.GetText(nodes[1].Span, text)[1];
        r.innerText = TextSpanExtensions.GetInnerText(nodes[2].Span, text);
        ReadTrailing(nodes, text, r);
        return r;
      }

      /// <summary>
      /// The symbol text is node 1's full text.
      /// </summary>
      public static SymbolPartFormatter ParseSymbolSuffix(IReadOnlyList<FormatNode> nodes, string text)
      {
        var r = new SymbolPartFormatter();
        ReadLeadingText(nodes, text, r);
        r.symbolText = TextSpanExtensions.GetText(nodes[1].Span, text);
        r.padChar = TextSpanExtensions.GetText(nodes[2].Span, text)[1];
        r.innerText = TextSpanExtensions.GetInnerText(nodes[3].Span, text);
        ReadTrailing(nodes, text, r);
        return r;
      }
    }

    /// <summary>
    /// Wraps a string value between the prefix and suffix read from nodes 0 and 2, each from its
    /// second character; node 1 is not read.
    /// </summary>
    class TextPartFormatter
    {
      private string prefix;
      private string suffix;

      public static TextPartFormatter Parse(IReadOnlyList<FormatNode> nodes, string text)
      {
        return new TextPartFormatter() {prefix = TextSpanExtensions.GetTextFrom(nodes[0].Span, text, 1), suffix = TextSpanExtensions.GetTextFrom(nodes[2].Span, text, 1)};
      }

      /// <summary>
      /// All three pieces go into PrefixTokens, with the value itself in the default color between
      /// two transparent texts; SuffixTokens and Symbol are left unset.
      /// </summary>
      internal FormatSymbolInfo Render(string value)
      {
        var r = new FormatSymbolInfo();
        var fi = new FormatPart2[]
        {
          new FormatPart2 {Color = PaletteColor.Transparent, Text = prefix},
          new FormatPart2 {Text = value},
          new FormatPart2 {Color = PaletteColor.Transparent, Text = suffix}
        };
        r.PrefixTokens = fi;
        return r;
      }
    }

    /// <summary>
    /// Per-section settings filled by the parse routines. The defaults are null texts, a '\0' pad
    /// character, no decimal point and zero decimals, and these remain whenever a routine does not
    /// set a field.
    /// </summary>
    private struct FormatPart
    {
      internal string mainText;
      internal string extraText;
      internal char padChar;
      internal bool hasDecimal;
      internal int decimalCount;
    }
  }
}
