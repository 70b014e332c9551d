/*
 * Adapts the designer's ISelectionService to the surface's item wrappers. Reads map each selected
 * component back to its surface object: the host view for its own report, a section surface for a
 * section, and a control item for a control. Writes unwrap items into their underlying components
 * before passing them to the service. The service is fetched once, when the adapter is
 * constructed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.SectionReportModel;
namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	internal sealed class SelectionServiceAdapter
	{
		private readonly ISelectionService _selectionService;
		private readonly DesignSurfaceView _hostControl;
		public SelectionServiceAdapter(IServiceProvider host, DesignSurfaceView hostControl)
		{
			if (host == null)
				throw new ArgumentNullException("host");
			if (hostControl == null)
				throw new ArgumentNullException("hostControl");

			_selectionService = (ISelectionService)host.GetService(typeof (ISelectionService));
			_hostControl = hostControl;
		}

		/// <summary>
		/// Returns true only when the primary selection is a report, section or control and is the
		/// same object the item wraps. A null item or any other kind of primary selection gives
		/// false.
		/// </summary>
		public bool IsPrimary(IReportItem reportItem)
		{
			if (_selectionService.PrimarySelection is SectionReport || _selectionService.PrimarySelection is Section || _selectionService.PrimarySelection is ARControl)
				if (reportItem != null)
					return reportItem.ReportItem == _selectionService.PrimarySelection;
			return false;
		}

		public IEnumerable<IReportItem> SelectedItems
		{
			get
			{
                // The result is produced lazily, so the selection is read again each time the
                // sequence is enumerated.
                var selected = _selectionService.GetSelectedComponents();
                
				foreach (object r in selected)
				{
				    // Non-components are skipped. Each braced block below keeps its locals
				    // separate, which is why section and sctiem can be declared again.
				    if (!(r is IComponent))
				        continue;

					{
						var report = r as SectionReport;
						// Only the report shown by this host control is yielded; any other report
						// is skipped.
						if (report != null && report == _hostControl.Report)
						{
							yield return _hostControl;
							continue;
						}
					}
					{
						var section = r as Section;
						if (section != null)
						{
							var sctiem = _hostControl.GetSectionSurface(section);
							if (sctiem != null)
							{
								yield return sctiem;
								continue;
							}
						}
					}
					{
						var control = r as ARControl;
						if (control != null)
						{
							// A control is found through its parent section's surface; a control
							// whose section has no surface here is skipped.
							var section = control.Parent as Section;
							var sctiem = _hostControl.GetSectionSurface(section);
							if (sctiem != null)
							{
								yield return sctiem.GetControlItem(control);
								continue;
							}
						}
					}
				}
			}
		}

		public bool IsSelected(IReportItem reportItem)
		{
			if (reportItem != null && reportItem.ReportItem != null)
				return _selectionService.GetComponentSelected(reportItem.ReportItem);
			return false;
		}

		public void SetSelected(IEnumerable<IReportItem> items, SelectionTypes selectionTypes)
		{
			// Each item is unwrapped to its component, and selectionTypes tells the service how to
			// combine them with the current selection.
			var objects = new List<IReportItem>(items).ConvertAll(reportItem => reportItem.ReportItem);
			_selectionService.SetSelectedComponents(objects, selectionTypes);
		}

		public void SetSelected(IEnumerable<IControlItem> items, SelectionTypes selectionTypes)
		{
			// Control items are upcast so the IReportItem overload does the unwrapping.
			var objects = new List<IControlItem>(items).ConvertAll(item=>(IReportItem)item);
			SetSelected(objects, selectionTypes);
		}

		public void SetSelected(IEnumerable<IReportItem> items)
		{
			SetSelected(items, SelectionTypes.Auto);
		}

		public void SetSelected(IEnumerable<IControlItem> items)
		{
			SetSelected(items, SelectionTypes.Auto);
		}
	}
}
