/*
 * Keeps a two-way mapping between item positions and display ranks, used to reorder or hide items
 * without moving them. rankFromIndex gives each index its rank, or -1 once virtually removed;
 * indexFromRank lists the indexes in rank order. Every public change ends with CheckInvariant,
 * which asserts, only in debug builds, that the two lists mirror each other.
 */
using System.Diagnostics;
using System.Collections.Generic;

namespace C1.WPF.SpreadSheet
{
	internal class Ranking {
		List<int> rankFromIndex = new List<int>();
		List<int> indexFromRank = new List<int>();

		public int Count {
			get {
				return rankFromIndex.Count;
			}
		}

		public int RankedCount {
			get {
				return indexFromRank.Count;
			}
		}

		public int RankFromIndex(int index) {
			if (index < 0 || rankFromIndex.Count <= index) return -1;
			return rankFromIndex[index];
		}

		public int IndexFromRank(int rank) {
			if (indexFromRank.Count <= rank) return -1;
			return indexFromRank[rank];
		}

		/// <summary>
		/// Gives oldIndex the rank now held by newIndex and shifts the ranks between them by one.
		/// For example, identity order of 4 with VirtualMove(0, 2) yields indexFromRank [1, 2, 0,
		/// 3].
		/// </summary>
		public void VirtualMove(int oldIndex, int newIndex) {
			int oldRank = rankFromIndex[oldIndex];
			int newRank = rankFromIndex[newIndex];
			if (oldRank < newRank) {
				for (int rank  = oldRank; rank < newRank; rank++) {
					int temp = indexFromRank[rank + 1];
					indexFromRank[rank] = temp;
					rankFromIndex[temp] = rank;
				}
				indexFromRank[newRank] = oldIndex;
				rankFromIndex[oldIndex] = newRank;
			} else {
				for (int rank = oldRank; newRank < rank; rank--) {
					int temp = indexFromRank[rank - 1];
					indexFromRank[rank] = temp;
					rankFromIndex[temp] = rank;
				}
				indexFromRank[newRank] = oldIndex;
				rankFromIndex[oldIndex] = newRank;
			}
			CheckInvariant();
		}

		/// <summary>
		/// Drops the item from rank order and marks its index -1, then closes the gap by
		/// decrementing every higher rank.
		/// </summary>
		public void VirtualRemove(int index) {
			int rank = rankFromIndex[index];
			indexFromRank.RemoveAt(rank);
			rankFromIndex[index] = -1;
			for (int i = 0; i < rankFromIndex.Count; i++) {
				if (rankFromIndex[i] <= rank) continue;
				rankFromIndex[i]--;
			}
			CheckInvariant();
		}

		/// <summary>
		/// Both lists are walked with the same i, so they must be the same length here, with no
		/// virtual removal outstanding.
		/// </summary>
		public void OnAdded(int index, int count) {
			Debug.Assert(0 <= index);
			Debug.Assert(index <= rankFromIndex.Count);
			for (int i = 0; i < rankFromIndex.Count; i++) {
				if (index <= rankFromIndex[i]) {
					rankFromIndex[i] += count;
				}
				if (index <= indexFromRank[i]) {
					indexFromRank[i] += count;
				}
			}
			int[] newRanks = new int[count];
			for (int i = 0; i < count; i++) {
				newRanks[i] = i + index;
			}
			rankFromIndex.InsertRange(index, newRanks);
			indexFromRank.InsertRange(index, newRanks);
			CheckInvariant();
		}

		/// <summary>
		/// Makes no change when total is below Count + count. For example, Count 3, OnAdded(1, 1,
		/// 6) inserts one item at 1, then appends two at 4.
		/// </summary>
		public void OnAdded(int index, int count, int total) {
			if (total < Count + count) return;
			OnAdded(index, count);
			Debug.Assert(this.Count <= total);
			OnAdded(this.Count, total - this.Count);
			CheckInvariant();
		}

		public void OnRemoved(int index, int count) {
			for (int i = 0; i < count; i++) {
				indexFromRank.Remove(i + index);
			}
			rankFromIndex.RemoveRange(index, count);
			// Renumbers the shifted indexes and rebuilds each remaining rank from its position in
			// indexFromRank.
			for (int i = 0; i < indexFromRank.Count; i++) {
				if (index <= indexFromRank[i]) {
					indexFromRank[i] -= count;
				}
				rankFromIndex[indexFromRank[i]] = i;
			}
			CheckInvariant();
		}

		public void OnReset(int count) {
			rankFromIndex.Clear();
			indexFromRank.Clear();
			for (int i = 0; i < count; i++) {
				rankFromIndex.Add(i);
				indexFromRank.Add(i);
			}
			CheckInvariant();
		}

		void CheckInvariant() {
			int removeCnt = 0;
			for (int i = 0; i < rankFromIndex.Count; i++) {
				int rank = rankFromIndex[i];
				if (rank == -1) {
					removeCnt++;
					continue;
				}
				int invIndex = indexFromRank[rank];
				Debug.Assert(invIndex == i);
			}
			Debug.Assert(indexFromRank.Count + removeCnt == rankFromIndex.Count);
		}
	}
}
