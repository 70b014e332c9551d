/*
 * Reads the series-related parts of a chart's XML into model objects, with one static reader for
 * each kind of element. Each method expects an XmlReader positioned on a start element. Readers
 * for value-only elements scan the attributes for "val" and put the cursor back on the element.
 * Readers for container elements walk the children until the cursor returns to the starting depth,
 * handing each known child to another reader. The series readers (line, scatter, area, bar, bar
 * picture, pie, bubble, radar) share that walk and delegate markers, data points, trendlines and
 * error bars to the readers above them. Every method creates its result first, so an empty element
 * still yields an object with no fields set.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Drawing;
using System.Xml;
namespace GrapeCity.Documents.Excel{
internal partial class ChartXmlReader{
public static AnimationHolder ReadMarkerSymbol(XmlReader reader){
AnimationHolder result=new AnimationHolder();
// An empty element without attributes cannot carry a value, so the new holder is returned with its
// defaults.
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
// Walks every attribute but uses only "val" and ignores the rest, so an element without "val" also
// yields the default holder.
while(reader.MoveToNextAttribute()){
if(reader.LocalName=="val"){
// Enum.Parse here is case-sensitive and throws ArgumentException for text that names no
// MarkerSymbol member; that exception propagates out of this method.
result.Animation=((MarkerSymbol)Enum.Parse(typeof(MarkerSymbol),reader.ReadContentAsString()));}
}
// Moves the cursor from the last attribute back to the element, so the caller's next Read
// continues from the element node rather than from an attribute.
reader.MoveToElement();
return result;
}

public static ByteFiveValue ReadMarkerSize(XmlReader reader){
ByteFiveValue result=new ByteFiveValue();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
while(reader.MoveToNextAttribute()){
if(reader.LocalName=="val"){
// byte.Parse accepts only 0 to 255. For example, "7" gives 7, while "300" throws OverflowException
// and a non-number throws FormatException.
result.Value=byte.Parse(reader.ReadContentAsString());}
}
reader.MoveToElement();
return result;
}

public static LineOptions ReadMarker(XmlReader reader){
LineOptions result=new LineOptions();
// An empty element has no children to visit. This test covers the case without attributes, and the
// next test covers an empty element that has attributes, which this reader never reads.
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
// Depth of the start tag. Children sit one level deeper, so a Read that lands back at this depth
// has reached the matching end tag.
int depth=reader.Depth;
bool skipRead=false;
// No case in this method sets skipRead, so each pass calls Read exactly once. The flag only
// matters when a child handler has already advanced the cursor itself.
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
case"symbol":
result.Animation=ReadMarkerSymbol(reader);
break;
case"size":
result.Width=ReadMarkerSize(reader);
break;
case"spPr":
result.Transform=ReadShapeProperties2(reader);
break;
case"extLst":
result.Format=ReadExtensionContainer(reader);
break;
}
}
// Checked again after dispatch, so a child reader that leaves the cursor at or above the start
// depth ends the loop before another Read moves into content after this element.
if(reader.Depth<=depth){
break;}
}
// The loop ends on the end tag, where MoveToElement has no effect. The caller's next Read
// therefore moves to the node after the marker.
reader.MoveToElement();
return result;
}

public static ComplexShape ReadDataPoint(XmlReader reader){
ComplexShape result=new ComplexShape();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
// The same depth-bounded walk as ReadMarker. Child elements not listed in the switch are passed
// over node by node until the end tag is reached.
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
case"idx":
result.Paragraph=ReadUnsignedIntValue(reader);
break;
case"invertIfNegative":
result.Geometry=ReadBoolValue(reader);
break;
case"marker":
result.Line=ReadMarker(reader);
break;
case"bubble3D":
result.Fill=ReadBoolValue(reader);
break;
case"explosion":
result.Caption=ReadUnsignedIntValue(reader);
break;
case"spPr":
result.Transform=ReadShapeProperties2(reader);
break;
case"pictureOptions":
result.Hyperlink=ReadPictureOptions(reader);
break;
case"extLst":
result.Format=ReadExtensionContainer(reader);
break;
}
}
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static OptionalValue ReadTrendlineType(XmlReader reader){
OptionalValue result=new OptionalValue();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
while(reader.MoveToNextAttribute()){
if(reader.LocalName=="val"){
// An unknown trendline type name makes Enum.Parse throw ArgumentException instead of leaving the
// value unset.
result.Value=((TrendlineType2)Enum.Parse(typeof(TrendlineType2),reader.ReadContentAsString()));}
}
reader.MoveToElement();
return result;
}

public static ByteTwoValue ReadTrendlineOrder(XmlReader reader){
ByteTwoValue result=new ByteTwoValue();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
while(reader.MoveToNextAttribute()){
if(reader.LocalName=="val"){
// Stored as a byte, so a value above 255 throws OverflowException here.
result.Value=byte.Parse(reader.ReadContentAsString());}
}
reader.MoveToElement();
return result;
}

public static OptionalByte ReadTrendlinePeriod(XmlReader reader){
OptionalByte result=new OptionalByte();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
while(reader.MoveToNextAttribute()){
if(reader.LocalName=="val"){
// Same parsing rule as the order element. An absent "val" leaves the OptionalByte with its
// default.
result.Value=byte.Parse(reader.ReadContentAsString());}
}
reader.MoveToElement();
return result;
}

public static LabelBox ReadTrendlineLabel(XmlReader reader){
LabelBox result=new LabelBox();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
case"layout":
result.Legend=ReadLayout(reader);
break;
case"tx":
result.Position=ReadStringDataSource(reader);
break;
case"numFmt":
result.Text=ReadNumberFormat(reader);
break;
case"spPr":
result.Transform=ReadShapeProperties2(reader);
break;
case"txPr":
result.Outline=ReadTextBody2(reader);
break;
case"extLst":
result.Format=ReadExtensionContainer(reader);
break;
}
}
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static SeriesFrame ReadTrendline(XmlReader reader){
SeriesFrame result=new SeriesFrame();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
// The name case is the only handler in this walk that moves the cursor past its own element. The
// skipRead flag exists to deal with that.
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
case"name":
result.Name=reader.ReadElementContentAsString();
skipRead=true;
break;
case"spPr":
result.Transform=ReadShapeProperties2(reader);
break;
case"trendlineType":
result.Optional=ReadTrendlineType(reader);
break;
case"order":
result.ByteTwo=ReadTrendlineOrder(reader);
break;
case"period":
result.OptionalByte=ReadTrendlinePeriod(reader);
break;
case"forward":
result.Brush=ReadDoubleValue(reader);
break;
case"backward":
result.Brush2=ReadDoubleValue(reader);
break;
case"intercept":
result.Brush3=ReadDoubleValue(reader);
break;
case"dispRSqr":
result.Geometry=ReadBoolValue(reader);
break;
case"dispEq":
result.Geometry2=ReadBoolValue(reader);
break;
case"trendlineLbl":
result.LabelBox=ReadTrendlineLabel(reader);
break;
case"extLst":
result.Format=ReadExtensionContainer(reader);
break;
}
}
// When name is the last child, ReadElementContentAsString leaves the cursor on the trendline end
// tag at the start depth. This check then stops the loop without another Read.
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static SymbolHolder ReadErrorDirection(XmlReader reader){
SymbolHolder result=new SymbolHolder();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
while(reader.MoveToNextAttribute()){
if(reader.LocalName=="val"){
// The direction text must name an AxisDirection member exactly, or Enum.Parse throws.
result.Symbol=((AxisDirection)Enum.Parse(typeof(AxisDirection),reader.ReadContentAsString()));}
}
reader.MoveToElement();
return result;
}

public static ResizeModeOption ReadErrorBarType(XmlReader reader){
ResizeModeOption result=new ResizeModeOption();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
while(reader.MoveToNextAttribute()){
if(reader.LocalName=="val"){
// The bar type text is parsed as ErrorBarDirection2, and an unrecognised name throws
// ArgumentException.
result.Mode=((ErrorBarDirection2)Enum.Parse(typeof(ErrorBarDirection2),reader.ReadContentAsString()));}
}
reader.MoveToElement();
return result;
}

public static SizeModeOption ReadErrorValueType(XmlReader reader){
SizeModeOption result=new SizeModeOption();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
while(reader.MoveToNextAttribute()){
if(reader.LocalName=="val"){
// The value type text is parsed as ErrorBarAmountType under the same exact-name rule.
result.Mode=((ErrorBarAmountType)Enum.Parse(typeof(ErrorBarAmountType),reader.ReadContentAsString()));}
}
reader.MoveToElement();
return result;
}

public static SeriesRoot ReadErrorBars(XmlReader reader){
SeriesRoot result=new SeriesRoot();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
case"errDir":
result.SymbolHolder=ReadErrorDirection(reader);
break;
case"errBarType":
result.Resize=ReadErrorBarType(reader);
break;
case"errValType":
result.Size=ReadErrorValueType(reader);
break;
case"noEndCap":
result.Geometry=ReadBoolValue(reader);
break;
// plus and minus are full number data sources, read into two separate fields so each side keeps
// its own data.
case"plus":
result.Shadow=ReadNumberDataSource(reader);
break;
case"minus":
result.Shadow2=ReadNumberDataSource(reader);
break;
// Here "val" is a child element holding a double, read by ReadDoubleValue. It is not the "val"
// attribute used by the single-value readers.
case"val":
result.Brush=ReadDoubleValue(reader);
break;
case"spPr":
result.Transform=ReadShapeProperties2(reader);
break;
case"extLst":
result.Format=ReadExtensionContainer(reader);
break;
}
}
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static TransformHolder ReadUpDownBarsFormat(XmlReader reader){
TransformHolder result=new TransformHolder();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
// Only spPr is handled. Any other child is passed over by the walk until the end tag.
if(reader.NodeType==XmlNodeType.Element&&reader.LocalName=="spPr"){
result.Transform=ReadShapeProperties2(reader);}
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static SeriesFormat ReadUpDownBars(XmlReader reader){
SeriesFormat result=new SeriesFormat();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
case"gapWidth":
result.Fill=ReadUnsignedShortValue(reader);
break;
case"upBars":
result.Border=ReadUpDownBarsFormat(reader);
break;
case"downBars":
result.Shadow=ReadUpDownBarsFormat(reader);
break;
case"extLst":
result.Effects=ReadExtensionContainer(reader);
break;
}
}
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static ShapeText ReadLineSeries(XmlReader reader){
ShapeText result=new ShapeText();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
// idx and order are both unsigned-int elements, stored in two separate fields through the
// PlotAreaModel view of the result.
case"idx":
((PlotAreaModel)result).PrimaryAxis=ReadUnsignedIntValue(reader);
break;
case"order":
((PlotAreaModel)result).SecondaryAxis=ReadUnsignedIntValue(reader);
break;
case"tx":
result.PlotFormat=ReadSeriesText(reader);
break;
case"spPr":
result.Fill=ReadShapeProperties2(reader);
break;
case"marker":
result.Layout=ReadMarker(reader);
break;
case"dPt":
result.ChartGroups.Add(ReadDataPoint(reader));
break;
case"dLbls":
result.Frame=ReadDataLabels(reader);
break;
case"trendline":
result.Drawings.Add(ReadTrendline(reader));
break;
case"errBars":
result.Labels.Add(ReadErrorBars(reader));
break;
case"cat":
((BarPlotAreaModel)result).PrimaryAxis=ReadCategoryDataSource(reader);
break;
case"val":
((BarPlotAreaModel)result).SecondaryAxis=ReadNumberDataSource(reader);
break;
case"smooth":
result.SecondaryAxis=ReadBoolValue(reader);
break;
case"extLst":
result.Transform=ReadExtensionContainer(reader);
break;
}
}
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static SeriesText ReadScatterSeries(XmlReader reader){
SeriesText result=new SeriesText();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
case"idx":
((PlotAreaModel)result).PrimaryAxis=ReadUnsignedIntValue(reader);
break;
case"order":
((PlotAreaModel)result).SecondaryAxis=ReadUnsignedIntValue(reader);
break;
case"tx":
result.PlotFormat=ReadSeriesText(reader);
break;
case"spPr":
result.Fill=ReadShapeProperties2(reader);
break;
case"marker":
result.Layout=ReadMarker(reader);
break;
case"dPt":
result.ChartGroups.Add(ReadDataPoint(reader));
break;
case"dLbls":
result.Frame=ReadDataLabels(reader);
break;
case"trendline":
result.Drawings.Add(ReadTrendline(reader));
break;
case"errBars":
result.Labels.Add(ReadErrorBars(reader));
break;
case"xVal":
((LinePlotAreaModel)result).PrimaryAxis=ReadCategoryDataSource(reader);
break;
case"yVal":
((LinePlotAreaModel)result).SecondaryAxis=ReadNumberDataSource(reader);
break;
case"smooth":
result.SecondaryAxis=ReadBoolValue(reader);
break;
case"extLst":
result.Transform=ReadExtensionContainer(reader);
break;
}
}
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static PlaceholderNode ReadAreaSeries(XmlReader reader){
PlaceholderNode result=new PlaceholderNode();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
// Unlike ReadLineSeries, this walk does not dispatch trendline, errBars or smooth. Such children
// are passed over until the area end tag.
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
case"idx":
((PlotAreaModel)result).PrimaryAxis=ReadUnsignedIntValue(reader);
break;
case"order":
((PlotAreaModel)result).SecondaryAxis=ReadUnsignedIntValue(reader);
break;
case"tx":
result.PlotFormat=ReadSeriesText(reader);
break;
case"spPr":
result.Fill=ReadShapeProperties2(reader);
break;
case"marker":
result.Layout=ReadMarker(reader);
break;
case"dPt":
result.ChartGroups.Add(ReadDataPoint(reader));
break;
case"dLbls":
result.Frame=ReadDataLabels(reader);
break;
case"cat":
((BarPlotAreaModel)result).PrimaryAxis=ReadCategoryDataSource(reader);
break;
case"val":
result.SecondaryAxis=ReadNumberDataSource(reader);
break;
case"extLst":
result.Transform=ReadExtensionContainer(reader);
break;
}
}
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static ShapeBody ReadBarSeries(XmlReader reader){
ShapeBody result=new ShapeBody();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
case"idx":
((PlotAreaModel)result).PrimaryAxis=ReadUnsignedIntValue(reader);
break;
case"order":
((PlotAreaModel)result).SecondaryAxis=ReadUnsignedIntValue(reader);
break;
case"tx":
result.PlotFormat=ReadSeriesText(reader);
break;
case"spPr":
result.Fill=ReadShapeProperties2(reader);
break;
case"invertIfNegative":
result.PrimaryAxis=ReadBoolValue(reader);
break;
case"pictureOptions":
result.Layout=ReadPictureOptions(reader);
break;
case"dPt":
((PlotAreaModel)result).ChartGroups.Add(ReadDataPoint(reader));
break;
case"dLbls":
result.Frame=ReadDataLabels(reader);
break;
case"trendline":
result.Drawings.Add(ReadTrendline(reader));
break;
case"errBars":
result.Labels.Add(ReadErrorBars(reader));
break;
case"cat":
((BarPlotAreaModel)result).PrimaryAxis=ReadCategoryDataSource(reader);
break;
case"val":
((BarPlotAreaModel)result).SecondaryAxis=ReadNumberDataSource(reader);
break;
case"shape":
result.ChartGroups=ReadFanValue(reader);
break;
case"extLst":
result.Transform=ReadExtensionContainer(reader);
break;
}
}
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static LineNode ReadBarPictureSeries(XmlReader reader){
LineNode result=new LineNode();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
case"idx":
((PlotAreaModel)result).PrimaryAxis=ReadUnsignedIntValue(reader);
break;
case"order":
((PlotAreaModel)result).SecondaryAxis=ReadUnsignedIntValue(reader);
break;
case"tx":
result.PlotFormat=ReadSeriesText(reader);
break;
case"spPr":
result.Fill=ReadShapeProperties2(reader);
break;
case"pictureOptions":
result.PrimaryAxis=ReadPictureOptions(reader);
break;
case"dPt":
result.ChartGroups.Add(ReadDataPoint(reader));
break;
case"dLbls":
result.Frame=ReadDataLabels(reader);
break;
case"trendline":
result.Drawings.Add(ReadTrendline(reader));
break;
case"errBars":
result.Labels.Add(ReadErrorBars(reader));
break;
case"cat":
((BarPlotAreaModel)result).PrimaryAxis=ReadCategoryDataSource(reader);
break;
case"val":
result.SecondaryAxis=ReadNumberDataSource(reader);
break;
case"extLst":
result.Transform=ReadExtensionContainer(reader);
break;
}
}
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static EffectNode ReadPieSeries(XmlReader reader){
EffectNode result=new EffectNode();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
case"idx":
((PlotAreaModel)result).PrimaryAxis=ReadUnsignedIntValue(reader);
break;
case"order":
((PlotAreaModel)result).SecondaryAxis=ReadUnsignedIntValue(reader);
break;
case"tx":
result.PlotFormat=ReadSeriesText(reader);
break;
case"spPr":
result.Fill=ReadShapeProperties2(reader);
break;
case"explosion":
result.PrimaryAxis=ReadUnsignedIntValue(reader);
break;
case"dPt":
result.ChartGroups.Add(ReadDataPoint(reader));
break;
case"dLbls":
result.Frame=ReadDataLabels(reader);
break;
case"cat":
((BarPlotAreaModel)result).PrimaryAxis=ReadCategoryDataSource(reader);
break;
case"val":
result.SecondaryAxis=ReadNumberDataSource(reader);
break;
case"extLst":
result.Transform=ReadExtensionContainer(reader);
break;
}
}
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static GroupNode ReadBubbleSeries(XmlReader reader){
GroupNode result=new GroupNode();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
case"idx":
((PlotAreaModel)result).PrimaryAxis=ReadUnsignedIntValue(reader);
break;
case"order":
((PlotAreaModel)result).SecondaryAxis=ReadUnsignedIntValue(reader);
break;
case"tx":
((PlotAreaModel)result).PlotFormat=ReadSeriesText(reader);
break;
case"spPr":
((PlotAreaModel)result).Fill=ReadShapeProperties2(reader);
break;
case"invertIfNegative":
result.PrimaryAxis=ReadBoolValue(reader);
break;
case"dPt":
((PlotAreaModel)result).ChartGroups.Add(ReadDataPoint(reader));
break;
case"dLbls":
((PlotAreaModel)result).Frame=ReadDataLabels(reader);
break;
case"trendline":
result.Drawings.Add(ReadTrendline(reader));
break;
case"errBars":
result.Labels.Add(ReadErrorBars(reader));
break;
case"xVal":
((LinePlotAreaModel)result).PrimaryAxis=ReadCategoryDataSource(reader);
break;
case"yVal":
((LinePlotAreaModel)result).SecondaryAxis=ReadNumberDataSource(reader);
break;
case"bubbleSize":
result.PlotFormat=ReadNumberDataSource(reader);
break;
case"bubble3D":
result.Fill=ReadBoolValue(reader);
break;
case"extLst":
result.Transform=ReadExtensionContainer(reader);
break;
}
}
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static MarkerNode ReadRadarSeries(XmlReader reader){
MarkerNode result=new MarkerNode();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
if(reader.IsEmptyElement){
return result;}
// The radar walk handles only identity, text, shape properties, categories, values and extensions.
// Markers, data points and labels are passed over.
int depth=reader.Depth;
bool skipRead=false;
while(skipRead||reader.Read())
{skipRead=false;
if(reader.Depth<=depth){
break;}
if(reader.NodeType==XmlNodeType.Element){
switch(reader.LocalName)
{
case"idx":
((PlotAreaModel)result).PrimaryAxis=ReadUnsignedIntValue(reader);
break;
case"order":
((PlotAreaModel)result).SecondaryAxis=ReadUnsignedIntValue(reader);
break;
case"tx":
result.PlotFormat=ReadSeriesText(reader);
break;
case"spPr":
result.Fill=ReadShapeProperties2(reader);
break;
case"cat":
((BarPlotAreaModel)result).PrimaryAxis=ReadCategoryDataSource(reader);
break;
case"val":
result.SecondaryAxis=ReadNumberDataSource(reader);
break;
case"extLst":
result.Transform=ReadExtensionContainer(reader);
break;
}
}
if(reader.Depth<=depth){
break;}
}
reader.MoveToElement();
return result;
}

public static ModeHolder ReadDisplayBlanks(XmlReader reader){
ModeHolder result=new ModeHolder();
if(reader.IsEmptyElement&&(!reader.HasAttributes)){
return result;}
while(reader.MoveToNextAttribute()){
if(reader.LocalName=="val"){
// The blank-display text is parsed as GroupingType under the same exact-name rule. An unknown name
// throws, and a missing "val" leaves Mode at its default.
result.Mode=((GroupingType)Enum.Parse(typeof(GroupingType),reader.ReadContentAsString()));}
}
reader.MoveToElement();
return result;
}
}
}
