using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// FieldsCollection represents a collection of Field objects in <see cref="GrapeCity.QuaveRen.DataLayer" /> or <see cref="SectionReport" /> object.
	/// </summary>
	public class FieldCollection : CollectionBase, IDisposable
	{
		/// <summary>
		/// Occurs when the collection is modified.
		/// </summary>
		public event EventHandler Modified;
		/// <summary>
		/// Occurs when the collection is cleared.
		/// </summary>
		public event EventHandler Cleared;
		/// <summary>
		/// Occurs when the collection is loaded from a file.
		/// </summary>
		public event EventHandler Loaded;

		/// <summary>
		/// Set only by the public constructor; when it has a designer site, added fields are
		/// registered as components and removed fields destroyed.
		/// </summary>
		private IComponent fieldsOwner;
		/// <summary>
		/// When set, DuplicateNames is taken from this layer instead of being computed from the
		/// list.
		/// </summary>
		private DataLayer dataLayer;
		private bool disposed;

		private FieldCollection()
		{
		}

		/// <summary>
		/// Initializes a new instance of the FieldsCollection class.
		/// </summary>
		/// <param name="dataLayer">DataLayer instance that contains a collection.</param>
		internal FieldCollection(DataLayer dataLayer)
		{
			this.dataLayer = dataLayer;
		}

		/// <summary>
		/// Initializes a new instance of the FieldsCollection class.
		/// </summary>
		/// <param name="parent">An owner component.</param>
		public FieldCollection(IComponent parent)
		{
			fieldsOwner = parent;
			dataLayer = null;
		}

		/// <summary>
		/// Call to dispose of the collection.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// While true, OnInsertComplete skips index upkeep and the Modified event, so Clone can
		/// copy items without touching the index or raising events.
		/// </summary>
		private bool cloning;

		/// <summary>
		/// Copy items to the new collection.
		/// </summary>
		/// <returns>Created FieldCollection instance.</returns>
		internal FieldCollection Clone()
		{
			// The private constructor leaves fieldsOwner null, so the Add calls below never
			// register the copied fields with a designer host.
			var newColl = new FieldCollection();
			newColl.cloning = true;
			for (var i = 0; i < Count; i++)
			{
				// Add sets each field's fieldCollection to the new collection; it is set back so the
				// shared Field objects keep pointing at this collection.
				var sharedField = this[i];
				newColl.Add(sharedField);
				sharedField.fieldCollection = this;
			}
			newColl.fieldsOwner = fieldsOwner;
			newColl.dataLayer = dataLayer;
			newColl.disposed = this.disposed;
			// The index is copied with the same case-insensitive comparer so lookups in the clone
			// match the source.
			if (_fieldIndexes != null)
				newColl._fieldIndexes = new Dictionary<string, int>(_fieldIndexes, StringComparer.OrdinalIgnoreCase);
			else
				newColl._fieldIndexes = null;

			newColl.cloning = false;

			return newColl;
		}

		/// <summary>
		/// Releases the resources used by the collection.
		/// </summary>
		/// <param name="disposing">Whether the instance is being disposed by user code (True), or by the garbage collector from within its finalizer (False).</param>
		protected virtual void Dispose(bool disposing)
		{
			// Fields are disposed only on the first call with disposing true; later calls do
			// nothing.
			if (!disposed)
			{
				if (disposing)
				{
					var cnt = Count;
					for (var i = 0; i < cnt; i++)
						this[i].Dispose();
					// Clear raises Cleared and drops the name index.
					Clear();
					dataLayer = null;
					_fieldIndexes = null;
				}
			}
			// Set even when called from a finalizer, so a later Dispose(true) will not dispose the
			// fields.
			disposed = true;
		}

		/// <summary>
		/// Gets the <see cref="Field"/> at the specified index.
		/// </summary>
		public Field this[int index]
		{
			get
			{
				return List[index] as Field;
			}
		}

		/// <summary>
		/// Inserts a <see cref="Field" /> specified index. 
		/// </summary>
		/// <param name="index">The zero-based index at which to insert the value.</param>
		/// <param name="field">The value to insert.</param>
		public void Insert(int index, Field field)
		{
			// Unlike Add, Insert skips the duplicate-name check and designer registration; an
			// insert that is not at the end drops the name index.
			field.fieldCollection = this;
			List.Insert(index, field);
		}
		/// <summary>
		/// Copies the <see cref="FieldCollection" /> to an array of <see cref="Field" />.
		/// </summary>
		/// <param name="fields">The destination array.</param>
		/// <param name="index">Destination index.</param>
		public void CopyTo(Field[] fields, int index)
		{
			List.CopyTo(fields, index);
		}

		/// <summary>
		/// Gets a HashSet of duplicate field names used in the collection.
		/// </summary>
		public HashSet<string> DuplicateNames
		{
			get
			{
				// With a data layer present, duplicates are reported by the layer, not from this
				// list.
				if (dataLayer != null)
					return dataLayer.DuplicateFieldNames;
				var set = new HashSet<string>();
				var cnt = List.Count;
				if (cnt > 0)
				{
					var fields = new Field[cnt];
					List.CopyTo(fields, 0);
					// Grouping is case-sensitive on Name, whereas the index compares trimmed names
					// ignoring case, so "A" and "a" are not reported here but share one index key.
					set.UnionWith(fields.GroupBy(@field => @field.Name)
						.Where(groupedFields => groupedFields.Count() > 1).Select(duplicatedFields => duplicatedFields.Key));
				}
				return set;
			}
		}

		internal int IndexOf(string fieldName)
		{
			if (fieldName == null)
				return -1;
			// Names are trimmed and compared ignoring case, so " Price " and "price" find the same
			// field.
			fieldName = fieldName.Trim();
			if (FieldIndexes.TryGetValue(fieldName, out var index))
				return index;
			return -1;
		}

		/// <summary>
		/// Returns the index of the data field that has a specified <see cref="Field" /> value in the current <see cref="FieldCollection" />.
		/// </summary>
		/// <param name="field">A field that to locate in the collection. </param>
		/// <returns>
		/// A zero-based index value that represents the position of the field in the current <see cref="FieldCollection" />, 
		/// if an item with a matching Name is found; otherwise, -1.
		/// </returns>
		public int IndexOf(Field field)
		{
			if (field == null)
				return -1;
			if (FieldIndexes.TryGetValue(field.trimmedName, out var index))
				return index;
			return -1;
		}

		/// <summary>
		/// Determines whether the current <see cref="FieldCollection" /> contains a field that has a specified Name.
		/// </summary>
		/// <param name="fieldName">The field name to find in the collection.</param>
		/// <returns>True is a matching item is found in the collection; otherwise, False.</returns>
		public bool Contains(string fieldName)
		{
			if (fieldName == null)
				return false;
			fieldName = fieldName.Trim();
			return FieldIndexes.ContainsKey(fieldName);
		}
		/// <summary>
		/// Determines whether the current <see cref="FieldCollection" /> contains the specified <see cref="Field" />.
		/// </summary>
		/// <param name="field">A field that to locate in the collection. </param>
		/// <returns>True is a matching <see cref="QuaveRen.Field" /> is found in the collection; otherwise, False.</returns>
		public bool Contains(Field field)
		{
			if (field == null)
				return false;
			return FieldIndexes.ContainsKey(field.trimmedName);
		}
		/// <summary>
		/// Gets the <see cref="Field" /> in the DataLayer.Fields collection with the specified data field name.
		/// </summary>
		/// <value>A <see cref="Field" /> with the specified field name, if it exists in the collection; otherwise null.</value>
		public Field this[string fieldName]
		{
			get
			{
				var index = IndexOf(fieldName);
				if (index == -1)
					return null;
				return List[index] as Field;
			}
		}
		/// <summary>
		/// Removes the specified <see cref="Field" />.
		/// </summary>
		/// <param name="value">The field to remove.</param>
		public void Remove(Field value)
		{
			// Membership is by trimmed name, so a different Field object with the same name passes
			// this check; List.Remove then removes by reference.
			if (Contains(value))
				List.Remove(value);
		}
		/// <summary>
		/// Adds a <see cref="Field" /> with the specified data field name to the collection.
		/// </summary>
		/// <param name="fieldName">The field name of the field to add.</param>
		/// <returns>An index of the field.</returns>
		public int Add(string fieldName)
		{
			return Add(fieldName, false);
		}
		internal int Add(string fieldName, bool isBound)
		{
			var field = new Field(dataLayer, fieldName);
			if (!isBound)
			{
				// The value -2 marks a field added by name that is not bound.
				field.cookie = -2;
			}
			return Add(field);
		}
		/// <summary>
		/// Registers <see cref="Field"/> in the IDesignerHost container owned by IComponent.
		/// </summary>
		/// <param name="field"><see cref="Field"/> to be added.</param>
		private void RegisterFieldAsComponent(Field field)
		{
			// Registers the field only when it has no site yet and the owner sits on a design
			// surface.
			if (((IComponent)field).Site == null && fieldsOwner != null && fieldsOwner.Site != null)
			{
				var host = fieldsOwner.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (host != null)
					host.Container.Add(field, field.name);
			}
		}
		/// <summary>
		/// Adds a <see cref="Field" /> to the collection. Throws an exception if the operation failed.
		/// </summary>
		/// <param name="field">A <see cref="Field" /> to add to the collection.</param>
		/// <returns>An index of the field.</returns>
		public int Add(Field field)
		{
			if (field == null)
			{
				throw new ArgumentException("Field is null");
			}
			// The name is checked before IndexOf, which reads trimmedName to look up the index.
			if (field.name == null)
			{
				throw new ArgumentException("Field Name is null");
			}
			// A field whose name is already present is not added; the index of the existing field
			// is returned.
			var index = IndexOf(field);
			if (index != -1)
			{
				return index;
			}

			// Registration comes before List.Add so the field already has a site when
			// OnInsertComplete and the Modified handlers run.
			RegisterFieldAsComponent(field);
			field.fieldCollection = this;
			return List.Add(field);
		}

		/// <summary>
		/// Removes a field with the specified name.
		/// </summary>
		/// <param name="fieldName">A field name must be removed from the collection.</param>
		public void Remove(string fieldName)
		{
			var index = IndexOf(fieldName);
			if (index == -1)
			{
				throw new ArgumentException(Resources.RptFieldsException2);
			}

			List.RemoveAt(index);
		}
		/// <summary>
		/// Removes a field at the specified index.
		/// </summary>
		/// <param name="index">The index of the field in the collection.</param>
		public void Remove(int index)
		{
			if (index < 0 || index >= List.Count)
			{
				throw new ArgumentOutOfRangeException(Resources.RptFieldsException3);
			}

			List.RemoveAt(index);
		}

		internal void ResetCachedValues()
		{
			var cnt = List.Count;
			for (var i = 0; i < cnt; i++)
			{
				((Field)List[i]).valueCached = false;
			}
		}

		#region ReportDesigner overrides

		/// <summary>
		/// Called after an element has been removed from the collection.
		/// </summary>
		/// <param name="index">The zero-based index from which the element was removed.</param>
		/// <param name="value">The removed element.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			// Only removing the last item keeps the other indexes valid; any earlier removal
			// shifts later positions, so the index is dropped and rebuilt on next lookup.
			if (_fieldIndexes != null && value != null && index == List.Count)
			{
				var key = ((Field)value).trimmedName;
				_fieldIndexes.Remove(key);
			}
			else
			{
				_fieldIndexes = null;
			}

			if (Modified != null)
			{
				Modified(this, EventArgs.Empty);
			}

			if (fieldsOwner != null && fieldsOwner.Site != null)
			{
				// The removed field is destroyed in the designer host as well, so removing it from
				// the list also removes it from the design surface.
				var host = fieldsOwner.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (host != null)
					host.DestroyComponent(value as IComponent);
			}
		}

		/// <summary>
		/// Called when the collection has been cleared.
		/// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			_fieldIndexes = null;
			if (Cleared != null)
				Cleared(this, EventArgs.Empty);
		}

		/// <summary>
		///  Inserts the element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which the element should be inserted.</param>
		/// <param name="value">The element to insert.</param>
		/// <exception cref="ArgumentOutOfRangeException">Index value is to small or large for the array.</exception>
		/// <exception cref="NotSupportedException">The collection does not support insert method.</exception>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);

			if (cloning)
				return;

			// Only an append keeps existing positions valid; an insert in the middle drops the
			// whole index.
			if (_fieldIndexes != null && value != null && index == List.Count - 1)
			{
				var key = ((Field)value).trimmedName;
				_fieldIndexes[key] = index;
			}
			else
			{
				_fieldIndexes = null;
			}

			if (Modified != null)
				Modified(this, EventArgs.Empty);
		}

		/// <summary>
		/// This method is invoked after an element in the ListObject is changed.
		/// </summary>
		/// <param name="index">Field array index.</param>
		/// <param name="oldValue">Old value of the element.</param>
		/// <param name="newValue">New value of the element.</param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);

			// Replacing an item keeps positions, so only its key is swapped.
			if (_fieldIndexes != null && oldValue != null && newValue != null)
			{
				var oldKey = ((Field)oldValue).trimmedName;
				var newKey = ((Field)newValue).trimmedName;
				_fieldIndexes.Remove(oldKey);
				_fieldIndexes[newKey] = index;
			}
			else
			{
				_fieldIndexes = null;
			}

			if (Modified != null)
				Modified(this, EventArgs.Empty);
		}
		#endregion

		#region private methods

		internal void WriteXML(XmlDocument layoutDoc)
		{
			var cnt = Count;
			if (cnt == 0)
				return;

			var root = layoutDoc.CreateElement("CalculatedFields");
			layoutDoc.DocumentElement.AppendChild(root);

			for (var i = 0; i < cnt; i++)
			{
				var field = List[i] as Field;
				// For a section report, each field's component name is checked before it is
				// written.
				if (fieldsOwner is SectionReport report)
				{
					report.VerifyReportComponentName(field);
				}
				var ele = layoutDoc.CreateElement("Field");
				root.AppendChild(ele);
				field. WriteXml(ele);
			}
		}

		internal void FireLoadComplete()
		{
			if (Loaded != null)
				Loaded(this, EventArgs.Empty);
		}

		internal void XMLRead(XmlNode node)
		{
			IDesignerHost host = null;
			var component = fieldsOwner;
			if (component != null && component.Site != null)
			{
				host = component.Site.GetService(
					typeof(IDesignerHost)) as IDesignerHost;
			}

			// Clear drops the existing fields before loading.
			Clear();

			var cnt = node.ChildNodes.Count;
			if (cnt == 0)
				return;

			for (var i = 0; i < cnt; i++)
			{
				var child = node.ChildNodes[i];
				if (child.Name != "Field")
					continue;

				var attrName = child.Attributes.GetNamedItem("Name");
				if (attrName == null)
					continue;
				var fieldName = attrName.Value;

				Field field;
				// Under a designer host, fields are created through the host so they are sited on
				// the surface; otherwise they are plain objects.
				if (host != null)
				{
					if (fieldName != null)
						field = host.CreateComponent(typeof(Field), fieldName) as Field;
					else
						field = host.CreateComponent(typeof(Field)) as Field;
				}
				else
				{
					field = new Field();
				}
				field.ReadXml(child);

				// Adds through List directly, skipping Add's duplicate check and registration;
				// duplicate names in the XML are kept, and the later position wins in the index.
				field.fieldCollection = this;
				List.Add(field);
			}

			if (Loaded != null)
				Loaded(this, EventArgs.Empty);
		}

		/// <summary>
		/// Destroys the components of a field.
		/// </summary>
		internal void DestroyComponents()
		{
			var cnt = List.Count;
			if (cnt == 0)
				return;

			if (fieldsOwner == null || fieldsOwner.Site == null)
				return;
			var host = fieldsOwner.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
				return;

			// Walks from the end so each destroy, if it removes the item, does not shift the items
			// still to visit.
			for (var i = cnt - 1; i > -1; i--)
			{
				host.DestroyComponent(List[i] as Field);
			}
		}
		#endregion

		private IDictionary<string, int> _fieldIndexes;
		/// <summary>
		/// Built lazily from the list; a name that appears twice maps to its last position.
		/// </summary>
		private IDictionary<string, int> FieldIndexes
		{
			get
			{
				if (_fieldIndexes == null)
				{
					var cnt = List.Count;
					_fieldIndexes = new Dictionary<string, int>(cnt, StringComparer.OrdinalIgnoreCase);
					for (var i = 0; i < cnt; i++)
					{
						var key = this[i].trimmedName;
						_fieldIndexes[key] = i;
					}
				}
				return _fieldIndexes;
			}
		}
		internal bool IsFiledIndexInitialized => _fieldIndexes != null;

		/// <summary>
		/// Updates index value for new field name. 
		/// </summary>
		/// <param name="oldName">Old field name without spaces at begin and end</param>
		/// <param name="newName">New field name without spaces at begin and end</param>
		internal void ApplyNewFieldName(string oldName, string newName)
		{
			// Does nothing when the index has not been built; it is rebuilt from the current names
			// on next use.
			if (_fieldIndexes == null || !_fieldIndexes.ContainsKey(oldName))
				return;
			var index = _fieldIndexes[oldName];
			_fieldIndexes.Remove(oldName);
			_fieldIndexes[newName] = index;
		}
	}
}
