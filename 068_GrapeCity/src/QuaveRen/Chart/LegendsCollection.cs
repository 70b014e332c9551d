/*
 * A typed list of Legend objects that joins the chart's parent and dirty notification chain.
 * Inserting a legend attaches this collection as its parent. When the collection belongs to a
 * chart, an inserted legend whose dock area was not set explicitly is docked to the first chart
 * area. Any removal or clear marks the collection dirty, which forwards to the parent and raises
 * Change. Removed legends also have their ingoing references cleared. OwnerChart is found only
 * through a SharpGraphPropertyHolder parent, so without one the docking and design-mode steps are
 * skipped.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.InternalC;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Summary description for LegendCollection.
	/// </summary>
	[Editor("GrapeCity.QuaveRen.Chart.Win.Editors.LegendsEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[TypeConverter(typeof(StdCollectionTypeConverter))]
	[Serializable]
	public sealed class LegendsCollection : CollectionBase, IGraphItem, ICloneable
	{
		#region Fields (2)

		private bool isAttachable = true;

		/// <summary>
		/// Set only through AttachParent and read by OwnerChart; it is not serialized, so a
		/// deserialized collection has no parent until attached again.
		/// </summary>
		[NonSerialized]
		private IGraphItem parent;

		#endregion Fields

		#region Constructors (1)

		/// <summary>
		/// Default constructor
		/// </summary>
		public LegendsCollection()
		{
		}

		#endregion Constructors

		#region Methods (18)

		/// <summary>
		/// The copy has no parent and no Change subscribers, so its OwnerChart is null and adding
		/// the cloned legends does not re-dock them.
		/// </summary>
		public object Clone()
		{
			LegendsCollection lc = new LegendsCollection();
			foreach (Legend l in this)
				lc.Add((Legend)l.Clone());
			return lc;
		}

		#region Events (1)

		/// <summary>
		/// Notifies that the chart's configuration has changed
		/// </summary>
		public event EventHandler Change;

		#endregion Events

		#region IGraphItem Members

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		bool IGraphItem.IsAttachable
		{
			get
			{
				return isAttachable;
			}
			set
			{
				isAttachable = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		IGraphItem IGraphItem.Parent
		{
			get
			{
				return parent;
			}
		}

		void IGraphItem.AttachParent(IGraphItem parent)
		{
			// When IsAttachable is false the call is ignored and no dirty notice is sent.
			if (!isAttachable)
				return;
			this.parent = parent;
			((IGraphItem)this).IsDirty = true;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		bool IGraphItem.IsDirty
		{
			get
			{
				// The collection keeps no dirty state of its own: it always reports dirty, and
				// assigning false does nothing.
				return true;
			}
			set
			{
				if (value)
				{
					if (parent != null)
						parent.IsDirty = true;
					if (Change != null)
						Change(this, EventArgs.Empty);
				}
			}
		}

		#endregion

		public Legend this[int index]
		{
			get { return (Legend)base.List[index]; }
			// Assignment through the indexer does not run OnInsertComplete, so the parent is
			// attached here and no default dock area is applied.
			set
			{
				base.List[index] = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Return the legend with the given name
		/// </summary>
		public Legend this[string legendName]
		{
			get
			{
				foreach (Legend l in List)
					if (l.Name == legendName)
						return l;
				return null;
			}
		}

		public int Add(Legend value)
		{
			return base.List.Add(value);
		}

		public void AddRange(Legend[] range)
		{
			if (range != null && range.Length != 0)
			{
				for (int i = 0; i < range.Length; i++)
				{
					Legend value = range[i];
					this.Add(value);
				}

				// FixReferences runs once, after the whole range is added, and only when the
				// owning chart is in design mode; a null or empty range does nothing.
				if (OwnerChart is { IsDesignMode: true })
					OwnerChart.FixReferences();
			}
		}

		public bool Contains(Legend value)
		{
			return base.List.Contains(value);
		}

		public void CopyTo(Legend[] array, int index)
		{
			base.List.CopyTo(array, index);
		}

		public int IndexOf(Legend value)
		{
			return base.List.IndexOf(value);
		}

		public void Insert(int index, Legend value)
		{
			base.List.Insert(index, value);
		}

		public void Remove(Legend value)
		{
			// CollectionBase throws when asked to remove an absent item, so this check turns that
			// case into a no-op.
			if (base.List.Contains(value))
			{
				base.List.Remove(value);
				((IGraphItem)this).IsDirty = true;
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			Legend l = (Legend)value;
			((IGraphItem)l).AttachParent(this);
			ISharpGraph ch = OwnerChart;
			// A legend with an explicitly set dock area keeps it; otherwise it goes to the first
			// chart area, or is left as is when the chart has none.
			if (ch != null && !l.dockAreaSetExplicitly)
			{
				ChartArea ca = ch.ChartAreas.Count > 0 ? ch.ChartAreas[0] : null;
				if (ca != null)
					l.DockArea = ca;
			}
		}

		public void Clear()
		{
			// This hides CollectionBase.Clear. Outside design mode, or with no owner chart, each
			// legend's ingoing references are cleared first, because base.Clear does not run
			// OnRemoveComplete for each item.
			if (OwnerChart == null || !OwnerChart.IsDesignMode)
				foreach (Item item in this)
					item.ClearIngoingReferences();
			base.Clear();
		}

		protected override void OnClearComplete()
		{
			((IGraphItem)this).IsDirty = true;
			base.OnClearComplete();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((IGraphItem)this).IsDirty = true;
			((Legend)value).ClearIngoingReferences();
			base.OnRemoveComplete(index, value);
		}

		#endregion Methods

		internal ISharpGraph OwnerChart
		{
			// Null unless the parent is a SharpGraphPropertyHolder.
			get { return parent is SharpGraphPropertyHolder gg ? gg.kmm : null; }
		}

		public override bool Equals(object obj)
		{
			if (obj is LegendsCollection o)
			{
				// Collections are equal when their counts match and their legends are equal
				// pairwise in order.
				if (this.Count != o.Count)
					return false;
				for (int i = 0; i < Count; i++)
					if (this[i].Equals(o[i]) == false)
						return false;
				return true;
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			// A constant hash keeps collections that are equal by count and order hashing alike.
			return 1;
		}
	}
}
