namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Represents details about the spliting results.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Each <see cref="PageSplitArea"/> describes a single area with margins and sizes,
  /// holding the <see cref="TextLayout"/> that represents the content of that area.
  /// </para>
  /// </remarks>
  public class PageSplitArea
  {
    TextLayout textLayout;
    float? columnWidth;
    float? rowHeight;

    float marginLeft;
    float marginRight;
    float marginTop;
    float marginBottom;

    /// <summary>
    /// Initializes a new instance of the <see cref="PageSplitArea"/> class.
    /// </summary>
    public PageSplitArea()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PageSplitArea"/> class.
    /// </summary>
    /// <param name="textLayout">The <see cref="TextLayout"/> whose margins and sizes are copied.</param>
    public PageSplitArea(TextLayout textLayout)
    {
      // Only margins and sizes are copied; the TextLayout property stays null until it is set.
      marginLeft = textLayout.MarginLeft;
      marginRight = textLayout.MarginRight;
      marginTop = textLayout.MarginTop;
      marginBottom = textLayout.MarginBottom;
      columnWidth = textLayout.ColumnWidth;
      rowHeight = textLayout.RowHeight;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PageSplitArea"/> class.
    /// </summary>
    /// <param name="pageSplitArea">The <see cref="PageSplitArea"/> to be copied.</param>
    public PageSplitArea(PageSplitArea pageSplitArea)
    {
      // Copies margins and sizes but not the TextLayout reference.
      marginLeft = pageSplitArea.MarginLeft;
      marginRight = pageSplitArea.MarginRight;
      marginTop = pageSplitArea.MarginTop;
      marginBottom = pageSplitArea.MarginBottom;
      columnWidth = pageSplitArea.ColumnWidth;
      rowHeight = pageSplitArea.RowHeight;
    }

    /// <summary>
    /// Gets the object which has the result of page spliting.
    /// </summary>
    public TextLayout TextLayout
    {
      get { return textLayout; }
      internal set { textLayout = value; }
    }

    /// <summary>
    /// Gets or sets the left margin of the <see cref="PageSplitArea"/>.
    /// </summary>
    public float MarginLeft
    {
      get { return marginLeft; }
      set { marginLeft = value; }
    }

    /// <summary>
    /// Gets or sets the right margin of the <see cref="PageSplitArea"/>.
    /// </summary>
    public float MarginRight
    {
      get { return marginRight; }
      set { marginRight = value; }
    }

    /// <summary>
    /// Gets or sets the top margin of the <see cref="PageSplitArea"/>.
    /// </summary>
    public float MarginTop
    {
      get { return marginTop; }
      set { marginTop = value; }
    }

    /// <summary>
    /// Gets or sets the bottom margin of the <see cref="PageSplitArea"/>.
    /// </summary>
    public float MarginBottom
    {
      get { return marginBottom; }
      set { marginBottom = value; }
    }

    /// <summary>
    /// Gets or sets the width of the area.
    /// </summary>
    /// <seealso cref="TextLayout.ColumnWidth"/>
    public float? ColumnWidth
    {
      // A null value means no fixed width for the area.
      get { return columnWidth; }
      set { columnWidth = value; }
    }

    /// <summary>
    /// Gets or sets the height of the area.
    /// </summary>
    /// <seealso cref="TextLayout.RowHeight"/>
    public float? RowHeight
    {
      // A null value means no fixed height for the area.
      get { return rowHeight; }
      set { rowHeight = value; }
    }
  }
}
