using System.Collections.Generic;
using System.Collections;
using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents the text column of a text column.
  /// </summary>
  [Collection]
  public class TextColumnCollection : IEnumerable<TextColumn>
  {
    internal TextColumnCollection(PageSetup pageSetup)
    {
      this.pageSetup = pageSetup;

      // A collection always starts with one column, and SetCount never goes below one.
      this.columns.Add(new TextColumn(this));
    }

    public TextColumn this[int index]
    {
      get
      {
        return columns[index];
      }
    }
    /// <summary>
    /// Gets the number of text columns.
    /// </summary>
    public short Count
    {
      get
      {
        return (short)columns.Count;
      }
    }

    /// <summary>
    /// Gets or sets a <c>bool</c> value indicating whether all the columns are of equal space.
    /// </summary>
    /// <remarks>
    /// If this property is set to <c>false</c>, this collection returns different values based on the settings of individual columns. If this collection has more than two columns in succession that have different spacing, the value returned is undefined.
    /// </remarks>
    public bool EvenlySpaced
    {
      get
      {
        if (this.evenlySpaced == null)
          return true;
        return this.evenlySpaced.Value;
      }
      set
      {
        this.evenlySpaced = value;
      }
    }

    /// <summary>
    /// Gets or sets a <c>bool</c> value indicating whether the columns are separated by a line.
    /// </summary>
    /// <remarks>
    /// If this property is set to <c>true</c>, a line will divide the columns. If this property is <c>null</c>, the collection returns the value of the first text column in the collection.
    /// </remarks>    
    public bool LineBetween
    {
      get
      {
        if (this.lineBetween == null)
          return false;
        return this.lineBetween.Value;
      }
      set
      {
        this.lineBetween = value;
      }
    }

    /// <summary>
    /// Gets or sets a <c>float</c> value indicating the spacing between text columns.
    /// </summary>
    /// <remarks>
    /// <p>This property is ignored if the <see cref="EvenlySpaced" /> property is set to <c>false</c>. This value is measured in points.</p>
    /// </remarks>
    /// <example>
    /// /* Example 1: Get text clomn in the document and modify it. To view the result, use the <c>GcWebDocument</c> control. */
    /// renriNo = GC.Web.Document.RenriNoControl.Instance.Document;
    /// sections = renriNo.Sections;
    ///   // Modify the section size
    ///     var p1=document.getElementById("p1");
    ///     p1.value=sections.getItem(0).pageSetup.textColumns.count; /* The number of columns */
    ///     p2.value=sections.getItem(0).pageSetup.textColumns.width; /* The column width */
    ///     p3.value=sections.getItem(0).pageSetup.textColumns.lineBetween; /* Whether to add dividing line */
    ///     p4.value=sections.getItem(0).pageSetup.textColumns.evenlySpaced; /* Whether to use even spacing */
    ///     p5.value=sections.getItem(0).pageSetup.textColumns.spacing; /* Spacing */
    ///     
    ///     console.log(p1.value);
    ///     console.log(p2.value);
    ///     console.log(p3.value);
    ///     console.log(p4.value);
    ///     console.log(p5.value);
    /// 
    /// /* Example 2: Get text clomn in the document and modify it. To view the result, open the generated document. */
    /// using System;
    /// using System.Linq;
    /// using GrapeCity.Documents.Common;
    /// using GrapeCity.Documents.Pdf;
    /// using GrapeCity.Documents.Word;
    /// using GrapeCity.Documents.Word.Drawing;
    /// using GrapeCity.Documents.Drawing;
    /// using GrapeCity.Documents.Text;
    /// 
    /// using (BrabeVelDocument document=new BrabeVelDocument("example.docx"))
    ///         {
    ///             Section section = document.Sections[0];
    ///             PageSetup txt=section.PageSetup;
    ///             TextColumnCollection tc=txt.TextColumns;
    ///                 console.log("TextColumns_Count"+tc.Count);
    ///                 console.log("TextColumns_Width"+tc.Width);
    ///                 console.log("TextColumns_LineBetween"+tc.LineBetween);    
    ///                 console.log("TextColumns_EvenlySpaced"+tc.EvenlySpaced); 
    ///                 console.log("TextColumns_Spacing"+tc.Spacing); 
    ///         }
    /// </example>
    public float Spacing
    {
      get
      {
        // In test mode unused values return a marker constant instead of the real spacing.
        if (BrabeVelDocument.TestMode)
        {
          if (!this.EvenlySpaced || Count == 1)
            return 9999999f;
        }
        // Unset spacing defaults to 36 points, the same as MinimumWidth and the value
        // ComputeEvenWidth uses.
        if (this.spacing == null)
          return TextColumn.MinimumWidth;
        return this.spacing.Value;
      }
      set
      {
        if (value < 0)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, "Spacing"));

        this.spacing = value;

        // Setting a spacing clears the explicit even-spacing flag, and an unset flag reads as
        // evenly spaced.
        this.evenlySpaced = null;
      }
    }
    /// <summary>
    /// Gets or sets a <c>float</c> value indicating the width of text columns.
    /// </summary>
    /// <remarks>
    /// <p>This property is ignored if the <see cref="EvenlySpaced" /> property is set to <c>true</c>. This value is measured in points.</p>
    /// </remarks>
    public float Width
    {
      get
      {
        if (BrabeVelDocument.TestMode)
        {
          if (!this.EvenlySpaced)
            return 9999999f;
        }

        if (this.width == null)
          return ComputeEvenWidth();
        return this.width.Value;
      }
      set
      {
        if (value < TextColumn.MinimumWidth)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message031, TextColumn.MinimumWidth, null, "Width"));

        this.width = value;

        // Setting a common width makes the columns evenly spaced explicitly.
        this.evenlySpaced = true;
      }
    }


    /// <summary>
    /// Sets the number of Word columns to the specified number.
    /// </summary>
    /// <param name="count">The number of columns.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException">The value of <paramref name="count"/> is outside the allowed range.</exception>
    public void SetCount(short count)
    {
      // Valid counts are 1 to 45. When the count shrinks, columns are removed from the end, so the
      // first ones keep their settings.
      if (count < 1 || count > maxColumns)
        throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message027, "count", 1, maxColumns));

      if (columns.Count > count)
      {
        for( int i = columns.Count - 1; i >= count; i-- )
          columns.RemoveAt( i );
      }
      else if (columns.Count < count)
      {
        for (int i = columns.Count; i < count; i++)
          Add();
      }
    }

    /// <summary>
    /// Adds a new column to the collection, using default settings.
    /// </summary>
    /// <returns>The newly created object.</returns>
    /// <exception cref="IndexOutOfRangeException" accessor="throw">45 text columns already exist.</exception>
    public TextColumn Add()
    {
        // Holds the 45-column limit for every Add overload.
        if (columns.Count == maxColumns)
          throw new IndexOutOfRangeException(LocalizedMessages.Message029);

      TextColumn textColumn = new TextColumn(this);
      columns.Add(textColumn);
      return textColumn;
    }

    /// <summary>
    /// Adds a new column to the collection, with the specified settings.
    /// </summary>
    /// <param name="width">The width of the column.</param>
    /// <returns></returns>
    public TextColumn Add(float width)
    {
      if (width < TextColumn.MinimumWidth)
        throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message030, "width", TextColumn.MinimumWidth));

      // The width is checked before the column is added, so a bad width leaves the collection
      // unchanged; a collection that is already full still throws from Add().
      TextColumn textColumn =Add();
      textColumn.Width = width;
      return textColumn;
    }

    /// <summary>
    /// Adds a column to the collection.
    /// </summary>
    /// <param name="width">Width of the column, in points.</param>
    /// <param name="spaceAfter">Space after the column, in points.</param>
    /// <returns></returns>
    public TextColumn Add(float width, float spaceAfter)
    {
      if (spaceAfter < 0)
        throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message026, "spaceAfter"));

      TextColumn textColumn =Add(width);
      textColumn.SpaceAfter = spaceAfter;

      // A column with its own spacing switches the collection to uneven spacing, otherwise the
      // explicit space would be ignored.
      this.EvenlySpaced = false;
      return textColumn;
    }

    public IEnumerator<TextColumn> GetEnumerator()
    {
      return this.columns.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.columns.GetEnumerator();
    }

    #region ** clone

    internal PageSetup OwnerSetup { get { return this.pageSetup; } }
    internal int IndexOfColumn(TextColumn column)
    {
      return columns.IndexOf(column);
    }

    internal float ComputeEvenWidth()
    {
      // Example: 432 client width, three columns, 36 gap gives (432 - 72) / 3 = 120 points. This
      // result is not clamped to the minimum width.
      float spaceBetweenColumns = spacing == null ? 36f : spacing.Value;
      return (pageSetup.ClientWidth - spaceBetweenColumns * (Count - 1)) / Count;
    }

    internal TextColumnCollection CloneFor(PageSetup pageSetup)
    {
      TextColumnCollection textColumns = new TextColumnCollection(pageSetup);
      textColumns.evenlySpaced = evenlySpaced;
      textColumns.lineBetween = lineBetween;
      textColumns.spacing = spacing;
      textColumns.width = width;

      // The constructor always adds one default column, so it is removed before the copies are
      // added; each copy belongs to the new collection.
      textColumns.columns.Clear();
      foreach (TextColumn column in columns)
        textColumns.columns.Add(column.CloneFor(textColumns));
      return textColumns;
    }
    #endregion
    internal float? ExplicitSpacing
    {
      get { return spacing; }
    }

    internal float? ExplicitColumnWidth
    {
      get { return width; }
    }

    private List<TextColumn> columns = new List<TextColumn>();
    private PageSetup pageSetup;

    private bool? evenlySpaced = null;
    private bool? lineBetween = null;
    private float? spacing, width;

    private const short maxColumns = 45;
  }
}
