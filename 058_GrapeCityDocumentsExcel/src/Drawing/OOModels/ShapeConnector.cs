/*
 * A connector part with a line, layout info, a layout, a name and a lock switch. Clone copies the
 * three object parts after the member-wise base copy. The name string and the bool come over as
 * they are.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeConnector : ShapeBase3
    {
        private ShapeLine line;
        private ChartOptions3 layoutInfo;
        private ShapeLayout layout;
        private string name;
        private bool isLocked;

        // Methods
        public ShapeConnector()
        {
            // Name is left null; only the lock switch gets an explicit default, matching its
            // DefaultValue(false).
            this.isLocked = false;
        }

        /// <summary>
        /// This hides ShapeBase3.Clone, so only a call through a ShapeConnector reference, as
        /// AnchoredShape.Clone makes, reaches the deep copy.
        /// </summary>
        public ShapeConnector Clone()
        {
            ShapeConnector model = (ShapeConnector)base.Clone();
            // Each null part stays null in the copy.
            if (this.line != null)
            {
                model.line = this.line.Clone();
            }
            if (this.layoutInfo != null)
            {
                model.layoutInfo = this.layoutInfo.Clone();
            }
            if (this.layout != null)
            {
                model.layout = this.layout.Clone();
            }
            return model;
        }

        // Properties
        public ShapeLine Line
        {
            get
            {
                return this.line;
            }
            set
            {
                this.line = value;
            }
        }

        public ChartOptions3 LayoutInfo
        {
            get
            {
                return this.layoutInfo;
            }
            set
            {
                this.layoutInfo = value;
            }
        }

        public ShapeLayout Layout
        {
            get
            {
                return this.layout;
            }
            set
            {
                this.layout = value;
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
        public bool IsLocked
        {
            get
            {
                return this.isLocked;
            }
            set
            {
                this.isLocked = value;
            }
        }
    }
}
