/*
 * Turns a tablix shaped like a list into a List report item: one cell holding a container and one
 * grouped row member. Any other tablix returns null. Shared DataRegion properties are copied by
 * reflection. Parameters, filters, sorting, the grouping and the cell's content are then moved
 * over explicitly.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Import.Converters
{
	internal static class TablixToListConverter
	{
		public static List Convert(Tablix source)
		{
			if (!CheckTablixIsList(source))
			{
				return null;
			}
			List result = new List();

			// Copies each writable DataRegion property unless its value is null or a value-type
			// default such as 0 or false, so the List keeps its own values for those.
			foreach (var prop in typeof(DataRegion).GetProperties())
			{
				var value = prop.GetValue(source);
				if (prop.CanWrite && !IsDefaultValue(value))
				{
					prop.SetValue(result, value);
				}
			}

			if (source.DataSetParameters.Count > 0)
			{
				foreach (var param in source.DataSetParameters)
				{
					result.DataSetParameters.Add(param);
				}
			}

			foreach (var filter in source.Filters)
			{
				result.Filters.Add(filter);
			}

			// Tablix-level sorting is added before the row member's sorting.
			result.Sorting.AddRange(source.Sorting);
			result.Grouping = source.TablixRowHierarchy.TablixMembers[0].Grouping;
			result.Sorting.AddRange(source.TablixRowHierarchy.TablixMembers[0].Sorting);			
			result.ReportItems.Add(source.TablixBody.TablixRows[0].TablixCells[0].CellContents.ReportItem);
			return result;			
		}

		static bool CheckTablixIsList(Tablix tablix)
		{
			return tablix.TablixBody.TablixColumns.Count == 1 &&
				   tablix.TablixBody.TablixRows.Count == 1 &&
				   tablix.TablixBody.TablixRows[0].TablixCells.Count == 1 &&
				   tablix.TablixBody.TablixRows[0].TablixCells[0].CellContents.ReportItem is Container &&
				   tablix.TablixRowHierarchy.TablixMembers.Count == 1 &&
				   tablix.TablixRowHierarchy.TablixMembers[0].Grouping != null;
		}

		/// <summary>
		/// Any non-null reference value counts as set. A value type is compared with a fresh
		/// default instance from Activator.CreateInstance.
		/// </summary>
		private static bool IsDefaultValue<T>(T value)
		{
			if (value == null)
				return true;

			var type = value.GetType();
			if (!type.IsValueType)
				return false; // ref-type
			object defaultValue = Activator.CreateInstance(type);
			return value.Equals(defaultValue);
		}
	}
}
