using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	/// <summary>
	/// TreeView that selects the node under the mouse as soon as
	/// a mouse button is pressed.
	/// </summary>
	internal class TreeViewEx : TreeView
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TreeViewEx"/> class.
		/// </summary>
		public TreeViewEx()
		{
			this.BeforeSelect += new TreeViewCancelEventHandler(this.OnBeforeSelect);
		}

		private void OnBeforeSelect(object sender, TreeViewCancelEventArgs ea)
		{
			// The native mouse selection is cancelled because OnMouseDown has already selected the
			// node. Programmatic selections are not marked ByMouse, so they pass.
			ea.Cancel = ea.Action == TreeViewAction.ByMouse;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			TreeNode mouseNode = this.GetNodeAt(e.X, e.Y);

			// An already selected node is skipped to avoid a redundant select.
			if ((mouseNode != null) && (!mouseNode.IsSelected))
			{
				this.SelectedNode = mouseNode;
			}
		}
	}
}
