/*
 * Declares sparkline kinds, an orientation enum, a JSON serialization contract, the sparkline
 * collection contract and a change-notification contract. Like the auto filter operations, the
 * collection extends IAutoFilterHost and addresses cells through CellRange4 lists or through a
 * start row or column with a count.
 */
using GrapeCity.Documents.Excel.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal enum SparklineType
	{
		CASCADESPARKLINE,
		LINESPARKLINE,
		COLUMNSPARKLINE,
		WINLOSSSPARKLINE
	}

	internal enum Orientation2
	{
		Vertical,
		Horizontal
	}

	internal interface IJsonSerializable
	{
		/// <summary>
		/// Returns a Newtonsoft JObject, so implementers build the JSON tree as an object rather
		/// than return text.
		/// </summary>
		JObject ToJson();
	}

	internal interface ISparklineCollection : IAutoFilterHost
	{
		/// <summary>
		/// Groups has a setter, so the whole list can be replaced as well as edited in place.
		/// </summary>
		List<SparklineGroup2> Groups { get; set; }
		SparklineGroup2 Add(SparkType type, string sourceData, IList<CellRange4> locations);
		List<SparklineGroup2> GetSparklinesIn(IList<CellRange4> ranges);
		void RemoveSparklinesIn(IEnumerable<CellRange4> ranges);
		void SetSparklineData(string sourceData, IList<CellRange4> dataRanges, IList<CellRange4> locations);
		void ExtendDown(int index, int count);
		void ExtendRight(int index, int count);
		void MoveSparklines(IList<CellRange4> ranges, CellRange4 target);
		void ApplySparklineRange(int row, int column, int rowCount, int columnCount, bool apply);
		void Copy(CellRange4 source, CellRange4 target, ISparklineCollection targetCollection);
		void Copy(CellRange4 source, int row, int column, ISparklineCollection targetCollection);
		void ClearSparklines(IEnumerable<CellRange4> ranges);
		void CopySparklineSettings(CellRange4 source, int row, int column, ISparklineCollection targetCollection);
		IList<Tuple<SparklineGroup2, SparklineItem>> GetSparklineGroups(CellRange4 range);
		ISparklineCollection GetSparklineCollection(Worksheet4 sheet);
		void SetSparklineFormula(string oldName, string newName);
		bool IsEnabled { get; set; }
	}

	#region IXlSparkGroupsEvents

	internal interface IChangeNotifier
	{
		/// <summary>
		/// A standard EventHandler event, so handlers receive the sender and an EventArgs.
		/// </summary>
		event EventHandler Changed;
		int ResolveChange(ColorIndex color);
	}

	#endregion
}
