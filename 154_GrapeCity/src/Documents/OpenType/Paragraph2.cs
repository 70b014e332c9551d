/*
 * Holds one page's text structure for layout analysis. The constructor wraps each line of a
 * RotatedPage in a TextToken, and Runs and Lines are filled later from outside. Copy deep-copies
 * the object graph through a shared map, so an object reached twice maps to a single copy.
 */
using System.Collections.Generic;

using GrapeCity.Documents;

namespace GrapeCity.Documents.OpenType
{
    internal class Paragraph2
    {
        public RotatedPage Source;

        public readonly List<TextToken> Cells = new List<TextToken>();
        public readonly List<TextRun3> Runs = new List<TextRun3>();
        public readonly List<TextLine5> Lines = new List<TextLine5>();

        Paragraph2()
        {
        }

        public Paragraph2(RotatedPage page)
        {
            Source = page;
            foreach (var ln in page.Lines)
            {
                Cells.Add(new TextToken(ln));
            }
        }

        /// <summary>
        /// The new copy is registered in the map before its children are copied, so back-references
        /// (a line's Block, a run's ParentLine) return this same copy instead of recursing again.
        /// Source is shared, not copied.
        /// </summary>
        public Paragraph2 Copy(LayoutAnalyzer.PropertyBag2 map)
        {
            Paragraph2 @this;
            if (map.TryGetValueAs(this, out @this))
            {
                return @this;
            }

            @this = new Paragraph2();
            @this.Source = Source;
            map.Add(this, @this);

            foreach (var ln in Cells)
            {
                @this.Cells.Add(ln.Clone(map));
            }

            foreach (var ln in Runs)
            {
                @this.Runs.Add(ln.Copy(map));
            }

            foreach (var ln in Lines)
            {
                @this.Lines.Add(ln.Copy(map));
            }


            return @this;
        }
    }
}
