using System;
using System.Drawing;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions
{
	/// <summary>
	/// A PDF generator that puts a watermark on a page as an annotation: it makes the annotation for
	/// the settings and page size and hands it to <paramref name="addAnnotation"/>. Written from its
	/// implementers (the page and section PDF generators).
	/// </summary>
	internal interface IWatermarkSupported
	{
		void AddWatermark<T>(WatermarkSettings settings, SizeF pageSize, Action<T> addAnnotation) where T : class;
	}
}
