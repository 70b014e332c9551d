/*
 * Converts a tablix into a table when its shape fits one, and returns null otherwise. Convert
 * copies writable DataRegion properties by reflection and maps the freeze, repeat, filter and
 * column settings. CreateTableGroups walks the row members alongside the body rows and places each
 * row in a group, the details, or the table header or footer. FixTableSize then resizes the table
 * to match its rows and columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using System.Reflection;

namespace GrapeCity.QuaveRen.Rdl.Import.Converters
{
	internal static class TablixToTableConverter
	{
		public static Table Convert(Tablix source)
		{
			if (!CheckTablixIsTable(source))
			{
				return null;
			}

			var table = new Table();

			//copy common props
			foreach (PropertyInfo pi in typeof(DataRegion).GetProperties())
			{
				var value = pi.GetValue(source);
				// Nulls and value-type defaults such as 0 or false are skipped, so the table keeps
				// its own initial values for them. Read-only properties are skipped too.
				if (pi.CanWrite && !IsDefaultValue(value))
					pi.SetValue(table, value);
			}

			//special cases
			if (source.DataSetParameters.Count > 0)
			{
				foreach (Parameter param in source.DataSetParameters)
				{
					table.DataSetParameters.Add(param);
				}
			}

			if (source.FixedRowHeaders)
			{
				table.FrozenColumns = 1;
			}

			if (source.FixedColumnHeaders)
			{
				table.FrozenRows = 1;
			}

			// An explicit count above zero overrides the single row or column frozen by the
			// fixed-header flags. For example, FixedRowHeaders with FrozenColumns 2 gives 2.
			if (source.FrozenColumns > 0)
			{
				table.FrozenColumns = source.FrozenColumns;
			}

			if (source.FrozenRows > 0)
			{
				table.FrozenRows = source.FrozenRows;
			}

			if (source.RepeatColumnHeaders)
			{
				table.Header.RepeatOnNewPage = true;
			}

			table.RepeatBlankRows = (RepeatBlankRows)(source.RepeatToFill ? 1 : 0);

			foreach (Filter filter in source.Filters)
			{
				table.Filters.Add(filter);
			}

			//columns
			foreach (TablixColumn column in source.TablixBody.TablixColumns)
			{
				var tableColumn = new TableColumn();
				tableColumn.Width = column.Width;
				table.TableColumns.Add(tableColumn);
			}

			//rows and groups hierarchy
			CreateTableGroups(table, source.TablixBody.TablixRows.ToList(), source.TablixRowHierarchy.TablixMembers.ToList());

			FixTableSize(table);

			// This runs after CreateTableGroups, so the details member's own sort expressions come
			// before the tablix-level ones.
			table.Details.Sorting.AddRange(source.Sorting);

			return table;
		}

		/// <summary>
		/// Rows with no grouping that are not kept with the group before collect in headerRows. A
		/// grouped member starts a new group whose header takes those rows plus its own row. A
		/// member without group expressions is the details and sends them to the table header. Rows
		/// kept with the group before go to the footer of the latest group or details. For example,
		/// header, group, details, footer gives the group header two rows and the table footer one.
		/// </summary>
		private static void CreateTableGroups(Table table, List<TablixRow> rows, List<TablixMember> rowsInfo)
		{
			List<TableRow> headerRows = new List<TableRow>();
			Header curHeader = null;
			Footer curFooter = null;

			//rows and groups hierarchy
			for (int i = 0; i < rowsInfo.Count; i++)
			{
				var rowInfo = rowsInfo[i];
				// Body rows are paired with row members by index, so rows must hold at least as
				// many entries as rowsInfo.
				TableRow row = ConvertRow(rows[i]);

				if (rowInfo.Grouping == null)
				{
					//header or footer rows
					if (rowInfo.KeepWithGroup == KeepWithGroup.Before)
					{
						// Before any group or details member, curFooter is null and the row is not
						// added anywhere.
						if (curFooter != null)
						{
							curFooter.TableRows.Add(row);
						}
					}
					else
					{
						headerRows.Add(row);
					}
				}
				else
				{
					if (rowInfo.Grouping.GroupExpressions.Count > 0)
					{
						//new group
						var group = new TableGroup();
						SetGroupInfo(group, rowInfo);
						table.TableGroups.Add(group);
						curHeader = group.Header;
						curFooter = group.Footer;
						headerRows.Add(row);
					}
					else
					{
						//detail rows
						table.Details.TableRows.Add(row);
						SetDetailsInfo(table.Details, rowInfo);
						curHeader = table.Header;
						curFooter = table.Footer;
					}
				}

				//is last group header - put accumulated header rows to this group
				if (curHeader != null && headerRows.Count > 0)
				{
					AddHeaderRows(curHeader, headerRows);
					headerRows.Clear();
					curHeader = null;
				}
			}
		}

		private static TableRow ConvertRow(TablixRow tablixRow)
		{
			TableRow row = new TableRow();
			row.Height = tablixRow.Height;
			foreach (TablixCell cell in tablixRow.TablixCells)
			{
				TableCell tableCell = new TableCell();
				tableCell.ColSpan = cell.CellContents.ColSpan;
				tableCell.RowSpan = cell.CellContents.RowSpan;
				tableCell.ReportItems.Add(cell.CellContents.ReportItem);

				row.TableCells.Add(tableCell);
			}

			return row;
		}

		private static void SetGroupInfo(TableGroup group, TablixMember rowInfo)
		{
			group.Grouping = rowInfo.Grouping;
			group.KeepTogether = rowInfo.KeepTogether;
			group.Visibility = rowInfo.Visibility;
			group.Sorting.AddRange(rowInfo.Sorting);
		}

		private static void SetDetailsInfo(Details details, TablixMember rowInfo)
		{
			details.Grouping = rowInfo.Grouping;
			details.KeepTogether = rowInfo.KeepTogether;
			details.Visibility = rowInfo.Visibility;
			details.Sorting.AddRange(rowInfo.Sorting);
		}

		private static void AddHeaderRows(Header header, List<TableRow> nextGroupHeaderRows)
		{
			if (nextGroupHeaderRows.Count == 0)
			{
				return;
			}
			header.TableRows.AddRange(nextGroupHeaderRows);
		}

		private static bool CheckTablixIsTable(Tablix tablix)
		{
			// A table needs no corner, no grouped column members and only leaf row members. Any
			// corner, column group or nested row member rejects the tablix.
			return tablix.TablixCorner == null
					&& tablix.TablixColumnHierarchy.TablixMembers.All(m => m.Grouping == null)
					&& tablix.TablixRowHierarchy.TablixMembers.All(m => m.TablixMembers == null || m.TablixMembers.Count == 0);
		}

		private static bool IsDefaultValue<T>(T value)
		{
			if (value == null)
			{
				return true;
			}
			var t = value.GetType();
			// Value types are compared with a fresh default instance, so an int 0 or false counts
			// as default. Any non-null reference counts as set.
			if (t.IsValueType)
			{
				object d = Activator.CreateInstance(t);
				return value.Equals(d);
			}
			return false;
		}

		private static void FixTableSize(Table table)
		{
			//fix columns widths
			float currentWidth = table.Width.ToTwips();
			float columnsWidth = table.TableColumns.Sum(c => c.Width.ToTwips());
			if (currentWidth != columnsWidth)
			{
				// The width follows the columns in the table's original unit. For example, columns
				// of 1440 and 2880 twips give 4320 twips.
				table.Width = Length.FromTwips(columnsWidth, table.Width.OriginalUnit);
			}

			//fix heights
			float currentHeight = table.Height.ToTwips();
			float rowsHeight = table.Header.TableRows.Sum(r => r.Height.ToTwips()) +
									 table.Details.TableRows.Sum(r => r.Height.ToTwips()) +
									 table.Footer.TableRows.Sum(r => r.Height.ToTwips()) +
									 table.TableGroups.Sum(g => g.Header.TableRows.Sum(r => r.Height.ToTwips()) +
																				g.Footer.TableRows.Sum(r => r.Height.ToTwips()));
			if (currentHeight != rowsHeight)
			{
				table.Height = Length.FromTwips(rowsHeight, table.Height.OriginalUnit);
			}
		}
	}
}
