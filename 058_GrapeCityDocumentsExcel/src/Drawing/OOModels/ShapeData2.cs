/*
 * Holds the data of a grouped shape: eleven object parts, a cache value and a visible switch.
 * Clone copies the whole object member-wise and then replaces each non-null object part with its
 * own copy. Color is copied with DeepClone and every other part with Clone. GroupedShape.Clone
 * calls this Clone for its ShapeData.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeData2
    {
        /// <summary>
        /// The class has no constructor, so all eleven object fields start null until set.
        /// </summary>
        private LineEndPair rootNode;
        private ChartPlotArea geometry;
        private ChartFloor frame;
        private ChartDataSeries lockFlags;
        private ChartDataPoint effects;
        private ChartAxisLink outline;
        private ChartScatterElement shadow;
        private ChartStyle textBody;
        private ShapeObject textStyle;
        private ChartSeriesOptions2 color;
        private ShapeItemList extent;
        /// <summary>
        /// Clone never replaces cache, so the copy takes it from the member-wise copy; if ColorMode
        /// is a reference type, both copies share it.
        /// </summary>
        private ColorMode cache;
        /// <summary>
        /// No constructor or attribute default applies, so a new object holds false here.
        /// </summary>
        private bool visible;

        // Methods
        public ShapeData2 Clone()
        {
            // Starts from a plain member-wise copy because the only base is object.
            ShapeData2 model = (ShapeData2)base.MemberwiseClone();
            // Each step below runs only for a non-null part; a null part stays null.
            if (this.rootNode != null)
            {
                model.rootNode = this.rootNode.Clone();
            }
            if (this.geometry != null)
            {
                model.geometry = this.geometry.Clone();
            }
            if (this.frame != null)
            {
                model.frame = this.frame.Clone();
            }
            if (this.lockFlags != null)
            {
                model.lockFlags = this.lockFlags.Clone();
            }
            if (this.effects != null)
            {
                model.effects = this.effects.Clone();
            }
            if (this.outline != null)
            {
                model.outline = this.outline.Clone();
            }
            if (this.shadow != null)
            {
                model.shadow = this.shadow.Clone();
            }
            if (this.textBody != null)
            {
                model.textBody = this.textBody.Clone();
            }
            if (this.textStyle != null)
            {
                model.textStyle = this.textStyle.Clone();
            }
            if (this.color != null)
            {
                // Color is the one part here copied with DeepClone instead of Clone.
                model.color = this.color.DeepClone();
            }
            if (this.extent != null)
            {
                model.extent = this.extent.Clone();
            }
            return model;
        }

        // Properties
        public LineEndPair RootNode
        {
            get
            {
                return this.rootNode;
            }
            set
            {
                this.rootNode = value;
            }
        }

        public ChartPlotArea Geometry
        {
            get
            {
                return this.geometry;
            }
            set
            {
                this.geometry= value;
            }
        }

        public ChartFloor Frame
        {
            get
            {
                return this.frame;
            }
            set
            {
                this.frame = value;
            }
        }

        public ChartDataSeries LockFlags
        {
            get
            {
                return this.lockFlags;
            }
            set
            {
                this.lockFlags = value;
            }
        }

        public ChartDataPoint Effects
        {
            get
            {
                return this.effects;
            }
            set
            {
                this.effects = value;
            }
        }

        public ChartAxisLink Outline
        {
            get
            {
                return this.outline;
            }
            set
            {
                this.outline = value;
            }
        }

        public ChartScatterElement Shadow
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

        public ChartStyle TextBody
        {
            get
            {
                return this.textBody;
            }
            set
            {
                this.textBody = value;
            }
        }

        public ShapeObject TextStyle
        {
            get
            {
                return this.textStyle;
            }
            set
            {
                this.textStyle = value;
            }
        }

        public ChartSeriesOptions2 Color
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

        public ShapeItemList Extent
        {
            get
            {
                return this.extent;
            }
            set
            {
                this.extent = value;
            }
        }

        public ColorMode Cache
        {
            get
            {
                return this.cache;
            }
            set
            {
                this.cache= value;
            }
        }
        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                this.visible= value;
            }
        }
    }
}
