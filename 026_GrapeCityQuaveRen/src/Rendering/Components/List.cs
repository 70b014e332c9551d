/*
 * Renders a list region whose contents come from its GroupDataScope. Each group member becomes a
 * ListContent built on the list's program. Those contents serve as the render components, and they
 * decide visibility when the Hidden expression is not constant.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal sealed class List : DataRegionItemBase, IList, ISectionRegion, IPageRegion, IFixedSizeItem
	{
		public List(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
		{
		}

		public PageReportModel.List Definition
		{
			get { return (PageReportModel.List)ReportItemDefinition; }
		}

		public bool CanGrowHorizontally
		{
			get { return true; }
		}

		public IEnumerable<IListContent> Contents
		{
			get
			{
				// Throws InvalidCastException if the scope is not a GroupDataScope; the Select is
				// lazy, so each enumeration builds fresh ListContent objects.
				return ((GroupDataScope)DataScope).GetMembers()
					.Select<GroupMember, IListContent>(scope => new ListContent(Program, scope));
			}
		}

		public override IEnumerable<IRenderComponent> RenderComponents
		{
			get { return Contents.Cast<IRenderComponent>(); }
		}

		public override bool Hidden
		{
			get
			{
				// With a non-constant Hidden expression the list is hidden only when every content
				// is, and an empty list counts as hidden.
				if (CheckIndividualListContentVisibility)
				{
					foreach (IListContent content in Contents)
					{
						if (!((IReportItem)content).Hidden)
							return false;
					}
					return true;
				}
				return base.Hidden;
			}
		}

		internal bool CheckIndividualListContentVisibility
		{
			get { return !Definition.Visibility.Hidden.IsConstant; }
		}

		public bool ConsumeWhiteSpace
		{
			get { return ParentReport.ConsumeContainerWhitespace || Definition.ConsumeWhiteSpace; }
		}
	}
}
