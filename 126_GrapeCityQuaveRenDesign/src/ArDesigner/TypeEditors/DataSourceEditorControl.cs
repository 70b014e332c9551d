/*
 * A drop-down tree for a property-grid type editor that lets the user pick a data source. Start
 * records the editor service, site and current value, then calls Fill to rebuild the nodes. It
 * sizes the control to its widest node and hands it to DropDownControl. Fill tags each selectable
 * node with the object it stands for, reusing the current value where it matches, and a click or
 * Enter copies that node's Tag into SelectedItem. A left click goes through a native hit test, and
 * the drop-down closes only when a tagged node was hit and no expand or collapse is under way.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Data;
using System.ComponentModel.Design;
using System.Resources;

using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Util;
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	[ToolboxItem(false)]
	internal class DataSourceEditorControl : TreeView
	{
		#region Instance Data

		/// <summary>
		/// Owns the ImageList created in InitializeComponent, so disposing it in Dispose releases
		/// the images too.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The value the caller reads back through SelectedItem; null when the last click or Enter
		/// hit no node or a node without a Tag.
		/// </summary>
		private object _selectedItem;
		/// <summary>
		/// The value being edited, passed to Start; Fill checks each candidate against it so its
		/// node is preselected and keeps this instance instead of a new one.
		/// </summary>
		private object _currentSelectedItem;
		private IWindowsFormsEditorService _edSvc;
		private ISite _site;
		/// <summary>
		/// True between a BeforeExpand or BeforeCollapse event and its matching After event;
		/// WndProc will not close the drop-down while it is set.
		/// </summary>
		private bool _expansionSignClicked;
		/// <summary>
		/// False until Fill finishes, so clicks that arrive before the tree is built select
		/// nothing.
		/// </summary>
		private bool _allowSelection;

		private ImageList _dataSourceImages;
		#endregion

		/// <summary>
		/// Hit-test record sent through SendMessage: pt_x and pt_y are set before the call, and
		/// flags is read back by GetNodeAtXAndY.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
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
   

		[System.Runtime.InteropServices.DllImport("user32.dll",EntryPoint="SendMessage", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		public extern static IntPtr SendMessage(IntPtr hwnd, int msg, int wparam, TV_HITTESTINFO lparam);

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
			// Fill must run before measuring, because the width comes from the nodes it creates.
			Fill();
			
			// For example, a widest node ending at 150 px with a 17 px scroll bar gives a width of
			// 184; the height stays fixed.
			Width = GetMaxItemWidth(this.Nodes) + SystemInformation.VerticalScrollBarWidth*2; //to take into account padding
			Height = 180;

			// Shows this control and returns once CloseDropDown is called from a click or Enter;
			// the caller then reads SelectedItem.
			_edSvc.DropDownControl(this);
		}

		/// <summary>
		/// Returns the largest right edge (Left + Width) among these nodes and all their
		/// descendants. A child's Bounds are only meaningful while its parent is expanded, so each
		/// node is expanded to measure its children. The finally block collapses it again if it was
		/// collapsed, even when measuring throws.
		/// </summary>
		int GetMaxItemWidth(TreeNodeCollection nodes)
		{
			int max = 0;
			foreach(TreeNode node in nodes)
			{
				Rectangle r = node.Bounds;
				int nodeWidth = r.Left + r.Width;
				bool expanded = node.IsExpanded;
				try
				{
					max = Math.Max(nodeWidth, max);
					node.Expand();
					max = Math.Max(max, GetMaxItemWidth(node.Nodes));
				}
				finally
				{
					if(!expanded)
					{
						node.Collapse();
					}
				}
			}
			return max;
		}

		#region Component Designer generated code
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DataSourceEditorControl));
			this._dataSourceImages = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// _dataSourceImages
			// 
			this._dataSourceImages.ImageSize = new System.Drawing.Size(16, 16);
			this._dataSourceImages.Images.Clear();
			this._dataSourceImages.Images.Add(GrapeCity.QuaveRen.Design.Resources.Images.CmdQuaveRenDataSource);
			this._dataSourceImages.Images.Add(GrapeCity.QuaveRen.Design.Resources.Images.CmdDataSetDataSource);
			this._dataSourceImages.Images.Add(GrapeCity.QuaveRen.Design.Resources.Images.CmdDataViewDataSource);
			this._dataSourceImages.Images.Add(new System.Drawing.Bitmap(16, 16));
			this._dataSourceImages.TransparentColor = System.Drawing.Color.Lime;
			// 
			// dataSourceTreeView
			// 
			this.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ImageList = this._dataSourceImages;
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "dataSourcesTreeView";
			this.Size = new System.Drawing.Size(180, 180);
			this.TabIndex = 0;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Rebuilds the whole tree: a root holding six fixed data source kinds, DataSets and
		/// DataViews roots listing the designer host's sited components, and a final none node.
		/// Each node's Tag is what SelectedItem becomes when that node is chosen. The group roots
		/// have no Tag, so choosing one of them selects nothing.
		/// </summary>
		public void Fill()
		{
			TreeNodeCollection collection = Nodes;
			collection.Clear();

			TreeNode rootNode = new TreeNode(CommonResources.DataDynamicsDataSources);
			rootNode.ImageIndex = 0;
			rootNode.SelectedImageIndex = 0;

			TreeNode node = null;

			TreeNode n1 = new TreeNode();
			n1.Text = CommonResources.OleDBDataSource;
			n1.ImageIndex = 0;
			n1.SelectedImageIndex = 0;

			// Every kind follows this pattern: if the edited value already has this type, the node
			// keeps that instance and becomes the node to preselect; otherwise a fresh default
			// instance is stored.
			if (_currentSelectedItem != null && _currentSelectedItem is OleDBDataSource)
			{
				node = n1;
				n1.Tag = _currentSelectedItem;
			}
			else
			{
				n1.Tag = new OleDBDataSource();
			}

			rootNode.Nodes.Add(n1);

			n1 = new TreeNode();
			n1.Text = CommonResources.OdbcDataSource;
			n1.ImageIndex = 0;
			n1.SelectedImageIndex = 0;
			if (_currentSelectedItem != null && _currentSelectedItem is OdbcDataSource)
			{
				node = n1;
				n1.Tag = _currentSelectedItem;
			}
			else
			{
				n1.Tag = new OdbcDataSource();
			}
			rootNode.Nodes.Add(n1);

			n1 = new TreeNode();
			n1.Text = CommonResources.SqlDBDataSource;
			n1.ImageIndex = 0;
			n1.SelectedImageIndex = 0;
			if (_currentSelectedItem != null && _currentSelectedItem is SqlDBDataSource)
			{
				node = n1;
				n1.Tag = _currentSelectedItem;
			}
			else
			{
				n1.Tag = new SqlDBDataSource();
			}
			rootNode.Nodes.Add(n1);

			n1 = new TreeNode();
			n1.Text = CommonResources.XMLDataSource;
			n1.ImageIndex = 0;
			n1.SelectedImageIndex = 0;
			if (_currentSelectedItem != null && _currentSelectedItem is XMLDataSource)
			{
				node = n1;
				n1.Tag = _currentSelectedItem;
			}
			else
			{
				n1.Tag = new XMLDataSource();
			}
			rootNode.Nodes.Add(n1);

			n1 = new TreeNode();
			n1.Text = CommonResources.CsvDataSource;
			n1.ImageIndex = 0;
			n1.SelectedImageIndex = 0;
			if (_currentSelectedItem != null && _currentSelectedItem is CsvDataSource)
			{
				node = n1;
				n1.Tag = _currentSelectedItem;
			}
			else
			{
				n1.Tag = new CsvDataSource();
			}
			rootNode.Nodes.Add(n1);
			n1 = new TreeNode();
			n1.Text = CommonResources.JsonDataSource;
			n1.ImageIndex = 0;
			n1.SelectedImageIndex = 0;
			if (_currentSelectedItem != null && _currentSelectedItem is JsonDataSource)
			{
				node = n1;
				n1.Tag = _currentSelectedItem;
			}
			else
			{
				n1.Tag = new JsonDataSource();
			}
			rootNode.Nodes.Add(n1);
			Nodes.Add(rootNode);

			TreeNode dataSetRoot = new TreeNode(CommonResources.DataSets);
			dataSetRoot.ImageIndex = 1;
			dataSetRoot.SelectedImageIndex = 1;
			TreeNode dataViewRoot = new TreeNode(CommonResources.DataViews);
			dataViewRoot.ImageIndex = 2;
			dataViewRoot.SelectedImageIndex = 2;

			// Requires _site to provide an IDesignerHost; components without a Site are skipped
			// because node text comes from Site.Name.
			foreach ( IComponent comp in ((IDesignerHost)_site.GetService(typeof(IDesignerHost))).Container.Components)
			{
				if (comp.Site != null)
				{
					if (comp is DataSet)
					{
						DataSet ds = comp as DataSet;
						TreeNode dataSetNode = new TreeNode();
						dataSetNode.Text = ds.Site.Name;
						dataSetNode.ImageIndex = 1;
						dataSetNode.SelectedImageIndex = 1;
						if (_currentSelectedItem != null && _currentSelectedItem is DataSet)
						{
							// DataSets are matched by site name, not by reference; the matching
							// node keeps the edited instance, and every other node gets the
							// component itself.
							if ((_currentSelectedItem as DataSet).Site.Name == ds.Site.Name)
							{
								node = dataSetNode;
								dataSetNode.Tag = _currentSelectedItem;
							}
							else
							{
								dataSetNode.Tag = ds;
							}
						}
						else
						{
							dataSetNode.Tag = ds;
						}
						dataSetRoot.Nodes.Add(dataSetNode);
					}
					else if (comp is DataView)
					{
						DataView dv = comp as DataView;

						TreeNode dataSetNode = new TreeNode();
						dataSetNode.Text = dv.Site.Name;
						dataSetNode.ImageIndex = 2;
						dataSetNode.SelectedImageIndex = 2;
						if (_currentSelectedItem != null && _currentSelectedItem is DataView)
						{
							if ((_currentSelectedItem as DataView).Site.Name == dv.Site.Name)
							{
								node = dataSetNode;
								dataSetNode.Tag = _currentSelectedItem;
							}
							else
							{
								dataSetNode.Tag = dv;
							}
						}
						else
						{
							dataSetNode.Tag = dv;
						}
						dataViewRoot.Nodes.Add(dataSetNode);
					}
				}
			}

			// Group roots are added only when they have at least one child.
			if (dataSetRoot.Nodes.Count > 0)
			{
				Nodes.Add(dataSetRoot);
			}

			if (dataViewRoot.Nodes.Count > 0)
			{
				Nodes.Add(dataViewRoot);
			}

			TreeNode noneNode = new TreeNode( CommonResources.NODATASOURCE);
			noneNode.ImageIndex = 3;
			noneNode.SelectedImageIndex = 3;
			// A non-null Tag makes this a real selection, so clicking it closes the drop-down,
			// unlike clicking a group root.
			noneNode.Tag = string.Empty;
			
			Nodes.Add(noneNode);

			_allowSelection = true;

			// Set selected node
			if (node != null)
			{
				// SelectedItem then holds the current value even if the drop-down closes without a
				// new choice.
				SelectedNode = node;
				SetSelectedItem(node);
			}
		}

		public object SelectedItem
		{
			get{ return _selectedItem;}
		}

		protected override bool IsInputKey(System.Windows.Forms.Keys key)
		{
			// Enter is claimed as an input key so it reaches OnKeyUp instead of being handled by
			// the hosting form.
			return ( key == Keys.Enter ? true : base.IsInputKey( key ) );
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp (e);
			if(e.KeyData == Keys.Enter)
			{
				SetSelectedItem(SelectedNode);
				// Enter on a group root leaves the selection null and keeps the drop-down open.
				if(_selectedItem != null)
				{
					_edSvc.CloseDropDown();
				}
			}
		}

		/// <summary>
		/// Copies node.Tag into _selectedItem; a null node or a null Tag clears it.
		/// </summary>
		private void SetSelectedItem(TreeNode node)
		{
			if(node != null)
			{
				if(node.Tag != null)
				{
					_selectedItem = node.Tag;
					return;
				}
			}
			//no selection
			_selectedItem = null;
		}

		private bool ExpansionSignClicked
		{
			get{ return _expansionSignClicked; }
			set{ _expansionSignClicked = value; }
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
			// Set before the event is raised, so it is already true for any handler; the After
			// overrides clear it once the change completes.
			ExpansionSignClicked = true;
			base.OnBeforeCollapse(e);
		}

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			ExpansionSignClicked = true;
			base.OnBeforeExpand(e); 
		}

		/// <summary>
		/// Returns the node under the client point only when the native hit test returns nonzero
		/// and reports flags of exactly 4 or 2. Any other result yields null, which SetSelectedItem
		/// turns into no selection.
		/// </summary>
		private TreeNode GetNodeAtXAndY(int x, int y)
		{
			
			TV_HITTESTINFO ti = new TV_HITTESTINFO();
			ti.pt_x = x;
			ti.pt_y = y;

			if (SendMessage(this.Handle, // handle to destination control
				0x1111, // message ID
				0, // = 0; not used, must be zero
				ti) != System.IntPtr.Zero)
			{
				if(ti.flags == 4 || ti.flags == 2)
					return GetNodeAt( x,  y);
			}

			return null;
		}
        
		protected override void WndProc(ref Message m) 
		{

			// This branch never calls base.WndProc, so the tree's own handling of this message
			// does not run.
			if(m.Msg == 0x0201) // WM_LBUTTONDOWN
			{
				if(_allowSelection)
				{
					// LParam holds x in the low 16 bits and y in the high 16, and the short cast
					// keeps x signed; for LParam 0x00280010, x is 16 and y is 40.
					SetSelectedItem(GetNodeAtXAndY((short)(int)m.LParam, ((int)m.LParam) >> 16));
					if(_selectedItem != null)
					{
						if(!ExpansionSignClicked)
							_edSvc.CloseDropDown();
					}
				}
				// Cleared on every button-down, so a flag left over from an expansion cannot block
				// the next click.
				this.ExpansionSignClicked = false;
			}
			else base.WndProc (ref m);
		}

	}
}
