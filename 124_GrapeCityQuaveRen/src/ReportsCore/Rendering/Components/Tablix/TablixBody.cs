/*
 * Exposes a tablix body's columns and rows as collections that are built on first access and then
 * cached, pairing each runtime leaf from the owner's column and row hierarchies with the body
 * definition at that leaf's DefIndex. Before building, each path checks that the body holds
 * exactly one column or row definition per leaf member of the matching hierarchy. Rows receive the
 * same cached column data, so their cells can line up with the columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal sealed class TablixBody : ITablixBody
	{
		readonly Tablix _owner;
		IItemCollection<ITablixColumn> _columnCollection;
		IItemCollection<ITablixRow> _rowCollection;
		IItemCollection<RowColumnData<TablixColumn>> _columnsData;

		public TablixBody(Tablix owner)
		{
			_owner = owner;
		}

		/// <summary>
		/// The column list is projected from ColumnsData, so columns and the column data handed to
		/// rows come from the same cached instances.
		/// </summary>
		public IItemCollection<ITablixColumn> ColumnCollection =>
			_columnCollection ?? (_columnCollection = ColumnsData.Select(column => column.RuntimeObject).ToItemCollection());

		/// <summary>
		/// GetRows is not an iterator, so its count check runs on first access; the rows themselves
		/// come from a deferred Select.
		/// </summary>
		public IItemCollection<ITablixRow> RowCollection =>
			_rowCollection ?? (_rowCollection = GetRows().ToLazyItemCollection());

		public bool IgnoreCellPageBreaks { get { return false; } }

		IItemCollection<RowColumnData<TablixColumn>> ColumnsData
		{
			get
			{
				if (_columnsData != null)
					return _columnsData;
				// Leaf members are counted over the definition hierarchy, not the runtime leaves,
				// because the definitions are indexed per definition leaf.
				var columnDefs = _owner.Definition.TablixBody.TablixColumns;
				var leafCols = _owner.Definition.TablixColumnHierarchy.TablixMembers
				.CollectLeafNodes(m => m.IsLeaf(), m => m.TablixMembers, false).ToList();
				if (columnDefs.Count != leafCols.Count)
					throw new Exception($"Validation: Expected the same number of column definitions and leaf members");
				// Each runtime leaf picks its width by DefIndex, so a leaf whose DefIndex is 2
				// gets the width of columnDefs[2].
				return _columnsData = _owner.ColumnLeafs.Select(leaf =>
						new RowColumnData<TablixColumn>
						{
							RuntimeObject = new TablixColumn(columnDefs[leaf.DataMember.DefIndex]),
							Member = leaf.DataMember
						})
					.ToItemCollection();
			}
		}

		IEnumerable<ITablixRow> GetRows()
		{
			var rowDefs = _owner.Definition.TablixBody.TablixRows;
			var leafRows = _owner.Definition.TablixRowHierarchy.TablixMembers
				.CollectLeafNodes(m => m.IsLeaf(), m => m.TablixMembers, false)
				.ToList();
			if (rowDefs.Count != leafRows.Count)
				throw new Exception($"Validation: Expected the same number of row definitions and leaf members");
			// ColumnsData is read inside the lambda, but after the first read every row gets the
			// same cached collection.
			return _owner.RowLeafs
			.Select(leaf => new TablixRow(_owner, rowDefs[leaf.DataMember.DefIndex], leaf.DataMember, ColumnsData));
		}

		internal struct RowColumnData<TRuntimeObject>
		{
			public TRuntimeObject RuntimeObject;
			public TablixDataMember Member;
		}
	}
}
