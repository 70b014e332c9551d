using GrapeCity.QuaveRen.FormattedText.Layout.Rendering;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	/// <summary>
	/// Represents a column group in a table layout box. This types of boxes are not returned by the FormattedTextPage.
	/// </summary>
	sealed internal class TableColumnGroupBox : Box
	{
		internal TableColumnGroupBox(CssXmlElement element, IContainer container)
			: base(ContentRange.Create(element), container, BoxType.Inline)
		{
		}

		/// <summary>
		/// Child boxes are created from the element's child nodes on first access and cached; later
		/// changes to the element are not picked up.
		/// </summary>
		public BoxCollection Children
		{
			get
			{
				if (_children == null)
				{
					_children = new BoxCollection();
					// Content and its element are assumed to be non-null here; an element with no
					// children gives an empty collection.
					if (Content.Element.FirstChild != null)
					{
						BoxFromContentCreator creator = BoxFromContentCreator.Create(Content.Element.FirstChild, Container, false);
						while (creator.MoveNext())
							_children.Add(creator.Current);
					}
				}
				return _children;
			}
		}

		private BoxCollection _children;
	}
}
