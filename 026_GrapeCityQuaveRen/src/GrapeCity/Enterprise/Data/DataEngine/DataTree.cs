/*
 * Builds report data as a generic tree: each Scope holds values of type T plus nested data regions
 * (lists and tablixes), and each region holds further scopes. Snapshot pairs a report definition
 * with a root scope. Child collections are given either eagerly as arrays or lazily through a
 * factory delegate; the first property read runs the factory, caches its result and drops the
 * delegate. Null arguments become empty arrays or the shared Scope.Null, so readers need no null
 * checks. The ShouldSerialize methods let serializers skip empty parts, but calling them forces
 * any pending factory to run.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Collections;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine
{
    public static class DataTree<T>
    {
        public sealed class Snapshot
        {
            /// <summary>
            /// Neither field is checked for null, so a Snapshot may carry a null definition or a
            /// null root scope.
            /// </summary>
            public readonly DataDefinitions.Report Definition;
            public readonly Scope Data;
            public Snapshot(DataDefinitions.Report definition, Scope data)
            {
                Definition = definition;
                Data = data;
            }
        }

        [DataContract]
        public abstract class DataRegion
        {
            [DataMember]
            public readonly Scope Scope;
            [NonSerialized]
            public readonly string Name;
            protected DataRegion(Scope scope, string name = null)
            {
                // A null scope is replaced by the shared Scope.Null instance, so
                // ShouldSerializeScope returns false for it.
                Scope = scope ?? Scope.Null;
                Name = name;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeScope() => !Scope.IsNull;
        }

        public class List : DataRegion
        {
            /// <summary>
            /// One shared instance with the Null scope and no groups; it needs Scope.Null to be
            /// initialized first, which happens when Scope's static fields run.
            /// </summary>
            public static readonly List Empty = new List(Scope.Null, new Scope[0]);

            private IReadOnlyList<Scope> _groups;
            /// <summary>
            /// Exactly one of _groups and _makeGroups is set by the constructors; a null _groups
            /// means the factory has not run yet.
            /// </summary>
            private Func<IReadOnlyList<Scope>> _makeGroups;

            public List(Scope scope, Scope[] groups, string name = null) : base(scope, name)
            {
                // A null groups array becomes an empty list, so Groups never looks for a factory
                // on this path.
                _groups = ReadOnlyListExt.ToReadOnlyList((groups ?? new Scope[0]));
            }
            public List(Scope scope, Func<IReadOnlyList<Scope>> makeGroups, string name = null) : base(scope, name)
            {
                if (makeGroups == null)
                    throw new ArgumentNullException("makeGroups");
                _makeGroups = makeGroups;
            }

            [DataMember]
            public IReadOnlyList<Scope> Groups
            {
                get
                {
                    if (_groups == null)
                    {
                        _groups = _makeGroups();
                        // Clearing the delegate after its single run releases whatever it
                        // captured.
                        _makeGroups = null;
                    }
                    return _groups;
                }
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeGroups() => Groups.Count > 0;
            
        }

        [DataContract]
        public sealed class TablixMember
        {
            /// <summary>
            /// One shared empty array used as the null replacement for member arrays, here and in
            /// Tablix.
            /// </summary>
            internal static readonly TablixMember[] EmptyMembers = new TablixMember[0];

            private IReadOnlyList<TablixMember> _members;
            private Func<IReadOnlyList<TablixMember>> _makeMembers;

            [DataMember(EmitDefaultValue = true)]
            public readonly bool IsCollection;
            [DataMember]
            public readonly Scope Header;

            [DataMember]
            public IReadOnlyList<TablixMember> Members
            {
                get
                {
                    if (_members == null)
                    {
                        _members = _makeMembers();
                        _makeMembers = null;
                    }

                    return _members;
                }
            }
 
            /// <summary>
            /// Both constructors overwrite the initializer with their id argument; EmitDefaultValue
            /// makes -1 appear in the output instead of being omitted.
            /// </summary>
            [DataMember(EmitDefaultValue = true), DefaultValue(-1)]
            public readonly int Id = -1;

            public TablixMember(Scope header, TablixMember[] members, bool isCollection, int id)
            {
                Header = header ?? Scope.Null;
                _members = ReadOnlyListExt.ToReadOnlyList((members ?? EmptyMembers));
                IsCollection = isCollection;
                Id = id;
            }
            /// <summary>
            /// This is the lazy form: Members stays unbuilt until first read, and a null factory is
            /// rejected at once.
            /// </summary>
            public TablixMember(Scope header, bool isCollection, int id, Func<IReadOnlyList<TablixMember>> makeMembers)
            {
                if (makeMembers == null)
                    throw new ArgumentNullException("makeMembers");
                Header = header ?? Scope.Null;
                _makeMembers = makeMembers;
                IsCollection = isCollection;
                Id = id;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeHeader() => !Header.IsNull;
            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeMembers() => Members.Count > 0;
        }


        public sealed class TablixRow
        {
            public readonly Scope[] Cells;

            public TablixRow(Scope[] cells)
            {
                // A null cell array becomes a fresh empty array, so Cells is never null.
                Cells = cells ?? new Scope[0];
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeCells() => Cells.Length != 0;
        }

        public sealed class Tablix : DataRegion
        {
            // rows of the Tablix data region
            private IReadOnlyList<TablixRow> _body;
            /// <summary>
            /// The factory returns a plain sequence rather than a list; Body turns it into the
            /// cached list on first read.
            /// </summary>
            private Func<System.Collections.Generic.IEnumerable<TablixRow>> _makeBody;

            [DataMember]
            public readonly TablixMember[] ColumnMembers;
            [DataMember]
            public readonly TablixMember[] RowMembers;

            [DataMember]
            public IReadOnlyList<TablixRow> Body
            {
                get
                {
                    if (_body == null)
                    {
                        // The factory runs once, and its sequence goes through Memoize before
                        // being cached as the row list.
                        _body = _makeBody().Memoize();
                        _makeBody = null;
                    }
                    return _body;
                }
            }

            /// <summary>
            /// Shared empty tablix: Null corner scope, no column or row members, no rows.
            /// </summary>
            public static readonly Tablix Empty = new Tablix(Scope.Null, new TablixMember[0], new TablixMember[0], new TablixRow[0]);


            /// <summary>
            /// The corner scope is passed up as the region's Scope, so ShouldSerializeScope covers
            /// the corner.
            /// </summary>
            public Tablix(Scope corner, TablixMember[] columnMembers, TablixMember[] rowMembers, TablixRow[] body, string name = null) : base(corner, name)
            {
                ColumnMembers = columnMembers ?? TablixMember.EmptyMembers;
                RowMembers = rowMembers ?? TablixMember.EmptyMembers;
                _body = ReadOnlyListExt.ToReadOnlyList((body ?? new TablixRow[0]));
            }
            public Tablix(Scope corner, TablixMember[] columnMembers, TablixMember[] rowMembers, Func<System.Collections.Generic.IEnumerable<TablixRow>> makeBody, string name = null) : base(corner, name)
            {
                if (makeBody == null)
                    throw new ArgumentNullException("makeBody");
                ColumnMembers = columnMembers ?? TablixMember.EmptyMembers;
                RowMembers = rowMembers ?? TablixMember.EmptyMembers;
                _makeBody = makeBody;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeColumnMembers() => ColumnMembers.Length != 0;
            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeRowMembers() => RowMembers.Length != 0;
            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeBody() => Body.Count > 0;
        }

        [DataContract]
        public class Scope
        {
            /// <summary>
            /// Static initializers run in text order, so this array must stay above Null, which is
            /// built with it.
            /// </summary>
            private static readonly DataRegion[] EmptyRegions = new DataRegion[0];

            private DataRegion[] _regions;
            private Func<DataRegion[]> _makeRegions;

            /// <summary>
            /// Id is ignored, and reading Regions runs any pending region factory. Scope.Null is
            /// empty, but an empty scope is not Null unless it is that same instance.
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    return
                        Regions.Length == 0 &&
                        Values.Length == 0;
                }
            }

            /// <summary>
            /// Scope defines no equality operator, so this compares references with the single
            /// shared Null instance.
            /// </summary>
            public bool IsNull => this == Null;

            [DataMember(EmitDefaultValue = true)]
            public int Id { get; private set; }
            /// <summary>
            /// Values are written under the short member name "@" rather than "Values".
            /// </summary>
            [DataMember(Name = "@")]
            public T[] Values { get; private set; }
            [DataMember]
            public DataRegion[] Regions
            {
                get
                {
                    if (_regions == null)
                    {
                        // A null factory result becomes EmptyRegions, so the cache is filled and
                        // the cleared factory is never called again.
                        _regions = _makeRegions() ?? EmptyRegions;
                        _makeRegions = null;
                    }
                    return _regions;
                }
            }

            /// <summary>
            /// Shared null scope: zero values, no regions, id 0; DataRegion and TablixMember
            /// substitute it for null scopes.
            /// </summary>
            public static readonly Scope Null = new Scope(new T[0], EmptyRegions, 0);

            public Scope(T[] values, int id = 0) : this(values, EmptyRegions, id)
            {
            }
            public Scope(T[] values, DataRegion[] regions, int id = 0)
            {
                Id = id;
                _regions = regions ?? EmptyRegions;
                Values = values ?? new T[0];
            }

            public Scope(T[] values, Func<DataRegion[]> makeRegions, int id = 0)
            {
                if (makeRegions == null)
                    throw new ArgumentNullException("makeRegions");
                Id = id;
                // A null _regions marks the regions as pending until Regions is first read.
                _regions = null;
                _makeRegions = makeRegions;
                Values = values ?? new T[0];
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeValues() => Values.Length != 0;
            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeRegions() => Regions.Length != 0;
        }
    }
}
