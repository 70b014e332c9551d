/*
 * Creates an InnerCCA for the column count fixed at construction, always with ASCII encoding; the
 * attached GS1CompositeOptions are not read when building it.
 */
using System.Text;
using GrapeCity.QuaveRen.BarCodes.GC;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class CCA : BarCodeBase
	{
		public CCA(int column)
		{
			_column = column;
			var cca = new GS1CompositeOptions();
			cca.SetNotify(this);
			m_Options = cca;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var innerCCA = new InnerCCA(_column);
			innerCCA.Encoding = Encoding.ASCII;
			return innerCCA;
		}

		private readonly int _column;
	}
}
