/*
 * Singleton factory that returns the shared GDI text layout service; its private constructor
 * leaves the static Instance as the only way to obtain it.
 */
using System.Drawing.Imaging;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Drawing.Core;


namespace GrapeCity.QuaveRen.Win.Services
{
	/// <exclude/>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class GdiTextLayoutServiceFactory : IGdiTextLayoutServiceFactory
	{
		private GdiTextLayoutServiceFactory()
		{
			var dummy1 = typeof(Metafile).AssemblyQualifiedName;
		}

		public ITextLayoutService Create()
		{
			return GdiTextLayoutService.Instance;
		}

		public static readonly IGdiTextLayoutServiceFactory Instance = new GdiTextLayoutServiceFactory();
	}
}
