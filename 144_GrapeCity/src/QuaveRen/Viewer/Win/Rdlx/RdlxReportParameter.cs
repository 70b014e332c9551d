/*
 * Wraps an expression-model Parameter as an IReportParameter for the viewer. It mirrors the
 * Parameter's state, error message, valid values and selected values, and raises change
 * notifications. Setting Value or SelectAll writes through to the Parameter, refreshes State and
 * ExtendedInfo, and rebuilds the wrapper collections when they no longer match the Parameter's
 * lists. The nested value collection keeps the Parameter's Values in step with its own items, so
 * add, remove and clear from the UI reach the Parameter. It then fires CollectionChanged, which
 * the owner handles by clearing SelectAll and re-reading state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
  internal sealed class RdlxReportParameter : ActiveModel, IReportParameter, INotifyPropertyChanged
  {
    private readonly Parameter _parameter;
    private RdlxReportParameterValueCollection _availableValues;
    private RdlxReportParameterValueCollection _values;
    private bool _selectAll;
    private ErrorState _state = ErrorState.ExpectValue;
    private string _extendedInfo = string.Empty;

    public RdlxReportParameter( Parameter parameter )
      : this( parameter, true )
    {
    }

    /// <summary>
    /// useDefault is false only for the wrappers built in DependantParameters, so defaults are not
    /// merged there. _availableValues is built first because InitValuesCollection uses it to look
    /// up each value's Index. SelectAll starts true only if the select-all sentinel is already
    /// among the Parameter's Values.
    /// </summary>
    private RdlxReportParameter( Parameter parameter, bool useDefault )
    {
      _parameter = parameter;
      _availableValues = new RdlxReportParameterValueCollection( _parameter.ValidValues );
      InitValuesCollection( useDefault );
      UpdateState();
      if( _parameter.SelectAllValue != null )
        _selectAll = parameter.Values.Contains( _parameter.SelectAllValue );
    }

    public string Name
    {
      get { return _parameter.Name; }
    }

    public ReportParameterType ParameterType
    {
      get { return ConvertDataType( _parameter.DataType ); }
    }

    public string Prompt
    {
      get { return _parameter.Prompt; }
    }

    /// <summary>
    /// Multi-value parameters are never reported as nullable, whatever the Parameter says.
    /// </summary>
    public bool Nullable
    {
      get { return _parameter.Nullable && !_parameter.MultiValue; }
    }

    public bool MultiLine
    {
      get { return _parameter.Multiline; }
    }

    public bool DateOnly
    {
      get { return _parameter.DateOnly; }
    }

    public bool MultiValue
    {
      get { return _parameter.MultiValue; }
    }

    public bool AllowEmpty
    {
      get { return _parameter.AllowBlank; }
    }

    public object Value
    {
      get { return _parameter.CurrentValue; }
      set
      {
        // Assigning an equal value does nothing, so no write and no notifications happen.
        if( !Equals( _parameter.CurrentValue, value ) )
        {
          _parameter.CurrentValue = value;
          UpdateState();
          UpdateCollections();
          RaisePropertyChanged( () => Value );
        }
      }
    }

    public IList<IReportParameterValue> AvailableValues
    {
      get { return _availableValues; }
    }

    public IList<IReportParameterValue> Values
    {
      get { return _values; }
    }

    public ErrorState State
    {
      get { return _state; }
      private set { SetProperty( () => State, ref _state, value ); }
    }

    public IList<IReportParameter> DependantParameters
    {
      get
      {
        // Each read builds new wrappers without defaults, so results are not cached and two reads
        // give different instances.
        return _parameter.DependentParameters.Cast<Parameter>().Select( param => new RdlxReportParameter( param, false ) ).Cast<IReportParameter>().ToArray();
      }
    }

    public string ExtendedInfo
    {
      get
      {
        return _extendedInfo;
      }
      private set
      {
        SetProperty( () => ExtendedInfo, ref _extendedInfo, value );
      }
    }

    public bool SelectAll
    {
      get
      {
        return _selectAll;
      }
      set
      {
        // Values is emptied first, so setting false leaves no selection. Setting true stores
        // either the single sentinel or, when there is none, every valid value.
        _parameter.Values.Clear();
        if( value )
        {
          if( _parameter.SelectAllValue != null )
            _parameter.Values.Add( _parameter.SelectAllValue );
          else
            _parameter.Values.AddRange( _parameter.ValidValues.Cast<ParameterValue>().ToArray() );
        }
        SetProperty( () => SelectAll, ref _selectAll, value );
        UpdateState();
        // Parameter.Values was changed directly, bypassing the wrapper, so the Values wrapper must
        // be rebuilt here.
        UpdateCollections();
      }
    }

    internal void UpdateState()
    {
      State = ConvertState( _parameter.State );
      ExtendedInfo = _parameter.ErrorMessage;
    }

    internal void UpdateCollections()
    {
      // The comparison is positional, so a reordered list also counts as a change. The collection
      // object is replaced, and the property notification tells binders to re-read it.
      if( !_availableValues.Equals( _parameter.ValidValues ) )
      {
        _availableValues = new RdlxReportParameterValueCollection( _parameter.ValidValues );
        RaisePropertyChanged( () => AvailableValues );
      }

      if( !_values.Equals( _parameter.Values ) )
      {
        // The rebuild merges defaults again and attaches a fresh CollectionChanged handler to the
        // new collection.
        InitValuesCollection( true );
        RaisePropertyChanged( () => Values );
      }
    }

    /// <summary>
    /// Only wrappers whose Parameter is the same reference as one of this parameter's dependents
    /// are refreshed. Every item in parameters must be an RdlxReportParameter, or Cast throws.
    /// </summary>
    internal void UpdateDependentProperties( IEnumerable<IReportParameter> parameters )
    {
      if( _parameter.DependentParameters == null || _parameter.DependentParameters.Count == 0 )
        return;

      foreach( var dependentParameter in _parameter.DependentParameters.Cast<Parameter>() )
      {
        foreach( var p in parameters.Cast<RdlxReportParameter>().Where( p => p._parameter == dependentParameter ) )
        {
          p.UpdateCollections();
          p.UpdateState();
          p.RaisePropertyChanged( () => Value );
        }
      }
    }

    private void InitValuesCollection( bool useDefault )
    {
      // After construction the wrapper writes into _parameter.Values itself, and available values
      // supply each entry's Index.
      _values = new RdlxReportParameterValueCollection( _parameter.Values, useDefault ? _parameter.DefaultValues : new ParameterValueCollection(), _parameter.MultiValue, _availableValues );
      // The handler is attached after construction, so the initial adds raise no events.
      _values.CollectionChanged += ( sender, args ) =>
      {
        _selectAll = false;
        // Example: SelectAll stored only the sentinel, which matches no available value, so the
        // wrapper is empty while Values holds one item. Adding an item makes the counts 1 and 2,
        // so the sentinel is removed and the two lists line up again.
        if( _values.Count < _parameter.Values.Count && _parameter.Values.Contains( _parameter.SelectAllValue ) )
          _parameter.Values.Remove( _parameter.SelectAllValue );
        RaisePropertyChanged( () => SelectAll );
        RaisePropertyChanged( () => Values );
        UpdateState();
      };
    }

    /// <summary>
    /// Unrecognised states fall back to ExpectValue.
    /// </summary>
    private static ErrorState ConvertState( ParameterState state )
    {
      switch( state )
      {
      case ParameterState.ValueEntered:
        return ErrorState.Ok;
      case ParameterState.HasOutstandingDependencies:
        return ErrorState.HasOutstandingDependencies;
      case ParameterState.DynamicValuesUnavailable:
        return ErrorState.DynamicValuesUnavailable;
      case ParameterState.ExpectValue:
        return ErrorState.ExpectValue;
      default:
        return ErrorState.ExpectValue;
      }
    }

    private static ReportParameterType ConvertDataType( ParameterType type )
    {
      switch( type )
      {
      case GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterType.Boolean:
        return ReportParameterType.Bool;
      case GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterType.String:
        return ReportParameterType.String;
      case GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterType.Integer:
        return ReportParameterType.Int;
      case GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterType.Float:
        return ReportParameterType.Float;
      case GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterType.DateTime:
        return ReportParameterType.DateTime;
      default:
        throw new ArgumentOutOfRangeException( "Unknown DDR datatype: " + type );
      }
    }

    internal sealed class RdlxReportParameterValueCollection : Collection<IReportParameterValue>, INotifyCollectionChanged
    {
      private readonly ParameterValueCollection _values;

      public RdlxReportParameterValueCollection( ParameterValueCollection values )
        : this( values, new ParameterValueCollection(), true )
      {
      }

      public RdlxReportParameterValueCollection( ParameterValueCollection values, ParameterValueCollection defaults, bool isMultiValue )
        : this( values, defaults, isMultiValue, null )
      {
      }

      /// <summary>
      /// In multi-value mode with availableValues, a value is kept only if an available entry has
      /// an equal Value, and it takes that entry's Index. Without availableValues, indices run 0,
      /// 1, 2 and so on. Example: available A(0), B(1), C(2), values [C], defaults [A] give items
      /// C(2) and A(0). In single mode, the first value is used, or else the first default, at
      /// index 0.
      /// </summary>
      public RdlxReportParameterValueCollection( ParameterValueCollection values, ParameterValueCollection defaults, bool isMultiValue, IList<IReportParameterValue> availableValues )
      {
        // Items added before the swap below land in this throwaway list, so entries already in
        // values are not duplicated.
        _values = new ParameterValueCollection();

        int index = 0;
        if( isMultiValue )
        {
          if( availableValues == null )
          {
            foreach( var value in values.Cast<ParameterValue>() )
              Add( new RdlxReportParameterValue( value, index++ ) );
          }
          else
          {
            foreach( var value in values.Cast<ParameterValue>() )
            {
              var parameterValue = availableValues.FirstOrDefault( v => object.Equals( v.Value, value.Value ) );
              if( parameterValue != null )
                Add( new RdlxReportParameterValue( value, parameterValue.Index ) );
            }
          }
          // From here on, adds write into the caller's collection, so the defaults merged below
          // are appended to it.
          _values = values;

          if( availableValues == null )
          {
            foreach( var pv in defaults.Cast<ParameterValue>().Where( pv => !_values.Contains( pv ) ) )
              Add( new RdlxReportParameterValue( pv, index++ ) );
          }
          else
          {
            foreach( var pv in defaults.Cast<ParameterValue>().Where( pv => !_values.Contains( pv ) ) )
            {
              var parameterValue = availableValues.FirstOrDefault( v => object.Equals( v.Value, pv.Value ) );
              if( parameterValue != null )
                Add( new RdlxReportParameterValue( pv, parameterValue.Index ) );
            }
          }
        }
        else
        {
          var value = (values ?? new ParameterValueCollection()).Cast<ParameterValue>().FirstOrDefault() ?? (defaults ?? new ParameterValueCollection()).Cast<ParameterValue>().FirstOrDefault();
          if( value != null )
            Add( new RdlxReportParameterValue( value, index ) );
          _values = values;
        }
      }

      /// <summary>
      /// Counts must match and each item's ParameterValue must equal the entry at the same
      /// position. Any item that is not an RdlxReportParameterValue makes the result false.
      /// </summary>
      public bool Equals( ParameterValueCollection collection )
      {
        if( Count != collection.Count )
          return false;
        for( var i = 0; i < Count; i++ )
        {
          var rdlxValue = this[i] as RdlxReportParameterValue;
          if( rdlxValue == null )
            return false;
          if( !rdlxValue.ParameterValue.Equals( collection[ i ] ) )
            return false;
        }
        return true;
      }

      protected override void ClearItems()
      {
        base.ClearItems();
        _values.Clear();
        RaiseCollectionChanged( NotifyCollectionChangedAction.Reset );
      }

      protected override void InsertItem( int index, IReportParameterValue item )
      {
        base.InsertItem( index, item );
        // A new ParameterValue carrying the item's label and value is stored in the backing list.
        _values.Add( new ParameterValue()
        {
          Label = item.Label,
          Value = item.Value
        } );
        RaiseCollectionChanged( NotifyCollectionChangedAction.Add );
      }

      protected override void RemoveItem( int index )
      {
        // Only RdlxReportParameterValue items can be removed. If the backing list lacks the value,
        // nothing is removed and no event fires.
        var rdlxValue = this[index] as RdlxReportParameterValue;
        if( rdlxValue == null )
          throw new NotSupportedException();
        var value = rdlxValue.ParameterValue;
        if( _values.Contains( value ) )
        {
          base.RemoveItem( index );
          _values.Remove( value );
          RaiseCollectionChanged( NotifyCollectionChangedAction.Remove );
        }
      }

      protected override void SetItem( int index, IReportParameterValue item )
      {
        // Replacing an item through the indexer is rejected, so the two lists can change only by
        // add, remove or clear.
        throw new NotSupportedException( "RdlxReportParameterValueCollection.SetItem" );
      }

      public event NotifyCollectionChangedEventHandler CollectionChanged;

      /// <summary>
      /// The event args carry only the action, never the affected items.
      /// </summary>
      private void RaiseCollectionChanged( NotifyCollectionChangedAction action )
      {
        if( CollectionChanged != null )
          CollectionChanged( this, new NotifyCollectionChangedEventArgs( action ) );
      }
    }

    internal sealed class RdlxReportParameterValue : IReportParameterValue
    {
      public RdlxReportParameterValue( ParameterValue parameterValue )
      {
        if( parameterValue == null )
          throw new ArgumentNullException( "parameterValue" );
        ParameterValue = parameterValue;
        Index = 0;
      }

      public RdlxReportParameterValue( ParameterValue parameterValue, int index )
      {
        if( parameterValue == null )
          throw new ArgumentNullException( "parameterValue" );
        ParameterValue = parameterValue;
        Index = index;
      }

      public ParameterValue ParameterValue { get; private set; }

      public int Index { get; private set; }

      public string Label { get { return ParameterValue.Label; } }

      public object Value { get { return ParameterValue.Value; } }

      /// <summary>
      /// Two values are equal only if both ParameterValue and Index match. The hash uses
      /// ParameterValue alone, which stays consistent with this.
      /// </summary>
      public override bool Equals( object obj )
      {
        var rvp = obj as RdlxReportParameterValue;
        return rvp != null && ParameterValue.Equals( rvp.ParameterValue ) && Index == rvp.Index;
      }

      public override int GetHashCode()
      {
        return ParameterValue.GetHashCode();
      }
    }
  }
}
