/*
 * Declares the event handler delegates, plus the hit areas, units and margin kinds used when
 * sizing designer bands.
 */
using System;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	internal delegate void MarginChangedEventHandler(object sender, MarginChangedEventArgs e);
	internal delegate void SizeBandEventHandler(object sender, SizeBandEventArgs e);
	internal delegate void CornerHitEventHandler(object sender, EventArgs e);
	internal delegate void BandSizeEndEventHandler(object sender, BandSizeEndEventArgs e);
	
	internal enum HitArea
	{
		Nothing,
		Inside,
		Size,
		Button,
		Corner,
		MarginIndicator
	}
	
	internal enum Units
	{
		Centimeters,
		Inches,
		Document,
		Pixels
	}

	internal enum MarginType
	{
		/// <summary>
		/// None is 0, so a default MarginType value means no margin.
		/// </summary>
		None = 0,
		First = 1,
		Second = 2
	}
}
