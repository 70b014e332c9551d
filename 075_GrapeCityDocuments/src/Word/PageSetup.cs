using System;
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents the formatting of a Section.
  /// </summary>
  public class PageSetup : IFormattingSource2
  {
    /// <summary>
    /// Only the owning section creates a page setup; every lazily created sub-object reads
    /// document-level settings through this reference, so it must not be null.
    /// </summary>
    internal PageSetup(Section section)
    {
      this.section = section;
    }

    /// <summary>
    /// Gets or sets a <c>bool</c> value that specifies whether the section page is a right-to-left page or a bidirectional page.
    /// </summary>
    /// <remarks>
    /// If this property is set to <c>true</c>, the section is a right-to-left (for example, Arabic) page or a bidirectional (for example, Hebrew) page, if it is set to <c>false</c>, the section is a regular page (Left to Right).
    /// The default is <c>false</c>.
    /// </remarks>
    [Navigation]
    public bool Bidi
    {
      get
      {
        if (bidi == null)
          return false;
        return bidi.Value;
      }
      set
      {
        bidi = value;
      }
    }

    /// <summary>
    /// Gets a <see cref="PageBorderCollection" /> collection that represents the page borders for the current section.
    /// </summary>
    /// <remarks>
    /// Use this property to access the <see cref="PageBorderCollection" /> borders collection that represents the page borders for the current section, and can be used to specify the border type, color, and spacing for each of the four page borders (left, right, bottom, and top).
    /// This property is read-only; however, you can change property settings of the borders collection for a section, such as the style and width, and apply these changes to all specified borders in the collection.
    /// </remarks>
    public PageBorderCollection Borders
    {
      get
      {
        // Created on first read with an empty key prefix and the document settings, so merely
        // reading Borders makes HasBorders true and the borders get copied by CloneForSection.
        if (borders == null)
          borders = new PageBorderCollection(this, string.Empty, this.section.Document.Settings);
        return borders;
      }
    }

    /// <summary>
    /// Gets or sets a value that determines whether the current document has different headers and footers for the first page.
    /// </summary>
    /// <remarks>
    /// <p>The property specifies whether the current document has different headers and footers for the first page. If <c>DifferentFirstPageHeaderFooter</c> is <c>true</c>, a new header and footer appear for the first page, and the existing headers and footers appear for the rest of the document.</p>
    /// <p>Values set with the <see cref="Section.HeaderFooter" /> property are applied to the first page header and footer when the <c>DifferentFirstPageHeaderFooter</c> property is set to <c>true</c>. The default is <c>false</c>.</p>
    /// <p>You can determine whether the current document contains different headers and footers for the first page by checking the value of the <see cref="Section.HeaderFooter.FirstPage" /> property.</p>
    /// </remarks>
    public bool DifferentFirstPageHeaderFooter
    {
      get
      {
        if (differentFirstPageHeaderFooter == null)
          return false;
        return differentFirstPageHeaderFooter.Value;
      }
      set
      {
        differentFirstPageHeaderFooter = value;
      }
    }

    /// <summary>
    /// Gets a <see cref="EndnoteOptions" />.
    /// </summary>
    public EndnoteOptions EndnoteOptions
    {
      get
      {
        // Seeded from the document-wide endnote options the first time it is read; later changes
        // to the document options do not reach an instance already created here.
        if (endnoteOptions == null)
          endnoteOptions = new EndnoteOptions(section.Document.Settings.EndnoteOptions);
        return endnoteOptions;
      }
    }

    /// <summary>
    /// Gets a <see cref="FootnoteOptions" />.
    /// </summary>
    public FootnoteOptions FootnoteOptions
    {
      get
      {
        // Seeded from the document-wide footnote options on first read, the same way as the
        // endnote options.
        if (footnoteOptions == null)
          footnoteOptions = new FootnoteOptions(section.Document.Settings.FootnoteOptions);
        return footnoteOptions;
      }
    }

    /// <summary>
    /// Gets a <see cref="PageGrid" /> for the current section.
    /// </summary>
    public PageGrid Grid
    {
      get
      {
        if (grid == null)
          grid = new PageGrid(this);
        return grid;
      }
    }

    /// <summary>
    /// Gets a <see cref="LineNumbering" /> for the current section.
    /// </summary>
    public LineNumbering LineNumbering
    {
      get
      {
        if (lineNumbering == null)
          lineNumbering = new LineNumbering();
        return lineNumbering;
      }
    }

    /// <summary>
    /// Gets a <see cref="PageMargin" />.
    /// </summary>
    /// <remarks>
    /// Use this property to access the page margin properties of a section.
    /// <br /><font color="#316ac5" face="Verdana"><b>Note</b></font><br />
    /// The <c>PageMargin</c> object applies to every page of the specified section (or document, if the <see cref="HeaderFooter.OddAndEvenPagesHeaderFooter" /> property returns or sets for the document).
    /// <br />
    /// </remarks>
    public PageMargin Margin
    {
      get
      {
        if (margin == null)
          margin = new PageMargin(section.Document.Settings);
        return margin;
      }
    }

    /// <summary>
    /// Gets the document's multi-page printing settings.
    /// </summary>
    /// <remarks>
    /// Multi-page printing settings, such as the number of pages per sheet.
    /// </remarks>
    /// <example>
    /// /* Example 1: Get the <c>MultiPagePrinting</c> object. To view the result, use the <c>GcWebDocument</c> control. */
    /// let DD: any = GC.Web.Document;
    /// let renriNo: any;
    /// 
    /// function btn1Clicked() {
    /// 	 /* Retrieve the GcWebDocument.Document object */
    /// 	 renriNo = DD.RenriNoControl.Instance.Document;
    /// 	 /* Retrieve the parameters of the MultiPagePrinting object */
    /// 	 let printOption = renriNo.Sections[0].PageSetup.MultiPagePrinting;	// Retrieve the MultiPagePrinting object
    /// 	 /* console.log(printOption); */
    /// 	 
    /// 	 let moveRight = printOption.MoveInRightToLeftSection;	/* Indicates whether the order is changed in a right-to-left section */
    /// 	 let bookFoldRev = printOption.ReverseBookFoldPrintingOrder;	/* Indicates whether the order is reversed */
    /// 	 let bookFoldPs = printOption.BookFoldPrinting;	/* Indicates whether the book fold printing is enabled */
    /// 	 let divisor = printOption.SheetsSplitDivisor;	/* The divisor used in the calculation when the printing is divided into several booklets */
    /// 	 let codAll = printOption.ScaleMode;	/* Indicates the scaling method */
    /// 	 let pagesSheet = printOption.PagesPerSheet;	/* Indicates the number of pages */
    /// 	 let bookFold = printOption.BookFold;	/* Indicates whether the book fold printing is applied to the sheets */
    /// 	 let printPapersNum = printOption.FirstSheetNumber;	/* The starting booklet shown in the preview */
    /// 
    /// 	 console.log("MoveRight: "+moveRight);
    /// 	 console.log("BookFoldRev: "+bookFoldRev);
    /// 	 console.log("BookFoldPs: "+bookFoldPs);
    /// 	 console.log("Divisor: "+divisor);
    /// 	 console.log("CodAll: "+codAll);
    /// 	 console.log("PagesSheet: "+pagesSheet);
    /// 	 console.log("BookFold: "+bookFold);
    /// 	 console.log("PrintPapersNum: "+printPapersNum);
    /// 	 
    /// 	 window.alert('您可以在webconsole中查看对象的属性！F12打开控制台查看');
    /// 	 
    /// }
    /// 
    /// /* register func after document is ready. */
    /// window.onload = function () {
    /// 	document.getElementById("btn1").addEventListener("click", btn1Clicked);
    /// }
    /// 
    /// var path = '../template/bookfold1.docx';
    /// var cl = new GcWebDocument({});
    /// DD.RenriNoControl.Instance.open(path)
    ///     .then(() => {
    ///         cl.showControl(document.getElementById('container'));
    ///     })
    ///     .catch((error) => {
    ///         console.log(error);
    ///     });	
    /// 
    /// /* Example 2: Get the <c>MultiPagePrinting</c> object. To view the result, open the generated document */
    /// using System;
    /// using System.Linq;
    /// using GrapeCity.Documents.Common;
    /// using GrapeCity.Documents.Pdf;
    /// using GrapeCity.Documents.Word;
    /// using GrapeCity.Documents.Word.Drawing;
    /// using GrapeCity.Documents.Drawing;
    /// using GrapeCity.Documents.Text;
    /// 
    /// static void Main(string[] args)
    ///     {
    ///         string lorem = null;
    ///         using (BrabeVelDocument document = new BrabeVelDocument("../template/bookfold.docx"))
    ///         {
    ///             Section section = document.Sections[0];
    /// 	    MultiPagePrinting mPrint = section.PageSetup.MultiPagePrinting; // Retrieve the MultiPagePrinting object
    /// 	    mPrintingS.BookFoldPrinting=true; // whether the book fold printing is enabled
    /// 	    document.Save("../template/bookfold0.docx");
    /// 
    ///             document.Dispose();
    ///         }
    ///     }
    ///}
    /// </example>
    public MultiPagePrinting MultiPagePrinting
    {
      get
      {
        // Shared with the whole document, not per section: changing it through one section affects
        // every section, and ClearFormatting and CloneForSection leave it alone.
        return section.Document.Settings.MultiPageOptions;
      }
    }

    /// <summary>
    /// Gets or sets a value that determines whether the current document has different headers and footers on even and odd pages.
    /// </summary>
    /// <remarks>
    /// <p>The property specifies whether the current document has different headers and footers on even and odd pages. If <c>OddAndEvenPagesHeaderFooter</c> is <c>true</c>, the document has different headers and footers on even and odd pages.</p>
    /// <p>Specify the headers and footers for even pages with the <see cref="Section.HeaderFooter.EvenPage" /> property, and specify the headers and footers for odd pages with the <see cref="Section.HeaderFooter.OddPage" /> property. The default is <c>false</c>.</p>
    /// <p>You can determine whether the current document contains headers and footers for even pages and odd pages by checking the value of the <see cref="Section.HeaderFooter.EvenPage" /> and the <see cref="Section.HeaderFooter.OddPage" /> properties.</p>
    /// </remarks>
    public bool OddAndEvenPagesHeaderFooter
    {
      // Stored on the document settings, so this value is shared by all sections and is neither
      // cleared nor cloned with the page setup.
      get { return section.Document.Settings.OddAndEvenPagesHeaderFooter; }
      set { section.Document.Settings.OddAndEvenPagesHeaderFooter = value; }
    }

    /// <summary>
    /// Gets a <see cref="PageNumbering" /> for the current section.
    /// </summary>
    public PageNumbering PageNumbering
    {
      get
      {
        if (pageNumbering == null)
          pageNumbering = new PageNumbering();
        return pageNumbering;
      }
    }

    /// <summary>
    /// Gets a <see cref="PaperSource" /> for the current section.
    /// </summary>
    public PaperSource PaperSource
    {
      get
      {
        if (paperSource == null)
          paperSource = new PaperSource();
        return paperSource;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="TextFlowDirection" /> value for the current section.
    /// The default is <see cref="TextFlowDirection.LefToRightTopToBottom" />.
    /// </summary>
    public TextFlowDirection TextFlowDirection
    {
      get
      {
        if (textFlowDirection == null)
          return TextFlowDirection.LefToRightTopToBottom;
        // The enumeration is kept as a nullable int so that "never set" can be told apart from an
        // explicit value equal to the default.
        return (TextFlowDirection)textFlowDirection.Value;
      }
      set
      {
        textFlowDirection = (int)value;
      }
    }

    /// <summary>
    /// Gets or sets a <see cref="SectionStart" /> value for the current section.
    /// </summary>
    public SectionStart SectionStart
    {
      get
      {
        // An unset start type reads as NewPage; setting NewPage explicitly stores a value even
        // though the getter shows no difference.
        if (sectionStart == null)
          return SectionStart.NewPage;
        return (SectionStart)sectionStart.Value;
      }
      set
      {
        sectionStart = (int)value;
      }
    }

    /// <summary>
    /// Gets a <see cref="PageSize" /> for the current section.
    /// </summary>
    public PageSize Size
    {
      get
      {
        if (size == null)
          size = new PageSize();
        return size;
      }
    }

    /// <summary>
    /// Gets or sets a <c>bool</c> value indicating whether to suppress printing of endnotes in this section.
    /// </summary>
    public bool SuppressEndnotes
    {
      get
      {
        if (suppressEndnotes == null)
          return false;
        return suppressEndnotes.Value;
      }
      set
      {
        suppressEndnotes = value;
      }
    }

    /// <summary>
    /// Gets a <see cref="TextColumnCollection" />.
    /// </summary>
    public TextColumnCollection TextColumns
    {
      get
      {
        if (textColumns == null)
          textColumns = new TextColumnCollection(this);
        return textColumns;
      }
    }

    /// <summary>
    /// Gets or sets a <see cref="VerticalAlignment" /> value for the current section.
    /// </summary>
    public VerticalAlignment VerticalAlignment
    {
      get
      {
        if (verticalAlignment == null)
          return VerticalAlignment.Top;
        return (VerticalAlignment)verticalAlignment.Value;
      }
      set
      {
        verticalAlignment = (int)value;
      }
    }

    /// <summary>
    /// Gets the width of the text area (excluding headers and footers) in points.
    /// </summary>
    /// <returns>
    /// Text area width
    /// </returns>
    [Navigation]
    public float ClientWidth
    {
      get
      {
        // Gutter is subtracted horizontally unless it sits at the top. Example: 612 wide, 72 left,
        // 72 right, 36 gutter on the left gives 612 - 72 - 72 - 36 = 432 points.
        return Size.Width
          - Margin.Left
          - Margin.Right
          - (Margin.GutterPosition != GutterPosition.Top ? Margin.Gutter : 0);
      }
    }

    /// <summary>
    /// Gets the height of the text area (excluding headers and footers) in points.
    /// </summary> 
    /// <returns>
    /// Height of the printed area
    /// </returns>
    [Navigation]
    public float ClientHeight
    {
      get
      {
        // Mirror of ClientWidth: the gutter reduces height only when it is at the top. Example:
        // 792 high, 72 top, 72 bottom, 36 top gutter gives 612 points.
        return Size.Height
            - Margin.Top
            - Margin.Bottom
            - (Margin.GutterPosition == GutterPosition.Top ? Margin.Gutter : 0);
      }
    }
    #region ** clear formatting

    /// <summary>
    /// Returns every per-section setting to its unset state; sub-objects are dropped, not reset,
    /// and come back with defaults on the next read. Document-level settings and the direct
    /// formatting dictionary are kept.
    /// </summary>
    public void ClearFormatting()
    {
      bidi = null;
      borders = null;
      differentFirstPageHeaderFooter = null;
      endnoteOptions = null;
      footnoteOptions = null;
      grid = null;
      lineNumbering = null;
      margin = null;
      pageNumbering = null;
      paperSource = null;
      textFlowDirection = null;
      sectionStart = null;
      size = null;
      suppressEndnotes = null;
      textColumns = null;
      verticalAlignment = null;
      primaryStyle = null;
      secondaryStyle = null;
    }
    #endregion

    internal Section ParentSection { get { return section; } }
    /// <summary>
    /// Copies this setup into a new one owned by the given section. Objects that point back at
    /// their owner (borders, grid, columns) are copied against the new setup so they do not keep
    /// referencing this one; nullable values are copied as is, keeping unset fields unset.
    /// </summary>
    internal PageSetup CloneForSection(Section section)
    {
      PageSetup ps = new PageSetup(section);
      ps.bidi = bidi;
      // Borders are rebuilt with the new setup as owner, using the same empty key prefix that the
      // Borders getter uses.
      ps.borders = borders != null ? borders.CreateCopy(ps, string.Empty) : null;
      ps.differentFirstPageHeaderFooter = differentFirstPageHeaderFooter;
      ps.endnoteOptions = endnoteOptions != null ? endnoteOptions.Clone() : null;
      ps.footnoteOptions = footnoteOptions != null ? footnoteOptions.Clone() : null;
      ps.grid = grid != null ? grid.Clone(ps) : null;
      ps.lineNumbering = lineNumbering != null ? lineNumbering.Clone() : null;
      ps.margin = margin != null ? margin.Clone() : null;
      ps.pageNumbering = pageNumbering != null ? pageNumbering.Clone() : null;
      ps.paperSource = paperSource != null ? paperSource.Clone() : null;
      ps.textFlowDirection = textFlowDirection;
      ps.sectionStart = sectionStart;
      ps.size = size != null ? size.Clone() : null;
      ps.suppressEndnotes = suppressEndnotes;
      ps.textColumns = textColumns != null ? textColumns.CloneFor(ps) : null;
      ps.verticalAlignment = verticalAlignment;
      // Only the primary style is copied here.
      ps.primaryStyle = this.primaryStyle?.Clone();

      return ps;
    }

    /// <summary>
    /// Indicates whether there is no direct format information in the PageSetup.
    /// <para>For internal use only</para>
    /// </summary>
    /// <returns></returns>
    internal bool HasNoDirectFormatting()
    {
      // True when the dictionary is null or empty: HasDirectFormatting(null) is false in both
      // cases, so the second test is reached only when the dictionary exists.
      return !((IFormattingSource2)this).HasDirectFormatting(null) || this.formattingProperties.Count == 0;
    }

    /// <summary>
    /// These Has* checks report whether a sub-object was ever created, and so let callers skip
    /// defaults without the getters creating them.
    /// </summary>
    internal bool HasBorders
    {
      get { return borders != null; }
    }

    internal bool HasEndnoteOptions
    {
      get { return endnoteOptions != null; }
    }

    internal bool HasFootnoteOptions
    {
      get { return footnoteOptions != null; }
    }

    internal bool HasGrid
    {
      get { return grid != null; }
    }

    internal bool HasLineNumbering
    {
      get { return lineNumbering != null; }
    }

    internal bool HasMargin
    {
      get { return margin != null; }
    }

    internal bool HasPageNumbering
    {
      get { return pageNumbering != null; }
    }

    internal bool HasPaperSource
    {
      get { return paperSource != null; }
    }

    internal bool HasSize
    {
      get { return size != null; }
    }

    internal bool HasTextColumns
    {
      get { return textColumns != null; }
    }

    internal AdjustValueCollection PrimaryStyle
    {
      get { return primaryStyle; }
      set { primaryStyle = value; }
    }

    internal AdjustValueCollection SecondaryStyle
    {
      get { return secondaryStyle; }
      set { secondaryStyle = value; }
    }

    private Section section;

    private bool? bidi;
    private bool? differentFirstPageHeaderFooter;
    private bool? suppressEndnotes;
    private PageBorderCollection borders;
    private EndnoteOptions endnoteOptions;
    private FootnoteOptions footnoteOptions;
    private PageGrid grid;
    private LineNumbering lineNumbering;
    private PageMargin margin;
    private PageNumbering pageNumbering;
    private PaperSource paperSource;

    private TextColumnCollection textColumns;
    private PageSize size;
    private int? textFlowDirection;
    private int? sectionStart;
    private int? verticalAlignment;
    private Dictionary<string, object> formattingProperties;
    private AdjustValueCollection primaryStyle;
    private AdjustValueCollection secondaryStyle;
    #region ** IFormattingSource2 impl

    /// <summary>
    /// The document to which the section belongs.
    /// </summary>
    DocumentBase IFormattingSource2.Document
    {
      get { return this.section.Document; }
    }

    Dictionary<string, object> IFormattingSource2.DirectFormatting
    {
      get
      {
        // Created on first access, so reading DirectFormatting alone allocates an empty
        // dictionary; HasDirectFormatting still reports false for it.
        if (this.formattingProperties == null)
          this.formattingProperties = new Dictionary<string, object>();
        return this.formattingProperties;
      }
    }

    bool IFormattingSource2.HasDirectFormatting(string key)
    {
      // Null and empty dictionaries count as no formatting for any key.
      if (this.formattingProperties == null || this.formattingProperties.Count == 0)
        return false;
      // A null or empty key asks whether any entry exists at all.
      if (string.IsNullOrEmpty(key))
        return true;

      // Keys are wrapped before the prefix test, so stored entries match by prefix against the
      // wrapped form of the key.
      key = FormattingBag.WrapKey(key);
      foreach (string name in this.formattingProperties.Keys)
      {
        if (name.StartsWith(key))
          return true;
      }
      return false;
    }

    void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 target)
    {
      // Nothing is copied and the target's dictionary is not created when this source holds no
      // entries.
      if (!((IFormattingSource2)this).HasDirectFormatting(null))
        return;

      Dictionary<string, object> source = ((IFormattingSource2)this).DirectFormatting;
      Dictionary<string, object> destination = target.DirectFormatting;
      foreach (string key in source.Keys)
        FormattingBag.CopyFormattingEntry(source, destination, key);
    }

    T IFormattingSource2.GetProperty<T>(string key, T defaultValue)
    {
      int level;
      return ((IFormattingSource2)this).GetProperty<T>(key, defaultValue, out level);
    }

    /// <summary>
    /// Level 0 means the value is held directly here; int.MaxValue means it was not found and the
    /// default is returned. The stored value is cast to T, so a type mismatch throws
    /// InvalidCastException.
    /// </summary>
    T IFormattingSource2.GetProperty<T>(string key, T defaultValue, out int level)
    {
      if (this.formattingProperties != null && this.formattingProperties.ContainsKey(key))
      {
        level = 0;
        return (T)this.formattingProperties[key];
      }
      level = int.MaxValue;
      return defaultValue;
    }

    /// <summary>
    /// Always returns a new dictionary, empty when nothing matches; the prefix is compared without
    /// wrapping, unlike HasDirectFormatting.
    /// </summary>
    Dictionary<string, object> IFormattingSource2.GetProperties(string prefix)
    {
      Dictionary<string, object> values = new Dictionary<string, object>();
      if (this.formattingProperties != null)
      {
        foreach (string key in this.formattingProperties.Keys)
        {
          if (key.StartsWith(prefix))
            values[key] = this.formattingProperties[key];
        }
      }
      return values;
    }

    void IFormattingSource2.SetDirectFormatting(string key, object value)
    {
      ((IFormattingSource2)this).DirectFormatting[key] = value;
    }

    void IFormattingSource2.RemoveDirectFormatting(string key)
    {
      ((IFormattingSource2)this).DirectFormatting.Remove(key);
    }

    int IFormattingSource2.GetFormattingLevel(string key)
    {
      if (this.formattingProperties != null && this.formattingProperties.ContainsKey(key))
        return 0;
      return int.MaxValue;
    }

    /// <summary>
    /// Returns this source only when the key is held directly; a page setup has no parent source to
    /// fall back to.
    /// </summary>
    IFormattingSource2 IFormattingSource2.GetFormattingSource(string key)
    {
      if (this.formattingProperties == null || !this.formattingProperties.ContainsKey(key))
        return null;
      return this;
    }
    #endregion
  }
}
