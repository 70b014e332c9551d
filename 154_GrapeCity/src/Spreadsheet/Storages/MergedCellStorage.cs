/*
 * Keeps the set of merged-cell rectangles of a sheet, answers hit, intersection and containment
 * queries against it, and adjusts it when rows or columns are inserted, removed or shifted and
 * when blocks are moved, swapped or copied. Up to 16 ranges live in a flat Reference array that is
 * searched linearly. The 17th Merge moves them all into an RTree<string>, and the UnMerge
 * overloads return to an array once 8 or fewer remain. A null _list is what marks tree form, and
 * _length counts ranges in either form, so most methods branch on _list first. Tree calls take
 * coordinates as left, top, right, bottom (column, row, column2, row2), and nodes are turned back
 * into Reference as Top, Left, Bottom, Right.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Storages;

/// <summary>
/// Ranges are inclusive Reference rectangles (Row..Row2, Column..Column2). Merge does not check for
/// duplicates, so merging the same range twice stores it twice.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public sealed class MergedCellStorage : IEnumerable<Reference>
{
	private const int InitListCount = 16;

	/// <summary>
	/// Array form of the set, in which only the first _length slots are live. Null means the set is
	/// held in _rtree instead.
	/// </summary>
	private Reference[] _list;

	/// <summary>
	/// Tree form, set while _list is null. Entries carry a null payload and are told apart only by
	/// their coordinates.
	/// </summary>
	private RTree<string> _rtree;

	/// <summary>
	/// Number of stored ranges in whichever form is active.
	/// </summary>
	private int _length;

	/// <summary>
	/// A capacity above 16 starts straight in tree form and leaves _list null. Otherwise an array
	/// is preallocated, or the shared empty array is used when capacity is 0; Merge grows that
	/// empty array to length 1 on first use.
	/// </summary>
	public MergedCellStorage(int capacity = 16)
	{
		if (capacity > 16)
		{
			_rtree = new RTree<string>(16);
			return;
		}
		_list = ((capacity == 0) ? EmptyArray<Reference>.Instance : new Reference[MathHelper.NextLargestPowerOf2(capacity - 1)]);
	}

	/// <summary>
	/// Passing _length lets the constructor pick tree form when more than 16 ranges are held. The
	/// count is then copied, and the array or tree in use is cloned into the new instance.
	/// </summary>
	internal MergedCellStorage Clone()
	{
		MergedCellStorage mergedCellStorage = new MergedCellStorage(_length);
		mergedCellStorage._length = _length;
		if (_list != null)
		{
			mergedCellStorage._list = ArrayHelper.Clone(_list);
		}
		else
		{
			mergedCellStorage._rtree = _rtree.Clone();
		}
		return mergedCellStorage;
	}

	public bool IsEmpty()
	{
		return _length == 0;
	}

	/// <summary>
	/// Reports whether any stored range intersects the rectangle row..row2, column..column2. The
	/// array is scanned up to the first hit, and the tree answers through QueryIndex, where -1
	/// means no match. An empty storage returns false without touching either store.
	/// </summary>
	public bool ContainsMergedCell(int row, int column, int row2, int column2)
	{
		int num = _length;
		if (num != 0)
		{
			Reference[] list = _list;
			if (list != null)
			{
				Reference reference = new Reference(row, column, row2, column2);
				int num2 = 0;
				while (true)
				{
					if (list[num2].IsIntersected(ref reference))
					{
						break;
					}
					int num3 = num2 + 1;
					num2 = num3;
					if (num3 != num)
					{
						continue;
					}
					return false;
				}
				return true;
			}
			// Tree arguments are column-first, so passing row first would query a transposed
			// rectangle.
			return _rtree.QueryIndex(column, row, column2, row2) != -1;
		}
		return false;
	}

	/// <summary>
	/// Unlike ContainsMergedCell, this uses the IsOverlapped test rather than IsIntersected: the
	/// rectangle must lie within a stored range.
	/// </summary>
	internal bool IsOverlap(int row, int column, int row2, int column2)
	{
		int num = _length;
		if (num != 0)
		{
			Reference[] list = _list;
			if (list != null)
			{
				Reference reference = new Reference(row, column, row2, column2);
				int num2 = 0;
				while (true)
				{
					if (reference.IsOverlapped(ref list[num2]))
					{
						break;
					}
					int num3 = num2 + 1;
					num2 = num3;
					if (num3 != num)
					{
						continue;
					}
					return false;
				}
				return true;
			}
			// In tree form the containment test is delegated to RTree.Find with a null payload,
			// and -1 means no stored range qualifies.
			return _rtree.Find(column, row, column2, row2, null) != -1;
		}
		return false;
	}

	/// <summary>
	/// Both Reference overloads only unpack the corners into the four-int Merge.
	/// </summary>
	[CLSCompliant(false)]
	public void Merge(ref Reference range)
	{
		Merge(range.Row, range.Column, range.Row2, range.Column2);
	}

	public void Merge(Reference range)
	{
		Merge(range.Row, range.Column, range.Row2, range.Column2);
	}

	/// <summary>
	/// Appends a range without checking for duplicates or overlap with existing ranges. In array
	/// form a full array doubles (0 to 1, 1 to 2, 2 to 4 and so on). When 16 ranges are already
	/// stored, the call instead copies all 16 into a new tree and inserts the new range there. From
	/// then on _list stays null until an UnMerge brings the count down to 8 or fewer.
	/// </summary>
	public void Merge(int row, int column, int row2, int column2)
	{
		int num = _length;
		Reference[] list = _list;
		if (list != null)
		{
			if (num == 16)
			{
				// Clearing _list sends every later call down the tree branch.
				_list = null;
				RTree<string> rTree = (_rtree = new RTree<string>(32));
				int num2 = 0;
				while (true)
				{
					Reference reference = list[num2];
					rTree.Insert(reference.Column, reference.Row, reference.Column2, reference.Row2, null);
					int num3 = num2 + 1;
					num2 = num3;
					if (num3 != num)
					{
						continue;
					}
					break;
				}
				rTree.Insert(column, row, column2, row2, null);
			}
			else
			{
				if (list.Length == num)
				{
					Array.Resize(ref list, (num == 0) ? 1 : (num << 1));
					_list = list;
				}
				list[num] = new Reference(row, column, row2, column2);
			}
		}
		else
		{
			_rtree.Insert(column, row, column2, row2, null);
		}
		// Counted once for both branches, including the conversion path, where the tree now holds
		// num + 1 entries.
		_length = num + 1;
	}

	/// <summary>
	/// Point lookup that returns the first stored range containing the cell. The tree is queried
	/// with a zero-size rectangle at that cell, and the hit node's bounds are rebuilt as a
	/// Reference. On a miss mergedCell is default.
	/// </summary>
	public bool Find(int row, int column, out Reference mergedCell)
	{
		int num = _length;
		if (num != 0)
		{
			Reference[] list = _list;
			if (list != null)
			{
				for (int i = 0; i < num; i++)
				{
					if (list[i].Contains(row, column))
					{
						mergedCell = list[i];
						return true;
					}
				}
			}
			else
			{
				RTree<string> rTree = _rtree;
				int num2 = rTree.QueryIndex(column, row, column, row);
				if (num2 != -1)
				{
					RTree<string>.RTreeNode rTreeNode = rTree._nodes[num2];
					mergedCell = new Reference(rTreeNode.Top, rTreeNode.Left, rTreeNode.Bottom, rTreeNode.Right);
					return true;
				}
			}
		}
		mergedCell = default(Reference);
		return false;
	}

	/// <summary>
	/// Returns the first stored range that Overlaps the rectangle, or Reference.Empty if none does.
	/// The tree query only narrows candidates by intersection, so each candidate is rebuilt and
	/// checked again with the same Overlaps test the array path uses.
	/// </summary>
	internal Reference FindOverlap(int row, int column, int row2, int column2)
	{
		int num = _length;
		if (num != 0)
		{
			Reference[] list = _list;
			if (list != null)
			{
				for (int i = 0; i < num; i++)
				{
					if (list[i].Overlaps(row, column, row2, column2))
					{
						return list[i];
					}
				}
			}
			else
			{
				RTree<string> rTree = _rtree;
				int resultCount = 0;
				int[] array = null;
				rTree.QueryIndexesRef(column, row, column2, row2, ref resultCount, ref array);
				if (resultCount != 0)
				{
					RTree<string>.RTreeNode[] nodes = rTree._nodes;
					for (int j = 0; j != resultCount; j++)
					{
						RTree<string>.RTreeNode rTreeNode = nodes[array[j]];
						Reference result = new Reference(rTreeNode.Top, rTreeNode.Left, rTreeNode.Bottom, rTreeNode.Right);
						if (result.Overlaps(row, column, row2, column2))
						{
							return result;
						}
					}
				}
			}
		}
		return Reference.Empty;
	}

	/// <summary>
	/// The array path uses the same IsIntersected test as ContainsMergedCell. The tree path asks
	/// ContainsEntry instead.
	/// </summary>
	internal bool IsIntersectWith(int row, int column, int row2, int column2)
	{
		int num = _length;
		if (num != 0)
		{
			Reference[] list = _list;
			Reference reference = new Reference(row, column, row2, column2);
			if (list != null)
			{
				// The count argument limits the search to the first num slots, so spare capacity
				// past _length is never tested.
				if (Array.FindIndex(list, 0, num, r => r.IsIntersected(reference)) >= 0)
				{
					return true;
				}
			}
			else
			{
				RTree<string> rTree = _rtree;
				return rTree.ContainsEntry(column, row, column2, row2);
			}
		}
		return false;
	}

	/// <summary>
	/// Lazy sequence of the stored ranges that intersect the rectangle. As an iterator it reads
	/// nothing until enumeration starts, so the count and the form are those seen at the first
	/// MoveNext.
	/// </summary>
	public IEnumerable<Reference> Find(int row, int column, int row2, int column2)
	{
		int length = _length;
		if (length != 0)
		{
			Reference[] list = _list;
			if (list != null)
			{
				for (int i = 0; i < length; i++)
				{
					Reference reference = list[i];
					if (reference.IsIntersected(row, column, row2, column2))
					{
						yield return reference;
					}
				}
				yield break;
			}
			RTree<string> tree = _rtree;
			int count = 0;
			int[] indexes = null;
			tree.QueryIndexesRef(column, row, column2, row2, ref count, ref indexes);
			if (count != 0)
			{
				RTree<string>.RTreeNode[] nodes = tree._nodes;
				for (int j = 0; j != count; j++)
				{
					RTree<string>.RTreeNode rTreeNode = nodes[indexes[j]];
					Reference mergedCell = new Reference(rTreeNode.Top, rTreeNode.Left, rTreeNode.Bottom, rTreeNode.Right);
					yield return mergedCell;
				}
			}
		}
	}

	/// <summary>
	/// FindInternal starts counting at the array's current length, so matches are appended after
	/// whatever mergedCells already holds. The array is then trimmed to exactly the filled length,
	/// or replaced by the shared empty array when the total is zero.
	/// </summary>
	internal bool Find(int row, int column, int row2, int column2, ref Reference[] mergedCells)
	{
		int mergedLength = 0;
		bool result = FindInternal(row, column, row2, column2, ref mergedCells, ref mergedLength);
		if (mergedLength == 0)
		{
			mergedCells = EmptyArray<Reference>.Instance;
		}
		else if (mergedCells.Length != mergedLength)
		{
			Array.Resize(ref mergedCells, mergedLength);
		}
		return result;
	}

	/// <summary>
	/// Fills mergedCells from index 0, overwriting earlier contents. The array can end up longer
	/// than mergedLength, so only the first mergedLength entries are results.
	/// </summary>
	public bool Find(int row, int column, int row2, int column2, ref Reference[] mergedCells, out int mergedLength)
	{
		if (mergedCells == null)
		{
			mergedCells = EmptyArray<Reference>.Instance;
		}
		mergedLength = 0;
		return FindCore(row, column, row2, column2, ref mergedCells, ref mergedLength);
	}

	/// <summary>
	/// Treats the whole current length of the array as entries already filled and appends after
	/// them. A null array counts as empty.
	/// </summary>
	internal bool FindInternal(int row, int column, int row2, int column2, ref Reference[] mergedCells, ref int mergedLength)
	{
		if (mergedCells == null)
		{
			mergedCells = EmptyArray<Reference>.Instance;
		}
		mergedLength = mergedCells.Length;
		return FindCore(row, column, row2, column2, ref mergedCells, ref mergedLength);
	}

	/// <summary>
	/// Shared search that writes hits into mergedCells from mergedLength onward and advances
	/// mergedLength. In array form each hit resizes the array to twice the count so far (1 for the
	/// first hit), so four hits leave lengths 1, 2, 4 and 6 with mergedLength 4. In tree form the
	/// array is resized once by the number of query results, and every returned node is copied out.
	/// Returns whether anything was added.
	/// </summary>
	private bool FindCore(int row, int column, int row2, int column2, ref Reference[] mergedCells, ref int mergedLength)
	{
		bool result = false;
		int num = _length;
		if (num != 0)
		{
			Reference[] list = _list;
			if (list != null)
			{
				for (int i = 0; i < num; i++)
				{
					Reference reference;
					if ((reference = list[i]).IsIntersected(row, column, row2, column2))
					{
						Array.Resize(ref mergedCells, (mergedLength == 0) ? 1 : (mergedLength << 1));
						mergedCells[mergedLength++] = reference;
						result = true;
					}
				}
			}
			else
			{
				RTree<string> rTree = _rtree;
				int resultCount = 0;
				int[] array = null;
				rTree.QueryIndexesRef(column, row, column2, row2, ref resultCount, ref array);
				if (resultCount != 0)
				{
					Array.Resize(ref mergedCells, mergedLength + resultCount);
					RTree<string>.RTreeNode[] nodes = rTree._nodes;
					for (int num2 = 0; num2 != resultCount; num2++)
					{
						RTree<string>.RTreeNode rTreeNode = nodes[array[num2]];
						mergedCells[mergedLength++] = new Reference(rTreeNode.Top, rTreeNode.Left, rTreeNode.Bottom, rTreeNode.Right);
					}
					result = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Grows a rectangle, starting from the given one, until no stored range crosses its edge.
	/// Every range that intersects it without lying inside it is unioned in, and the scan repeats
	/// because the larger rectangle can reach new ranges. Example: ranges at rows 0-1, cols 0-1 and
	/// rows 1-3, cols 1-3, input cell 0,0. The first pass takes in both, growing the rectangle to
	/// rows 0-3, cols 0-3, and the second pass finds both inside and stops. Returns true when any
	/// range touched the rectangle.
	/// </summary>
	public bool Find(int row, int column, int row2, int column2, out Reference unionedMergedCell)
	{
		bool flag = false;
		unionedMergedCell = new Reference(row, column, row2, column2);
		int num = _length;
		if (num != 0)
		{
			Reference[] list = _list;
			if (list != null)
			{
				bool flag2;
				do
				{
					flag2 = false;
					for (int i = 0; i < num; i++)
					{
						Reference reference;
						if ((reference = list[i]).IsOverlapped(unionedMergedCell.Row, unionedMergedCell.Column, unionedMergedCell.Row2, unionedMergedCell.Column2))
						{
							flag = true;
							continue;
						}
						if (!reference.IsIntersected(unionedMergedCell.Row, unionedMergedCell.Column, unionedMergedCell.Row2, unionedMergedCell.Column2))
						{
							continue;
						}
						unionedMergedCell.Union(ref reference);
						flag = true;
						flag2 = true;
					}
				}
				while (flag2);
			}
			else
			{
				// After each pass that enlarged the rectangle, the tree path queries again with
				// the grown rectangle, reusing the same index buffer. flag is set as soon as the
				// first query returns anything.
				RTree<string> rTree = _rtree;
				int resultCount = 0;
				int[] array = null;
				rTree.QueryIndexesRef(column, row, column2, row2, ref resultCount, ref array);
				if (resultCount != 0)
				{
					while (true)
					{
						bool flag3 = false;
						flag = true;
						RTree<string>.RTreeNode[] nodes = rTree._nodes;
						for (int num2 = 0; num2 != resultCount; num2++)
						{
							RTree<string>.RTreeNode rTreeNode = nodes[array[num2]];
							if (!rTreeNode.IsOverlapped(unionedMergedCell.Row, unionedMergedCell.Column, unionedMergedCell.Row2, unionedMergedCell.Column2))
							{
								unionedMergedCell.Union(rTreeNode.Top, rTreeNode.Left, rTreeNode.Bottom, rTreeNode.Right);
								flag3 = true;
							}
						}
						if (!flag3)
						{
							break;
						}
						rTree.QueryIndexesRef(unionedMergedCell.Column, unionedMergedCell.Row, unionedMergedCell.Column2, unionedMergedCell.Row2, ref resultCount, ref array);
					}
				}
			}
		}
		return flag;
	}

	/// <summary>
	/// Removes every stored range that intersects the rectangle, or, when overlap is true, only
	/// those lying inside it. The array is compacted in place by shifting the tail left without
	/// advancing i, so the element moved into slot i is tested next. Afterwards an emptied set is
	/// reset to the empty array, and a tree left with 8 or fewer ranges is rebuilt as an array. The
	/// return value is also true when that rebuild happens.
	/// </summary>
	public bool UnMerge(int row, int column, int row2, int column2, bool overlap = false)
	{
		bool result = false;
		int num = _length;
		Reference[] list = _list;
		if (list != null)
		{
			int i = 0;
			while (i != num)
			{
				if (list[i].IsIntersected(row, column, row2, column2))
				{
					if (!overlap || list[i].IsOverlapped(row, column, row2, column2))
					{
						int num2 = num - 1;
						if (i != num2)
						{
							Array.Copy(list, i + 1, list, i, num2 - i);
						}
						num--;
						result = true;
					}
					else
					{
						i++;
					}
				}
				else
				{
					i++;
				}
			}
		}
		else
		{
			RTree<string> rTree = _rtree;
			int resultCount = 0;
			int[] array = null;
			rTree.QueryIndexesRef(column, row, column2, row2, ref resultCount, ref array);
			if (resultCount != 0)
			{
				// All matching nodes are gathered before the first Remove, so every query result
				// is read before the tree changes. Removal then goes by coordinates with a null
				// payload.
				RTree<string>.RTreeNode[] nodes = rTree._nodes;
				RTree<string>.RTreeNode[] array2 = new RTree<string>.RTreeNode[resultCount];
				for (int j = 0; j != resultCount; j++)
				{
					int num3 = array[j];
					array2[j] = nodes[num3];
				}
				for (int k = 0; k != resultCount; k++)
				{
					if (!overlap || array2[k].IsOverlapped(row, column, row2, column2))
					{
						result = true;
						rTree.Remove(array2[k].Left, array2[k].Top, array2[k].Right, array2[k].Bottom, (string)null);
						num--;
					}
				}
			}
		}
		if (num == 0)
		{
			_rtree = null;
			_list = EmptyArray<Reference>.Instance;
			_length = 0;
		}
		else
		{
			_length = num;
			// Merge switches to a tree at 17 ranges and this switches back at 8. The gap keeps a
			// set near the boundary from changing form on each add and remove.
			if (list == null && num <= 8)
			{
				RTree<string> rTree2 = _rtree;
				int resultCount2 = 0;
				int[] array3 = null;
				// A query over the whole non-negative coordinate range lists every remaining
				// entry, and those entries are copied into an array sized from that count.
				rTree2.QueryIndexesRef(0, 0, int.MaxValue, int.MaxValue, ref resultCount2, ref array3);
				if (resultCount2 != 0)
				{
					RTree<string>.RTreeNode[] nodes2 = rTree2._nodes;
					_list = new Reference[MathHelper.NextLargestPowerOf2(resultCount2 - 1)];
					result = true;
					for (int l = 0; l < resultCount2; l++)
					{
						int num4 = array3[l];
						_list[l] = new Reference(nodes2[num4].Top, nodes2[num4].Left, nodes2[num4].Bottom, nodes2[num4].Right);
					}
					_rtree = null;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Removes the ranges that lie inside the rectangle. The array is walked from the end, so the
	/// left shift only moves slots that were already checked. The tree form reports how many
	/// entries it removed. Unlike UnMerge, this neither resets an emptied set nor converts a small
	/// tree back to an array.
	/// </summary>
	internal void RemoveOverlap(int row, int column, int row2, int column2)
	{
		int num = _length;
		if (num == 0)
		{
			return;
		}
		Reference[] list = _list;
		if (list != null)
		{
			Reference reference = new Reference(row, column, row2, column2);
			for (int num2 = num - 1; num2 != -1; num2--)
			{
				if (list[num2].IsOverlapped(ref reference))
				{
					int num3 = num2 + 1;
					int num4 = num - num3;
					if (num4 != 0)
					{
						Array.Copy(list, num3, list, num2, num4);
					}
					num--;
				}
			}
			_length = num;
		}
		else
		{
			_length = num - _rtree.RemoveOverlap(row, column, row2, column2);
		}
	}

	/// <summary>
	/// Removes every range that intersects the rectangle and grows unionMergedRange, which starts
	/// as the rectangle itself, to cover each removed range. In tree form all matches but the last
	/// are copied aside and unioned. The last match is removed by its index before any other
	/// removal, and the rest are removed by coordinates. _length then drops by the number of
	/// matches.
	/// </summary>
	internal bool UnMerge(int row, int column, int row2, int column2, out Reference unionMergedRange)
	{
		bool result = false;
		unionMergedRange = new Reference(row, column, row2, column2);
		int num = _length;
		Reference[] list = _list;
		if (list != null)
		{
			int i = 0;
			while (i != num)
			{
				if (list[i].IsIntersected(row, column, row2, column2))
				{
					unionMergedRange.Union(ref list[i]);
					int num2 = num - 1;
					if (i != num2)
					{
						Array.Copy(list, i + 1, list, i, num2 - i);
					}
					num--;
					result = true;
				}
				else
				{
					i++;
				}
			}
		}
		else
		{
			RTree<string> rTree = _rtree;
			int resultCount = 0;
			int[] array = null;
			rTree.QueryIndexesRef(column, row, column2, row2, ref resultCount, ref array);
			if (resultCount != 0)
			{
				RTree<string>.RTreeNode[] nodes = rTree._nodes;
				int num3 = resultCount - 1;
				// With a single match nothing needs copying aside, so no array is allocated and
				// the loops below run zero times.
				RTree<string>.RTreeNode[] array2 = ((resultCount == 1) ? null : new RTree<string>.RTreeNode[num3]);
				for (int j = 0; j != num3; j++)
				{
					int num4 = array[j];
					array2[j] = nodes[num4];
					unionMergedRange.Union(nodes[num4].Top, nodes[num4].Left, nodes[num4].Bottom, nodes[num4].Right);
				}
				int num5 = array[num3];
				unionMergedRange.Union(nodes[num5].Top, nodes[num5].Left, nodes[num5].Bottom, nodes[num5].Right);
				rTree.RemoveEntry(num5);
				for (int k = 0; k != num3; k++)
				{
					rTree.Remove(array2[k].Left, array2[k].Top, array2[k].Right, array2[k].Bottom, (string)null);
				}
			}
			num -= resultCount;
		}
		if (num == 0)
		{
			_rtree = null;
			_list = EmptyArray<Reference>.Instance;
			_length = 0;
		}
		else
		{
			_length = num;
			// When the tree is rebuilt as an array, every remaining range is also unioned into
			// unionMergedRange, not only the removed ones, and the result is reported as true.
			if (list == null && num <= 8)
			{
				RTree<string> rTree2 = _rtree;
				int resultCount2 = 0;
				int[] array3 = null;
				rTree2.QueryIndexesRef(0, 0, int.MaxValue, int.MaxValue, ref resultCount2, ref array3);
				if (resultCount2 != 0)
				{
					_list = new Reference[MathHelper.NextLargestPowerOf2(resultCount2 - 1)];
					result = true;
					RTree<string>.RTreeNode[] nodes2 = rTree2._nodes;
					for (int l = 0; l < resultCount2; l++)
					{
						RTree<string>.RTreeNode rTreeNode = nodes2[array3[l]];
						unionMergedRange.Union(rTreeNode.Top, rTreeNode.Left, rTreeNode.Bottom, rTreeNode.Right);
						_list[l] = new Reference(rTreeNode.Top, rTreeNode.Left, rTreeNode.Bottom, rTreeNode.Right);
					}
					_rtree = null;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// In tree form the tree is dropped and the empty array takes its place. In array form the
	/// array is kept and only the count is reset, so old entries remain in slots past _length.
	/// </summary>
	public void Clear()
	{
		if (_list == null)
		{
			_rtree = null;
			_list = EmptyArray<Reference>.Instance;
		}
		_length = 0;
	}

	/// <summary>
	/// A move is the private Copy with the source ranges unmerged as well. An empty storage reports
	/// no change.
	/// </summary>
	internal bool Move(int row, int column, int toRow, int toColumn, int rowCount, int columnCount)
	{
		if (_length == 0)
		{
			return false;
		}
		return Copy(row, column, toRow, toColumn, rowCount, columnCount, isMove: true);
	}

	/// <summary>
	/// Relocates merged ranges within this storage from a rowCount by columnCount block at fromRow,
	/// fromColumn to one at toRow, toColumn. Both blocks are searched before anything changes.
	/// Ranges touching the target are unmerged, on a move ranges touching the source are unmerged
	/// too, and then only source ranges lying wholly inside the source block are merged again at
	/// the offset. Example: moving a 3 by 3 block from row 2, col 2 to row 5, col 2 turns rows 2-3,
	/// cols 2-3 into rows 5-6, cols 2-3. The result reflects only the unmerging.
	/// </summary>
	private bool Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool isMove)
	{
		int mergedLength = 0;
		int mergedLength2 = 0;
		Reference[] mergedCells = null;
		Reference[] mergedCells2 = null;
		bool result = false;
		// Inclusive last row and last column of the source block.
		int num = fromRow + rowCount - 1;
		int num2 = fromColumn + columnCount - 1;
		int rowOffset = toRow - fromRow;
		int columnOffset = toColumn - fromColumn;
		// mergedCells and mergedLength2 receive the source matches, and mergedCells2 and
		// mergedLength receive the target matches.
		FindInternal(fromRow, fromColumn, num, num2, ref mergedCells, ref mergedLength2);
		FindInternal(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1, ref mergedCells2, ref mergedLength);
		if (mergedCells2 != null && mergedLength > 0)
		{
			for (int i = 0; i < mergedLength; i++)
			{
				Reference reference = mergedCells2[i];
				result |= UnMerge(reference.Row, reference.Column, reference.Row2, reference.Column2);
			}
		}
		if (mergedCells != null && mergedLength2 > 0)
		{
			if (isMove)
			{
				for (int j = 0; j < mergedLength2; j++)
				{
					Reference reference2 = mergedCells[j];
					result |= UnMerge(reference2.Row, reference2.Column, reference2.Row2, reference2.Column2);
				}
			}
			for (int k = 0; k < mergedLength2; k++)
			{
				Reference reference3 = mergedCells[k];
				// A source range that only partly overlaps the block is not recreated, so on a
				// move it is gone.
				if (reference3.IsOverlapped(fromRow, fromColumn, num, num2))
				{
					Merge(reference3.Row + rowOffset, reference3.Column + columnOffset, reference3.Row2 + rowOffset, reference3.Column2 + columnOffset);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Exchanges merged ranges between two blocks of equal size. Everything intersecting either
	/// block is unmerged. Target ranges are merged back shifted by minus the offset, and source
	/// ranges shifted by plus the offset. Both searches run before any UnMerge, so partly
	/// overlapping ranges are carried across whole. Example with source row 0 and target row 10:
	/// rows 10-11 become rows 0-1, and rows 1-2 become rows 11-12.
	/// </summary>
	internal bool Swap(int row, int column, int toRow, int toColumn, int rowCount, int columnCount)
	{
		if (_length == 0)
		{
			return false;
		}
		bool result = false;
		int num = row + rowCount - 1;
		int num2 = column + columnCount - 1;
		int rowOffset = toRow - row;
		int columnOffset = toColumn - column;
		int num3 = toRow + rowCount - 1;
		int num4 = toColumn + columnCount - 1;
		int targetLength = 0;
		int sourceLength = 0;
		Reference[] targetCells = null;
		Reference[] sourceCells = null;
		FindInternal(toRow, toColumn, num3, num4, ref targetCells, ref targetLength);
		FindInternal(row, column, num, num2, ref sourceCells, ref sourceLength);
		if (targetCells != null && targetLength > 0)
		{
			for (int i = 0; i < targetLength; i++)
			{
				Reference reference = targetCells[i];
				result |= UnMerge(reference.Row, reference.Column, reference.Row2, reference.Column2);
			}
		}
		if (sourceCells != null && sourceLength > 0)
		{
			for (int j = 0; j < sourceLength; j++)
			{
				Reference reference2 = sourceCells[j];
				result |= UnMerge(reference2.Row, reference2.Column, reference2.Row2, reference2.Column2);
			}
		}
		if (targetCells != null && targetLength > 0)
		{
			for (int k = 0; k < targetLength; k++)
			{
				Reference reference3 = targetCells[k];
				Merge(reference3.Row - rowOffset, reference3.Column - columnOffset, reference3.Row2 - rowOffset, reference3.Column2 - columnOffset);
			}
		}
		if (sourceCells != null && sourceLength > 0)
		{
			for (int l = 0; l < sourceLength; l++)
			{
				Reference reference4 = sourceCells[l];
				Merge(reference4.Row + rowOffset, reference4.Column + columnOffset, reference4.Row2 + rowOffset, reference4.Column2 + columnOffset);
			}
		}
		return result;
	}

	/// <summary>
	/// Copies merged ranges from a block of this storage into targetStorage at toRow, toColumn. An
	/// overlapping copy within the same storage goes through the private Copy. Otherwise the target
	/// area is cleared first: with unmergeIntersect every range intersecting the area is unmerged,
	/// and without it only ranges lying inside the area are. If a different target still has a
	/// range intersecting the area after that, nothing is copied and false is returned.
	/// </summary>
	internal bool Copy(int row, int column, MergedCellStorage targetStorage, int toRow, int toColumn, int rowCount, int columnCount, bool unmergeIntersect = false)
	{
		if (_length == 0)
		{
			return false;
		}
		int num = row + rowCount - 1;
		int num2 = column + columnCount - 1;
		int num3 = toRow - row;
		int num4 = toColumn - column;
		int num5 = toRow + rowCount - 1;
		int num6 = toColumn + columnCount - 1;
		// The blocks overlap when the target's row span crosses the source's row span and its
		// column span crosses the source's column span.
		if (toRow <= num && num5 >= row && toColumn <= num2 && num6 >= column && targetStorage == this)
		{
			return Copy(row, column, toRow, toColumn, rowCount, columnCount, isMove: false);
		}
		bool result = false;
		if (unmergeIntersect)
		{
			int mergedLength = 0;
			Reference[] mergedCells = null;
			targetStorage.FindInternal(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1, ref mergedCells, ref mergedLength);
			if (mergedCells != null && mergedLength > 0)
			{
				for (int i = 0; i < mergedLength; i++)
				{
					Reference reference = mergedCells[i];
					result |= targetStorage.UnMerge(reference.Row, reference.Column, reference.Row2, reference.Column2);
				}
			}
		}
		else
		{
			// In this branch unmergeIntersect is false, so the overlap flag evaluates to true and
			// only ranges lying wholly inside the target area are removed.
			result = targetStorage.UnMerge(toRow, toColumn, num5, num6, targetStorage != this || !unmergeIntersect);
		}
		if (targetStorage != this && targetStorage.ContainsMergedCell(toRow, toColumn, num5, num6))
		{
			return false;
		}
		// From an array source, only ranges lying wholly inside the source block are offset and
		// written into the target's array or tree. They go in directly, so the target's array
		// doubles as in Merge but never switches to a tree at 16. The target count is written once
		// at the end.
		Reference[] list = _list;
		int num7 = _length;
		if (list != null)
		{
			Reference[] list2 = targetStorage._list;
			int num8 = targetStorage._length;
			if (list2 != null)
			{
				// When the target is this storage, the loop bound num7 was read first, so ranges
				// appended here are not visited again.
				for (int j = 0; j < num7; j++)
				{
					Reference reference2 = list[j];
					if (reference2.IsOverlapped(row, column, num, num2))
					{
						reference2.Offset(num3, num4);
						if (list2.Length == num8)
						{
							Array.Resize(ref list2, (num8 == 0) ? 1 : (num8 << 1));
							targetStorage._list = list2;
						}
						list2[num8++] = reference2;
						result = true;
					}
				}
			}
			else
			{
				RTree<string> rTree = targetStorage._rtree;
				for (int k = 0; k < num7; k++)
				{
					Reference reference3 = list[k];
					if (reference3.IsOverlapped(row, column, num, num2))
					{
						reference3.Offset(num3, num4);
						rTree.Insert(reference3.Column, reference3.Row, reference3.Column2, reference3.Row2, null);
						num8++;
						result = true;
					}
				}
			}
			targetStorage._length = num8;
		}
		else
		{
			// From a tree source, every range the query returns for the source block is copied. A
			// different target receives them through Merge, while this storage inserts them into
			// its own tree and adds to _length directly.
			RTree<string> rTree2 = _rtree;
			int resultCount = 0;
			int[] array = null;
			rTree2.QueryIndexesRef(column, row, num2, num, ref resultCount, ref array);
			if (resultCount != 0)
			{
				if (targetStorage != this)
				{
					RTree<string>.RTreeNode[] nodes = rTree2._nodes;
					for (int l = 0; l != resultCount; l++)
					{
						RTree<string>.RTreeNode rTreeNode = nodes[array[l]];
						targetStorage.Merge(rTreeNode.Top + num3, rTreeNode.Left + num4, rTreeNode.Bottom + num3, rTreeNode.Right + num4);
					}
				}
				else
				{
					for (int m = 0; m != resultCount; m++)
					{
						RTree<string>.RTreeNode rTreeNode2 = rTree2._nodes[array[m]];
						rTree2.Insert(rTreeNode2.Left + num4, rTreeNode2.Top + num3, rTreeNode2.Right + num4, rTreeNode2.Bottom + num3, null);
					}
					targetStorage._length += resultCount;
				}
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Moves by shiftAmount rows the ranges in the band from rowIndex to the last row, over columns
	/// rangeCol to rangeCol2. The array path shifts only ranges lying inside that band. The tree
	/// path shifts every range the band query returns, removing each by index and reinserting it
	/// with top and bottom offset. Nothing is clipped or dropped, and a zero shift or an empty set
	/// returns false.
	/// </summary>
	internal bool ShiftVertical(int rowIndex, int shiftAmount, int rangeCol, int rangeCol2)
	{
		if (_length == 0 || shiftAmount == 0)
		{
			return false;
		}
		bool result = false;
		int num = rowIndex;
		int row = int.MaxValue;
		int column = rangeCol;
		int column2 = rangeCol2;
		Reference[] list = _list;
		if (list != null)
		{
			for (int i = 0; i < _length; i++)
			{
				Reference reference;
				if ((reference = list[i]).IsOverlapped(num, column, row, column2))
				{
					result = true;
					list[i].Offset(shiftAmount, 0);
				}
			}
		}
		else
		{
			RTree<string> rTree = _rtree;
			int resultCount = 0;
			int[] array = null;
			rTree.QueryIndexesRef(column, num, column2, row, ref resultCount, ref array);
			if (resultCount != 0)
			{
				result = true;
				RTree<string>.RTreeNode[] nodes = rTree._nodes;
				for (int j = 0; j != resultCount; j++)
				{
					int num2 = array[j];
					RTree<string>.RTreeNode rTreeNode = nodes[num2];
					rTree.RemoveEntry(num2);
					rTree.Insert(rTreeNode.Left, rTreeNode.Top + shiftAmount, rTreeNode.Right, rTreeNode.Bottom + shiftAmount, null);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Column counterpart of ShiftVertical. The band runs from columnIndex to the last column over
	/// rows row to row2, and the offset applies to Left and Right.
	/// </summary>
	internal bool ShiftHorizontal(int columnIndex, int shiftAmount, int row, int row2)
	{
		if (_length == 0 || shiftAmount == 0)
		{
			return false;
		}
		bool result = false;
		int num = columnIndex;
		int column = int.MaxValue;
		Reference[] list = _list;
		if (list != null)
		{
			for (int i = 0; i < _length; i++)
			{
				Reference reference;
				if ((reference = list[i]).IsOverlapped(row, num, row2, column))
				{
					result = true;
					list[i].Offset(0, shiftAmount);
				}
			}
		}
		else
		{
			RTree<string> rTree = _rtree;
			int resultCount = 0;
			int[] array = null;
			rTree.QueryIndexesRef(num, row, column, row2, ref resultCount, ref array);
			if (resultCount != 0)
			{
				result = true;
				RTree<string>.RTreeNode[] nodes = rTree._nodes;
				for (int j = 0; j != resultCount; j++)
				{
					int num2 = array[j];
					RTree<string>.RTreeNode rTreeNode = nodes[num2];
					rTree.RemoveEntry(num2);
					rTree.Insert(rTreeNode.Left + shiftAmount, rTreeNode.Top, rTreeNode.Right + shiftAmount, rTreeNode.Bottom, null);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Opens count rows at index and affects ranges that reach row index or below. Those starting
	/// at or after index move down whole. Those starting above it span the insertion point, so they
	/// keep their top and grow at the bottom. Example, inserting 2 rows at 5: rows 5-5 become rows
	/// 7-7, rows 3-6 become rows 3-8, and rows 1-4 are untouched.
	/// </summary>
	public bool InsertRows(int index, int count)
	{
		if (_length == 0)
		{
			return false;
		}
		bool result = false;
		int num = index;
		int row = int.MaxValue;
		int column = 0;
		int column2 = int.MaxValue;
		Reference[] list = _list;
		if (list != null)
		{
			for (int i = 0; i < _length; i++)
			{
				Reference reference;
				if ((reference = list[i]).IsIntersected(num, column, row, column2))
				{
					result = true;
					if (reference.Row >= index)
					{
						list[i].Offset(count, 0);
					}
					else
					{
						list[i] = new Reference(reference.Row, reference.Column, reference.Row2 + count, reference.Column2);
					}
				}
			}
		}
		else
		{
			RTree<string> rTree = _rtree;
			int resultCount = 0;
			int[] array = null;
			rTree.QueryIndexesRef(column, num, column2, row, ref resultCount, ref array);
			if (resultCount != 0)
			{
				result = true;
				RTree<string>.RTreeNode[] nodes = rTree._nodes;
				// Nodes are copied aside before the first Remove, so every reinsertion works from
				// the bounds the query found.
				RTree<string>.RTreeNode[] array2 = new RTree<string>.RTreeNode[resultCount];
				for (int j = 0; j != resultCount; j++)
				{
					int num2 = array[j];
					RTree<string>.RTreeNode rTreeNode = nodes[num2];
					array2[j] = rTreeNode;
				}
				for (int k = 0; k != resultCount; k++)
				{
					RTree<string>.RTreeNode rTreeNode2 = array2[k];
					rTree.Remove(rTreeNode2.Left, rTreeNode2.Top, rTreeNode2.Right, rTreeNode2.Bottom, (string)null);
					if (rTreeNode2.Top >= index)
					{
						rTree.Insert(rTreeNode2.Left, rTreeNode2.Top + count, rTreeNode2.Right, rTreeNode2.Bottom + count, null);
					}
					else
					{
						rTree.Insert(rTreeNode2.Left, rTreeNode2.Top, rTreeNode2.Right, rTreeNode2.Bottom + count, null);
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Column counterpart of InsertRows. Here column2 holds index and column holds int.MaxValue, so
	/// both the array test and the tree query cover columns index to the last column over all rows.
	/// </summary>
	public bool InsertColumns(int index, int count)
	{
		if (_length == 0)
		{
			return false;
		}
		bool result = false;
		int row = 0;
		int column = int.MaxValue;
		int column2 = index;
		int row2 = int.MaxValue;
		Reference[] list = _list;
		if (list != null)
		{
			for (int i = 0; i < _length; i++)
			{
				Reference reference;
				if ((reference = list[i]).IsIntersected(row, column2, column, row2))
				{
					result = true;
					if (reference.Column >= index)
					{
						list[i].Offset(0, count);
					}
					else
					{
						list[i] = new Reference(reference.Row, reference.Column, reference.Row2, reference.Column2 + count);
					}
				}
			}
		}
		else
		{
			RTree<string> rTree = _rtree;
			int resultCount = 0;
			int[] array = null;
			rTree.QueryIndexesRef(column2, row, row2, column, ref resultCount, ref array);
			if (resultCount != 0)
			{
				result = true;
				RTree<string>.RTreeNode[] nodes = rTree._nodes;
				RTree<string>.RTreeNode[] array2 = new RTree<string>.RTreeNode[resultCount];
				for (int j = 0; j != resultCount; j++)
				{
					int num = array[j];
					RTree<string>.RTreeNode rTreeNode = nodes[num];
					array2[j] = rTreeNode;
				}
				for (int k = 0; k != resultCount; k++)
				{
					RTree<string>.RTreeNode rTreeNode2 = array2[k];
					rTree.Remove(rTreeNode2.Left, rTreeNode2.Top, rTreeNode2.Right, rTreeNode2.Bottom, (string)null);
					if (rTreeNode2.Left >= index)
					{
						rTree.Insert(rTreeNode2.Left + count, rTreeNode2.Top, rTreeNode2.Right + count, rTreeNode2.Bottom, null);
					}
					else
					{
						rTree.Insert(rTreeNode2.Left, rTreeNode2.Top, rTreeNode2.Right + count, rTreeNode2.Bottom, null);
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Deletes rowCount rows from index. Ranges below the block move up by rowCount, and ranges
	/// wholly inside it are dropped. Ranges spanning it shrink by rowCount. Ranges starting inside
	/// it begin at index, and ranges ending inside it end at index - 1. Unless acceptSingleCell is
	/// set, a range cut down to one cell is dropped. Example, deleting rows 3-4: rows 1-5 become
	/// 1-3, rows 4-6 become 3-4, rows 6-7 become 4-5, and rows 2-3 become row 2.
	/// </summary>
	public bool RemoveRows(int index, int rowCount, bool acceptSingleCell)
	{
		if (_length == 0)
		{
			return false;
		}
		bool result = false;
		int row = index;
		int num = index + rowCount - 1;
		int column = 0;
		int num2 = int.MaxValue;
		int num3 = _length;
		Reference[] list = _list;
		if (list != null)
		{
			Reference reference;
			int i = 0;
			// After each removal the scan restarts at the slot just emptied, which now holds the
			// next unvisited range. Ranges before it are already done and are not shifted twice.
			while (true)
			{
				bool removed = false;
				for (int j = i; j < num3; j++)
				{
					if (!(reference = list[j]).IsIntersected(row, column, num, num2))
					{
						if (num < reference.Row)
						{
							list[j].Offset(-rowCount, 0);
							result = true;
						}
						continue;
					}
					result = true;
					if (row <= reference.Row && reference.Row2 <= num)
					{
						if (num3 > 0 && j != num3 - 1)
						{
							Array.Copy(list, j + 1, list, j, num3 - 1 - j);
						}
						num3--;
						i = j;
						removed = true;
						break;
					}
					if (reference.Row < row && num < reference.Row2)
					{
						list[j] = new Reference(reference.Row, reference.Column, reference.Row2 - rowCount, reference.Column2);
					}
					else if (row <= reference.Row)
					{
						list[j] = new Reference(row, reference.Column, reference.Row2 - rowCount, reference.Column2);
					}
					else if (row > reference.Row)
					{
						// Row2 - (Row2 - row + 1) equals row - 1, the last row kept above the
						// deleted block.
						list[j] = new Reference(reference.Row, reference.Column, reference.Row2 - (reference.Row2 - row + 1), reference.Column2);
					}
					if (!acceptSingleCell && list[j].IsOneCell())
					{
						if (num3 > 0 && j != num3 - 1)
						{
							Array.Copy(list, j + 1, list, j, num3 - 1 - j);
						}
						num3--;
						i = j;
						removed = true;
						break;
					}
				}
				if (!removed)
				{
					break;
				}
			}
		}
		else
		{
			// Tree form works in two phases. First, every range intersecting the deleted rows is
			// removed and then reinserted trimmed, unless it lay wholly inside the block or,
			// without acceptSingleCell, is left as one cell. Then the ranges wholly below the
			// block are shifted up.
			RTree<string> rTree = _rtree;
			int resultCount = 0;
			int[] array = null;
			rTree.QueryIndexesRef(column, row, num2, num, ref resultCount, ref array);
			RTree<string>.RTreeNode[] nodes = rTree._nodes;
			if (resultCount != 0)
			{
				result = true;
				RTree<string>.RTreeNode[] array2 = new RTree<string>.RTreeNode[resultCount];
				for (int k = 0; k != resultCount; k++)
				{
					int num4 = array[k];
					RTree<string>.RTreeNode rTreeNode = nodes[num4];
					array2[k] = rTreeNode;
					rTree.Remove(rTreeNode.Left, rTreeNode.Top, rTreeNode.Right, rTreeNode.Bottom, (string)null);
					num3--;
					if (row <= rTreeNode.Top && rTreeNode.Bottom <= num)
					{
						continue;
					}
					if (rTreeNode.Top < row && num < rTreeNode.Bottom)
					{
						if (acceptSingleCell || rTreeNode.Right - rTreeNode.Left > 0 || rTreeNode.Bottom - rowCount - rTreeNode.Top > 0)
						{
							rTree.Insert(rTreeNode.Left, rTreeNode.Top, rTreeNode.Right, rTreeNode.Bottom - rowCount, null);
							num3++;
						}
					}
					else if (num <= rTreeNode.Bottom)
					{
						// Reached for ranges that start inside the block, or start above it and
						// end exactly at its last row. The new top is the smaller of index and the
						// old top, and the bottom moves up by rowCount.
						int num5 = Math.Min(row, rTreeNode.Top);
						int num6 = rTreeNode.Bottom - rowCount;
						if (acceptSingleCell || rTreeNode.Right - rTreeNode.Left > 0 || num6 > num5)
						{
							rTree.Insert(rTreeNode.Left, num5, rTreeNode.Right, num6, null);
							num3++;
						}
					}
					else if (row >= rTreeNode.Top)
					{
						// The range starts above the block and ends inside it, so Max(Bottom, num)
						// is num and the new bottom is num - rowCount, which is index - 1.
						int num7 = Math.Max(rTreeNode.Bottom, num) - rowCount;
						if (acceptSingleCell || rTreeNode.Right - rTreeNode.Left > 0 || num7 > rTreeNode.Top)
						{
							rTree.Insert(rTreeNode.Left, rTreeNode.Top, rTreeNode.Right, num7, null);
							num3++;
						}
					}
				}
			}
			resultCount = 0;
			array = null;
			// This query reaches below the block, but trimmed ranges reinserted in phase one can
			// extend there too. The Top > num filter keeps only ranges lying wholly below the
			// block, so those trimmed ranges are not shifted again.
			rTree.QueryIndexesRef(column, num + 1, num2, int.MaxValue, ref resultCount, ref array);
			if (resultCount != 0)
			{
				int num8 = 0;
				RTree<string>.RTreeNode[] array3 = new RTree<string>.RTreeNode[resultCount];
				for (int l = 0; l != resultCount; l++)
				{
					int num9 = array[l];
					RTree<string>.RTreeNode rTreeNode2 = nodes[num9];
					if (rTreeNode2.Top > num)
					{
						array3[num8++] = rTreeNode2;
					}
				}
				for (int m = 0; m != num8; m++)
				{
					RTree<string>.RTreeNode rTreeNode3 = array3[m];
					rTree.Remove(rTreeNode3.Left, rTreeNode3.Top, rTreeNode3.Right, rTreeNode3.Bottom, (string)null);
					rTree.Insert(rTreeNode3.Left, rTreeNode3.Top - rowCount, rTreeNode3.Right, rTreeNode3.Bottom - rowCount, null);
				}
			}
		}
		// An emptied set falls back to the empty array. A small tree is not converted back to an
		// array here.
		if (num3 == 0)
		{
			_rtree = null;
			_list = EmptyArray<Reference>.Instance;
			_length = 0;
		}
		else
		{
			_length = num3;
		}
		return result;
	}

	/// <summary>
	/// Column counterpart of RemoveRows. The same cases apply to Column and Column2, with the same
	/// single-cell rule and the same two-phase tree update.
	/// </summary>
	public bool RemoveColumns(int index, int columnCount, bool acceptSingleCell)
	{
		if (_length == 0)
		{
			return false;
		}
		bool result = false;
		int row = 0;
		int num = int.MaxValue;
		int column = index;
		int num2 = index + columnCount - 1;
		int num3 = _length;
		Reference[] list = _list;
		if (list != null)
		{
			Reference reference;
			int i = 0;
			while (true)
			{
				bool removed = false;
				for (int j = i; j < num3; j++)
				{
					if (!(reference = list[j]).IsIntersected(row, column, num, num2))
					{
						if (num2 < reference.Column)
						{
							list[j].Offset(0, -columnCount);
							result = true;
						}
						continue;
					}
					result = true;
					if (column <= reference.Column && reference.Column2 <= num2)
					{
						if (num3 > 0 && j != num3 - 1)
						{
							Array.Copy(list, j + 1, list, j, num3 - 1 - j);
						}
						num3--;
						i = j;
						removed = true;
						break;
					}
					if (reference.Column < column && num2 < reference.Column2)
					{
						list[j] = new Reference(reference.Row, reference.Column, reference.Row2, reference.Column2 - columnCount);
					}
					else if (column <= reference.Column)
					{
						list[j] = new Reference(reference.Row, column, reference.Row2, reference.Column2 - columnCount);
					}
					else
					{
						list[j] = new Reference(reference.Row, reference.Column, reference.Row2, reference.Column2 - (reference.Column2 - column + 1));
					}
					if (!acceptSingleCell && list[j].IsOneCell())
					{
						if (num3 > 0 && j != num3 - 1)
						{
							Array.Copy(list, j + 1, list, j, num3 - 1 - j);
						}
						num3--;
						i = j;
						removed = true;
						break;
					}
				}
				if (!removed)
				{
					break;
				}
			}
		}
		else
		{
			RTree<string> rTree = _rtree;
			int resultCount = 0;
			int[] array = null;
			RTree<string>.RTreeNode[] nodes = rTree._nodes;
			rTree.QueryIndexesRef(column, row, num2, num, ref resultCount, ref array);
			if (resultCount != 0)
			{
				result = true;
				RTree<string>.RTreeNode[] array4 = new RTree<string>.RTreeNode[resultCount];
				for (int k = 0; k != resultCount; k++)
				{
					int num4 = array[k];
					RTree<string>.RTreeNode rTreeNode = nodes[num4];
					array4[k] = rTreeNode;
					rTree.Remove(rTreeNode.Left, rTreeNode.Top, rTreeNode.Right, rTreeNode.Bottom, (string)null);
					num3--;
					if (column <= rTreeNode.Left && rTreeNode.Right <= num2)
					{
						continue;
					}
					if (rTreeNode.Left < column && num2 < rTreeNode.Right)
					{
						if (acceptSingleCell || rTreeNode.Right - columnCount - rTreeNode.Left > 0 || rTreeNode.Bottom - rTreeNode.Top > 0)
						{
							rTree.Insert(rTreeNode.Left, rTreeNode.Top, rTreeNode.Right - columnCount, rTreeNode.Bottom, null);
							num3++;
						}
					}
					else if (num2 <= rTreeNode.Right)
					{
						int num5 = Math.Min(column, rTreeNode.Left);
						int num6 = rTreeNode.Right - columnCount;
						if (acceptSingleCell || num6 > num5 || rTreeNode.Bottom - rTreeNode.Top > 0)
						{
							rTree.Insert(num5, rTreeNode.Top, num6, rTreeNode.Bottom, null);
							num3++;
						}
					}
					else if (column >= rTreeNode.Left)
					{
						int num7 = Math.Max(rTreeNode.Right, num2) - columnCount;
						if (acceptSingleCell || num7 > rTreeNode.Left || rTreeNode.Bottom - rTreeNode.Top > 0)
						{
							rTree.Insert(rTreeNode.Left, rTreeNode.Top, num7, rTreeNode.Bottom, null);
							num3++;
						}
					}
				}
			}
			resultCount = 0;
			// Phase two shifts left only the ranges whose left edge lies past the deleted columns,
			// which skips the ranges trimmed and reinserted in phase one.
			rTree.QueryIndexesRef(num2 + 1, row, int.MaxValue, num, ref resultCount, ref array);
			if (resultCount != 0)
			{
				RTree<string>.RTreeNode[] array5 = new RTree<string>.RTreeNode[resultCount];
				int num8 = 0;
				for (int l = 0; l != resultCount; l++)
				{
					int num9 = array[l];
					RTree<string>.RTreeNode rTreeNode2 = nodes[num9];
					if (rTreeNode2.Left > num2)
					{
						array5[num8++] = rTreeNode2;
					}
				}
				for (int m = 0; m != num8; m++)
				{
					RTree<string>.RTreeNode rTreeNode3 = array5[m];
					rTree.Remove(rTreeNode3.Left, rTreeNode3.Top, rTreeNode3.Right, rTreeNode3.Bottom, (string)null);
					rTree.Insert(rTreeNode3.Left - columnCount, rTreeNode3.Top, rTreeNode3.Right - columnCount, rTreeNode3.Bottom, null);
				}
			}
		}
		if (num3 == 0)
		{
			_rtree = null;
			_list = EmptyArray<Reference>.Instance;
			_length = 0;
		}
		else
		{
			_length = num3;
		}
		return result;
	}

	/// <summary>
	/// Yields the live prefix of the array, or in tree form every entry returned by a whole-sheet
	/// query, in the order that query returns them.
	/// </summary>
	IEnumerator<Reference> IEnumerable<Reference>.GetEnumerator()
	{
		int length = _length;
		Reference[] list = _list;
		if (list != null)
		{
			for (int i = 0; i < length; i++)
			{
				yield return list[i];
			}
			yield break;
		}
		RTree<string> tree = _rtree;
		int count = 0;
		int[] indexes = null;
		tree.QueryIndexesRef(0, 0, int.MaxValue - 1, int.MaxValue - 1, ref count, ref indexes);
		if (count != 0)
		{
			RTree<string>.RTreeNode[] nodes = tree._nodes;
			for (int num = 0; num != count; num++)
			{
				int num2 = indexes[num];
				yield return new Reference(nodes[num2].Top, nodes[num2].Left, nodes[num2].Bottom, nodes[num2].Right);
			}
		}
	}

	/// <summary>
	/// Folds every stored range into one rectangle with Union, starting from Reference.Empty, so an
	/// empty storage yields Reference.Empty.
	/// </summary>
	internal Reference Union()
	{
		Reference result = Reference.Empty;
		foreach (Reference item in this)
		{
			result.Union(item);
		}
		return result;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IEnumerable<Reference>)this).GetEnumerator();
	}

	internal int Count => _length;

	/// <summary>
	/// Returns a rectangle covering the stored ranges. Without paintable, the array path unions
	/// every range, and the tree path asks ShrinkBoundary for the bounds. With paintable, ranges
	/// whose rows or columns IsFilled reports in the hidden bitmaps are skipped. In array form a
	/// range spanning all wsColumnCount columns then contributes columns 0 to wsColumnCount - 1
	/// over its rows, and one spanning all wsRowCount rows contributes rows 0 to wsRowCount - 1
	/// over its columns.
	/// </summary>
	internal Reference GetBoundRange(IndexBitmap rowHiddenBitmap, IndexBitmap columnHiddenBitmap, bool paintable, int wsRowCount = -1, int wsColumnCount = -1)
	{
		int num = _length;
		if (num == 0)
		{
			return Reference.Empty;
		}
		Reference[] list = _list;
		Reference reference;
		if (list != null)
		{
			if (paintable)
			{
				bool flag = false;
				reference = Reference.Empty;
				for (int i = 0; i < num; i++)
				{
					Reference reference2 = list[i];
					int row = reference2.Row;
					int row2 = reference2.Row2;
					int column = reference2.Column;
					int column2 = reference2.Column2;
					if (!rowHiddenBitmap.IsFilled(row, row2) && !columnHiddenBitmap.IsFilled(column, column2))
					{
						if (reference2.ColumnCount == wsColumnCount)
						{
							if (reference2.RowCount < wsRowCount)
							{
								if (flag)
								{
									reference.Union(row, 0, row2, wsColumnCount - 1);
								}
								else
								{
									reference = new Reference(row, 0, row2, wsColumnCount - 1);
									flag = true;
								}
							}
							else
							{
								// A range covering the whole sheet replaces the accumulated result
								// with 0,0,0,0 and leaves flag unset, so the next visible range
								// starts a new result.
								reference = new Reference(0, 0, 0, 0);
							}
						}
						else if (reference2.RowCount == wsRowCount)
						{
							if (flag)
							{
								reference.Union(0, column, wsRowCount - 1, column2);
							}
							else
							{
								reference = new Reference(0, column, wsRowCount - 1, column2);
								flag = true;
							}
						}
						else if (flag)
						{
							reference.Union(ref reference2);
						}
						else
						{
							reference = reference2;
							flag = true;
						}
					}
				}
			}
			else
			{
				// The non-paintable array path starts from the first range, which exists because
				// num is not 0.
				reference = list[0];
				for (int j = 1; j < num; j++)
				{
					reference.Union(ref list[j]);
				}
			}
			return reference;
		}
		RTree<string> rTree = _rtree;
		if (paintable)
		{
			// The paintable tree path applies the same hidden-bitmap filter but has no whole-row
			// or whole-column handling.
			int[] array = rTree.QueryIndexes(0, 0, int.MaxValue, int.MaxValue, out var resultCount, null);
			if (resultCount == 0)
			{
				return Reference.Empty;
			}
			bool flag2 = false;
			reference = Reference.Empty;
			for (int k = 0; k < resultCount; k++)
			{
				RTree<string>.RTreeNode rTreeNode = rTree._nodes[array[k]];
				if (!rowHiddenBitmap.IsFilled(rTreeNode.Top, rTreeNode.Bottom) && !columnHiddenBitmap.IsFilled(rTreeNode.Left, rTreeNode.Right))
				{
					if (flag2)
					{
						reference.Union(rTreeNode.Top, rTreeNode.Left, rTreeNode.Bottom, rTreeNode.Right);
					}
					else
					{
						reference = new Reference(rTreeNode.Top, rTreeNode.Left, rTreeNode.Bottom, rTreeNode.Right);
						flag2 = true;
					}
				}
			}
			return reference;
		}
		int num2 = 0;
		int num3 = 0;
		int column5 = int.MaxValue;
		int row4 = int.MaxValue;
		// ShrinkBoundary receives 0, 0, int.MaxValue and int.MaxValue as left, top, right and
		// bottom. Its results are reordered into the row-first form of Reference.
		rTree.ShrinkBoundary(ref num3, ref num2, ref column5, ref row4);
		return new Reference(num2, num3, row4, column5);
	}
}
