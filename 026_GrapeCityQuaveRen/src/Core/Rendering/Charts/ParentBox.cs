/*
 * Gives boxes with children a common base: subclasses supply SortedChildren. Filling the
 * interactivity map first runs the base step, which does nothing, then visits each child in that
 * list's order, so nested parent boxes recurse through the whole subtree.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal abstract class ParentBox: LayoutBox
	{
		protected ParentBox(ContentRange2 content, ContainerBox container, BoxType type, RenderContext2 context): base(content, container, type, context) { }

		public abstract List<LayoutBox> SortedChildren { get; }

		public override void FillInteractivityMap(IHasActionsMap hasActionsMap, ILayoutArea area)
		{
			base.FillInteractivityMap(hasActionsMap, area);
			foreach (var child in SortedChildren)
			{
				child.FillInteractivityMap(hasActionsMap, area);
			}
		}
	}
}
