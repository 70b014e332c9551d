/*
 * Keeps a worksheet's hyperlinks as a list of Hyperlink2 entries, each anchored to a cell range
 * or, when flagged IsExternal by the shape overload of Add, to a shape. The Add overloads
 * normalise the address, then either update the entry already on the same range or shape or append
 * a new one. Cell-based queries, copies and moves skip IsExternal entries. Row, column and block
 * edits rewrite each entry's TargetRange in place, while Copy and Move work on clones collected
 * from the source range so the destination can be cleared first. Restore and Reset swap in a
 * temporary list and are meant to be called as a pair.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using GrapeCity.Documents.Excel.Drawing;
 
namespace GrapeCity.Documents.Excel
{
	internal class HyperlinkCollection : IHyperlinkCollection, IAutoFilterHost
	{
		private readonly Worksheet4 worksheet;

		/// <summary>
		/// Holds the list displaced by Restore until Reset puts it back; null otherwise.
		/// </summary>
		private IList<Hyperlink2> savedLinks;

		/// <summary>
		/// Created on first use of Links. FindByRange, Clear and CopyToSheet read the field
		/// directly so they do not allocate an empty list.
		/// </summary>
		private IList<Hyperlink2> links;

		public IList<Hyperlink2> Links
		{
			get
			{
				if (this.links == null)
				{
					this.links = new List<Hyperlink2>();
				}
				return this.links;
			}
		}

		public Worksheet4 Worksheet
		{
			get
			{
				return this.worksheet;
			}
		}

		public HyperlinkCollection(Worksheet4 worksheet)
		{
			this.worksheet = worksheet;
		}

		/// <summary>
		/// Deferred: the null check and the scan run only when the result is enumerated. Yields
		/// links whose TargetRange lies wholly inside range, not ones that merely overlap it.
		/// </summary>
		public IEnumerable<Hyperlink2> FindByRange(CellRange4 range)
		{
			if (this.links != null)
			{
				using (IEnumerator<Hyperlink2> enumerator = this.links.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Hyperlink2 link = enumerator.Current;
						if (range.Contains(link.TargetRange))
						{
							yield return link;
						}
					}
				}
			}
		}

		/// <summary>
		/// Bounds of the cell links, searched over the full 1048576-row by 16384-column grid.
		/// </summary>
		public CellRange4 UsedRange
		{
			get
			{
				return this.GetUsedRange(new CellRange4(0, 0, 1048576, 16384));
			}
		}

		/// <summary>
		/// A second Restore before Reset overwrites savedLinks, so only the most recently displaced
		/// list can be brought back.
		/// </summary>
		public void Restore(IList<Hyperlink2> val)
		{
			this.savedLinks = this.links;
			this.links = val;
		}

		public void Reset()
		{
			this.links = this.savedLinks;
			this.savedLinks = null;
		}

		/// <summary>
		/// Merges the ranges of all non-external links, clips them to range and returns their
		/// bounding box, or CellRange4.Empty when none remain. The int sentinels only detect
		/// whether a bound was found; with a single Bounds value the Min/Max calls simply take its
		/// values.
		/// </summary>
		public CellRange4 GetUsedRange(CellRange4 range)
		{
			CellRange4 empty = CellRange4.Empty;
			int num = 2147483647;
			int num2 = -2147483648;
			int num3 = 2147483647;
			int num4 = -2147483648;
			IntervalList regions = new IntervalList();
			foreach (Hyperlink2 link in this.Links)
			{
				if (!link.IsExternal)
				{
					regions.AddRegion(link.TargetRange);
				}
			}
			regions.KeepOnly(range);
			if (!regions.IsEmpty)
			{
				CellRange4 bounds = regions.Bounds;
				num = System.Math.Min(num, bounds.FirstRow);
				num2 = System.Math.Max(num2, bounds.EndRow);
				num3 = System.Math.Min(num3, bounds.FirstColumn);
				num4 = System.Math.Max(num4, bounds.EndColumn);
			}
			if (num != 2147483647 && num2 != -2147483648)
			{
				empty.Row = num;
				// The count is EndRow minus FirstRow, so EndRow is treated as one past the last
				// row, as in Clear's loops.
				empty.RowCount = num2 - num;
			}
			if (num3 != 2147483647 && num4 != -2147483648)
			{
				empty.Column = num3;
				empty.ColumnCount = num4 - num3;
			}
			return empty;
		}

		/// <summary>
		/// Fills in an empty display text from the addresses: the address alone gives the address,
		/// the sub-address alone gives the sub-address, both give "address - subAddress", and
		/// neither throws ArgumentException. Each rect then gets the text written to its top-left
		/// cell and its own link. The first link is returned, or null when rects is empty.
		/// </summary>
		public IHyperlinkData Add(IList<CellRange4> rects, string address, string subAddress, string screenTip, string textToDisplay)
		{
			if (string.IsNullOrEmpty(textToDisplay))
			{
				bool flag = string.IsNullOrEmpty(address);
				bool flag2 = string.IsNullOrEmpty(subAddress);
				if (!flag && flag2)
				{
					textToDisplay = address;
				}
				else if (flag && !flag2)
				{
					textToDisplay = subAddress;
				}
				else
				{
					if (flag || flag2)
					{
						throw new System.ArgumentException();
					}
					textToDisplay = address + " - " + subAddress;
				}
			}
			IHyperlinkData result = null;
			foreach (CellRange4 rect in rects)
			{
				this.worksheet.SetText(rect.Row, rect.Column, textToDisplay, true, false);
				IHyperlinkData link = this.Add(rect, address, subAddress, screenTip, textToDisplay);
				if (result == null)
				{
					result = link;
				}
			}
			return result;
		}
		
		/// <summary>
		/// Styles the range as a hyperlink, normalises the address, then updates the link whose
		/// TargetRange equals rect or appends a new one. The sub-address is kept in TextToDisplay
		/// and the display text in Target, which RemoveRange relies on when it re-adds a link.
		/// </summary>
		public IHyperlinkData Add(CellRange4 rect, string Address, string SubAddress, string ScreenTip, string TextToDisplay)
		{
			this.ClearRange(rect);
			if (Address != null && Address.IndexOf("www.", System.StringComparison.Ordinal) >= 0 && Address.IndexOf("http", System.StringComparison.Ordinal) < 0)
			{
				Address = "http://" + Address;
			}
			else if (Address != null && System.IO.Path.IsPathRooted(Address))
			{
				string str = "file:///";
				if (Address.Contains("/"))
				{
					str = "file://";
				}
				Address = str + Address.Replace('\\', System.IO.Path.DirectorySeparatorChar).Replace('/', System.IO.Path.DirectorySeparatorChar);
			}
			for (int i = 0; i < this.Links.Count; i++)
			{
				if (rect.Equals(this.Links[i].TargetRange))
				{
					this.Links[i].Address = Address;
					this.Links[i].ScreenTip = ScreenTip;
					this.Links[i].Target = TextToDisplay;
					// A missing sub-address clears both TextToDisplay and SubAddress, so no value
					// from the earlier link survives.
					if (SubAddress == "" || SubAddress == null)
					{
						this.Links[i].TextToDisplay = "";
						this.Links[i].SubAddress = "";
					}
					else
					{
						this.Links[i].TextToDisplay = SubAddress;
						this.Links[i].SubAddress = SubAddress;
					}
					return this.Links[i];
				}
			}
			// A new link's SubAddress keeps the constructor's "", with the sub-address held only
			// in TextToDisplay.
			Hyperlink2 hyperLinkData = new Hyperlink2
			{
				TargetRange = rect, 
				Address = Address, 
				TextToDisplay = SubAddress, 
				ScreenTip = ScreenTip, 
				Target = TextToDisplay
			};
			this.Links.Add(hyperLinkData);
			return hyperLinkData;
		}
		
		/// <summary>
		/// Shape version of Add. Unlike the range overload, only an exact "" display text is
		/// derived (null passes through), rooted paths are not converted and no cell is styled.
		/// Only IsExternal links are matched against the shape. A new link is flagged IsExternal
		/// and assigned to shape.Hyperlink, so the shape and the collection refer to the same
		/// object.
		/// </summary>
		public IHyperlinkData Add(ShapeBase shape, string address, string subAddress, string screenTip, string textToDisplay)
		{
			if (textToDisplay == "")
			{
				if (!string.IsNullOrEmpty(address) && string.IsNullOrEmpty(subAddress))
				{
					textToDisplay = address;
				}
				else if (string.IsNullOrEmpty(address) && !string.IsNullOrEmpty(subAddress))
				{
					textToDisplay = subAddress;
				}
				else
				{
					if (string.IsNullOrEmpty(address) || string.IsNullOrEmpty(subAddress))
					{
						throw new System.ArgumentException();
					}
					textToDisplay = address + " - " + subAddress;
				}
			}
			if (address != null && address.IndexOf("www.", System.StringComparison.Ordinal) >= 0 && address.IndexOf("http", System.StringComparison.Ordinal) < 0)
			{
				address = "http://" + address;
			}
			for (int i = 0; i < this.Links.Count; i++)
			{
				if (this.Links[i].IsExternal && shape.Equals(this.Links[i].TargetShape))
				{
					this.Links[i].Address = address;
					this.Links[i].ScreenTip = screenTip;
					this.Links[i].Target = textToDisplay;
					if (subAddress == "" || subAddress == null)
					{
						this.Links[i].TextToDisplay = "";
						this.Links[i].SubAddress = "";
					}
					else
					{
						this.Links[i].TextToDisplay = subAddress;
						this.Links[i].SubAddress = subAddress;
					}
					return this.Links[i];
				}
			}
			Hyperlink2 hyperLinkData = new Hyperlink2
			{
				TargetShape = shape, 
				Address = address, 
				TextToDisplay = subAddress, 
				ScreenTip = screenTip, 
				Target = textToDisplay, 
				IsExternal = true
			};
			this.Links.Add(hyperLinkData);
			shape.Hyperlink = hyperLinkData;
			return hyperLinkData;
		}
		
		/// <summary>
		/// Appends the link as is, with no styling, no address normalisation and no check for a
		/// link already on the same range.
		/// </summary>
		public void Add(Hyperlink2 hyperLinkData)
		{
			this.Links.Add(hyperLinkData);
		}
		
		/// <summary>
		/// Applies the workbook's hyperlink cell style to addedRange; the style is ensured to exist
		/// before its name is read and set. It does not remove any link.
		/// </summary>
		public void ClearRange(CellRange4 addedRange)
		{
			IWorksheetModel model = (IWorksheetModel)this.worksheet.Workbook.RenderContext;
			model.Layout.EnsureHyperlinkStyle();
			IWorksheetRange cells = (IWorksheetRange)this.worksheet.CellValues;
			cells.SetRangeText(new List<CellRange4>
			{
				addedRange
			}, model.Layout.GetHyperlinkStyleName());
		}
		
		/// <summary>
		/// Merges the links inside targetRanges into one. The earliest by IsBefore is kept, every
		/// link overlapping any collected range is removed, and the kept link is re-added on the
		/// single top-left cell of the first target range. The re-add goes through the range
		/// overload of Add, which restyles the cell. If no links are found, nothing changes.
		/// </summary>
		public void RemoveRange(IEnumerable<CellRange4> targetRanges)
		{
			int num = 0;
			IList<Hyperlink2> list = this.CollectLinks(targetRanges);
			if (list.Count == 0)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].TargetRange.IsBefore(list[num].TargetRange))
				{
					num = i;
				}
			}
			for (int j = 0; j < list.Count; j++)
			{
				this.RemoveInRange(list[j].TargetRange);
			}
			// An empty targetRanges returns early above because no links can be collected, so
			// index 0 exists here.
			CellRange4 range = targetRanges.ToList<CellRange4>()[0];
			range.RowCount = 1;
			range.ColumnCount = 1;
			this.Add(range, list[num].Address, list[num].TextToDisplay, list[num].ScreenTip, list[num].Target);
		}
		
		/// <summary>
		/// Returns clones of the links wholly inside any of rects, so callers can change them
		/// without touching the stored entries. A link inside two overlapping rects is cloned
		/// twice.
		/// </summary>
		private IList<Hyperlink2> CollectLinks(IEnumerable<CellRange4> rects)
		{
			IList<Hyperlink2> list = new List<Hyperlink2>();
			foreach (CellRange4 rect in rects)
			{
				foreach (Hyperlink2 link in this.Links)
				{
					if (rect.Contains(link.TargetRange))
					{
						list.Add(link.Clone());
					}
				}
			}
			return list;
		}
		
		public void Remove(IEnumerable<CellRange4> targetRanges)
		{
			foreach (CellRange4 addedRange in targetRanges)
			{
				this.RemoveInRange(addedRange);
			}
		}
		
		/// <summary>
		/// CellRange4.Empty means "all" and clears the list. Otherwise any partial overlap removes
		/// a link, a wider test than the Contains check CollectLinks uses. The loop runs backwards
		/// so RemoveAt does not skip the next entry.
		/// </summary>
		internal void RemoveInRange(CellRange4 targetRange)
		{
			if (targetRange.Equals(CellRange4.Empty))
			{
				this.Links.Clear();
				return;
			}
			for (int i = this.Links.Count - 1; i >= 0; i--)
			{
				if (targetRange.Intersects(this.Links[i].TargetRange))
				{
					this.Links.RemoveAt(i);
				}
			}
		}
		
		/// <summary>
		/// Clears the back reference set on the shape by the shape overload of Add before dropping
		/// the entry.
		/// </summary>
		public void Remove(ShapeBase shape)
		{
			for (int i = this.Links.Count - 1; i >= 0; i--)
			{
				if (shape.Equals(this.Links[i].TargetShape))
				{
					this.Links[i].TargetShape.Hyperlink = null;
					this.Links.RemoveAt(i);
				}
			}
		}
		
		/// <summary>
		/// Links on or below row index move down by count; links above it are left alone. The new
		/// range is always a single cell, whatever size the link had.
		/// </summary>
		public void InsertRows(int index, int count)
		{
			foreach (Hyperlink2 link in this.Links)
			{
				if (index <= link.TargetRange.Row)
				{
					link.TargetRange = new CellRange4(link.TargetRange.Row + count, link.TargetRange.Column, 1, 1);
				}
			}
		}
		
		public void DeleteRows(int index, int count)
		{
			foreach (Hyperlink2 link in this.Links)
			{
				if (index <= link.TargetRange.Column)
				{
					link.TargetRange = new CellRange4(link.TargetRange.Row, link.TargetRange.Column + count, 1, 1);
				}
			}
		}
		
		public void InsertColumns(int index, int count)
		{
			for (int i = this.Links.Count - 1; i >= 0; i--)
			{
				Hyperlink2 link = this.Links[i];
				if (link.TargetRange.Row >= index)
				{
					if (link.TargetRange.Row < index + count)
					{
						this.Links.Remove(link);
					}
					else
					{
						link.TargetRange = new CellRange4(link.TargetRange.Row - count, link.TargetRange.Column, 1, 1);
					}
				}
			}
		}
		
		/// <summary>
		/// Links in the deleted band index..index+count-1 are dropped, and those to its right move
		/// left by count. For example, index 2 and count 3 drop column 4 and move column 6 to 3.
		/// The backward loop keeps indexes valid while entries are removed.
		/// </summary>
		public void DeleteColumns(int index, int count)
		{
			for (int i = this.Links.Count - 1; i >= 0; i--)
			{
				Hyperlink2 link = this.Links[i];
				if (link.TargetRange.Column >= index)
				{
					if (link.TargetRange.Column < index + count)
					{
						this.Links.Remove(link);
					}
					else
					{
						link.TargetRange = new CellRange4(link.TargetRange.Row, link.TargetRange.Column - count, 1, 1);
					}
				}
			}
		}

		/// <summary>
		/// Tiles the source into the target as many whole times as fit in each direction. A 2-row
		/// source copied into a 5-row target is placed twice, at row offsets 0 and 2, and the fifth
		/// row gets nothing. A source count of zero throws DivideByZeroException.
		/// </summary>
		public void Copy(CellRange4 sourceRange, CellRange4 targetRange, IHyperlinkCollection links)
		{
			int num = targetRange.RowCount / sourceRange.RowCount;
			int num2 = targetRange.ColumnCount / sourceRange.ColumnCount;
			for (int i = 0; i < num; i++)
			{
				for (int j = 0; j < num2; j++)
				{
					int num3 = targetRange.Row + sourceRange.RowCount * i;
					int num4 = targetRange.Column + sourceRange.ColumnCount * j;
					this.Copy(sourceRange, num3, num4, links);
				}
			}
		}

		/// <summary>
		/// Clones are taken before the target area is cleared, so overlapping source and target
		/// ranges in the same collection still copy the original links. link must be a
		/// HyperlinkCollection, or the cast throws InvalidCastException. Shape links are not
		/// copied; cell links keep their size and are offset by the row and column distance.
		/// </summary>
		public void Copy(CellRange4 sourceRange, int targetRow, int targetColumn, IHyperlinkCollection link)
		{
			IList<Hyperlink2> list = this.CollectLinks(new List<CellRange4>
			{
				sourceRange
			});
			CellRange4 targetRange = new CellRange4(targetRow, targetColumn, sourceRange.RowCount, sourceRange.ColumnCount);
			((HyperlinkCollection)link).RemoveInRange(targetRange);
			int num = targetRow - sourceRange.Row;
			int num2 = targetColumn - sourceRange.Column;
			foreach (Hyperlink2 link2 in list)
			{
				if (!link2.IsExternal)
				{
					link2.TargetRange = new CellRange4(link2.TargetRange.Row + num, link2.TargetRange.Column + num2, link2.TargetRange.RowCount, link2.TargetRange.ColumnCount);
					link.Links.Add(link2);
				}
			}
		}

		/// <summary>
		/// Opens space without deleting anything. With shiftRight, links at or right of startColumn
		/// within the row band move right by numberOfColumns; otherwise, links at or below startRow
		/// within the column band move down by numberOfRows. Moved links become single cells.
		/// </summary>
		public void CopyBlock(int startRow, int startColumn, int numberOfRows, int numberOfColumns, bool shiftRight)
		{
			if (shiftRight)
			{
				foreach (Hyperlink2 link in this.Links)
				{
					if (link.TargetRange.Column >= startColumn)
					{
						if (link.TargetRange.Row >= startRow)
						{
							if (link.TargetRange.Row < startRow + numberOfRows)
							{
								link.TargetRange = new CellRange4(link.TargetRange.Row, link.TargetRange.Column + numberOfColumns, 1, 1);
							}
						}
					}
				}
				return;
			}
			foreach (Hyperlink2 link2 in this.Links)
			{
				if (link2.TargetRange.Row >= startRow)
				{
					if (link2.TargetRange.Column >= startColumn)
					{
						if (link2.TargetRange.Column < startColumn + numberOfColumns)
						{
							link2.TargetRange = new CellRange4(link2.TargetRange.Row + numberOfRows, link2.TargetRange.Column, 1, 1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Closes space. With shiftLeft, within the row band, links in the column band are removed
		/// and those to their right move left; otherwise, within the column band, links in the row
		/// band are removed and those below move up. The loops run backwards because of the
		/// removals.
		/// </summary>
		public void MoveBlock(int startRow, int startColumn, int numberOfRows, int numberOfColumns, bool shiftLeft)
		{
			if (shiftLeft)
			{
				for (int i = this.Links.Count - 1; i >= 0; i--)
				{
					Hyperlink2 link = this.Links[i];
					if (link.TargetRange.Column >= startColumn)
					{
						if (link.TargetRange.Row >= startRow)
						{
							if (link.TargetRange.Row < startRow + numberOfRows)
							{
								if (link.TargetRange.Column < startColumn + numberOfColumns)
								{
									this.Links.Remove(link);
								}
								else
								{
									link.TargetRange = new CellRange4(link.TargetRange.Row, link.TargetRange.Column - numberOfColumns, 1, 1);
								}
							}
						}
					}
				}
				return;
			}
			for (int j = this.Links.Count - 1; j >= 0; j--)
			{
				Hyperlink2 link2 = this.Links[j];
				if (link2.TargetRange.Row >= startRow)
				{
					if (link2.TargetRange.Column >= startColumn)
					{
						if (link2.TargetRange.Column < startColumn + numberOfColumns)
						{
							if (link2.TargetRange.Row < startRow + numberOfRows)
							{
								this.Links.Remove(link2);
							}
							else
							{
								link2.TargetRange = new CellRange4(link2.TargetRange.Row - numberOfRows, link2.TargetRange.Column, 1, 1);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Works like the single-target Copy, but the source links are also removed. This happens
		/// after the target is cleared and before the shifted clones are added, so a move onto an
		/// overlapping range in the same collection ends with only the moved links.
		/// </summary>
		public void Move(CellRange4 sourceRange, int targetRow, int targetColumn, IHyperlinkCollection link)
		{
			IList<Hyperlink2> list = this.CollectLinks(new List<CellRange4>
			{
				sourceRange
			});
			CellRange4 targetRange = new CellRange4(targetRow, targetColumn, sourceRange.RowCount, sourceRange.ColumnCount);
			((HyperlinkCollection)link).RemoveInRange(targetRange);
			this.RemoveInRange(sourceRange);
			int num = targetRow - sourceRange.Row;
			int num2 = targetColumn - sourceRange.Column;
			foreach (Hyperlink2 link2 in list)
			{
				if (!link2.IsExternal)
				{
					link2.TargetRange = new CellRange4(link2.TargetRange.Row + num, link2.TargetRange.Column + num2, link2.TargetRange.RowCount, link2.TargetRange.ColumnCount);
					link.Links.Add(link2);
				}
			}
		}

		/// <summary>
		/// Maps the cells of each non-external link to that link's position in Links, as it stands
		/// when the property is read.
		/// </summary>
		public RunList<int> LinkIndexes
		{
			get
			{
				RunList<int> indexes = new RunList<int>();
				for (int i = 0; i < this.Links.Count; i++)
				{
					if (!this.Links[i].IsExternal)
					{
						indexes.SetRegion(this.Links[i].TargetRange, i);
					}
				}
				return indexes;
			}
		}
		
		/// <summary>
		/// Splits every link into one single-cell clone per cell it covers. For example, FirstRow
		/// 0, EndRow 2, FirstColumn 0 and EndColumn 3 give six links. The clones are gathered first
		/// and written back after clearing, so the list is not changed while it is being
		/// enumerated.
		/// </summary>
		public void Clear()
		{
			if (this.links != null)
			{
				IList<Hyperlink2> list = new List<Hyperlink2>();
				foreach (Hyperlink2 link in this.links)
				{
					for (int i = link.TargetRange.FirstRow; i < link.TargetRange.EndRow; i++)
					{
						for (int j = link.TargetRange.FirstColumn; j < link.TargetRange.EndColumn; j++)
						{
							Hyperlink2 link2 = link.Clone();
							link2.TargetRange = new CellRange4(i, j, 1, 1);
							list.Add(link2);
						}
					}
				}
				this.links.Clear();
				foreach (Hyperlink2 link3 in list)
				{
					this.links.Add(link3);
				}
			}
		}
		
		/// <summary>
		/// The copy for another sheet holds clones of cell links only; shape links and any list
		/// saved by Restore are not carried over. A collection with no list yet gives a copy with
		/// none.
		/// </summary>
		public HyperlinkCollection CopyToSheet(Worksheet4 thatSheet)
		{
			HyperlinkCollection copy = new HyperlinkCollection(thatSheet);
			if (this.links != null)
			{
				copy.links = new List<Hyperlink2>();
				foreach (Hyperlink2 link in this.links)
				{
					if (!link.IsExternal)
					{
						copy.links.Add(link.Clone());
					}
				}
			}
			return copy;
		}
		
		IHyperlinkCollection IHyperlinkCollection.ForSheet(Worksheet4 thatSheet)
		{
			return this.CopyToSheet(thatSheet);
		}
	}
}
