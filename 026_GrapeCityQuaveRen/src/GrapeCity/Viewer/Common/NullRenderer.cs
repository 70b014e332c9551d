namespace GrapeCity.Viewer.Common
{
    /// <summary> Provides instance of <see cref="IDocumentRenderer"/> that renders blank pages. </summary>
    public sealed class NullRenderer : IDocumentRenderer
    {
        /// <summary> Provides instance of <see cref="IDocumentRendererFactory"/> that always return <see cref="NullRenderer.Instance"/>. </summary>
        public sealed class Factory : IDocumentRendererFactory
        {
            /// <summary>
            /// Both overloads ignore the context, document and device and hand back the single
            /// shared renderer.
            /// </summary>
            public IDocumentRenderer Create(IApplicationContext context, Model.DocumentModel document)
            {
                return Instance;
            }

            public IDocumentRenderer Create(IApplicationContext context, Model.DocumentModel document, DeviceKind device)
            {
                return Instance;
            }
        }

        /// <summary>
        /// The private constructor keeps Instance as the only renderer there is.
        /// </summary>
        private NullRenderer() { }

        /// <summary> Gets static instance of <see cref="NullRenderer"/>. </summary>
        public static readonly IDocumentRenderer Instance = new NullRenderer();

        public PageView RenderPage(int index)
        {
            // A new page is created on each call, so the pages are not shared even though the
            // renderer is.
            return new NullRenderer.NullPage();
        }

        private class NullPage : CachedPageView
        {
            public NullPage() : base(DeviceKind.Screen) { }

            public override Size Size
            {
                // Reports a zero size, so a blank page takes up no room.
                get { return Size.Empty; }
            }

            public override CachedPageView AsCachable(Implementation.CacheFormat format)
            {
                // The page is already cachable, so it returns itself and never converts.
                return this;
            }

            public override void Dispose()
            {
                //do nothing
            }
        }
    }
}
