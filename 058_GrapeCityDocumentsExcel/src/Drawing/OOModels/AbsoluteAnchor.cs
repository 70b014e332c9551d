/*
 * An anchored shape whose Definition and Group properties hold OoLongRangeB and OoLongRangeC
 * values instead of the base ShapeDefinition and GroupedShape. These properties hide the base
 * ones, so code that holds an AnchoredShape reference still reaches the base parts.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class AbsoluteAnchor : AnchoredShape
    {
        private OoLongRangeB definition;
        private OoLongRangeC group;

        public OoLongRangeB Definition
        {
            get
            {
                return this.definition;
            }
            set
            {
                this.definition = value;
            }
        }

        public OoLongRangeC Group
        {
            get
            {
                return this.group;
            }
            set
            {
                group = value;
            }
        }
    }
}
