/*
 * Wraps an expression-model Parameter as an observable report parameter for the viewer. Its
 * current values and valid values are mirrored in RdlxReportParameterValueCollection. Edits to
 * that collection are written through to the underlying ParameterValueCollection and raise
 * CollectionChanged, which the parameter turns into a Values notice and a state refresh. Setting
 * Value, or a parent calling UpdateDependentProperties, re-reads state and error text and rebuilds
 * any collection that no longer matches. Wrappers for dependent parameters are built fresh on each
 * read and take no defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using DdrParameterType = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterType;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal sealed class RdlxReportParameter : ActiveModel, IReportParameter
	{
		private readonly Parameter _parameter;
		/// <summary>
		/// This starting value is replaced by UpdateState at the end of construction.
		/// </summary>
		private ErrorState _state=ErrorState.ExpectValue;
		private RdlxReportParameterValueCollection _availableValues;
		private RdlxReportParameterValueCollection _values;
		private string _extendedInfo=string.Empty;

		public RdlxReportParameter( Parameter parameter )
			: this( parameter, true )
		{
		}

		/// <summary>
		/// With useDefault false, the value collection gets an empty defaults list, so only the
		/// parameter's own values appear.
		/// </summary>
		private RdlxReportParameter( Parameter parameter, bool useDefault )
		{
			_parameter=parameter;
			_availableValues=new RdlxReportParameterValueCollection( _parameter.ValidValues );
			_values=new RdlxReportParameterValueCollection( _parameter.Values, useDefault?_parameter.DefaultValues:new ParameterValueCollection(), _parameter.MultiValue );
			// Edits made through Values notify listeners of Values and recompute State and
			// ExtendedInfo from the underlying parameter.
			_values.CollectionChanged+=( sender, args )=>
			{
				this.RaisePropertyChanged( ()=>Values );
				UpdateState();
			};
			UpdateState();
		}

		#region IReportParameter members

		/// <inheritdoc/>
		public string Name
		{
			get { return _parameter.Name; }
		}

		/// <inheritdoc/>
		public ReportParameterType ParameterType
		{
			get
			{
				return ConvertDataType( _parameter.DataType );
			}
		}

		/// <inheritdoc/>
		public string Prompt
		{
			get { return _parameter.Prompt; }
		}

		/// <inheritdoc/>
		public bool Nullable
		{
			// A multi-value parameter is never reported as nullable, even when the underlying
			// parameter allows null.
			get { return _parameter.Nullable && !_parameter.MultiValue; }
		}

		/// <inheritdoc/>
		public bool MultiLine
		{
			get { return _parameter.Multiline; }
		}

		/// <inheritdoc/>
		public bool DateOnly
		{
			get { return _parameter.DateOnly; }
		}

		/// <inheritdoc/>
		public bool MultiValue
		{
			get { return _parameter.MultiValue; }
		}

		/// <inheritdoc/>
		public bool AllowEmpty
		{
			get { return _parameter.AllowBlank; }
		}

		/// <inheritdoc/>
		public object Value
		{
			get
			{
				return _parameter.CurrentValue;
			}
			set
			{
				// Assigning an equal value does nothing and raises no notices. Otherwise state is
				// refreshed first and the collections second, so listeners that react to the Value
				// notice see both up to date.
				if (!Equals( _parameter.CurrentValue, value ))
				{
					_parameter.CurrentValue=value;
					UpdateState();
					UpdateCollections();
					this.RaisePropertyChanged( ()=>Value );
				}
			}
		}

		/// <inheritdoc/>
		public IList<IReportParameterValue> AvailableValues
		{
			get { return _availableValues; }
		}

		/// <inheritdoc/>
		public IList<IReportParameterValue> Values
		{
			get { return _values; }
		}

		/// <inheritdoc/>
		public ErrorState State
		{
			get
			{
				return _state;
			}
			private set
			{
				SetProperty( ()=>State, ref _state, value );
			}
		}

		/// <inheritdoc/>
		public IList<IReportParameter> DependantParameters
		{
			get
			{
				// Each read builds new wrappers without defaults, so the results are not the
				// instances held elsewhere and do not receive their notifications.
				return _parameter.DependentParameters.Cast<Parameter>().Select( param=>new RdlxReportParameter( param, false ) ).Cast<IReportParameter>().ToArray();
			}
		}

		/// <inheritdoc/>
		public string ExtendedInfo
		{
			get
			{
				return _extendedInfo;
			}
			private set
			{
				SetProperty( ()=>ExtendedInfo, ref _extendedInfo, value );
			}
		}

		#endregion

		internal void UpdateState()
		{
			State=ConvertState( _parameter.State );
			ExtendedInfo=_parameter.ErrorMessage;
		}

		/// <summary>
		/// Any state not listed, including ones added to the enum later, falls back to ExpectValue.
		/// </summary>
		private static ErrorState ConvertState( ParameterState state )
		{
			switch( state )
			{
				case ParameterState.NoErrors:
					return ErrorState.Ok;

				case ParameterState.ExpectValue:
					return ErrorState.ExpectValue;

				case ParameterState.MissingDependency:
					return ErrorState.HasOutstandingDependencies;

				case ParameterState.QueryError:
					return ErrorState.DynamicValuesUnavailable;

				default:
					return ErrorState.ExpectValue;
			}
		}

		internal void UpdateCollections()
		{
			// A collection is replaced only when it no longer matches the parameter position by
			// position. Replacing it swaps in a new object, so holders of the old one stop seeing
			// changes.
			if (!_availableValues.Equals( _parameter.ValidValues ))
			{
				_availableValues=new RdlxReportParameterValueCollection( _parameter.ValidValues );
				this.RaisePropertyChanged( ()=>AvailableValues );
			}
			if (!_values.Equals( _parameter.Values ))
			{
				_values=new RdlxReportParameterValueCollection( _parameter.Values, _parameter.DefaultValues, _parameter.MultiValue );
				// The new collection needs its own handler, because the one from the constructor
				// stays attached to the replaced object.
				_values.CollectionChanged+=( sender, args )=>
				{
					this.RaisePropertyChanged( ()=>Values );
					UpdateState();
				};
				this.RaisePropertyChanged( ()=>Values );
			}
		}

		/// <summary>
		/// For each dependent Parameter of this one, it finds the wrappers in parameters that wrap
		/// that Parameter, compared with ==, and refreshes their state, collections and Value
		/// notice. Every element of parameters must be an RdlxReportParameter, or Cast throws
		/// InvalidCastException.
		/// </summary>
		internal void UpdateDependentProperties( IEnumerable<IReportParameter> parameters )
		{
			if (_parameter.DependentParameters==null || _parameter.DependentParameters.Count==0)
				return;

			foreach (var dependentParameter in _parameter.DependentParameters.Cast<Parameter>())
			{
				var dependentParams=parameters.Cast<RdlxReportParameter>().Where( p=>p._parameter==dependentParameter ).ToList();
				foreach (var param in dependentParams)
				{
					param.UpdateState();
					param.UpdateCollections();
					param.RaisePropertyChanged( ()=>Value );
				}
			}
		}

		/// <summary>
		/// Unknown data types throw rather than map to a default.
		/// </summary>
		private static ReportParameterType ConvertDataType( DdrParameterType type )
		{
			switch( type )
			{
			case DdrParameterType.Boolean: return ReportParameterType.Bool;
			case DdrParameterType.DateTime: return ReportParameterType.DateTime;
			case DdrParameterType.Integer: return ReportParameterType.Int;
			case DdrParameterType.Float: return ReportParameterType.Float;
			case DdrParameterType.String: return ReportParameterType.String;
			default: throw new ArgumentOutOfRangeException( "Unknown DDR datatype: " + type );
			}
		}

		#region inner classes
		/// <summary>
		/// A list of value wrappers that writes Add, Remove and Clear through to a
		/// ParameterValueCollection and reports each change with CollectionChanged. Replacing an
		/// item by index is not supported.
		/// </summary>
		internal sealed class RdlxReportParameterValueCollection : Collection<IReportParameterValue>, INotifyCollectionChanged
		{
			private readonly ParameterValueCollection _values;

			/// <summary>
			/// Used for valid values: multi-value mode with no defaults, so every value is kept in
			/// order.
			/// </summary>
			public RdlxReportParameterValueCollection( ParameterValueCollection values ) : this( values, new ParameterValueCollection(), true ) { }

			/// <summary>
			/// In multi-value mode, the existing values are first added to a scratch collection so
			/// they are not duplicated. Then _values is pointed at values, and any defaults not
			/// already present are added through Add. Those defaults are therefore also appended to
			/// values as copies. For example, values [A] and defaults [A, B] give items A(0) and
			/// B(1), and values gains a copy of B. In single-value mode, the first value or else
			/// the first default is kept, and values itself is left unchanged.
			/// </summary>
			public RdlxReportParameterValueCollection( ParameterValueCollection values, ParameterValueCollection defaults, bool isMultiValue )
			{
				_values=new ParameterValueCollection();
				int index=0;
				if (isMultiValue)
				{
					foreach (ParameterValue ddrParamValue in values.Cast<ParameterValue>())
						Add( new RdlxReportParameterValue( ddrParamValue, index++ ) );
					_values=values;
					foreach (ParameterValue parameterValue in defaults.Cast<ParameterValue>().Where( pv=>!_values.Contains( pv ) ))
						Add( new RdlxReportParameterValue( parameterValue, index++ ) );
				}
				else
				{
					var parameterValue=( values ?? new ParameterValueCollection() ).Cast<ParameterValue>().FirstOrDefault();
					if (parameterValue==null)
						parameterValue=( defaults ?? new ParameterValueCollection() ).Cast<ParameterValue>().FirstOrDefault();
					if (parameterValue!=null)
						Add( new RdlxReportParameterValue( parameterValue, index++ ) );
					_values=values;
				}
			}

			/// <summary>
			/// The comparison depends on order and count, and any item that is not a value wrapper
			/// makes the collections unequal.
			/// </summary>
			public bool Equals( ParameterValueCollection collection )
			{
				if (Count!=collection.Count)
					return false; // count is different
				for (int i=0; i<Count; i++)
				{
					var t=this[i] as RdlxReportParameterValue;
					if (t==null)
						return false;
					if (!t.ParameterValue.Equals( collection[i] ))
						return false; // different values
				}
				return true;
			}

			/// <summary>
			/// Clears both lists and raises a single Reset.
			/// </summary>
			protected override void ClearItems()
			{
				base.ClearItems();
				_values.Clear();
				RaiseCollectionChanged( NotifyCollectionChangedAction.Reset );
			}

			protected override void InsertItem( int index, IReportParameterValue item )
			{
				base.InsertItem( index, item );
				// The underlying list receives a new ParameterValue copied from the item's label
				// and value, not the wrapped object.
				_values.Add( new ParameterValue { Label=item.Label, Value=item.Value } );
				RaiseCollectionChanged( NotifyCollectionChangedAction.Add );
			}

			protected override void RemoveItem( int index )
			{
				// Only wrapper items can be removed; others throw. If the wrapped value is not
				// found in the underlying list, nothing is removed and no event is raised.
				var t=this[index] as RdlxReportParameterValue;
				if (t==null)
					throw new NotSupportedException();
				var ddrValue=t.ParameterValue;
				if (_values.Contains( ddrValue ))
				{
					base.RemoveItem( index );
					_values.Remove( ddrValue );
					RaiseCollectionChanged( NotifyCollectionChangedAction.Remove );
				}
			}

			protected override void SetItem( int index, IReportParameterValue item )
			{
				throw new NotSupportedException( "RdlxReportParameterValueCollection.SetItem" );
			}

			#region INotifyCollection Members

			/// <inheritdoc/>
			public event NotifyCollectionChangedEventHandler CollectionChanged;

			private void RaiseCollectionChanged( NotifyCollectionChangedAction action )
			{
				var handler=CollectionChanged;
				if (handler!=null)
					handler( this, new NotifyCollectionChangedEventArgs( action ) );
			}
			#endregion
		}

		internal sealed class RdlxReportParameterValue : IReportParameterValue
		{
			public RdlxReportParameterValue( ParameterValue parameterValue )
			{
				if( parameterValue==null )
					throw new ArgumentNullException( "parameterValue" );

				ParameterValue=parameterValue;
				Index=0;
			}

			public RdlxReportParameterValue( ParameterValue parameterValue, int index )
			{
				if( parameterValue==null )
					throw new ArgumentNullException( "parameterValue" );

				ParameterValue = parameterValue;
				Index = index;
			}

			public ParameterValue ParameterValue { get; private set; }
			public int Index { get; private set; }
			/// <inheritdoc/>
			public string Label { get { return ParameterValue.Label; } }
			/// <inheritdoc/>
			public object Value { get { return ParameterValue.Value; } }

			/// <summary>
			/// Two wrappers are equal only when both the wrapped value and the index match. The
			/// hash uses the wrapped value alone, which still holds for any equal pair.
			/// </summary>
			public override bool Equals( object obj )
			{
				var other = obj as RdlxReportParameterValue;
				return other!=null && ParameterValue.Equals( other.ParameterValue ) && Index == other.Index;
			}

			public override int GetHashCode()
			{
				return ParameterValue.GetHashCode();
			}
		}
		#endregion
	}
}
