/*
 * Holds the layout settings of a text plot: a format string, a text style for categories, and four
 * spacing numbers for series, categories, symbols and dimensions. The constructor first sets every
 * field to null or 0, then hands any given JSON element to _OptionUtil.Deserialize, so values read
 * from JSON replace those defaults. Each spacing setter runs its value through a new
 * _NumberValidator and stores what that returns. The attributes above each property tell the
 * deserializer which converter and validator to use for that JSON key.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;


namespace GrapeCity.DataVisualization.Options
{
	public class _TextPlotConfigOption : _Option, ITextPlotConfigOption
	{
		private string _format;
		private ITextStyleOption _categoryStyle;
		private double _seriesSpace;
		private double _categorySpace;
		private double _symbolSpace;
		private double _dimensionSpace;

		/// <summary>
		/// The base constructor receives null rather than option, and deserialization happens here
		/// instead, after the defaults below are in place.
		/// </summary>
		public _TextPlotConfigOption(JsonElement? option= null, bool? strictMode = null) : base(null, strictMode)
		{
			this._format = null;
			this._symbolSpace = 0;
			this._categoryStyle = null;
			this._dimensionSpace = 0;
			this._seriesSpace = 0;
			this._categorySpace = 0;
			if (option != null)
			{
				_OptionUtil.Deserialize(this, option, strictMode);
			}
		}

		[_JsonDeserializerConverter(typeof(_StringConverter), true)]
		public string format
		{
			get => this._format;
			set
			{
				if (this._format != value)
				{
					this._format = value;
				}
			}
		}

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextStyleOption")]
        public ITextStyleOption categoryStyle
        {
			get => this._categoryStyle;
            set
            {
                // Null is swapped for an empty _TextStyleOption only when it differs from the
                // current value. While the field is still null from the constructor, assigning
                // null fails this check, so the field stays null.
                if (this._categoryStyle != value)
                {
                    if (value == null)
                    {
                        value = new _TextStyleOption(null, null);
                    }
                    this._categoryStyle = value;
                }
            }
		}

        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 0)]
        [Validator(typeof(_NumberValidator), true, 0, null, true)]
        public double symbolSpace
        {
            get => this._symbolSpace;
            set
            {
                // The stored value is whatever the validator returns, not the raw input, and the
                // property name is passed along with it. The same pattern repeats in the other
                // three spacing setters.
                value = new _NumberValidator(false, 0, null, true, false).validate(value, "symbolSpace", this);
                if (this._symbolSpace != value)
                {
                    this._symbolSpace = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 0)]
        [Validator(typeof(_NumberValidator), true, 0, null, true)]
        public double seriesSpace
        {
			get => this._seriesSpace;
            set
            {
                value = new _NumberValidator(false, 0, null, true, false).validate(value, "seriesSpace", this);
                if (this._seriesSpace != value)
                {
                    this._seriesSpace = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 0)]
        [Validator(typeof(_NumberValidator), true, 0, null, true)]
        public double categorySpace
        {
			get => this._categorySpace;
            set
            {
                value = new _NumberValidator(false, 0, null, true, false).validate(value, "categorySpace", this);
                if (this._categorySpace != value)
                {
                    this._categorySpace = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 0)]
        [Validator(typeof(_NumberValidator), true, 0, null, true)]
        public double dimensionSpace
        {
			get => this._dimensionSpace;
            set
            {
                value = new _NumberValidator(false, 0, null, true, false).validate(value, "dimensionSpace", this);
                if (this._dimensionSpace != value)
                {
                    this._dimensionSpace = value;
                }
            }
        }

    }


} //end of namespace GrapeCity.DataVisualization.Options
