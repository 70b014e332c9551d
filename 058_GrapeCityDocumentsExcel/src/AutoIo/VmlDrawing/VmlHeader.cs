/*
 * Carries a title, a description and a list of VmlBounds rectangles for a VmlDrawingPart. It is a
 * passive holder: setters assign, getters return, and nothing supplies a default.
 */
namespace GrapeCity.Documents.Excel.AutoIo.VmlDrawing
{
    using System.Collections.Generic;
    class VmlHeader
    {
        private string title;
        private string description;
        /// <summary>
        /// Both null and empty lists are accepted, so readers must check for null before iterating.
        /// </summary>
        private IReadOnlyList<VmlBounds> rectangles;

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

        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
            }
        }

        public IReadOnlyList<VmlBounds> Rectangles
        {
            get
            {
                return this.rectangles;
            }

            set
            {
                this.rectangles = value;
            }
        }
    }
}
