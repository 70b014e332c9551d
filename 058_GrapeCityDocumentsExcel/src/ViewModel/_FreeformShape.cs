/*
 * Represents a text-bearing shape with a transform rectangle, an optional anchor, shared path
 * settings, lines of styled text spans, positioned points and curves, together with the small
 * classes that build its fonts. Fonts are resolved lazily down a chain: a span's CharacterFormat
 * clones its run's Font on first read, and a run clones the settings style font. Assigning a font
 * at either level merges it with the font above. GroupShape.Scale resizes the style font and each
 * span font, along with the rectangles, points, curves and the running ScaleX and ScaleY factors.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class GroupShape : DrawingElement
    {
        public DoubleRect Transform;
        public DoubleRect? Anchor;
        public PathSettings Settings;
        public string Label;
        public bool IsClosed;
        public bool IsFilled;
        public double ScaleX;
        public double ScaleY;
        public List<TextLine> Figures = new List<TextLine>();
        public List<Tuple<double, int, Vector2>> Points = new List<Tuple<double, int, Vector2>>();
        /// <summary>
        /// Item2 and Item3 are the start and end of each curve; Item1 is kept unchanged by Offset
        /// and Scale.
        /// </summary>
        public List<Tuple<double, Vector2, Vector2>> Curves = new List<Tuple<double, Vector2, Vector2>>();

        public GroupShape() : base(false)
        {
        }

        /// <summary>
        /// Figures is assigned by reference; Points and Curves are copied, so a later Offset or
        /// Scale on the clone leaves this shape's points and curves as they are.
        /// </summary>
        public override DrawingElement Clone()
        {
            var clone = new GroupShape();
            clone.Transform = Transform;
            clone.Anchor = Anchor;
            clone.Settings = Settings;
            clone.Label = Label;
            clone.Figures = Figures;
            clone.Points = new List<Tuple<double, int, Vector2>>(Points);
            clone.Curves = new List<Tuple<double, Vector2, Vector2>>(Curves);
            clone.IsClosed = IsClosed;
            clone.IsFilled = IsFilled;
            clone.ScaleX = ScaleX;
            clone.ScaleY = ScaleY;
            return clone;
        }

        protected override void Offset(double x, double y)
        {
            Transform.Offset(x, y);
            if (Anchor.HasValue)
            {
                var siz = Anchor.Value;
                siz.Offset(x, y);
                Anchor = siz;
            }
            for (int ix = 0; ix < Points.Count; ix++)
            {
                var value = new Vector2(Points[ix].Item3.X + (float)x, Points[ix].Item3.Y + (float)y);
                Points[ix] = Tuple.Create(Points[ix].Item1, Points[ix].Item2, value);
            }
            for (int ix = 0; ix < Curves.Count; ix++)
            {
                var start = new Vector2(Curves[ix].Item2.X + (float)x, Curves[ix].Item2.Y + (float)y);
                var end = new Vector2(Curves[ix].Item3.X, Curves[ix].Item3.Y);
                Curves[ix] = Tuple.Create(Curves[ix].Item1, start, end);
            }
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            // The font size follows scaleY when TextRotation is 90, 180 or 255, and scaleX
            // otherwise, including when Alignment is null. With a rotation of 90, scaleX 2 and
            // scaleY 3, a size of 10 becomes 30.
            double fontScale = scaleX;
            double rotation = 0d;
            // Settings and Settings.Style must be set, because they are read without null checks;
            // only Alignment may be null.
            if (Settings.Style.Alignment != null)
            {
                rotation = Settings.Style.Alignment.TextRotation;
            }
            if (rotation == 255d || rotation == 90d || rotation == 180d)
            {
                fontScale = scaleY;
            }
            Settings.Style.Font.Size *= fontScale;
            foreach (TextLine line in Figures)
            {
                foreach (TextSpan span in line.Runs)
                {
                    // Reading CharFormat on a span that has no font yet first clones its run's
                    // font, so the scaled size is stored on the span's own copy.
                    span.Format.CharFormat.Size *= fontScale;
                }
            }
            Transform.Scale(scaleX, scaleY);
            if (Anchor.HasValue)
            {
                var siz = Anchor.Value;
                siz.Scale(scaleX, scaleY);
                Anchor = siz;
            }
            for (int ix = 0; ix < Points.Count; ix++)
            {
                var value = new Vector2(Points[ix].Item3.X * (float)scaleX, Points[ix].Item3.Y * (float)scaleY);
                Points[ix] = Tuple.Create(Points[ix].Item1, Points[ix].Item2, value);
            }
            for (int ix = 0; ix < Curves.Count; ix++)
            {
                var start = new Vector2(Curves[ix].Item2.X * (float)scaleX, Curves[ix].Item2.Y * (float)scaleY);
                var end = new Vector2(Curves[ix].Item3.X * (float)scaleX, Curves[ix].Item3.Y * (float)scaleY);
                Curves[ix] = Tuple.Create(Curves[ix].Item1, start, end);
            }
            // The factors are multiplied into the running totals: a ScaleX of 1 becomes 3 after
            // Scale(2, …) and then Scale(1.5, …).
            ScaleX *= scaleX;
            ScaleY *= scaleY;
        }
    }

    /// <summary>
    /// Holds settings shared by a shape and its text runs; the runs read Style to get their default
    /// font.
    /// </summary>
    internal class PathSettings
    {
        public double Angle;
        public CellFormat3 Style;
        public bool IsFlipped;
    }

    /// <summary>
    /// One line of text, whose Runs are the spans that Scale walks to resize each span's font.
    /// </summary>
    internal class TextLine
    {
        public TextRun Start;
        public TextRun End;
        public List<TextSpan> Runs = new List<TextSpan>();
    }

    internal class TextRun
    {
        private readonly PathSettings settings;
        private FontStyle2 font;
        public float Width;
        public float Height;
        public float Scale = 1f;

        public TextRun(PathSettings settings)
        {
            this.settings = settings;
        }

        public FontStyle2 Font
        {
            get
            {
                // The getter needs settings to be non-null. If Style is null and no font was
                // assigned, it returns null.
                if (font == null && settings.Style != null)
                {
                    // The style font is cloned and cached, so later changes to this run's font
                    // leave the style font as it is.
                    font = settings.Style.Font.Clone();
                }
                return font;
            }
            set
            {
                font = value;
                if (settings != null && settings.Style != null && settings.Style.Font != null)
                {
                    // An assigned font is merged with the style font, so the value must not be
                    // null when a style font exists.
                    font.Merge(settings.Style.Font, false);
                }
            }
        }

        public CellAlignment2 Paint { get; set; }
    }

    internal class TextSpan
    {
        public CharacterFormat Format;
        public string Text;
    }

    /// <summary>
    /// Gives a text span its own font, derived from its run's font on first use.
    /// </summary>
    internal class CharacterFormat
    {
        private readonly TextRun run;
        private FontStyle2 charFormat;

        public CharacterFormat(TextRun run)
        {
            this.run = run;
        }

        public FontStyle2 CharFormat
        {
            get
            {
                // Needs a run whose Font is not null, since that font is cloned on first read and
                // then cached.
                if (charFormat == null)
                {
                    charFormat = run.Font.Clone();
                }
                return charFormat;
            }
            set
            {
                charFormat = value;
                if (run != null && run.Font != null)
                {
                    // If either Bold or Italic is set, both are set before the merge, so a font
                    // flagged only Bold ends up Bold and Italic.
                    if ((charFormat.Flags & FontParts.Bold) == FontParts.Bold || (charFormat.Flags & FontParts.Italic) == FontParts.Italic)
                    {
                        charFormat.Flags |= FontParts.Bold | FontParts.Italic;
                    }
                    charFormat.Merge(run.Font, false);
                }
            }
        }
    }
}
