namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Told when a barcode's options change (BarCodeOptionsBase.SetNotify). The same declaration
	/// stands in Core/Rendering/Charts/i.cs with the page renderer's interfaces, which do not build
	/// yet; build one of the two.
	/// </summary>
	internal interface IBarCodeNotifier
	{
		void ChangeValue(object sender);
	}
}
