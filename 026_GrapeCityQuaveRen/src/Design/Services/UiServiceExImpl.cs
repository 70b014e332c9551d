/*
 * Shows context menus and dialogs over the root designer's window. The owner window is resolved
 * lazily from the designer's default view and cached.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Services
{
	internal sealed class UiServiceExImpl : IUIServiceEx
	{
		private readonly IRootDesigner _designer;

		private Control _ownerWindow;

		internal IRootDesigner Designer => _designer;

		private Control OwnerWindow
		{
			get
			{
				if (_ownerWindow == null)
				{
					var view = (Control)_designer.GetView(ViewTechnology.Default);
					// Prefers the top-level control and falls back to the view itself when it has
					// no top-level parent.
					_ownerWindow = view.TopLevelControl ?? view;
				}
				return _ownerWindow;
			}
		}

		public UiServiceExImpl(IRootDesigner designer)
		{
			if (designer == null) throw new ArgumentNullException(nameof(designer));
			_designer = designer;
		}

		public int ShowContextMenu(ContextMenuStrip menu, Point pt)
		{
			// Treats pt as screen coordinates and converts it to the owner's client coordinates,
			// which is where Show places the menu.
			pt = OwnerWindow.PointToClient(pt);
			menu.Show(OwnerWindow, pt);
			return 0;
		}

		public DialogResult ShowDialog(CommonDialog dlg)
		{
			return dlg.ShowDialog(OwnerWindow);
		}

		public DialogResult ShowDialog(CommonDialog dlg, Func<CommonDialog, DialogResult> showDialogAction)
		{
			// Leaves showing the dialog entirely to the caller, so OwnerWindow is not applied
			// here.
			return showDialogAction(dlg);
		}
	}
}
