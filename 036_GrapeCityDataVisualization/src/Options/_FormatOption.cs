/*
 * Holds a format as two strings, a type and a value, both null until they are set directly or
 * through __init from the JsonElement passed to the constructor; each setter writes only when the
 * value changes.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	/** @ignore */
	public partial class _FormatOption : _Option, IFormatOption
	{
		private string _type;

		[_JsonDeserializerConverter(typeof(Chart._StringConverter), true)]
		public string type
		{
			get { return _type; }
			set
			{
				if (_type != value)
				{
					_type = value;
				}
			}
		}

		private string _value;

		[_JsonDeserializerConverter(typeof(Chart._StringConverter), true)]
		public string value
		{
			get { return _value; }
			set
			{
				if (_value != value)
				{
					_value = value;
				}
			}
		}

		private void __Initialize(Chart._Void @void = null)
		{
			this._type = null;
			this._value = null;
		}

		public _FormatOption(JsonElement? option = default, bool? strictMode = default) : base(null, strictMode)
		{
			// Defaults are set before __init runs, so JSON values replace them.
			__Initialize();
			if (option != null)
				this.__init(option, strictMode);
		}
	}
}
