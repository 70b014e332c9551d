/*
 * Registers named data sources for templates and resolves dotted paths such as
 * "Orders.Items.Price" against them. DataSourceManager wraps each registered object in a
 * TemplateSourceBase chosen by its kind, and GetBoundValue splits a template at its first dot to
 * hand the rest to that source. DataBinder wraps a root object as a DataObject2 and walks a path
 * one name at a time through ValueProvider2 instances. It caches every list it meets as
 * DataObject2 children whose BindingPath records (key, row index) pairs, and uses a
 * BindingPathList of such paths to pick the rows that belong together. Results come back as
 * TemplateNode objects: SingleItemNode for one item, ListNodeCollection for a list.
 */
namespace GrapeCity.Documents.Excel
{
	internal class DataSourceManager : IDataSourceRegistry
	{
		public void AddDataSource(string name, object dataSource)
		{
			// A null name is stored under the empty string, so a later null or empty name collides
			// with it.
			if (name == null)
			{
				name = string.Empty;
			}
			// Registering a name twice throws instead of replacing the earlier source; names are
			// compared case-sensitively by the dictionary's default comparer.
			if (this.dataSources.ContainsKey(name))
			{
				throw new System.ArgumentException("The name [" + name + "] has been used.");
			}
			TemplateSourceBase source = null;
            // An object that already derives from TemplateSourceBase is stored as it is, and its
            // Context is left untouched.
            TemplateSourceBase existing = dataSource as TemplateSourceBase;
            if (existing != null)
			{
				source = existing;
			}
			else
			{
				// GetKind maps every object, null included, to one of the four handled kinds;
				// anything that is not a DataSet, DataTable or ITableDataSource becomes Variable
				// and is wrapped by DataSourceAdapter.
				DataSourceKind kind = this.GetKind(dataSource);
				switch (kind)
				{
				case DataSourceKind.DataTable:
					source = new DataTableSource((System.Data.DataTable)dataSource);
					break;
				case DataSourceKind.TableDataSource:
					source = new DataSourceWrapper((ITableDataSource)dataSource);
					break;
				case DataSourceKind.DataSet:
					source = new DataSetTemplateSource((System.Data.DataSet)dataSource);
					break;
				case DataSourceKind.Variable:
					source = new DataSourceAdapter(dataSource);
					break;
				default:
                    throw new System.ArgumentException("Type of 'dataSource' is not handled");
				}
				source.Context = kind;
			}
			this.dataSources.Add(name, source);
		}

		/// <summary>
		/// DataSet and DataTable are tested before the interface, so a DataTable subclass that also
		/// implements ITableDataSource is wrapped as a DataTable.
		/// </summary>
		private DataSourceKind GetKind(object dataSource)
		{
			DataSourceKind result;
			if (dataSource is System.Data.DataSet)
			{
				result = DataSourceKind.DataSet;
			}
			else if (dataSource is System.Data.DataTable)
			{
				result = DataSourceKind.DataTable;
			}
			else if (dataSource is ITableDataSource)
			{
				result = DataSourceKind.TableDataSource;
			}
			else
			{
				result = DataSourceKind.Variable;
			}
			return result;
		}

		/// <summary>
		/// Returns the wrapped TemplateSourceBase, not the object given to AddDataSource. An
		/// unknown name throws ArgumentException rather than returning null, and a null name makes
		/// TryGetValue throw ArgumentNullException.
		/// </summary>
		public object GetDataSource(string name)
		{
			TemplateSourceBase source = null;
			this.dataSources.TryGetValue(name, out source);
			if (source == null)
			{
				throw new System.ArgumentException("Can't find data source named '" + name + "'");
			}
			return source;
		}

		/// <summary>
		/// Builds a new dictionary on each call, so changes to it do not register or remove
		/// anything here; its values are the wrapper sources.
		/// </summary>
		public System.Collections.Generic.IDictionary<string, object> ToDictionary()
		{
			System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
			foreach (System.Collections.Generic.KeyValuePair<string, TemplateSourceBase> current in this.dataSources)
            {
				dictionary.Add(current.Key, current.Value);
			}
			return dictionary;
		}

		/// <summary>
		/// Splits at the first dot only. For example, "Orders.Customer.Name" gives the source name
		/// "Orders" and the path "Customer.Name", while "Orders" alone passes a null path. A
		/// leading dot throws, and a null or blank template returns null without any lookup. The
		/// index is passed through to the source unchanged.
		/// </summary>
		public object GetBoundValue(string template, int index)
		{
			if (!string.IsNullOrWhiteSpace(template))
			{
				string name = null;
				string path = null;
				int dotIndex = template.IndexOf('.');
				if (dotIndex == 0)
				{
					throw new System.ArgumentException("Wrong template: " + template);
				}
				if (dotIndex < 0)
				{
					name = template;
				}
				else
				{
					name = template.Substring(0, dotIndex);
					path = template.Substring(dotIndex + 1);
				}
				object obj = this.GetDataSource(name);
				if (obj != null)
				{
					return ((TemplateSourceBase)obj).GetTemplateValue(path, index);
				}
			}
			return null;
		}

        /// <summary>
        /// Keyed by registration name; holds the wrappers created in AddDataSource.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, TemplateSourceBase> dataSources = new System.Collections.Generic.Dictionary<string, TemplateSourceBase>();
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Adapts a DataTable to ITableDataSource by position, and adds a name lookup for columns that
	/// ignores case.
	/// </summary>
	internal class DataTableSource : TemplateSourceBase, ITableDataSource
	{
		private readonly System.Data.DataTable table;

		/// <summary>
		/// Built once, on the first FindColumnIndex call, from the columns present at that moment;
		/// columns added to the table later are not in it.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, int> columnIndexes;

		public DataTableSource(System.Data.DataTable table)
		{
			this.table = table;
		}

		public int GetColumnCount()
		{
			return this.table.Columns.Count;
		}

		public string GetColumnName(int column)
		{
			return this.table.Columns[column].ColumnName;
		}

		public int GetRowCount()
		{
			return this.table.Rows.Count;
		}

		/// <summary>
		/// Reads by row position, then column position; an empty cell comes back as DBNull.Value,
		/// as DataRow indexers return it.
		/// </summary>
		public object GetValue(int row, int column)
		{
			return this.table.Rows[row][column];
		}

		/// <summary>
		/// Matches case-insensitively by comparing upper-cased names under the current culture. For
		/// example, "orderId" finds the column "OrderID". Returns -1 when no column matches.
		/// </summary>
		internal int FindColumnIndex(string name)
		{
			if (this.columnIndexes == null)
			{
				this.columnIndexes = new System.Collections.Generic.Dictionary<string, int>();
				for (int i = 0; i < this.table.Columns.Count; i++)
				{
					string key = this.table.Columns[i].ColumnName.ToUpper();
					this.columnIndexes.Add(key, i);
				}
			}
			string key2 = name.ToUpper();
			if (this.columnIndexes.ContainsKey(key2))
			{
				return this.columnIndexes[key2];
			}
			return -1;
		}

		public int GetColumnIndex(string name)
		{
			return this.FindColumnIndex(name.ToUpper());
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Lets a caller's ITableDataSource take part as a TemplateSourceBase by forwarding each table
	/// call to it unchanged.
	/// </summary>
	internal class DataSourceWrapper : TemplateSourceBase, ITableDataSource
	{
		private readonly ITableDataSource inner;

		public DataSourceWrapper(ITableDataSource inner)
		{
			this.inner = inner;
		}

		public int GetColumnCount()
		{
			return this.inner.GetColumnCount();
		}

		public int GetColumnIndex(string name)
		{
			return this.inner.GetColumnIndex(name);
		}

		public string GetColumnName(int column)
		{
			return this.inner.GetColumnName(column);
		}

		public int GetRowCount()
		{
			return this.inner.GetRowCount();
		}

		public object GetValue(int row, int column)
		{
			return this.inner.GetValue(row, column);
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Presents a list of tuples as a one-column table whose cells are each tuple's Item1; Item2 is
	/// not read here.
	/// </summary>
	internal class TupleListDataSource : ITableDataSource
	{
		private readonly System.Collections.Generic.List<System.Tuple<object, int>> items;

		public TupleListDataSource(System.Collections.Generic.List<System.Tuple<object, int>> items)
		{
			this.items = items;
		}

		public int GetColumnCount()
		{
			return 1;
		}

		/// <summary>
		/// No column has a name, so every name lookup answers -1 and GetColumnName answers null.
		/// </summary>
		public int GetColumnIndex(string name)
		{
			return -1;
		}

		public string GetColumnName(int column)
		{
			return null;
		}

		public int GetRowCount()
		{
			return this.items.Count;
		}

		public object GetValue(int row, int column)
		{
			// The column argument is ignored because there is only one column; the row must be a
			// valid list position.
			return this.items[row].Item1;
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Reads values out of parsed JSON made of JsonObject nodes and lists, either by a dotted path
	/// or as a table of rows.
	/// </summary>
	internal class JsonValueResolver : TemplateSourceBase
	{
		private readonly Newtonsoft.Json.Linq.JObject jsonObject;

        /// <summary>
        /// The object that GetTemplateValue starts walking from.
        /// </summary>
        private readonly object root;

		public JsonValueResolver(Newtonsoft.Json.Linq.JObject jsonObject)
		{
			this.jsonObject = jsonObject;
		}

		public JsonValueResolver(object root)
		{
			this.root = root;
		}

		/// <summary>
		/// Splits the path at dots and walks from root. When the current value is a list and index
		/// is negative, a part that parses as an in-range integer picks that element and consumes
		/// the part. Otherwise the first list met yields element index (clamped to 0), and later
		/// lists yield element 0. For example, with index 2 and "orders.total", root.orders is a
		/// list, so element 2 is taken and its "total" returned.
		/// </summary>
		public override object GetTemplateValue(string path, int index)
		{
			string[] parts = path.Split(new char[]
			{
				'.'
			});
			if (parts.Length == 0)
			{
				return null;
			}
			object current = this.root;
			bool descended = false;
			for (int i = 0; i < parts.Length; i++)
			{
				string part = parts[i];
				System.Collections.IList list = current as System.Collections.IList;
				if (list != null)
				{
					int position;
					// The regex test alone also accepts parts such as "a1", so int.TryParse is
					// what decides that the part is a position.
					if (index < 0 && System.Text.RegularExpressions.Regex.IsMatch(part, "\\d+") && int.TryParse(part, out position) && position >= 0 && position < list.Count)
					{
						current = list[position];
						continue;
					}
					current = ((descended ? list[0] : list[System.Math.Max(index, 0)]));
					descended = true;
				}
				// Only the last part is read from a JsonObject; if the final value is not a
				// JsonObject, the loop ends and null is returned.
				if (i == parts.Length - 1)
				{
					JsonObject node = current as JsonObject;
					if (node != null)
					{
						return node.GetValue(part);
					}
				}
				else if (current != null)
				{
					// A middle value that is neither a list nor a JsonObject makes this cast throw
					// InvalidCastException; a null middle value is carried on and ends as null.
					current = ((JsonObject)current).GetValue(part);
				}
			}
			return null;
		}

		/// <summary>
		/// Gives one row per list element and one column per path. Anything that is not an IList
		/// yields null rather than an empty table.
		/// </summary>
		public object[,] FillTable(object items, string[][] paths)
		{
			object[,] table = null;
			System.Collections.IList list = items as System.Collections.IList;
			if (list != null)
			{
				table = new object[list.Count, paths.Length];
				for (int i = 0; i < list.Count; i++)
				{
                    this.FillRow(list[i], paths, table, i);
				}
			}
			return table;
		}

		/// <summary>
		/// An item that is not a JsonObject leaves its row as nulls, since the array starts filled
		/// with null.
		/// </summary>
		public void FillRow(object item, string[][] paths, object[,] table, int row)
		{
			JsonObject node = item as JsonObject;
			if (node != null)
			{
				for (int i = 0; i < paths.Length; i++)
				{
                    table[row, i] = this.ResolveRowValue(node, paths[i]);
				}
			}
		}

		/// <summary>
		/// Follows the path one name at a time. Before each step, nested lists are collapsed to
		/// their first element, so an empty list throws ArgumentOutOfRangeException. An empty name,
		/// or a scalar reached before the path ends, yields null.
		/// </summary>
		public object ResolveRowValue(object item, string[] path)
		{
			if (path == null || path.Length == 0)
			{
				return null;
			}
			object current = item;
			for (int i = 0; i < path.Length; i++)
			{
				if (string.IsNullOrEmpty(path[i]) || !(current is JsonObject || current is System.Collections.IList))
				{
					return null;
				}
				while (current is System.Collections.IList)
				{
					current = ((System.Collections.IList)current)[0];
				}
				if (!(current is JsonObject))
				{
					return null;
				}
                current = ((JsonObject)current).GetValue(path[i]);
			}
			return this.ToPlainValue(current);
		}

		/// <summary>
		/// Converts lists recursively to object arrays and turns any JsonObject into null. For
		/// example, [1, {a:2}, [3]] becomes {1, null, {3}}.
		/// </summary>
		public object ToPlainValue(object value)
		{
			System.Collections.IList list = value as System.Collections.IList;
			if (list != null)
			{
				object[] array = new object[list.Count];
				for (int i = 0; i < list.Count; i++)
				{
                    array[i] = this.ToPlainValue(list[i]);
				}
				return array;
			}
			if (value is JsonObject)
			{
				return null;
			}
			return value;
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Holds one bound value together with its runtime type, plus the bindings and child index
	/// pairs that callers attach.
	/// </summary>
	internal class ContextNode
	{
		private object value;

		private System.Type valueType;

		private NodeBindings provider;

		private System.Collections.Generic.List<KeyCountPair> children;

		public object Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
				// The type is cleared together with the value, so ValueType never describes an
				// earlier value.
				if (value == null)
				{
					this.valueType = null;
					return;
				}
				this.valueType = value.GetType();
			}
		}

		public System.Type ValueType
		{
			get
			{
				return this.valueType;
			}
		}

		public NodeBindings Provider
		{
			get
			{
				return this.provider;
			}
			set
			{
				this.provider = value;
			}
		}

		public System.Collections.Generic.List<KeyCountPair> Children
		{
			get
			{
				return this.children;
			}
			set
			{
				this.children = value;
			}
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Answers name lookups for one ContextNode. Children registered by name come first, then
	/// children registered by integer index, and then a live read from the node's value.
	/// </summary>
	internal class NodeBindings
	{
		private readonly ContextNode node;

		/// <summary>
		/// Both child maps are created on first add; the Has properties check the fields directly
		/// so that lookups do not allocate empty maps.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, object> namedChildren;

		private System.Collections.Generic.Dictionary<int, object> indexedChildren;

		public NodeBindings(ContextNode node)
		{
			this.node = node;
		}

		/// <summary>
		/// Objects implementing IColumnNameProvider answer by name themselves; others go through
		/// LateBinder. An enumerable that is neither a list nor a string is copied into a
		/// List&lt;object&gt; so callers can count and index it. Nothing is cached, so each call
		/// reads again.
		/// </summary>
		private object ResolveMember(object target, System.Type targetType, string name)
		{
			object obj = null;
			IColumnNameProvider provider = target as IColumnNameProvider;
			if (provider != null)
			{
				obj = provider.GetValue(name);
			}
			else
			{
				obj = LateBinder.GetMemberValue(target, targetType, name);
			}
			if (obj is System.Collections.IEnumerable && !(obj is System.Collections.IList) && !(obj is string))
			{
				System.Collections.Generic.List<object> list = new System.Collections.Generic.List<object>();
				foreach (object current in (obj as System.Collections.IEnumerable))
				{
					list.Add(current);
				}
				obj = list;
			}
			return obj;
		}

		private System.Collections.Generic.Dictionary<string, object> NamedChildren
		{
			get
			{
				if (this.namedChildren == null)
				{
					this.namedChildren = new System.Collections.Generic.Dictionary<string, object>();
				}
				return this.namedChildren;
			}
		}

		private bool HasNamedChildren
		{
			get
			{
				return this.namedChildren != null;
			}
		}

		private System.Collections.Generic.Dictionary<int, object> IndexedChildren
		{
			get
			{
				if (this.indexedChildren == null)
				{
					this.indexedChildren = new System.Collections.Generic.Dictionary<int, object>();
				}
				return this.indexedChildren;
			}
		}

		private bool HasIndexedChildren
		{
			get
			{
				return this.indexedChildren != null;
			}
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException when the index is already registered.
		/// </summary>
		public void AddIndexedChild(int index, ContextNode child)
		{
			this.IndexedChildren.Add(index, child);
		}

		public void AddNamedChild(string name, ContextNode child)
		{
			this.NamedChildren.Add(name, child);
		}

		/// <summary>
		/// Shares one map with AddNamedChild, so a name holds either a single child or a list, and
		/// adding both throws.
		/// </summary>
		public void AddNamedList(string name, System.Collections.Generic.List<ContextNode> children)
		{
			this.NamedChildren.Add(name, children);
		}

		/// <summary>
		/// For the key "2", a child named "2" wins over the child at index 2, and only when both
		/// are missing is the value's member "2" read.
		/// </summary>
		public object this[string index]
		{
			get
			{
				object target = this.node.Value;
				System.Type targetType = this.node.ValueType;
				object result;
				if (this.HasNamedChildren && this.NamedChildren.TryGetValue(index, out result))
				{
					return result;
				}
				int key;
				if (this.HasIndexedChildren && int.TryParse(index, out key) && this.IndexedChildren.TryGetValue(key, out result))
				{
					return result;
				}
				return this.ResolveMember(target, targetType, index);
			}
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// A read-only IList view over a table's rows, so the binder can index, count and enumerate
	/// DataRow objects like any list. Mutation and search members throw NotSupportedException, so
	/// code that calls Contains or IndexOf on this view fails.
	/// </summary>
	internal class DataRowList : global::System.Collections.IList, global::System.Collections.ICollection, global::System.Collections.IEnumerable
	{
		private readonly System.Data.DataRowCollection rows;

		public object this[int index]
		{
			get
			{
				return this.rows[index];
			}
			set
			{
				throw new System.NotSupportedException();
			}
		}

		public int Count
		{
			get
			{
				return this.rows.Count;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return this.rows.IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get
			{
				return this.rows.SyncRoot;
			}
		}

		public bool IsFixedSize
		{
			get
			{
				return true;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		public DataRowList(System.Data.DataRowCollection rows)
		{
			this.rows = rows;
		}

		public int Add(object value)
		{
			throw new System.NotSupportedException();
		}

		public void Clear()
		{
			throw new System.NotSupportedException();
		}

		public bool Contains(object value)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Delegates to the row collection, so the array receives DataRow objects.
		/// </summary>
		public void CopyTo(System.Array array, int index)
		{
			((System.Collections.ICollection)this.rows).CopyTo(array, index);
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return ((System.Collections.IEnumerable)this.rows).GetEnumerator();
		}

		public int IndexOf(object value)
		{
			throw new System.NotSupportedException();
		}

		public void Insert(int index, object value)
		{
			throw new System.NotSupportedException();
		}

		public void Remove(object value)
		{
			throw new System.NotSupportedException();
		}

		public void RemoveAt(int index)
		{
			throw new System.NotSupportedException();
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// A sheet data source that hands over its data on demand (Worksheet.DataSource stores what
	/// GetData returns).
	/// </summary>
	internal interface IDataProvider
	{
		object GetData();
	}

	/// <summary>
	/// Keeps raw JSON text and parses it only when GetData is called through IDataProvider, giving
	/// a fresh parse result on every call.
	/// </summary>
	public class JsonDataSource : IDataProvider
	{
		private string jsonText;

		public JsonDataSource(string jsonText)
		{
			this.jsonText = jsonText;
		}

		object IDataProvider.GetData()
		{
			// The text is encoded as UTF-8 because JsonParser.Parse takes bytes; null text makes
			// GetBytes throw ArgumentNullException.
			byte[] buffer = System.Text.Encoding.UTF8.GetBytes(this.jsonText);
			return JsonParser.Parse(buffer);
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Wraps one value met while binding. DataBinder attaches a lazily created ValueProvider, which
	/// also caches child wrappers, and a BindingPath that records the row indexes leading to this
	/// value.
	/// </summary>
	internal abstract class DataObject2
	{
		public abstract object Value
		{
			get;
		}

		public abstract ValueProvider2 CreateValueProvider();

		public static DataObject2 FromTable(System.Data.DataTable table)
		{
			return new DataTableSource2(table);
		}

		public static DataObject2 FromDataSet(System.Data.DataSet dataSet)
		{
			return new DataSetSource(dataSet);
		}

		public static DataObject2 FromRow(System.Data.DataRow row)
		{
			return new DataRowSource(row);
		}

		public static DataObject2 FromObject(object value)
		{
			return new ObjectSource(value);
		}

		/// <summary>
		/// Checks DataSet, then DataTable, then DataRow, in that order; everything else, null
		/// included, becomes an ObjectSource.
		/// </summary>
		public static DataObject2 Create(object value)
		{
			if (value is System.Data.DataSet)
			{
				return DataObject2.FromDataSet((System.Data.DataSet)value);
			}
			if (value is System.Data.DataTable)
			{
				return DataObject2.FromTable((System.Data.DataTable)value);
			}
			if (value is System.Data.DataRow)
			{
				return DataObject2.FromRow((System.Data.DataRow)value);
			}
			return DataObject2.FromObject(value);
		}

        /// <summary>
        /// Set on first use by DataBinder and kept, so later lookups on the same wrapper reuse the
        /// children cached inside it.
        /// </summary>
        private ValueProvider2 valueProvider;
        /// <summary>
        /// The (key, row index) trail from the root to this value; null until a binder assigns it.
        /// </summary>
        private BindingPath path;

		public ValueProvider2 ValueProvider
		{
			get
            {
                return this.valueProvider;
			}
			set
            {
                this.valueProvider = value;
            }
		}

		public BindingPath Path
		{
			get
			{
				return this.path;
			}
			set
			{
				this.path = value;
			}
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Base for name lookups: the indexer first returns a child cached under the name, either a
	/// DataObject2 or a List&lt;DataObject2&gt;, and otherwise calls ReadValue on the underlying
	/// data.
	/// </summary>
	internal abstract class ValueProvider2
	{
        private System.Collections.Generic.Dictionary<string, object> children;

        protected abstract object ReadValue(string name);

		private System.Collections.Generic.Dictionary<string, object> Children
		{
			get
			{
				if (this.children == null)
				{
					this.children = new System.Collections.Generic.Dictionary<string, object>();
				}
				return this.children;
			}
		}

		private bool HasChildren
		{
			get
            {
                return this.children != null;
			}
		}

		/// <summary>
		/// Dictionary.Add throws if the name is already cached. ResolveNested only adds after the
		/// indexer missed that name, so repeated binding does not add twice.
		/// </summary>
		public void AddChild(string name, DataObject2 child)
		{
			this.Children.Add(name, child);
		}

		public void AddChildList(string name, System.Collections.Generic.List<DataObject2> children)
		{
			this.Children.Add(name, children);
		}

		public object this[string index]
		{
			get
			{
				object result;
				if (this.HasChildren && this.Children.TryGetValue(index, out result))
				{
					return result;
				}
				return this.ReadValue(index);
			}
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Ordered (key, row index) pairs. The first pair is held on its own, and the list is created
	/// only when a second pair arrives; once it exists, items[0] is always the same pair as first.
	/// </summary>
	internal class BindingPath :
		System.Collections.Generic.IEnumerable<KeyCountPair>,
		System.Collections.IEnumerable
	{
		private KeyCountPair first;
        private System.Collections.Generic.List<KeyCountPair> items;
        private BindingPath.SingleItemEnumerator singleEnumerator;

		/// <summary>
		/// Index 0 is answered from first, even on an empty path, where it gives null; any other
		/// index reads items, which exists only once the path holds two or more pairs.
		/// </summary>
		public KeyCountPair this[int index]
		{
			get
			{
				if (index == 0)
                {
                    return this.first;
				}
				return this.items[index];
			}
		}

        private static readonly System.Collections.Generic.IEnumerator<KeyCountPair> emptyEnumerator = new BindingPath.EmptyEnumerator();

		public BindingPath()
		{
		}

		/// <summary>
		/// Copies the pair list, so adding to the copy leaves the original unchanged; the pair
		/// objects themselves are shared.
		/// </summary>
		public BindingPath(BindingPath other)
		{
			this.first = other.first;
			if (other.items != null)
			{
				this.items = new System.Collections.Generic.List<KeyCountPair>();
				this.items.AddRange(other.items);
			}
		}

		public void Add(KeyCountPair item)
		{
			if (this.first == null)
			{
                this.first = item;
				return;
			}
			this.EnsureList();
			this.items.Add(item);
		}

        /// <summary>
        /// Seeds the new list with first to keep the invariant that items[0] is first.
        /// </summary>
        private void EnsureList()
		{
			if (this.items == null)
			{
				this.items = new System.Collections.Generic.List<KeyCountPair>();
                this.items.Add(this.first);
			}
		}

		/// <summary>
		/// A one-pair path hands out one cached enumerator, reset on each call, so the same
		/// one-pair path must not be enumerated twice at the same time.
		/// </summary>
		public System.Collections.Generic.IEnumerator<KeyCountPair> GetEnumerator()
		{
            if (this.items != null)
            {
                return this.items.GetEnumerator();
            }
            if (this.first != null)
            {
                if (this.singleEnumerator == null)
                {
                    this.singleEnumerator = new BindingPath.SingleItemEnumerator(this.first);
                }
                else
                {
                    this.singleEnumerator.Reset();
                }
                return this.singleEnumerator;
            }
            return BindingPath.emptyEnumerator;
        }

		public void AddAll(BindingPath other)
		{
			foreach (KeyCountPair current in other)
			{
				this.Add(current);
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// 0 when empty, 1 while only first is set, otherwise the size of the list, which already
		/// includes first.
		/// </summary>
		public int Count
		{
			get
			{
				if (this.first == null)
				{
					return 0;
				}
				if (this.items == null)
				{
					return 1;
				}
				return this.items.Count;
			}
		}

        /// <summary>
        /// Yields its item once per Reset; Current returns the item even before MoveNext.
        /// </summary>
        private class SingleItemEnumerator : System.Collections.Generic.IEnumerator<KeyCountPair>, System.IDisposable, System.Collections.IEnumerator
        {
            private readonly KeyCountPair item;

            private bool moved;

            public KeyCountPair Current
            {
                get
                {
                    return this.item;
                }
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return this.item;
                }
            }

            public void Dispose() { }

            public SingleItemEnumerator(KeyCountPair item)
            {
                this.item = item;
            }

            public bool MoveNext()
            {
                if (this.moved)
                {
                    return false;
                }
                this.moved = true;
                return true;
            }

            public void Reset()
            {
                this.moved = false;
            }
        }

        /// <summary>
        /// Stateless and shared through a static field by every empty path.
        /// </summary>
        private class EmptyEnumerator : System.Collections.Generic.IEnumerator<KeyCountPair>, System.IDisposable, System.Collections.IEnumerator
        {
            public KeyCountPair Current
            {
                get
                {
                    return null;
                }
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return null;
                }
            }

            public void Dispose() { }

            public bool MoveNext()
            {
                return false;
            }

            public void Reset() { }
        }
    }
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// A list of BindingPaths, each describing one combination of row indexes that a template range
	/// was expanded over.
	/// </summary>
	internal class BindingPathList :
		System.Collections.Generic.IEnumerable<BindingPath>, 
		System.Collections.IEnumerable
	{
		private System.Collections.Generic.List<BindingPath> paths;

		/// <summary>
		/// A shared instance returned for an empty list, so callers must not add to the result of
		/// FindIndexes.
		/// </summary>
		private static readonly System.Collections.Generic.List<int> emptyIndexes = new System.Collections.Generic.List<int>();

		private static readonly System.Collections.Generic.IEnumerator<BindingPath> emptyEnumerator = new BindingPathList.EmptyPathEnumerator();

		private void EnsureList()
		{
			if (this.paths == null)
			{
				this.paths = new System.Collections.Generic.List<BindingPath>();
			}
		}

		public BindingPath this[int index]
		{
			get
			{
				if (this.paths == null)
				{
					throw new System.ArgumentOutOfRangeException("index");
				}
				return this.paths[index];
			}
		}

		public int Count
		{
			get
			{
				if (this.paths == null)
				{
					return 0;
				}
				return this.paths.Count;
			}
		}

		/// <summary>
		/// Each path is copied through BindingPath's copy constructor, so adding pairs to a cloned
		/// path does not alter this list's paths.
		/// </summary>
		public BindingPathList Clone()
		{
			BindingPathList clone = new BindingPathList();
			if (this.Count > 0)
			{
				clone.EnsureList();
				foreach (BindingPath current in this.paths)
				{
					BindingPath item = new BindingPath(current);
					clone.paths.Add(item);
				}
			}
			return clone;
		}

		/// <summary>
		/// For each path, takes the row index of the first pair whose key equals key exactly; paths
		/// without that key add nothing. For example, with paths [(Orders,0),(Orders.Items,2)] and
		/// [(Orders,1)], "Orders" gives [0,1] and "Orders.Items" gives [2].
		/// </summary>
		public System.Collections.Generic.List<int> FindIndexes(string key)
		{
			if (this.Count == 0)
			{
                return BindingPathList.emptyIndexes;
			}
			System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
			foreach (BindingPath current in this.paths)
			{
				int index = -1;
				foreach (KeyCountPair pair in current)
				{
					if (pair.Key == key)
					{
						index = pair.Count;
						break;
					}
				}
				if (index >= 0)
				{
					list.Add(index);
				}
			}
			return list;
		}

		/// <summary>
		/// Returns a new list holding the first path found that agrees with item.Path on every key
		/// they share, or null. For example, with sorted paths [(O,0)], [(O,1)], [(O,2)] and an
		/// item path [(O,2)], the middle path differs, 2 &gt; 1 moves low to 2, and the next probe
		/// matches.
		/// </summary>
		public BindingPathList FindMatch(DataObject2 item, int start)
		{
			BindingPathList result = null;
			if (this.paths == null)
			{
				return result;
			}
			int low = start;
			int high = this.paths.Count - 1;
			while (low <= high)
			{
				// Binary search over paths from start; it only narrows correctly if paths are
				// sorted by their row indexes, pair by pair.
				int middle = (low + high) / 2;
				BindingPath candidate = this.paths[middle];
				BindingPath longer = item.Path;
				BindingPath shorter = candidate;
				if (longer.Count < shorter.Count)
				{
					BindingPath swap = longer;
					longer = shorter;
					shorter = swap;
				}
				bool matched = true;
				foreach (KeyCountPair current in shorter)
				{
					// A key from the shorter path that is missing in the longer one counts as a
					// mismatch, like a differing row index.
					int found = -1;
					foreach (KeyCountPair other in longer)
					{
						if (other.Key == current.Key)
						{
							found = other.Count;
							break;
						}
					}
					if (found < 0 || found != current.Count)
					{
						matched = false;
						break;
					}
				}
				if (matched)
				{
					if (result == null)
					{
						result = new BindingPathList();
					}
					result.Add(candidate);
					break;
				}
				// With an empty path on either side there is no index to steer by, so the search
				// ends.
				if (item.Path.Count <= 0 || candidate.Count <= 0)
				{
					break;
				}
				bool moved = false;
				int length = System.Math.Min(item.Path.Count, candidate.Count);
				for (int i = 0; i < length; i++)
				{
					// Pairs are compared in order, so the first differing row index steers the
					// search.
					int itemIndex = item.Path[i].Count;
					int candidateIndex = candidate[i].Count;
					if (itemIndex < candidateIndex)
					{
						high = middle - 1;
						moved = true;
						break;
					}
					if (itemIndex > candidateIndex)
					{
						low = middle + 1;
						moved = true;
						break;
					}
				}
				// Equal indexes on every shared pair with no match means neither half can be ruled
				// out, so the search stops rather than loop forever.
				if (!moved)
				{
					break;
				}
			}
			return result;
		}

		public void Add(BindingPath cInfo_search)
		{
			this.EnsureList();
            this.paths.Add(cInfo_search);
		}

		public System.Collections.Generic.IEnumerator<BindingPath> GetEnumerator()
		{
			if (this.paths == null)
			{
				return BindingPathList.emptyEnumerator;
			}
			return this.paths.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

        private class EmptyPathEnumerator : System.Collections.Generic.IEnumerator<BindingPath>, System.IDisposable, System.Collections.IEnumerator
        {
            public BindingPath Current
            {
                get
                {
                    return null;
                }
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return null;
                }
            }

            public void Dispose() { }

            public bool MoveNext()
            {
                return false;
            }

            public void Reset() { }
        }
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// The result of resolving a path: either one value with its BindingPath, or a collection whose
	/// elements are themselves nodes.
	/// </summary>
	internal abstract class TemplateNode
	{
		public abstract bool IsCollection
		{
			get;
		}

		public abstract int Count
		{
			get;
		}

		public abstract object Value
		{
			get;
		}

		public abstract TemplateNode this[int index]
		{
			get;
		}

		public abstract BindingPath Path
		{
			get;
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Reads a column of one DataRow by name; an unknown column makes the DataRow indexer throw
	/// ArgumentException, and an empty cell gives DBNull.Value.
	/// </summary>
	internal class RowValueProvider : ValueProvider2
	{
		private readonly System.Data.DataRow row;

		public RowValueProvider(System.Data.DataRow row)
		{
			this.row = row;
		}

		protected override object ReadValue(string name)
        {
            return this.row[name];
        }
	}
}
namespace GrapeCity.Documents.Excel
{
	internal class DataRowSource : DataObject2
	{
		private readonly System.Data.DataRow row;

		public DataRowSource(System.Data.DataRow row)
		{
			this.row = row;
		}

		public override object Value
		{
			get
			{
				return this.row;
			}
		}

		public override ValueProvider2 CreateValueProvider()
		{
			return new RowValueProvider(this.row);
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Presents one DataObject2 as a node that also behaves as a one-element collection, returning
	/// itself at index 0.
	/// </summary>
	internal class SingleItemNode : TemplateNode
	{
		private readonly DataObject2 source;

		public override TemplateNode this[int index]
		{
			get
			{
				if (index == 0)
				{
					return this;
				}
				throw new System.ArgumentOutOfRangeException("index");
			}
		}

		public override bool IsCollection
		{
			get
			{
				return false;
			}
		}

		public override int Count
		{
			get
			{
				return 1;
			}
		}

		public override object Value
		{
			get
			{
				return this.source.Value;
			}
		}

		public override BindingPath Path
		{
			get
			{
				return this.source.Path;
			}
		}

		public SingleItemNode(DataObject2 source)
		{
			this.source = source;
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Resolves a name to the DataSet table with that name. A missing table gives null, which
	/// ResolveNested wraps as an ObjectSource with a null value, and the next step of the path then
	/// returns null.
	/// </summary>
	internal class DataSetValueProvider : ValueProvider2
	{
		private readonly System.Data.DataTableCollection tables;

		public DataSetValueProvider(System.Data.DataSet dataSet)
		{
			this.tables = dataSet.Tables;
		}

		protected override object ReadValue(string name)
		{
			return this.tables[name];
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	internal class DataSetSource : DataObject2
	{
		private readonly System.Data.DataSet dataSet;

		public DataSetSource(System.Data.DataSet dataSet)
		{
			this.dataSet = dataSet;
		}

		public override object Value
		{
			get
			{
				return this.dataSet;
			}
		}

		public override ValueProvider2 CreateValueProvider()
		{
			return new DataSetValueProvider(this.dataSet);
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Resolves dotted paths against one root DataObject2 and builds TemplateNodes from the
	/// results. It also filters rows into a new binder.
	/// </summary>
	internal class DataBinder
	{
		private readonly DataObject2 source;

		/// <summary>
		/// The root list wrapped as DataObject2 rows, each with the path [(root name, position)];
		/// it is built on the first Resolve and reused after that.
		/// </summary>
		private System.Collections.Generic.List<DataObject2> items;

		protected DataBinder(DataObject2 source)
		{
			this.source = source;
		}

		public static DataBinder FromTable(System.Data.DataTable table)
		{
			return new DataBinder(DataObject2.FromTable(table));
        }

		public static DataBinder FromDataSet(System.Data.DataSet dataSet)
		{
			return new DataBinder(DataObject2.FromDataSet(dataSet));
		}

		/// <summary>
		/// A DataTable passed here becomes an ObjectSource rather than a DataTableSource2; Resolve
		/// still sees it as its row list through Normalize.
		/// </summary>
		public static DataBinder FromObject(object value)
		{
			DataObject2 dataObject;
			if (value is System.Data.DataRow)
			{
				dataObject = DataObject2.FromRow((System.Data.DataRow)value);
			}
			else if (value is System.Data.DataSet)
			{
				dataObject = DataObject2.FromDataSet((System.Data.DataSet)value);
			}
			else
			{
				dataObject = DataObject2.FromObject(value);
			}
			return new DataBinder(dataObject);
		}

		public TemplateNode GetNode(string path, BindingPathList paths)
		{
			return DataBinder.ToNode(this.Resolve(path, paths));
		}

		/// <summary>
		/// Null stays null, a single wrapper becomes a SingleItemNode, and a list becomes a
		/// ListNodeCollection. Any other value throws; primitives are never seen here because
		/// ResolveNested wraps them first.
		/// </summary>
		public static TemplateNode ToNode(object value)
		{
			if (value == null)
			{
				return null;
			}
			if (value is DataObject2)
			{
				return new SingleItemNode((DataObject2)value);
			}
			if (value is System.Collections.IList)
			{
				return new ListNodeCollection((System.Collections.IList)value);
            }
            throw new System.ArgumentException("Template internal error: Unexpected typeof(retval) DataTableSetSource.GetData : " + value.GetType().FullName);
        }

		/// <summary>
		/// The first name is never read from the source: it labels the root, and it becomes the key
		/// of the root rows' path pairs. For a list root and the path "Orders.Amount", each row i
		/// gets [(Orders,i)], rows are chosen by the indexes recorded under "Orders", and "Amount"
		/// is then resolved on each chosen row.
		/// </summary>
		private object Resolve(string path, BindingPathList paths)
		{
			if (string.IsNullOrWhiteSpace(path) || paths == null)
			{
				return null;
			}

            string[] names = PathCache.GetDotSplit(path);
			string rootName = names[0];
			object result = this.source;

			System.Collections.Generic.List<DataObject2> list;
			object obj = this.source.Value;
			obj = DataBinder.Normalize(obj);
			if (obj is System.Collections.IList)
			{
				System.Collections.Generic.List<int> indexes;

                // A set ValueProvider marks the rows as already built, so later calls reuse items,
                // and changes to the underlying list after the first call are not seen.
                if (this.source.ValueProvider != null)
				{
					list = this.items;
					if (list == null)
					{
						return null;
					}
				}
				else
				{
					this.source.ValueProvider = this.source.CreateValueProvider();
					System.Collections.IList rows = (System.Collections.IList)obj;
					// An empty table or list yields null. The value provider is already set at
					// this point, so the next call takes the cached branch, finds items still
					// null and yields null too.
					if (rows.Count == 0)
					{
						return null;
					}
					this.items = new System.Collections.Generic.List<DataObject2>();
					for (int i = 0; i < rows.Count; i++)
					{
						DataObject2 item = DataObject2.Create(rows[i]);
						item.Path = new BindingPath();
						item.Path.Add(new KeyCountPair(rootName, i));
						this.items.Add(item);
					}
					list = this.items;
                }
				// One index selects a single row; several select those rows in path order; none
				// keeps every row. An index past the end makes the list indexer throw
				// ArgumentOutOfRangeException.
				indexes = paths.FindIndexes(rootName);
				if (indexes.Count == 1)
				{
					result = list[indexes[0]];
                }
				else if (indexes.Count > 1)
				{
                    System.Collections.Generic.List<object> selected = new System.Collections.Generic.List<object>();
					for (int j = 0; j < indexes.Count; j++)
					{
                        selected.Add(list[indexes[j]]);
					}
					result = selected;
				}
				else
				{
					result = list;
				}
			}

			if (names.Length == 1)
			{
				return result;
			}

            string[] rest = new string[names.Length - 1];
			System.Array.Copy(names, 1, rest, 0, rest.Length);
			return this.ResolveNested(result, rootName, rest, paths);
		}

		/// <summary>
		/// Wraps a value that is not a list, copying the parent's path without adding a pair,
		/// because no row position is involved. Only wrappers whose value has TypeCode.Object are
		/// cached on the parent's provider, so strings, numbers, DBNull and null are wrapped anew
		/// on each read. The parent's ValueProvider must already exist; ResolveNested creates it
		/// before calling here.
		/// </summary>
		private object WrapValue(object value, DataObject2 parent, string name)
		{
			DataObject2 wrapped = DataObject2.Create(value);
			if (parent.Path != null)
			{
				wrapped.Path = new BindingPath(parent.Path);
			}
			if (!this.IsPrimitive(value))
			{
				parent.ValueProvider.AddChild(name, wrapped);
			}
			value = wrapped;
			return value;
		}

		/// <summary>
		/// A DataTable becomes its read-only row view; any other enumerable that is neither a list
		/// nor a string is copied into a list, and OfType drops its null elements on the way.
		/// </summary>
		private static object Normalize(object value)
		{
			if (value is System.Data.DataTable)
			{
				return new DataRowList(((System.Data.DataTable)value).Rows);
			}
			if (value is System.Collections.IEnumerable && !(value is System.Collections.IList) && !(value is string))
			{
				return System.Linq.Enumerable.ToList<object>(System.Linq.Enumerable.OfType<object>((System.Collections.IEnumerable)value));
			}
			return value;
		}

		/// <summary>
		/// Takes one name per call. Any enumerable other than a string is fanned out element by
		/// element through ResolveEach; anything else must be a DataObject2, or the cast throws. A
		/// wrapper whose value is null ends the walk with null.
		/// </summary>
		private object ResolveNested(object current, string prefix, string[] names, BindingPathList paths)
		{
			if (current is System.Collections.IEnumerable && !(current is string))
			{
				return this.ResolveEach(current, prefix, names, paths);
			}
			DataObject2 item = (DataObject2)current;
			if (item.Value == null)
			{
				return null;
			}
			if (item.ValueProvider == null)
			{
				item.ValueProvider = item.CreateValueProvider();
			}

            string name = names[0];

            object value = item.ValueProvider[name];

            value = DataBinder.Normalize(value);

			// The dotted path so far, for example "Orders" plus "Items" gives "Orders.Items"; row
			// indexes are recorded and looked up under this key.
			string key = prefix + "." + name;

			// A byte array is an IList but is kept as one value and wrapped, so binary data is not
			// split into elements.
			if (!(value is byte[]) && value is System.Collections.IList)
			{
                System.Collections.IList list = (System.Collections.IList)value;
                if (list.Count == 0)
                {
                    return null;
                }
                // A first element that is already a DataObject2 means the list came from this
                // provider's cache. Otherwise each element is wrapped once, given the parent path
                // plus (key, position) and cached. For example, the third element of "Items" under
                // [(Orders,1)] gets [(Orders,1),(Orders.Items,2)].
                if (!(list[0] is DataObject2))
                {
                    System.Collections.Generic.List<DataObject2> wrapped = new System.Collections.Generic.List<DataObject2>();
                    for (int j = 0; j < list.Count; j++)
                    {
                        DataObject2 child = DataObject2.Create(list[j]);
                        if (item.Path != null)
                        {
                            child.Path = new BindingPath(item.Path);
                        }
                        else
                        {
                            child.Path = new BindingPath();
                        }
                        child.Path.Add(new KeyCountPair(key, j));
                        wrapped.Add(child);
                    }
                    item.ValueProvider.AddChildList(name, wrapped);
                    list = wrapped;
                    value = wrapped;
                }

                // Picks elements by the indexes recorded under key, as Resolve does for the root;
                // with none recorded, the whole list is kept.
                if (paths != null)
                {
                    System.Collections.Generic.List<int> indexes = paths.FindIndexes(key);
                    if (indexes.Count == 1)
                    {
                        value = list[indexes[0]];
                    }
                    else if (indexes.Count > 1)
                    {
                        System.Collections.Generic.List<object> selected = new System.Collections.Generic.List<object>();
                        for (int k = 0; k < indexes.Count; k++)
                        {
                            selected.Add(list[indexes[k]]);
                        }
                        value = selected;
                    }
                }
            }
            else if (!(value is DataObject2))
            {
                value = this.WrapValue(value, item, name);
            }

			if (names.Length == 1)
			{
				return value;
			}

			if (names.Length > 1)
			{
				string[] rest = new string[names.Length - 1];
				System.Array.Copy(names, 1, rest, 0, rest.Length);
				return this.ResolveNested(value, key, rest, paths);
			}

			return null;
		}

		private bool IsPrimitive(object value)
		{
			return System.Convert.GetTypeCode(value) != System.TypeCode.Object;
		}

		/// <summary>
		/// Every element must be a DataObject2, or the foreach cast throws InvalidCastException.
		/// For each element, FindMatch narrows paths to the one path consistent with that element's
		/// own path, and the full list is used when nothing matches. Results that are lists are
		/// flattened one level, null results are kept as elements, and a single result is returned
		/// unwrapped. paths is never null here, because Resolve returns early for null.
		/// </summary>
		private object ResolveEach(object current, string prefix, string[] names, BindingPathList paths)
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)current;
			System.Collections.Generic.List<object> list = new System.Collections.Generic.List<object>();

			int start = 0;
			foreach (DataObject2 item in enumerable)
			{
				BindingPathList matches = paths.FindMatch(item, start);
				object data = this.ResolveNested(item, prefix, names, (matches == null) ? paths : matches);
				if (data is System.Collections.IList)
				{
					foreach (object element in (System.Collections.IList)data)
					{
						list.Add(element);
					}
					continue;
				}
				list.Add(data);
			}
			if (list.Count == 1)
			{
				return list[0];
			}
			if (list.Count > 1)
			{
				return list;
			}
			return null;
		}

		/// <summary>
		/// Returns a new binder over the elements whose value at the path compares equal to value
		/// by ValueComparer2. As in Resolve, the first name labels the root. For a DataSet root,
		/// the next name picks the table to filter. The result is a copy of the DataSet whose first
		/// table is an empty clone of that table, filled with the matching rows, followed by copies
		/// of the other tables.
		/// </summary>
		public DataBinder FilterRows(string path, object value)
		{
			System.Data.DataSet dataSet = null;
			System.Data.DataTable table = null;

			object obj = this.source.Value;
			string[] names = PathCache.GetDotSplit(path);
			System.Collections.IList list = null;

			System.Data.DataSet sourceDataSet = obj as System.Data.DataSet;
			if (sourceDataSet != null && names.Length > 1)
			{
				string[] rest = new string[names.Length - 1];
				System.Array.Copy(names, 1, rest, 0, rest.Length);
				names = rest;
				obj = sourceDataSet.Tables[names[0]];
				dataSet = sourceDataSet.Copy();
				table = ((System.Data.DataTable)obj).Clone();
				dataSet.Tables.Clear();
				dataSet.Tables.Add(table);
				for (int i = 0; i < sourceDataSet.Tables.Count; i++)
				{
					if (!(sourceDataSet.Tables[i].TableName == names[0]))
					{
						dataSet.Tables.Add(sourceDataSet.Tables[i].Copy());
					}
				}
			}
			obj = DataBinder.Normalize(obj);

            // A path of one name has no field to compare, so the object is returned without
            // filtering. For a list root with no matching element, list stays null and the new
            // binder wraps null.
            if (names.Length > 1 && obj is System.Collections.IEnumerable && !(obj is string))
			{
				foreach (object current in (obj as System.Collections.IEnumerable))
				{
					object fieldValue = DataBinder.ReadPathValue(names, current);
					if (this.source.Value is System.Data.DataSet)
					{
						if (ValueComparer2.CompareValues(fieldValue, value) == 0)
						{
							// Every element here is a DataRow, because the chosen table was
							// normalized into its row view; ImportRow copies the row into the
							// cloned table.
							table.ImportRow((System.Data.DataRow)current);
						}
					}
					else
					{
                        if (ValueComparer2.CompareValues(fieldValue, value) == 0)
						{
							if (list == null)
							{
								list = new System.Collections.Generic.List<object>();
							}
							list.Add(current);
						}
					}
				}
				obj = list;
			}
			if (this.source.Value is System.Data.DataSet)
			{
				return DataBinder.FromObject(dataSet);
			}
			return DataBinder.FromObject(obj);
		}

		/// <summary>
		/// Starts at the second name because names[0] names the collection itself. Each step wraps
		/// the current value with a fresh provider, so nothing is cached. For example, names
		/// ["Orders","Customer","City"] read row["Customer"] and then its "City".
		/// </summary>
		private static object ReadPathValue(string[] names, object item)
		{
			object obj = item;
			for (int i = 1; i < names.Length; i++)
			{
				ValueProvider2 provider = DataObject2.Create(obj).CreateValueProvider();
				obj = provider[names[i]];
			}
			return obj;
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// A DataTable cannot be read by member name, so every lookup throws. Resolve and ResolveNested
	/// turn tables into row lists before reading members, so this provider is reached only when a
	/// DataTableSource2 itself is asked for a name.
	/// </summary>
	internal class UnboundValueProvider : ValueProvider2
	{
		protected override object ReadValue(string name)
		{
			throw new System.InvalidOperationException("Binding failure on type 'DataTable', Path='" + name + "'.");
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	internal class DataTableSource2 : DataObject2
	{
		private readonly System.Data.DataTable table;

		public override object Value
		{
			get
			{
				return this.table;
			}
		}

		public DataTableSource2(System.Data.DataTable table)
		{
			this.table = table;
		}

		public override ValueProvider2 CreateValueProvider()
		{
			return new UnboundValueProvider();
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Converts each element to a node when it is indexed, giving a new node on every access. Value
	/// and Path throw because a collection has neither.
	/// </summary>
	internal class ListNodeCollection : TemplateNode
	{
		private readonly System.Collections.IList items;

		public override TemplateNode this[int index]
		{
			get
			{
				return DataBinder.ToNode(this.items[index]);
			}
		}

		public override bool IsCollection
		{
			get
			{
				return true;
			}
		}

		public override int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		public override object Value
		{
			get
			{
				throw new System.NotSupportedException();
			}
		}

		public override BindingPath Path
		{
			get
			{
				throw new System.NotSupportedException();
			}
		}

		public ListNodeCollection(System.Collections.IList items)
		{
			this.items = items;
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	internal class ObjectValueProvider : ValueProvider2
	{
        protected readonly ObjectSource source;

		public ObjectValueProvider(ObjectSource source)
		{
			this.source = source;
		}

		/// <summary>
		/// Objects implementing IColumnNameProvider answer by name themselves; others go through
		/// LateBinder. A non-list, non-string enumerable is copied into a List&lt;object&gt; so the
		/// binder can index it.
		/// </summary>
		private object ResolveMember(object target, System.Type targetType, string name)
		{
			object result = null;
			IColumnNameProvider provider = target as IColumnNameProvider;
			if (provider != null)
			{
				result = provider.GetValue(name);
			}
			else
			{
				result = LateBinder.GetMemberValue(target, targetType, name);
			}
			if (result is System.Collections.IEnumerable && !(result is System.Collections.IList) && !(result is string))
			{
				System.Collections.Generic.List<object> list = new System.Collections.Generic.List<object>();
				foreach (object current in (result as System.Collections.IEnumerable))
				{
					list.Add(current);
				}
				result = list;
			}
			return result;
		}

        protected override object ReadValue(string name)
		{
            return this.ResolveMember(this.source.Target, this.source.TargetType, name);
		}
	}
}
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Wraps an arbitrary object. Its runtime type is taken once at construction and stays null for
	/// a null target.
	/// </summary>
	internal class ObjectSource : DataObject2
	{
		private readonly object target;

		private readonly System.Type targetType;

		public object Target
		{
			get
			{
				return this.target;
			}
		}

		public System.Type TargetType
		{
			get
			{
				return this.targetType;
			}
		}

		public ObjectSource(object target)
		{
			this.target = target;
			if (this.target != null)
			{
				this.targetType = this.target.GetType();
			}
		}

		public override object Value
		{
			get
			{
				return this.target;
			}
		}

		public override ValueProvider2 CreateValueProvider()
		{
			return new ObjectValueProvider(this);
		}
	}
}
