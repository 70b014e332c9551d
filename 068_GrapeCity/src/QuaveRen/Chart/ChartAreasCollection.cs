using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.InternalC;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// The chart areas of a chart. Areas are laid out column by column in the chart's grid layout.
	/// </summary>
	[TypeConverter(typeof(StdCollectionTypeConverter))]
	[Serializable]
	public sealed class ChartAreasCollection : CollectionBase, IGraphItem, ICloneable
	{
		private bool isAttachable = true;

		[NonSerialized]
		private IGraphItem parent;

		/// <summary>
		/// Notifies that the chart's configuration has changed.
		/// </summary>
		public event EventHandler Change;

		public object Clone()
		{
			ChartAreasCollection clone = new ChartAreasCollection();
			foreach (ChartArea area in this)
				clone.Add((ChartArea)area.Clone());
			return clone;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		bool IGraphItem.IsAttachable
		{
			get { return isAttachable; }
			set { isAttachable = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		IGraphItem IGraphItem.Parent
		{
			get { return parent; }
		}

		void IGraphItem.AttachParent(IGraphItem parent)
		{
			if (!isAttachable)
				return;
			this.parent = parent;
			((IGraphItem)this).IsDirty = true;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		bool IGraphItem.IsDirty
		{
			get { return true; }
			set
			{
				if (value)
				{
					if (parent != null)
						parent.IsDirty = true;
					Change?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public ChartArea this[int index]
		{
			get { return (ChartArea)List[index]; }
			set
			{
				List[index] = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Returns the chart area with the given name, or null.
		/// </summary>
		public ChartArea this[string name]
		{
			get
			{
				foreach (ChartArea area in List)
					if (area.Name == name)
						return area;
				return null;
			}
		}

		public int Add(ChartArea value)
		{
			return List.Add(value);
		}

		public bool Contains(ChartArea value)
		{
			return List.Contains(value);
		}

		public void CopyTo(ChartArea[] array, int index)
		{
			List.CopyTo(array, index);
		}

		public int IndexOf(ChartArea value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, ChartArea value)
		{
			List.Insert(index, value);
		}

		public void Remove(ChartArea value)
		{
			if (List.Contains(value))
				List.Remove(value);
		}

		/// <summary>
		/// After an area is removed, drops the last column, or else the last row, of the chart's
		/// grid layout while the remaining cells still hold every area.
		/// </summary>
		internal void TryToDecreaseGridLayout()
		{
			GridLayout grid = (parent as SharpGraphPropertyHolder)?.GridLayout;
			if (grid == null)
				return;
			if (grid.Columns > 1 && (grid.Columns - 1) * grid.Rows >= Count)
				grid.Columns--;
			else if (grid.Rows > 1 && grid.Columns * (grid.Rows - 1) >= Count)
				grid.Rows--;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((IGraphItem)value).AttachParent(this);
			((IGraphItem)this).IsDirty = true;
		}

		protected override void OnClearComplete()
		{
			((IGraphItem)this).IsDirty = true;
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((IGraphItem)this).IsDirty = true;
			((ChartArea)value).ClearIngoingReferences();
		}

		public override bool Equals(object obj)
		{
			if (obj is ChartAreasCollection other)
			{
				if (Count != other.Count)
					return false;
				for (int i = 0; i < Count; i++)
					if (!this[i].Equals(other[i]))
						return false;
				return true;
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return 1;
		}
	}
}
