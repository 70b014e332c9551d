/*
 * A geometry part with a transform, a data source, a content set, a name and a flag. Clone makes a
 * member-wise copy and then copies the three object parts, using DeepClone for Content and Clone
 * for the other two. AnchoredShape.Clone uses it for Geometry.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeGeometry : ShapeBase3
    {
        private ShapeTransform transform;
        private LineEndSettings dataSource;
        private ChartSeriesSet content;
        private string name;
        private bool flagged;

        // Methods
        public ShapeGeometry()
        {
            // The flag starts false, matching its DefaultValue; the name starts null.
            this.flagged = false;
        }

        /// <summary>
        /// Hides ShapeBase3.Clone, so a copy made through a ShapeBase3 reference skips the steps
        /// below.
        /// </summary>
        public ShapeGeometry Clone()
        {
            ShapeGeometry model = (ShapeGeometry)base.MemberwiseClone();
            // Only non-null parts are copied; a null part stays null.
            if (this.transform != null)
            {
                model.transform = this.transform.Clone();
            }
            if (this.dataSource != null)
            {
                model.dataSource = this.dataSource.Clone();
            }
            if (this.content != null)
            {
                model.content = this.content.DeepClone();
            }
            return model;
        }

        // Properties
        public ShapeTransform Transform
        {
            get
            {
                return this.transform;
            }
            set
            {
                this.transform = value;
            }
        }

        public LineEndSettings DataSource
        {
            get
            {
                return this.dataSource;
            }
            set
            {
                this.dataSource= value;
            }
        }

        public ChartSeriesSet Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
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

        [DefaultValue(false)]
        public bool Flagged
        {
            get
            {
                return this.flagged;
            }
            set
            {
                this.flagged= value;
            }
        }
    }
}
