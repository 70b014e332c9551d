/*
 * Builds a tree of JSON paths from a report data schema. InitFromSchema adds a "$" root to Fields
 * and walks the schema fields recursively. Each field name is split into segments, and nodes are
 * created or reused with a Path equal to the parent path plus "." plus the segment. Array fields
 * and array-typed fields get a "[*]" child. Initialized and CurrentPath raise PropertyChanged only
 * when their value changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.Collections.ObjectModel;
using System.Text;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal class JsonQueryViewModel : ViewModelBase
	{
		public bool Initialized
		{
			get => _initialized;
			private set
			{
				if (value == _initialized)
					return;
				_initialized = value;
				OnPropertyChanged(nameof(Initialized));
			}
		}

		private bool _initialized;
		/// <summary>
		/// Fields is not cleared, so each call adds another root.
		/// </summary>
		public void InitFromSchema(ISchemaView schema)
		{
			var rootjson = new JsonSchemaItemViewModel
			{
				Name = "$", 
				Path = "$",
				Type = JsonSchemaItemType.Root
			};
			_fields.Add(rootjson);
			CreateTree(rootjson, schema.Fields);
			Initialized = true;
		}

		public string CurrentPath
		{
			get => _currentPath;
			set
			{
				if (value == _currentPath)
					return;
				_currentPath = value;
				OnPropertyChanged(nameof(CurrentPath));
			}
		}

		public ObservableCollection<JsonSchemaItemViewModel> Fields => _fields;

		private string _currentPath;
		
		private readonly ObservableCollection<JsonSchemaItemViewModel> _fields = new ObservableCollection<JsonSchemaItemViewModel>();

		private void CreateTree(JsonSchemaItemViewModel rootNode, IEnumerable<ISchemaField> fields)
		{
			foreach (var field in fields)
			{
				var name = field.Name;
				var names = Utils.SmartSplit(name);
				switch (field)
				{
					// For an array field whose path ends at node "$.items", a child "$.items[*]"
					// is added and the field's inner fields are built under it. No child is added
					// when the last node is already named "[*]".
					case ISchemaArrayField arrayField:
						var node = CreateSubtree(rootNode, names, 0);
						if (node.Name != "[*]")
						{
							var arrNode = new JsonSchemaItemViewModel() { Name = "[*]", Path = node.Path + "[*]" };
							node.AddChild(arrNode);
							node = arrNode;
						}
						CreateTree(node, arrayField.Fields);
						break;
					default:

						// A plain name becomes a new child at once, with no check for an existing
						// node that has the same path.
						if (!name.Contains(".") && !name.Contains("["))
						{
							var n = new JsonSchemaItemViewModel() { Name = name, Path = rootNode.Path + "." + name };
							rootNode.AddChild(n);
							
							if (field.DataType.IsArray)
								n.AddChild(new JsonSchemaItemViewModel() {Name = "[*]", Path = n.Path + "[*]"});
						}
						else
							CreateSubtree(rootNode, names, 0);
						break;
				}
			}
		}

		/// <summary>
		/// Walks the segments from index onward. A node anywhere in the tree with the same full
		/// path is reused; otherwise a new one is attached to the current parent. With root "$" and
		/// segments "a" and "b", it yields "$.a", then "$.a.b", and returns the last one.
		/// </summary>
		private JsonSchemaItemViewModel CreateSubtree(JsonSchemaItemViewModel rootNode, TreeNodeInfo[] path, int index)
		{
			StringBuilder builder = new StringBuilder(rootNode.Path);
			builder = builder.Append(".");
			builder.Append(path[index].Name);
			// Find is lazy, so the search stops at the first match in depth-first order.
			var node = Find(_fields,builder.ToString()).FirstOrDefault(x => true);
			if (node == null)
			{
				node = new JsonSchemaItemViewModel() { Path = builder.ToString(), Name = path[index].Name };
				rootNode.AddChild(node);
			}

			if (index < path.Length - 1)
				return CreateSubtree(node, path, index + 1);
			else
				return node;
		}

		private IEnumerable<JsonSchemaItemViewModel> Find(IReadOnlyCollection<JsonSchemaItemViewModel> jsonSchemaItemViewModels, string path)
		{
			foreach (var item in jsonSchemaItemViewModels)
			{
				if (item.Path == path)
					yield return item;
				if (item.Children != null)
				{
					foreach (var model in Find(item.Children, path))
						yield return model;
				}
			}
		}
	}
	
	internal class JsonSchemaItemViewModel
	{
		public IReadOnlyCollection<JsonSchemaItemViewModel> Children => _children;

		private readonly List<JsonSchemaItemViewModel> _children = new List<JsonSchemaItemViewModel>();
		public void AddChild(JsonSchemaItemViewModel item)
		{
			_children.Add(item);
		}
		public string Name;
		public string Path;
		public JsonSchemaItemType Type;
	}
}
