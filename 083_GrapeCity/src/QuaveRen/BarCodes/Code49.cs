/*
 * Code49 wrapper. The constructor creates Code49Options and registers this object with it. Each
 * rebuild makes an InnerCode49 with the options' grouping flag, group number and ASCII encoding.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
    internal class Code49 : BarCodeBase
    {
        public Code49()
        {
            m_Options = new Code49Options();
            
            var options = (Code49Options)this.Options;
            options.SetNotify(this);
        }

        protected override InnerBarCodeBase OnCreateBarCode()
        {
            InnerCode49 bc = new InnerCode49();
            Code49Options option = (Code49Options) this.Options;

            bc.Grouping = option.Grouping;
            bc.GroupNo = option.Group;
            bc.Encoding = Encoding.ASCII;
            return bc;
        }
    }
}
