/*
 * Creates an InnerCCB for the column count fixed at construction, always with ASCII encoding; the
 * attached GS1CompositeOptions are not read when building it.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class CCB : BarCodeBase
	{
		public CCB(int column)
		{
			_column = column;
			var cca = new GS1CompositeOptions();
			cca.SetNotify(this);
			m_Options = cca;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var innerCCB = new InnerCCB(_column);
			innerCCB.Encoding = Encoding.ASCII;
			return innerCCB;
		}

		private readonly int _column;
	}
}
