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
			set{
			}
		}
		private double ax;
		[_JsonDeserializerConverter(typeof(_NumberConverter),autoValue:false)]
		[Validator(typeof(_NumberValidator),gteExpr:"0",exclusiveGte:false,integer:true,canBeAuto:false)]
		public double width{
			get{
				return ax;
			}
			set{
				value=new _NumberValidator(exclusiveGte:false,gte:0,exclusiveGt:false,integer:true,canBeAuto:false,finite:false).validate(value,"width",this);
				if(ax!=value)
					ax=value;
			}
		}
		private double ay;
		[_JsonDeserializerConverter(typeof(_NumberConverter),autoValue:false)]
		[Validator(typeof(_NumberValidator),gteExpr:"0",exclusiveGte:false,integer:true,canBeAuto:false)]
		public double height{
			get{
				return ay;
			}
			set{
				value=new _NumberValidator(exclusiveGte:false,gte:0,exclusiveGt:false,integer:true,canBeAuto:false,finite:false).validate(value,"height",this);
				if(ay!=value)
					ay=value;
			}
		}
		private double? et;
		[_JsonDeserializerConverter(typeof(_NumberConverter),calculated:true)]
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
