/*
 * Flat record of fifteen string attributes for one shape. They cover identity (id, name), a style
 * string, placement (position, left, top, width, height), transform (rotation, flip), visibility,
 * and box settings (margin, padding, border, shadow). Each property reads and writes its own field
 * with no parsing, defaults or cross-field checks, so every value is null until set and any text
 * round-trips unchanged. It is a separate type from the ShapeProperties used by VmlFill.Stops.
 */
namespace GrapeCity.Documents.Excel.AutoIo.VmlDrawing
{
    class VmlShapeProperties
    {
        /// <summary>
        /// Id and Name are not checked for uniqueness or emptiness.
        /// </summary>
        private string id;
        private string name;
        /// <summary>
        /// Style is stored separately from Left, Top, Width and Height. Setting one never updates
        /// the others, so a style string and the individual fields can disagree.
        /// </summary>
        private string style;
        private string position;
        /// <summary>
        /// Left and Top are independent of Width and Height. No right or bottom edge is derived
        /// here, whereas VmlBounds stores all four edges directly.
        /// </summary>
        private string left;
        private string top;
        private string width;
        private string height;
        /// <summary>
        /// Rotation and Flip are text and no angle normalisation happens, so a value of 450 stays
        /// 450 rather than becoming 90.
        /// </summary>
        private string rotation;
        private string flip;
        /// <summary>
        /// Visibility is a string, not a bool or enum, so any text is accepted.
        /// </summary>
        private string visibility;
        /// <summary>
        /// Margin, Padding, Border and Shadow are each one string, so any per-side breakdown is not
        /// split out here.
        /// </summary>
        private string margin;
        private string padding;
        private string border;
        private string shadow;

        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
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

        public string Position
        {
            get
            {
                return this.position;
            }

            set
            {
                this.position = value;
            }
        }

        public string Left
        {
            get
            {
                return this.left;
            }

            set
            {
                this.left = value;
            }
        }

        public string Top
        {
            get
            {
                return this.top;
            }

            set
            {
                this.top = value;
            }
        }

        public string Width
        {
            get
            {
                return this.width;
            }

            set
            {
                this.width = value;
            }
        }

        public string Height
        {
            get
            {
                return this.height;
            }

            set
            {
                this.height = value;
            }
        }

        public string Rotation
        {
            get
            {
                return this.rotation;
            }

            set
            {
                this.rotation = value;
            }
        }

        public string Flip
        {
            get
            {
                return this.flip;
            }

            set
            {
                this.flip = value;
            }
        }

        public string Visibility
        {
            get
            {
                return this.visibility;
            }

            set
            {
                this.visibility = value;
            }
        }

        public string Margin
        {
            get
            {
                return this.margin;
            }

            set
            {
                this.margin = value;
            }
        }

        public string Padding
        {
            get
            {
                return this.padding;
            }

            set
            {
                this.padding = value;
            }
        }

        public string Border
        {
            get
            {
                return this.border;
            }

            set
            {
                this.border = value;
            }
        }

        public string Shadow
        {
            get
            {
                return this.shadow;
            }

            set
            {
                this.shadow = value;
            }
        }
    }
}
