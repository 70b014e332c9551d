/*
 * Supplies a single shared renderer that draws nothing, along with a factory that returns it
 * whatever the context, document or device.
 */
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common
{
	public sealed class NullRenderer : IDocumentRenderer
    {
        public static readonly IDocumentRenderer Instance = new NullRenderer();

        private NullRenderer()
        {
        }
		
        public PageView RenderPage(int index)
        {
            // A new empty page view is created on every call, whatever the index, including
            // negative or out-of-range values.
            return new NullPageView();
        }

        class NullPageView: CachedPageView
        {
            /// <summary>
            /// Targets the screen device and reports Size.Empty; it serves as its own cachable form
            /// for any format and holds nothing to dispose.
            /// </summary>
            public NullPageView() : base(DeviceKind.Screen)
            {
            }

            public override Size Size
            {
                get { return Size.Empty; }
            }

            public override CachedPageView AsCachable(CacheFormat format)
            {
                return this; //уже кэшируемы$
            }

            public override void Dispose()
            {
                //nothing
            }
        }
        
        public sealed class Factory : IDocumentRendererFactory
        {
            public IDocumentRenderer Create(IApplicationContext context, Model.DocumentModel document)
            {
                return Instance;
            }

            public IDocumentRenderer Create(IApplicationContext context, Model.DocumentModel document, DeviceKind device)
            {
                return Instance;
            }
        }
    }
}
