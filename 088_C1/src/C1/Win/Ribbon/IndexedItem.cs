namespace C1.Win.Ribbon
{
	/// <summary>
	/// A group paired with its position in the list it came from, so that the ribbon can order the groups by another key
	/// and still write results at their original index.
	/// </summary>
	internal struct IndexedItem<TGroup, TIndex>
	{
		internal IndexedItem(TGroup group, TIndex index)
		{
			Group = group;
			Index = index;
		}

		internal TGroup Group { get; }

		internal TIndex Index { get; }
	}
}
