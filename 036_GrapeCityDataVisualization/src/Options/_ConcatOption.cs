/*
 * Holds a concat setting made of a ConcatType, which defaults to End, and a custom list of
 * integers; both are filled from JSON through the converters named in the attributes.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _ConcatOption : _Option, IConcatOption
	{        
	    private ConcatType _type;

	    private List<int> _customArray;

	    [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(ConcatType), ConcatType.End)]
	    public ConcatType type
	    {
	        get { return _type; }
	        set { _type = value; }
	    }

		[_JsonDeserializerConverter(typeof(_IntegerArrayConverter), true)]
	    public List<int> customArray
	    {
	        get { return _customArray; }
	        // Assigning null stores a new empty list, so customArray is not null after any set.
	        set
	        {
	            if (_customArray != value)
	            {
	                if (value == null)
	                {
	                    value = new List<int>();
	                }
	                _customArray = value;
	            }
	        }
	    }

		public _ConcatOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
		{
			// Defaults are set before _fromJsonObject, so keys absent from the JSON keep them.
			_type = ConcatType.End;
			_customArray = new List<int>();
			if (option != null) {
				this._fromJsonObject(option, strictMode);
			}
		}
	}
}
