/*
 * Defines the abstract base for layout boxes and the factory that picks a concrete box kind for a
 * content range, first by the element's computed CSS display value and then by its tag name. Each
 * box records its element's local name, class and id when built and caches a computed style per
 * pseudo state. Measure stores a size that subclasses produce in MeasureContent and may adjust in
 * OnMeasured. Boxes sort by location, and boxes inside links can register hyperlink hit areas in
 * an actions map.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rendering.Bidi;
using DirectionalOverrideStatus = GrapeCity.QuaveRen.Rendering.Bidi.DirectionalOverrideStatus;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal abstract class LayoutBox: IComparable
	{
		/// <summary>
		/// Checks run in a fixed order and the first match wins: unbound text, then styled elements
		/// by display value, then by tag name, then plain text ranges and entity references.
		/// Returns null for a br inside a TableBox or BlockBox2 container and for any other
		/// content, so callers must handle a missing box. Content must not be null, because its
		/// Element is read directly.
		/// </summary>
		public static LayoutBox Create(ContentRange2 content, ContainerBox container, RenderContext2 context)
		{
			if (content is UnboundTextContentRange text)
			{
				return new TextBox2(text, container, context);
			}
			if (content.Element is StyledElement element)
			{
				// The display value may be null; AreEqualIgnoreCase then matches none of the
				// display cases, so only the tag-name checks apply.
				string display = element.GetComputedStringValue("display", PseudoSelectors.None);
				string localName = content.Element.LocalName;
				if (AreEqualIgnoreCase(display, "list-item"))
				{
					return new ListItemBox(element, container, context);
				}
				else if (AreEqualIgnoreCase(display, "table"))
				{
					return new TableBox(element, container, BoxType.Block, context);
				}
				else if (AreEqualIgnoreCase(display, "inline-table"))
				{
					return new TableBox(element, container, BoxType.Inline, context);
				}
				else if (AreEqualIgnoreCase(display, "table-row"))
				{
					return new BlockBox2(element, container, context);
				}
				else if (AreEqualIgnoreCase(display, "table-row-group"))
				{
					return new InlineContainerBox(element, container, context);
				}
				else if (AreEqualIgnoreCase(display, "table-header-group"))
				{
					return new AnonymousBox(element, container, context);
				}
				else if (AreEqualIgnoreCase(display, "table-footer-group"))
				{
					return new SpanBox(element, container, context);
				}
				else if (AreEqualIgnoreCase(display, "table-cell"))
				{
					return new TableCellBox(element, container, context);
				}
				else if (AreEqualIgnoreCase(display, "table-column"))
				{
					return new TableRowBox(element, container, context);
				}
				else if (AreEqualIgnoreCase(display, "table-column-group"))
				{
					return new InlineBox(element, container, context);
				}
				else if (AreEqualIgnoreCase(display, "table-caption"))
				{
					return new TableBox2(element, container, context);
				}
				else if (AreEqualIgnoreCase(localName, "body"))
				{
					return new LayoutBox2(element, container, context);
				}
				else if (AreEqualIgnoreCase(localName, "a"))
				{
					return new LinkBox(element, container, AreEqualIgnoreCase(display, "block") ? BoxType.Block : BoxType.Inline, context);
				}
				// Default block html tag
				else if (content.Element.ChildNodes.Count > 0)
				{
					return new LayoutBox2(element, container, context);
				}
				else if (AreEqualIgnoreCase(localName, "img"))
				{
					if (content is ImageContentRange image)
					{
						return new ImageBox(image, container, string.Equals(display, "block", StringComparison.InvariantCultureIgnoreCase) ? BoxType.Block : BoxType.Inline, context);
					}
					return new FallbackBox(content, container, context);
				}
				else if (AreEqualIgnoreCase(localName, "br") && (container is TableBox || container is BlockBox2))
				{
					// Inside table and BlockBox2 containers a br produces no box at all.
					return null;
				}
				else if (AreEqualIgnoreCase(localName, "br"))
				{
					return new LineBreakBox(content, container, context);
				}
				else if (AreEqualIgnoreCase(localName, "hr"))
				{
					return new LayoutBox2(content.Element, container, BoxType.Block, context);
				}
				else if (AreEqualIgnoreCase(localName, "p"))
				{
					return new LayoutBox2(content.Element, container, BoxType.Block, context);
				}
				return new FallbackBox(content, container, context);
			}
			else if (content is TextContentRange)
			{
				return new TextBox2(content as TextContentRange, container, context);
			}
			else if (content.Element is XmlEntityReference entityRef)
			{
				return new EntityReferenceBox(entityRef, container, context);
			}
			return null;
		}

		/// <summary>
		/// Stores group 3 of the URI-pattern match only when group 2 is exactly "url", compared
		/// case-sensitively; otherwise the previously stored URL is left in place, so a later style
		/// with no match keeps the old value.
		/// </summary>
		protected void ExtractBackgroundImageUrl(CssStyle style) {
            Regex r = new Regex(CssRegexPatterns.URIPattern);
            string cssText = style.GetPropertyCssValue("background-image").CssText;
            Match match = r.Match(cssText);
            if (match.Success)
            {
                if(match.Groups[2].Value == "url")
                {
                    _backgroundImageUrl = match.Groups[3].Value;
                }
            }
        }


		private SizeF _size = SizeF.Empty;
		private PointF _location = System.Drawing.PointF.Empty;
		private BoxType _type = BoxType.Inline;
		private string _localName = string.Empty;
		private string _className = string.Empty;
		private string _id = string.Empty;
		private float _baseline;
		private ContentRange2 _content;
		private CssStyle _computedStyle;
		private string _backgroundImageUrl;
		protected abstract SizeF MeasureContent(SizeF maxSize);

		/// <summary>
		/// Local name, class and id are read only when the content's element is an XmlElement;
		/// otherwise they stay empty strings. The class attribute is kept as one raw string and is
		/// not split into separate names.
		/// </summary>
		protected LayoutBox(ContentRange2 content, ContainerBox container, BoxType type, RenderContext2 context) {
			RenderContext = context;
			this._content = content;
			

			Container = container;
			if (content != null &&
				content.Element != null &&
				content.Element is XmlElement)
			{
				XmlElement XmlElm = content.Element as XmlElement;
				_localName = XmlElm.LocalName;
				
				if (XmlElm.HasAttribute("class"))
				{
					_className = XmlElm.GetAttribute("class");
				}

				if (XmlElm.HasAttribute("id"))
				{
					_id = XmlElm.GetAttribute("id");
				}
			}
			this._type = type;
		}

		internal bool AllowsSplit { get; set; } = true;

		internal virtual int Depth { get; set; }
		internal DirectionalOverrideStatus BidiOverride { get; set; }

		public ContainerBox Container { get;}

		public virtual void PrepareToLayout() {
		}

		protected RenderContext2 RenderContext { get; private set; }
		
		/// <summary>
		/// Gets the computed style.
		/// </summary>
		/// <returns>The computed Cascading StyleSheet object.</returns>
		public virtual CssStyle ComputedStyle() {
			// The cache is rebuilt when no style exists yet or when PseudoState has changed since
			// the style was resolved, so switching to another pseudo state and back costs two
			// resolutions.
			if ((_computedStyle == null || PseudoState != _computedStyle.PseudoContext))
			{
				_computedStyle = StyleResolver.ResolveStyle(Content.Element, PseudoState);
			}
			
			return _computedStyle;
		}

		public virtual PointF Location
		{
			get { return _location; }
			set { _location = value; }
		}

		public ContentRange2 Content {
			get { return _content; }
		}

		public String LocalName {
			get { return _localName; }
		}

		public String Class {
			get { return _className; }
		}

		/// <summary>
		/// Html element id attribute 
		/// </summary>
		public String Id {
			get { return _id; }
		}

		internal BoxType BoxKind
		{
			get { return _type; }
			set { _type = value; }
		}

		/// <summary>
		/// By default a box cannot be split: success is false, no remainder box is produced, and
		/// the box itself is returned unchanged.
		/// </summary>
		public virtual LayoutBox Split(float width, FontInfo font, bool firstBox, out bool success, out LayoutBox box) {
			success = false;
			box = null;
			return this;
		}

		public virtual SizeF Size
		{
			get { return _size; }
		}

		public SizeF Measure(SizeF maxSize)
		{
			// The result is stored before OnMeasured runs, so an override can read it and replace
			// it through SetSize; the return value is read back from the field, so such an
			// adjustment reaches the caller.
			var size = MeasureContent(maxSize);
			_size = size;
			OnMeasured();
			return _size;
		}

		protected virtual void OnMeasured()
		{
		}

		protected void SetSize(SizeF size)
		{
			_size = size;
		}

		public float Baseline
		{
			get { return _baseline; }
			set { _baseline = value; }
		}

		/// <summary>
		/// Gets the Minimum Width of the box.
		/// </summary>
		public virtual float MinimumWidth
		{
			get { return _size.Width; }
		}

		/// <summary>
		/// The minimum width required to render the child content, if any.
		/// Included for the word wrap measurements assist.
		/// </summary>
		public virtual float MinimumContentWidth
		{
			get { return this.MinimumWidth; }
		}

		/// <summary>
		/// Gets a value indicating whether has children.
		/// </summary>
		/// <value><c>true</c> if this instance has children; otherwise, <c>false</c>.</value>
		public virtual bool HasChildren
		{
			get { return false; }
		}

		internal bool HasForcedBreakBefore { get; set; }

		internal bool HasForcedBreakAfter { get; set; }

		internal PseudoSelectors PseudoState { get; set; }

		/// <summary>
		/// Gets or set float position for box.
		/// </summary>
		internal FloatLocation FloatSide { get; set; } = FloatLocation.None;

		/// <summary>
		/// Gets or sets clear condition.
		/// </summary>
		internal Clearance ClearanceSetting { get; set; }

		internal bool IsOutOfFlow { get; set; }

		internal bool IsReplaced { get; set; }

		protected string BackgroundImageUrl => _backgroundImageUrl;

        public virtual bool ForceToSplit(float maxHeight)
		{
			return false;
		}

		/// <returns>Returns a string that represents the current object.</returns>
		public override String ToString()
		{
			if (Content != null)
				return GetType().ToString() + " {Element:" + Content + "}";
			return GetType().ToString() + " {Element:" + "No Content" + "}";
		}

		public void Trace()
		{
			Trace(this, 0);
		}

		private static void Trace(LayoutBox box, int indent)
		{
			if (box is LayoutBox2 blockLevelBox)
				foreach (var child in blockLevelBox.Children)
					Trace(child, indent + 1);
		}

		/// <summary>
		/// Does nothing unless the container is a LinkBox. The hit rectangle starts at the
		/// container parent's current offset plus backArea's location, adds the formatted-text
		/// range offset if there is one, then adds the area's Left and Top. For example, a parent
		/// offset of (10,20), backArea at (5,5), a range offset of (2,3), Left 100 and Top 50 give
		/// an origin of (117,78), with backArea's size.
		/// </summary>
		protected void AddInteractiveArea(IHasActionsMap hasActionsMap, ILayoutArea area, RectangleF backArea)
		{
			if (Container is LinkBox a)
			{
				var href = a.Href;

				var action = new HyperlinkAction2(href);
				var baseOffset = Container.Parent.CurrentOffset.X + backArea.Location.X;
				var baseOffsetY = Container.Parent.CurrentOffset.Y + backArea.Location.Y;
				var offset = new PointF(baseOffset, baseOffsetY);

				if (area.ContentRange is FormattedTextRange inlineSequenceRange)
				{
					offset = new PointF(offset.X + inlineSequenceRange.Offset.X,
						offset.Y + inlineSequenceRange.Offset.Y);
				}

				// A formatted-text range laid out on a different page from the area registers
				// nothing, so a link is only added on the page where it appears.
				if (area.ContentRange is FormattedTextRange lRange && area.Page != null
					&& lRange.CurrentPageNumber != area.Page.PageNumber)
				{
					return;
				}

				var actionArea = new RectangleF(offset + new SizeF(area.Left, area.Top), backArea.Size);
				// The key counts the areas already in the list, giving for example "Main#2" when
				// two exist. The list only grows when Page is set, so without a page repeated
				// calls reuse the same key, and the action map entry is overwritten while still
				// being registered.
				var key = area.Name + "#" + area.InteractivityAreas.Count;
				var actionsRegion = RegionEx.CreateRegion(actionArea);
				var actionInteractiveArea = new InteractiveArea(key, actionsRegion, new HyperlinkAction2(href), null);
				if (area.Page != null)
				{
					area.InteractivityAreas.Add(actionInteractiveArea);
				}

				hasActionsMap.Actions[key] = action;
			}
		}

		public virtual void FillInteractivityMap(IHasActionsMap hasActionsMap, ILayoutArea area)
		{
		}

		internal virtual bool SplitIntoLines(bool firstBox)
		{
			return false;
		}

		public abstract void Draw(GraphicsRenderContext context, RenderContent content);

		#region Sorting
		public int CompareTo(object obj)
		{
			return CompareTo(obj as LayoutBox);
		}

		/// <summary>
		/// Orders boxes top to bottom, then left to right when Y is equal; for example, (5,10)
		/// comes before (0,20), and (0,10) comes before (5,10). A null box, or any object that is
		/// not a LayoutBox, gives -1, placing this box before it.
		/// </summary>
		public int CompareTo(LayoutBox box)
		{
			if (box == null)
			{
				return -1;
			}
			var result = (this.Location.Y).CompareTo(box.Location.Y);
			return result == 0 ? Location.X.CompareTo(box.Location.X) : result;
		}
		#endregion


		internal static bool AreEqualIgnoreCase(string a, string b)
		{
			// Uses an invariant-culture, case-insensitive comparison; two nulls compare equal,
			// while null and any string do not.
			return String.Equals(a, b, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
