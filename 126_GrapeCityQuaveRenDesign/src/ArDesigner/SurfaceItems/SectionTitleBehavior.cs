/*
 * Handles mouse input on a section's title bar on the report design surface. A press hit-tests the
 * title to pick an action and records it in _action. Unless the title is disabled, the press also
 * selects the section. The matching release then carries out the recorded action, so mouse down
 * must come before mouse up for anything to happen. A double-click runs the surface view's default
 * action for the section. The data source action lets the designer service claim the click first,
 * and only otherwise shows a dialog whose result is written back to the report.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen;
namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
    /// <summary>
    /// SectionTitle behavior
    /// </summary>
    internal sealed class SectionTitleBehavior : BehaviorBase
	{
		/// <summary>
		/// The part of the title a press landed on; set on mouse down and read on mouse up.
		/// </summary>
		private enum Action
		{
			None,
			Expand,
			DataSource,
			Select
		}
		private readonly SectionTitleSurface _titleSurfaceItem;
		private Action _action = Action.None;

		public SectionTitleBehavior(SectionTitleSurface titleSurface) : base( titleSurface.Behavior )
		{
			_titleSurfaceItem = titleSurface;
		}

		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			base.OnMouseDown(glyph, e);
			if (e.Handled)
				return;

			_action = PerformHitTest(e.Location);
			if (_action == Action.None)
				return;

			// The section is selected only when it isn't already selected, so pressing it inside
			// an existing multi-selection keeps that selection; a disabled title never changes the
			// selection.
			if (!SelectionService.GetComponentSelected(ThisSection))
			{
				if (!_titleSurfaceItem.IsDisabled)
					SelectionService.SetSelectedComponents(new[]{ThisSection});
			}
			e.Handled = true;
		}

		public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
		{
			base.OnMouseUp(glyph, e);
			if (e.Handled)
				return;
			// Select and None need no work here, because selection already happened on mouse down.
			switch (_action)
			{
				case Action.Expand:
					PerformExpandSection();
					break;
				case Action.DataSource:
					PerformDataSourceAction();
					break;
			}
		}
		public override void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
		{
			if (e.Handled)
				return;
			try
			{
				if (!_titleSurfaceItem.IsDisabled)
				{
					_titleSurfaceItem.DesignSurfaceView.DoDefaultAction(ThisSection);
				}
				// The event is marked handled even for a disabled title, and any exception from
				// the default action is swallowed.
				e.Handled = true;
			}
			catch (Exception) { }
		}

		private void PerformExpandSection()
		{
			_titleSurfaceItem.Expanded = !_titleSurfaceItem.Expanded;
		}

		private void PerformDataSourceAction()
		{
		    // Without an IUIService the method returns before the designer service is asked, so
		    // neither callback runs.
		    bool handled = false;
			var args = new DataSourceIconClickEventArgs();
			var sh = DesignerHost.GetService(typeof(IUIService)) as IUIService;
			if (sh == null)
				return;

			var designerService = DesignerHost.GetService(typeof(IARDesignerService)) as IARDesignerService;
			designerService?.OnDataSourceIconClick(ref handled);

		    if (!handled)
		    {
		        // The third argument is true only when no designer service is registered.
		        var dialog = new DatasourceDialog(Report, sh, designerService == null)
		        {
		            Text = CommonResources.REPORTDATASOURCETITLE, DataSource = Report.DataSource
		        };
		        var result = sh.ShowDialog(dialog);
                if (result == DialogResult.OK)
                {
                    // DataMember is cleared before the new DataSource is assigned, and both are
                    // set through TypeDescriptor property descriptors instead of direct property
                    // assignment.
                    var ms = TypeDescriptor.GetProperties(Report)["DataMember"];
                    ms?.SetValue(Report, null);

                    ms = TypeDescriptor.GetProperties(Report)["DataSource"];
                    ms?.SetValue(Report, dialog.DataSource);
                }
                // The service is told the result whether the dialog was confirmed or cancelled.
                designerService?.OnDataSourceIconClicked(result);
            }
		}

		private Section ThisSection => _titleSurfaceItem.Section;

		private ISelectionService SelectionService => (ISelectionService)DesignerHost.GetService(typeof(ISelectionService));
		private IDesignerHost DesignerHost => _titleSurfaceItem.DesignerHost;


		private SectionReport Report
		{
			get { return _titleSurfaceItem.Report; }
		}

		/// <summary>
		/// Checks run in order: expand glyph, then data source icon, then the whole title. The
		/// location is taken relative to the title's top-left corner. For a 200x20 title, (150,10)
		/// off both icons gives Select and (250,10) gives None.
		/// </summary>
		private Action PerformHitTest(Point location)
		{
			if (_titleSurfaceItem.HitTestExpand(location))
				return Action.Expand;
			if (_titleSurfaceItem.HitTestDataSourceIcon(location))
				return Action.DataSource;

			if (new Rectangle(Point.Empty, _titleSurfaceItem.Bounds.Size).Contains(location))
				return Action.Select;
			return Action.None;
		}
	}
}
