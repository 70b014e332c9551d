/*
 * Holds the symbol drawn for a text plot entry: a shape name, a style, and a width and height that
 * start at 30. The constructor sets these defaults and then lets _OptionUtil.Deserialize apply any
 * JSON element given. Width and height fall back to 30 whenever null is assigned through their
 * setters. The style is created on first read, so reading style never yields null.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;


namespace GrapeCity.DataVisualization.Options
{
	public class _TextPlotTextSymbolOption : _Option, ITextPlotTextSymbolOption
	{
		private string _shape;
		private IStyleOption _style;
		private double? _width;
		private double? _height;

		public _TextPlotTextSymbolOption(JsonElement? option= null, bool? strictMode = null) : base(null, strictMode)
		{
			this._shape = null;
			this._width = 30;
			this._style = null;
			this._height = 30;
			if (option != null)
			{
				_OptionUtil.Deserialize(this, option, strictMode);
			}
		}

        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_NumberOrNullValidator), true, 0, null, true)]
        public double? height
        {
            get => this._height;
            set
            {
                // Example: with height at 30, assigning null passes the inequality check, stores
                // null, then resets the field to 30. A non-null value is stored as the validator
                // returns it.
                value = new _NumberOrNullValidator(false, 0, null, true, false, false, false).validate(value, "height", this);
                if (this._height != value)
                {
                    this._height = value;
                    if (this._height == null)
                    {
                        this._height = 30;
                    }
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_NumberOrNullValidator), true, 0)]
        public double? width
        {
			get => this._width;
            set
            {
                // The fourth validator argument is false here but true in the height setter, so
                // width and height are not validated with identical settings.
                value = new _NumberOrNullValidator(false, 0, null, false, false, false, false).validate(value, "width", this);
                if (this._width != value)
                {
                    this._width = value;
                    if (this._width == null)
                    {
                        this._width = 30;
                    }
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption style
        {
            get
            {
                if (this._style == null)
                {
                    this._style = new _StyleOption(null, null);
                }
                return this._style;
            }
            set
            {
				// A null assignment is ignored and the previous style is kept. Together with the
				// lazy getter, this keeps style from ever reading as null.
				if (value != null)
                {
                    this._style = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string shape
        {
			get => this._shape;
            set
            {
                if (this._shape != value)
                {
                    this._shape = value;
                }
            }
		}

    }


} //end of namespace GrapeCity.DataVisualization.Options
