using System;
using System.Collections;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Controls all series labels presenting in chart area.
	/// </summary>
	/// <example>
	/// The following code demonstrates how to set the category labels by <see cref="R:GrapeCity.QuaveRen.Chart.LabelsCollection"/>.
	/// <code lang="CS">
	/// void Chart1_Init()
	/// {
	///     Chart1.PlotArea.XAxis.CategoryLabels.AddRange("James", "Olivia", "Robert", "Sarah");
	/// }
	/// </code>
	/// </example>
	[Serializable]
	[Editor("GrapeCity.QuaveRen.Chart.Win.Editors.LabelsCollectionEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public sealed class LabelsCollection : IList, ICloneable, IGraphItem
	{
		/// <summary>
		/// Holds only strings: every typed and IList entry point casts to string, so a non-string
		/// object is rejected with InvalidCastException, while null passes the cast and is stored.
		/// </summary>
		private ArrayList List = new ArrayList();
		/// <summary>
		/// Not serialized, so a deserialized collection has no parent and raises no change notices
		/// until it is attached again.
		/// </summary>
		[NonSerialized]
		private IGraphItem parent;
		private bool isAttachable = true;

		/// <summary>
		/// Internal constructor: instances come from the chart model or from Clone.
		/// </summary>
		internal LabelsCollection()
		{
		}

		/// <summary>
		/// The label string collection.
		/// </summary>
		public string this[int index]
		{
			get { return (string)List[index]; }
			// Replacing a label marks the owner dirty so the axis is redrawn with the new text.
			set { List[index] = value; ((IGraphItem)this).IsDirty = true; }
		}

		/// <summary>
		/// Adds the specified label string at the end of the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" />.
		/// </summary>
		/// <param name="value">Label string you want to add.</param>
		/// <returns>The position at which the label string has been inserted.</returns>
		/// <example>
		/// This example shows how to add a label.
		/// <code lang="CS">
		/// void Chart1_Init()
		/// {
		///     Chart1.PlotArea.XAxis.CategoryLabels.Add("James");
		/// }
		/// </code>
		/// </example>
		public int Add(string value)
		{
			// ArrayList.Add returns the new item's index, which is both reported to the listener
			// and returned.
			var n = List.Add(value);
			__PostListChange(n, value);
			return n;
		}

		/// <summary>
		/// Adds an array of label strings at the end of the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" />.
		/// </summary>
		/// <param name="value">An array of label strings you want to add.</param>
		/// <example>
		/// This example shows how to add a group of label strings.
		/// <code lang="CS">
		/// private void Chart1_Init(object sender, EventArgs e)
		/// {
		///     Chart1.PlotArea.XAxis.CategoryLabels.AddRange("James", "Olivia", "Robert", "Sarah");
		/// }
		/// </code>
		/// </example>
		public void AddRange(string[] value)
		{
			// A null array is ignored. Each element goes through Add, so adding four labels raises
			// four dirty notices.
			if (value != null)
			{
				for (int i = 0; i < value.Length; i++)
				{
					Add(value[i]);
				}
			}
		}

		/// <summary>
		/// Copies the label strings of the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" /> to a new array.
		/// </summary>
		/// <returns>An array to store copied contents.</returns>
		public string[] GetLabels()
		{
			// The result is a separate array: changing it leaves the collection untouched, and an
			// empty collection yields a zero-length array.
			int nCount = List.Count;
			string[] strLbls = new string[nCount];

			for (int n = 0; n < nCount; ++n)
			{
				strLbls[n] = (string)List[n];
			}
			return strLbls;
		}

		/// <summary>
		/// Creates a copy of the labels collection.
		/// </summary>
		public object Clone()
		{
			// The clone starts without a parent and attachable, so it raises no notices until it
			// is attached.
			LabelsCollection clone = new LabelsCollection();
			// A null label would fail here on s.Clone() with NullReferenceException.
			foreach (string s in this)
				clone.Add((string)s.Clone());

			return clone;
		}

		/// <summary>
		/// Gets whether this item can be attached to another one.
		/// </summary>
		bool IGraphItem.IsAttachable
		{
			get { return isAttachable; }
			set { isAttachable = value; }
		}

		/// <summary>
		/// Gets the parent of this item.
		/// </summary>
		IGraphItem IGraphItem.Parent
		{
			get { return parent; }
		}

		/// <summary>
		/// Attach a IGraphItem to this one.
		/// </summary>
		/// <param name="parent">A parent of this item.</param>
		void IGraphItem.AttachParent(IGraphItem parent)
		{
			// When attaching is switched off, the call neither stores the parent nor raises a
			// dirty notice.
			if (!isAttachable)
				return;
			this.parent = parent;
			((IGraphItem)this).IsDirty = true;
		}

		/// <summary>
		/// Gets or sets whether this item works with its parent.
		/// </summary>
		bool IGraphItem.IsDirty
		{
			// Reading always reports dirty, so the collection keeps no "clean" state of its own.
			get
			{
				return true;
			}
			set
			{
				// Only true is passed up to the parent; assigning false has no effect.
				if (value)
				{
					if (parent != null)
						parent.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Determines whether the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" /> contains a specific label string.
		/// </summary>
		/// <param name="value">The label string to locate in the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" />.</param>
		/// <returns>
		/// true if <paramref name="value"/> is found in the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" />; otherwise, false.
		/// </returns>
		public bool Contains(string value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Copies the content of the entire <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" /> to a 
		/// compatible one-dimensional <see cref="T:System.Array" />,
		/// starting at the specified index of the target array.
		/// </summary>
		public void CopyTo(string[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Returns the index within the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" /> of the label string specified.
		/// </summary>
		/// <param name="value">The label string to locate in the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" />.</param>
		/// <returns>
		/// The zero based index of the first occurrence of <paramref name="value"/> within the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" />, 
		/// if found; otherwise, -1.
		/// </returns>
		public int IndexOf(string value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserts a label string at the specified index of the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" />.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which <paramref name="value"/> should be inserted.
		/// </param>
		/// <param name="value">The label string to insert.</param>
		public void Insert(int index, string value)
		{
			List.Insert(index, value);
			__PostListChange(index, value);
		}

		/// <summary>
		/// Removes the specified label string from the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" />.
		/// </summary>
		/// <param name="value">The label string to be removed from the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" />.</param>
		public void Remove(string value)
		{
			List.Remove(value);
			((IGraphItem)this).IsDirty = true;
		}

		/// <summary>
		/// Clears the content of the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" />.
		/// </summary>
		public void Clear()
		{
			// Shares its body with IList.Clear, so both clear the list and mark the owner dirty.
			__PreListChange();
		}

		/// <summary>
		/// Gets the number of label strings in the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" />.
		/// </summary>
		[Browsable(false)]
		public int Count
		{
			get { return (int)List.Count; }
		}

		/// <summary>
		/// Removes the label string at the specified index from the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" />.
		/// </summary>
		/// <param name="index">The zero-based index of the label string to locate in the <see cref="T:GrapeCity.QuaveRen.Chart.LabelsCollection" />.</param>
		public void RemoveAt(int index)
		{
			List.RemoveAt(index);
			((IGraphItem)this).IsDirty = true;
		}

		/// <summary>
		/// The index and item are accepted for notification but only the dirty flag is raised.
		/// </summary>
		private void __PostListChange(int index, object item)
		{
			((IGraphItem)this).IsDirty = true;
		}

		#region Interface Implementation

		#region ICollection interface implementation
		void ICollection.CopyTo(System.Array array, int index)
		{
			List.CopyTo(array, index);
		}

		int ICollection.Count
		{
			get
			{
				return List.Count;
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Locking uses the collection itself, and IsSynchronized reports false, so callers must
		/// lock this object themselves.
		/// </summary>
		object ICollection.SyncRoot
		{
			get
			{
				return this;
			}
		}
		#endregion

		#region IEnumerable interface implementation
		IEnumerator IEnumerable.GetEnumerator()
		{
			return List.GetEnumerator();
		}
		#endregion

		#region IList interface implementation
		/// <summary>
		/// Clears first and then marks dirty, so the parent sees the empty state when it reacts.
		/// </summary>
		private void __PreListChange()
		{
			List.Clear();
			((IGraphItem)this).IsDirty = true;
		}

		int IList.Add(object value)
		{
			return Add((string)value);
		}

		void IList.Clear()
		{
			__PreListChange();
		}

		bool IList.Contains(object value)
		{
			// Goes through IndexOf rather than List.Contains; both use Equals, so the answer is
			// the same.
			return IndexOf((string)value) >= 0;
		}

		int IList.IndexOf(object value)
		{
			return IndexOf((string)value);
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (string)value);
		}

		bool IList.IsFixedSize
		{
			get
			{
				return false;
			}
		}

		bool IList.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		void IList.Remove(object value)
		{
			Remove((string)value);
		}

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				this[index] = (string)value;
			}
		}
		#endregion
		#endregion
	}
}
