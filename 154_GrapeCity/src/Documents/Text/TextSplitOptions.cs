/*
 * Holds the settings used when a text layout is split and the remainder moves to another layout.
 * These are the size, margins and object rectangles for the rest, minimum line counts and several
 * boolean options. It has three constructors: one with defaults, one that takes the rest sizes,
 * margins and two spacing flags from a TextLayout, and one that clones another options object.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    public class TextSplitOptions
    {
        private List<ObjectRect> objectRects;
        private float? restMaxWidth;
        private float? restMaxHeight;
        private float? restColumnWidth;
        private float? restRowHeight;

        private float restMarginLeft;
        private float restMarginRight;
        private float restMarginTop;
        private float restMarginBottom;

        /// <summary>
        /// Both minimums start at 1, and their setters clamp any value to the range 1 to 5.
        /// </summary>
        private int minLinesInLastParagraph = 1;
        private int minLinesInFirstParagraph = 1;
        private bool addSpacingAfterLastLine;
        private bool keepParagraphLinesTogether;
        private bool lineGapBeforeFirstLine;
        private bool allowMovingAllToRest;

        public TextSplitOptions()
        {
        }

        public TextSplitOptions(TextLayout textLayout)
        {
            // The min-line counts, keepParagraphLinesTogether and allowMovingAllToRest are not
            // taken from the layout and keep their defaults.
            this.objectRects = textLayout.ObjectRects;
            this.restMaxWidth = textLayout.MaxWidth;
            this.restMaxHeight = textLayout.MaxHeight;
            this.restColumnWidth = textLayout.ColumnWidth;
            this.restRowHeight = textLayout.RowHeight;

            this.restMarginLeft = textLayout.MarginLeft;
            this.restMarginRight = textLayout.MarginRight;
            this.restMarginTop = textLayout.MarginTop;
            this.restMarginBottom = textLayout.MarginBottom;

            this.addSpacingAfterLastLine = textLayout.AddSpacingAfterLastLine;
            this.lineGapBeforeFirstLine = textLayout.LineGapBeforeFirstLine;
        }

        // clone
        public TextSplitOptions(TextSplitOptions splitOptions)
        {
            // A non-null list is copied into a new List, so adding or removing rectangles in the
            // clone leaves the source list unchanged; a null list stays null.
            var s = splitOptions.objectRects;
            if (s != null)
                this.objectRects = new List<ObjectRect>(s);
            this.restMaxWidth = splitOptions.restMaxWidth;
            this.restMaxHeight = splitOptions.restMaxHeight;
            this.restColumnWidth = splitOptions.restColumnWidth;
            this.restRowHeight = splitOptions.restRowHeight;
            this.restMarginLeft = splitOptions.restMarginLeft;
            this.restMarginRight = splitOptions.restMarginRight;
            this.restMarginTop = splitOptions.restMarginTop;
            this.restMarginBottom = splitOptions.restMarginBottom;
            this.minLinesInLastParagraph = splitOptions.minLinesInLastParagraph;
            this.minLinesInFirstParagraph = splitOptions.minLinesInFirstParagraph;
            this.addSpacingAfterLastLine = splitOptions.addSpacingAfterLastLine;
            this.keepParagraphLinesTogether = splitOptions.keepParagraphLinesTogether;
            this.lineGapBeforeFirstLine = splitOptions.lineGapBeforeFirstLine;
            this.allowMovingAllToRest = splitOptions.allowMovingAllToRest;
        }

        public bool AllowMovingAllToRest
        {
            get { return this.allowMovingAllToRest; }
            set { this.allowMovingAllToRest = value; }
        }

        public List<ObjectRect> RestObjectRects
        {
            get { return this.objectRects; }
            set { this.objectRects = value; }
        }

        public float? RestMaxWidth
        {
            get { return this.restMaxWidth; }
            set { this.restMaxWidth = value; }
        }

        public float? RestMaxHeight
        {
            get { return this.restMaxHeight; }
            set { this.restMaxHeight = value; }
        }

        public float RestMarginLeft
        {
            get { return this.restMarginLeft; }
            set { this.restMarginLeft = value; }
        }

        public float RestMarginRight
        {
            get { return this.restMarginRight; }
            set { this.restMarginRight = value; }
        }

        public float RestMarginTop
        {
            get { return this.restMarginTop; }
            set { this.restMarginTop = value; }
        }

        public float RestMarginBottom
        {
            get { return this.restMarginBottom; }
            set { this.restMarginBottom = value; }
        }

        public float? RestColumnWidth
        {
            get { return this.restColumnWidth; }
            set { this.restColumnWidth = value; }
        }

        public float? RestRowHeight
        {
            get { return this.restRowHeight; }
            set { this.restRowHeight = value; }
        }

        public int MinLinesInLastParagraph
        {
            get { return this.minLinesInLastParagraph; }
            // For example, 0 becomes 1, 9 becomes 5 and 3 stays 3.
            set { this.minLinesInLastParagraph = Math.Max(1, Math.Min(5, value)); }
        }

        public int MinLinesInFirstParagraph
        {
            get { return this.minLinesInFirstParagraph; }
            set { this.minLinesInFirstParagraph = Math.Max(1, Math.Min(5, value)); }
        }

        public bool KeepParagraphLinesTogether
        {
            get { return this.keepParagraphLinesTogether; }
            set { this.keepParagraphLinesTogether = value; }
        }

        public bool AddSpacingAfterLastLine
        {
            get { return this.addSpacingAfterLastLine; }
            set { this.addSpacingAfterLastLine = value; }
        }

        public bool LineGapBeforeFirstLine
        {
            get { return this.lineGapBeforeFirstLine; }
            set { this.lineGapBeforeFirstLine = value; }
        }
    }
}
