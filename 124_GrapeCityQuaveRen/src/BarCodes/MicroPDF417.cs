/*
 * Builds an InnerMicroPDF417 from MicroPDF417Options, copying compaction mode, file ID, segment
 * count and index, and symbol version.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class MicroPDF417 : BarCodeBase
	{
		public MicroPDF417()
		{
			var microPDF417Options = new MicroPDF417Options();
			microPDF417Options.SetNotify(this);
			m_Options = microPDF417Options;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var innerMicroPDF = new InnerMicroPDF417();
			var microPDF417Options = (MicroPDF417Options) Options;
			innerMicroPDF.CompactionMode = microPDF417Options.CompactionMode;
			innerMicroPDF.FileID = microPDF417Options.FileID;
			innerMicroPDF.SegmentCount = microPDF417Options.SegmentCount;
			innerMicroPDF.SegmentIndex = microPDF417Options.SegmentIndex;
			innerMicroPDF.SymbolVersion = microPDF417Options.Version;
			// The code page number becomes an Encoding here; Encoding.GetEncoding throws for a
			// code page the runtime does not support, and that exception comes out of whichever
			// read triggered InitBarCode.
			innerMicroPDF.Encoding = Encoding.GetEncoding(microPDF417Options.EncodingCodePage);
			return innerMicroPDF;
		}
	}
}
