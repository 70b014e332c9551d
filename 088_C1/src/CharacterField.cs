/*
 * Holds one editable mask field: a character pattern, its minimum and maximum repeat counts, and
 * the filter built from that pattern. Only the four-argument constructor builds CharFilter,
 * through CharacterFilterParser.CreateFilter, which throws FormatException for a null pattern.
 * Setting Pattern later does not rebuild the filter.
 */
using System.ComponentModel;
using C1.Win.Input.GrapeCity.Text.Filters;

internal class CharacterField : PatternField
{
    public CharacterField()
    {
    }

    public CharacterField(string pattern, int minCount, int maxCount)
    {
        Pattern = pattern;
        MinCount = minCount;
        MaxCount = maxCount;
        CharFilter = CharacterFilterParser.CreateFilter(pattern);
    }

    [DefaultValue(1)]
    public int MinCount { get; set; }

    [DefaultValue(ushort.MaxValue)]
    public int MaxCount { get; set; }

    public bool IsRequired { get; set; }

    [DefaultValue("")]
    public string Pattern { get; set; }

    public CharacterFilter CharFilter { get; set; }
}
