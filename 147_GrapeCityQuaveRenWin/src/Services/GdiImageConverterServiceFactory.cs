/*
 * Singleton factory that hands out the shared GDI image converter from the core document drawing
 * layer; its private constructor leaves the static Instance as the only entry point.
 */
using System.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Win.Services
{
	/// <exclude/>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class GdiImageConverterServiceFactory : IGdiImageConvertServiceFactory
	{
		private GdiImageConverterServiceFactory()
		{
			var dummy1 = typeof(Metafile).AssemblyQualifiedName;
		}

		public Core.Document.IImageConverterService Create()
		{
			return Core.Document.Drawing.Gdi.GdiImageConverterService.Instance;
		}

		public static readonly IGdiImageConvertServiceFactory Instance = new GdiImageConverterServiceFactory();
	}
}
