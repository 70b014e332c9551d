namespace GrapeCity.QuaveRen.Chart.Win
{
	/// <summary>
	/// Describes the element in which the specified point was found.
	/// </summary>
	public sealed class HitTest
	{
		#region Fields
		private Item _item;
		private int _itemCount;
		#endregion

		#region Constructor
		/// <summary>
		/// Private so that instances come only from the internal constructor, which means a HitTest
		/// is never built outside this assembly without an item and a count.
		/// </summary>
		private HitTest()
		{
		}

		/// <summary>
		/// The item count is stored as given, with no check against zero, negative values or the
		/// item itself.
		/// </summary>
		internal HitTest(Item item, int itemCount)
		{
			_item = item;
			_itemCount = itemCount;
		}
		#endregion

		#region Public propeties
		/// <summary>
		/// Item of chart element on which hit was detected.
		/// For the series point it will be <see cref="Item"/> object, for other elements - object that is a part of <see cref="Label"/>,<see cref="Axis"/> or <see cref="ChartData"/>
		/// </summary>
		public Item Item
		{
			get
			{
				return _item;
			}
		}

		/// <summary>
		/// Is number of chart elements under point on which hit was detected. Might be used by in cases when several elements intersect on same point.
		/// </summary>
		public int ItemCount
		{
			get
			{
				return _itemCount;
			}
		}
		#endregion
	}
}
