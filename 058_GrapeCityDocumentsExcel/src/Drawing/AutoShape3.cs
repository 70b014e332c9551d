/*
 * Presents a native AutoShape2 as a public shape: reads and writes of the type go to that object,
 * and copies are wrapped the same way.
 */
namespace GrapeCity.Documents.Excel.Drawing
{

    internal class AutoShape3 : ShapeBase2
    {
        internal AutoShape2 AutoShapeData
        {
            get
            {
                return owner as AutoShape2;
            }
            set
            {
                owner = value;
            }
        }

        /// <summary>
        /// The base Width and Height getters read this override, so an Arc type set here makes them
        /// report half the stored size.
        /// </summary>
        public override AutoShapeType AutoShapeType
        {
            get
            {
                return AutoShapeData.AutoShapeType;
            }
            set
            {
                AutoShapeData.AutoShapeType = value;
            }
        }

        public override ShapeType Type
        {
            get
            {
                return ShapeType.AutoShape;
            }
        }

        public override IShape Duplicate()
        {
            return GetOrCreateExtension<AutoShape3>(AutoShapeData.Duplicate());
        }
    }
}
