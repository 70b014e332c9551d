/*
 * A grouped shape holding a margin, shape data and a list of child shapes. Clone copies the margin
 * and the data through their own Clone methods. It also rebuilds the child list, so the copy never
 * shares the list object with the original.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class GroupedShape : ShapeBase3
    {
        private ShapeMargin margin;
        private ShapeData2 shapeData;
        private List<ShapeBase3> children;

        // Methods
        public GroupedShape Clone()
        {
            // ShapeBase3.Clone makes a member-wise copy of the runtime object, so the result is a
            // GroupedShape and the cast holds.
            GroupedShape model = (GroupedShape)base.Clone();
            if (this.margin != null)
            {
                model.margin = this.margin.Clone();
            }
            if (this.shapeData != null)
            {
                model.shapeData = this.shapeData.Clone();
            }
            // A null list, which the setter allows, stays null in the copy.
            if (this.children != null)
            {
                model.children = new List<ShapeBase3>();
                foreach (ShapeBase3 model2 in this.children)
                {
                    // ShapeBase3.Clone is not virtual, so every child gets a member-wise copy
                    // whatever its runtime type, and objects a child refers to stay shared.
                    model.children.Add(model2.Clone());
                }
            }
            return model;
        }

        // Properties
        public ShapeMargin Margin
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

        public ShapeData2 ShapeData
        {
            get
            {
                return this.shapeData;
            }
            set
            {
                this.shapeData = value;
            }
        }

        public List<ShapeBase3> Children
        {
            get
            {
                return this.children;
            }
            set
            {
                this.children= value;
            }
        }

        // Constructors
        public GroupedShape()
        {
            // A new group starts with an empty child list, not null.
            this.children = new List<ShapeBase3>();
        }
    }
}
