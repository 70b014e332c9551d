using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Resolves CSS properties of an HTML element, taking legacy HTML presentation attributes into account.
	/// </summary>
	internal class HtmlElementStyle : HtmlElementBase
	{
		/// <summary>
		/// Maps CSS property names to the HTML attributes that can specify them.
		/// </summary>
		private readonly IDictionary<string, string> htmlAttributeNames = new Dictionary<string, string>
		{
			{"text-align", "align"},
			{"vertical-align", "valign"},
			{"width", "width"}, {"height", "height"},
			{"background-color", "bgcolor"},
			{"padding", "cellpadding"},
			{"border-spacing", "cellspacing"},
			{"border-top-width", "border"}, {"border-bottom-width", "border"}, {"border-left-width", "border"}, {"border-right-width", "border"},
			{"border-top-color", "bordercolor"}, {"border-bottom-color", "bordercolor"}, {"border-left-color", "bordercolor"}, {"border-right-color", "bordercolor"}
		};

		/// <summary>
		/// Constructor passes element to base class
		/// </summary>
		/// <param name="elm">The HTML element</param>
		public HtmlElementStyle(XmlElement elm)
			: base(elm)
		{
		}

		/// <summary>
		/// Gets the named CSS property. If it is not cached for the element, it is derived from the element's
		/// HTML attributes where possible.
		/// </summary>
		/// <param name="propertyName">Name of the CSS property</param>
		/// <returns>The CSS value for the property</returns>
		public override CssValue GetPropertyCssValue(string propertyName)
		{
			// Attribute conversion applies only when nothing usable is cached for the property; a
			// cached "inherit" value counts as not cached, so attributes still get a chance to
			// override it.
			if (!IsCached(propertyName))
			{
				// handle alignment of tables using float
				if (vdx.Name == "table" && propertyName == "float")
				{
					// from attribute
					if (vdx.HasAttribute("align"))
					{
						// An align attribute that is present but empty, or set to "center", falls
						// through to the generic attribute mapping and then to the base value.
						var alignment = vdx.GetAttribute("align");

						// align="center" only doesn't work for floats
						if (!string.IsNullOrEmpty(alignment) && alignment != "center")
							return CssRegexPatterns.GetCssValue(alignment, true);
					}
				}

			// handle vertical align of images
			if (vdx.Name == "img")
			{
				// One img align attribute feeds two properties: left and right become float, while
				// top, middle and bottom become vertical-align.
				if (propertyName == "float" || propertyName == "vertical-align")
				{
					if (vdx.HasAttribute("align"))
					{
						var alignment = vdx.GetAttribute("align");

						if (!string.IsNullOrEmpty(alignment))
						{
							if (alignment == "left" || alignment == "right")
							{
								if (propertyName == "float")
									return CssRegexPatterns.GetCssValue(alignment, true);
							}
							else if (alignment == "top" || alignment == "middle" || alignment == "bottom")
							{
								if (propertyName == "vertical-align")
									return CssRegexPatterns.GetCssValue(alignment, true);
							}
						}
					}
				}
			}

			// table attribute conversions
			string attribName;
				// Several CSS properties share one attribute, so border="2" yields the same width
				// for all four border sides.
				if (htmlAttributeNames.TryGetValue(propertyName, out attribName) && vdx.HasAttribute(attribName))
				{
					var value = vdx.GetAttribute(attribName);
					// An empty attribute is treated as absent and left to the later checks and the
					// base lookup.
					if (!string.IsNullOrEmpty(value))
					{
						return CssRegexPatterns.GetCssValue(value, true);
					}
				}

				// white-space nowrap
				if ((propertyName.Equals("white-space",
					System.StringComparison.InvariantCultureIgnoreCase)))
				{
					// Only the presence of nowrap matters, not its value, so nowrap="" still gives
					// white-space nowrap.
					if (vdx.HasAttribute("nowrap"))
						return CssRegexPatterns.GetCssValue("nowrap", true);
				}
				// border-style
				if (propertyName.Equals("border-top-style", System.StringComparison.InvariantCultureIgnoreCase) ||
					propertyName.Equals("border-left-style", System.StringComparison.InvariantCultureIgnoreCase) ||
					propertyName.Equals("border-right-style", System.StringComparison.InvariantCultureIgnoreCase) ||
					propertyName.Equals("border-bottom-style", System.StringComparison.InvariantCultureIgnoreCase))
				{
					// Any border other than "0", or a non-empty bordercolor, implies a solid
					// border style, since HTML borders have no style attribute of their own.
					if ((vdx.HasAttribute("border") && vdx.GetAttribute("border") != "0") ||
						(vdx.HasAttribute("bordercolor") && !string.IsNullOrEmpty(vdx.GetAttribute("bordercolor"))))
					{
						var borderStyle = BorderStyle.Solid;
						return CssRegexPatterns.GetCssValue(borderStyle.ToString(), true);
					}
				}
			}

				// list-style-type
				if (propertyName.Equals("list-style-type", System.StringComparison.InvariantCultureIgnoreCase) &&
				vdx.Name == "ol" && vdx.HasAttribute("type"))
				{
					// Only ol elements are converted, and this check also runs when the property
					// is already cached.
					string htmlListStyleType = HtmlElementStyle.ConvertListStyleType(vdx.GetAttribute("type"));
					if (htmlListStyleType != null)
						return CssRegexPatterns.GetCssValue(htmlListStyleType, true);
				}

			// If the report does not specify the property, use the default.
			return base.GetPropertyCssValue(propertyName);
		}

		/// <summary>
		/// Handles conversion of the HTML type attribute to the corresponding CSS3 list-style-type
		/// </summary>
		/// <returns>CSS-convertible list-style-type string</returns>
		private static string ConvertListStyleType(string attributeValue)
		{
			// The match is case-sensitive because "a" and "A", and "i" and "I", select different
			// styles; any other value gives null, so the base value is used.
			switch (attributeValue)
				{
					case "1":
						return "decimal";

					case "a":
						return "lower-alpha";

					case "A":
						return "upper-alpha";

					case "i":
						return "lower-roman";

					case "I":
						return "upper-roman";

					default:
						return null;
				}
		}

		/// <summary>
		/// Returns true if the named property is in the cache.
		/// </summary>
		private bool IsCached(string propertyName)
		{
			CssPropertyEntry value;

			// An entry whose value type is Inherit is reported as not cached.
			return vdy.TryGetValue(propertyName, out value) && value.CssValue.CssValueType != CssValueType.Inherit;
		}
	}
}
