/*
 * Base for the section formatters. It holds the pattern text and supplies default INumberFormatter
 * members. Each numeric formatting entry point throws NotSupportedException unless a subclass
 * overrides it. For example, ColorOnlyFormat overrides FormatWithColor, the colorized and quoted
 * formats override GetTokens, and the padded and scientific formats override FormatText. The
 * defaults report Double as the parsed kind, no condition, no color, right alignment, the fixed
 * Kind as display kind, and the instance itself as sub-formatter.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel;
internal abstract class NumberFormatSection : INumberFormatter
{
private string pattern;
public virtual bool HasCondition => false;
public abstract CellFormatKind Kind { get; }
public abstract bool HasText { get; }
public virtual string Pattern
{
get
{
return pattern;
}
// Only subclasses set the pattern; the ones here assign tree.Text in their constructors.
protected set
{
pattern = value;
}
}
public virtual ParsedValueKind Sections => ParsedValueKind.Double;
/// <summary>
/// Text input becomes a single suffix part carrying the text unchanged; only Text is set on it.
/// </summary>
public virtual FormatSymbolInfo FormatString(string text)
{
FormatSymbolInfo result = new FormatSymbolInfo();
result.SuffixTokens = new FormatPart2[1]
{
new FormatPart2
{
Text = text
}
};
return result;
}
public virtual string FormatPlainText(string text)
{
return text;
}
public virtual FormatSymbolInfo FormatWithFlag(double value, bool flag)
{
throw new NotSupportedException();
}
public virtual FormatSymbolInfo Format(double value)
{
throw new NotSupportedException();
}
public virtual FormatSymbolInfo FormatWithContext(double value, INumberParser parser, double context)
{
throw new NotSupportedException();
}
public virtual IReadOnlyList<FormatPart2> GetTokens(double value)
{
throw new NotSupportedException();
}
public virtual string FormatWithColor(double value, out PaletteColor? color)
{
throw new NotSupportedException();
}
public virtual string FormatWithFlagText(double value, bool flag)
{
throw new NotSupportedException();
}
public virtual string FormatText(double value)
{
throw new NotSupportedException();
}
public virtual string FormatTextWithContext(double value, INumberParser parser, double context)
{
throw new NotSupportedException();
}
public bool IsPositive(double value)
{
return false;
}
public bool IsZero(double value)
{
return false;
}
public virtual PaletteColor? GetColor(double value)
{
return default(PaletteColor?);
}
public virtual PaletteColor? GetColorByName(string text)
{
return default(PaletteColor?);
}
public virtual HorizontalAlignment2 GetAlignmentFor(double value)
{
return HorizontalAlignment2.Right;
}
public bool IsNegative(double value)
{
return false;
}
public INumberFormatter GetSubFormatter(double value)
{
// A section has no sub-sections, so the same formatter serves every value.
return this;
}
/// <summary>
/// Display kind does not depend on the value or text; it is always Kind.
/// </summary>
public CellFormatKind GetDisplayKind(double value)
{
return this.Kind;
}
public CellFormatKind GetDisplayKindByText(string text)
{
return this.Kind;
}
public bool IsScientific(double value)
{
return false;
}
}
