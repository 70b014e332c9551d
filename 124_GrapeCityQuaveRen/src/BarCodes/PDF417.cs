/*
 * Builds an InnerPDF417 from PDF417Options on each rebuild, copying the error level, the column
 * count into Col, the row count into Row, the symbol type and the encoding.
 */
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class PDF417 : BarCodeBase
	{
		public PDF417()
		{
			var PDF417Options = new PDF417Options();
			PDF417Options.SetNotify(this);
			m_Options = PDF417Options;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var innerPDF = new InnerPDF417();
			var PDF417Options = (PDF417Options) Options;
			innerPDF.ErrorLevel = PDF417Options.ErrorLevel;
			innerPDF.Col = PDF417Options.Column;
			innerPDF.Row = PDF417Options.Row;
			innerPDF.Type = PDF417Options.Type;
			innerPDF.Encoding = PDF417Options.Encoding;
			return innerPDF;
		}
	}
}
