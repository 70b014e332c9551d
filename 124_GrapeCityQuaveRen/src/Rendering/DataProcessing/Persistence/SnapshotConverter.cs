/*
 * Deserializes a JSON snapshot of a data tree in two stages: it reads the report definition, then
 * builds from it a tree of reader closures that mirrors the definition's content, regions and
 * tablix members, and finally runs those closures over the "Data" part. Each closure reads one
 * JSON object, dispatches on property names and builds the matching DataTree<T> node, so JSON
 * arrays are paired with definition items by position. Tablix body cells are resolved through the
 * leaf row and column members. When T is Aggregate, each field value is rebuilt with that field's
 * aggregate function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
    /// <summary>
    /// Only reading is implemented here; the closures are built per definition, so one set of
    /// readers serves every instance of a scope in the data.
    /// </summary>
    internal sealed class SnapshotConverter<T> : JsonObjectConverter<DataTree<T>.Snapshot>
    {
        #region Read

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Report def = null;
            DataTree<T>.Scope data = null;
            reader.ReadObject(propertyName =>
            {
                switch (propertyName)
                {
                    case "Definition":
                        def = serializer.ReadValue<Report>(reader);
                        break;
                    // "Definition" must come before "Data" in the JSON, because the data readers
                    // are built from the definition; the reverse order throws below.
                    case "Data":
                        if (def == null)
                            throw new InvalidOperationException("No data definition.");
                        ScopeFn scopeFn = MakeScopeFn(def.Content);
                        data = scopeFn(reader, serializer);
                        break;
                }
            });
            // A snapshot with no "Data" property gets a null scope.
            return new DataTree<T>.Snapshot(def, data);
        }

        #endregion

        #region MakeRegionFn

        /// <summary>
        /// A Tablix region gets its own reader; every other region is read as a list-shaped object
        /// with "Scope" and "Groups" properties.
        /// </summary>
        private static RegionFn MakeRegionFn(Region def)
        {
            if (def is Tablix tablix)
                return TablixImpl.MakeTablixFn(tablix);
            return MakeListFn(def);
        }

        private static RegionFn MakeListFn(Region def)
        {
            ScopeFn scopeFn;
            ScopeFn groupScopeFn;
            switch (def)
            {
                case List list:
                    scopeFn = MakeScopeFn(list.Content);
                    groupScopeFn = MakeScopeFn(list.GroupContent);
                    break;
                case Subreport subreport:
                    scopeFn = MakeScopeFn(subreport.Content);
                    groupScopeFn = MakeScopeFn(subreport.Report.Content);
                    break;
                // Regions other than List and Subreport have no group content, so each "Groups"
                // element yields Scope.Null through a function that never uses the reader.
                default:
                    scopeFn = MakeScopeFn(def.Content);
                    groupScopeFn = (_, __) => DataTree<T>.Scope.Null;
                    break;
            }
            return (reader, serializer) =>
            {
                DataTree<T>.Scope scope = null;
                DataTree<T>.Scope[] groups = null;
                reader.ReadObject(propertyName =>
                {
                    switch (propertyName)
                    {
                        case "Scope":
                            scope = scopeFn(reader, serializer);
                            break;
                        case "Groups":
                            groups = reader.ReadArray(_ => groupScopeFn(reader, serializer));
                            break;
                    }
                });
                return new DataTree<T>.List(scope, groups, def.Name);
            };
        }

        #endregion

        #region MakeScopeFn

        /// <summary>
        /// The values reader and the region readers are created once here, not per JSON object.
        /// </summary>
        private static ScopeFn MakeScopeFn(Content def)
        {
            ValuesFn valuesFn = MakeValuesFn(def);
            RegionFn[] regionFns = def.Regions.Select(r => MakeRegionFn(r)).ToArray();
            return (reader, serializer) =>
            {
                int id = 0;
                T[] values = null;
                DataTree<T>.DataRegion[] regions = null;
                reader.ReadObject(propertyName =>
                {
                    switch (propertyName)
                    {
                        case "Id":
                            // A missing or null "Id" leaves the id at 0.
                            id = reader.ReadAsInt32() ?? 0;
                            break;
                        case "Values":
                        // "@" is accepted as a short alias for "Values".
                        case "@":
                            values = valuesFn(reader, serializer);
                            break;
                        case "Regions":
                            // Element i of "Regions" is read with the reader of the definition's
                            // i-th region, so the JSON order must match the definition order.
                            regions = reader.ReadArray(regionFns.Length, i => regionFns[i](reader, serializer));
                            break;
                    }
                });
                return new DataTree<T>.Scope(values, regions, id);
            };
        }

        #endregion

        #region Values

        private static ValuesFn MakeValuesFn(Content content)
        {
            int fieldCount = content.Fields.Length;
            // With no fields, an empty array is returned without touching the reader.
            if (fieldCount == 0)
                return (_, __) => new T[0];
            // For any T other than Aggregate, the serializer deserializes the whole array.
            if (typeof(T) != typeof(Aggregate))
                return (reader, serializer) => reader.ReadValue<T[]>(serializer);
            // Functions are resolved once per content, one per field, and indexed by the same
            // position as the JSON array elements.
            AggregateFunction[] fns = content.Fields.Select(f => ResolveAggregateFunction(f)).ToArray();
            // The cast through object is needed because T is only known to be Aggregate at
            // runtime.
            return (reader, serializer) => reader.ReadArray(fieldCount, i => (T)(object)ReadAggregate(reader, serializer, fns[i]));
        }

        #endregion

        #region TablixImpl

        private static class TablixImpl
        {
            #region MakeTablixFn

            public static RegionFn MakeTablixFn(Tablix def)
            {
                ScopeFn cornerFn = MakeScopeFn(def.Content);
                // Each axis gets its own counter, so column and row leaf definitions are each
                // numbered from 0.
                MemberIndexFn colMemberIndexFn = MakeMemberIndexFn();
                MemberIndexFn rowMemberIndexFn = MakeMemberIndexFn();
                // Indexes are handed out while these readers are built, parent before children.
                // For example, if definitions X, Y and Z are visited in that order and only X and
                // Z are leaves, X gets 0, Y gets -1 and Z gets 1.
                MemberFn[] columnFns = MakeMemberFns(def.ColumnMembers, colMemberIndexFn);
                MemberFn[] rowFns = MakeMemberFns(def.RowMembers, rowMemberIndexFn);
                // cellFns[i][j] is the reader for the cell in body row i and column j of the
                // definition; the anonymous type only carries each row along.
                ScopeFn[][] cellFns = def.Body
                    .Select(row => new
                        {row, cells = row.Cells.Select(cell => MakeScopeFn(cell))})
                    .Select(a => a.cells.ToArray())
                    .ToArray();
                return (reader, serializer) =>
                {
                    DataTree<T>.Scope scope = null;
                    Member[] columnMembers = null;
                    Member[] rowMembers = null;
                    DataTree<T>.TablixRow[] rows = null;
                    JToken jsonBody = null;
                    reader.ReadObject(propertyName =>
                    {
                        switch (propertyName)
                        {
                            case "Scope":
                                scope = cornerFn(reader, serializer);
                                break;
                            case "ColumnMembers":
                                columnMembers = reader.ReadArray(columnFns.Length, i => columnFns[i](reader, serializer));
                                break;
                            case "RowMembers":
                                rowMembers = reader.ReadArray(rowFns.Length, i => rowFns[i](reader, serializer));
                                break;
                            case "Body":
                                // The body needs both member arrays to map positions to cells. If
                                // it arrives before them, it is buffered as a JToken; Read first
                                // moves from the property name onto the value.
                                if (columnMembers == null || rowMembers == null)
                                {
                                    reader.Read();
                                    jsonBody = JToken.Load(reader);
                                    break;
                                }
                                rows = ReadBody(reader, serializer, cellFns, columnMembers, rowMembers);
                                break;
                        }
                    });
                    // A tablix with no "ColumnMembers" property is treated as having no column
                    // members.
                    if (columnMembers == null)
                        columnMembers = new Member[0];
                    // The same applies to a tablix with no "RowMembers" property.
                    if (rowMembers == null)
                        rowMembers = new Member[0];
                    // The deferred body is read only here, once both member arrays are known.
                    if (jsonBody != null)
                        rows = ReadBody(jsonBody.CreateReader(), serializer, cellFns, columnMembers, rowMembers);
                    // The Member objects are converted to DataTree members here, and DefIndex,
                    // which was used only to find body cells, is dropped.
                    return new DataTree<T>.Tablix(scope, columnMembers.Select(m => m.MakeMember()).ToArray(), rowMembers.Select(m => m.MakeMember()).ToArray(), rows, def.Name);
                };
            }

            #endregion

            #region Body

            private static DataTree<T>.TablixRow[] ReadBody(JsonReader reader, JsonSerializer serializer, ScopeFn[][] cellFns, Member[] columnMembers, Member[] rowMembers)
            {
                // Leaf members are the ones whose JSON carried an "Id"; their order gives the
                // body's row and column positions.
                Member[] columnLeafs = columnMembers.CollectLeafNodes(t => t.IsLeaf, t => t.Members, false).ToArray();
                Member[] rowLeafs = rowMembers.CollectLeafNodes(t => t.IsLeaf, t => t.Members, true).ToArray();
                return reader.ReadArray<DataTree<T>.TablixRow>(row =>
                {
                    // The JSON row position picks a row leaf, and that leaf's DefIndex picks the
                    // body row definition. For example, if rowLeafs[2].DefIndex is 1 and
                    // columnLeafs[0].DefIndex is 0, cell 0 of JSON row 2 is read with
                    // cellFns[1][0].
                    Member rowMember = rowLeafs[row];
                    DataTree<T>.Scope[] cells = null;
                    reader.ReadObject(propertyName =>
                    {
                        switch (propertyName)
                        {
                            // "$type" is skipped; any other property except "Cells" throws.
                            case "$type":
                                break;
                            case "Cells":
                                cells = reader.ReadArray(col =>
                                {
                                    Member columnMember = columnLeafs[col];
                                    return cellFns[rowMember.DefIndex][columnMember.DefIndex](reader, serializer);
                                });
                                break;
                            default:
                                throw new InvalidOperationException();
                        }
                    });
                    return new DataTree<T>.TablixRow(cells);
                });
            }

            #endregion

            #region Members

            private static MemberFn[] MakeMemberFns(IEnumerable<TablixMember> members, MemberIndexFn idxFn)
            {
                return members.Select(m => MakeMemberFn(m, idxFn)).ToArray();
            }

            private static MemberFn MakeMemberFn(TablixMember def, MemberIndexFn idxFn)
            {
                // defIndex is fixed when the reader is built, so every instance of this definition
                // shares it.
                int defIndex = idxFn(def);
                ScopeFn headerFn = MakeScopeFn(def.Header);
                MemberFn[] childFns = MakeMemberFns(def.Members, idxFn);
                return (reader, serializer) => ReadMember(reader, serializer, headerFn, childFns, defIndex);
            }

            private static Member ReadMember(JsonReader reader, JsonSerializer serializer, ScopeFn headerFn, MemberFn[] childFns, int defIndex)
            {
                DataTree<T>.Scope header = null;
                Member[] members = new Member[0];
                bool isCollection = false;
                // Index stays -1 unless the JSON has an "Id", and IsLeaf depends only on that.
                int index = -1;
                reader.ReadObject(propertyName =>
                {
                    switch (propertyName)
                    {
                        case "Header":
                            header = headerFn(reader, serializer);
                            break;
                        case "Id":
                            index = reader.ReadAsInt32() ?? 0;
                            break;
                        case "IsCollection":
                            // A null "IsCollection" makes Value throw.
                            isCollection = reader.ReadAsBoolean().Value;
                            break;
                        case "Members":
                            // "IsCollection" must come before "Members" in the JSON; otherwise the
                            // members are read positionally against the child definitions.
                            // Collection elements are instances of this same definition and are
                            // read with the same header, child readers and defIndex.
                            members = isCollection
                                ? reader.ReadArray(i => ReadMember(reader, serializer, headerFn, childFns, defIndex))
                                : reader.ReadArray(childFns.Length, i => childFns[i](reader, serializer)).ToArray();
                            break;
                    }
                });
                return new Member(header, isCollection, defIndex, index, members);
            }

            /// <summary>
            /// An intermediate tablix member that keeps DefIndex next to the data, so the body can
            /// be read before the final DataTree members are built.
            /// </summary>
            private class Member
            {
                public readonly DataTree<T>.Scope Header;
                public readonly bool IsCollection;
                public readonly int DefIndex;
                public readonly int Index;
                public readonly Member[] Members;

                public bool IsLeaf => Index >= 0;

                public Member(DataTree<T>.Scope header, bool isCollection, int defIndex, int index, Member[] members)
                {
                    Header = header;
                    IsCollection = isCollection;
                    DefIndex = defIndex;
                    Index = index;
                    Members = members;
                }

                public DataTree<T>.TablixMember MakeMember()
                {
                    DataTree<T>.TablixMember[] members = this.Members.Select(m => m.MakeMember()).ToArray();
                    return new DataTree<T>.TablixMember(Header, members, IsCollection, Index);
                }
            }


            private delegate int MemberIndexFn(TablixMember member);

            private static MemberIndexFn MakeMemberIndexFn()
            {
                // The counter is captured by the closure, so each call of the returned function
                // continues from the previous count.
                int index = 0;
                return member =>
                    member.IsLeaf()
                        ? index++ // data members
                        : -1; // non-data members
            }

            private delegate Member MemberFn(JsonReader reader, JsonSerializer serializer);

            #endregion
        }

        #endregion
        #region Read Aggregate

        /// <summary>
        /// Rebuilds one aggregate from its stored state. Null gives an aggregate with no
        /// parameters, an array gives one parameter per element, an object is deserialized into one
        /// parameter, and any scalar is used as one parameter.
        /// </summary>
        private static Aggregate ReadAggregate(JsonReader reader, JsonSerializer serializer, AggregateFunction fn)
        {
            // This moves from the array position onto the value token itself.
            reader.MustRead();
            switch (reader.TokenType)
            {
                case JsonToken.Null:
                    return Aggregate.Create(fn);
                case JsonToken.StartArray:
                    var parms = new List<Variant>();
                    while (true)
                    {
                        // Array elements are taken from reader.Value, so each element is expected
                        // to be a scalar token.
                        reader.MustRead();
                        if (reader.TokenType == JsonToken.EndArray)
                            return Aggregate.Create(fn, parms.ToArray());
                        parms.Add(Variant.FromObject(reader.Value));
                    }
                case JsonToken.StartObject:
                    object obj = reader.ReadValue<object>(serializer);
                    return Aggregate.Create(fn, Variant.FromObject(obj));
                default:
                    Variant v = Variant.FromObject(reader.Value);
                    return Aggregate.Create(fn, v);
            }
        }

        #endregion

        /// <summary>
        /// A field with no aggregate function (value 0) falls back to First.
        /// </summary>
        static AggregateFunction ResolveAggregateFunction(ExpressionInfo expr)
        {
            AggregateFunction fn = expr.GetAggregateFunction();
            return fn != 0 ? fn : AggregateFunction.First;
        }

        /// <summary>
        /// Each delegate reads the next JSON value at the reader's position and returns the node
        /// built from it.
        /// </summary>
        private delegate DataTree<T>.Scope ScopeFn(JsonReader reader, JsonSerializer serializer);

        private delegate DataTree<T>.DataRegion RegionFn(JsonReader reader, JsonSerializer serializer);

        private delegate T[] ValuesFn(JsonReader reader, JsonSerializer serializer);
    }
}
