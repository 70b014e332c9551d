/*
 * Holds the width, height and null-label flag for a rankflow plot's text settings, on top of the
 * inherited text options. Each value sits in a private field reached two ways: the public
 * property, which runs the setter logic, and a _get/_set pair that reads or writes the field
 * directly. The constructor sets the defaults first and only then lets _Option.init apply the
 * JSON, so any field the JSON omits keeps its default.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Options {
	public class _RankflowPlotConfigTextOption:_PlotConfigTextOption, IRankflowPlotConfigTextOption, IInternalRankflowPlotConfigTextOption{
		private double? ax;
		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		[Validator(typeof(_NumberOrNullValidator), false, 0)]
		public double? width{
			get{
				return ax;
			}
			set{
				// The field receives whatever the validator returns, not the raw input.
				value=new _NumberOrNullValidator(true, 0).validate(value,"width",this);
				if(ax!=value)
					ax=value;
			}
		}
		public double? _getWidth(){
			return ax;
		}
		/// <summary>
		/// Writes the field directly, without the validator that the width setter runs.
		/// </summary>
		public void _setWidth(double? value){
			ax=value;
		}
		private double? ay;
		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		[Validator(typeof(_NumberOrNullValidator), false, 0)]
		public double? height{
			get{
				return ay;
			}
			set{
				value=new _NumberOrNullValidator(true, 0).validate(value,"height",this);
				if(ay!=value)
					ay=value;
			}
		}
		public double? _getHeight(){
			return ay;
		}
		public void _setHeight(double? value){
			ay=value;
		}
		private bool jo;
		[_JsonDeserializerConverter(typeof(_BooleanConverter), true)]
		public bool showNullRankflowLabel{
			get{
				return jo;
			}
			set{
				if(jo!=value)
					jo=value;
			}
		}
		public bool _getShowNullRankflowLabel(){
			return jo;
		}
		public void _setShowNullRankflowLabel(bool value){
			jo=value;
		}
		/// <summary>
		/// The base gets no JSON, so the JSON is applied only by the init call below, after this
		/// class has set its defaults.
		/// </summary>
		public _RankflowPlotConfigTextOption(JsonElement? option=null,bool? strictMode=null):base(default(JsonElement?),strictMode){
			ax=null;
			ay=null;
			jo=false;
			if(option.HasValue)
				Options._Option.init(this,option,strictMode);
		}
	}
}
