using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	/// <summary>
	/// The Parameters collection is a collection of Parameter objects which are read-only and access report parameters that have been defined in the report. 
	/// You can refer to a report parameter as part of the Parameters collection and because the collection is the default member of the Code class, the Parameters name can be omitted.
	/// </summary>
	[Serializable]
	public sealed class Parameters : ICollection<Parameter>
	{
		private IDictionary<string, Parameter> _serializedParams;
		[NonSerialized]
		private readonly ParameterCollection _parameters;
		private readonly HybridDictionary _emptyParameterValues;

		/// <summary>
		/// Please do not use this method. It is for internal use only.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public Parameters()
		{
			_emptyParameterValues = new HybridDictionary();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Parameters"/> class.
		/// </summary>
		public Parameters(ParameterCollection parameters)
		{
			_parameters = parameters;
			_emptyParameterValues = new HybridDictionary(_parameters?.Count ?? 0);
		}

		/// <summary>
		/// Gets the <see cref="T:GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Parameter"/> with the specified key.
		/// </summary>
		/// <value></value>
		/// <param name="key">The parameter name.</param>
		public Parameter this[object key]
		{
			get
			{
				// The cast throws InvalidCastException for a key that is not a string.
				var param = (string) key;
				if (param == null)
				{
					return null;
				}
				if (_serializedParams != null)
				{
					// Once parameters have been serialized or materialized, lookups go only to the
					// dictionary, and the dictionary indexer throws KeyNotFoundException for an
					// unknown name.
					return _serializedParams[param];
				}
				if (_parameters != null)
				{
					return ConvertParameter(_parameters[param]);
				}
				return null;
			}
		}

		/// <summary>
		/// All available parameters in the report.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		[Browsable( false )]
		[DataMember]
		public ICollection<Parameter> AllParameters
		{
			get
			{
				// The dictionary is built lazily on first read and then reused, so later reads do
				// not reflect changes made to the live collection afterward. Two parameters with
				// the same name make ToDictionary throw.
				return (_serializedParams ??
				        (_serializedParams = ToList().ToDictionary(p => p.Name, p => p))).Values;
			}
			set
			{
				// Replaces the whole set, and from then on the indexer and the enumeration use
				// only this set; a null value throws.
				_serializedParams = value.ToDictionary(p => p.Name, p => p);
			}
		}

		private Parameter ConvertParameter(ExpressionObjectModel.Parameter p)
		{
			if (p == null)
				return null;

			if (p.MultiValue)
				return new MultiValueParameter
				{
					Name = p.Name,
					Value = p.ValuesArray,
					Label = p.LabelsArray,
					Prompt = p.Prompt
				};
			// This check comes after the multi-value check, so a multi-value parameter always
			// becomes a MultiValueParameter even when its current value is null.
			if (p.CurrentValue != null)
				return new Parameter
				{
					Name = p.Name,
					Value = p.CurrentValue,
					Label = p.HasLabel ? p.Label : null ,
					Prompt = p.Prompt
				};
			// A parameter with no current value gets one cached object per name, so repeated
			// lookups return the same instance and reference comparisons such as Contains still
			// match.
			var cached = _emptyParameterValues[p.Name] as Parameter;
			if (cached == null)
				_emptyParameterValues[p.Name] = cached = new Parameter
				{
					Name = p.Name,
					Prompt = p.Prompt
				};
			return cached;
		}

		private ICollection<Parameter> ToList()
		{
			if (_serializedParams != null)
				return _serializedParams.Values;
			if (_parameters == null)
				return new Parameter[0];
			IList<Parameter> result = new List<Parameter>(_parameters.Count);
			foreach (var p in _parameters)
			{
				result.Add(ConvertParameter(p));
			}
			return result;
		}

		#region ICollection<Parameter>

		/// <summary>
		/// Always throws <see cref="T:System.NotSupportedException"/>.
		/// </summary>
		/// <param name="item"></param>
		public void Add(Parameter item)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Always throws <see cref="T:System.NotSupportedException"/>.
		/// </summary>
		public void Clear()
		{
			throw new NotSupportedException();
		}

		public bool Contains(Parameter item)
		{
			return ToList().Contains(item);
		}

		public void CopyTo(Parameter[] array, int arrayIndex)
		{
			ToList().CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Always throws <see cref="T:System.NotSupportedException"/>.
		/// </summary>
		public bool Remove(Parameter item)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets the number of elements contained in the ICollection.
		/// </summary>
		/// <value>
		/// The count.
		/// </value>
		public int Count
		{
			get
			{
				// The live collection's count is used first, even after a serialized set exists,
				// so Count can differ from the number of enumerated items.
				return _parameters?.Count ?? _serializedParams?.Count ?? 0;
			}
		}

		public bool IsReadOnly => true;

		IEnumerator<Parameter> IEnumerable<Parameter>.GetEnumerator()
		{
			return ToList().GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<Parameter>)this).GetEnumerator();
		}

		#endregion ICollection<Parameter>
	}
}
