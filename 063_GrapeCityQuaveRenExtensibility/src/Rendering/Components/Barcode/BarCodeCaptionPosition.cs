namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode
{
	/// <summary>
	/// Where a barcode's caption is drawn (the section report control's BarCodeCaptionPosition,
	/// with the same values, as the barcode engine takes it).
	/// </summary>
	public enum BarCodeCaptionPosition
	{
		None,
		Above,
		Below,
	}
}
