/*
 * Cell is a table cell whose formatting is resolved against its table's style.
 * GetTableStyleOverrides works out which conditional overrides apply from the cell's row, its
 * position in the row and the column banding. IsFormattingComplete then collects the formatting
 * layers of those overrides, and TryFindTableFormatting looks up a single property through them,
 * both in the same priority order. Border keys are translated by position in both directions:
 * SetBorders maps a cell side to an outer or inside table border, and GetBorderFormats maps table
 * and base-style borders onto the cell's own side keys. Almost every member reaches the table
 * through Row, so the cell must sit inside a row.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Common;
using WP = DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a single table cell.
	/// </summary>
	public class Cell : FormattedContentObject, IBrowsable<Cell>
	{
		/// <summary>
		/// Per-table identifier. It is null until assigned through the ID setter, which checks for
		/// duplicates, or through SetId, which does not.
		/// </summary>
		private string id;
		/// <summary>
		/// Created lazily by Format. Once it is non-null, HasCellFormatting reports true.
		/// </summary>
		private CellFormat format;

		/// <summary>
		/// Internal constructor, so cells are created inside the library, for example by Clone.
		/// </summary>
		internal Cell(Body ownerBody)
			: base(ownerBody, false, false)
		{
		}

		/// <summary>
		/// Gets the previous cell.
		/// </summary>
		[NavigationAttribute]
		public Cell Previous => ParentBody.findPreviousContentByDoubleLinkedList<Cell>(Start, null, MarkerType.End);

		/// <summary>
		/// Gets the next cell.
		/// </summary>
		[NavigationAttribute]
		public Cell Next => ParentBody.findNextContentByDoubleLinkedList<Cell>(End, null, MarkerType.Start);

		/// <summary>
		/// Splitting produces a new cell in the same body through Clone, carrying only the direct
		/// formatting of this cell.
		/// </summary>
		internal override ContentObject Split2()
		{
			return Clone(ParentBody);
		}

		internal override ContentKind ContentKind => ContentKind.Cell2;

		/// <summary>
		/// Because the cell is splittable, a split asks Split2 for the second half.
		/// </summary>
		internal override bool IsSplittable => true;

		internal override ContentCategory ParentRelation => ContentCategory.Cell;

		/// <summary>
		/// The clone gets the same direct formatting, but the id field is not copied, so the new
		/// cell starts without an ID.
		/// </summary>
		internal override ContentObject Clone(Body ownerBody)
		{
			var cell = new Cell(ownerBody);
			((IFormattingSource2)this).CopyDirectFormattingTo(cell);
			return cell;
		}

		/// <summary>
		/// A cell may be placed only under a Row or under ControlContent (see validParents).
		/// </summary>
		internal override Type[] AllowedParentTypes => validParents;

		internal override ContentControlLevel[] AllowedControlLevels => validCCLevels;

		/// <summary>
		/// Assigns the identifier without the equality shortcut and duplicate scan that the ID
		/// setter performs, so uniqueness depends on the caller.
		/// </summary>
		internal void SetId(string id)
		{
			this.id = id;
		}


		/// <summary>
		/// Appends the formatting layers of the conditional overrides that apply to this cell and
		/// returns true if any were added. Corner cells, the first row and the last row each end
		/// the method after adding their layers. The column, vertical-band and horizontal-band
		/// groups accumulate, and within each group the first option wins. For example, a cell
		/// flagged ColumnBand2 and RowBand1 adds Band2Vertical layers with the flag true, then
		/// Band1Horizontal layers with the flag false, and returns true.
		/// </summary>
		internal override bool IsFormattingComplete(List<Dictionary<string, object>> conditionalList)
		{
			// A table without a style gives null here, GetTableStyleOverrides returns 0, and the
			// method reports false without touching the list.
			var tableStyle = Table.Style?.Table;
			var exclusivityInfo = GetTableStyleOverrides(tableStyle);
			if (exclusivityInfo == 0)
				return false;
			// An override applies only when the cell has the position flag and the style's
			// resolver has the matching conditional enabled.
			var opts = tableStyle.Resolver.CurrentConditionalFlags;
			bool noConditionalStyle = true;
			// Corners are checked first and are exclusive: the first match returns at once, so
			// row, column and band layers are never added for that cell.
			if (exclusivityInfo.HasFlag(CellFormatFlags.NorthWestCell) && opts.NorthWestCell)
			{
				conditionalList.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.NorthWestCell])
					.GetInheritedFormattingLayers(false, noConditionalStyle, TableStyleOverride.NorthWestCell));
				noConditionalStyle = false;
				return !noConditionalStyle;
			}
			if (exclusivityInfo.HasFlag(CellFormatFlags.NorthEastCell) && opts.NorthEastCell)
			{
				conditionalList.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.NorthEastCell])
					.GetInheritedFormattingLayers(false, noConditionalStyle, TableStyleOverride.NorthEastCell));
				noConditionalStyle = false;
				return !noConditionalStyle;
			}
			if (exclusivityInfo.HasFlag(CellFormatFlags.SouthWestCell) && opts.SouthWestCell)
			{
				conditionalList.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.SouthWestCell])
					.GetInheritedFormattingLayers(false, noConditionalStyle, TableStyleOverride.SouthWestCell));
				noConditionalStyle = false;
				return !noConditionalStyle;
			}
			if (exclusivityInfo.HasFlag(CellFormatFlags.SouthEastCell) && opts.SouthEastCell)
			{
				conditionalList.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.SouthEastCell])
					.GetInheritedFormattingLayers(false, noConditionalStyle, TableStyleOverride.SouthEastCell));
				noConditionalStyle = false;
				return !noConditionalStyle;
			}
			// The first and last rows are also exclusive and return immediately, so a header cell
			// gets no band layers.
			if (exclusivityInfo.HasFlag(CellFormatFlags.RowFirstRow) && opts.FirstRow)
			{
				conditionalList.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.FirstRow])
					.GetInheritedFormattingLayers(false, noConditionalStyle, TableStyleOverride.FirstRow));
				noConditionalStyle = false;
				return !noConditionalStyle;
			}
			if (exclusivityInfo.HasFlag(CellFormatFlags.RowLastRow) && opts.LastRow)
			{
				conditionalList.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.LastRow])
					.GetInheritedFormattingLayers(false, noConditionalStyle, TableStyleOverride.LastRow));
				noConditionalStyle = false;
				return !noConditionalStyle;
			}
			// From here on, results accumulate. A cell that is both first and last in its row (a
			// one-cell row) takes only the FirstColumn layers.
			if (exclusivityInfo.HasFlag(CellFormatFlags.CellFirstColumn) && opts.FirstColumn)
			{
				conditionalList.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.FirstColumn])
					.GetInheritedFormattingLayers(false, noConditionalStyle, TableStyleOverride.FirstColumn));
				noConditionalStyle = false;
			}
			else if (exclusivityInfo.HasFlag(CellFormatFlags.CellLastColumn) && opts.LastColumn)
			{
				conditionalList.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.LastColumn])
					.GetInheritedFormattingLayers(false, noConditionalStyle, TableStyleOverride.LastColumn));
				noConditionalStyle = false;
			}
			// The two vertical bands are alternatives. GetTableStyleOverrides sets at most one of
			// them.
			if (exclusivityInfo.HasFlag(CellFormatFlags.ColumnBand1) && opts.Band1Vertical)
			{
				conditionalList.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.Band1Vertical])
					.GetInheritedFormattingLayers(false, noConditionalStyle, TableStyleOverride.Band1Vertical));
				noConditionalStyle = false;
			}
			else if (exclusivityInfo.HasFlag(CellFormatFlags.ColumnBand2) && opts.Band2Vertical)
			{
				conditionalList.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.Band2Vertical])
					.GetInheritedFormattingLayers(false, noConditionalStyle, TableStyleOverride.Band2Vertical));
				noConditionalStyle = false;
			}
			if (exclusivityInfo.HasFlag(CellFormatFlags.RowBand1) && opts.Band1Horizontal)
			{
				conditionalList.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.Band1Horizontal])
					.GetInheritedFormattingLayers(false, noConditionalStyle, TableStyleOverride.Band1Horizontal));
				noConditionalStyle = false;
			}
			else if (exclusivityInfo.HasFlag(CellFormatFlags.RowBand2) && opts.Band2Horizontal)
			{
				conditionalList.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.Band2Horizontal])
					.GetInheritedFormattingLayers(false, noConditionalStyle, TableStyleOverride.Band2Horizontal));
				noConditionalStyle = false;
			}
			// True once any of the last three groups added layers. Otherwise false, even though
			// overrides flags were non-zero.
			return !noConditionalStyle;
		}

		/// <summary>
		/// Single-property counterpart of IsFormattingComplete with the same priority order. Corner
		/// and row overrides return their own lookup result even on a miss, so lower overrides are
		/// not consulted. Column and band overrides fall through to the next group on a miss.
		/// useBaseStyle ends up false whenever any applicable override was consulted.
		/// </summary>
		internal override bool TryFindTableFormatting<T>(string propName, T value, out T outValue, out IFormattingSource2 outStyle, ref int level, out bool useBaseStyle)
		{
			outStyle = null;
			outValue = default;
			useBaseStyle = true;
			// With no table style the method returns false, leaving outValue at default, outStyle
			// null and useBaseStyle true.
			var tableStyle = Table.Style?.Table;
			var exclusivityInfo = GetTableStyleOverrides(tableStyle);
			if (exclusivityInfo == 0)
				return false;
			var opts = tableStyle.Resolver.CurrentConditionalFlags;
			// useBaseStyle is set before the call because it is also passed into the lookup as the
			// base-style argument.
			if (exclusivityInfo.HasFlag(CellFormatFlags.NorthWestCell) && opts.NorthWestCell)
			{
				useBaseStyle = false;
				return ((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.NorthWestCell])
					.TryGetPropertyValue(propName, value, out outValue, out outStyle, ref level,
						false, useBaseStyle, TableStyleOverride.NorthWestCell);
			}
			if (exclusivityInfo.HasFlag(CellFormatFlags.NorthEastCell) && opts.NorthEastCell)
			{
				useBaseStyle = false;
				return ((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.NorthEastCell])
					.TryGetPropertyValue(propName, value, out outValue, out outStyle, ref level,
						false, useBaseStyle, TableStyleOverride.NorthEastCell);
			}
			if (exclusivityInfo.HasFlag(CellFormatFlags.SouthWestCell) && opts.SouthWestCell)
			{
				useBaseStyle = false;
				return ((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.SouthWestCell])
					.TryGetPropertyValue(propName, value, out outValue, out outStyle, ref level,
						false, useBaseStyle, TableStyleOverride.SouthWestCell);
			}
			if (exclusivityInfo.HasFlag(CellFormatFlags.SouthEastCell) && opts.SouthEastCell)
			{
				useBaseStyle = false;
				return ((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.SouthEastCell])
					.TryGetPropertyValue(propName, value, out outValue, out outStyle, ref level,
						false, useBaseStyle, TableStyleOverride.SouthEastCell);
			}
			if (exclusivityInfo.HasFlag(CellFormatFlags.RowFirstRow) && opts.FirstRow)
			{
				useBaseStyle = false;
				return ((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.FirstRow])
					.TryGetPropertyValue(propName, value, out outValue, out outStyle, ref level,
						false, useBaseStyle, TableStyleOverride.FirstRow);
			}
			if (exclusivityInfo.HasFlag(CellFormatFlags.RowLastRow) && opts.LastRow)
			{
				useBaseStyle = false;
				return ((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.LastRow])
					.TryGetPropertyValue(propName, value, out outValue, out outStyle, ref level,
						false, useBaseStyle, TableStyleOverride.LastRow);
			}
			// Unlike the cases above, a miss here does not return, so the band overrides still get
			// a chance.
			if (exclusivityInfo.HasFlag(CellFormatFlags.CellFirstColumn) && opts.FirstColumn)
			{
				useBaseStyle = false;
				if (((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.FirstColumn])
					.TryGetPropertyValue(propName, value, out outValue, out outStyle, ref level,
						false, useBaseStyle, TableStyleOverride.FirstColumn))
				{
					return true;
				}
			}
			else if (exclusivityInfo.HasFlag(CellFormatFlags.CellLastColumn) && opts.LastColumn)
			{
				useBaseStyle = false;
				if (((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.LastColumn])
					.TryGetPropertyValue(propName, value, out outValue, out outStyle, ref level,
						false, useBaseStyle, TableStyleOverride.LastColumn))
				{
					return true;
				}
			}
			if (exclusivityInfo.HasFlag(CellFormatFlags.ColumnBand1) && opts.Band1Vertical)
			{
				useBaseStyle = false;
				if (((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.Band1Vertical])
					.TryGetPropertyValue(propName, value, out outValue, out outStyle, ref level,
						false, useBaseStyle, TableStyleOverride.Band1Vertical))
				{
					return true;
				}
			}
			else if (exclusivityInfo.HasFlag(CellFormatFlags.ColumnBand2) && opts.Band2Vertical)
			{
				useBaseStyle = false;
				if (((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.Band2Vertical])
					.TryGetPropertyValue(propName, value, out outValue, out outStyle, ref level,
						false, useBaseStyle, TableStyleOverride.Band2Vertical))
				{
					return true;
				}
			}
			if (exclusivityInfo.HasFlag(CellFormatFlags.RowBand1) && opts.Band1Horizontal)
			{
				useBaseStyle = false;
				if (((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.Band1Horizontal])
					.TryGetPropertyValue(propName, value, out outValue, out outStyle, ref level,
						false, useBaseStyle, TableStyleOverride.Band1Horizontal))
				{
					return true;
				}
			}
			else if (exclusivityInfo.HasFlag(CellFormatFlags.RowBand2) && opts.Band2Horizontal)
			{
				useBaseStyle = false;
				if (((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.Band2Horizontal])
					.TryGetPropertyValue(propName, value, out outValue, out outStyle, ref level,
						false, useBaseStyle, TableStyleOverride.Band2Horizontal))
				{
					return true;
				}
			}
			// No override supplied the property. useBaseStyle stays false if one was consulted,
			// and true if none applied.
			return false;
		}

		/// <summary>
		/// Builds border dictionaries keyed by this cell's side keys. The first entry comes from
		/// the table's direct borders. Then, starting with Table.Style and following BaseStyle
		/// upward, it adds one entry for each style whose table format has direct borders. Each
		/// snapshot is remapped by GeneratePropAndValue, so an entry can be empty when nothing
		/// applies to this cell's position.
		/// </summary>
		internal List<Dictionary<string, object>> GetBorderFormats()
		{
			var dirConditionalList = new List<Dictionary<string, object>>();
			var tblFormat = Table.Format;
			dirConditionalList.Add(GeneratePropAndValue(tblFormat, tblFormat.Borders.SnapshotFormatting()));
			var baseStyle = Table.Style;
			while (baseStyle != null)
			{
				if (baseStyle.Table.TableFormat.HasDirectBorders)
				{
					var tableTableFormat = baseStyle.Table.TableFormat;
					dirConditionalList.Add(GeneratePropAndValue(tableTableFormat, tableTableFormat.Borders.SnapshotFormatting()));
				}
				baseStyle = baseStyle.BaseStyle;
			}
			return dirConditionalList;
		}


		/// <summary>
		/// Only property names under the cell's Borders root are resolved, through SetBorders.
		/// Every other name yields false with default outputs.
		/// </summary>
		internal bool TryGetBorderByKey<T>(string propName, T value, out T outValue, out IFormattingSource2 outStyle, ref int level)
		{
			if (propName.StartsWith(Format.Borders.RootKey))
				return SetBorders(propName, value, out outValue, out outStyle, ref level);
			outValue = default;
			outStyle = null;
			return false;
		}

		/// <summary>
		/// Combines the row-level flags from the row with column flags derived from this cell.
		/// First and last column depend on the table's direct style options and on reference
		/// identity with the row's first and last cell. The column band comes from the cell index
		/// divided by the style's column stripe.
		/// </summary>
		internal CellFormatFlags GetTableStyleOverrides(TableStyle tableStyle)
		{
			CellFormatFlags exclusivityInfo = 0;
			// Zero means no conditional formatting. Both lookup methods stop immediately on it.
			if (tableStyle == null) return exclusivityInfo;
			exclusivityInfo = Row.GetConditionalStyleFlags(tableStyle);
			var styleOpts = Table.Format.DirectStyleOptions;
			var opts = tableStyle.Resolver.CurrentConditionalFlags;
			bool hasFirstColOption = styleOpts.HasFlag(TableStyleOptions.FirstColumn);
			// Reference identity is used, so a one-cell row gets both CellFirstColumn and
			// CellLastColumn.
			if (hasFirstColOption && ReferenceEquals(Row.Cells.First, this))
				exclusivityInfo |= CellFormatFlags.CellFirstColumn;

			if (styleOpts.HasFlag(TableStyleOptions.LastColumn) && ReferenceEquals(Row.Cells.Last, this))
				exclusivityInfo |= CellFormatFlags.CellLastColumn;

			// Banding is computed only if the table enables column bands and the resolver has a
			// vertical band conditional.
			if (styleOpts.HasFlag(TableStyleOptions.ColumnBands) && (opts.Band1Vertical || opts.Band2Vertical))
			{
				int columnBand = Index;
				// When the first column is styled separately, the index is shifted so that the
				// first data column starts band 0. Index 0 stays 0.
				if (hasFirstColOption && opts.FirstColumn && columnBand != 0)
					--columnBand;

				// With ColumnStripe 1 and the first-column shift, index 3 becomes 2, stripe 2 is
				// even, and the cell gets ColumnBand1. With ColumnStripe 2, index 3 becomes 2,
				// stripe 1 is odd, and the cell gets ColumnBand2.
				int colStripe = (int)(columnBand / tableStyle.ColumnStripe);
				if (colStripe % 2 == 0)
				{
					if (opts.Band1Vertical)
						exclusivityInfo |= CellFormatFlags.ColumnBand1;
				}
				else
				{
					if (opts.Band2Vertical)
						exclusivityInfo |= CellFormatFlags.ColumnBand2;
				}
			}
			return exclusivityInfo;
		}

		/// <summary>
		/// Maps a cell border property name to its side and that side's root key, testing Top,
		/// Left, Bottom and Right in that order. A name outside the four sides returns (Top, null,
		/// false), and callers must check match before using the key.
		/// </summary>
		private (BorderSide kind, string key, bool match) ExtractBorderKindInfo(string propName)
		{
			var borderKind = BorderSide.Top;
			if (!propName.StartsWith(Format.Borders.RootKey)) return (borderKind, null, false);
			if (propName.StartsWith(Format.Borders.Top.RootKey))
				return (BorderSide.Top, Format.Borders.Top.RootKey, true);
			if (propName.StartsWith(Format.Borders.Left.RootKey))
				return (BorderSide.Left, Format.Borders.Left.RootKey, true);
			if (propName.StartsWith(Format.Borders.Bottom.RootKey))
				return (BorderSide.Bottom, Format.Borders.Bottom.RootKey, true);
			if (propName.StartsWith(Format.Borders.Right.RootKey))
				return (BorderSide.Right, Format.Borders.Right.RootKey, true);
			return (borderKind, null, false);
		}

		/// <summary>
		/// For one table-level border key, yields the cell side keys it feeds at this position.
		/// Outer sides count only on the matching table edge. InsideHorizontal becomes Top for
		/// cells not in the first row and Bottom for cells not in the last row. For example, a
		/// middle cell gets two tuples from InsideHorizontal, while a one-row table gets none.
		/// </summary>
		private IEnumerable<(BorderSide oldKind, string oldPropName, string newPropName)> GetBordersFromTableStyle(TableFormatBase formatSource, string rootKey, CellPosition positionArg)
		{
			if (!rootKey.StartsWith(formatSource.Borders.RootKey))
				yield break;
			if (rootKey.StartsWith(formatSource.Borders.Top.RootKey))
			{
				if (positionArg.HasFlag(CellPosition.FirstRow))
					yield return (BorderSide.Top, formatSource.Borders.Top.RootKey, Format.Borders.Top.RootKey);
				yield break;
			}
			if (rootKey.StartsWith(formatSource.Borders.Left.RootKey))
			{
				if (positionArg.HasFlag(CellPosition.FirstColumn))
					yield return (BorderSide.Left, formatSource.Borders.Left.RootKey, Format.Borders.Left.RootKey);
				yield break;
			}
			if (rootKey.StartsWith(formatSource.Borders.Bottom.RootKey))
			{
				if (positionArg.HasFlag(CellPosition.LastRow))
					yield return (BorderSide.Bottom, formatSource.Borders.Bottom.RootKey, Format.Borders.Bottom.RootKey);
				yield break;
			}
			if (rootKey.StartsWith(formatSource.Borders.Right.RootKey))
			{
				if (positionArg.HasFlag(CellPosition.LastColumn))
					yield return (BorderSide.Right, formatSource.Borders.Right.RootKey, Format.Borders.Right.RootKey);
				yield break;
			}
			if (rootKey.StartsWith(formatSource.Borders.InsideHorizontal.RootKey))
			{

				// The two inside-horizontal checks are independent, so one source key can yield
				// zero, one or two results.
				if (!positionArg.HasFlag(CellPosition.FirstRow))
					yield return (BorderSide.Top, formatSource.Borders.InsideHorizontal.RootKey, Format.Borders.Top.RootKey);
				if (!positionArg.HasFlag(CellPosition.LastRow))
					yield return (BorderSide.Bottom, formatSource.Borders.InsideHorizontal.RootKey, Format.Borders.Bottom.RootKey);
				yield break;
			}
			if (rootKey.StartsWith(formatSource.Borders.InsideVertical.RootKey))
			{

				if (!positionArg.HasFlag(CellPosition.FirstColumn))
					yield return (BorderSide.Left, formatSource.Borders.InsideVertical.RootKey, Format.Borders.Left.RootKey);
				if (!positionArg.HasFlag(CellPosition.LastColumn))
					yield return (BorderSide.Right, formatSource.Borders.InsideVertical.RootKey, Format.Borders.Right.RootKey);
			}
		}

		/// <summary>
		/// Remaps a border snapshot onto this cell's keys. An empty snapshot returns an empty
		/// dictionary before the location is computed. One source key may produce several target
		/// keys. If two source keys map to the same target, the later pair overwrites the earlier
		/// one.
		/// </summary>
		private Dictionary<string, object> GeneratePropAndValue(TableFormatBase format, Dictionary<string, object> dict)
		{
			var propsAndVals = new Dictionary<string, object>();
			if (!dict.Any())
				return propsAndVals;

			CellPosition location = GetCellLocation(this);
			foreach (var pair in dict)
			{
				foreach (var propKey in GetPropKeys(format, pair.Key, location))
				{
					propsAndVals[propKey] = pair.Value;
				}
			}
			return propsAndVals;
		}

		/// <summary>
		/// Keeps the part of rootKey after the source side's root and prefixes it with the cell
		/// side's root. For an InsideHorizontal key R+rest in a middle row, it yields Top+rest and
		/// Bottom+rest.
		/// </summary>
		private IEnumerable<string> GetPropKeys(TableFormatBase formatSource, string rootKey, CellPosition positionArg)
		{
			var kindAndProps = GetBordersFromTableStyle(formatSource, rootKey, positionArg);
			string propRest = null;
			foreach (var tuple in kindAndProps)
			{
				// The suffix is computed once: both tuples from one inside border share the same
				// oldPropName, so the suffix is the same.
				if (propRest == null)
					propRest = rootKey.Remove(0, tuple.oldPropName.Length);
				var propKey = propRest.Insert(0, tuple.newPropName);
				yield return propKey;
			}
		}

		/// <summary>
		/// The reverse of GetPropKeys. It turns a cell side property name into the table style's
		/// border key and looks that up through the table's formatting chain as whole-table
		/// formatting. For example, Left on a cell that is not first in its row maps to
		/// InsideVertical.
		/// </summary>
		private bool SetBorders<T>(string propName, T value, out T outValue, out IFormattingSource2 outStyle, ref int level)
		{
			var (originalKind, firstPart, match) = ExtractBorderKindInfo(propName);
			if (!match)
			{
				outValue = default;
				outStyle = null;
				return false;
			}
			CellPosition location = GetCellLocation(this);
			var borderKind = originalKind;

			// An outer side keeps its own border only on the matching table edge. Otherwise it
			// reads the inside border between cells.
			switch (borderKind)
			{
				case BorderSide.Left:
					if (!location.HasFlag(CellPosition.FirstColumn))
						borderKind = BorderSide.InsideVertical;
					break;

				case BorderSide.Top:
					if (!location.HasFlag(CellPosition.FirstRow))
						borderKind = BorderSide.InsideHorizontal;
					break;

				case BorderSide.Right:
					if (!location.HasFlag(CellPosition.LastColumn))
						borderKind = BorderSide.InsideVertical;
					break;

				case BorderSide.Bottom:
					if (!location.HasFlag(CellPosition.LastRow))
						borderKind = BorderSide.InsideHorizontal;
					break;

				// Not reached in practice, since a match from ExtractBorderKindInfo always carries
				// one of the four sides.
				default:
					throw new InvalidOperationException();
			}
			string secondPart;
			switch (borderKind)
			{
				case BorderSide.Left:
					// Row.Table.Style is dereferenced directly, so this path requires the table to
					// have a style.
					secondPart = Row.Table.Style.Table.Borders.Left.RootKey;
					break;
				case BorderSide.Top:
					secondPart = Row.Table.Style.Table.Borders.Top.RootKey;
					break;
				case BorderSide.Right:
					secondPart = Row.Table.Style.Table.Borders.Right.RootKey;
					break;
				case BorderSide.Bottom:
					secondPart = Row.Table.Style.Table.Borders.Bottom.RootKey;
					break;
				case BorderSide.InsideHorizontal:
					secondPart = Row.Table.Style.Table.Borders.InsideHorizontal.RootKey;
					break;
				case BorderSide.InsideVertical:
					secondPart = Row.Table.Style.Table.Borders.InsideVertical.RootKey;
					break;
				default:
					throw new InvalidOperationException();
			}
			// Swaps the cell side prefix for the table border prefix and keeps the rest of the
			// property path unchanged.
			propName = propName.Remove(0, firstPart.Length);
			propName = propName.Insert(0, secondPart);
			return ((IFormattingChain)Table).TryGetPropertyValue(propName, value, out outValue, out outStyle, ref level,
				false, true, TableStyleOverride.WholeTable);
		}


		/// <summary>
		/// Bit flags that combine freely. A cell in a one-row, one-column table carries all four.
		/// </summary>
		[Flags]
		private enum CellPosition
		{
			FirstRow = 0x01,
			LastRow = 0x02,
			FirstColumn = 0x04,
			LastColumn = 0x08
		}

		/// <summary>
		/// Cell side names come only from the first four. The inside values appear only after
		/// SetBorders maps a side to a table border.
		/// </summary>
		private enum BorderSide
		{
			Left,
			Top,
			Right,
			Bottom,
			InsideHorizontal,
			InsideVertical
		}

		/// <summary>
		/// Position comes from reference identity with the first and last cell of the row and the
		/// first and last row of the cell's immediate table, so for nested tables only the inner
		/// table counts.
		/// </summary>
		private static CellPosition GetCellLocation(Cell cell)
		{
			var toRet = (CellPosition)0;
			if (ReferenceEquals(cell.Row.Cells.First, cell))
				toRet |= CellPosition.FirstColumn;
			if (ReferenceEquals(cell.Row.Cells.Last, cell))
				toRet |= CellPosition.LastColumn;
			if (ReferenceEquals(cell.Row.Table.Rows.First, cell.Row))
				toRet |= CellPosition.FirstRow;
			if (ReferenceEquals(cell.Row.Table.Rows.Last, cell.Row))
				toRet |= CellPosition.LastRow;
			return toRet;
		}

		/// <summary>
		/// Also true as soon as Format has been read, because that getter creates the format
		/// object.
		/// </summary>
		internal bool HasCellFormatting =>
			format != null ||
			((IFormattingSource2)this).HasDirectFormatting(nameof(CellFormat)) ||
			((IFormattingSource2)this).HasDirectFormatting(TableFormatBase.TableFormatKey);

		/// <summary>
		/// Gets identifier of the cell, which is unique within the <see cref="Table"/> being searched.
		/// </summary>
		public string ID
		{
			get => id;
			// Assigning the current value returns early. A null or whitespace value skips the
			// duplicate scan, so several cells may share a blank ID.
			set
			{
				if(id == value)
					return;
				if (!string.IsNullOrWhiteSpace(value))
				{
					// The scan covers every cell in the table's range, and the Table filter keeps
					// only cells of this table. This cell cannot match itself because its current
					// id differs from value.
					var tables = Table.GetRange().Cells;
					foreach (var c in tables)
					{
						if(ReferenceEquals(c.Table, Table) && c.ID == value)
							throw new ArgumentException(string.Format(LocalizedMessages.Message057, value));
					}
				}
				id = value;
			}
		}

		/// <summary>
		/// Returns the <see cref="Table"/> to which the cell belongs.
		/// </summary>
		[NavigationAttribute]
		public Table Table => Row.Table;

		/// <summary>
		/// Gets the <see cref="Row"/> of table cells to which this belongs.
		/// </summary>
		[NavigationAttribute]
		public Row Row => FindAncestor<Row>();

		/// <summary>
		/// Gets the index of the cell within its <see cref="Row"/> of cells.
		/// </summary>
		public int Index => Row.Cells.IndexOf(this);

		/// <summary>
		/// Gets the format properties of the cell.
		/// </summary>
		public CellFormat Format => format ??= new CellFormat(this, string.Empty);

		/// <summary>
		/// Adds an empty paragraph to the end of the cell.
		/// </summary>
		public Paragraph AddParagraph() => GetRange().Paragraphs.Add();
		/// <summary>
		/// Adds a paragraph with the specified text to the end of the cell.
		/// </summary>
		public Paragraph AddParagraph(string text) => GetRange().Paragraphs.Add(text);
		/// <summary>
		/// Adds an empty paragraph with the specified style to the end of the cell.
		/// </summary>
		public Paragraph AddParagraph(Style style) => GetRange().Paragraphs.Add(style);
		/// <summary>
		/// Adds a paragraph with the specified text and style to the end of the cell.
		/// </summary>
		public Paragraph AddParagraph(string text, Style style) => GetRange().Paragraphs.Add(text, style);
		/// <summary>
		/// Adds an empty table to the end of the cell.
		/// </summary>
		public Table AddTable() => GetRange().Tables.Add();
		/// <summary>
		/// Adds an empty table with the specified style to the end of the cell.
		/// </summary>
		public Table AddTable(Style style) => GetRange().Tables.Add(style);
		/// <summary>
		/// Adds a table with specified amount of columns and rows to the end of the cell.
		/// </summary>
		public Table AddTable(int columns, int rows) => GetRange().Tables.Add(columns, rows);
		/// <summary>
		/// Adds a table with specified amount of columns, rows, and with the specified style to the end of the cell.
		/// </summary>
		public Table AddTable(int columns, int rows, Style style) => GetRange().Tables.Add(columns, rows, style);
		/// <summary>
		/// Adds a table to the end of the cell filled with the specified texts.
		/// </summary>
		public Table AddTable(string[][] texts) => GetRange().Tables.Add(texts, (Style)null);
		/// <summary>
		/// Adds a table filled with the specified texts and styles.
		/// </summary>
		public Table AddTable(string[][] texts, Style style) => GetRange().Tables.Add(texts, style);
		/// <summary>
		/// Adds a content control with the specified <see cref="ContentControlType"/> to the end of the cell.
		/// </summary>
		public ContentControl AddContentControl(ContentControlType type, bool fillContent = true) =>
			GetRange().ContentControls.Add(type, fillContent);

		/// <summary>
		/// Parent types checked through AllowedParentTypes.
		/// </summary>
		private static readonly Type[] validParents = new Type[]
		{
			typeof(Row),
			typeof(ControlContent)
		};

		/// <summary>
		/// Content controls wrapping a cell must be at Cell level.
		/// </summary>
		private static readonly ContentControlLevel[] validCCLevels =
			new ContentControlLevel[] { ContentControlLevel.Cell };
	}
}
