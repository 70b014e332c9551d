/*
 * Carries a list of custom SVG attributes under the PushGroup operation type; the list is stored
 * by reference, not copied, and may be replaced or be null.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class PushGroupOperation : SvgOperation
    {
        private List<SvgCustomAttribute> customAttributes;

        internal PushGroupOperation(List<SvgCustomAttribute> customAttributes)
        {
            this.Attributes = customAttributes;
        }

        internal List<SvgCustomAttribute> Attributes
        {
            get { return this.customAttributes; }
            set { this.customAttributes = value; }
        }

        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.PushGroup;
    }
}
