/*
 * Adds the Windows Forms side of annotation actions: a properties dialog over the selected
 * annotations' native items, and a context menu with Properties and Delete entries. The menu is
 * built once, on the first attach, and reused afterward. Detaching clears the view's menu only
 * when the view still holds this one, so a menu assigned by other code stays in place. Any open
 * menu is closed on a gesture before the base class handles it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	// Inside the namespace, so it is found before the GrapeCity.QuaveRen.Viewer.Common namespace.
	using Common = GrapeCity.Viewer.Common;
	// The engine's own GrapeCity.QuaveRen.Resources would be found first.
	using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
	internal sealed class WinAnnotationsActionsBehavior : AnnotationsActionsBehavior
	{
		/// <summary>
		/// Null until AttachContextMenu first runs. The click handlers capture the view passed on
		/// that first call, and every later attach reuses them.
		/// </summary>
		private ContextMenuStrip _contextMenuStrip;

		public WinAnnotationsActionsBehavior(BehavioralView view, Action<Action<ViewerModel, ReportPaneModel>> getModels, Func<bool> activatePredicate, ViewTypeViewModel vm, IBehaviorsHost behavior) : base(view, getModels, activatePredicate, vm, behavior)
		{

		}

		protected override void ShowDialog(Common.Model.Annotations.AnnotationBook model, Control view)
		{
			var frm = new AnnotationPropertiesForm();
			var items = model.Selection.Items.Select(item => item.NativeItem);
			frm.SetSelectedObject(items);
			frm.ShowDialog(view.TopLevelControl);
		}

		protected override void AttachContextMenu(Control view)
		{
			if (_contextMenuStrip == null)
			{
				_contextMenuStrip = new ContextMenuStrip();
				// GetModel is called at click time, so each entry acts on the model that is
				// current at that moment.
				_contextMenuStrip.Items.Add(Resources.AnnotationContextMenu_Properties, null, (s, e) => { ShowDialog(GetModel(), view); });
				_contextMenuStrip.Items.Add(Resources.AnnotationContextMenu_Delete, null, (s, e) => { RemoveSelectedItems(GetModel()); });
			}
			view.ContextMenuStrip = _contextMenuStrip;
		}

		protected override void DetachContextMenu(Control view)
		{
			if (_contextMenuStrip != null && ReferenceEquals(_contextMenuStrip, view.ContextMenuStrip))
			{
				view.ContextMenuStrip = null;
			}
		}

		public override void OnGestureNotify(EventArgs e)
		{
			if (_contextMenuStrip != null)
				_contextMenuStrip.Close();
			base.OnGestureNotify(e);
		}

		/// <summary>
		/// Returns null until the menu has been attached at least once.
		/// </summary>
		internal ContextMenuStrip ContextMenuStrip { get { return this._contextMenuStrip; } }
	}
}
