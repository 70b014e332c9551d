/*
 * Holds a primary layer, a list of items and a secondary layer. New instances start with an empty
 * list. Clone gives the copy its own clone of each layer and a new list filled with clones of
 * every item, so neither the list nor its items are shared.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeLayers
    {
        // Fields
        private ChartElementOptions primaryLayer;
        private List<DrawingBaseOptions> items;
        private DrawingObjectOptions secondaryLayer;

        // Methods
        public ShapeLayers()
        {
            // The list starts empty, not null, though the setter can still store null.
            this.items = new List<DrawingBaseOptions>();
        }

        // Properties
        public ChartElementOptions PrimaryLayer
        {
            get
            {
                return this.primaryLayer;
            }
            set
            {
                this.primaryLayer = value;
            }
        }

        public List<DrawingBaseOptions> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
            }
        }

        public DrawingObjectOptions SecondaryLayer
        {
            get
            {
                return this.secondaryLayer;
            }
            set
            {
                this.secondaryLayer = value;
            }
        }

        public ShapeLayers Clone()
        {
            ShapeLayers model = (ShapeLayers)base.MemberwiseClone();
            if (this.primaryLayer != null)
            {
                model.primaryLayer = this.primaryLayer.Clone();
            }
            // With a null list, the null from the member-wise copy is kept.
            if (this.items != null)
            {
                model.items = new List<DrawingBaseOptions>();
                foreach (DrawingBaseOptions model2 in this.items)
                {
                    // Items are cloned in order, so the copy keeps the original's item order.
                    // Every entry must be non-null, or this line throws.
                    model.items.Add(model2.Clone());
                }
            }
            if (this.secondaryLayer != null)
            {
                model.secondaryLayer = this.secondaryLayer.Clone();
            }
            return model;
        }
    }
}
