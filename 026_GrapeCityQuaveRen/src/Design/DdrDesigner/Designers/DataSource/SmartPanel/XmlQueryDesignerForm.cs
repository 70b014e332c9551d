/*
 * A dialog that shows a data schema as a tree and returns the selected node's path as a
 * slash-separated query. `CreateTree` builds the tree from top-level tables. It follows columns of
 * table type into nested tables through a foreign-key lookup keyed by source table and first
 * source column. Double-clicking a node selects it and sets `DialogResult` to OK. The mouse-down
 * flag stops that double click from also expanding or collapsing the node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

using Column = GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.Column;
using ForeignKey = GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.ForeignKey;
using Task = System.Threading.Tasks.Task;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	using Table = GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.Table;
	internal partial class XmlQueryDesignerForm : Form
	{
		DataSchema _schema;
		/// <summary>
		/// True when the latest mouse press was a double or further click; the expand and collapse
		/// handlers read it.
		/// </summary>
		bool _dblClick;
		public XmlQueryDesignerForm(DataSchema schema)
		{
			InitializeComponent();
			_schema = schema;
			var nodes = CreateTree(_schema).ToArray();
			treeView.Nodes.AddRange(nodes);
			treeView.ExpandAll();
		}

		public string Query
		{
			get
			{
				var node = treeView.SelectedNode;
				if (node == null)
				{
					return "";
				}
				// `FullPath` joins node texts with the default `\` separator, which is turned into
				// `/`. For example, column `item` under table `root` gives `root/item`.
				return node.FullPath.Replace("\\", "/");
			}
			set
			{
				// A null value throws here. An unmatched path leaves the current selection
				// unchanged.
				var sp = value.Split(new char[] { '/' });
				var node = SelectNode(treeView.Nodes, sp);
				if (node != null)
				{
					treeView.SelectedNode = node;
				}
			}
		}

		/// <summary>
		/// Walks the path one segment at a time and stops at the first segment with no matching
		/// child, returning the deepest match. For example, `root/x/y` with no `x` under `root`
		/// returns the `root` node. It returns null if the first segment itself does not match.
		/// </summary>
		private static TreeNode SelectNode(TreeNodeCollection nodes, IEnumerable<string> querySplit)
		{
			TreeNode currentNode = null;
			
			foreach (var curText in querySplit)
			{
				var node = nodes.OfType<TreeNode>().FirstOrDefault(n => n.Text == curText);
				if (node == null)
				{
					break;
				}
				currentNode = node;
				nodes = node.Nodes;
			}
			return currentNode;
		}


		private static IEnumerable<TreeNode> CreateTree(DataSchema schema)
		{
			// Table names containing `/` are left out; only tables without one become roots.
			var tables = schema.Tables.Where(t => !t.Name.Name.Contains("/"));
			// `ToDictionary` throws if two foreign keys share a source table and first source
			// column.
			var keyDict = schema.ForeignKeys.ToDictionary(fk =>
				new KeyValuePair<string, string>(fk.Source.Name.Name, fk.SourceColumns.First().Name));

			var ret = new List<TreeNode>();

			foreach (var table in tables)
			{
				var node = new TreeNode(table.Name.Name);
				node.Nodes.AddRange(CreateTree(table, keyDict).ToArray());
				ret.Add(node);
			}
			return ret;
		}

		private static IEnumerable<TreeNode> CreateTree(
			Table table,
			Dictionary<KeyValuePair<string, string>, ForeignKey> keyDict)
		{
			var ret = new List<TreeNode>();

			foreach (var column in table.Columns)
			{
				if (column.DataType == typeof(string))
				{
					// String columns whose names contain `:` are skipped. Columns that are neither
					// string nor table type are not shown at all.
					if (column.Name.Contains(":"))
					{
						continue;
					}
					else
					{ 
						ret.Add(new TreeNode(column.Name));
					}
				}
				else if (column.DataType == typeof(Table))
				{
					var node = new TreeNode(column.Name);
					// A table-typed column must have a matching foreign key, otherwise the lookup
					// throws `KeyNotFoundException`. Its nested table is built recursively.
					var nodes = CreateTree(keyDict[new KeyValuePair<string, string>(table.Name.Name, column.Name)]
						.Destination, keyDict).ToArray();
					node.Nodes.AddRange(nodes);
					ret.Add(node);
				}
			}
			return ret;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			lblSelectedValuePath.Text = Query;
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Node != null)
			{
				treeView.SelectedNode = e.Node;
			}
			// Setting `DialogResult` on a modal form closes it with OK, using the node just
			// selected.
			DialogResult = DialogResult.OK;
		}

		private void treeView_MouseDown(object sender, MouseEventArgs e)
		{
			_dblClick = e.Clicks > 1;
		}

		private void treeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
		{
			if (_dblClick && e.Action == TreeViewAction.Collapse)
			{
				// A double click toggles expansion by default, so the user-driven collapse is
				// cancelled and the tree keeps its shape when a node is picked.
				e.Cancel = true;
			}
		}

		private void treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			if (_dblClick && e.Action == TreeViewAction.Expand)
			{
				e.Cancel = true;
			}
		}
	}
}
