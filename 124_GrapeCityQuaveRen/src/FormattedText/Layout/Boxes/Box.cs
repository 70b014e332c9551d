/*
 * Builds and describes the layout boxes for formatted text, one per DOM content range. The static
 * Create factory picks a concrete box from the content type, then from the computed CSS display
 * value, then from the element name. Each box caches its computed style, stores a measured size
 * and position, and gives subclasses hooks for measuring, splitting, drawing and reporting
 * hyperlink areas. The caller sets Location after measuring, and CompareTo orders boxes by that
 * position. Vertical Measure overloads use the stored size to decide where content breaks against
 * an available height.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables;
using GrapeCity.QuaveRen.Rendering.Bidi;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	internal abstract class Box : IComparable
	{
		protected const int NotSet = -1;
		private SizeF _size = SizeF.Empty;
		private PointF _location = PointF.Empty;
		private BoxType _type = BoxType.Inline;
		private FloatLocation _float = FloatLocation.None;
		private float _baseline = 0;
        private ContentRange _content;
        private IContainer _container;
		private Clearance _clear = Clearance.None;
		private PseudoSelectors _psuedoSelectors = PseudoSelectors.None;
		private string _localName = String.Empty;
		private string _id = String.Empty;
		private string _class = String.Empty;
		private bool _leftToRight = true;
		private bool _firstInlineBoxOfElement;
		private bool _lastInlineBoxOfElement;
		private string _backgroundgImage;
        /// <summary>
        /// Cache for ComputedStyle; it is reset whenever the pseudo-selector context no longer
        /// matches.
        /// </summary>
        private ICssStyleDeclaration _style = null;
		private int _embeddingLevel;
		private DirectionalOverrideStatus _overrideStatus;

		protected Box(ContentRange content, IContainer container, BoxType type, CreateBoxContext context)
		{
			Context = context;
			_content = content;
			_container = container;
            // LocalName, Class and Id are read only from XmlElement content; for any other node
            // they keep their empty-string defaults.
            if (content != null && content.Element != null)
            {
                XmlElement el = content.Element as XmlElement;
                if (el != null)
                {
                    _localName = el.LocalName;
                    if (el.HasAttribute("class"))
                        _class = el.GetAttribute("class");
                    if (el.HasAttribute("id"))
                        _id = el.GetAttribute("id");
                }
            }
            _type = type;
		}

		protected CreateBoxContext Context { get; private set; }

		public IContainer Container
		{ 
			get { return _container; } 
		}

		protected string BackgroundImage
		{
			get { return _backgroundgImage; }
		}

		public ContentRange Content
		{
			get { return _content; }
		}

        /// <summary>
        /// Tests run in a fixed order and the first match wins: unbound text, then CSS display
        /// values, then element names, then plain text and entity references. Null means the
        /// content gets no box.
        /// </summary>
        public static Box Create(ContentRange content, IContainer container, CreateBoxContext context)
        {
            // Checked before the element cast, so unbound text always becomes a TextBox whatever
            // its element is.
            UnboundTextContentRange ucr = content as UnboundTextContentRange;
            if (ucr != null)
            {
                return new TextBox(ucr, container, context);
            }

            var el = content.Element as CssXmlElement;
            if (el != null)
            {
                var display = el.GetComputedStringValue("display", PseudoSelectors.None);
                string element = content.Element.LocalName;

                // Display values are tested before element names, so a "td" styled as
                // display:block falls through to the name checks below.
                if (EqualsIgnoreCase(display, "list-item"))
                    return new ListItemBox(el, container, context);
                if (EqualsIgnoreCase(display, "table"))
                    return new TableBox(el, container, BoxType.Block, context);
                if (EqualsIgnoreCase(display, "inline-table"))
                    return new TableBox(el, container, BoxType.Inline, context);
                if (EqualsIgnoreCase(display, "table-row"))
                    return new TableRowBox(el, container, context);
                if (EqualsIgnoreCase(display, "table-row-group"))
                    return new TableRowGroupBox(el, container, context);
                if (EqualsIgnoreCase(display, "table-header-group"))
                    return new TableHeaderGroupBox(el, container, context);
                if (EqualsIgnoreCase(display, "table-footer-group"))
                    return new TableFooterGroupBox(el, container, context);
                if (EqualsIgnoreCase(display, "table-cell"))
                    return new TableCellBox(el, container, context);
                if (EqualsIgnoreCase(display, "table-column"))
                    return new TableColumnBox(el, container, context);
                if (EqualsIgnoreCase(display, "table-column-group"))
                    return new TableColumnGroupBox(el, container, context);
                if (EqualsIgnoreCase(display, "table-caption"))
                    return new TableCaptionBox(el, container, context);
                if (EqualsIgnoreCase(element, "body"))
                    return new ContainingBlock(el, container, context);
                // An anchor becomes a block only when its display is exactly "block" (ignoring
                // case); every other value gives an inline hyperlink box.
                if (EqualsIgnoreCase(element, "a"))
                    return new HyperLinkBox(el, container, EqualsIgnoreCase(display, "block") ? BoxType.Block : BoxType.Inline, context);

                // Any element with child nodes that was not matched above becomes a
                // ContainingBlock, so the img, br, hr, p and div tests below only ever see
                // childless elements.
                if (content.Element.ChildNodes.Count > 0)
                    return new ContainingBlock(el, container, context);
                if (EqualsIgnoreCase(element, "img"))
                {
                    // An img whose range is not an ImageContentRange has no image data to measure
                    // and falls back to UnknownBox.
                    var ct = content as ImageContentRange;
                    if (ct != null)
                        return new ImageBox(ct, container, String.Equals(display, "block", StringComparison.InvariantCultureIgnoreCase) ? BoxType.Block : BoxType.Inline, context);
                    return new UnknownBox(content, container, context);
                }
                if (EqualsIgnoreCase(element, "br"))
                {
                    // A line break directly inside a table or table row gets no box, because null
                    // is returned.
                    if (container is TableBox || container is TableRowBox)
                        return null;
                    return new BreakBox(content, container, context);
                }
                if (EqualsIgnoreCase(element, "hr"))
                    return new ContainingBlock(content.Element, container, BoxType.Block, context);
                if (EqualsIgnoreCase(element, "p"))
                    return new ContainingBlock(content.Element, container, BoxType.Block, context);
                if (EqualsIgnoreCase(element, "div"))
                    return new ContainingBlock(content.Element, container, BoxType.Block, context);

                return new UnknownBox(content, container, context);

            }

            TextContentRange tcr = content as TextContentRange;
            if (tcr != null)
            {
                return new TextBox(tcr, container, context);
            }

            var entity = content.Element as XmlEntityReference;
            if (entity != null)
            {
                return new EntityBox(entity, container, context);
            }

            return null;
        }

        /// <summary>
        /// Only a url(...) value is stored: the match must succeed and regex group 2 must read
        /// "url", and group 3 becomes the image reference. Null and "none" leave BackgroundImage
        /// unchanged.
        /// </summary>
        protected void FindBackgroungImage(ICssStyleDeclaration style)
        {
            GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css.ICssValue val = style.GetPropertyCssValue("background-image");
            if (val == null || val.CssText == "none")
                return;

            Match match = URIRegex.Match(val.CssText);
            if (match.Success && match.Groups[2].Value == "url")
                _backgroundgImage = match.Groups[3].Value;
        }

		internal BoxType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		internal bool IsFirstBoxOfInlineElement
		{
			get { return _firstInlineBoxOfElement; }
			set { _firstInlineBoxOfElement = value; }
		}

		internal bool IsLastBoxOfInlineElement
		{
			get { return _lastInlineBoxOfElement; }
			set { _lastInlineBoxOfElement = value; }
		}

		internal PseudoSelectors PseudoSelectors
		{
			get { return _psuedoSelectors; }
			set { _psuedoSelectors = value; }
		}

		internal FloatLocation FloatLocation
		{
			get { return _float; }
			set { _float = value; }
		}

		internal Clearance Clearance
		{
			get { return _clear; }
			set { _clear = value; }
		}

		internal bool IsSubBox { get; set; }

		internal bool IsSupBox { get; set; }

		/// <summary>
		/// The style is resolved again when none is cached or PseudoSelectors has changed since the
		/// last call. Otherwise the same instance is returned.
		/// </summary>
		public virtual ICssStyleDeclaration ComputedStyle()
		{
            if (_style == null || _psuedoSelectors != _style.PseudoContext)
            {
                _style = StyleManager.ResolveStyle(Content.Element, _psuedoSelectors, true);
            }
            return _style;
		}

        public virtual PointF Location
        {
            get { return _location; }
            set
            {
                _location = value;
            }
        }

		public string LocalName
		{
			get { return _localName; }
		}

		public string Class
		{
			get { return _class; }
		}

		public string Id
		{
			get { return _id; }
		}

        /// <summary>
        /// By default a box cannot be split. It returns itself with success false and no remainder
        /// box.
        /// </summary>
        public virtual Box Split(float width, FontInfo font, bool firstBox, out bool success, out Box box)
		{
			success = false;
			box = null;
			return this;
		}

		public virtual SizeF Size
		{
			get { return _size; }
		}

		/// <summary>
		/// By default this is the width from the last measure, so it is zero until Measure has run.
		/// </summary>
		public virtual float MinimumWidth
		{
			get { return _size.Width; }
		}

		public virtual float MinimumContentWidth
		{
			get { return MinimumWidth; }
		}

		public virtual float MaximumContentWidth
		{
			get { return 0; }
		}

		public virtual bool HasChildren
		{
			get { return false; }
		}

		/// <summary>
		/// A new empty array is returned on each call. Add or Remove on it throws
		/// NotSupportedException, because arrays have a fixed size.
		/// </summary>
		public virtual IList<Box> Children
		{
            get { return new Box[0]; }
			
		}

        public virtual void PrepareToLayout()
        {

        }

        protected void SetSize(SizeF size)
        {
            _size = size;
        }

        /// <summary>
        /// OnMeasure's result is stored before AfterOnMeasure runs, so that hook already sees the
        /// new Size.
        /// </summary>
        public SizeF Measure(SizeF maxSize)
		{
		    _size = OnMeasure(maxSize);
		    AfterOnMeasure();
		    return _size;
		}

        protected abstract SizeF OnMeasure(SizeF maxSize);

        /// <summary>
        /// Returns the vertical position after this box. With availableHeight 100 and pos 70: a
        /// height of 120 gives 100, since the box is taller than the whole area; a height of 40
        /// gives 70, breaking before the box; a height of 20 gives 90.
        /// </summary>
        internal virtual float Measure(float availableHeight, float pos)
        {
            if (Size.Height > availableHeight)
                return availableHeight;
            if (Size.Height > availableHeight - pos)
                return pos;
            return pos + Size.Height;
        }

        protected virtual void AfterOnMeasure()
        {
        }

        public abstract void Draw(GraphicsRenderContext context, IBoxStatusContext content);

		public float Baseline
		{
			get { return _baseline; }
			set { _baseline = value; }
		}

		internal bool LeftToRight
		{
			get { return _leftToRight; }
			set { _leftToRight = value; }	
		}

		internal virtual int EmbeddingLevel
		{
			get { return _embeddingLevel; }
			set { _embeddingLevel = value; }	
		}

		internal DirectionalOverrideStatus DirectionalOverrideStatus
		{
			get { return _overrideStatus; }
			set {_overrideStatus = value; }	
		}

		public virtual bool ForceToSplit(float maxHeight)
		{
			return false;
		}

        public override string ToString()
        {
            if (Content == null)
                return this.GetType().ToString() + " {Element:No Content}";
            return this.GetType().ToString() + " {Element:" + Content?.ToString() + "}";
        }

		static readonly Regex URIRegex = new Regex(CssValue.URIPattern, RegexOptions.Compiled);

        internal static bool EqualsIgnoreCase(string first, string second)
        {
            return String.Equals(first, second, StringComparison.InvariantCultureIgnoreCase);
        }

        public void Trace()
        {
            Trace(this, 0);
        }

        static void Trace(Box box, int indent)
        {
            if (box is ContainingBlock)
            {
                foreach (var kid in ((ContainingBlock)box).Children)
                {
                    Trace(kid, indent + 1);
                }
            }
        }

        /// <summary>
        /// Adds a clickable area only when a hyperlink box directly contains this box and the
        /// layout area keeps an interactivity list.
        /// </summary>
        protected void HandleInteractivity(IHasActionsMap hasActionsMap, ILayoutArea area, RectangleF backArea)
        {
            if (hasActionsMap == null || !(Container is HyperLinkBox) || area.InteractivityAreas == null)
                return;
            HyperLinkBox container = (HyperLinkBox)Container;


            string href = container.Href;
            var hyperLink = new HyperLinkActionImpl(href);

            PointF location = backArea.Location;
            FormattedTextContentRange ftRange = area.ContentRange as FormattedTextContentRange;
            if (ftRange != null)
                location = new PointF(location.X + ftRange.Offset.X, location.Y + ftRange.Offset.Y);

            // A range laid out for a page other than the area's page is skipped.
            if (ftRange != null && area.Page != null && ftRange.CurrentPageNumber != area.Page.PageNumber)
                return;

            var rc = new RectangleF(location + new SizeF(area.Left, area.Top), backArea.Size);
            // The alias joins the area name and the current list count, for example "Body#3" when
            // three areas already exist. The action map is keyed by this alias.
            string alias = area.Name + "#" + area.InteractivityAreas.Count;
            var interactiveArea = new InteractiveArea(alias, RegionEx.CreateRegion(rc), new HyperLinkActionImpl(href), null);

            if (area.Page != null)
                area.InteractivityAreas.Add(interactiveArea);
            hasActionsMap.Actions[alias] = hyperLink;

        }

        public virtual void FillInteractivityMap(IHasActionsMap hasActionsMap, ILayoutArea area, PointF offset)
        {

        }

        internal virtual bool IsEmpty(bool firstBox)
        {
            return false;
        }

        /// <summary>
        /// Returns null when the box has no element, or when the computed width is a percentage or
        /// "auto". Otherwise it returns the primitive width converted to twips.
        /// </summary>
        public float? GetStyleWidthInTwips()
        {
            float? result = null;
            if (Content != null && Content.Element != null)
            {
                var value = ComputedStyle().GetPropertyCssValue("width");
                if ((((CssPrimitiveValue)value)).PrimitiveType != CssPrimitiveType.Percentage && !"auto".Equals(value.CssText, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = ((CssPrimitiveValue)value).ToTwips();
                }
            }
            return result;
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as Box);
        }

        /// <summary>
        /// Boxes sort top to bottom, then left to right on the same Y. A null argument, or any
        /// non-Box passed to the object overload, gives -1, so this box sorts ahead of it.
        /// </summary>
        public int CompareTo(Box box)
        {
            if (box == null)
                return -1;
            int result = Location.Y.CompareTo(box.Location.Y);
            if (result == 0)
                return Location.X.CompareTo(box.Location.X);

            return result;
        }
    }
}
