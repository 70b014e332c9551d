using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.DataEngine.Collections;

namespace GrapeCity.Enterprise.Data.DataEngine
{
	/// <summary>
	/// Represents the data for the specified report in a tree view.
	/// </summary>
	/// <remarks>
	/// The root node is the full <see cref="Snapshot"/> that consists of the report definition and the data. <br/>
	/// Any other node has a <see cref="Scope"/> type: it is a data bundle that has scope in some report definition.
	/// </remarks>
	public static class DataTree<T>
	{
		/// <summary> 
		/// The root node of the <see cref="DataTree{T}"/>, consists of report <see cref="Definition"/> and data (<see cref="Scope"/>).  
		/// </summary>
		public sealed class Snapshot
		{
			public readonly Def.Report Definition;
			public readonly Scope Data;

			public Snapshot(Def.Report definition, Scope data)
			{
				this.Definition = definition;
				this.Data = data;
			}
		}

		[DataContract]
		public abstract class DataRegion
		{
			[DataMember]
			public readonly Scope Scope;

			[NonSerialized]
			public readonly string Name;

			/// <summary>
			/// A null scope becomes Scope.Null, so Scope is never null and ShouldSerializeScope can
			/// test IsNull.
			/// </summary>
			protected DataRegion(Scope scope, string name = null)
			{
				this.Scope = scope ?? Scope.Null;
				Name = name;
			}

			/// <summary> 
			/// <para> Used in generated data binding code to conditionally suppress serialization of Scope property. </para>
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeScope()
			{
				return !Scope.IsNull;
			}
		}

		public class List : DataRegion
		{
			/// <summary>
			/// This stays null until Groups is first read when the list is built from makeGroups;
			/// the array constructor fills it at once.
			/// </summary>
			private IReadOnlyList<Scope> _groups;            
			private Func<IReadOnlyList<Scope>> _makeGroups;

			public List(Scope scope, Scope[] groups, string name = null)
				: base(scope, name)
			{
				this._groups = (groups ?? new Scope[0]).ToReadOnlyList();
			}

			public List(Scope scope, Func<IReadOnlyList<Scope>> makeGroups, string name = null)
				: base(scope, name)
			{
				if (makeGroups == null)
					throw new ArgumentNullException("makeGroups");
				this._makeGroups = makeGroups;
			}

			[DataMember]
			public IReadOnlyList<Scope> Groups
			{
				get
				{
					// The factory runs on the first read only, and clearing it drops the delegate
					// and whatever it captured. Its result is not null-checked, so makeGroups must
					// not return null.
					if (_groups == null)
					{
						_groups = _makeGroups();
						_makeGroups = null;
					}
					return _groups;
				}
			}

			/// <summary> 
			/// <para> Used in generated data binding code to conditionally suppress serialization of Groups property. </para>
			/// <para> Saves some bytes in the output .xml. </para>
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeGroups()
			{
				// Reading Groups here runs a pending factory, so serializing builds every lazy
				// part of the tree.
				return Groups.Count > 0;
			}

			public static readonly List Empty = new List(Scope.Null, (Scope[])null);
		}

		[DataContract]
		public sealed class TablixMember
		{
			private IReadOnlyList<TablixMember> _members;
			private Func<IReadOnlyList<TablixMember>> _makeMembers;

			[DataMember(EmitDefaultValue = true)]
			public readonly bool IsCollection;

			/// <summary>
			/// Both constructors overwrite this -1 with the id they are given.
			/// </summary>
			[DefaultValue(-1)]
			[DataMember(EmitDefaultValue = true)]
			public readonly int Id = -1;

			[DataMember]
			public readonly Scope Header;

			internal static readonly TablixMember[] EmptyMembers = new TablixMember[0];

			public TablixMember(Scope header, TablixMember[] members, bool isCollection, int id)
			{
				// A null header becomes Scope.Null, which keeps the IsNull test in
				// ShouldSerializeHeader valid.
				this.Header = header ?? Scope.Null;
				this._members = (members ?? EmptyMembers).ToReadOnlyList();
				this.IsCollection = isCollection;
				this.Id = id;
			}

			public TablixMember(Scope header, bool isCollection, int id, Func<IReadOnlyList<TablixMember>> makeMembers)
			{
				if (makeMembers == null)
					throw new ArgumentNullException("makeMembers");
				this.Header = header ?? Scope.Null;
				this._makeMembers = makeMembers;
				this.IsCollection = isCollection;
				this.Id = id;
			}

			[DataMember]
			public IReadOnlyList<TablixMember> Members
			{
				get
				{
					if (_members == null)
					{
						// The same first-read rule as List.Groups applies: makeMembers runs once
						// and must not return null.
						_members = _makeMembers();
						_makeMembers = null;
					}
					return _members;
				}
			}

			/// <summary> 
			/// <para> Used in generated data binding code to conditionally suppress serialization of Header property. </para>
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeHeader()
			{
				return !Header.IsNull;
			}

			/// <summary> 
			/// <para> Used in generated data binding code to conditionally suppress serialization of Members property. </para>
			/// <para> Saves some bytes in the output .xml. </para>
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeMembers()
			{
				return Members.Count > 0;
			}
		}

		public sealed class TablixRow
		{
			public readonly Scope[] Cells;

			public TablixRow(Scope[] cells)
			{
				this.Cells = cells ?? new Scope[0];
			}

			/// <summary> 
			/// <para> Used in generated data binding code to conditionally suppress serialization of Cells property. </para>
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeCells()
			{
				return Cells.Length > 0;
			}
		}

		public sealed class Tablix : DataRegion
		{
			private IReadOnlyList<TablixRow> _body;
			private Func<System.Collections.Generic.IEnumerable<TablixRow>> _makeBody;

			[DataMember]
			public readonly TablixMember[] ColumnMembers;

			[DataMember]
			public readonly TablixMember[] RowMembers;

			/// <summary>
			/// The corner scope is stored as the region's Scope, and null member arrays become the
			/// shared empty array.
			/// </summary>
			public Tablix(Scope corner, TablixMember[] columnMembers, TablixMember[] rowMembers, TablixRow[] body, string name = null)
				: base(corner, name)
			{
				this.ColumnMembers = columnMembers ?? TablixMember.EmptyMembers;
				this.RowMembers = rowMembers ?? TablixMember.EmptyMembers;
				this._body = (body ?? new TablixRow[0]).ToReadOnlyList();
			}

			public Tablix(Scope corner, TablixMember[] columnMembers, TablixMember[] rowMembers, Func<System.Collections.Generic.IEnumerable<TablixRow>> makeBody, string name = null)
				: base(corner, name)
			{
				if (makeBody == null)
					throw new ArgumentNullException("makeBody");
				this.ColumnMembers = columnMembers ?? TablixMember.EmptyMembers;
				this.RowMembers = rowMembers ?? TablixMember.EmptyMembers;
				this._makeBody = makeBody;
			}

			[DataMember]
			public IReadOnlyList<TablixRow> Body
			{
				get
				{
					if (_body == null)
					{
						// The sequence from makeBody passes through MemoizeList before it is
						// cached, and makeBody is then dropped and never called again.
						_body = _makeBody().MemoizeList();
						_makeBody = null;
					}
					return _body;
				}
			}

			/// <summary> 
			/// <para> Used in generated data binding code to conditionally suppress serialization of ColumnMembers property. </para>
			/// <para> Saves some bytes in the output .xml. </para>
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeColumnMembers()
			{
				return ColumnMembers.Length > 0;
			}

			/// <summary> 
			/// <para> Used in generated data binding code to conditionally suppress serialization of RowMembers property. </para>
			/// <para> Saves some bytes in the output .xml. </para>
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeRowMembers()
			{
				return RowMembers.Length > 0;
			}

			/// <summary> 
			/// <para> Used in generated data binding code to conditionally suppress serialization of Body property. </para>
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeBody()
			{
				return Body.Count > 0;
			}

			/// <summary>
			/// This instance is shared, and all its parts are empty, so every ShouldSerialize
			/// method returns false for it.
			/// </summary>
			public static readonly Tablix Empty = new Tablix(Scope.Null, new TablixMember[0], new TablixMember[0], (TablixRow[])null);
		}

		/// <summary> Combines data (<see cref="Values"/>) and <see cref="DataRegion">regions</see> for a certain <see cref="Def.Scope">definition scope</see>. </summary>
		[DataContract]
		public class Scope
		{
			/// <summary> 
			/// <para> Used in generated data binding code to conditionally suppress serialization of Regions property. </para>
			/// <para> Saves some bytes in the output .xml. </para>
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeRegions()
			{
				return Regions.Length > 0;
			}

			private DataRegion[] _regions;
			private Func<DataRegion[]> _makeRegions;

			/// <summary> 
			/// <para> Used in generated data binding code to conditionally suppress serialization of Values property. </para>
			/// <para> Saves some bytes in the output .xml. </para>
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeValues()
			{
				return Values.Length > 0;
			}

			/// <summary>
			/// A new Scope with no values or regions is empty but not Null, since IsNull compares
			/// by reference with the Scope.Null singleton.
			/// </summary>
			public bool IsEmpty { get { return Regions.Length == 0 && Values.Length == 0; } }
			public bool IsNull { get { return ReferenceEquals(this, DataTree<T>.Scope.Null); } }

			/// <summary>
			/// This must stay declared above Null because static fields initialize in textual
			/// order. If Null were built first, EmptyRegions would still be null, so Null would get
			/// null regions and no factory, and its Regions would throw.
			/// </summary>
			private static readonly DataRegion[] EmptyRegions = new DataRegion[0];

			public Scope(T[] values, int id = 0) : this(values, EmptyRegions, id) { }

			public Scope(T[] values, DataRegion[] regions, int id = 0)
			{
				Id = id;
				// Values and regions are never null after construction, because null arguments
				// become empty arrays.
				_regions = regions ?? EmptyRegions;
				Values = values ?? new T[0];
			}

			public Scope(T[] values, Func<DataRegion[]> makeRegions, int id = 0)
			{
				if (makeRegions == null)
					throw new ArgumentNullException("makeRegions");
				Id = id;
				// A null _regions marks the regions as not built yet.
				_regions = null;
				_makeRegions = makeRegions;
				Values = values ?? new T[0];
			}

			[DataMember(EmitDefaultValue = true)]
			public int Id { get; private set; }

			[DataMember(Name = "@")]
			public T[] Values { get; private set; }

			[DataMember]
			public DataRegion[] Regions
			{
				get
				{
					if (_regions == null)
					{
						// A null result from makeRegions becomes EmptyRegions, so unlike Groups
						// and Members, Regions never returns null.
						_regions = _makeRegions() ?? EmptyRegions;
						_makeRegions = null;
					}
					return _regions;
				}
			}

			/// <summary>
			/// Null has id 0, no values and no regions; DataRegion and TablixMember use it in place
			/// of a null scope.
			/// </summary>
			public static readonly Scope Null = new Scope(new T[0], EmptyRegions);
		}
	}
}
