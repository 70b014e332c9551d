namespace GrapeCity.Documents.Word
{
  using System;
  using GrapeCity.Documents.Core;

  /// <summary>
  /// Represents the text column of a text column.
  /// </summary>
  public class TextColumn
  {
    /// <summary>
    /// The minimum value of the width of a column.
    /// </summary>
    internal static readonly float MinimumWidth = 36.0f;
    internal TextColumn(TextColumnCollection columns)
    {
      this.textColumns = columns;
    }

    /// <summary>
    /// Gets or sets the space after a <see cref="TextColumn" />.
    /// </summary>
    /// <remarks>Specify the spacing between <c>Added value</c> columns on the page. This value is measured in points.</remarks>
    /// <example>
    /// /* Example: Remove space between tect columns. View the result in the designer. */
    /// for (var i = sections.getCount() - 1; i >= 0; i--) {
    /// 	/* Switch to new section if not the first section */
    /// 	renriNo2.Selection.collapse();
    /// 	if (i < sections.getCount() - 1) {
    /// 		renriNo2.Selection.insertBreak(renriNo2.BreakType.SectionNext);
    /// 	}
    /// 	sections.getItem(i).pageSetup.textColumns.spacing = 0;
    /// 	sections.getItem(i).pageSetup.textColumns.getItem(0).spaceAfter = 0.0;
    /// }
    /// renriNo2.Selection.collapse();
    /// </example>
    public float SpaceAfter
    {
      get
      {
        // An explicit space is used only when the collection is not evenly spaced; in even spacing
        // every column except the last uses the collection spacing.
        if (!textColumns.EvenlySpaced && spaceAfter != null && textColumns.IndexOfColumn(this) < textColumns.Count - 1)
          return spaceAfter.Value;

        // the last column always has spaceAfter == 0.
        if (textColumns.IndexOfColumn(this) >= textColumns.Count - 1)
          return 0;

        return textColumns.Spacing;
      }
      set
      {
        if (value < 0)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, "SpaceAfter"));

        spaceAfter = value;
      }
    }

    /// <summary>
    /// Gets or sets the width.
    /// </summary>
    public float Width
    {
      get
      {
        if (!textColumns.EvenlySpaced && this.width != null)
          return this.width.Value;

        if (textColumns.EvenlySpaced)
          return textColumns.ComputeEvenWidth();

        // Uneven layout: space left after all gaps and all explicit widths of other columns is
        // shared by this column and every column without a width. Example: 432 client width, two
        // columns, 36 gap, other column fixed at 200 gives (432 - 36 - 200) / 1 = 196.
        int fixedColumnWidthNum = 0;
        float clientWidth = textColumns.OwnerSetup.ClientWidth;
        foreach (TextColumn tc in textColumns)
        {
          clientWidth -= tc.SpaceAfter;
          if (tc == this || tc.width == null)
            fixedColumnWidthNum += 1;
          else
            clientWidth -= tc.width.Value;
        }

        // Never below 36 points, even when the fixed columns already use the whole width.
        return Math.Max(clientWidth / fixedColumnWidthNum, TextColumn.MinimumWidth);
      }
      set
      {
        // A width below 36 points is rejected instead of being clamped.
        if (value < TextColumn.MinimumWidth)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message031, TextColumn.MinimumWidth, null, "Width"));

        this.width = value;
      }
    }

    public void ClearFormatting()
    {
      spaceAfter = null;
      width = null;
    }

    #region ** clone

    internal TextColumn CloneFor(TextColumnCollection textColumns)
    {
      return new TextColumn(textColumns)
      {
        spaceAfter = spaceAfter,
        width = width,
      };
    }
    #endregion
    internal float? ExplicitSpaceAfter
    {
      get { return spaceAfter; }
    }

    internal float? ExplicitWidth
    {
      get { return this.width; }
    }

    private TextColumnCollection textColumns;
    private float? spaceAfter;
    private float? width;
  }
}
