/*
 * Describes a fill by colour, opacity, style, weight and dash, all kept as unparsed strings, plus
 * an optional list of stop entries. Every property is a plain field accessor with no defaults or
 * checks, so an unset value reads back as null and callers must handle that.
 */
namespace GrapeCity.Documents.Excel.AutoIo.VmlDrawing
{
    using System.Collections.Generic;
    class VmlFill
    {
        private string color;
        /// <summary>
        /// Opacity is text. Nothing here converts it or clamps it to a range, so any string
        /// round-trips unchanged.
        /// </summary>
        private string opacity;
        private string style;
        private string weight;
        private string dash;
        /// <summary>
        /// Stops uses ShapeProperties, which is a different type from VmlShapeProperties. The list
        /// is stored by reference and may be null.
        /// </summary>
        private IReadOnlyList<ShapeProperties> stops;

        public string Color
        {
            get
            {
                return this.color;
            }

            set
            {
                this.color = value;
            }
        }

        public string Opacity
        {
            get
            {
                return this.opacity;
            }

            set
            {
                this.opacity = value;
            }
        }

        public string Style
        {
            get
            {
                return this.style;
            }

            set
            {
                this.style = value;
            }
        }

        public string Weight
        {
            get
            {
                return this.weight;
            }

            set
            {
                this.weight = value;
            }
        }

        public string Dash
        {
            get
            {
                return this.dash;
            }

            set
            {
                this.dash = value;
            }
        }

        public IReadOnlyList<ShapeProperties> Stops
        {
            get
            {
                return this.stops;
            }

            set
            {
                this.stops = value;
            }
        }
    }
}
