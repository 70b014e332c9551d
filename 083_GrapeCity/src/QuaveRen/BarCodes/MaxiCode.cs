/*
 * MaxiCode wrapper. It registers with a new MaxiCodeOptions, and each rebuild creates an
 * InnerMaxiCode whose Mode comes from those options.
 */
using GrapeCity.QuaveRen.BarCodes.GC.BarCodes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Options;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
    internal class MaxiCode : BarCodeBase
    {
        public MaxiCode()
        {
            m_Options = new MaxiCodeOptions();

            var options = (MaxiCodeOptions)this.Options;
            options.SetNotify(this);
        }

        protected override InnerBarCodeBase OnCreateBarCode()
        {
            MaxiCodeOptions co = (MaxiCodeOptions)this.Options;
            InnerMaxiCode bc = new InnerMaxiCode();
            // This is the options' Mode, not the base class's EncodingMode property.
            bc.Mode = co.Mode;
            return bc;
        }
    }
}
