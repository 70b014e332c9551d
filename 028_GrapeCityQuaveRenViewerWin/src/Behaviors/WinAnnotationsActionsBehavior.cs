/*
 * Provides the Windows Forms side of annotation actions: a modal properties dialog for the
 * selected annotations and a right-click menu with Properties and Delete entries. The base class
 * decides when the menu is attached or detached. This class builds one menu on first attach and
 * reuses it afterwards. A gesture notification closes any open menu before the base class handles
 * it.
 */
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using System;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Model.Annotations.Enums;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	internal sealed class WinAnnotationsActionsBehavior : AnnotationsActionsBehavior
	{
		private ContextMenuStrip _contextMenuStrip;
        public WinAnnotationsActionsBehavior(BehavioralView view, Action<Action<ViewerModel, ReportPaneModel>> getModels, Func<bool> activatePredicate, ViewTypeViewModel vm, IBehaviorsHost behavior) : base(view, getModels, activatePredicate, vm, behavior)
		{
		}        

		protected override void ShowDialog(AnnotationBook model, System.Windows.Forms.Control view)
		{
			var dlg = new AnnotationPropertiesForm();
			// The dialog edits the underlying native objects of every selected annotation at once,
			// not the wrapper items.
			dlg.SetSelectedObject(model.Selection.Items.Select(item => (object)item.NativeItem));
			dlg.ShowDialog((IWin32Window)view.TopLevelControl);
		}

		protected override void AttachContextMenu(System.Windows.Forms.Control view)
		{
			if (_contextMenuStrip == null)
			{
				_contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
				// Both handlers capture the view from the first attach and fetch the model only
				// when clicked, so later attaches reuse these handlers unchanged.
				_contextMenuStrip.Items.Add(Resources.AnnotationContextMenu_Properties, null, (s, e) => ShowDialog(GetModel(), view));
				_contextMenuStrip.Items.Add(Resources.AnnotationContextMenu_Delete, null, (s, e) => RemoveSelectedItems(GetModel()));
			}
			view.ContextMenuStrip = _contextMenuStrip;
		}

		protected override void DetachContextMenu(System.Windows.Forms.Control view)
		{
			if (_contextMenuStrip != null)
			{
				// Clears the property only if it still holds this menu, so a menu set by other
				// code stays in place.
				if (_contextMenuStrip == view.ContextMenuStrip)
				{
					view.ContextMenuStrip = null;
				}
			}
		}

		public override void OnGestureNotify(EventArgs e)
		{
			// The break makes this run at most once, acting as a null check.
			while (_contextMenuStrip != null)
			{
				_contextMenuStrip.Close();
				break;
			}
			base.OnGestureNotify(e);
		}

		internal ContextMenuStrip ContextMenuStrip => _contextMenuStrip;
	}
}
