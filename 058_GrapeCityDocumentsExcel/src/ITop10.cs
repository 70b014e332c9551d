namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents top10 condition.
/// </summary>
public interface ITop10
{
    /// <summary>
    /// Gets or sets the range that should applies to.
    /// </summary>
    IRange AppliesTo { get; set; }

    /// <summary>
    /// Gets the border object.
    /// </summary>
    IBorders Borders { get; }

    /// <summary>
    /// Gets the font.
    /// </summary>
    IFont Font { get; }

    /// <summary>
    /// Gets the interior.
    /// </summary>
    IInterior Interior { get; }

    /// <summary>
    /// Gets or sets the number format.
    /// </summary>
    string NumberFormat { get; set; }

    /// <summary>
    /// Gets or sets whether the rank is a percentage.
    /// </summary>
    bool Percent { get; set; }

    /// <summary>
    /// Gets or sets the priority of this format condition.
    /// </summary>
    int Priority { get; set; }

    /// <summary>
    /// Gets or sets the rank.
    /// </summary>
    int Rank { get; set; }

    /// <summary>
    /// Gets or sets whether stop if true.
    /// </summary>
    bool StopIfTrue { get; set; }

    /// <summary>
    /// Gets or sets whether the top 10 is top or bottom.
    /// </summary>
    TopBottom TopBottom { get; set; }

    /// <summary>
    /// Gets the type of this format condition.
    /// </summary>
    FormatConditionType Type { get; }

    /// <summary>
    /// Deletes this format condition.
    /// </summary>
    void Delete();

    /// <summary>
    /// Sets to first priority.
    /// </summary>
    void SetFirstPriority();

    /// <summary>
    /// Sets to last priority.
    /// </summary>
    void SetLastPriority();

    /// <summary>
    /// Load settings from JSON data.
    /// </summary>
    void FromJson(string json);

    /// <summary>
    /// Save settings to JSON data.
    /// </summary>
    string ToJson();
}
