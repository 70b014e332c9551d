/*
 * Shows a drop-down tree of data sources inside a property grid editor and records which one the
 * user picks. Start stores the editor service, site and current value, Fill builds the tree, the
 * width is measured over every node, and DropDownControl then blocks until CloseDropDown runs.
 * Fill groups the built-in report data source types, the DataSet and DataView components of the
 * designer host, and a no-source entry, keeping each choice in its node's Tag. A mouse-down on a
 * node's label or icon, or Return, copies that Tag into SelectedItem and closes the drop-down,
 * while clicks that only expand or collapse a group leave it open.
 */
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	[ToolboxItem(false)]
	internal class DataSourceEditorControl : TreeView
	{
		/// <summary>
		/// Tag of the last node picked, read back through SelectedItem once the drop-down closes;
		/// null means nothing usable was picked.
		/// </summary>
		private object _selectedItem;
		/// <summary>
		/// The value the property had when Start was called; Fill puts this same object back into
		/// the matching node so its existing settings survive.
		/// </summary>
		private object _currentSelectedItem;
		private IWindowsFormsEditorService _edSvc;
		private ISite _site;
		/// <summary>
		/// Set by BeforeExpand/BeforeCollapse and cleared by the matching After event, so WndProc
		/// can tell a click that toggled a group from a pick.
		/// </summary>
		private bool _expansionSignClicked;
		/// <summary>
		/// False until Fill finishes, so mouse-downs during setup go to the base tree view without
		/// changing the selection.
		/// </summary>
		private bool _allowSelection;
		private ImageList _dataSourceImages;
		private System.ComponentModel.IContainer components;

		public DataSourceEditorControl()
		{
			InitializeComponent();

			_expansionSignClicked = false;
			_allowSelection = false;
		}

		public void Start(ITypeDescriptorContext context, IWindowsFormsEditorService edSvc, ISite site, object currentSelectedItem)
		{
			_edSvc = edSvc;
			_currentSelectedItem = currentSelectedItem;
			_site = site;

			Fill();

			// Width covers the widest label at any depth plus twice the scroll bar width; the
			// height is fixed.
			this.Width = GetMaxItemWidth(Nodes) + SystemInformation.VerticalScrollBarWidth * 2;
			this.Height = 180;

			// Blocks until CloseDropDown is called, so the caller reads SelectedItem only after
			// this returns.
			_edSvc.DropDownControl(this);
		}

		/// <summary>
		/// Returns the largest right edge (Bounds.Left + Bounds.Width) over all nodes and their
		/// descendants. Each node is expanded so its children get real bounds, then collapsed again
		/// in finally if it was collapsed before, leaving the tree as it was. For example, a child
		/// at Left 40 with Width 90 gives 130 even if its parent only reaches 100.
		/// </summary>
		private int GetMaxItemWidth(TreeNodeCollection nodes)
		{
			int max = 0;
			foreach (TreeNode node in nodes)
			{
				var bnd = node.Bounds;
				int w = bnd.Left + bnd.Width;

				bool isExpanded = node.IsExpanded;
				try
				{
					max = Math.Max(w, max);

					node.Expand();
					max = Math.Max(max, GetMaxItemWidth(node.Nodes));
				}
				finally
				{
					if (!isExpanded)
					{
						node.Collapse();
					}
				}
			}

			return max;
		}

		/// Clean up any resources being used.
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSourceEditorControl));
			this._dataSourceImages = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// dataSourceImages
			// 
			this._dataSourceImages.ImageSize = new System.Drawing.Size(16, 16);
			this._dataSourceImages.Images.Clear();
			this._dataSourceImages.Images.Add(GrapeCity.QuaveRen.Design.Resources.Images.CmdQuaveRenDataSource);
			this._dataSourceImages.Images.Add(GrapeCity.QuaveRen.Design.Resources.Images.CmdDataSetDataSource);
			this._dataSourceImages.Images.Add(GrapeCity.QuaveRen.Design.Resources.Images.CmdDataViewDataSource);
			this._dataSourceImages.Images.Add(new System.Drawing.Bitmap(16, 16));
			this._dataSourceImages.TransparentColor = System.Drawing.Color.Lime;
			// 
			// DataSourceEditorControl
			// 
			this.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ImageList = this._dataSourceImages;
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "dataSourcesTreeView";
			this.Size = new System.Drawing.Size(180, 180);
			this.TabIndex = 0;
			this.ResumeLayout(false);

		}

		public void Fill()
		{
			Nodes.Clear();

			TreeNode dataDynamicsNode = new TreeNode(CommonResources.DataDynamicsDataSources) { ImageIndex = 0, SelectedImageIndex = 0 };
			TreeNode searchedNode = null;
			TreeNode n;

			n = new TreeNode() { Text = CommonResources.OleDBDataSource, ImageIndex = 0, SelectedImageIndex = 0 };
			// If the current value is of this type, the node carries that very object and becomes
			// the preselected node; otherwise a new default instance is used. The same pattern
			// repeats for each built-in type below.
			if (_currentSelectedItem != null && _currentSelectedItem is GrapeCity.QuaveRen.Data.OleDBDataSource)
			{
				searchedNode = n;
				n.Tag = _currentSelectedItem;
			}
			else
				n.Tag = new GrapeCity.QuaveRen.Data.OleDBDataSource();
			dataDynamicsNode.Nodes.Add(n);

			n = new TreeNode() { Text = CommonResources.OdbcDataSource, ImageIndex = 0, SelectedImageIndex = 0 };
			if (_currentSelectedItem != null && _currentSelectedItem is GrapeCity.QuaveRen.Data.OdbcDataSource)
			{
				searchedNode = n;
				n.Tag = _currentSelectedItem;
			}
			else
				n.Tag = new GrapeCity.QuaveRen.Data.OdbcDataSource();
			dataDynamicsNode.Nodes.Add(n);

			n = new TreeNode() { Text = CommonResources.SqlDBDataSource, ImageIndex = 0, SelectedImageIndex = 0 };
			if (_currentSelectedItem != null && _currentSelectedItem is GrapeCity.QuaveRen.Data.SqlDBDataSource)
			{
				searchedNode = n;
				n.Tag = _currentSelectedItem;
			}
			else
				n.Tag = new GrapeCity.QuaveRen.Data.SqlDBDataSource();
			dataDynamicsNode.Nodes.Add(n);

			n = new TreeNode() { Text = CommonResources.XMLDataSource, ImageIndex = 0, SelectedImageIndex = 0 };
			if (_currentSelectedItem != null && _currentSelectedItem is GrapeCity.QuaveRen.Data.XMLDataSource)
			{
				searchedNode = n;
				n.Tag = _currentSelectedItem;
			}
			else
				n.Tag = new GrapeCity.QuaveRen.Data.XMLDataSource();
			dataDynamicsNode.Nodes.Add(n);

			n = new TreeNode() { Text = CommonResources.CsvDataSource, ImageIndex = 0, SelectedImageIndex = 0 };
			if (_currentSelectedItem != null && _currentSelectedItem is GrapeCity.QuaveRen.Data.CsvDataSource)
			{
				searchedNode = n;
				n.Tag = _currentSelectedItem;
			}
			else
				n.Tag = new GrapeCity.QuaveRen.Data.CsvDataSource();
			dataDynamicsNode.Nodes.Add(n);

			Nodes.Add(dataDynamicsNode);

			TreeNode dataSets = new TreeNode(CommonResources.DataSets) { ImageIndex = 1, SelectedImageIndex = 1 };
			TreeNode dataViews = new TreeNode(CommonResources.DataViews) { ImageIndex = 2, SelectedImageIndex = 2 };
			// DataSet and DataView entries come from the designer host's container; components
			// without a site are skipped because the site name is the node label.
			IDesignerHost host = _site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			foreach (IComponent component in host.Container.Components)
			{
				if (component.Site == null)
					continue;

				if (component is DataSet)
				{
					DataSet t = component as DataSet;
					n = new TreeNode() { Text = t.Site.Name, ImageIndex = 1, SelectedImageIndex = 1 };
					if (_currentSelectedItem != null && _currentSelectedItem is DataSet)
					{
						// An existing DataSet or DataView is matched by site name, not by
						// reference; on a match the node keeps the current object.
						if((_currentSelectedItem as DataSet).Site.Name == t.Site.Name)
						{
							searchedNode = n;
							n.Tag = _currentSelectedItem;
						}
						else
							n.Tag = t;
					}
					else
						n.Tag = t;
					dataSets.Nodes.Add(n);
				}
				else if (component is DataView)
				{
					DataView d = component as DataView;
					n = new TreeNode() { Text = d.Site.Name, ImageIndex = 2, SelectedImageIndex = 2 };
					if (_currentSelectedItem != null && _currentSelectedItem is DataView)
					{
						if ((_currentSelectedItem as DataView).Site.Name == d.Site.Name)
						{
							searchedNode = n;
							n.Tag = _currentSelectedItem;
						}
						else
							n.Tag = d;
					}
					else
						n.Tag = d;
					dataViews.Nodes.Add(n);
				}
			}
			// Group nodes are added only when they have children, whereas the built-in group is
			// always added.
			if (dataSets.Nodes.Count > 0) Nodes.Add(dataSets);
			if (dataViews.Nodes.Count > 0) Nodes.Add(dataViews);

			// This node stands for no data source; its empty-string Tag is what DataSourceUIEditor
			// turns into a null value.
			n = new TreeNode(CommonResources.NODATASOURCE) { ImageIndex = 3, SelectedImageIndex = 3, Tag = string.Empty };
			Nodes.Add(n);
			// Mouse selection in WndProc is enabled only now that every node exists.
			_allowSelection = true;

			// when dropdown list displayed and the current selected item reset,then set the current selected node and item
			if (searchedNode != null)
			{
				// SelectedItem starts as the current value, so a drop-down closed without any
				// mouse-down or Return still reports it.
				SelectedNode = searchedNode;
				SetSelectedItem(searchedNode);
			}
		}

		public object SelectedItem
		{
			get { return _selectedItem; }
		}

		/// <summary>
		/// Return is claimed as an input key so it reaches OnKeyUp instead of being handled by the
		/// hosting window.
		/// </summary>
		protected override bool IsInputKey(Keys key)
		{
			if (key == Keys.Return)
				return true;

			return base.IsInputKey(key);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);

			if (e.KeyData == Keys.Return)
			{
				// A group header has no Tag, so pressing Return on it leaves the drop-down open.
				SetSelectedItem(SelectedNode);
				if (_selectedItem != null)
					_edSvc.CloseDropDown();
			}
		}

		/// <summary>
		/// A null node or a node without a Tag, such as a group header, clears the selection.
		/// </summary>
		private void SetSelectedItem(TreeNode node)
		{
			if (node == null || node.Tag == null)
			{
				_selectedItem = null;
				return;
			}

			_selectedItem = node.Tag;
		}

		private bool ExpansionSignClicked
		{
			get { return _expansionSignClicked; }
			set { _expansionSignClicked = value; }
		}

		protected override void OnAfterCollapse(TreeViewEventArgs e)
		{
			base.OnAfterCollapse(e);
			ExpansionSignClicked = false;
		}

		protected override void OnAfterExpand(TreeViewEventArgs e)
		{
			base.OnAfterExpand(e);
			ExpansionSignClicked = false;
		}

		protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
		{
			ExpansionSignClicked = true;
			base.OnBeforeCollapse(e);
		}

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			ExpansionSignClicked = true;
			base.OnBeforeExpand(e);
		}

		/// <summary>
		/// Returns the node under the point only when the hit test reports exactly the label or the
		/// icon; the expand sign, indent or empty space give null, so those clicks never pick an
		/// item.
		/// </summary>
		private TreeNode GetNodeAtXAndY(int x, int y)
		{
			const int TVM_HITTEST = 0x1111;
			const int TVHT_ONITEMICON = 0x2;
			const int TVHT_ONITEMLABEL = 0x4;

			TV_HITTESTINFO lpht = new TV_HITTESTINFO() { pt_x = x, pt_y = y };
			// A zero result means no item lies under the point.
			if (SendMessage(Handle, TVM_HITTEST, 0, lpht) == IntPtr.Zero)
				return null;

			if (lpht.flags != TVHT_ONITEMLABEL && lpht.flags != TVHT_ONITEMICON)
				return null;

			return GetNodeAt(x, y);
		}
		#region Win32 Import
		private const int WM_MOUSEDOWN = 0x201;
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hwnd, int msg, int wparam, TV_HITTESTINFO lparam);

		/// <summary>
		/// Laid out sequentially to match the Win32 tree-view hit-test structure that TVM_HITTEST
		/// fills in: a point, the hit flags and the item handle.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public class TV_HITTESTINFO
		{
			public int pt_x;
			public int pt_y;
			public int flags;
			public IntPtr hItem;

			public TV_HITTESTINFO()
			{
				flags = 0;
			}
		}
		#endregion
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_MOUSEDOWN)
			{
				// The base handler runs first so any expand, collapse or node selection happens
				// before the hit test.
				base.WndProc(ref m);

				if (_allowSelection)
				{
					// The mouse-down LParam packs x in the low word and y in the high word; the
					// short cast keeps x signed.
					SetSelectedItem(GetNodeAtXAndY((short)(int)m.LParam, (int)m.LParam >> 16));

					// Close only on a real pick; a click that toggled a group keeps the list open,
					// and the flag is reset for the next click.
					if (_selectedItem != null && !ExpansionSignClicked)
						_edSvc.CloseDropDown();

					ExpansionSignClicked = false;
					return;
				}
			}
			else base.WndProc(ref m);

		}
	}
}
