/*
 * Holds the text layout settings for these labels on top of the inherited data label options:
 * position, placement, offset, line position, maximum width, angle and connecting line style. The
 * public properties are the validating path. Each _get/_set pair reads or writes its backing field
 * directly, with no validation. The constructor sets every default first and only then, when JSON
 * is given, passes the instance to _Option._construct to fill it.
 */
using System;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options {

public class _PlotConfigTextOption : _DataLabelOption, IPlotConfigTextOption, IInternalPlotConfigTextOption {

private TextPosition? _position;
[_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(TextPosition))]
public TextPosition? position { get { return _position; } set { if(_position != value) { _position = value; } } }
public TextPosition? _getPosition() { return this._position; }
public void _setPosition(TextPosition? value) { _position = value; }

private Placement _placement;
[_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Placement), Placement.Auto)]
public Placement placement { get { return _placement; } set { if(_placement != value) { _placement = value; } } }
public Placement _getPlacement() { return this._placement; }
public void _setPlacement(Placement value) { _placement = value; }

private double _offset;
[_JsonDeserializerConverter(typeof(_NumberConverter), false, 0)]
public double offset { get { return _offset; } set { if(_offset != value) { _offset = value; } } }
public double _getOffset() { return this._offset; }
public void _setOffset(double value) { _offset = value; }

private LinePosition _linePosition;
[_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(LinePosition), LinePosition.Auto)]
public LinePosition linePosition { get { return _linePosition; } set { if(_linePosition != value) { _linePosition = value; } } }
public LinePosition _getLinePosition() { return this._linePosition; }
public void _setLinePosition(LinePosition value) { _linePosition = value; }

private double? _maxWidth;
[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
[Validator(typeof(_NumberOrNullValidator), true, 0)]
public double? maxWidth { get { return _maxWidth; } set {
                // A new validator filters the input before the comparison, so what gets stored is
                // whatever the validator returns, not the raw value. _setMaxWidth skips this step.
                value = new _NumberOrNullValidator(true,0,null,false,false,false,false).validate(value, "maxWidth", this);
                // Lifted equality on nullable doubles treats two nulls as equal, so setting null
                // over null does nothing, while setting 5 over null stores 5.
                Double? t1 = _maxWidth; Double? t2 = value; if(!(t1 == t2)) { _maxWidth = value; }
			} }
public double? _getMaxWidth() { return this._maxWidth; }
public void _setMaxWidth(double? value) { _maxWidth = value; }

private double? _angle;
[_JsonDeserializerConverter(typeof(_NumberOrNullOrAutoNumberConverter), true)]
[Validator(typeof(_PlotConfigTextAngleValidator), false)]
public double? angle { get { return _angle; } set {
                // The validator also receives this instance and the property name, and its result
                // replaces the input before it is stored.
                value = new _PlotConfigTextAngleValidator(false).validate(value, "angle", this);
                double? t1 = _angle; double? t2 = value; if(!(t1 == t2)) { _angle = value; }
			} }
public double? _getAngle() { return this._angle; }
public void _setAngle(double? value) { _angle = value; }

private IStyleOption _connectingLineStyle;
[_JsonDeserializerConverter(typeof(_LineStyleOptionConverter), true)]
public IStyleOption connectingLineStyle { get { return _connectingLineStyle; } set { if(_connectingLineStyle != value) { _connectingLineStyle = value; } } }
/// <summary>
/// These accessors are named differently from the property but read and write the same
/// _connectingLineStyle field.
/// </summary>
public IStyleOption _getConnectingLine() { return this._connectingLineStyle; }
public void _setConnectingLine(IStyleOption value) { _connectingLineStyle = value; }

/// <summary>
/// The base gets null instead of option, so the JSON is applied once, by _construct below, after
/// all defaults are in place.
/// </summary>
public _PlotConfigTextOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode) {
this._position = null;
this._angle = null;
this._connectingLineStyle = null;
this._linePosition = LinePosition.Auto;
this._maxWidth = null;
this._offset = 0;
this._placement = Placement.Auto;
// With no option, the object keeps these defaults: null position, angle, width and line style,
// zero offset, and Auto placement and line position.
if(option != null) {
_Option._construct(this, option, strictMode);
}
}}} /* GrapeCity.DataVisualization.Options._PlotConfigTextOption */
