/*
 * Holds a chart series' style settings on top of the data-point style options it inherits: the
 * field that supplies values, a key and a nullable symbols flag. Each setting lives in one private
 * field that is reached two ways, through the JSON-bound property and through plain _get/_set
 * methods. The constructor clears all three fields first and only then, if a JSON element is
 * given, hands it with strictMode to the inherited _setFromJson.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _SeriesStyleOption : _DataPointStyleOption, ISeriesStyleOption, IInternalSeriesStyleOption{
		private string __valueField;

		[_JsonDeserializerConverter(typeof(_StringConverter), true)]
		public string valueField
		{
			get
			{
				return this.__valueField;
			}
			set
			{
				if (this.__valueField == null || this.__valueField != value)
				{
					this.__valueField = value;
				}
			}
		}

		private DataValueType __key;

		[_JsonDeserializerConverter(typeof(_DataValueTypeConverter), false)]
		public DataValueType key
		{
			get
			{
				return this.__key;
			}
			set
			{
				if (this.__key == null || this.__key != value)
				{
					this.__key = value;
				}
			}
		}

		private bool? __symbols;

		[_JsonDeserializerConverter(typeof(_BooleanConverter), true)]
		public bool? symbols
		{
			get
			{
				return this.__symbols;
			}
			set
			{
				if (this.__symbols == null || this.__symbols != value)
				{
					this.__symbols = value;
				}
			}
		}

		/// <summary>
		/// These accessors read and write the same backing fields as the properties, with no
		/// comparison step in between.
		/// </summary>
		public string _getValueField()
		{
			return this.__valueField;
		}

		public void _setValueField(string value)
		{
			this.__valueField = value;
		}

		public DataValueType _getKey()
		{
			return this.__key;
		}

		public void _setKey(DataValueType value)
		{
			this.__key = value;
		}

		public bool? _getSymbols()
		{
			return this.__symbols;
		}

		public void _setSymbols(bool? value)
		{
			this.__symbols = value;
		}

		public _SeriesStyleOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
		{
			this.__valueField = null;
			this.__key = null;
			this.__symbols = null;
			if (option.HasValue)
			{
				base._setFromJson(this, option.Value, strictMode);
			}
		}
	}
}
