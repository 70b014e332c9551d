/*
 * Turns an HTML string into a tree of child elements that can be laid out, drawn and animated.
 * Setting Html, directly or through Url, clears the current children and resets the style. It then
 * runs an HtmlParser over the text, collects multi-frame images and, if ShowHotKeys is on, applies
 * hotkey styles. ShowHotKeys and ImageDictionary re-run that same path by resetting Html. Parse
 * and ParseOpenTag are driven by the parser: block, inline and loose-content tokens become HtmlDiv
 * children, while html and body tokens style this element itself.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Imaging;

namespace C1.Framework.Html
{
    internal class HtmlElement : HtmlDiv
	{
		string _url;
		string _html;
		bool _showHotkeys;
		Style _baseStyle;
		bool _connected;
		IDictionary _imageDictionary;

		/// <summary>
		/// A single style instance that sets HotkeyPrefix to Show; AddHotkeys gives it to every
		/// element that has no style of its own.
		/// </summary>
		private static Style _hotkeyStyle;
        static Style _defaultStyle;
		ArrayList _animatedImages = new ArrayList();

        /// <summary>
        /// The default style is locked after setup, and constructors that get no style use a clone
        /// of it, so the shared default itself is never handed out.
        /// </summary>
        static HtmlElement()
		{
			_defaultStyle = HtmlStyleConverter.CreateDefaultStyle();
			_defaultStyle.Font = new Font("Times New Roman", 12f);
			_defaultStyle.Padding = new Thickness(12);
			_defaultStyle.Locked = true;

			_hotkeyStyle = new Style();
			_hotkeyStyle.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
		}

		/// <summary>
		/// Style, RightToLeft and Width are set before Html because the Html setter parses at once
		/// and gives Width to the parser for percentage sizes. _baseStyle is the style that Clear
		/// restores before each reparse.
		/// </summary>
		public HtmlElement(Style style, string html, bool rtl, int width) 
		{
			Style = style;
			RightToLeft = rtl;
			Width = width;

			_baseStyle = style ?? _defaultStyle.Clone();
			_animatedImages = new ArrayList();

			Html = html;
		}
        public HtmlElement(Style style, string html, bool rtl) : this(style, html, rtl, -1) { }
        public HtmlElement(string html, bool rtl) : this(null, html, rtl, -1) { }
        public HtmlElement(Style style, bool rtl) : this(style, null, rtl, -1) { }
        public HtmlElement(bool rtl) : this(null, null, rtl, -1) { }

        #region Object Model

        /// <summary>
        /// A getter returns an empty string instead of null; setting a new URL loads its text with
        /// the current Connected value and assigns it to Html, so Connected must be set first to
        /// have any effect on that load.
        /// </summary>
        public string Url
		{
			get { return _url == null ?  string.Empty : _url; }
			set 
			{
				if (_url != value)
				{
					_url = value;
					Html = ContentLoader.LoadText(value, _connected);
				}
			}
		}

		public string Html
		{
			get { return _html; }
			set
			{
				// An unchanged value does nothing. ShowHotKeys and ImageDictionary rely on this
				// and first set the text to something else to force a full reparse.
				if (value != _html)
				{
					_html = value;

					// clear out existing content
					Clear();

					// parse new content
					if (_html != null && _html.Length > 0)
					{
						// The parser reads this element's Html, Url and Connected in its
						// constructor, which is why _html is assigned before it is created.
						HtmlParser parser = new HtmlParser(this);
						parser.SkipWhitespace();
                        parser.Width = Width;
						parser.Read();
						Parse(parser);

						// collect animated images
						CollectAnimatedImages(_animatedImages, this);
			
						// add hotkey markers to all child elements
						if (_showHotkeys)
							AddHotkeys(this);
					}

					// invalidate element
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Resets to an empty element: animated images and children are dropped, the base style
		/// returns, and Height -1 leaves the height to be recomputed by layout.
		/// </summary>
		public void Clear()
		{
			_animatedImages.Clear();
			Children.Clear();
			Style = _baseStyle;
			Height = -1;
		}

		public bool ShowHotKeys
		{
			get { return _showHotkeys; }
			set 
			{
				if (value != _showHotkeys)
				{
					_showHotkeys = value;

					// update hotkey display
					if (_html != null && _html.Length > 0)
					{
						// Clearing _html first defeats the equality check in the Html setter, so
						// the same text is parsed again with the new hotkey setting.
						string html = _html;
						_html = null;
						Html = html;
					}
				}
			}
		}

		public bool Connected
		{
			get { return _connected; }
			set { _connected = value; }
		}

		public IDictionary ImageDictionary
		{
			get { return _imageDictionary; }
			set
			{
				if (_imageDictionary != value)
				{
					// Clearing Html to an empty string and then restoring the saved text forces a
					// reparse after the new dictionary is stored.
					string str = this.Html;
					this.Html = string.Empty;
					_imageDictionary = value;
					this.Html = str;
				}
			}
		}

		#endregion

		// Applies animation to all animated images in the rendered out content
		// The argument is the current image frame index
		public bool HasAnimatedImages
		{
			get { return _animatedImages.Count > 0; }
		}

		/// <summary>
		/// Frames wrap with a modulo, so frameIndex 7 on a 3-frame image selects frame 1. Only the
		/// first frame dimension of each image is used.
		/// </summary>
		public void AnimateImages(int frameIndex)
		{
			foreach (Image image in _animatedImages)
			{
				FrameDimension dimension = new FrameDimension(image.FrameDimensionsList[0]);
				int framecnt = image.GetFrameCount(dimension);
				image.SelectActiveFrame(dimension, frameIndex % framecnt);
			}
		}

		// Clears the dirty state after rendering
		public override void Render(Graphics g, Rectangle r)
		{
			base.Render (g, r);

			if (IsDirty)
				SetDirty(false);
		}

		// Override layout to Check if auto-width is on and size to content
		public override void Layout(Graphics g)
		{
			base.Layout (g);

			// The first base pass runs with AutoWidth set; the flag is then turned off and the
			// element marked dirty so the second pass lays out again. The flag is restored so the
			// next Layout call repeats both passes.
			if (AutoWidth)
			{
				SetFlags(ElementFlags.AutoWidth, false);
				SetDirty(true);
				base.Layout (g);
				SetFlags(ElementFlags.AutoWidth, true);
			}
		}

        /// <summary>
        /// Each loop branch either consumes tokens through a child's Parse or calls Read. Text made
        /// only of whitespace, and unknown tags, fall to the last branch and are skipped.
        /// </summary>
        public override void Parse(HtmlParser parser)
		{
			while (!parser.EndOfFile())
			{
				if (parser.Tag == "body" || parser.Tag == "html")
				{
					// these are always open tags
					ParseOpenTag(parser);

					// advance to next element
					parser.Read();
				}
				else if (parser.IsDivStart || parser.IsSpanStart)
				{					
					// create container 
					HtmlDiv div = HtmlDiv.CreateForTag(parser.Tag, this.GeneratePdfTags);
					Children.Add(div);

					// parse contents
					div.Parse(parser);
				}
				else if (parser.IsContent && (parser.Tag.Length > 0 || parser.Text.Trim().Length > 0))
				{
					// wrap loose content in div
					HtmlDiv div = HtmlDiv.CreateForTag(parser.Tag, this.GeneratePdfTags);
					Children.Add(div);
					div.Parse(parser);
				}
				else
				{
					// just skip element
					parser.Read();
				}
			}
		}

		/// <summary>
		/// Inline attributes are applied first and CSS rules second, so stylesheet, class, id and
		/// style-attribute values override attributes such as bgcolor or leftmargin.
		/// </summary>
		protected override void ParseOpenTag(HtmlParser parser)
		{ 
			// open tag for <html> or <body>
			Style = parser.ParseTagInlineStyle(Style, this, 
				new string[] { "bgcolor", "leftmargin", "topmargin", "rightmargin", "bottommargin", "dir"});
			Style = parser.ParseTagStyle(Style, this);
			if (Style != null && Style.EnforceRtl)
				RightToLeft = Style.RightToLeft;
			parser.SkipWhitespace();
		}

		/// <summary>
		/// Recurses through the whole subtree. An element with a style of its own gets a clone
		/// before the prefix is set, so a style object shared with other elements is left
		/// untouched.
		/// </summary>
		private void AddHotkeys(Element e)
		{
			if (e != null)
            {
                // Elements with no style share the single static hotkey style, so they all see the
                // prefix change made below.
                if (e.Style == null)
                    e.Style = _hotkeyStyle;
                else
                    e.Style = e.Style.Clone();
				e.Style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
				if (e.HasChildren)
				{
					foreach (Element child in e.Children)
						AddHotkeys(child);
				}
			}
		}

		/// <summary>
		/// Adds each image that has more than one frame in its first frame dimension, adding the
		/// same Image instance only once, then recurses into all children.
		/// </summary>
		private static void CollectAnimatedImages(ArrayList images, Element e)
		{
			// look for animated image elements
			ImageElement img = e as ImageElement;
			if (img != null && img.Image != null)
			{
				FrameDimension dimension = new FrameDimension(img.Image.FrameDimensionsList[0]);
				if (img.Image.GetFrameCount(dimension) > 1 && !images.Contains(img.Image))
					images.Add(img.Image);
			}

			// drill down on children
			if (e != null && e.HasChildren)
			{
				foreach (Element child in e.Children)
					HtmlElement.CollectAnimatedImages(images, child);
			}
		}
    }
}
