/*
 * Holds text, a language string and three lists of runs, line ends and effects, and builds copies
 * whose lists are new. The constructor starts all three lists empty; Clone copies the strings
 * through MemberwiseClone and rebuilds each non-null list entry by entry, using DeepClone for runs
 * and Clone for the other two.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.Collections.Generic;
    internal class RichText2
    {
        private System.Collections.Generic.List<DrawingContainerLite> runs;
        private System.Collections.Generic.List<LineEnds> lineEnds;
        private System.Collections.Generic.List<SheetDrawingModel> effects;
        /// <summary>
        /// text and language start null; the constructor does not set them.
        /// </summary>
        private string text;
        private string language;

        public RichText2()
        {
            runs = new List<DrawingContainerLite>();
            this.lineEnds = new List<LineEnds>();
            this.effects = new List<SheetDrawingModel>();
        }

        public RichText2 Clone()
        {
            // The strings need no further copy since they cannot be changed in place; only the
            // lists are replaced below.
            RichText2 L = (RichText2)MemberwiseClone();
            // Entries are cloned without a null check, so a list being copied must not hold null;
            // a null list stays null in the copy.
            if (runs != null)
            {
                L.runs = new System.Collections.Generic.List<DrawingContainerLite>();
                foreach (var item in runs)
                {
                    L.runs.Add(item.DeepClone());
                }
            }
            if (this.lineEnds != null)
            {
                L.lineEnds = new System.Collections.Generic.List<LineEnds>();
                foreach (var item in this.lineEnds)
                {
                    L.lineEnds.Add(item.Clone());
                }
            }
            if (this.effects != null)
            {
                L.effects = new System.Collections.Generic.List<SheetDrawingModel>();
                foreach (var item in this.effects)
                {
                    L.effects.Add(item.Clone());
                }
            }
            return L;
        }

        public System.Collections.Generic.List<DrawingContainerLite> Runs { get { return runs; } set { runs = value; } }
        public System.Collections.Generic.List<LineEnds> LineEnds { get { return this.lineEnds; } set { this.lineEnds = value; } }
        public System.Collections.Generic.List<SheetDrawingModel> Effects { get { return this.effects; } set { this.effects = value; } }
        public string Text { get { return this.text; } set { this.text = value; } }
        public string Language { get { return language; } set { language = value; } }
    }
}
