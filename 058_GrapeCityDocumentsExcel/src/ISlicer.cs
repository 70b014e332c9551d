using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a slicer.
/// </summary>
public interface ISlicer
{
    /// <summary>
    /// Gets or sets the caption.
    /// </summary>
    string Caption { get; set; }

    /// <summary>
    /// Gets or sets whether to show the header.
    /// </summary>
    bool DisplayHeader { get; set; }

    /// <summary>
    /// Gets or sets the height.
    /// </summary>
    double Height { get; set; }

    /// <summary>
    /// Gets or sets the left.
    /// </summary>
    double Left { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Gets or sets the number of columns.
    /// </summary>
    int NumberOfColumns { get; set; }

    /// <summary>
    /// Gets or sets the row height.
    /// </summary>
    double RowHeight { get; set; }

    /// <summary>
    /// Gets the slicer cache.
    /// </summary>
    ISlicerCache SlicerCache { get; }

    /// <summary>
    /// Gets the shape.
    /// </summary>
    IShape Shape { get; }

    /// <summary>
    ///  Gets or sets the top.
    /// </summary>
    double Top { get; set; }

    /// <summary>
    /// Gets or sets the width.
    /// </summary>
    double Width { get; set; }

    /// <summary>
    /// Deletes this slicer.
    /// </summary>
    void Delete();

    /// <summary>
    /// Sets the style of this slicer.
    /// </summary>
    ITableStyle Style { get; set; }

    /// <summary>
    /// Load settings from JSON data.
    /// </summary>
    void FromJson(string json);

    /// <summary>
    /// Save settings to JSON data.
    /// </summary>
    string ToJson();
}
