using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Represents one line of text in one paragraph of text.
  /// </summary>
  public class TextLine
  {
    private readonly TextLayout layout;
    private GlyphRun[] glyphRuns;
    private LineSection[] sections;

    private LineSection section;

    private readonly GlyphInfo firstGlyph;
    private readonly float indent;
    private float position;

    private float baselineOffset;
    private float verticalBaselineOffset;

    private float width;
    private float height;
    private float extraLength;

    private float trailingWhitespaceLength;
    private float lineGap;
    private float spacing;
    private readonly bool firstLineInParagraph;
    private readonly bool forcedBreak;
    private bool lastLineInParagraph;
    private bool keepWithNext;
    private bool isTrimmed;

    /// <summary>
    /// Builds a line with no glyph runs; width, height and forced-break stay at their defaults.
    /// </summary>
    internal TextLine(TextLayout layout, GlyphInfo firstGlyph, bool firstLineInParagraph, float indent)
    {
      this.layout = layout;
      this.firstGlyph = firstGlyph;
      this.firstLineInParagraph = firstLineInParagraph;
      this.indent = indent;
    }

    internal TextLine(TextLayout layout, GlyphInfo firstGlyph, List<GlyphRun> runs, bool firstLineInParagraph, bool forcedBreak, float indent)
    {
      this.layout = layout;
      this.firstGlyph = firstGlyph;

      this.firstLineInParagraph = firstLineInParagraph;
      this.forcedBreak = forcedBreak;
      this.indent = indent;

      var vertical = layout.VerticalDirection;

      // An empty run list has the layout measure the line instead, and glyphRuns stays null.
      if (runs.Count == 0)
      {
        layout.MeasureLine(this, vertical, indent);
        return;
      }

      // Line length is the end of the last run, offset plus length. It is read before the loop
      // because the loop can shift run offsets.
      var last = runs[runs.Count - 1];
      var length = last.Offset + last.Length;
      var rightToLeft = layout.RightToLeft;

      for (int i = 0; i < runs.Count; i++)
      {
        var run = runs[i];
        // Conditional-hyphen runs are neither attached nor shifted, but they stay in the stored
        // run array.
        if (run.ConditionalHyphen)
          continue;

        run.Attach(this);

        // A run opposite to the layout direction has its offset moved to its far end.
        if (run.RightToLeft != rightToLeft)
        {
          run.Offset += run.Length;
        }
      }

      // The length goes to width for horizontal lines and to height for vertical ones.
      if (!vertical)
      {
        this.width = length;
      }
      else
      {
        this.height = length;
      }

      this.glyphRuns = runs.ToArray();

      layout.ComputeGlyphRunBaselines(this, vertical);
      // The caller's list is cleared after copying, so it can be reused for the next line.
      runs.Clear();
    }

    /// <summary>
    /// Gets <see cref="TextLayout"/> containing this line.
    /// </summary>
    public TextLayout TextLayout
    {
      get { return this.layout; }
    }

    /// <summary>
    /// Gets read-only array of <see cref="GlyphRun"/> objects in this line of text.
    /// </summary>
    public GlyphRun[] GlyphRuns
    {
      get { return this.glyphRuns; }
      internal set { this.glyphRuns = value; }
    }

    internal LineSection Section
    {
      get { return this.section; }
      set { this.section = value; }
    }

    /// <summary>
    /// Gets read-only array of <see cref="LineSection"/> objects in this line of text. Sections are logical sequences of glyph runs.
    /// </summary>
    public LineSection[] Sections
    {
      get { return this.sections; }
      internal set { this.sections = value; }
    }

    /// <summary>
    /// Gets <see cref="GlyphInfo"/> object of the first glyph in this line.
    /// </summary>
    public GlyphInfo FirstGlyph
    {
      get { return this.firstGlyph; }
    }

    /// <summary>
    /// Gets the position of the baseline, measured from the top of the text area to this line's baseline.
    /// </summary>
    public float Position
    {
      get { return this.position; }
      internal set { this.position = value; }
    }

    /// <summary>
    /// Position pulled back by the spacing. Right-to-left vertical splitting compares this against
    /// its left limit.
    /// </summary>
    internal float SpacedTop
    {
      get { return this.position - this.spacing; }
    }

    public float BaselineOffset
    {
      get { return this.baselineOffset; }
      internal set { this.baselineOffset = value; }
    }

    internal float BaselineEdge
    {
      // Example: position 100 with baseline offset 12 gives 112.
      get { return this.position + this.baselineOffset; }
    }

    public float VerticalBaselineOffset
    {
      get { return this.verticalBaselineOffset; }
      internal set { this.verticalBaselineOffset = value; }
    }

    internal float VerticalBaselineEdge
    {
      get { return this.position + this.baselineOffset + this.verticalBaselineOffset; }
    }

    /// <summary>
    /// Gets length of the whitespace glyphs at the end of the line. Is 0, if the line has no trailing whitespace, or TextFormat.TrimWhitespaceAtLineBreaks = false.
    /// </summary>
    public float TrailingWhitespaceLength
    {
      get { return this.trailingWhitespaceLength; }
      internal set { this.trailingWhitespaceLength = value; }
    }

    /// <summary>
    /// Gets the width of this text line (without spacing).
    /// </summary>
    public float Width
    {
      get { return this.width; }
      internal set { this.width = value; }
    }

    internal float RightEdge
    {
      get { return this.position + this.width; }
    }

    internal float RightEdgeWithSpacing
    {
      // Example: position 20, width 50, spacing 4 gives 74. Splitting uses this when script
      // segmentation is on.
      get { return this.position + this.width + this.spacing; }
    }

    /// <summary>
    /// Gets the height of this text line (without spacing).
    /// </summary>
    public float Height
    {
      get { return this.height; }
      internal set { this.height = value; }
    }

    internal float BottomEdge
    {
      get { return this.position + this.height; }
    }

    internal float BottomEdgeWithSpacing
    {
      get { return this.position + this.height + this.spacing; }
    }

    internal float ExtraLength
    {
      get { return this.extraLength; }
      set { this.extraLength = value; }
    }

    /// <summary>
    /// Gets left indent of the paragraph, filled with default indentation value if the paragraph is hanging-indented.
    /// </summary>
    public float Indent
    {
      get { return this.indent; }
    }

    public float LineGap
    {
      get { return this.lineGap; }
      internal set { this.lineGap = value; }
    }

    public float Spacing
    {
      get { return this.spacing; }
      internal set { this.spacing = value; }
    }

    /// <summary>
    /// Gets a value indicating whether this line is the first line in a paragraph.
    /// </summary>
    public bool FirstLineInParagraph
    {
      get { return this.firstLineInParagraph; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this line is the last line in a paragraph.
    /// </summary>
    public bool LastLineInParagraph
    {
      get { return this.lastLineInParagraph; }
      internal set { this.lastLineInParagraph = value; }
    }

    public bool KeepWithNext
    {
      get { return this.keepWithNext; }
      internal set { this.keepWithNext = value; }
    }

    /// <summary>
    /// Gets a value indicating that this line is trimmed due maximum width or height.
    /// </summary>
    public bool IsTrimmed
    {
      get { return this.isTrimmed; }
      internal set { this.isTrimmed = value; }
    }

    internal bool ForcedBreak
    {
      get { return this.forcedBreak; }
    }
  }
}
