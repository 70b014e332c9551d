/*
 * Formats a number with one general numeric section: digit placeholders, a decimal point, an
 * optional exponent, literals, a fill character and a colour. The constructor turns the section's
 * nodes into a list of FormatToken parts and records where the decimal and exponent parts begin.
 * It also counts placeholder digits per region and reverses the integer parts in place. Each
 * formatting call first runs Prepare, which rounds the value and fills the shared state with digit
 * arrays. BuildText, AddAllRuns and Format then walk the parts region by region, setting
 * state.section so each digit part draws from the right digit array.
 */
#nullable disable
namespace GrapeCity.Documents.Excel
{
  internal sealed class NumericFormatSection : FormatSection
  {
    /// <summary>
    /// Integer-region parts are stored reversed, so index 0 is the rightmost integer part.
    /// </summary>
    private readonly System.Collections.Generic.IReadOnlyList<FormatToken> parts;
    /// <summary>
    /// List index of the first decimal point part, or -1. The integer region ends here.
    /// </summary>
    private readonly int decimalIndex;
    /// <summary>
    /// List index of the first exponent literal, or -1. It bounds the decimal region.
    /// </summary>
    private readonly int exponentIndex;
    /// <summary>
    /// List position where the first fill node appeared; no part is added for it, so parts before
    /// this index go left of the fill.
    /// </summary>
    private readonly int fillIndex;
    private readonly int integerDigitCount;
    private readonly int decimalDigitCount;
    private readonly int exponentDigitCount;
    /// <summary>
    /// Stays null unless a locale tag and a DbNumber level of 1 to 3 both apply.
    /// </summary>
    private readonly char[] digitChars;
    private readonly System.Nullable<PaletteColor> color;
    private readonly char fillChar;
    private readonly bool useGrouping;
    private readonly DigitWriter2 writer;
    /// <summary>
    /// Rebuilt by every Prepare call; the part objects read and advance it during output.
    /// </summary>
    private NumericFormatSection.FormatState state;

    public override bool HasCondition => true;

    public NumericFormatSection(
      System.Collections.Generic.IReadOnlyList<FormatNode> nodes,
      string pattern,
      ConditionBase condition,
      InvariantFormats formats)
      : base(nodes, pattern, condition)
    {
      this.decimalIndex = -1;
      this.exponentIndex = -1;
      this.fillIndex = -1;
      NumberFormatProvider2 provider = formats.FormatProvider;
      this.writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
      int firstDigitNode = -1;
      int lastDigitNode = -1;
      int scientificIndex = 1;
      int dotIndex = nodes.Count;
      // The loop keeps overwriting both indices, so each ends at the last Dot or Scientific node.
      // With no Dot, dotIndex stays nodes.Count.
      for (int index = 0; index < nodes.Count; ++index)
      {
        FormatNode current = nodes[index];
        NumberFormatTokenKind kind = current.Kind;
        switch (kind)
        {
          case NumberFormatTokenKind.Dot:
            dotIndex = index;
            continue;
          case NumberFormatTokenKind.Scientific:
            scientificIndex = index;
            continue;
          default:
            continue;
        }
      }
      // Finds the first and last node before the decimal point for which IsElapsedTimeToken holds.
      // A comma between them turns on grouping.
      for (int index = 0; index < dotIndex; ++index)
      {
        if (FormatParsing.IsElapsedTimeToken(nodes[index].Kind))
        {
          if (firstDigitNode < 0)
            firstDigitNode = index;
          lastDigitNode = index;
        }
      }
      int lastExponentDigitNode = -1;
      for (int index = scientificIndex + 1; index < nodes.Count; ++index)
      {
        if (FormatParsing.IsElapsedTimeToken(nodes[index].Kind))
          lastExponentDigitNode = index;
      }
      // Parts built from these node indices get isEdge set.
      System.Collections.Generic.List<int> edgeNodes = new System.Collections.Generic.List<int>();
      if (firstDigitNode >= 0)
        edgeNodes.Add(firstDigitNode);
      if (lastExponentDigitNode > 0)
        edgeNodes.Add(lastExponentDigitNode);
      System.Collections.Generic.List<FormatToken> list = new System.Collections.Generic.List<FormatToken>();
      IFormatTokenBuilder tokenBuilder = null;
      int dbNumberLevel = 0;
      int decimalCount = 0;
      int integerCount = 0;
      int exponentCount = 0;
      for (int nodeIndex = 0; nodeIndex < nodes.Count; ++nodeIndex)
      {
        FormatNode node = nodes[nodeIndex];
        int length = node.Span.Count;
        switch (node.Kind)
        {
          case NumberFormatTokenKind.Condition:
            continue;
          case NumberFormatTokenKind.Dot:
            // Only the first Dot sets decimalIndex; it is recorded as the list position before the
            // part is added.
            if (this.decimalIndex < 0)
              this.decimalIndex = list.Count;
            list.Add(new NumericFormatSection.DecimalPointPart(node.Span));
            continue;
          case NumberFormatTokenKind.Scientific:
            if (this.exponentIndex < 0)
              this.exponentIndex = list.Count;
            TokenSpan scientificSpan = node.Span;
            // Only the first character of the scientific node becomes a literal. A trailing '+'
            // adds a part that always prints the exponent sign; otherwise the added part prints
            // '-' only for negative exponents.
            bool explicitSign = pattern[node.Span.Last] == '+';
            TokenSpan exponentSpan = new TokenSpan(scientificSpan.Start, 1);
            list.Add(new LiteralToken(exponentSpan, pattern, false));
            if (explicitSign)
            {
              list.Add(new NumericFormatSection.SignCharPart(exponentSpan, this));
              continue;
            }
            list.Add(new NumericFormatSection.NegativeSignPart(exponentSpan, this));
            continue;
          case NumberFormatTokenKind.Fill:
            // The fill character is the last character of its node; a later fill node replaces the
            // character but not the first fillIndex.
            this.fillChar = pattern[node.Span.Last];
            if (this.fillIndex < 0)
            {
              this.fillIndex = list.Count;
              continue;
            }
            continue;
          case NumberFormatTokenKind.CommaSequence:
            // Commas count only when strictly between the first and last integer digit nodes;
            // leading or trailing commas are dropped.
            if (firstDigitNode < nodeIndex && lastDigitNode > nodeIndex)
            {
              this.useGrouping = true;
              continue;
            }
            continue;
          case NumberFormatTokenKind.Percentage:
            list.Add(new LiteralToken(node.Span, pattern, false));
            continue;
          case NumberFormatTokenKind.EscapeSpace:
            int escapedSpaceStart = node.Span.Start;
            // Escape nodes keep only the character after the escape; an escaped space is flagged
            // by the last argument.
            list.Add(new LiteralToken(new TokenSpan(escapedSpaceStart + 1, 1), pattern, true));
            continue;
          case NumberFormatTokenKind.EscapeChar:
            int escapedCharStart = node.Span.Start;
            list.Add(new LiteralToken(new TokenSpan(escapedCharStart + 1, 1), pattern, false));
            continue;
          case NumberFormatTokenKind.DbNumber:
            dbNumberLevel = DbNumberParser.GetLevel(pattern, node);
            continue;
          case NumberFormatTokenKind.GlobalizationTag:
            tokenBuilder = FormatResolver.ResolveFromLocale(pattern, node, formats);
            continue;
          case NumberFormatTokenKind.LocalizedCurrency:
            int currencyStart = node.Span.Start;
            int currencyLength = length;
            // The symbol starts two characters into the node. If that character is a letter, the
            // span is the node length minus 3; otherwise it is one character.
            int symbolStart = currencyStart + 2;
            int symbolLength = char.IsLetter(pattern[symbolStart]) ? currencyLength - 3 : 1;
            list.Add(new LiteralToken(new TokenSpan(symbolStart, symbolLength), pattern, false));
            continue;
          case NumberFormatTokenKind.Color:
            PaletteColor result;
            // The colour name is parsed case-insensitively from the node's inner text. Unknown
            // names and Transparent leave the colour unset.
            if (System.Enum.TryParse<PaletteColor>(TextSpanExtensions.GetInnerText(node.Span, this.Pattern), true, out result) && result != PaletteColor.Transparent)
            {
              this.color = new System.Nullable<PaletteColor>(result);
              continue;
            }
            continue;
          case NumberFormatTokenKind.ExplicitConstant:
            int constantStart = node.Span.Start;
            int constantLength = length;
            // Drops the first and last characters of an explicit constant.
            list.Add(new LiteralToken(new TokenSpan(constantStart + 1, constantLength - 2), pattern, false));
            continue;
          case NumberFormatTokenKind.ImplicitConstant:
            list.Add(new LiteralToken(node.Span, pattern, false));
            continue;
          case NumberFormatTokenKind.QuestionMarkSequence:
            list.Add(new NumericFormatSection.PlaceholderDigitPart(node.Span, this, edgeNodes.Contains(nodeIndex)));
            this.AddDigitCount(ref exponentCount, ref decimalCount, ref integerCount, length);
            continue;
          case NumberFormatTokenKind.SharpSequence:
            // A # run right before the decimal point, or right before the exponent when there is
            // no point, is split so its last character becomes a zero part. For example, "###"
            // gives an optional part for "##" and a zero part for the final "#".
            if (dotIndex == nodes.Count && scientificIndex == nodeIndex + 1 || dotIndex == nodeIndex + 1)
            {
              if (node.Span.Count == 1)
              {
                list.Add(new NumericFormatSection.ZeroDigitPart(node.Span, this, edgeNodes.Contains(nodeIndex)));
              }
              else
              {
                list.Add(new NumericFormatSection.OptionalDigitPart(TextSpanExtensions.SliceSpan(node.Span, 0, node.Span.Count - 1), this, edgeNodes.Contains(nodeIndex)));
                list.Add(new NumericFormatSection.ZeroDigitPart(TextSpanExtensions.SkipChars(node.Span, node.Span.Count - 1), this, edgeNodes.Contains(nodeIndex)));
              }
            }
            else if (scientificIndex == nodeIndex - 1)
            {
              if (node.Span.Count == 1)
              {
                list.Add(new NumericFormatSection.ZeroDigitPart(node.Span, this, edgeNodes.Contains(nodeIndex)));
              }
              else
              {
                list.Add(new NumericFormatSection.ZeroDigitPart(TextSpanExtensions.SkipChars(node.Span, node.Span.Count - 1), this, edgeNodes.Contains(nodeIndex)));
                list.Add(new NumericFormatSection.OptionalDigitPart(TextSpanExtensions.SliceSpan(node.Span, 0, node.Span.Count - 1), this, edgeNodes.Contains(nodeIndex)));
              }
            }
            else
              list.Add(new NumericFormatSection.OptionalDigitPart(node.Span, this, edgeNodes.Contains(nodeIndex)));
            // Digit counts are booked by AddDigitCount using the indices set so far in this same
            // pass, so this loop must keep node order.
            this.AddDigitCount(ref exponentCount, ref decimalCount, ref integerCount, length);
            continue;
          case NumberFormatTokenKind.ZeroSequence:
            list.Add(new NumericFormatSection.ZeroDigitPart(node.Span, this, edgeNodes.Contains(nodeIndex)));
            this.AddDigitCount(ref exponentCount, ref decimalCount, ref integerCount, length);
            continue;
          default:
            // Any node kind without a case aborts construction with NumberFormatParseException.
            throw new NumberFormatParseException(new System.ArgumentException("Ambitious format string detected."));
        }
      }
      this.parts = list;
      this.integerDigitCount = integerCount;
      this.exponentDigitCount = exponentCount;
      this.decimalDigitCount = decimalCount;
      // digitChars is taken from the builder's DateTokens only when a globalization tag gave a
      // builder with IsFraction set and the DbNumber level is 1, 2 or 3.
      if (!(tokenBuilder == null || !tokenBuilder.IsFraction || dbNumberLevel > 3 || dbNumberLevel < 1))
        this.digitChars = tokenBuilder.DateTokens[dbNumberLevel];
      // The integer region, which ends at the decimal point, else at the exponent, else at the
      // list end, is reversed in place. parts refers to the same list, so it sees the reversal.
      int reverseCount = 0;
      if (this.integerDigitCount > 0)
      {
        reverseCount = this.decimalIndex;
        if (this.decimalIndex < 0)
          reverseCount = this.exponentIndex;
        if (reverseCount < 0)
          reverseCount = list.Count;
        list.Reverse(0, reverseCount);
      }
    }

    /// <summary>
    /// Books a digit run into whichever region the constructor has reached. It goes to the exponent
    /// once one is seen, else to the decimal part once a point is seen, else to the integer part. A
    /// 2-long run before any point adds 2 to integerCount.
    /// </summary>
    private void AddDigitCount(ref int exponentCount, ref int decimalCount, ref int integerCount, int length)
    {
      if (this.exponentIndex < 0)
      {
        if (this.decimalIndex >= 0)
          decimalCount += length;
        else
          integerCount += length;
      }
      else
        exponentCount += length;
    }

    /// <summary>
    /// Resets all per-call state and rounds the value so it fits the available placeholders. With 1
    /// integer and 2 decimal placeholders, significantDigits is 3. A 5-digit value is rounded to 3
    /// significant digits, missingDigits becomes 0 and digits is max(1, 1 - 0) = 1.
    /// </summary>
    private void Prepare(double value)
    {
      this.writer.Clear();
      DecimalNumber number = DecimalNumber.FromDouble(value);
      bool isNegative = number.IsNegative;
      int digitCount = number.DigitCount;
      int significantDigits = this.integerDigitCount + this.decimalDigitCount;
      if (digitCount > significantDigits)
      {
        number = number.RoundToSignificantDigits(significantDigits);
        digitCount = significantDigits;
      }
      int missingDigits = significantDigits - digitCount;
      // At least one place is always kept, even when there are more missing digits than integer
      // placeholders.
      int digits = System.Math.Max(1, this.integerDigitCount - missingDigits);
      number = number.WithLastPlace(digits);
      int exponent = number.PlaceCount;
      // A fresh state has section IntegerPart, the enum's zero value, which BuildText's integer
      // loop relies on. It also zeroes all padding counters.
      this.state = new NumericFormatSection.FormatState();
      this.state.exponentIsNegative = exponent < 0;
      // Exponent digits are stored reversed, like the integer digits, while decimal digits stay in
      // reading order.
      this.state.exponentDigits = ReverseExtensions.Reversed<int>(DigitSplitter.SplitDigits(System.Math.Abs(exponent)));
      this.state.integerText = DigitSplitter.ToReversedDigitArray(number.IntegerDigits);
      this.state.decimalText = DigitSplitter.ToDigitArray(number.FractionDigits);
      this.state.isNegative = isNegative;
    }

    public override string FormatText(double a)
    {
      this.Prepare(a);
      return this.BuildText();
    }

    /// <summary>
    /// Integer parts are written through the reversed list into the writer and copied once. Decimal
    /// and exponent parts are then appended straight to the builder in list order.
    /// </summary>
    private string BuildText()
    {
      System.Text.StringBuilder builder = StringBuilderCache.Acquire(16);
      // The leading minus is left out when the context reports IsNegativeBound.
      if (this.state.isNegative && !this.Context.IsNegativeBound)
        builder.Append('-');
      if (this.integerDigitCount > 0)
      {
        int end = this.decimalIndex;
        if (this.decimalIndex < 0)
          end = this.exponentIndex;
        if (end < 0)
          end = this.parts.Count;
        for (int index = 0; index < end; ++index)
        {
          FormatToken part = this.parts[index];
          // Finish recomputes each part's available digit count before it writes.
          part.Finish();
          part.WriteTo(this.writer);
        }
        builder.Append(this.writer.ToArray());
        this.writer.Clear();
      }
      this.state.section = NumericFormatSection.NumberSection.DecimalPart;
      // The decimal loop stops at exponentIndex, or at the end of the parts when there is no
      // exponent.
      if (this.decimalIndex >= 0)
      {
        for (int index = System.Math.Max(0, this.decimalIndex); index < (this.exponentIndex < 0 ? this.parts.Count : this.exponentIndex); ++index)
        {
          FormatToken part = this.parts[index];
          part.Reset();
          part.AppendTo(builder);
        }
      }
      this.state.section = NumericFormatSection.NumberSection.ExponentPart;
      // The exponent region is emitted only when the exponent has digit placeholders.
      if (this.exponentDigitCount > 0)
      {
        for (int index = this.exponentIndex; index < this.parts.Count; ++index)
        {
          FormatToken part = this.parts[index];
          part.Reset();
          part.AppendTo(builder);
        }
      }
      return StringBuilderCache.ReleaseToString(builder);
    }

    /// <summary>
    /// Same text as FormatText; the colour given is the section colour, whatever the value.
    /// </summary>
    public override string FormatWithColor(double a, out System.Nullable<PaletteColor> b)
    {
      this.Prepare(a);
      b = this.color;
      return this.BuildText();
    }

    /// <summary>
    /// Chooses the fill kind from the current section and hands the part range [start, end) to
    /// DigitWriter.BuildRuns. Integer and exponent regions use TransparentColor and the decimal
    /// region uses ColorTransparent.
    /// </summary>
    private void AddRuns(
      System.Collections.Generic.List<FormatPart2> runs,
      int start,
      int end,
      bool isInteger)
    {
      FillKind fillKind;
      switch (this.state.section)
      {
        case NumericFormatSection.NumberSection.IntegerPart:
          fillKind = FillKind.TransparentColor;
          break;
        case NumericFormatSection.NumberSection.DecimalPart:
          fillKind = FillKind.ColorTransparent;
          break;
        case NumericFormatSection.NumberSection.ExponentPart:
          fillKind = FillKind.TransparentColor;
          break;
        default:
          fillKind = FillKind.Unknown;
          break;
      }
      DigitWriter.BuildRuns(runs, this.writer, this.color, start, end, isInteger, this.parts, new System.Nullable<FillKind>(fillKind));
    }

    public override System.Collections.Generic.IReadOnlyList<FormatPart2> GetTokens(
      double a)
    {
      this.Prepare(a);
      System.Collections.Generic.List<FormatPart2> runs = new System.Collections.Generic.List<FormatPart2>();
      this.AddAllRuns(runs);
      return runs;
    }

    /// <summary>
    /// Adds runs for the sign, integer, decimal and exponent regions in order, setting
    /// state.section before each so the digit parts draw from the right array.
    /// </summary>
    private void AddAllRuns(System.Collections.Generic.List<FormatPart2> runs)
    {
      // The minus run carries the section colour, like the digit runs.
      if (this.state.isNegative)
        runs.Add(new FormatPart2()
        {
          Text = "-",
          Color = this.color
        });
      int position = 0;
      // integerDigitCount is never negative, so this always runs; without a decimal point the
      // integer runs end at the exponent, as in BuildText.
      int integerEnd = this.decimalIndex < 0 ? this.exponentIndex : this.decimalIndex;
      if (this.integerDigitCount >= 0)
      {
        this.state.section = NumericFormatSection.NumberSection.IntegerPart;
        this.AddRuns(runs, 0, integerEnd, true);
        position = integerEnd;
      }
      if (this.decimalDigitCount >= 0)
      {
        this.state.section = NumericFormatSection.NumberSection.DecimalPart;
        this.AddRuns(runs, position, this.exponentIndex, false);
        position = this.exponentIndex;
      }
      if (this.exponentDigitCount < 0)
        return;
      this.state.section = NumericFormatSection.NumberSection.ExponentPart;
      this.AddRuns(runs, this.exponentIndex, this.parts.Count, false);
    }

    /// <summary>
    /// With a fill character, runs before the fill position go to PrefixTokens and the rest to
    /// SuffixTokens, and Symbol holds the fill character. Without one, all runs go to SuffixTokens.
    /// </summary>
    public override FormatSymbolInfo Format(double a)
    {
      this.Prepare(a);
      FormatSymbolInfo info = new FormatSymbolInfo();
      if (this.fillIndex >= 0)
      {
        info.Symbol = this.fillChar;
        // Both lists come from ListPool; any that stays empty is returned to the pool instead of
        // being attached.
        System.Collections.Generic.List<FormatPart2> prefixParts = ListPool.Take();
        System.Collections.Generic.List<FormatPart2> suffixParts = ListPool.Take();
        System.Collections.Generic.List<FormatPart2> current = prefixParts;
        if (this.state.isNegative)
          current.Add(new FormatPart2()
          {
            Text = "-",
            Color = this.color
          });
        // A minus run is added to the prefix before this switch, so with fillIndex 0 it still
        // comes before the fill.
        if (this.fillIndex == 0)
          current = suffixParts;
        int position = 0;
        int integerEnd = this.decimalIndex < 0 ? this.exponentIndex : this.decimalIndex;
        if (this.integerDigitCount >= 0)
        {
          this.state.section = NumericFormatSection.NumberSection.IntegerPart;
          // A fill inside the integer region splits that region: parts before fillIndex go to the
          // prefix list and the rest to the suffix list.
          if (this.fillIndex > 0 && this.fillIndex < integerEnd)
          {
            this.AddRuns(current, 0, this.fillIndex, true);
            current = suffixParts;
            this.AddRuns(current, this.fillIndex, integerEnd, true);
          }
          else
            this.AddRuns(current, 0, integerEnd, true);
          position = integerEnd;
        }
        // A fill exactly at the end of the integer region moves the decimal runs to the suffix
        // list.
        if (this.fillIndex > 0 && this.fillIndex == position)
          current = suffixParts;
        if (this.decimalDigitCount >= 0)
        {
          this.state.section = NumericFormatSection.NumberSection.DecimalPart;
          // The same split as above, applied to the decimal region.
          if (this.fillIndex > position && this.fillIndex < this.exponentIndex)
          {
            this.AddRuns(current, position, this.fillIndex, false);
            current = suffixParts;
            this.AddRuns(current, this.fillIndex, this.exponentIndex, false);
          }
          else
            this.AddRuns(current, position, this.exponentIndex, false);
          position = this.exponentIndex;
        }
        if (this.fillIndex > 0 && this.exponentDigitCount > 0 && this.fillIndex == position)
          current = suffixParts;
        this.state.section = NumericFormatSection.NumberSection.ExponentPart;
        if (this.fillIndex > position && this.parts.Count < this.fillIndex)
        {
          this.AddRuns(current, position, this.fillIndex, false);
          current = suffixParts;
          this.AddRuns(current, this.fillIndex, this.parts.Count, false);
        }
        else
          this.AddRuns(current, position, this.parts.Count, false);
        if (prefixParts.Count > 0)
          info.PrefixTokens = prefixParts;
        else
          ListPool.Return(prefixParts);
        if (suffixParts.Count > 0)
          info.SuffixTokens = suffixParts;
        else
          ListPool.Return(suffixParts);
      }
      else
      {
        System.Collections.Generic.List<FormatPart2> runs = new System.Collections.Generic.List<FormatPart2>();
        this.AddAllRuns(runs);
        info.SuffixTokens = runs;
      }
      return info;
    }

    /// <summary>
    /// Returns how many digits a part may still take in the current section. This is the section's
    /// digit count minus its padding counter, capped at the request and floored at 0. With 4
    /// integer digits, integerPadding 1 and a request of 2, it returns min(3, 2) = 2.
    /// </summary>
    private int GetAvailableDigits(int requested)
    {
      int total = 0;
      int used = 0;
      switch (this.state.section)
      {
        case NumericFormatSection.NumberSection.IntegerPart:
          total = this.state.integerText.Length;
          used = this.state.integerPadding;
          break;
        case NumericFormatSection.NumberSection.DecimalPart:
          total = this.state.decimalText.Length;
          used = this.state.decimalPadding;
          break;
        case NumericFormatSection.NumberSection.ExponentPart:
          total = this.state.exponentDigits.Count;
          used = this.state.exponentPadding;
          break;
      }
      int remaining = total - used;
      return System.Math.Max(0, System.Math.Min(remaining, requested));
    }

    /// <summary>
    /// The colour does not depend on the value or on the name passed in.
    /// </summary>
    public override System.Nullable<PaletteColor> GetColor(double a) => this.color;

    public override System.Nullable<PaletteColor> GetColorByName(string a) => this.color;

    private enum NumberSection
    {
      IntegerPart,
      DecimalPart,
      ExponentPart,
    }

    /// <summary>
    /// Digit parts share the owner's state through the base field calendar. The three padding
    /// counters are passed by ref so that AppendRun and WriteRun can advance them.
    /// </summary>
    private abstract class NumberPartBase : RepeatedFieldToken<NumericFormatSection>
    {
      public NumberPartBase(
        TokenSpan span,
        NumericFormatSection owner,
        bool isEdge)
        : base(span, owner, isEdge)
      {
      }

      protected void AppendDigits(System.Text.StringBuilder builder, bool padWithZero) => this.AppendRun(builder, padWithZero, (int) this.calendar.state.section, ref this.calendar.state.integerPadding, ref this.calendar.state.decimalPadding, ref this.calendar.state.exponentPadding, this.calendar.useGrouping, this.calendar.digitChars, this.calendar.state.integerText, this.calendar.state.decimalText, this.calendar.state.exponentDigits);

      protected void WriteDigits(DigitWriter2 writer, bool padWithZero) => this.WriteRun(writer, padWithZero, (int) this.calendar.state.section, ref this.calendar.state.integerPadding, ref this.calendar.state.decimalPadding, ref this.calendar.state.exponentPadding, this.calendar.useGrouping, this.calendar.digitChars, this.calendar.state.integerText, this.calendar.state.decimalText, this.calendar.state.exponentDigits);
    }

    /// <summary>
    /// Written with zero padding, so this part prints zeros when digits run out.
    /// </summary>
    private class ZeroDigitPart : NumericFormatSection.NumberPartBase
    {
      public ZeroDigitPart(TokenSpan span, NumericFormatSection owner, bool isEdge)
        : base(span, owner, isEdge)
      {
      }

      public override int SignedWidth => -1;

      /// <summary>
      /// index is the number of real digits this part can take, up to its width.
      /// </summary>
      public override void Reset() => this.index = this.calendar.GetAvailableDigits(this.minWidth);

      public override void Finish() => this.Reset();

      public override void AppendTo(System.Text.StringBuilder builder) => this.AppendDigits(builder, true);

      public override void WriteTo(DigitWriter2 writer) => this.WriteDigits(writer, true);
    }

    /// <summary>
    /// Same as ZeroDigitPart, but written without zero padding.
    /// </summary>
    private class OptionalDigitPart : NumericFormatSection.NumberPartBase
    {
      public OptionalDigitPart(TokenSpan span, NumericFormatSection owner, bool isEdge)
        : base(span, owner, isEdge)
      {
      }

      public override int SignedWidth => -1;

      public override void Reset() => this.index = this.calendar.GetAvailableDigits(this.minWidth);

      public override void Finish() => this.Reset();

      public override void AppendTo(System.Text.StringBuilder builder) => this.AppendDigits(builder, false);

      public override void WriteTo(DigitWriter2 writer) => this.WriteDigits(writer, false);
    }

    /// <summary>
    /// Pads like ZeroDigitPart but reports a SignedWidth. It is -1 when the full width has digits,
    /// and otherwise the digit count found.
    /// </summary>
    private class PlaceholderDigitPart : NumericFormatSection.NumberPartBase
    {
      private int signedWidth = -1;

      public PlaceholderDigitPart(TokenSpan span, NumericFormatSection owner, bool isEdge)
        : base(span, owner, isEdge)
      {
      }

      public override int SignedWidth => this.signedWidth;

      public override void Reset()
      {
        this.index = this.calendar.GetAvailableDigits(this.minWidth);
        // If 3 positions are requested and only 1 digit is available, signedWidth becomes 1; with
        // 3 available it is -1.
        this.signedWidth = this.index == this.minWidth ? -1 : this.index;
      }

      public override void Finish() => this.Reset();

      public override void AppendTo(System.Text.StringBuilder builder) => this.AppendDigits(builder, true);

      public override void WriteTo(DigitWriter2 writer) => this.WriteDigits(writer, true);
    }

    private class SignCharPart : FormatToken
    {
      private readonly NumericFormatSection owner;

      public SignCharPart(TokenSpan span, NumericFormatSection owner)
        : base(span)
      {
        this.owner = owner;
      }

      public override int SignedWidth => -1;

      public override void Reset()
      {
      }

      public override void Finish()
      {
      }

      /// <summary>
      /// Always prints a sign, '+' or '-', from the exponent sign that Prepare recorded.
      /// </summary>
      public override void AppendTo(System.Text.StringBuilder builder) => builder.Append(this.owner.state.exponentIsNegative ? '-' : '+');

      public override void WriteTo(DigitWriter2 writer) => writer.Write(this.owner.state.exponentIsNegative ? '-' : '+');
    }

    private class NegativeSignPart : FormatToken
    {
      private readonly NumericFormatSection owner;

      public NegativeSignPart(TokenSpan span, NumericFormatSection owner)
        : base(span)
      {
        this.owner = owner;
      }

      public override int SignedWidth => -1;

      public override void Reset()
      {
      }

      public override void Finish()
      {
      }

      /// <summary>
      /// Prints nothing for a zero or positive exponent.
      /// </summary>
      public override void AppendTo(System.Text.StringBuilder builder)
      {
        if (!this.owner.state.exponentIsNegative)
          return;
        builder.Append('-');
      }

      public override void WriteTo(DigitWriter2 writer)
      {
        if (!this.owner.state.exponentIsNegative)
          return;
        writer.Write('-');
      }
    }

    private class DecimalPointPart : FormatToken
    {
      public DecimalPointPart(TokenSpan span)
        : base(span)
      {
      }

      public override int SignedWidth => -1;

      public override void Reset()
      {
      }

      public override void Finish()
      {
      }

      /// <summary>
      /// Always writes '.' itself rather than calling the writer's WriteDecimalSeparator.
      /// </summary>
      public override void AppendTo(System.Text.StringBuilder builder) => builder.Append('.');

      public override void WriteTo(DigitWriter2 writer) => writer.Write('.');
    }

    /// <summary>
    /// Per-call data shared by the section and its parts; Prepare replaces it before each format.
    /// </summary>
    private struct FormatState
    {
      public NumericFormatSection.NumberSection section;
      public int[] integerText;
      public int[] decimalText;
      public System.Collections.Generic.IReadOnlyList<int> exponentDigits;
      /// <summary>
      /// Count of digits already consumed from each section's array. GetAvailableDigits subtracts
      /// these.
      /// </summary>
      public int integerPadding;
      public int decimalPadding;
      public int exponentPadding;
      public bool isNegative;
      public bool exponentIsNegative;
    }
  }
}
