/*
 * An offset with an unsigned size, so it cannot go below 0, and a bounds object. A new instance
 * gets its own ChartFloor, and Clone copies the bounds too. Two offsets share bounds only when the
 * setter assigns the same object to both.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal class ShapeOffset2
    {
        // Fields
        private uint size;
        private ChartFloor bounds;

        // Methods
        public ShapeOffset2()
        {
            this.bounds = new ChartFloor();
        }

        public ShapeOffset2 Clone()
        {
            ShapeOffset2 model = (ShapeOffset2)base.MemberwiseClone();
            if (this.bounds != null)
            {
                model.bounds = this.bounds.Clone();
            }
            return model;
        }

        // Properties
        public uint Size
        {
            get
            {
                return this.size;
            }
            set
            {
                this.size = value;
            }
        }

        public ChartFloor Bounds
        {
            get
            {
                return this.bounds;
            }
            set
            {
                this.bounds= value;
            }
        }
    }
}
