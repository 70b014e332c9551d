/*
 * Adapts a tablix data scope into the custom-data object model that is handed to custom report
 * items. AsCustomData wraps a TablixDataScope in CustomDataImpl. CustomDataImpl flattens the row
 * and column member trees into leaf lists, and those lists index a Grid of cells. It also pairs
 * the item's row and column grouping definitions with the scope's members, building Groups of
 * Group collections of Member objects. Each Member builds its child groupings recursively when it
 * is constructed, while each cell and its values are created and evaluated anew on every indexer
 * access. Any other kind of scope passes through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using IDataScope = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IDataScope;

namespace GrapeCity.QuaveRen.Rendering
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public static class CustomDataAdapter
    {
        
        /// <summary>
        /// Both arguments are checked for null first, so a null item throws even when data would be
        /// returned unwrapped.
        /// </summary>
        public static IDataScope AsCustomData(this IDataScope data, PageReportModel.CustomReportItem item)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            if (!(data is Core.Rendering.Charts.TablixDataScope))
                return data;
            IDataScope result = new CustomDataImpl((Core.Rendering.Charts.TablixDataScope)data, item);
            return result;
        }

        private class CustomDataImpl : Extensibility.Rendering.CustomData, IDataScope
        {
            /// <summary>
            /// A member counts as a leaf when it has no child members. ToArray materializes the
            /// leaves once, so Grid's counts and indexing do not walk the member trees again.
            /// </summary>
            public readonly IList<Core.Rendering.Charts.TablixMemberScope> RowLeafs;
            public readonly IList<Core.Rendering.Charts.TablixMemberScope> ColumnLeafs;

            private readonly Extensibility.Rendering.DataCellCollection _dataCells;
            private readonly Extensibility.Rendering.DataGroupingCollection _columnGroupings;
            private readonly Extensibility.Rendering.DataGroupingCollection _rowGroupings;

            public CustomDataImpl(Core.Rendering.Charts.TablixDataScope data, PageReportModel.CustomReportItem item)
            {
                Name = data.Name;
                Parents = data.Parents;
                Data = data;
                // Definition is null when the item has no CustomData; the grouping construction
                // below falls back to empty definition collections in that case.
                Definition = item.CustomData;

                RowLeafs = data.RowMembers.CollectLeafNodes(m => m.Members.Count == 0, m => m.Members, false).ToArray();
                ColumnLeafs = data.ColumnMembers.CollectLeafNodes(m => m.Members.Count == 0, m => m.Members, false).ToArray();

                // Grid keeps a reference to this instance and reads RowLeafs, ColumnLeafs, Data
                // and Definition on access, which is why those are all assigned above.
                _dataCells = new Grid(this);
                _columnGroupings = Members(item,
                    item.CustomData?.DataColumnGroupings ?? new PageReportModel.DataGroupingCollection(),
                    data.ColumnMembers);
                _rowGroupings = Members(item,
                    item.CustomData?.DataRowGroupings ?? new PageReportModel.DataGroupingCollection(),
                    data.RowMembers);
            }

            public int Id => Data.Id;

            public Core.Rendering.Charts.TablixDataScope Data { get; private set; }

            public PageReportModel.CustomData Definition { get; private set; }

            public override Extensibility.Rendering.DataCellCollection DataCells => _dataCells;

            public override Extensibility.Rendering.DataGroupingCollection DataColumnGroupings => _columnGroupings;

            public override Extensibility.Rendering.DataGroupingCollection DataRowGroupings => _rowGroupings;

            /// <summary>
            /// This depends only on the number of top-level row grouping collections, not on how
            /// many records the scope holds.
            /// </summary>
            public override bool NoRows => DataRowGroupings.Count == 0;

            /// <summary>
            /// ZipEx pairs each grouping definition with a top-level tablix member, and each pair
            /// becomes one member collection. Members and MakeMember call each other to build the
            /// full nested hierarchy.
            /// </summary>
            private static Extensibility.Rendering.DataGroupingCollection Members(
                PageReportModel.CustomReportItem item,
                IEnumerable<PageReportModel.DataGrouping> groupings, IEnumerable<Core.Rendering.Charts.TablixMemberScope> members)
                => new Groups(groupings.ZipEx(members,
                    (g, d) => MakeMember(item, g, d, null)));

            /// <summary>
            /// A collection member yields one Member per instance in data.Members, all sharing the
            /// same definition; for example, three instances give a Group of three Members, each
            /// with its own nested groupings. A non-collection member yields a Group holding a
            /// single Member built from data itself.
            /// </summary>
            private static Extensibility.Rendering.DataMemberCollection MakeMember(
                PageReportModel.CustomReportItem item,
                PageReportModel.DataGrouping def, Core.Rendering.Charts.TablixMemberScope data, Extensibility.Rendering.DataMember parent)
                => data.IsCollection
                    ? new Group(data.Members.Select(m =>
                        new Member(item, def, m, parent, member => Members(item, def.DataGroupings, m.Members)))
                    )
                    : new Group(new[]
                    {
                        new Member(item, def, data, parent, member => Members(item, def.DataGroupings, data.Members))
                    });

            public string Name { get; private set; }

            public IDataScope[] Parents { get; private set; }
        }

        private class Groups : Extensibility.Rendering.DataGroupingCollection
        {
            private readonly IList<Extensibility.Rendering.DataMemberCollection> _list;

            public Groups(IEnumerable<Extensibility.Rendering.DataMemberCollection> groups)
            {
                // A null sequence becomes an empty list. ToArray snapshots the lazily selected
                // collections, so each is built only once.
                _list = (groups ?? Enumerable.Empty<Extensibility.Rendering.DataMemberCollection>()).ToArray();
            }

            public override int Count => _list.Count;

            public override Extensibility.Rendering.DataMemberCollection this[int index] => _list[index];
        }

        private class Group : Extensibility.Rendering.DataMemberCollection
        {
            private readonly IList<Extensibility.Rendering.DataMember> _list;

            public Group(IEnumerable<Extensibility.Rendering.DataMember> members)
            {
                // The same null-to-empty and snapshot rule applies here, so enumeration does not
                // rebuild the Members.
                _list = (members ?? Enumerable.Empty<Extensibility.Rendering.DataMember>()).ToArray();
            }

            public override int Count => _list.Count;

            public override Extensibility.Rendering.DataMember this[int index] => _list[index];

            public override IEnumerator<Extensibility.Rendering.DataMember> GetEnumerator() 
                => _list.GetEnumerator();
        }

        private class Member : Extensibility.Rendering.DataMember
        {
            private readonly Extensibility.Rendering.DataMember _parent;
            private readonly Extensibility.Rendering.DataGroupingCollection _children;
            private readonly Extensibility.Rendering.CustomPropertyCollection _customProperties;
            private readonly Extensibility.Rendering.Components.DataElementOutput _dataElementOutput;

            public Member(PageReportModel.CustomReportItem item, PageReportModel.DataGrouping def, Core.Rendering.Charts.TablixMemberScope data,
                Extensibility.Rendering.DataMember parent,
                Func<Extensibility.Rendering.DataMember, Extensibility.Rendering.DataGroupingCollection> makeChildren)
            {
                Definition = def;
                Data = data;
                _parent = parent;
                // makeChildren receives this member while it is still being constructed, so
                // Definition, Data and _parent are assigned before it runs.
                _children = makeChildren(this);
                // Custom property expressions are evaluated once here, in the scope of this
                // member's tablix data, and the results are cached.
                _customProperties = new Extensibility.Rendering.CustomPropertyCollection(
                    def.CustomProperties.Select(p => new Extensibility.Rendering.CustomProperty(
                        p.Name, data.Evaluate(p.Value))));
                var grouping = Definition.Grouping;
                // When the definition has no Grouping, the output takes the enum's default value.
                _dataElementOutput = grouping != null
                    ? (Extensibility.Rendering.Components.DataElementOutput)RenderTools.ConvertRdlDataElementOutput(grouping.DataElementOutput, item)
                    : default(Extensibility.Rendering.Components.DataElementOutput);
            }

            public PageReportModel.DataGrouping Definition { get; private set; }

            public Core.Rendering.Charts.TablixMemberScope Data { get; private set; }

            public override Extensibility.Rendering.DataGroupingCollection Children => _children;

            public override Extensibility.Rendering.DataMember Parent => _parent;

            public override int MemberCellIndex => Data.Data.Id;

            public override int MemberHeadingSpan
            {
                get
                {
                    // The span is the number of leaf descendants. For example, a member with two
                    // children, one holding three leaf children and the other none, spans 3 + 1 =
                    // 4; a member with no children spans 1.
                    if (Data.Members.Count == 0)
                        return 1;
                    return Data.Members.CollectLeafNodes(
                            m => m.Members.Count == 0, m => m.Members, false)
                        .Count();
                }
            }

            public override Extensibility.Rendering.CustomPropertyCollection CustomProperties => _customProperties;

            public override bool IsStatic => Definition.Static;

            public override bool IsTotal => false;

            public override bool Hidden => false;

            public override string DataElementName
            {
                get
                {
                    var grouping = Definition.Grouping;
                    if (grouping == null)
                        return string.Empty;
                    // The grouping's Name is used when DataElementName is null or empty.
                    return string.IsNullOrEmpty(grouping.DataElementName) ? grouping.Name : grouping.DataElementName;
                }
            }

            public override Extensibility.Rendering.Components.DataElementOutput DataElementOutput
                => _dataElementOutput;
        }

        private class Grid : Extensibility.Rendering.DataCellCollection
        {
            private readonly CustomDataImpl _data;

            public Grid(CustomDataImpl data)
            {
                _data = data;
            }

            public override int RowCount => _data.RowLeafs.Count;

            public override int ColumnCount => _data.ColumnLeafs.Count;

            /// <summary>
            /// For example, 2 row leaves and 3 column leaves give a Count of 6.
            /// </summary>
            public override int Count => RowCount * ColumnCount;

            public override Extensibility.Rendering.DataCell this[int row, int column]
            {
                get
                {
                    // Each access builds a new Cell and evaluates its values again. DefIndex on
                    // each leaf selects the definition row and cell: [1,2] reads
                    // DataRows[rowLeaf1.DefIndex].DataCells[colLeaf2.DefIndex] and evaluates it
                    // against the tablix cell at that row and column leaf.
                    var left = _data.RowLeafs[row];
                    var up = _data.ColumnLeafs[column];
                    return new Cell(
                        _data.Data.GetCell(left, up), 
                        _data.Definition.DataRows[left.DefIndex].DataCells[up.DefIndex]);
                }
            }
        }

        private class Cell : Extensibility.Rendering.DataCell
        {
            private readonly Extensibility.Rendering.DataValueCollection _dataValues;

            public Cell(Expressions.IExpressionEvaluatorService cell, PageReportModel.DataCell definition)
            {
                // Each value is evaluated eagerly, through ToArray in Values, against this cell's
                // expression evaluator; each definition value's Name is cast to string and kept as
                // the result's name.
                _dataValues = new Values(
                    definition.DataValues.Select(it => new Extensibility.Rendering.DataValue(
                        (string)it.Name, cell.Evaluate(it.Value))));
            }

            public override Extensibility.Rendering.DataValueCollection DataValues => _dataValues;
        }

        private class Values : Extensibility.Rendering.DataValueCollection
        {
            private readonly IList<Extensibility.Rendering.DataValue> _list;

            public Values(IEnumerable<Extensibility.Rendering.DataValue> values)
            {
                // A null sequence becomes an empty list, so Count is 0 rather than throwing.
                _list = (values ?? Enumerable.Empty<Extensibility.Rendering.DataValue>()).ToArray();
            }

            public override int Count => _list.Count;

            public override Extensibility.Rendering.DataValue this[int index] => _list[index];
        }
    }
}
