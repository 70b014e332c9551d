/*
 * Builds its child boxes lazily the first time Children is read, from the child nodes of the group
 * element. The children are created with this box's Container as their container, not with the
 * group itself.
 */
namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
	using System.Collections.Generic;

	internal sealed class TableColumnGroupBox : Box
	{
		private IList<Box> _children;

		internal TableColumnGroupBox(CssXmlElement element, IContainer container, CreateBoxContext context)
			: base(ContentRange.Create(element), container, BoxType.Inline, context)
		{
		}

		public override IList<Box> Children
		{
			get
			{
				if (_children == null)
				{
					_children = new List<Box>();
					if (Content.Element.FirstChild != null)
					{
						BoxFromContentCreator childBoxEnumerator = BoxFromContentCreator.Create(Content.Element.FirstChild, Container, false, Context);
						while (childBoxEnumerator.MoveNext())
						{
							_children.Add(childBoxEnumerator.Current);
						}
					}
				}
				return _children;
			}
		}
	}
}
