/*
 * Pairs a title with an ordered list of VmlPathSegment entries, each a command string plus its
 * data string. Nothing here parses or checks the segments.
 */
namespace GrapeCity.Documents.Excel.AutoIo.VmlDrawing
{
    using System.Collections.Generic;
    class VmlPath
    {
        private string title;
        /// <summary>
        /// The list order is kept exactly as the caller supplied it.
        /// </summary>
        private IReadOnlyList<VmlPathSegment> segments;

        public string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                this.title = value;
            }
        }

        public IReadOnlyList<VmlPathSegment> Segments
        {
            get
            {
                return this.segments;
            }

            set
            {
                this.segments = value;
            }
        }
    }
}
