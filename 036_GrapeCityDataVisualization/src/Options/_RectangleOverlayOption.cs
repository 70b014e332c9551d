/*
 * Describes a rectangle annotation overlay: a fixed type name, a width, a height and an optional
 * angle. Width and height go through a number validator on every property set, while angle takes
 * any value, including null. The constructor sets the defaults before _Option.init reads the JSON,
 * so omitted width and height stay 0 and angle stays null.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Options {
	public class _RectangleOverlayOption:_AnnotationOverlayOption, IRectangleOverlayOption{
		[_JsonDeserializerConverter(typeof(_StringConverter))]
		public override string type{
			get{
				return __type;
			}
			// The setter is empty, so writing type changes nothing, and type keeps the "rectangle"
			// that the constructor stores in __type.
			set{
			}
		}
		private double ax;
		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		[Validator(typeof(_NumberValidator), false, 0, null, false, true)]
		public double width{
			get{
				return ax;
			}
			set{
				value=new _NumberValidator(true, 0, null, false, true).validate(value,"width",this);
				if(ax!=value)
					ax=value;
			}
		}
		private double ay;
		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		[Validator(typeof(_NumberValidator), false, 0, null, false, true)]
		public double height{
			get{
				return ay;
			}
			set{
				value=new _NumberValidator(true, 0, null, false, true).validate(value,"height",this);
				if(ay!=value)
					ay=value;
			}
		}
		private double? et;
		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		public double? angle{
			get{
				return et;
			}
			set{
				if(et!=value)
					et=value;
			}
		}
		public _RectangleOverlayOption(JsonElement? option=null,bool? strictMode=null):base(default(JsonElement?),strictMode){
			__type="rectangle";
			ax=0.0D;
			ay=0.0D;
			et=null;
			if(option.HasValue)
				Options._Option.init(this,option,strictMode);
		}
	}
}
