/*
 * Holds the arguments for a reference line overlay: a number k and a percentile type that defaults
 * to Exclusive. k goes through a number validator on every property set. The constructor sets k to
 * 0 before _Option.init applies any JSON.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Options {
	public class _ReferenceLineOverlayArgumentsOption:_Option, IReferenceLineOverlayArgumentsOption{
		private double jp;
		[_JsonDeserializerConverter(typeof(_NumberConverter), true, 0)]
		[Validator(typeof(_NumberValidator), false, 0, 1)]
		public double k{
			get{
				return jp;
			}
			set{
				// The field stores the validator's result, not the raw value.
				value=new _NumberValidator(true, 0, 1).validate(value,"k",this);
				if(jp!=value)
					jp=value;
			}
		}
		private PercentileType jq;
		[_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(PercentileType), PercentileType.Exclusive)]
		public PercentileType percentileType{
			get{
				return jq;
			}
			set{
				if(jq!=value)
					jq=value;
			}
		}
		public _ReferenceLineOverlayArgumentsOption(JsonElement? option=null,bool? strictMode=null):base(default(JsonElement?),strictMode){
			jp=0.0D;
			jq=PercentileType.Exclusive;
			if(option.HasValue)
				Options._Option.init(this,option,strictMode);
		}
	}
}
