/*
 * Rebuilds a DataTree<T0> snapshot from JSON in two steps: it reads the report definition, then
 * compiles that definition into a tree of reader delegates with the same shape. That tree has one
 * scope reader per content, one region reader per region and one node reader per tablix member.
 * Each compiled reader is built once for its definition node. When called, it creates a small
 * state object that holds the JsonReader and serializer and gets property names through
 * fvg.ReadObject callbacks. Tablix cells are matched to their readers by leaf numbers given to
 * definition members while the readers are built. Delegates that do not depend on a particular
 * definition are cached in static fields of nested classes. Because those classes sit inside a
 * generic class, each T0 has its own caches.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts {
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;
    using System.Linq;
    using GrapeCity.Enterprise.Data.DataEngine;
    using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
    using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    
    
    /// <summary>
    /// Json.NET converter that reads DataTree&lt;T0&gt;.Snapshot. When T0 is exactly Aggregate,
    /// values are rebuilt through ReadAggregate. For any other T0 the serializer deserializes each
    /// scope's values as a T0 array.
    /// </summary>
    internal sealed class DataTreeSnapshotConverter<T0> : ObjectJsonConverterBase<DataTree<T0>.Snapshot> {
        
        /// <summary>
        /// The "Definition" property must come before "Data", because the data scope reader is
        /// compiled from the definition at the moment "Data" is reached. A property that never
        /// appears leaves def or data null in the snapshot. existingValue is ignored and a new
        /// snapshot is returned.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            DataTreeSnapshotConverter<T0>.SnapshotReadState state = new DataTreeSnapshotConverter<T0>.SnapshotReadState();
            state.reader = reader;
            state.serializer = serializer;
            state.def = null;
            state.data = null;
            // fvg.ReadObject walks the snapshot object and passes each property name to
            // OnReportProperty, which reads that property's value from the same reader.
            fvg.ReadObject(state.reader, new Action<string>(state.OnReportProperty));
            return new DataTree<T0>.Snapshot(state.def, state.data);
        }
        
        /// <summary>
        /// Chooses the reader by the runtime type of the definition. A Tablix gets the member,
        /// corner and cell reader. Every other region, including List and Subreport, gets the list
        /// reader with a scope and groups.
        /// </summary>
        private static DataTreeSnapshotConverter<T0>.RegionReader CreateRegionReader(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region def) {
            GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Tablix tablix = def as GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Tablix;
            if ((tablix == null)) {
                return DataTreeSnapshotConverter<T0>.CreateListReader(def);
            }
            return DataTreeSnapshotConverter<T0>.TablixReaders.MakeTablixFn(tablix);
        }
        
        /// <summary>
        /// Builds the reader for list-shaped regions: scopeFn reads the region's own content and
        /// groupScopeFn reads each entry of "Groups". For a List the groups use GroupContent and
        /// for a Subreport they use the subreport's report content. For any other region each group
        /// becomes DataTree&lt;T0&gt;.Scope.Null.
        /// </summary>
        private static DataTreeSnapshotConverter<T0>.RegionReader CreateListReader(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region def) {
            DataTreeSnapshotConverter<T0>.RegionReadState state = new DataTreeSnapshotConverter<T0>.RegionReadState();
            state.def = def;
            // Compiled eagerly, so readers for regions nested in this content are built now and
            // not during reading.
            state.scopeFn = DataTreeSnapshotConverter<T0>.CreateScopeReader(state.def.Content);
            // The empty-scope delegate is created once per T0 and then shared by all list readers.
            DataTreeSnapshotConverter<T0>.ScopeReader emptyScopeFn = DataTreeSnapshotConverter<T0>.SharedReaders.CachedEmptyScopeReader;
            if ((emptyScopeFn == null)) {
                emptyScopeFn = new DataTreeSnapshotConverter<T0>.ScopeReader(DataTreeSnapshotConverter<T0>.SharedReaders.Instance.ReadEmptyScope);
                DataTreeSnapshotConverter<T0>.SharedReaders.CachedEmptyScopeReader = emptyScopeFn;
            }
            // Default for regions that are neither List nor Subreport; the two branches below
            // replace it for those.
            state.groupScopeFn = emptyScopeFn;
            GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.List list = state.def as GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.List;
            if ((list != null)) {
                state.groupScopeFn = DataTreeSnapshotConverter<T0>.CreateScopeReader(list.GroupContent);
            }
            else {
                GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Subreport subreport = state.def as GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Subreport;
                if ((subreport != null)) {
                    state.groupScopeFn = DataTreeSnapshotConverter<T0>.CreateScopeReader(subreport.Report.Content);
                }
            }
            // The returned delegate holds state, so the readers compiled above are kept with it
            // and reused for every instance of this region in the data.
            return new DataTreeSnapshotConverter<T0>.RegionReader(state.ReadRegion);
        }
        
        /// <summary>
        /// Compiles a Content definition into a scope reader made of a values reader for its fields
        /// and one region reader per entry in def.Regions. Through CreateRegionReader this compiles
        /// the whole definition subtree below the content in one call.
        /// </summary>
        private static DataTreeSnapshotConverter<T0>.ScopeReader CreateScopeReader(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content def) {
            DataTreeSnapshotConverter<T0>.ScopeReadState state = new DataTreeSnapshotConverter<T0>.ScopeReadState();
            state.valuesFn = DataTreeSnapshotConverter<T0>.CreateValuesReader(def);
            // ToArray forces the lazy Select, so all region readers are built now. A reader's
            // position in regionFns equals its region's position in def.Regions, and
            // ReadDataRegion relies on that when it indexes by JSON element number.
            state.regionFns = Enumerable.ToArray(Enumerable.Select(def.Regions, DataTreeSnapshotConverter<T0>.SharedReaders.CachedRegionReaderSelector ?? (DataTreeSnapshotConverter<T0>.SharedReaders.CachedRegionReaderSelector = new Func<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region, DataTreeSnapshotConverter<T0>.RegionReader>(DataTreeSnapshotConverter<T0>.SharedReaders.Instance.ToRegionReader))));
            return new DataTreeSnapshotConverter<T0>.ScopeReader(state.ReadScope);
        }
        
        /// <summary>
        /// Chooses how a scope's values are read. With zero fields, a shared reader returns an
        /// empty array. When T0 is not Aggregate, a shared reader deserializes T0[]. Only when T0
        /// is Aggregate is a reader built for this content that knows each field's aggregate
        /// function.
        /// </summary>
        private static DataTreeSnapshotConverter<T0>.ValuesReader CreateValuesReader(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content content) {
            // Only the Aggregate branch at the end uses this; the earlier returns drop it.
            DataTreeSnapshotConverter<T0>.ValueArrayReadState state = new DataTreeSnapshotConverter<T0>.ValueArrayReadState();
            int fieldCount = content.Fields.Length;
            if ((fieldCount == 0)) {
                DataTreeSnapshotConverter<T0>.ValuesReader emptyFn = DataTreeSnapshotConverter<T0>.SharedReaders.CachedEmptyValuesReader;
                if ((emptyFn == null)) {
                    emptyFn = new DataTreeSnapshotConverter<T0>.ValuesReader(DataTreeSnapshotConverter<T0>.SharedReaders.Instance.EmptyValues);
                    DataTreeSnapshotConverter<T0>.SharedReaders.CachedEmptyValuesReader = emptyFn;
                }
                return emptyFn;
            }
            // The typeof comparison is exact, so a T0 derived from Aggregate also takes this
            // branch and is read by the serializer, not by ReadAggregate.
            if ((typeof(T0) != typeof(GrapeCity.Enterprise.Data.DataEngine.Aggregates.Aggregate))) {
                DataTreeSnapshotConverter<T0>.ValuesReader valuesFn = DataTreeSnapshotConverter<T0>.SharedReaders.CachedValuesReader;
                if ((valuesFn == null)) {
                    valuesFn = new DataTreeSnapshotConverter<T0>.ValuesReader(DataTreeSnapshotConverter<T0>.SharedReaders.Instance.ReadValues);
                    DataTreeSnapshotConverter<T0>.SharedReaders.CachedValuesReader = valuesFn;
                }
                return valuesFn;
            }
            // fns[i] is the function of field i, so the i-th JSON value is wrapped with the i-th
            // field's function. A field whose expression yields no function gets First through
            // ResolveAggregate.
            state.fns = Enumerable.ToArray(Enumerable.Select(content.Fields, DataTreeSnapshotConverter<T0>.SharedReaders.CachedAggregateSelector ?? (DataTreeSnapshotConverter<T0>.SharedReaders.CachedAggregateSelector = new Func<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo, GrapeCity.Enterprise.Data.DataEngine.Aggregates.AggregateFunction>(DataTreeSnapshotConverter<T0>.SharedReaders.Instance.ResolveAggregate))));
            return new DataTreeSnapshotConverter<T0>.ValuesReader(state.ReadValueArray);
        }
        
        /// <summary>
        /// Reads one aggregate value after fvg.MustRead advances to its token. null gives an
        /// aggregate with no values, and an array gives one Variant per element token. An object is
        /// read whole and becomes a single Variant, and any other token gives one Variant from
        /// reader.Value. Example: [3, 5] with function f yields Aggregate.Create(f, [Variant 3,
        /// Variant 5]).
        /// </summary>
        private static GrapeCity.Enterprise.Data.DataEngine.Aggregates.Aggregate ReadAggregate(JsonReader reader, JsonSerializer serializer, GrapeCity.Enterprise.Data.DataEngine.Aggregates.AggregateFunction fn) {
            fvg.MustRead(reader);
            if ((reader.TokenType == JsonToken.Null)) {
                return Aggregate.Create(fn, new Variant[0]);
            }
            if ((reader.TokenType == JsonToken.StartArray)) {
                System.Collections.Generic.List<GrapeCity.Enterprise.Data.DataEngine.Variant> values = new System.Collections.Generic.List<Variant>();
                fvg.MustRead(reader);
                // Each token up to EndArray becomes one Variant from reader.Value; the loop stops
                // with the reader on EndArray, which closes this value.
                while ((reader.TokenType != JsonToken.EndArray)) {
                    values.Add(Variant.FromObject(reader.Value));
                    fvg.MustRead(reader);
                }
                return Aggregate.Create(fn, values.ToArray());
            }
            if ((reader.TokenType == JsonToken.StartObject)) {
                // The serializer consumes the whole object, and the result is wrapped as a single
                // value.
                object value = fvg.ReadValue<object>(reader, serializer);
                return Aggregate.Create(fn, new Variant[] { Variant.FromObject(value) });
            }
            Variant single = Variant.FromObject(reader.Value);
            return Aggregate.Create(fn, new Variant[] { single });
        }
        
        /// <summary>
        /// When GetAggregateFunction returns the enum's zero value, the field counts as having no
        /// function and First is used, so every field ends up with a function.
        /// </summary>
        private static GrapeCity.Enterprise.Data.DataEngine.Aggregates.AggregateFunction GetFunctionOrFirst(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expr) {
            GrapeCity.Enterprise.Data.DataEngine.Aggregates.AggregateFunction function = expr.GetAggregateFunction();
            if ((function != 0)) {
                return function;
            }
            return GrapeCity.Enterprise.Data.DataEngine.Aggregates.AggregateFunction.First;
        }
        
        /// <summary>
        /// Compiles and reads tablix regions: the member trees on both axes, the corner scope, and
        /// the grid of body cells.
        /// </summary>
        private static class TablixReaders {
            
            /// <summary>
            /// Compiles a tablix definition. The corner scope reader comes from its content. The
            /// column and row member readers are each numbered by their own leaf counter.
            /// cellFns[r][c] reads the cell in definition body row r at column leaf number c.
            /// </summary>
            public static DataTreeSnapshotConverter<T0>.RegionReader MakeTablixFn(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Tablix def) {
                DataTreeSnapshotConverter<T0>.TablixReaders.TablixReadState state = new DataTreeSnapshotConverter<T0>.TablixReaders.TablixReadState();
                state.def = def;
                state.cornerFn = DataTreeSnapshotConverter<T0>.CreateScopeReader(state.def.Content);
                // Each axis needs its own indexer, so both axes number their leaves from 0. With
                // one shared counter, row leaf numbers would start after the column leaves and no
                // longer index the rows of cellFns.
                DataTreeSnapshotConverter<T0>.TablixReaders.MemberIndexer columnIndexer = DataTreeSnapshotConverter<T0>.TablixReaders.CreateIndexer();
                DataTreeSnapshotConverter<T0>.TablixReaders.MemberIndexer rowIndexer = DataTreeSnapshotConverter<T0>.TablixReaders.CreateIndexer();
                state.columnFns = DataTreeSnapshotConverter<T0>.TablixReaders.CreateMemberReaders(state.def.ColumnMembers, columnIndexer);
                state.rowFns = DataTreeSnapshotConverter<T0>.TablixReaders.CreateMemberReaders(state.def.RowMembers, rowIndexer);
                // Each body row is first paired with a lazy sequence of cell readers and then
                // turned into an array. The inner and outer ToArray calls compile every cell
                // reader now.
                state.cellFns = Enumerable.ToArray(Enumerable.Select(Enumerable.Select(state.def.Body, DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedRowSelector ?? (DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedRowSelector = new Func<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow, crl<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow,IEnumerable<DataTreeSnapshotConverter<T0>.ScopeReader>>>(DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.Instance.CreateRowCells))), DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedCellsSelector ?? (DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedCellsSelector = new Func<crl<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow,IEnumerable<DataTreeSnapshotConverter<T0>.ScopeReader>>, DataTreeSnapshotConverter<T0>.ScopeReader[]>(DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.Instance.ToCellArray))));
                return new DataTreeSnapshotConverter<T0>.RegionReader(state.ReadTablix);
            }
            
            /// <summary>
            /// Reads the body array once both member trees are known. Each axis's leaf nodes are
            /// flattened into an array: data row r is matched with rowLeafs[r], and data cell c
            /// with columnLeafs[c]. Their DefIndex values then choose the cell reader. Example: a
            /// row collection with three instances of one leaf definition gives three row leafs,
            /// all with DefIndex 0, so every data row uses cellFns[0].
            /// </summary>
            private static DataTree<T0>.TablixRow[] ReadRows(JsonReader reader, JsonSerializer serializer, DataTreeSnapshotConverter<T0>.ScopeReader[][] cellFns, DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode[] columnMembers, DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode[] rowMembers) {
                DataTreeSnapshotConverter<T0>.TablixReaders.TablixRowReadState state = new DataTreeSnapshotConverter<T0>.TablixReaders.TablixRowReadState();
                state.reader = reader;
                state.serializer = serializer;
                state.cellFns = cellFns;
                // A node counts as a leaf when its Index, read from "Id", is zero or more;
                // children are reached through Members.
                System.Collections.Generic.IEnumerable<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode> columnLeafs = TablixExtensions.CollectLeafNodes(columnMembers, DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedColumnLeafPredicate ?? (DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedColumnLeafPredicate = new Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode, bool>(DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.Instance.IsColumnLeaf)), DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedColumnChildrenSelector ?? (DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedColumnChildrenSelector = new Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode, System.Collections.Generic.IEnumerable<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode>>(DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.Instance.GetColumnChildren)), false);
                state.columnLeafs = Enumerable.ToArray(columnLeafs);
                System.Collections.Generic.IEnumerable<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode> rowLeafs = TablixExtensions.CollectLeafNodes(rowMembers, DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedRowLeafPredicate ?? (DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedRowLeafPredicate = new Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode, bool>(DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.Instance.IsRowLeaf)), DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedRowChildrenSelector ?? (DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedRowChildrenSelector = new Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode, System.Collections.Generic.IEnumerable<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode>>(DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.Instance.GetRowChildren)), true);
                state.rowLeafs = Enumerable.ToArray(rowLeafs);
                // The row number from fvg.ReadArray is the position in the body array and picks
                // the row leaf.
                return fvg.ReadArray<DataTree<T0>.TablixRow>(state.reader, new Func<int, DataTree<T0>.TablixRow>(state.ReadTablixRow));
            }
            
            /// <summary>
            /// Builds one node reader per definition member, in order. ToArray forces construction,
            /// so idxFn runs now as a depth-first walk of the definition.
            /// </summary>
            private static DataTreeSnapshotConverter<T0>.TablixReaders.TablixNodeReader[] CreateMemberReaders(System.Collections.Generic.IEnumerable<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixMember> members, DataTreeSnapshotConverter<T0>.TablixReaders.MemberIndexer idxFn) {
                DataTreeSnapshotConverter<T0>.TablixReaders.TablixMemberReadState state = new DataTreeSnapshotConverter<T0>.TablixReaders.TablixMemberReadState();
                state.idxFn = idxFn;
                return Enumerable.ToArray(Enumerable.Select(members, new Func<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixMember, DataTreeSnapshotConverter<T0>.TablixReaders.TablixNodeReader>(state.ToMemberReader)));
            }
            
            /// <summary>
            /// idxFn runs on this member before its children are compiled, so leaf numbers follow a
            /// pre-order walk. Example: members A (children A1, A2) and B, where A1, A2 and B are
            /// leaves and A is not, give A -1, A1 0, A2 1, B 2.
            /// </summary>
            private static DataTreeSnapshotConverter<T0>.TablixReaders.TablixNodeReader CreateMemberReader(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixMember def, DataTreeSnapshotConverter<T0>.TablixReaders.MemberIndexer idxFn) {
                DataTreeSnapshotConverter<T0>.TablixReaders.TablixMemberNodeFactory factory = new DataTreeSnapshotConverter<T0>.TablixReaders.TablixMemberNodeFactory();
                factory.defIndex = idxFn(def);
                factory.headerFn = DataTreeSnapshotConverter<T0>.CreateScopeReader(def.Header);
                factory.childFns = DataTreeSnapshotConverter<T0>.TablixReaders.CreateMemberReaders(def.Members, idxFn);
                return new DataTreeSnapshotConverter<T0>.TablixReaders.TablixNodeReader(factory.ReadNode);
            }
            
            /// <summary>
            /// Reads one member node object. A property that is absent keeps its default: not a
            /// collection, Index -1 (so not a leaf), no header and no children. Each call makes its
            /// own state, so reading the children does not touch the parent's fields.
            /// </summary>
            private static DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode ReadTablixNode(JsonReader reader, JsonSerializer serializer, DataTreeSnapshotConverter<T0>.ScopeReader headerFn, DataTreeSnapshotConverter<T0>.TablixReaders.TablixNodeReader[] childFns, int defIndex) {
                DataTreeSnapshotConverter<T0>.TablixReaders.TablixNodeReadState state = new DataTreeSnapshotConverter<T0>.TablixReaders.TablixNodeReadState();
                state.reader = reader;
                state.serializer = serializer;
                state.headerFn = headerFn;
                state.childFns = childFns;
                state.defIndex = defIndex;
                state.isCollection = false;
                // -1 keeps IsLeaf false unless an "Id" property is read.
                state.index = -1;
                state.header = null;
                state.members = new DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode[0];
                fvg.ReadObject(state.reader, new Action<string>(state.OnNodeProperty));
                return new DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode(state.header, state.isCollection, state.defIndex, state.index, state.members);
            }
            
            /// <summary>
            /// Returns a numbering function whose counter lives in its own LeafIndexCounter, so
            /// each indexer numbers independently from 0.
            /// </summary>
            private static DataTreeSnapshotConverter<T0>.TablixReaders.MemberIndexer CreateIndexer() {
                DataTreeSnapshotConverter<T0>.TablixReaders.LeafIndexCounter counter = new DataTreeSnapshotConverter<T0>.TablixReaders.LeafIndexCounter();
                counter.index = 0;
                return new DataTreeSnapshotConverter<T0>.TablixReaders.MemberIndexer(counter.AssignLeafIndex);
            }
            
            /// <summary>
            /// A tablix member as read from JSON. It keeps DefIndex, the leaf number of its
            /// definition member, next to Index, the data "Id". Cells can then be matched before
            /// the node becomes a DataTree member.
            /// </summary>
            internal class TablixNode {
                
                public readonly DataTree<T0>.Scope Header;
                
                public readonly bool IsCollection;
                
                public readonly int DefIndex;
                
                public readonly int Index;
                
                public readonly DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode[] Members;
                
                /// <summary>
                /// An "Id" of null is read as 0 and so still makes the node a leaf; only a missing
                /// Id leaves -1.
                /// </summary>
                public bool IsLeaf {
                    get {
                        return (Index >= 0);
                    }
                }
                
                public TablixNode(DataTree<T0>.Scope header, bool isCollection, int defIndex, int index, DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode[] members) {
                    this.Header = header;
                    this.IsCollection = isCollection;
                    this.DefIndex = defIndex;
                    this.Index = index;
                    this.Members = members;
                }
                
                /// <summary>
                /// Converts this node and all its children recursively and passes Index, not
                /// DefIndex, which is used only while cells are read.
                /// </summary>
                public DataTree<T0>.TablixMember MakeMember() {
                    DataTree<T0>.TablixMember[] members = Enumerable.ToArray(Enumerable.Select(this.Members, DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode.TablixNodeCache.CachedSelector ?? (DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode.TablixNodeCache.CachedSelector = new Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode, DataTree<T0>.TablixMember>(DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode.TablixNodeCache.Instance.ToTablixMember))));
                    return new DataTree<T0>.TablixMember(this.Header, members, this.IsCollection, this.Index);
                }
                
                /// <summary>
                /// Caches the node-to-member selector so MakeMember does not create a new delegate
                /// on each call; the static field is separate for each T0.
                /// </summary>
                [Serializable]
                internal sealed class TablixNodeCache {
                    
                    public static Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode,DataTree<T0>.TablixMember> CachedSelector;
                    
                    public static readonly TablixNodeCache Instance = new TablixNodeCache();
                    
                    public TablixNodeCache() {
                    }
                    
                    internal DataTree<T0>.TablixMember ToTablixMember(DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode m) {
                        return m.MakeMember();
                    }
                }
            }
            
            /// <summary>
            /// Compiled readers of one tablix definition, shared by every instance of that tablix
            /// in the data.
            /// </summary>
            internal sealed class TablixReadState {
                
                public DataTreeSnapshotConverter<T0>.ScopeReader cornerFn;
                
                public DataTreeSnapshotConverter<T0>.TablixReaders.TablixNodeReader[] columnFns;
                
                public DataTreeSnapshotConverter<T0>.TablixReaders.TablixNodeReader[] rowFns;
                
                public DataTreeSnapshotConverter<T0>.ScopeReader[][] cellFns;
                
                public GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Tablix def;
                
                public TablixReadState() {
                }
                
                /// <summary>
                /// Reads one tablix instance. Cells can only be matched once both member arrays are
                /// known. So a "Body" that comes before "ColumnMembers" or "RowMembers" is buffered
                /// as a JToken and read after the object ends, with an axis still missing treated
                /// as empty. With no "Body" at all, rows stays null.
                /// </summary>
                internal DataTree<T0>.DataRegion ReadTablix(JsonReader reader, JsonSerializer serializer) {
                    DataTreeSnapshotConverter<T0>.TablixReaders.TablixBodyReadState state = new DataTreeSnapshotConverter<T0>.TablixReaders.TablixBodyReadState();
                    state.reader = reader;
                    state.serializer = serializer;
                    state.TablixState = this;
                    state.scope = null;
                    state.columnMembers = null;
                    state.rowMembers = null;
                    state.rows = null;
                    state.jsonBody = null;
                    fvg.ReadObject(state.reader, new Action<string>(state.OnBodyProperty));
                    // Missing member arrays become empty, so ReadRows and the conversion below
                    // never get null.
                    if ((state.columnMembers == null)) {
                        state.columnMembers = new DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode[0];
                    }
                    if ((state.rowMembers == null)) {
                        state.rowMembers = new DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode[0];
                    }
                    if ((state.jsonBody != null)) {
                        // A new reader over the buffered token is used, so the outer reader,
                        // already past the object, is not involved.
                        state.rows = DataTreeSnapshotConverter<T0>.TablixReaders.ReadRows(state.jsonBody.CreateReader(), state.serializer, this.cellFns, state.columnMembers, state.rowMembers);
                    }
                    // Members become DataTree members through MakeMember; the name comes from the
                    // definition, not the JSON.
                    return new DataTree<T0>.Tablix(state.scope, Enumerable.ToArray(Enumerable.Select(state.columnMembers, DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedColumnMemberSelector ?? (DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedColumnMemberSelector = new Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode,DataTree<T0>.TablixMember>(DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.Instance.ToColumnMember)))), Enumerable.ToArray(Enumerable.Select(state.rowMembers, DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedRowMemberSelector ?? (DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedRowMemberSelector = new Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode,DataTree<T0>.TablixMember>(DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.Instance.ToRowMember)))), state.rows, this.def.Name);
                }
            }
            
            /// <summary>
            /// Fields for one tablix instance, filled as its object's properties arrive.
            /// </summary>
            internal sealed class TablixBodyReadState {
                
                public DataTree<T0>.Scope scope;
                
                public JsonReader reader;
                
                public JsonSerializer serializer;
                
                public DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode[] columnMembers;
                
                public DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode[] rowMembers;
                
                public Newtonsoft.Json.Linq.JToken jsonBody;
                
                public DataTree<T0>.TablixRow[] rows;
                
                public DataTreeSnapshotConverter<T0>.TablixReaders.TablixReadState TablixState;
                
                /// <summary>
                /// These two delegates are created on first use and reused for later properties of
                /// the same object.
                /// </summary>
                public Func<int, DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode> ColumnNodeFn;
                
                public Func<int, DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode> RowNodeFn;
                
                public TablixBodyReadState() {
                }
                
                /// <summary>
                /// Handles one property of a tablix object; names not listed here are not read by
                /// this method.
                /// </summary>
                internal void OnBodyProperty(string propertyName) {
                    if ((propertyName == null)) {
                        return;
                    }
                    if ((propertyName == "Scope")) {
                        this.scope = this.TablixState.cornerFn(this.reader, this.serializer);
                        return;
                    }
                    if ((propertyName == "ColumnMembers")) {
                        // JSON element i is read by columnFns[i], the reader of the i-th top-level
                        // column member definition; the definition's count is passed to
                        // fvg.ReadArray.
                        this.columnMembers = fvg.ReadArray<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode>(this.reader, this.TablixState.columnFns.Length, this.ColumnNodeFn ?? (this.ColumnNodeFn = new Func<int,DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode>(this.ReadColumnNode)));
                        return;
                    }
                    if ((propertyName == "RowMembers")) {
                        this.rowMembers = fvg.ReadArray<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode>(this.reader, this.TablixState.rowFns.Length, this.RowNodeFn ?? (this.RowNodeFn = new Func<int,DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode>(this.ReadRowNode)));
                        return;
                    }
                    // Rows can be read in place only if both axes were already read; otherwise the
                    // body is buffered.
                    if ((propertyName == "Body")) {
                        if (((this.rowMembers != null) 
                                    && (this.columnMembers != null))) {
                            this.rows = DataTreeSnapshotConverter<T0>.TablixReaders.ReadRows(this.reader, this.serializer, this.TablixState.cellFns, this.columnMembers, this.rowMembers);
                            return;
                        }
                        // Moves from the property name onto its value, so JToken.Load captures the
                        // whole body array.
                        this.reader.Read();
                        this.jsonBody = Newtonsoft.Json.Linq.JToken.Load(this.reader);
                    }
                }
                
                internal DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode ReadColumnNode(int i) {
                    return this.TablixState.columnFns[i](this.reader, this.serializer);
                }
                
                internal DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode ReadRowNode(int i) {
                    return this.TablixState.rowFns[i](this.reader, this.serializer);
                }
            }
            
            /// <summary>
            /// Cached delegates for the tablix code, separate for each T0; each field is set on
            /// first use and bound to the shared Instance.
            /// </summary>
            [Serializable]
            internal sealed class TablixSelectors {
                
                public static Func<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content,DataTreeSnapshotConverter<T0>.ScopeReader> CachedCellReaderSelector;
                
                public static Func<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow,crl<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow,IEnumerable<DataTreeSnapshotConverter<T0>.ScopeReader>>> CachedRowSelector;
                
                public static Func<crl<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow,IEnumerable<DataTreeSnapshotConverter<T0>.ScopeReader>>, DataTreeSnapshotConverter<T0>.ScopeReader[]> CachedCellsSelector;
                
                public static Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode,DataTree<T0>.TablixMember> CachedColumnMemberSelector;
                
                public static Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode,DataTree<T0>.TablixMember> CachedRowMemberSelector;
                
                public static Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode, bool> CachedColumnLeafPredicate;
                
                public static Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode, IEnumerable<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode>> CachedColumnChildrenSelector;
                
                public static Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode, bool> CachedRowLeafPredicate;
                
                public static Func<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode, IEnumerable<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode>> CachedRowChildrenSelector;
                
                public static readonly TablixSelectors Instance = new TablixSelectors();
                
                public TablixSelectors() {
                }
                
                /// <summary>
                /// Pairs a definition row with a lazy sequence of cell readers, one per cell
                /// content; the readers are made when ToCellArray enumerates it.
                /// </summary>
                internal crl<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow,IEnumerable<DataTreeSnapshotConverter<T0>.ScopeReader>> CreateRowCells(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow row) {
                    return new crl<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow,IEnumerable<DataTreeSnapshotConverter<T0>.ScopeReader>>(row, Enumerable.Select(row.Cells, DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedCellReaderSelector ?? (DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.CachedCellReaderSelector = new Func<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content,DataTreeSnapshotConverter<T0>.ScopeReader>(DataTreeSnapshotConverter<T0>.TablixReaders.TablixSelectors.Instance.CreateCellReader))));
                }
                
                internal DataTreeSnapshotConverter<T0>.ScopeReader CreateCellReader(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content cell) {
                    return DataTreeSnapshotConverter<T0>.CreateScopeReader(cell);
                }
                
                /// <summary>
                /// Fixes the cell readers of one definition row; ReadCell indexes this array by a
                /// column leaf's DefIndex.
                /// </summary>
                internal DataTreeSnapshotConverter<T0>.ScopeReader[] ToCellArray(crl<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow,IEnumerable<DataTreeSnapshotConverter<T0>.ScopeReader>> rowCells) {
                    return Enumerable.ToArray(rowCells.cells);
                }
                
                internal DataTree<T0>.TablixMember ToColumnMember(DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode m) {
                    return m.MakeMember();
                }
                
                internal DataTree<T0>.TablixMember ToRowMember(DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode m) {
                    return m.MakeMember();
                }
                
                internal bool IsColumnLeaf(DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode t) {
                    return t.IsLeaf;
                }
                
                internal IEnumerable<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode> GetColumnChildren(DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode t) {
                    return t.Members;
                }
                
                internal bool IsRowLeaf(DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode t) {
                    return t.IsLeaf;
                }
                
                internal IEnumerable<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode> GetRowChildren(DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode t) {
                    return t.Members;
                }
            }
            
            /// <summary>
            /// State shared by all rows of one body: the flattened leaf arrays of both axes and the
            /// compiled cell grid.
            /// </summary>
            internal sealed class TablixRowReadState {
                
                public DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode[] rowLeafs;
                
                public JsonReader reader;
                
                public DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode[] columnLeafs;
                
                public DataTreeSnapshotConverter<T0>.ScopeReader[][] cellFns;
                
                public JsonSerializer serializer;
                
                public TablixRowReadState() {
                }
                
                /// <summary>
                /// The row's leaf node is fixed by its position before any of its cells are read.
                /// </summary>
                internal DataTree<T0>.TablixRow ReadTablixRow(int row) {
                    DataTreeSnapshotConverter<T0>.TablixReaders.TablixCellReadState state = new DataTreeSnapshotConverter<T0>.TablixReaders.TablixCellReadState();
                    state.RowState = this;
                    state.rowMember = this.rowLeafs[row];
                    state.cells = null;
                    fvg.ReadObject(this.reader, new Action<string>(state.OnCellProperty));
                    return new DataTree<T0>.TablixRow(state.cells);
                }
            }
            
            internal sealed class TablixCellReadState {
                
                public DataTree<T0>.Scope[] cells;
                
                public DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode rowMember;
                
                public DataTreeSnapshotConverter<T0>.TablixReaders.TablixRowReadState RowState;
                
                public Func<Int32, DataTree<T0>.Scope> CellFn;
                
                public TablixCellReadState() {
                }
                
                /// <summary>
                /// A row object may hold only "$type" and "Cells"; any other property name raises
                /// InvalidOperationException. "$type" is passed over without being read here.
                /// </summary>
                internal void OnCellProperty(string propertyName) {
                    if ((propertyName == "$type")) {
                        return;
                    }
                    if ((propertyName == "Cells")) {
                        this.cells = fvg.ReadArray<DataTree<T0>.Scope>(this.RowState.reader, this.CellFn ?? (this.CellFn = new Func<int,DataTree<T0>.Scope>(this.ReadCell)));
                        return;
                    }
                    throw new InvalidOperationException();
                }
                
                /// <summary>
                /// Example: cell 1 of a row whose leaf has DefIndex 0, where
                /// columnLeafs[1].DefIndex is 2, is read by cellFns[0][2].
                /// </summary>
                internal DataTree<T0>.Scope ReadCell(int col) {
                    DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode column = this.RowState.columnLeafs[col];
                    return this.RowState.cellFns[this.rowMember.DefIndex][column.DefIndex](this.RowState.reader, this.RowState.serializer);
                }
            }
            
            /// <summary>
            /// Carries the axis indexer into the Select in CreateMemberReaders, so children are
            /// numbered by the same counter as their parents.
            /// </summary>
            internal sealed class TablixMemberReadState {
                
                public DataTreeSnapshotConverter<T0>.TablixReaders.MemberIndexer idxFn;
                
                public TablixMemberReadState() {
                }
                
                internal DataTreeSnapshotConverter<T0>.TablixReaders.TablixNodeReader ToMemberReader(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixMember m) {
                    return DataTreeSnapshotConverter<T0>.TablixReaders.CreateMemberReader(m, this.idxFn);
                }
            }
            
            /// <summary>
            /// Compiled reader of one definition member: its header reader, its child readers and
            /// its leaf number.
            /// </summary>
            internal sealed class TablixMemberNodeFactory {
                
                public DataTreeSnapshotConverter<T0>.ScopeReader headerFn;
                
                public DataTreeSnapshotConverter<T0>.TablixReaders.TablixNodeReader[] childFns;
                
                public int defIndex;
                
                public TablixMemberNodeFactory() {
                }
                
                internal DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode ReadNode(JsonReader reader, JsonSerializer serializer) {
                    return DataTreeSnapshotConverter<T0>.TablixReaders.ReadTablixNode(reader, serializer, this.headerFn, this.childFns, this.defIndex);
                }
            }
            
            internal sealed class TablixNodeReadState {
                
                public bool isCollection;
                
                public JsonReader reader;
                
                public int index;
                
                public DataTree<T0>.Scope header;
                
                public DataTreeSnapshotConverter<T0>.ScopeReader headerFn;
                
                public JsonSerializer serializer;
                
                public DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode[] members;
                
                public DataTreeSnapshotConverter<T0>.TablixReaders.TablixNodeReader[] childFns;
                
                public int defIndex;
                
                public Func<Int32, DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode> MemberNodeFn;
                
                public Func<Int32, DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode> ChildNodesFn;
                
                public TablixNodeReadState() {
                }
                
                /// <summary>
                /// Handles one property of a member node. "IsCollection" must come before
                /// "Members", because the flag read so far decides how the children are read. A
                /// collection's children are instances of this same definition member and reuse its
                /// header reader, child readers and DefIndex. Otherwise child i is read by
                /// childFns[i].
                /// </summary>
                internal void OnNodeProperty(string propertyName) {
                    if ((propertyName == null)) {
                        return;
                    }
                    if ((propertyName == "IsCollection")) {
                        // ReadAsBoolean moves onto the value; a null value makes .Value throw
                        // InvalidOperationException.
                        bool? collectionValue = this.reader.ReadAsBoolean();
                        this.isCollection = collectionValue.Value;
                        return;
                    }
                    if ((propertyName == "Id")) {
                        int? idValue = this.reader.ReadAsInt32();
                        // A null Id becomes 0, which still counts as a leaf.
                        this.index = idValue.GetValueOrDefault();
                        return;
                    }
                    if ((propertyName == "Header")) {
                        this.header = this.headerFn(this.reader, this.serializer);
                        return;
                    }
                    if ((propertyName == "Members")) {
                        this.members = (this.isCollection ? fvg.ReadArray<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode>(this.reader, this.MemberNodeFn ?? (this.MemberNodeFn = new Func<int,DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode>(this.ReadMemberNode))) : System.Linq.Enumerable.ToArray(fvg.ReadArray<DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode>(this.reader, this.childFns.Length, this.ChildNodesFn ?? (this.ChildNodesFn = new Func<int,DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode>(this.ReadChildNode)))));
                    }
                }
                
                internal DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode ReadMemberNode(int i) {
                    return DataTreeSnapshotConverter<T0>.TablixReaders.ReadTablixNode(this.reader, this.serializer, this.headerFn, this.childFns, this.defIndex);
                }
                
                internal DataTreeSnapshotConverter<T0>.TablixReaders.TablixNode ReadChildNode(int i) {
                    return this.childFns[i](this.reader, this.serializer);
                }
            }
            
            /// <summary>
            /// index is the next leaf number to hand out; it starts at 0 from CreateIndexer.
            /// </summary>
            internal sealed class LeafIndexCounter {
                
                public int index;
                
                /// <summary>
                /// Non-leaf members get -1 and do not advance the counter; each leaf gets the
                /// current number and moves it up by one.
                /// </summary>
                internal int AssignLeafIndex(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixMember member) {
                    bool isLeaf = member.IsLeaf();
                    if ((isLeaf == false)) {
                        return -1;
                    }
                    int current = this.index;
                    this.index = (current + 1);
                    return current;
                }
            }

            /// <summary>
            /// Reads one member node object from the reader's current position.
            /// </summary>
            internal delegate TablixNode TablixNodeReader(JsonReader reader, JsonSerializer serializer);

            /// <summary>
            /// Gives a definition member its leaf number, or -1 when it is not a leaf.
            /// </summary>
            internal delegate int MemberIndexer(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixMember member);
        }
        
        /// <summary>
        /// Holds the reader and the two snapshot parts while the top-level object is read.
        /// </summary>
        private sealed class SnapshotReadState {
            
            public GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Report def;
            
            public JsonReader reader;
            
            public JsonSerializer serializer;
            
            public DataTree<T0>.Scope data;
            
            public SnapshotReadState() {
            }
            
            /// <summary>
            /// "Data" compiles a new scope reader from the report content on each call, so compiled
            /// readers are not shared between snapshots. Names not listed here are not read by this
            /// method.
            /// </summary>
            internal void OnReportProperty(string propertyName) {
                if ((propertyName == null)) {
                    return;
                }
                if ((propertyName == "Definition")) {
                    this.def = fvg.ReadValue<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Report>(this.reader, this.serializer);
                    return;
                }
                if ((propertyName == "Data")) {
                    if ((this.def == null)) {
                        throw new InvalidOperationException("No data definition.");
                    }
                    DataTreeSnapshotConverter<T0>.ScopeReader scopeFn = DataTreeSnapshotConverter<T0>.CreateScopeReader(this.def.Content);
                    this.data = scopeFn(this.reader, this.serializer);
                }
            }
        }
        
        /// <summary>
        /// Compiled readers of one list-shaped region definition, reused for each instance of it.
        /// </summary>
        private sealed class RegionReadState {
            
            public DataTreeSnapshotConverter<T0>.ScopeReader scopeFn;
            
            public DataTreeSnapshotConverter<T0>.ScopeReader groupScopeFn;
            
            public GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region def;
            
            public RegionReadState() {
            }
            
            /// <summary>
            /// Reads one list region instance; an absent "Scope" or "Groups" leaves null in the
            /// result, and the name comes from the definition.
            /// </summary>
            internal DataTree<T0>.DataRegion ReadRegion(JsonReader reader, JsonSerializer serializer) {
                DataTreeSnapshotConverter<T0>.ListReadState state = new DataTreeSnapshotConverter<T0>.ListReadState();
                state.RegionState = this;
                state.reader = reader;
                state.serializer = serializer;
                state.scope = null;
                state.groups = null;
                fvg.ReadObject(state.reader, new Action<string>(state.OnListProperty));
                return new DataTree<T0>.List(state.scope, state.groups, this.def.Name);
            }
        }
        
        private sealed class ListReadState {
            
            public DataTree<T0>.Scope scope;
            
            public JsonReader reader;
            
            public JsonSerializer serializer;
            
            public DataTree<T0>.Scope[] groups;
            
            public DataTreeSnapshotConverter<T0>.RegionReadState RegionState;
            
            public Func<Int32, DataTree<T0>.Scope> GroupFn;
            
            public ListReadState() {
            }
            
            internal void OnListProperty(string propertyName) {
                if ((propertyName == null)) {
                    return;
                }
                if ((propertyName == "Scope")) {
                    this.scope = this.RegionState.scopeFn(this.reader, this.serializer);
                    return;
                }
                if ((propertyName == "Groups")) {
                    // Every group is read by the same group scope reader, whatever its position.
                    this.groups = fvg.ReadArray<DataTree<T0>.Scope>(this.reader, this.GroupFn ?? (this.GroupFn = new Func<int,DataTree<T0>.Scope>(this.ReadGroup)));
                }
            }
            
            internal DataTree<T0>.Scope ReadGroup(int index) {
                DataTreeSnapshotConverter<T0>.ScopeReader groupFn = this.RegionState.groupScopeFn;
                return groupFn(this.reader, this.serializer);
            }
        }
        
        /// <summary>
        /// Singleton target for delegates that depend only on T0, plus static caches so each is
        /// created once per T0.
        /// </summary>
        [Serializable]
        private sealed class SharedReaders {
            
            public static DataTreeSnapshotConverter<T0>.ScopeReader CachedEmptyScopeReader;
            
            public static Func<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region,DataTreeSnapshotConverter<T0>.RegionReader> CachedRegionReaderSelector;
            
            public static DataTreeSnapshotConverter<T0>.ValuesReader CachedEmptyValuesReader;
            
            public static DataTreeSnapshotConverter<T0>.ValuesReader CachedValuesReader;
            
            public static Func<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo,GrapeCity.Enterprise.Data.DataEngine.Aggregates.AggregateFunction> CachedAggregateSelector;
            
            public static readonly DataTreeSnapshotConverter<T0>.SharedReaders Instance = new DataTreeSnapshotConverter<T0>.SharedReaders();
            
            public SharedReaders() {
            }
            
            /// <summary>
            /// Returns Scope.Null without reading anything from the reader.
            /// </summary>
            internal DataTree<T0>.Scope ReadEmptyScope(JsonReader reader, JsonSerializer serializer) {
                return DataTree<T0>.Scope.Null;
            }
            
            internal DataTreeSnapshotConverter<T0>.RegionReader ToRegionReader(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region r) {
                return DataTreeSnapshotConverter<T0>.CreateRegionReader(r);
            }
            
            internal T0[] EmptyValues(JsonReader reader, JsonSerializer serializer) {
                return System.Array.Empty<T0>();
            }
            
            /// <summary>
            /// Deserializes the value as T0[] through the serializer.
            /// </summary>
            internal T0[] ReadValues(JsonReader reader, JsonSerializer serializer) {
                return fvg.ReadValue<T0[]>(reader, serializer);
            }
            
            /// <summary>
            /// Used as the per-field selector for the Aggregate branch of CreateValuesReader.
            /// </summary>
            internal GrapeCity.Enterprise.Data.DataEngine.Aggregates.AggregateFunction ResolveAggregate(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo f) {
                return DataTreeSnapshotConverter<T0>.GetFunctionOrFirst(f);
            }
        }
        
        /// <summary>
        /// Compiled readers of one content definition, reused for every scope instance of it.
        /// </summary>
        private sealed class ScopeReadState {
            
            public DataTreeSnapshotConverter<T0>.ValuesReader valuesFn;
            
            public DataTreeSnapshotConverter<T0>.RegionReader[] regionFns;
            
            public ScopeReadState() {
            }
            
            /// <summary>
            /// Reads one scope object; missing properties leave Id 0 and values and regions null.
            /// </summary>
            internal DataTree<T0>.Scope ReadScope(JsonReader reader, JsonSerializer serializer) {
                DataTreeSnapshotConverter<T0>.ScopeFieldReadState state = new DataTreeSnapshotConverter<T0>.ScopeFieldReadState();
                state.ScopeState = this;
                state.reader = reader;
                state.serializer = serializer;
                state.id = 0;
                state.values = null;
                state.regions = null;
                fvg.ReadObject(state.reader, new Action<string>(state.OnScopeProperty));
                return new DataTree<T0>.Scope(state.values, state.regions, state.id);
            }
        }
        
        private sealed class ScopeFieldReadState {
            
            public int id;
            
            public JsonReader reader;
            
            public T0[] values;
            
            public JsonSerializer serializer;
            
            public DataTree<T0>.DataRegion[] regions;
            
            public DataTreeSnapshotConverter<T0>.ScopeReadState ScopeState;
            
            public Func<Int32, DataTree<T0>.DataRegion> RegionFn;
            
            public ScopeFieldReadState() {
            }
            
            internal void OnScopeProperty(string propertyName) {
                if ((propertyName == null)) {
                    return;
                }
                if ((propertyName == "Id")) {
                    this.id = this.reader.ReadAsInt32().GetValueOrDefault();
                    return;
                }
                // "@" is accepted as another name for "Values".
                if (((propertyName == "Values") 
                            || (propertyName == "@"))) {
                    this.values = this.ScopeState.valuesFn(this.reader, this.serializer);
                    return;
                }
                if ((propertyName == "Regions")) {
                    // Region i of the JSON array is read by the reader of the i-th region in the
                    // content definition, so the array has to follow definition order.
                    this.regions = fvg.ReadArray<DataTree<T0>.DataRegion>(this.reader, this.ScopeState.regionFns.Length, this.RegionFn ?? (this.RegionFn = new Func<int,DataTree<T0>.DataRegion>(this.ReadDataRegion)));
                }
            }
            
            internal DataTree<T0>.DataRegion ReadDataRegion(int i) {
                return this.ScopeState.regionFns[i](this.reader, this.serializer);
            }
        }
        
        /// <summary>
        /// Aggregate functions of one content's fields, in field order.
        /// </summary>
        private sealed class ValueArrayReadState {
            
            public GrapeCity.Enterprise.Data.DataEngine.Aggregates.AggregateFunction[] fns;
            
            public ValueArrayReadState() {
            }
            
            /// <summary>
            /// Passes the field count to fvg.ReadArray and reads element i with fns[i] through
            /// ValueReadState.
            /// </summary>
            internal T0[] ReadValueArray(JsonReader reader, JsonSerializer serializer) {
                DataTreeSnapshotConverter<T0>.ValueReadState state = new DataTreeSnapshotConverter<T0>.ValueReadState();
                state.reader = reader;
                state.serializer = serializer;
                state.Owner = this;
                return fvg.ReadArray<T0>(state.reader, this.fns.Length, new Func<int,T0>(state.ReadValue));
            }
        }
        
        private sealed class ValueReadState {
            
            public JsonReader reader;
            
            public JsonSerializer serializer;
            
            public DataTreeSnapshotConverter<T0>.ValueArrayReadState Owner;
            
            public ValueReadState() {
            }
            
            /// <summary>
            /// The cast through object holds because this reader is built only when T0 is exactly
            /// Aggregate.
            /// </summary>
            internal T0 ReadValue(int i) {
                return ((T0)(object)DataTreeSnapshotConverter<T0>.ReadAggregate(this.reader, this.serializer, this.Owner.fns[i]));
            }
        }

        /// <summary>
        /// Reads one region instance into its DataTree form.
        /// </summary>
        private delegate DataTree<T0>.DataRegion RegionReader(JsonReader reader, JsonSerializer serializer);

        /// <summary>
        /// Reads one scope object with its values and nested regions.
        /// </summary>
        private delegate DataTree<T0>.Scope ScopeReader(JsonReader reader, JsonSerializer serializer);

        /// <summary>
        /// Reads the values of one scope as a T0 array.
        /// </summary>
        private delegate T0[] ValuesReader(JsonReader reader, JsonSerializer serializer);
    }
}
