/*
 * A group entry holding a reference back to an anchor, a container wrapper and a name. The public
 * Wrapper field and the Container property are the same storage. Clone is shallow, so copies share
 * Reference and Wrapper, and AnchoredShape.Clone therefore builds a new entry instead of cloning
 * one.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeGroup2 : ShapeBase3
    {
        private ShapeReference3 reference;
        public ShapeWrapper Wrapper;
        private string name;

        public ShapeReference3 Reference
        {
            get
            {
                return this.reference;
            }
            set
            {
                this.reference = value;
            }
        }

        public ShapeWrapper Container
        {
            get
            {
                return this.Wrapper;
            }
            set
            {
                this.Wrapper = value;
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

        public ShapeGroup2 Clone()
        {
            return (ShapeGroup2)base.Clone();
        }
    }
}
