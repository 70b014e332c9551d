using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Options {
	public class _ReferenceLineOverlayArgumentsOption:_Option, IReferenceLineOverlayArgumentsOption{
		private double jp;
		[_JsonDeserializerConverter(typeof(_NumberConverter),autoValue:false,defaultValue:0)]
		[Validator(typeof(_NumberValidator),gteExpr:"0",exclusiveGte:false,lteExpr:"1",exclusiveLte:false)]
		public double k{
			get{
				return jp;
			}
			set{
				value=new _NumberValidator(exclusiveGte:false,gte:0,exclusiveGt:false,lte:1,exclusiveLte:false,integer:false,canBeAuto:false,finite:false).validate(value,"k",this);
				if(jp!=value)
					jp=value;
			}
		}
		private PercentileType jq;
		[_JsonDeserializerConverter(typeof(_EnumConverter),defaultValue:PercentileType.Exclusive)]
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
