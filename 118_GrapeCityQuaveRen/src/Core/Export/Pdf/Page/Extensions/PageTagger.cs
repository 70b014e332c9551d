/*
 * Builds the tagged-PDF structure tree while report pages are drawn, linking content on each page
 * to structure elements through marked-content ids. The constructor marks the document as tagged
 * and adds a top-level Document element. PreRender and PostRender bracket each layout area,
 * pushing and popping a stack of tag renderers that must stay paired. StartTag and EndTag do the
 * same for explicit tags, using a per-page stack of open areas and a per-page id counter. Links
 * and form widgets are attached as object references near the open element. Text can be tagged
 * later through a parent recorded by AddDelayContent and claimed in DrawDelayContent.
 */
namespace GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Drawing;
    using GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa.Tags;
    using GrapeCity.QuaveRen.Export.Pdf.Settings;
    using GrapeCity.QuaveRen.Extensibility.Layout;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.Documents.Pdf;
    using GrapeCity.Documents.Pdf.Annotations;
    using GrapeCity.Documents.Pdf.MarkedContent;
    using GrapeCity.Documents.Pdf.Spec;
    using GrapeCity.Documents.Pdf.Structure;

    internal sealed class PageTagger
    {
        /// <summary>
        /// Holds one tag state per page, created on first use; it keeps the stack of open tagged
        /// areas and the next marked-content id for that page.
        /// </summary>
        private readonly ConcurrentDictionary<GrapeCity.Documents.Pdf.Page, PageTagState> pageStates = new ConcurrentDictionary<GrapeCity.Documents.Pdf.Page, PageTagState>();
        /// <summary>
        /// Keyed by layout rectangle, text item and page; Tuple compares its parts with Equals, so
        /// an equal rectangle with the same item and page finds the entry.
        /// </summary>
        private readonly ConcurrentDictionary<Tuple<RectangleF, ITextItem, GrapeCity.Documents.Pdf.Page>, StructElement> delayedParents = new ConcurrentDictionary<Tuple<RectangleF, ITextItem, GrapeCity.Documents.Pdf.Page>, StructElement>();

        private readonly EldeRaDocument document;
        private PdfVersion pdfVersion;

        /// <summary>
        /// Gets one entry per PreRender that passes the filters, including null for skipped
        /// duplicates, so each matching PostRender has an entry to pop.
        /// </summary>
        private Stack<TagRenderer> renderers = new Stack<TagRenderer>();

        public PageTagger(EldeRaDocument doc, PdfVersion pdfVersion)
        {
            this.document = doc;
            this.document.MarkInfo.Marked = true;

            this.document.StructTreeRoot.Children.Add(new StructElement("Document"));

            this.pdfVersion = pdfVersion;
        }
        /// <summary>
        /// Areas owned by list contents or fixed pages, and pages of another document, are not
        /// tagged. PostRender applies the same filter, so pushes and pops stay balanced.
        /// </summary>
        public void PreRender(ILayoutArea layoutArea, GrapeCity.Documents.Pdf.Page page)
        {
            if (layoutArea.ContentRange.Owner is IListContent ||
              layoutArea.ContentRange.Owner is IFixedPage ||
              page.Doc != document)
                return;

            var pageContentStack = GetPageState(page);

            if (pageContentStack.Contents.Count != 0)
            {
                //Если элемент уже был отрисован на этой странице (при выводе нескольких колонок на одной странице)
                //то добавлять его в структуру тегов не нужно, тк иначе он получит лишние теги
                if (Equals(pageContentStack.Contents.Peek().LayoutArea?.ContentRange.Owner, layoutArea.ContentRange.Owner))
                {
                    // Pushing null keeps the pairing with the pop in PostRender while doing no
                    // tagging.
                    renderers.Push(null);
                    return;
                }
            }

            var render = TagRendererFactory.Create(layoutArea, pageContentStack);
            renderers.Push(render);
            render.PreRender(layoutArea, page);
        }

        public void PostRender(ILayoutArea layoutArea, GrapeCity.Documents.Pdf.Page page)
        {
            if (layoutArea.ContentRange.Owner is IListContent ||
              layoutArea.ContentRange.Owner is IFixedPage ||
              page.Doc != document)
                return;

            // A null renderer, pushed for a duplicate area, is popped without calling PostRender.
            renderers.Peek()?.PostRender(layoutArea, page);
            renderers.Pop();
        }

        /// <summary>
        /// Sets structure tab order only for PDF versions that PdfStreamGenerator says require it.
        /// </summary>
        private void SetStructureTabOrder(GrapeCity.Documents.Pdf.Page page)
        {
            if (PdfStreamGenerator.RequiresStructureTabOrder(pdfVersion))
                page.AnnotationsTabsOrder = AnnotationsTabsOrder.StructureOrder;
        }

        public void AddLink(GrapeCity.Documents.Pdf.Page page, LinkAnnotation linkAnnotation, string name, RectangleF rect)
        {
            if (page.Doc != document)
                return;

            var pageContentStack = GetPageState(page);
            if (pageContentStack.Contents.Count == 0)
                return;

            var structElement = pageContentStack.Contents.Peek();

            // Returns without tagging when nothing is open on the page, or when the open area's
            // element is missing or has no parent.
            if (structElement.StructElement?.Parent == null)
                return;

            var element = new StructElement(TagType.Link.ToString())
            {
                Title = name,
                DefaultPage = page,

            };

            // The annotation is referenced as an object content item, and the Link element becomes
            // a child of the open element.
            element.ContentItems.Add(new ObjrContentItemLink(linkAnnotation));
            structElement.StructElement.Children.Add(element);
            // Each link also adds a closed outline entry named "Action_" plus the name, pointing
            // at the destination with that name.
            page.Doc.Outlines.Add(new OutlineNode("Action_" + name, new DestinationRef(name), false));

            SetStructureTabOrder(page);
        }

        public void AddInputField(GrapeCity.Documents.Pdf.Page page, WidgetAnnotation widgetAnnotation, string name, RectangleF rect)
        {
            if (page.Doc != document)
                return;

            var pageContentStack = GetPageState(page);
            if (pageContentStack.Contents.Count == 0)
                return;

            var structElement = pageContentStack.Contents.Peek();
            if (structElement.StructElement?.Parent == null)
                return;

            var element = new StructElement(TagType.Form.ToString())
            {
                Title = name,
                DefaultPage = page,

            };

            element.ContentItems.Add(new ObjrContentItemLink(widgetAnnotation));
            // Unlike links, Form elements are added under the open element's parent, so they
            // become its siblings.
            structElement.StructElement.Parent.Children.Add(element);

            SetStructureTabOrder(page);
        }

        public void AddDelayContent(GrapeCity.Documents.Pdf.Page page, RectangleF layoutRectangle, ITextItem textBox)
        {
            if (page.Doc != document)
                return;

            var pageContentStack = GetPageState(page);
            if (pageContentStack.Contents.Count == 0)
                return;

            var item = pageContentStack.Contents.Peek();

            var tuple = new Tuple<RectangleF, ITextItem, GrapeCity.Documents.Pdf.Page>(layoutRectangle, textBox, page);
            // Records the currently open element as the future parent; a later call with an equal
            // key replaces the earlier entry.
            delayedParents[tuple] = item.StructElement;
        }

        /// <summary>
        /// A tagged area must already be open on this page, since Peek on an empty stack throws.
        /// </summary>
        public void StartTag(TagType type, GrapeCity.Documents.Pdf.Page page, RectangleF rect = new RectangleF(), string alt = null)
        {
            var content = GetPageState(page);

            var currentTag = content.Contents.Peek();

            var structElement = currentTag.StructElement;

            var newStructElement = CreateStructElement(page, type, rect, alt);
            structElement.Children.Add(newStructElement);

            // L and LI only group their children, so they get no marked content and do not consume
            // an id.
            bool isMarkedContent = type != TagType.L && type != TagType.LI;
            if (isMarkedContent)
            {
                page.Graphics.BeginMarkedContent(new TagMcid(newStructElement.Type, content.PageMarkedContentId));
            }

            // The counter is post-incremented. With a counter of 3, the content opens with id 3,
            // the area is pushed with Id 3 and the counter becomes 4; an L tag pushes the current
            // counter unchanged.
            content.Contents.Push(new TaggedArea
            {
                Id = isMarkedContent ? content.PageMarkedContentId++ : content.PageMarkedContentId,
                IsMarked = isMarkedContent,
                StructElement = newStructElement
            });
        }

        /// <summary>
        /// Must pair with StartTag on the same page; closing the marked content and linking its id
        /// happen only for marked tags.
        /// </summary>
        public void EndTag(GrapeCity.Documents.Pdf.Page page)
        {
            var content = GetPageState(page);

            var contentItem = content.Contents.Pop();

            if (contentItem.IsMarked)
            {
                page.Graphics.EndMarkedContent();
                var element = contentItem.StructElement;

                element.ContentItems.Add(new McidContentItemLink(contentItem.Id));
            }
        }

        public IDisposable DrawDelayContent(GrapeCity.Documents.Pdf.Page page, string value, RectangleF layoutRectangle, ITextItem textBox)
        {
            if (page.Doc != document)
                return null;

            var content = GetPageState(page);
            var currentPara = new Tuple<RectangleF, ITextItem, GrapeCity.Documents.Pdf.Page>(layoutRectangle, textBox, page);
            if (delayedParents.TryGetValue(currentPara, out var parent))
            {
                // The id is linked before the increment. With a counter of 7, the parent gets id
                // 7, the content opens as a P with 7 and the counter becomes 8.
                parent.ContentItems.Add(new McidContentItemLink(content.PageMarkedContentId));
                page.Graphics.BeginMarkedContent(new TagMcid(TagType.P.ToString(), content.PageMarkedContentId++));
                // The caller disposes the returned scope to close the marked content; null means
                // nothing was opened.
                return new MarkedContentScope(page);
            }

            return null;
        }

        /// <summary>
        /// Returns the page's state, creating and storing a new one on the first request.
        /// </summary>
        internal PageTagState GetPageState(GrapeCity.Documents.Pdf.Page page)
        {
            if (!pageStates.TryGetValue(page, out var pageContentStack))
            {
                return pageStates[page] = new PageTagState();
            }

            return pageContentStack;
        }

        private StructElement CreateStructElement(GrapeCity.Documents.Pdf.Page page, TagType type, RectangleF bounds, string alt = null)
        {
            var element = new StructElement(type.ToString()) { DefaultPage = page };
            // Only Figure elements get a Layout attribute with block placement and the given
            // bounding box, plus alternate text when alt is non-empty.
            if (type == TagType.Figure)
            {
                var revision = element.Attrs.Add();
                revision.Attr.Set(new PdfName("O"), new PdfString("Layout"));
                revision.Attr.Set(new PdfName("Placement"), new PdfString("Block"));
                revision.Attr.Set(new PdfName("BBox"), new PdfArray(bounds));
                if (!string.IsNullOrEmpty(alt))
                    element.AlternateDescription = alt;
            }

            return element;
        }

        /// <summary>
        /// Returned by DrawDelayContent; Dispose closes the marked-content sequence on the page's
        /// graphics.
        /// </summary>
        private class MarkedContentScope : IDisposable
        {
            private readonly GrapeCity.Documents.Pdf.Page page;

            public MarkedContentScope(GrapeCity.Documents.Pdf.Page page)
            {
                this.page = page;
            }

            public void Dispose()
            {
                this.page.Graphics.EndMarkedContent();
            }
        }

    }
}
