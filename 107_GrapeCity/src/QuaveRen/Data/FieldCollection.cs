using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Internal;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// Handles a collection of fields in a report.
	/// </summary>
	public class FieldCollection : CollectionBase, IDisposable
	{
		private IComponent _parent;

		private DataLayer dataLayer;

		private bool disposed = false;

		private bool _cloning = false;

		private System.Collections.Generic.IDictionary<string, int> _fieldIndexes;

		///<summary>
		///Occurs when a field is added or modified in the collection.
		///</summary>
		public event EventHandler Modified;

		///<summary>
		///Occurs when the collection of field is cleared.
		///</summary>
		public event EventHandler Cleared;

		/// <summary>
		/// Occurs when a FieldCollection is read from XML.
		/// </summary>
		public event EventHandler Loaded;

		private FieldCollection()
		{
		}

		internal FieldCollection(DataLayer dataLayer)
		{
			this.dataLayer = dataLayer;
		}

		/// <summary>
		/// Creates a new instance of <see cref="T:GrapeCity.QuaveRen.Data.FieldCollection" /> class.
		/// </summary>
		/// <param name="parent">Report</param>
		public FieldCollection(IComponent parent)
		{
			_parent = parent;
			dataLayer = null;
		}

		/// <summary>
		/// Releases all the resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		internal FieldCollection Clone()
		{
			FieldCollection fieldCollection = new FieldCollection();
			// While _cloning is set, OnInsertComplete never fills the new index, which stays
			// empty. Add therefore finds no duplicates, and every field is copied in its source
			// order.
			fieldCollection._cloning = true;
			for (int i = 0; i < Count; i++)
			{
				// Add points the shared field at the copy; it is pointed back at this collection.
				Field sharedField = this[i];
				fieldCollection.Add(sharedField);
				sharedField.fieldCollection = this;
			}
			// _parent is assigned only after the loop, so Add's designer registration does nothing
			// for the copied fields.
			fieldCollection._parent = _parent;
			fieldCollection.dataLayer = dataLayer;
			fieldCollection.disposed = disposed;
			if (_fieldIndexes != null)
			{
				fieldCollection._fieldIndexes = new System.Collections.Generic.Dictionary<String, int>(_fieldIndexes, StringComparer.OrdinalIgnoreCase);
			}
			else
			{
				fieldCollection._fieldIndexes = null;
			}
			fieldCollection._cloning = false;
			return fieldCollection;
		}

		/// <summary>
		/// Deconstructs the object.
		/// </summary>
		/// <param name="disposing">Specifies TRUE if the called is explicity, or FALSE if the calleis implicity.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls return at once, and a clone copies this flag.
			if (disposed)
			{
				return;
			}
			if (disposing)
			{
				// Each field is disposed before Clear, and Clear raises Cleared to listeners.
				int count = Count;
				for (int i = 0; i < count; i++)
				{
					this[i].Dispose();
				}
				Clear();
			}
			dataLayer = null;
			_fieldIndexes = null;
			disposed = true;
		}

		/// <summary>
		/// Gets the item at the specified index.
		/// </summary>
		/// <param name="index">Index</param>
		/// <returns>Returns a specified <see cref="T:GrapeCity.QuaveRen.Data.Field" /> object at specified index.</returns>
		public Field this[int index] => List[index] as Field;

		/// <summary>
		/// Inserts an item to the collection at the specified index.
		/// </summary>
		/// <param name="index">Index</param>
		/// <param name="field">A <see cref="T:GrapeCity.QuaveRen.Data.Field" /> object</param>
		public void Insert(int index, Field field)
		{
			field.fieldCollection = this;
			List.Insert(index, field);
		}

		/// <summary>
		/// Copies an array of fields to the collection at a given index.
		/// </summary>
		/// <param name="fields">An array of fields to be added</param>
		/// <param name="index">Index</param>
		public void CopyTo(Field[] fields, int index)
		{
			List.CopyTo(fields, index);
		}

		/// <summary>
		/// A HashSet of duplicate filed names resolved by data layer for current report.
		/// </summary>
		public System.Collections.Generic.HashSet<string> DuplicateNames
		{
			get
			{
				if (dataLayer != null)
				{
					return dataLayer.DuplicateFieldNames;
				}
				var duplicateFieldNames = new System.Collections.Generic.HashSet<string>();
				if (List.Count > 0)
				{
					var fields = new Field[List.Count];
					List.CopyTo(fields, 0);
					// This grouping is by Name as written, case-sensitive and untrimmed. "Amount"
					// and "amount" are not reported here, although lookups treat them as one name.
					duplicateFieldNames.UnionWith(fields.GroupBy(field => field.Name).Where(groupedFields => groupedFields.Count() > 1).Select(duplicatedFields => duplicatedFields.Key));
				}
				return duplicateFieldNames;
			}
		}

		/// <summary>
		/// Retrieves the index of the first occurrence of a specified string.
		/// </summary>
		/// <param name="fieldName">System.String object to search for.</param>
		/// <returns>An integer containing the index of the first occurrence of a specified 
		/// System.String. If no occurrence of the specified System.String was found, the return value is -1.</returns>
		internal int IndexOf(string fieldName)
		{
			if (fieldName == null)
			{
				return -1;
			}
			// Names are trimmed before lookup, so surrounding spaces never affect a match.
			fieldName = fieldName.Trim();
			if (FieldIndexes.TryGetValue(fieldName, out var value))
			{
				return value;
			}
			return -1;
		}

		/// <summary>
		/// Retrieves the index of the first occurrence of a specified string.
		/// </summary>
		/// <param name="field">Field object to search for.</param>
		/// <returns>An integer containing the index of the first occurrence of a specified 
		/// System.String. If no occurrence of the specified System.String was found, the return value is -1.</returns>
		public int IndexOf(Field field)
		{
			if (field == null)
			{
				return -1;
			}
			if (FieldIndexes.TryGetValue(field.trimmedName, out var value))
			{
				return value;
			}
			return -1;
		}

		/// <summary>
		/// Determines whether or not this collection contains the specified field.
		/// </summary>
		/// <param name="fieldName">System.String of field to check</param>
		/// <returns>True if the field exists in this collection, False otherwise.</returns>
		public bool Contains(string fieldName)
		{
			if (fieldName == null)
			{
				return false;
			}
			fieldName = fieldName.Trim();
			return FieldIndexes.ContainsKey(fieldName);
		}

		/// <summary>
		/// Determines whether or not this collection contains the specified field.
		/// </summary>
		/// <param name="field"><see cref="T:GrapeCity.QuaveRen.Data.Field" /> object to check</param>
		/// <returns>True if the field exists in this collection, False otherwise.</returns>
		public bool Contains(Field field)
		{
			if (field == null)
			{
				return false;
			}
			return FieldIndexes.ContainsKey(field.trimmedName);
		}

		/// <summary>
		/// Gets the item as the specified string.
		/// </summary>
		/// <param name="fieldName">A system.String containing the name of a Field</param>
		/// <returns>A <see cref="T:GrapeCity.QuaveRen.Data.Field" /> object</returns>
		public Field this[string fieldName]
		{
			get
			{
				int num = IndexOf(fieldName);
				if (num == -1)
				{
					return null;
				}
				return List[num] as Field;
			}
		}

		/// <summary>
		/// Removes an item from the list.
		/// </summary>
		/// <param name="value">a <see cref="T:GrapeCity.QuaveRen.Data.Field" /> object</param>
		public void Remove(Field value)
		{
			// Unlike Remove(string), a field whose name is absent is ignored rather than throwing.
			if (Contains(value))
			{
				List.Remove(value);
			}
		}

		/// <summary>
		/// Adds a field to this collection.
		/// </summary>
		/// <param name="fieldName">System.String containing the name of the Field to add</param>
		/// <returns>The position of added field </returns>
		public int Add(string fieldName)
		{
			// Fields added by name alone are marked Unbound.
			return Add(fieldName, isBound: false);
		}

		internal int Add(string fieldName, bool isBound)
		{
			Field field = new Field(dataLayer, fieldName);
			if (!isBound)
			{
				field.type = Field.Type.Unbound;
			}
			return Add(field);
		}

		private void RegisterFieldAsComponent(Field field)
		{
			// A field that already has a site is not added to the designer container a second
			// time.
			if (((IComponent)field).Site != null)
			{
				return;
			}
			if (_parent != null && _parent.Site != null)
			{
				(_parent.Site.GetService(typeof(IDesignerHost)) as IDesignerHost)?.Container.Add(field, field.name);
			}
		}

		/// <summary>
		/// Adds a <see cref="T:GrapeCity.QuaveRen.Data.Field" /> object to the collection.
		/// </summary>
		/// <param name="field">A <see cref="T:GrapeCity.QuaveRen.Data.Field" /> object representing the field to add</param>
		/// <returns>The position added</returns>
		public int Add(Field field)
		{
			if (field == null)
			{
				// Both null cases throw ArgumentException, not ArgumentNullException.
				throw new ArgumentException("Field is null");
			}
			if (field.name == null)
			{
				throw new ArgumentException("Field Name is null");
			}
			// A field whose trimmed name is already present is not added and keeps its own
			// fieldCollection. The existing field's index is returned.
			int num = IndexOf(field);
			if (num != -1)
			{
				return num;
			}
			RegisterFieldAsComponent(field);
			field.fieldCollection = this;
			return List.Add(field);
		}

		/// <summary>
		/// Removes a field from this collection.
		/// </summary>
		/// <param name="fieldName">System.String containing the name of the Field to remove</param>
		public void Remove(string fieldName)
		{
			int num = IndexOf(fieldName);
			if (num == -1)
			{
				// A missing name throws here, while Remove(Field) ignores it.
				throw new ArgumentException(Resources.RptFieldsException2);
			}
			List.RemoveAt(num);
		}

		/// <summary>
		/// Removes the field at the specified index.
		/// </summary>
		/// <param name="index">integer containing the current index of the field</param>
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
			int count = List.Count;
			for (int i = 0; i < count; i++)
			{
				((Field)List[i]).valueCached = false;
			}
		}

		/// <summary>
		/// Perform additional custom processes after removing an item from the collection.
		/// </summary>
		/// <param name="index">index</param>
		/// <param name="value">object</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			if (_fieldIndexes != null)
			{
				// After removal, index equal to Count means the last field went and no other index
				// moved. Any other removal shifts later fields, so the map is dropped.
				if (index == List.Count && value != null)
				{
					string fieldName = ((Field)value).trimmedName;
					_fieldIndexes.Remove(fieldName);
				}
				else
				{
					_fieldIndexes = null;
				}
			}
			if (Modified != null)
			{
				Modified(this, EventArgs.Empty);
			}
			if (_parent == null || _parent.Site == null)
			{
				return;
			}
			// The designer component is destroyed only after Modified listeners have run.
			IDesignerHost designerHost = _parent.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost != null)
			{
				designerHost.DestroyComponent(value as IComponent);
			}
		}

		/// <summary>
		/// Perform additional custom process when clearing the collection.
		/// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			_fieldIndexes = null;
			if (Cleared != null)
			{
				Cleared(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Perform additional custom process after inserting the given new value into the
		/// collection at the specified index.
		/// </summary>
		/// <param name="index">zero-based index where new item should be inserted.</param>
		/// <param name="value">The source value.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			// Cloning suppresses both the index update and Modified. Clone sets the copied index
			// itself once all fields are in.
			if (!_cloning)
			{
				if (_fieldIndexes != null)
				{
					// A field appended at the end leaves every other position unchanged, so the
					// map is patched in place. An insert anywhere else shifts later indexes, so
					// the map is dropped and rebuilt on the next lookup.
					if (index == List.Count - 1 && value != null)
					{
						string fieldName = ((Field)value).trimmedName;
						_fieldIndexes[fieldName] = index;
					}
					else
					{
						_fieldIndexes = null;
					}
				}
				if (Modified != null)
				{
					Modified(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Perform additional custom processes after setting a value in the collection.
		/// </summary>
		/// <param name="index">index</param>
		/// <param name="oldValue">old value of index position</param>
		/// <param name="newValue">new value of index position</param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			if (_fieldIndexes != null)
			{
				// An in-place replacement keeps all other positions, so only the old key is
				// swapped for the new one.
				if (oldValue != null && newValue != null)
				{
					string fieldName = ((Field)oldValue).trimmedName;
					string fieldName2 = ((Field)newValue).trimmedName;
					_fieldIndexes.Remove(fieldName);
					_fieldIndexes[fieldName2] = index;
				}
				else
				{
					_fieldIndexes = null;
				}
			}
			if (Modified != null)
			{
				Modified(this, EventArgs.Empty);
			}
		}

		internal void WriteXML(XmlDocument layoutDoc)
		{
			int count = Count;
			// An empty collection writes no CalculatedFields element at all.
			if (count != 0)
			{
				XmlElement xmlElement = layoutDoc.CreateElement("CalculatedFields");
				layoutDoc.DocumentElement.AppendChild(xmlElement);
				for (int i = 0; i < count; i++)
				{
					Field field = List[i] as Field;
					// A SectionReport parent checks each field's component name before it is
					// written.
					if (_parent is SectionReport sectionReport)
					{
						sectionReport.VerifyReportComponentName(field);
					}
					XmlElement xmlElement2 = layoutDoc.CreateElement("Field");
					xmlElement.AppendChild(xmlElement2);
					field.WriteXml(xmlElement2);
				}
			}
		}

		internal void FireLoadComplete()
		{
			if (Loaded != null)
			{
				Loaded(this, EventArgs.Empty);
			}
		}

		internal void XMLRead(XmlNode node)
		{
			IDesignerHost designerHost = null;
			IComponent cParent = _parent;
			if (cParent != null && cParent.Site != null)
			{
				designerHost = cParent.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			}
			// Clear raises Cleared and drops the index before reading.
			Clear();
			int count = node.ChildNodes.Count;
			// An empty node leaves the collection cleared and raises no Loaded event.
			if (count == 0)
			{
				return;
			}
			for (int i = 0; i < count; i++)
			{
				XmlNode xmlNode = node.ChildNodes[i];
				// Child nodes other than Field, and Field nodes without a Name attribute, are
				// skipped.
				if (xmlNode.Name != "Field")
				{
					continue;
				}
				XmlNode namedItem = xmlNode.Attributes.GetNamedItem("Name");
				if (namedItem != null)
				{
					string text = namedItem.Value;
					// With a designer host the field is created as a designer component under its
					// saved name, otherwise as a plain Field.
					Field field = ((designerHost == null) ? new Field() : ((text != null) ? (designerHost.CreateComponent(typeof(Field), text) as Field) : (designerHost.CreateComponent(typeof(Field)) as Field)));
					field.ReadXml(xmlNode);
					// List.Add is used directly, so the duplicate check and the designer
					// registration in Add are not applied here.
					field.fieldCollection = this;
					List.Add(field);
				}
			}
			if (Loaded != null)
			{
				Loaded(this, EventArgs.Empty);
			}
		}

		internal void DestroyComponents()
		{
			int num = List.Count;
			if (num == 0)
			{
				return;
			}
			if (_parent != null && _parent.Site != null)
			{
				if (_parent.Site.GetService(typeof(IDesignerHost)) is IDesignerHost designerHost)
				{
					for (int num2 = num - 1; num2 > -1; num2--)
					{
						designerHost.DestroyComponent(List[num2] as Field);
					}
				}
			}
		}

		/// <summary>
		/// Built lazily and dropped whenever positions may have shifted. Keys are trimmed names
		/// compared ignoring case, so " Amount " and "amount" find the same entry.
		/// </summary>
		private System.Collections.Generic.IDictionary<string, int> FieldIndexes
		{
			get
			{
				if (_fieldIndexes == null)
				{
					int count = List.Count;
					_fieldIndexes = new System.Collections.Generic.Dictionary<string, int>(count, StringComparer.OrdinalIgnoreCase);
					for (int i = 0; i < count; i++)
					{
						string fieldName = this[i].trimmedName;
						_fieldIndexes[fieldName] = i;
					}
				}
				return _fieldIndexes;
			}
		}

		internal bool IsFiledIndexInitialized => _fieldIndexes != null;

		internal void ApplyNewFieldName(string oldName, string newName)
		{
			// When the index is not built, nothing needs to change, because the next lookup
			// rebuilds it from the current names.
			if (_fieldIndexes == null || !_fieldIndexes.ContainsKey(oldName))
			{
				return;
			}
			int value = _fieldIndexes[oldName];
			_fieldIndexes.Remove(oldName);
			_fieldIndexes[newName] = value;
		}
	}
}
