/*
 * Holds the label settings for a reference line: box style, text, visibility, position and text
 * style. Display starts true, position starts TopLeft and text starts null. These defaults are set
 * in the constructor before _Option.init applies any JSON.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Options {
	public class _ReferenceLineLabelOption:_Option, IOverlayLabelOption{
		private IStyleOption m;
		[_JsonDeserializerConverter(typeof(_OptionConverter), false, "_StyleOption")]
		public IStyleOption style{
			get{
				return m;
			}
			set {
				// Setting null stores a fresh _StyleOption instead, so a differing assignment
				// never leaves style null. The textStyle setter below follows the same rule with
				// _TextStyleOption.
				if(m!=value){
					if(value==null)
						value=new _StyleOption();
					m=value;
				}
			}
		}
		private string gj;
		[_JsonDeserializerConverter(typeof(_StringConverter), true)]
		public string text{
			get{
				return gj;
			}
			set{
				if(value!=gj)
					gj=value;
			}
		}
		private bool gz;
		/// <summary>
		/// The trailing true is the converter's default value, the same true that the constructor
		/// gives display.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_BooleanConverter), true, true)]
		public bool display{
			get{
				return gz;
			}
			set{
				if(gz!=value)
					gz=value;
			}
		}
		private OverlayLabelPosition p;
		/// <summary>
		/// The TopLeft given to the converter matches the position the constructor sets.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(OverlayLabelPosition), OverlayLabelPosition.TopLeft)]
		public OverlayLabelPosition position{
			get{
				return p;
			}
			set{
				if(value!=p)
					p=value;
			}
		}
		private ITextStyleOption aa;
		[_JsonDeserializerConverter(typeof(_OptionConverter), true, "_TextStyleOption")]
		public ITextStyleOption textStyle{
			get{
				return aa;
			}
			set {
				if(aa!=value){
					if(value==null)
						value=new _TextStyleOption();
					aa=value;
				}
			}
		}
		public _ReferenceLineLabelOption(JsonElement? option=null,bool? strictMode=null):base(default(JsonElement?),strictMode){
			m=new _StyleOption();
			gj=null;
			gz=true;
			p=OverlayLabelPosition.TopLeft;
			aa=new _TextStyleOption();
			if(option.HasValue)
				Options._Option.init(this,option,strictMode);
		}
	}
}
