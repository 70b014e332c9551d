namespace GrapeCity.QuaveRen.Core.Rendering.Charts {
	/// <summary>
	/// Base of the barcode render buffer (BarPatternEncoder), which keeps all its state itself; no
	/// part holds this class, and its subclass calls none of its members.
	/// </summary>
	internal abstract class FourStateCalculator {
	}
}
