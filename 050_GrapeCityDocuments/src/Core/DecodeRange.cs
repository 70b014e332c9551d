/*
 * Holds one component's decode mapping, where value = DecodeMin + sample × DecodeStep.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    internal struct DecodeRange
    {
        public float DecodeMin, DecodeStep;

        public DecodeRange(float decodeMin, float decodeStep)
        {
            this.DecodeMin = decodeMin;
            this.DecodeStep = decodeStep;
        }
    }
}
