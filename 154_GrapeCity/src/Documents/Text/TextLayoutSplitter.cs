namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Does stepwise splitting of TextLayout.
  /// </summary>
  internal class TextLayoutSplitter
  {
    private TextLayout rest;
    private TextLayout current;
    private SplitResult result;

    /// <summary>
    /// Creates a new instance of the TextLayoutSplitter class.
    /// </summary>
    public TextLayoutSplitter(TextLayout textLayout)
    {
      this.rest = textLayout;
    }

    /// <summary>
    /// Gets the result of the last splitting.
    /// </summary>
    public SplitResult SplitResult
    {
      get { return this.result; }
    }

    /// <summary>
    /// Gets the TextLayout of the last split bounds.
    /// </summary>
    public TextLayout CurrentLayout
    {
      get { return this.current; }
    }

    /// <summary>
    /// Gets the rest of the TextLayout, which is TextLayout that should be split next.
    /// </summary>
    public TextLayout RestLayout
    {
      get { return this.rest; }
    }

    /// <summary>
    /// Does splitting of the TextLayout, using the specified TextSplitOptions object.
    /// </summary>
    /// <param name="splitOptions">Use this to adjust how the splitting is done.</param>
    /// <returns>The split bounds of the TextLayout. To get the rest of the text, see the RestLayout property.</returns>
    public TextLayout Split(TextSplitOptions splitOptions)
    {
      // A new splitter's result starts as the enum's default value; splitting goes on only while
      // the last result was Split. After FitAll or CannotSplit, every call returns null.
      if (this.result != SplitResult.Split)
      {
        return null;
      }

      // SplitRef writes the overflow layout into current. The roles are then swapped so that rest
      // holds what still needs splitting and current holds the page just filled.
      var layout = this.rest;
      this.result = layout.SplitRef(splitOptions, ref this.current);
      this.rest = this.current;
      this.current = layout;
      return layout;
    }

    /// <summary>
    /// Splits TextLayout into multiple pages, in automatically calculated proportions, one page at the time.
    /// </summary>
    /// <param name="pageAreas">Text layout and related info for each page.</param>
    /// <param name="splitOptions">Use this to adjust how the splitting is done.</param>
    /// <returns>The split bounds of the TextLayout. To get the rest of the text, see the RestLayout property.</returns>
    public TextLayout SplitAndBalance(PageSplitArea[] pageAreas, TextSplitOptions splitOptions)
    {
      if (this.result != SplitResult.Split)
      {
        return null;
      }

      var layout = this.rest;
      this.result = layout.SplitAndBalanceRef(pageAreas, splitOptions, ref this.current);
      this.rest = this.current;
      this.current = layout;
      return layout;
    }
  }
}
