namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	using System.ComponentModel;

	using FarPoint.Win.Spread;

	/// <summary>
	/// Represents a tab label in the ribbon.
	/// </summary>
	public sealed class RibbonTab
	{
		/// <summary>
		/// The cached sheet and pair of ints record the state the tab was last computed for.
		/// TryUpdateCache reports when they change.
		/// </summary>
		RibbonGroupCollection groups;
		int updateCount;
		SheetView cachedSheet;
		int cachedFirst;
		int cachedSecond;

		/// <summary>
		/// Creates a new instance of the <see cref="RibbonTab"/> class.
		/// </summary>
		public RibbonTab() : this(RibbonTabType.Custom, null)
		{
		}

		internal RibbonTab(RibbonTabType trp, string name)
		{
			TabType = trp;
			var item = new global::RibbonTabItem();
			item.Tag = this;
			groups = new RibbonGroupCollection(item);
			Core = item;
			Name = name;
		}

		SheetView CachedSheet { get { return cachedSheet; } set { cachedSheet = value; } }

		int CachedFirst { get { return cachedFirst; } set { cachedFirst = value; } }

		int CachedSecond { get { return cachedSecond; } set { cachedSecond = value; } }

		/// <summary>
		/// Invalidates the cached state of this tab, which will cause it to be recalculated.
		/// </summary>
		public void InvalidateState()
		{
			CachedSheet = null;
			CachedFirst = int.MinValue;
		}

		internal bool IsCacheEmpty()
		{
			// An empty cache only counts while the tab is enabled. A disabled tab always reports
			// false here.
			return Enabled && CachedSheet==null && CachedFirst==int.MinValue;
		}

		internal bool IsCacheStale(SheetView view, int ss, int cs)
		{
			return CachedFirst!=ss || CachedSecond!=cs || CachedSheet!=view;
		}

		/// <summary>
		/// Returns true and stores the new values only when any of the three differs from the
		/// cache, so repeated calls with the same state return false.
		/// </summary>
		internal bool TryUpdateCache(SheetView view, int ss, int cs)
		{
			if(IsCacheStale(view, ss, cs))
			{
				CachedSheet = view;
				CachedFirst = ss;
				CachedSecond = cs;
				return true;
			}
			return false;
		}

		internal RibbonTabType TabType { get; private set; }

		/// <summary>
		/// Gets or sets the name of the tab, which can be used to access the tab, instead of using an index.
		/// </summary>
		public string Name {
			get { return Core.Name; }
			set { Core.Name = value; }
		}

		/// <summary>
		/// Gets or sets the text that appears on the tab in the ribbon.
		/// </summary>
		[Localizable(true)]
		public string Text {
			get { return Core.Text; }
			set { Core.Text = value; }
		}

		/// <summary>
		/// Gets or sets the text that shows when a ribbon has focus and the user presses the ALT key.
		/// </summary>
		/// <remarks>
		/// The <see cref="KeyTip"/> should be one or two characters for best results. To assign
		/// a longer string, use semi-colon characters (;) to separate multiple strings.
		/// </remarks>
		[DefaultValue("")]
		[Localizable(true)]
		public string KeyTip {
			get { return Core.KeyTip; }
			set { Core.KeyTip = value; }
		}

		/// <summary>
		/// Gets or sets whether the tab is visible.
		/// </summary>
		[DefaultValue(true)]
		public bool Visible {
			get { return Core.Visible; }
			set { Core.Visible = value; }
		}

		/// <summary>
		/// Gets or sets whether the tab is enabled.
		/// </summary>
		[DefaultValue(true)]
		public bool Enabled {
			get { return Core.Enabled; }
			set { Core.Enabled = value; }
		}

		/// <summary>
		/// Gets or sets whether the tab can be clicked in the ribbon to make it active.
		/// </summary>
		[DefaultValue(true)]
		public bool Clickable {
			get { return Core.Clickable; }
			set { Core.Clickable = value; }
		}

		/// <summary>
		/// Gets or sets whether the tab is selected.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected {
			get { return Core.Selected; }
			set { Core.Selected = value; }
		}

		/// <summary>
		/// Calls nest. Only the first call (count 0 to 1) runs DisableTemporarily on every group, and later calls
		/// just increase the count.
		/// </summary>
		internal void BeginUpdate()
		{
			if(updateCount==0)
			{
				updateCount = 1;
				foreach(var rg in Groups) rg.DisableTemporarily();
			}
			else ++updateCount;
		}

		/// <summary>
		/// RestoreEnabled runs on every group only when the count drops back to zero. Passing set0 resets the
		/// count to zero without running RestoreEnabled on the groups.
		/// </summary>
		internal void EndUpdate(bool set0 = false)
		{
			if(set0) updateCount = 0;
			else if(updateCount!=0 && --updateCount==0)
			{
				foreach(var rg in Groups) rg.RestoreEnabled();
			}
		}

		/// <summary>
		/// Gets the collection of <see cref="RibbonGroup"/> items in this <see cref="RibbonTab"/>.
		/// </summary>
		public RibbonGroupCollection Groups { get { return groups; } }

		internal global::RibbonTabItem Core { get; private set; }
	}
}
