/*
 * Supplies a renderer that draws nothing. One shared instance reports an unknown page count and
 * returns a zero-sized page for any index. Its factory returns that same instance whatever the
 * arguments.
 */
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common
{
	public sealed class NullRenderer: IDocumentRenderer
	{
		/// <summary>
		/// Private, so Instance is the only renderer of this type.
		/// </summary>
		NullRenderer() {}

		public int? PageCount { get { return null; } }

		public PageView RenderPage(int index)
		{
			return new NullPage();
		}

		class NullPage: CachedPageView
		{
			public NullPage() : base(DeviceKind.Screen) { }

			public override Size Size { get { return Size.Empty; } }
			public override CachedPageView AsCachable(CacheFormat format) { return this; }
			public override void Dispose() {  }
			/// <summary>
			/// Any two NullPage objects compare equal.
			/// </summary>
			public override bool Equals(object obj)
			{
				return obj is NullPage;
			}
		}

		public static readonly IDocumentRenderer Instance = new NullRenderer();

		public sealed class Factory : IDocumentRendererFactory
		{
			public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
			{
				return Instance;
			}

			public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
			{
				return Instance;
			}
		}
	}
}
