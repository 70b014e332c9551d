/*
 * Describes a value encoding taken from a named data field, with an optional display label,
 * aggregate, null-exclusion flag and sort list; the type property always reports "fields". The
 * constructor resets the scalar fields to their type defaults and has __Initialize create an empty
 * sort list. If a JsonElement was given, it is then passed to __init.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	/** @ignore */
	public partial class _FieldsValueEncodingOption : _ValueEncodingOption, IFieldsValueEncodingOption
	{
		override public string type { get { return "fields"; } }

		private string _field;

		[_JsonDeserializerConverter(typeof(Chart._StringConverter), false)]
		public string field
		{
			get { return _field; }
			set
			{
				if (_field != value)
				{
					_field = value;
				}
			}
		}

		private string _label;

		[_JsonDeserializerConverter(typeof(Chart._StringConverter), false)]
		public string label
		{
			get { return _label; }
			set
			{
				if (_label != value)
				{
					_label = value;
				}
			}
		}

		/// <summary>
		/// Null means no aggregate has been chosen, and it stays null after construction unless one
		/// is assigned.
		/// </summary>
		private Aggregate? _aggregate;

		[_JsonDeserializerConverter(typeof(Chart._EnumConverter), true, typeof(Aggregate))]
		public Aggregate? aggregate
		{
			get { return _aggregate; }
			set
			{
				if (_aggregate != value)
				{
					_aggregate = value;
				}
			}
		}

		private bool _excludeNulls;

		[_JsonDeserializerConverter(typeof(Chart._BooleanConverter), true, false)]
		public bool excludeNulls
		{
			get { return _excludeNulls; }
			set
			{
				if (_excludeNulls != value)
				{
					_excludeNulls = value;
				}
			}
		}

		/// <summary>
		/// Starts as an empty list, but the setter accepts null, so code reading sort should not
		/// assume a list is present.
		/// </summary>
		private List<ISortEncodingOption> _sort;

		[_JsonDeserializerConverter(typeof(_SortEncodingOptionsConverter), true)]
		public List<ISortEncodingOption> sort
		{
			get { return _sort; }
			set
			{
				if (_sort != value)
				{
					_sort = value;
				}
			}
		}

		private void __Initialize(Chart._Void @void = null)
		{
			this._sort = new List<ISortEncodingOption>();
		}

		/// <summary>
		/// Explicit defaults come first and __init last, so values from JSON replace the defaults
		/// instead of being reset by them.
		/// </summary>
		public _FieldsValueEncodingOption(JsonElement? option = default, bool? strictMode = default) : base(null, strictMode)
		{
			this._field = default(string);
			this._label = default(string);
			this._aggregate = default(Aggregate?);
			this._excludeNulls = default(bool);
			__Initialize();
			if (option != null)
				this.__init(option, strictMode);
		}
	}
}
