using System.Collections;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.InternalC;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.Globalization;


namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Group of indexed value lists.
	/// </summary>
	internal sealed class ElementGroup : PointValueProvider
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ElementGroup() : base() { }

		#region data member field

		private string valuesSource = null;
		/// <summary>
		/// Name of the data field the group is bound to.
		/// </summary>
		public string GroupName
		{
			get { return this.valuesSource; }
			set { this.valuesSource = value; }
		}

		private ArrayList values = new ArrayList();
		/// <summary>
		/// Underlying list object.
		/// </summary>
		public ArrayList Items
		{
			get { return this.values; }
		}

		private int valuesIndex;
		private SeriesBuffer valuesModel;
		/// <summary>
		/// Passes the point data to this group and to its child providers.
		/// </summary>
		/// <param name="lastValue">point data</param>
		internal override void SetPointData(PointData lastValue)
		{
			// The group itself is updated first, then each child that is also a provider; children
			// that only implement IIndexedList are skipped.
			base.SetPointData(lastValue);
			foreach (IIndexedList v in this.values)
			{
				PointValueProvider provider = v as PointValueProvider;
				if (provider != null) provider.SetPointData(lastValue);
			}
		}

		/// <summary>
		/// Attaches the group to a series buffer
		/// </summary>
		/// <param name="menager">series buffer</param>
		internal void AttachContext(SeriesBuffer menager)
		{
			// The reference is stored even when null, which detaches the group so the indexer
			// returns null.
			this.valuesModel = menager;
			if (menager == null) return;
			// The field slot is the buffer's count before declaring, so each attached group takes
			// the next free slot. Attaching the same group twice declares a second slot and leaves
			// the first unused.
			this.valuesIndex = menager.GetCount();
			menager.DeclareDataField(this.valuesIndex, this.valuesSource);
		}

		public int AddItem(IIndexedList a)
		{
			return values.Add(a);
		}
		#endregion

		#region indexed property
		public override int Count
		{
			get
			{
				// Starts at 1, not 0, so an empty group or one whose lists are all empty still
				// reports a single point.
				int cnt = 1;
				foreach (IIndexedList source in this.values)
				{
					// The group is as long as its longest child list; shorter lists are not padded
					// here.
					int n = source.Count;
					if (n > cnt) cnt = n;
				}
				return cnt;
			}
		}

		public override object this[int index]
		{
			get
			{
				// The buffer receives the whole list collection plus the requested index, so it
				// decides which child list supplies the value.
				object[] p = { this.values, index };
				object rv = null;
				// Without an attached buffer every index yields null.
				if (this.valuesModel != null) this.valuesModel.RetrieveValue(this.valuesIndex, p, out rv);
				return rv;
			}
		}

		#endregion

	}
}
