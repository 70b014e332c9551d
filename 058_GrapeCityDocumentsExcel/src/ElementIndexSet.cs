/*
 * Groups a name with twenty-three integer index slots, one for each kind of element, such as
 * header, legend, series or theme. Every slot starts at -1 until a caller assigns it, and Clone
 * produces an independent copy field by field.
 */
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel
{
    internal class ElementIndexSet
    {
        public string Name;

        /// <summary>
        /// Every index field below uses -1 as the not-set value, so a freshly constructed set
        /// refers to nothing.
        /// </summary>
        public int HeaderIndex = -1;

        public int FooterIndex = -1;

        public int BodyIndex = -1;

        public int TitleIndex = -1;

        public int SubtitleIndex = -1;

        public int LegendIndex = -1;

        public int AxisIndex = -1;

        public int GridIndex = -1;

        public int SeriesIndex = -1;

        public int LabelIndex = -1;

        public int MarkerIndex = -1;

        public int ShapeIndex = -1;

        public int TextIndex = -1;

        public int ImageIndex = -1;

        public int TableIndex = -1;

        public int ChartIndex = -1;

        public int LinkIndex = -1;

        public int NoteIndex = -1;

        public int StyleIndex = -1;

        public int FillIndex = -1;

        public int LineIndex = -1;

        public int EffectIndex = -1;

        public int ThemeIndex = -1;

        /// <summary>
        /// Clone lists each field explicitly, so a newly added index field must also be added here,
        /// or clones will silently carry -1 for it.
        /// </summary>
        public ElementIndexSet Clone()
        {
            return new ElementIndexSet
            {
                Name = this.Name,
                HeaderIndex = this.HeaderIndex,
                FooterIndex = this.FooterIndex,
                BodyIndex = this.BodyIndex,
                TitleIndex = this.TitleIndex,
                SubtitleIndex = this.SubtitleIndex,
                LegendIndex = this.LegendIndex,
                AxisIndex = this.AxisIndex,
                GridIndex = this.GridIndex,
                SeriesIndex = this.SeriesIndex,
                LabelIndex = this.LabelIndex,
                MarkerIndex = this.MarkerIndex,
                ShapeIndex = this.ShapeIndex,
                TextIndex = this.TextIndex,
                ImageIndex = this.ImageIndex,
                TableIndex = this.TableIndex,
                ChartIndex = this.ChartIndex,
                LinkIndex = this.LinkIndex,
                NoteIndex = this.NoteIndex,
                StyleIndex = this.StyleIndex,
                FillIndex = this.FillIndex,
                LineIndex = this.LineIndex,
                EffectIndex = this.EffectIndex,
                ThemeIndex = this.ThemeIndex
            };
        }
    }
}
