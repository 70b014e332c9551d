/*
 * Lets a cross-section control dragged from the toolbox onto a footer be handled by the header's
 * DropFromToolboxBehavior. The constructor takes the header's behavior for group, report and page
 * footers and NullBehavior for any other section. OnDragEnter forwards only when the toolbox data
 * resolves to a subclass of CrossSectionControl, while over, drop and leave are always forwarded.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	using System;
	using System.Drawing.Design;
	using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
	using GrapeCity.QuaveRen.Document.Section;
	using GrapeCity.QuaveRen.SectionReportModel;

	/// <summary>
	/// Behavior that overrides default DropFromToolboxBehavior for Footer Section Surface.
	/// </summary>
	/// <remarks>As far as CrossSectionControls (CSC) can be added to Header Surface,
	/// this behavior gives the client ability to zoom footer surface with CSC.</remarks>
	internal sealed class DropCrossSectionToFooterFakeBehavior : SectionBehaviorBase
	{
		private readonly IBehavior _nativeBehavior;
		private SectionSurface _headerSurface;
		private bool _active;

		public DropCrossSectionToFooterFakeBehavior(SectionSurface surfaceItem)
			: base(surfaceItem)
		{
			var section = surfaceItem.Section;
			if (section.Type == SectionType.GroupFooter ||
				section.Type == SectionType.ReportFooter ||
				section.Type == SectionType.PageFooter)
			{
				// return original behavior of Header Surface
				_nativeBehavior = HeaderSurface.BehaviorsList.LocateBehavior<DropFromToolboxBehavior>();
				return;
			}

			// For sections that are not footers, every forwarded event goes to NullBehavior.
			_nativeBehavior = NullBehavior.Instance;
		}

		private IBehavior NativeBehavior
		{
			get
			{
				return _nativeBehavior;
			}
		}

		private SectionSurface HeaderSurface
		{
			get
			{
				_headerSurface = _headerSurface ?? ((SectionSurface)SurfaceItem).GetComplementarySection();
				return _headerSurface;
			}
		}

		public override void OnDragEnter(BehaviorDragEventArgs e)
		{
			var toolboxService = DesignerHost.GetService(typeof(IToolboxService)) as IToolboxService;
			if (toolboxService == null)
			{
				return;
			}

			// Data that is not a toolbox item is ignored.
			if (!toolboxService.IsToolboxItem(e.Data, DesignerHost))
			{
				return;
			}

			var toolboxItem = toolboxService.DeserializeToolboxItem(e.Data, DesignerHost);
			Type toolboxItemType = toolboxItem != null ? BehaviorsImpl.GetToolboxItemType(toolboxItem, DesignerHost) : null;
			if (toolboxItemType == null)
			{
				return;
			}

			// IsSubclassOf excludes CrossSectionControl itself, so only derived types are
			// forwarded.
			if (toolboxItemType.IsSubclassOf(typeof(CrossSectionControl)))
			{
				NativeBehavior.OnDragEnter(e);
			}
		}

		public override void OnDragOver(BehaviorDragEventArgs drgevent)
		{
			NativeBehavior.OnDragOver(drgevent);
		}

		public override void OnDragDrop(BehaviorDragEventArgs drgevent)
		{
			NativeBehavior.OnDragDrop(drgevent);
		}

		public override void OnDragLeave(BehaviorEventArgs e)
		{
			NativeBehavior.OnDragLeave(e);
		}
	}
}
