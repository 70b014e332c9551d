/*
 * Groups the encoding slots of a plot: the value, detail, text and tooltip lists; one object each
 * for category, color, size, shape, background color and lightness; and an optional layout. The
 * constructor creates an empty list or a default object for every slot except layout, then applies
 * any JSON through _Option._construct. The setters for the six single-object slots and for the
 * three lists other than values turn null into a fresh default, so those slots stay non-null.
 * Values and layout store whatever they are given, null included.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options {
public class _PlotEncodingsOption : _Option, IPlotEncodingsOption {

private List<IValueEncodingOption> _values;
/// <summary>
/// Unlike details, text and tooltip, this setter has no null replacement, so assigning null leaves
/// the field null.
/// </summary>
[_JsonDeserializerConverter(typeof(_ValueEncodingOptionsConverter), false)]
public List<IValueEncodingOption> values { get { return _values; } set { if(_values != value) { _values = value; } } }

private ICategoryEncodingOption _category;
[_JsonDeserializerConverter(typeof(_OptionConverter), false, "_CategoryEncodingOption")]
public ICategoryEncodingOption category { get { return _category; } set { if(_category != value) {
                // The replacement is a new default object, so clearing category also drops any
                // settings the previous object held. Assigning the same instance again changes
                // nothing.
                if(value == null) value = new _CategoryEncodingOption();
                _category = value;
			} } }

private List<IDetailEncodingOption> _details;
[_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_DetailEncodingOption")]
public List<IDetailEncodingOption> details { get { return _details; } set { if(_details == null) { _details = new List<IDetailEncodingOption>(); } if(_details != value) {
                    if(value == null) value = new List<IDetailEncodingOption>();
                    _details = value;
                } } }

private IColorEncodingOption _color;
[_JsonDeserializerConverter(typeof(_OptionConverter), false, "_ColorEncodingOption")]
public IColorEncodingOption color { get { return _color; } set { if(_color != value) {
                if(value == null) value = new _ColorEncodingOption();
                _color = value;
			} } }

private ISizeEncodingOption _size;
[_JsonDeserializerConverter(typeof(_OptionConverter), false, "_SizeEncodingOption")]
public ISizeEncodingOption size { get { return _size; } set { if(_size != value) {
                if(value == null) value = new _SizeEncodingOption();
                _size = value;
			} } }

private IShapeEncodingOption _shape;
[_JsonDeserializerConverter(typeof(_OptionConverter), false, "_ShapeEncodingOption")]
public IShapeEncodingOption shape { get { return _shape; } set { if(_shape != value) {
                if(value == null) value = new _ShapeEncodingOption();
                _shape = value;
			} } }

private IBackgroundColorEncodingOption _backgroundColor;
[_JsonDeserializerConverter(typeof(_OptionConverter), false, "_BackgroundColorEncodingOption")]
public IBackgroundColorEncodingOption backgroundColor { get { return _backgroundColor; } set { if(_backgroundColor != value) {
                if(value == null) value = new _BackgroundColorEncodingOption();
                _backgroundColor = value;
			} } }

private ILightnessEncodingOption _lightness;
[_JsonDeserializerConverter(typeof(_OptionConverter), false, "_LightnessEncodingOption")]
public ILightnessEncodingOption lightness { get { return _lightness; } set { if(_lightness != value) {
                if(value == null) value = new _LightnessEncodingOption();
                _lightness = value;
			} } }

private List<IContentEncodingOption> _text;
[_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_ContentEncodingOption")]
public List<IContentEncodingOption> text { get { return _text; } set { if(_text == null) { _text = new List<IContentEncodingOption>(); } if(_text != value) {
                    if(value == null) value = new List<IContentEncodingOption>();
                    _text = value;
                } } }

private List<IContentEncodingOption> _tooltip;
[_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_ContentEncodingOption")]
public List<IContentEncodingOption> tooltip { get { return _tooltip; } set { if(_tooltip == null) { _tooltip = new List<IContentEncodingOption>(); } if(_tooltip != value) {
                    if(value == null) value = new List<IContentEncodingOption>();
                    _tooltip = value;
                } } }

private ILayoutEncodingOption _layout;
/// <summary>
/// Layout starts null and its setter stores null as given, so code that reads it has to allow for
/// no layout.
/// </summary>
[_JsonDeserializerConverter(typeof(_OptionConverter), false, "_LayoutEncodingOption")]
public ILayoutEncodingOption layout { get { return _layout; } set { if(_layout != value) { _layout = value; } } }

/// <summary>
/// The base gets null instead of option, so the JSON is applied only once, at the end, after every
/// slot has its default.
/// </summary>
public _PlotEncodingsOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode) {
this._category = new _CategoryEncodingOption();
this._color = new _ColorEncodingOption();
this._details = new List<IDetailEncodingOption>();
this._layout = null;
this._shape = new _ShapeEncodingOption();
this._size = new _SizeEncodingOption();
this._backgroundColor = new _BackgroundColorEncodingOption();
this._tooltip = new List<IContentEncodingOption>();
this._text = new List<IContentEncodingOption>();
this._values = new List<IValueEncodingOption>();
if(option != null) {
_Option._construct(this, option, strictMode);}}}}
