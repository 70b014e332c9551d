/*
 * Holds tooltip settings: a scope string, an optional template, and box and text style objects.
 * The setters normalize their input so that scope is never null or empty and neither style slot
 * holds null. The constructor sets these defaults before any JSON is applied through
 * _Option._construct.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options {
public class _PlotConfigTooltipOption : _Option, IPlotConfigTooltipOption {

private string _scope;
/// <summary>
/// Null, "" and "plotPoint" all become "default" before the comparison. So after setting
/// "plotPoint", reading scope returns "default".
/// </summary>
[_JsonDeserializerConverter(typeof(_StringConverter), true)]
public string scope { get { return _scope; } set { if(value == null || value=="" || value == "plotPoint") value="default"; if(_scope != value) { _scope = value; } } }

private string _template;
[_JsonDeserializerConverter(typeof(_StringConverter), true)]
public string template { get { return _template; } set { if(_template != value) { _template = value; } } }

private IStyleOption _style;
[_JsonDeserializerConverter(typeof(_OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
public IStyleOption style { get { return _style; } set { if(_style != value) {
                // Assigning null installs a new empty _StyleOption, which discards the previous
                // style object and any settings it held.
                if(value == null) value = new _StyleOption();
                _style = value;
			} } }

private ITextStyleOption _textStyle;
[_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextStyleOption")]
public ITextStyleOption textStyle { get { return _textStyle; } set { if(_textStyle != value) {
                // Same rule as style: null becomes a new _TextStyleOption, and template is the
                // only slot here left nullable.
                if(value == null) value = new _TextStyleOption();
                _textStyle = value;
			} } }

public _PlotConfigTooltipOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode) {
this._scope = "default";
this._style = new _StyleOption();
this._template = null;
this._textStyle = new _TextStyleOption();
if(option != null) {
_Option._construct(this, option, strictMode);}}}}
