/*
 * Makes a composite-component barcode object whose inner encoder is built from the column count
 * fixed at construction, always with ASCII text encoding.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class CCB : BarCodeBase
	{
		private readonly int _column;

		public CCB(int column)
		{
			_column = column;
			var options = new GS1CompositeOptions();
			// The options report each value change back to this instance through its notify hook.
			options.SetNotify(this);
			m_Options = options;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			InnerCCB barcode = new InnerCCB(_column);
			barcode.Encoding = Encoding.ASCII;
			return barcode;
		}
	}
}
