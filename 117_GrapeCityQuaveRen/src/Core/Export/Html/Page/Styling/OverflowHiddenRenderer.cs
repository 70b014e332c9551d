/*
 * Image area renderer that writes its area as a div with the HideOverflow flag added to the render
 * info, and closes it with a single EndElement.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    using System.Collections.Specialized;

    using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
    using GrapeCity.QuaveRen.Extensibility.Layout;
    using GrapeCity.QuaveRen.Extensibility.Rendering;

    internal sealed class OverflowHiddenRenderer : ImageAreaRenderer
    {
        public OverflowHiddenRenderer(IRenderersFactory renderersFactory)
            : base(renderersFactory)
        {
        }

        /// <summary>
        /// One EndElement is enough because ApplyAreaAttributes opens exactly one div.
        /// </summary>
        protected override void CloseArea(IPageContext context)
        {
            context.BodyWriter.EndElement();
        }

        protected override void ApplyAreaAttributes(ILayoutArea layoutArea, IPageContext context, RenderInfo options, NameValueCollection properties)
        {
            // AddFlags adds HideOverflow to the incoming options before the attributes are
            // written.
            WriteAreaAttributes(context, layoutArea, options.AddFlags(RenderOptions.HideOverflow), "div", properties);
        }
    }
}
