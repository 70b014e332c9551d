/*
 * A double Value paired with an IsDerived flag, both set by the constructor.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal struct DerivableDouble
	{
		public bool	IsDerived;
		public double	Value;

		public DerivableDouble(bool isDerived, double val)
		{
			IsDerived = isDerived;
			Value = val;
		}
	}
}
