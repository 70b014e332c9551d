/*
 * PDF417 wrapper. It registers with PDF417Options, and each rebuild creates an InnerPDF417 from
 * the options' error level, column and row counts, type and text encoding.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
    internal class PDF417 : BarCodeBase
	{
		public PDF417()
		{
			m_Options = new PDF417Options();
			
			var options = (PDF417Options)this.Options;
            options.SetNotify(this);
        }

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			InnerPDF417 bc = new InnerPDF417();
			PDF417Options option = (PDF417Options) this.Options;
			bc.ErrorLevel = option.ErrorLevel;
			bc.Col = option.Column;
			bc.Row = option.Row;
			bc.Type = option.Type;
			bc.Encoding = option.Encoding;
			return bc;
		}
	}
}
