/*
 * Describes a reference band overlay: a fixed "referenceBand" type, the axis the band lies along
 * (Y by default), a style, and optional start and end values. The constructor sets these defaults
 * before _Option.init applies any JSON, so omitted fields keep them.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Options {
	public class _ReferenceBandOverlayOption:_OverlayOption, IReferenceBandOverlayOption{
		[_JsonDeserializerConverter(typeof(_StringConverter))]
		public override string type{
			get{
				return __type;
			}
			// Writes are ignored, and type stays as set in the constructor.
			set{
			}
		}
		private AxisType hf;
		[_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(AxisType), AxisType.Y)]
		public AxisType axis{
			get{
				return hf;
			}
			set{
				if(hf!=value)
					hf=value;
			}
		}
		private IStyleOption m;
		[_JsonDeserializerConverter(typeof(_OptionConverter), false, "_StyleOption")]
		public IStyleOption style{
			get{
				return m;
			}
			set {
				// A null assignment is replaced by a new _StyleOption, so style reads back an
				// object rather than null. The swap happens only when the new value differs from
				// the current one.
				if(m!=value){
					if(value==null)
						value=new _StyleOption();
					m=value;
				}
			}
		}
		private double? gs;
		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		public double? start{
			get{
				return gs;
			}
			set{
				if(gs!=value)
					gs=value;
			}
		}
		private double? gt;
		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		public double? end{
			get{
				return gt;
			}
			set{
				if(gt!=value)
					gt=value;
			}
		}
		public _ReferenceBandOverlayOption(JsonElement? option=null,bool? strictMode=null):base(default(JsonElement?),strictMode){
			__type="referenceBand";
			hf=AxisType.Y;
			m=new _StyleOption();
			gs=null;
			gt=null;
			if(option.HasValue)
				Options._Option.init(this,option,strictMode);
		}
	}
}
