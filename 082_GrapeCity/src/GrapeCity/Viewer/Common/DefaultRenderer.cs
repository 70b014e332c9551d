/*
 * Defines a class-level attribute that names a renderer type, and a renderer that draws nothing.
 * The null renderer is one shared instance whose every page has an empty size and no resources.
 * Its nested factory hands back that same instance for any document and device, so callers can use
 * a working renderer where none is available.
 */
using System;

namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// Only one may be placed on a class, and subclasses inherit it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class DocumentRendererAttribute : Attribute
    {
        private readonly Type _rendererType;

        public DocumentRendererAttribute(Type rendererType)
        {
            _rendererType = rendererType;
        }

        public Type RendererType
        {
            get { return _rendererType; }
        }
    }

    #region Null Implementation

    public sealed class NullRenderer : IDocumentRenderer
    {
        public PageView RenderPage(int index)
        {
            return new NullPage();
        }

        /// <summary>
        /// The private constructor leaves the static Instance as the only object that outside code
        /// can get.
        /// </summary>
        private NullRenderer() { }

        public static readonly IDocumentRenderer Instance = new NullRenderer();

        private class NullPage : CachedPageView
        {
            public NullPage() : base(DeviceKind.Screen) { }

            public override Size Size
            {
                get { return Size.Empty; }
            }

            /// <summary>
            /// Returns itself for any format, because an empty page holds nothing to convert.
            /// </summary>
            public override CachedPageView AsCachable(Implementation.CacheFormat format)
            {
                return this;
            }

            public override void Dispose() { }
        }

        public sealed class Factory : IDocumentRendererFactory
        {
            public IDocumentRenderer Create(IApplicationContext context, Model.DocumentModel document)
            {
                return NullRenderer.Instance;
            }

            public IDocumentRenderer Create(IApplicationContext context, Model.DocumentModel document, DeviceKind device)
            {
                return NullRenderer.Instance;
            }
        }
    }

    #endregion
}
