/*
 * Builds vector outlines for runs of glyphs as figures in a PathBuilder, made of lines and
 * quadratic curves. The hinted route works in two steps per glyph: FillGlyphPoints loads the
 * glyph's scaled points, plus four phantom points, into the HintingInterpreter and runs its
 * instructions if it has any. Then one of the Add*ContourFigures methods reads the interpreter's
 * Zone1OriginalPoints and TouchFlags and emits figures at an offset, either unchanged, turned by a
 * half-turn, or turned by a quarter-turn either way. The unhinted route uses AddGlyphOutline,
 * which reads the glyph's own coordinates. Each run builder walks the run's linked GlyphInfo list,
 * moving a pen by scaled advances and adding placement offsets. The interpreter's point and flag
 * arrays are shared and overwritten by every FillGlyphPoints call, so each glyph's figures must be
 * added before the next glyph is filled.
 */
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.OpenType;
using static GrapeCity.Documents.OpenType.GlyphLoader;
using Font = GrapeCity.Documents.Text.Font;
using GlyphRun = GrapeCity.Documents.Text.GlyphRun;
using GlyphInfo = GrapeCity.Documents.Text.GlyphInfo;
namespace GrapeCity.Documents.Imaging
{
public partial class BitmapRenderer
{
/// <summary>
/// Walks the run's glyphs with a pen on x. For left-to-right runs the pen moves to smaller x by
/// each scaled advance, and for right-to-left runs to larger x. Each glyph is drawn at its cell
/// start minus its placement through AddMirroredXContourFigures, which receives renderingOptions as
/// its scale. Example: unitsPerEm 0.01 and advance 600 move the pen by 6.
/// </summary>
private static PathBuilder BuildHorizontalRunPath(GlyphRun run, HintingInterpreter scaler, FontTables fontTables,
float unitsPerEm, float x, float y, int renderingOptions)
{
int n = run.GlyphCount;
PathBuilder path = new PathBuilder(n * 2, false);
GlyphInfo gi = run.FirstGlyph;
bool rtl = run.RightToLeft;
for (int i = 0; i < n; i++)
{
// Captures the pen before it moves, so a left-to-right glyph is drawn at the start of its own
// cell.
float cellX = x;
float gpX = unitsPerEm * gi.XPlacement;
if (!rtl)
{
x -= unitsPerEm * gi.GlyphAdvance;
}
else
{
x += unitsPerEm * gi.GlyphAdvance;
// In right-to-left runs the cell origin is shifted by the scaled RunIndex and the placement sign
// flips, so cellX - gpX adds the placement instead of subtracting it.
cellX += unitsPerEm * gi.RunIndex;
gpX = -gpX;
}
// A null result (no glyph data or no contours) adds nothing, but the pen has already moved, so
// spacing is kept.
var contours = FillGlyphPoints(fontTables, gi.GlyphIndex, scaler);
if (contours != null)
AddMirroredXContourFigures(scaler, path, contours, cellX - gpX, y + unitsPerEm * gi.YPlacement, renderingOptions);

// The loop follows NextGlyph exactly GlyphCount times, so the linked list must hold at least that
// many entries.
gi = gi.NextGlyph;
}

return path;
}
/// <summary>
/// Same walk as the horizontal builder, but the pen runs along y: it grows for left-to-right runs
/// and shrinks for right-to-left runs. AddSwappedContourFigures gets YPlacement as the x offset and
/// the cell's y plus the x placement as the y offset, so the outline is drawn turned a
/// quarter-turn.
/// </summary>
private static PathBuilder BuildVerticalRunPath(GlyphRun run, HintingInterpreter scaler, FontTables fontTables,
float unitsPerEm, float x, float y, int renderingOptions)
{
int n = run.GlyphCount;
PathBuilder path = new PathBuilder(n * 2, false);
GlyphInfo gi = run.FirstGlyph;
bool rtl = run.RightToLeft;

for (int i = 0; i < n; i++)
{
float cellY = y;
float gpY = unitsPerEm * gi.XPlacement;
if (!rtl)
{
y += unitsPerEm * gi.GlyphAdvance;
}
else
{
y -= unitsPerEm * gi.GlyphAdvance;
// Right-to-left cells are moved back by the scaled RunIndex, and the placement is negated before
// it is added to cellY.
cellY -= unitsPerEm * gi.RunIndex;
gpY = -gpY;
}

var contours = FillGlyphPoints(fontTables, gi.GlyphIndex, scaler);
if (contours != null)
AddSwappedContourFigures(scaler, path, contours, x + unitsPerEm * gi.YPlacement, cellY + gpY, renderingOptions);

gi = gi.NextGlyph;
}

return path;
}
/// <summary>
/// Mirror of BuildVerticalRunPath: the pen moves to smaller y for left-to-right runs and to larger
/// y for right-to-left runs. Offsets are subtracted, and AddRotatedContourFigures negates both
/// swapped coordinates, giving a quarter-turn the other way.
/// </summary>
private static PathBuilder BuildVerticalRunPathReversed(GlyphRun run, HintingInterpreter scaler, FontTables fontTables,
float unitsPerEm, float x, float y, int renderingOptions)
{
int n = run.GlyphCount;
PathBuilder path = new PathBuilder(n * 2, false);
GlyphInfo gi = run.FirstGlyph;
bool rtl = run.RightToLeft;

for (int i = 0; i < n; i++)
{
float cellY = y;
float gpY = unitsPerEm * gi.XPlacement;
if (!rtl)
{
y -= unitsPerEm * gi.GlyphAdvance;
}
else
{
y += unitsPerEm * gi.GlyphAdvance;
cellY += unitsPerEm * gi.RunIndex;
gpY = -gpY;
}

var contours = FillGlyphPoints(fontTables, gi.GlyphIndex, scaler);
// The YPlacement and x-placement offsets are subtracted here because the rotated figure method
// negates the point coordinates it adds to them.
if (contours != null)
AddRotatedContourFigures(scaler, path, contours, x - unitsPerEm * gi.YPlacement, cellY - gpY, renderingOptions);

gi = gi.NextGlyph;
}
return path;
}
/// <summary>
/// Only vertical runs try the hinted route. When that route yields no path, font.PostScript alone
/// picks the fallback builder, whatever vertical is. AppendHintedRunPath always returns a new
/// builder, so the fallback runs only when vertical is false or no usable interpreter was obtained.
/// </summary>
private static PathBuilder CreateRunPath(GlyphRun run, Font font, FontTables fontTables,
bool vertical, float scale)
{
PathBuilder path = null;
if (vertical)
{
// Size in tenths of a unit, rounded to nearest. Example: scale 0.012 with UnitsPerEm 1000 gives
// 0.012*1000*10 + 0.5 = 120.5, truncated to 120.
int size = (int)(scale * font.UnitsPerEm * 10 + 0.5f);
// Acquire can return null. A fresh interpreter is then built for the font tables and initialised
// at this size.
HintingInterpreter scaler = HintingInterpreter.Acquire(font, size);
if (scaler == null)
{
try
{
scaler = new HintingInterpreter(fontTables);
scaler.Initialize(size);
}
catch (Exception)
{
// If the constructor threw, scaler is still null and nothing is called. If Initialize threw, the
// instance is marked invalidated, skipped below, yet still handed to CacheInstance in the finally
// block. The exception itself is swallowed.
scaler?.Invalidate();
}
}
if (scaler != null)
{
try
{
// An invalidated interpreter leaves path null, which sends the run to an unhinted fallback.
if (!scaler.IsInvalidated)
{
EnsureFontTables(fontTables);
// The 10 matches the tenfold factor in size. AddScaledContourFigures multiplies the offsets by it,
// rounds them to whole units, and divides every point by it.
path = AppendHintedRunPath(run, scaler, fontTables, scale,
0, 0, 10);
}
}
finally
{
// relinquish the scaler
scaler.CacheInstance(font);
}
}
}
// Reached for horizontal runs and for vertical runs whose interpreter was missing or invalidated.
if (path == null)
{
if (font.PostScript)
{
path = BuildVerticalCffPath(run, fontTables, scale);
}
else
{
path = BuildRunPathWithVerticalMetrics(run, fontTables, scale);
}
}
return path;
}

/// <summary>
/// Lays glyphs down a column from a pen that starts at (x, y) and moves to larger y by each scaled
/// advance. Each glyph's vertical origin comes from diff, which is the glyph's YMax plus its top
/// side bearing when vertical metrics exist, and the font's typo ascender otherwise.
/// AddScaledContourFigures then subtracts point Y from that origin.
/// </summary>
private static PathBuilder AppendHintedRunPath(GlyphRun run, HintingInterpreter scaler, FontTables fontTables,
float unitsPerEm, float x, float y, int renderingOptions)
{
int n = run.GlyphCount;
PathBuilder path = new PathBuilder(n * 2, false);
GlyphLoader glyphs = fontTables.GlyfDrawData;
VerticalMetricsTable vmtx = fontTables.VmtxData;

int moveRight = 0;
int diff = fontTables.Font.TypoAscenderValue;

GlyphInfo gi = run.FirstGlyph;

for (int i = 0; i < n; i++)
{
int renrevo = gi.GlyphIndex;
var contours = FillGlyphPoints(fontTables, renrevo, scaler);
if (contours != null)
{
// For emulated-upright glyphs the x shift is minus half of ClusterIndex, using integer division:
// 1000 gives -500 and 999 gives -499. Nothing resets moveRight, so the shift carries over to the
// glyphs that follow in the run.
if ((gi.Flags & GlyphFlags.EmulatedUpright) != 0)
moveRight = -gi.ClusterIndex / 2;
if (vmtx != null)
{
// Example: YMax 700 and top side bearing 100 give diff 800. With unitsPerEm 0.012 the glyph is
// moved down by 9.6 plus its scaled YPlacement.
diff = glyphs.Glyphs[renrevo].YMax + vmtx.GetTopSideBearing(renrevo);
}
AddScaledContourFigures(scaler, path, contours,
x + (gi.XPlacement + moveRight) * unitsPerEm, y + (gi.YPlacement + diff) * unitsPerEm,
renderingOptions);
}
// The pen advances even when the glyph had no contours.
y += unitsPerEm * gi.GlyphAdvance;

gi = gi.NextGlyph;
}

return path;
}

/// <summary>
/// The same layout as AppendHintedRunPath with every offset and the advance negated.
/// AddMirroredXContourFigures maps points to (moveX - X, moveY + Y), where the unreversed method
/// uses (moveX + X, moveY - Y), so each glyph is turned a half-turn.
/// </summary>
private static PathBuilder AppendHintedRunPathReversed(GlyphRun run, HintingInterpreter scaler, FontTables fontTables,
float unitsPerEm, float x, float y, int renderingOptions)
{
int n = run.GlyphCount;
PathBuilder path = new PathBuilder(n * 2, false);
GlyphLoader glyphs = fontTables.GlyfDrawData;
VerticalMetricsTable vmtx = fontTables.VmtxData;

int moveRight = 0;
int diff = fontTables.Font.TypoAscenderValue;

GlyphInfo gi = run.FirstGlyph;

for (int i = 0; i < n; i++)
{
int renrevo = gi.GlyphIndex;
var contours = FillGlyphPoints(fontTables, renrevo, scaler);
if (contours != null)
{
if ((gi.Flags & GlyphFlags.EmulatedUpright) != 0)
moveRight = -gi.ClusterIndex / 2;
if (vmtx != null)
{
diff = glyphs.Glyphs[renrevo].YMax + vmtx.GetTopSideBearing(renrevo);
}
AddMirroredXContourFigures(scaler, path, contours,
x - (gi.XPlacement + moveRight) * unitsPerEm, y - (gi.YPlacement + diff) * unitsPerEm,
renderingOptions);
}
// The pen moves to smaller y, the reverse direction of AppendHintedRunPath.
y -= unitsPerEm * gi.GlyphAdvance;

gi = gi.NextGlyph;
}

return path;
}

/// <summary>
/// The column is laid along x instead: the pen moves to smaller x by each advance. The glyph's
/// vertical offset (YPlacement plus diff) is subtracted from x, and its x shift is added to y.
/// AddSwappedContourFigures swaps point coordinates, which turns the outline a quarter-turn
/// relative to AddScaledContourFigures.
/// </summary>
private static PathBuilder AppendHintedVerticalRunPath(GlyphRun run, HintingInterpreter scaler, FontTables fontTables,
float unitsPerEm, float x, float y, int renderingOptions)
{
int n = run.GlyphCount;
PathBuilder path = new PathBuilder(n * 2, false);
GlyphLoader glyphs = fontTables.GlyfDrawData;
VerticalMetricsTable vmtx = fontTables.VmtxData;

int moveRight = 0;
int diff = fontTables.Font.TypoAscenderValue;

GlyphInfo gi = run.FirstGlyph;

for (int i = 0; i < n; i++)
{
int renrevo = gi.GlyphIndex;
var contours = FillGlyphPoints(fontTables, renrevo, scaler);
if (contours != null)
{
if ((gi.Flags & GlyphFlags.EmulatedUpright) != 0)
moveRight = -gi.ClusterIndex / 2;
if (vmtx != null)
{
diff = glyphs.Glyphs[renrevo].YMax + vmtx.GetTopSideBearing(renrevo);
}
AddSwappedContourFigures(scaler, path, contours,
x - (gi.YPlacement + diff) * unitsPerEm, y + (gi.XPlacement + moveRight) * unitsPerEm,
renderingOptions);
}
// Advancing to smaller x keeps glyphs ordered in the direction that the swapped outlines face.
x -= unitsPerEm * gi.GlyphAdvance;

gi = gi.NextGlyph;
}

return path;
}

/// <summary>
/// Counterpart of AppendHintedVerticalRunPath with all signs flipped. The pen moves to larger x,
/// the vertical offset is added, the x shift is subtracted, and AddRotatedContourFigures negates
/// both swapped coordinates.
/// </summary>
private static PathBuilder AppendHintedVerticalRunPathReversed(GlyphRun run, HintingInterpreter scaler, FontTables fontTables,
float unitsPerEm, float x, float y, int renderingOptions)
{
int n = run.GlyphCount;
PathBuilder path = new PathBuilder(n * 2, false);
GlyphLoader glyphs = fontTables.GlyfDrawData;
VerticalMetricsTable vmtx = fontTables.VmtxData;

int moveRight = 0;
int diff = fontTables.Font.TypoAscenderValue;

GlyphInfo gi = run.FirstGlyph;

for (int i = 0; i < n; i++)
{
int renrevo = gi.GlyphIndex;
var contours = FillGlyphPoints(fontTables, renrevo, scaler);
if (contours != null)
{
if ((gi.Flags & GlyphFlags.EmulatedUpright) != 0)
moveRight = -gi.ClusterIndex / 2;
if (vmtx != null)
{
diff = glyphs.Glyphs[renrevo].YMax + vmtx.GetTopSideBearing(renrevo);
}
AddRotatedContourFigures(scaler, path, contours,
x + (gi.YPlacement + diff) * unitsPerEm, y - (gi.XPlacement + moveRight) * unitsPerEm,
renderingOptions);
}
x += unitsPerEm * gi.GlyphAdvance;

gi = gi.NextGlyph;
}

return path;
}

/// <summary>
/// Loads one glyph into the interpreter and returns its contour ranges, or null when the glyph is
/// missing or has no contours. Points are written into Zone1OriginalPoints at the glyph's own
/// indices, scaled by scaler.Scale. Phantom points and hinting are applied only when the glyph has
/// instructions. Callers must read the interpreter arrays before the next call overwrites them.
/// </summary>
internal static unsafe ContourRange[] FillGlyphPoints(FontTables fontTables, int glyphIndex, HintingInterpreter scaler)
{
GlyphLoader loader = fontTables.GlyfDrawData;
GlyphBase glyph = loader.Glyphs[glyphIndex];
if (glyph == null)
return null;
// Contours and point data are read only after EnsureLoaded.
glyph.EnsureLoaded();
ContourRange[] contours = glyph.Contours;
if (contours.Length == 0)
return null;
HorizontalMetricsTable hmtx = fontTables.HmtxData;
VerticalMetricsTable vmtx = fontTables.VmtxData;
int ascender = 0;
int descender = 0;
// Ascender and descender serve only as the phantom top and bottom when no vertical metrics exist.
// With a kern table the font's horizontal values are used, with the descender negated. Otherwise
// they come from the hhea table.
if (vmtx == null)
{
Font font = fontTables.Font;
if (font.HasKernTable)
{
ascender = font.HorizontalAscender;
descender = -font.HorizontalDescender;
}
else
{
ascender = fontTables.HheaData.Ascender;
descender = fontTables.HheaData.Descender;
}
}
// Four slots follow the glyph's own points. The phantom points below use exactly indices
// PointCount through PointCount+3, so the interpreter arrays must be at least this long.
int pointCount = glyph.PointCount + 4;
int flagCount = PixelOps.e(pointCount);
// fixed pins both arrays so the PixelOps routine can work on raw pointers while the garbage
// collector cannot move them.
fixed (uint* srcFlags = glyph.OnCurveBits, dstFlags = scaler.TouchFlags)
{
PixelOps.fx(srcFlags, dstFlags, flagCount);
}
PointF[] points = scaler.Zone1OriginalPoints;
float scale = scaler.Scale;
if (glyph is SimpleGlyph)
{
for (int j = 0; j < contours.Length; j++)
{
ContourRange contour = contours[j];
for (int end = contour.endPoint + 1, p = contour.startPoint; p < end; p++)
{
points[p] = new PointF(PixelOps.fi(glyph.GetX(p) * scale), PixelOps.fi(glyph.GetY(p) * scale));
}
}
}
else
{
// For composites, the composite's contour list is read in component order. contourOffset tracks
// where each component's contours begin within that list.
CompositeGlyph composite = glyph as CompositeGlyph;
if (composite != null)
{
List<CompositeGlyph.ComponentRecord> components = composite.Components;
int contourOffset = 0;
for (int k = 0; k < components.Count; k++)
{
CompositeGlyph.ComponentRecord component = components[k];
int componentIndex = component.GlyphIndex;
GlyphBase componentGlyph = loader.Glyphs[componentIndex];
if (componentGlyph != null)
{
int componentContours = componentGlyph.Contours.Length;
for (int j = 0; j < componentContours; j++)
{
// Point coordinates are still taken from the composite glyph itself; only the contour count comes
// from the component.
ContourRange contour = contours[j + contourOffset];
for (int end = contour.endPoint + 1, p = contour.startPoint; p < end; p++)
{
points[p] = new PointF(PixelOps.fi(glyph.GetX(p) * scale), PixelOps.fi(glyph.GetY(p) * scale));
}
}
// Components whose glyph entry is null are skipped and do not advance the offset.
contourOffset += componentContours;
}
}
}
}
// Without instructions the points stay as merely scaled, and no phantom points are written.
if (glyph.Instructions.Length != 0)
{
int phantom = glyph.PointCount;
// Left is the horizontal origin, so right is one advance further. Example: XMin 50, left side
// bearing 50, advance 600 gives left 0 and right 600, in font units before scaling.
int left = glyph.XMin - hmtx.GetLeftSideBearing(glyphIndex);
int right = left + hmtx.GetAdvanceWidth(glyphIndex);
int top, bottom;
// With vertical metrics, top is the glyph's vertical origin and bottom lies one advance height
// below it.
if (vmtx != null)
{
top = glyph.YMax + vmtx.GetTopSideBearing(glyphIndex);
bottom = top - vmtx.GetAdvanceHeight(glyphIndex);
}
else
{
top = ascender;
bottom = descender;
}
points[phantom] = new PointF(PixelOps.fi(scale * left), 0f);
points[phantom + 1] = new PointF(PixelOps.fi(scale * right), 0f);
points[phantom + 2] = new PointF(0f, PixelOps.fi(scale * top));
points[phantom + 3] = new PointF(0f, PixelOps.fi(scale * bottom));
// Runs the glyph program over the loaded points, so the figure methods afterwards read the
// interpreter's adjusted coordinates and flags.
scaler.ExecuteGlyph(glyph, 0, false, false);
}
return contours;
}

/// <summary>
/// Emits every contour of the current interpreter points as a closed figure, without offset or
/// scaling and with Y negated. Each figure starts at the first point if PixelOps.a holds for it,
/// else at the last point if it holds there, else at the midpoint of the two. The remaining points
/// become lines or quadratic curves.
/// </summary>
internal static void AddContourFigures(HintingInterpreter scaler, PathBuilder builder,
ContourRange[] contourOutline)
{
var points = scaler.Zone1OriginalPoints;

uint[] tags = scaler.TouchFlags;

for (int j = 0; j < contourOutline.Length; j++)
{
var contour = contourOutline[j];
int first = contour.startPoint;
int last = contour.endPoint;

float startX, startY;

// The start point is dropped from the loop so it is not drawn twice; EndFigure closes the figure
// back to it.
if (PixelOps.a(tags, first))
{
var pt = points[first];
startX = pt.X;
startY = -pt.Y;

first++;
}
else if (PixelOps.a(tags, last))
{
// When the start is taken from the last point, last is lowered so the loop stops before reaching
// it again.
var pt = points[last];
startX = pt.X;
startY = -pt.Y;
last--;
}
else
{
// both are off-curve: the first effective point is to the middle
var pt1 = points[first];
var pt2 = points[last];
startX = (pt1.X + pt2.X) * 0.5f;
startY = (pt1.Y + pt2.Y) * -0.5f;
}

// Example for the midpoint case: first (0,0) and last (10,20) start the figure at (5,-10).
builder.BeginFigure(startX, startY);
for (int i = first; i <= last; i++)
{
var pt0 = points[i];
float V0X = pt0.X;
float V0Y = -pt0.Y;

// A point where PixelOps.a holds becomes a straight line to it.
if (PixelOps.a(tags, i))
{
builder.AddLine(V0X, V0Y);
continue;
}

if (i < last)
{
var pt1 = points[i + 1];
float V1X = pt1.X;
float V1Y = -pt1.Y;

// If PixelOps.a holds for the next point, one curve spans both points and i++ skips the next
// point.
if (PixelOps.a(tags, i + 1))
{
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(V1X, V1Y));
i++;
}
else
{
// Two such points in a row end the curve at their midpoint, and the next point begins the
// following curve.
var newV = new PointF((V0X + V1X) / 2, (V0Y + V1Y) / 2);
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(newV.X, newV.Y));
}
}
else
{
// A trailing point curves back to the figure's start point.
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(startX, startY));
}
}
builder.EndFigure(true);
}

}

/// <summary>
/// Like AddContourFigures, but the offsets are scaled and then rounded half away from zero to whole
/// units, and every coordinate is divided by scale afterwards. The mapping is ((moveX + X)/scale,
/// (moveY - Y)/scale). A scale of zero would make the divisor infinite.
/// </summary>
internal static void AddScaledContourFigures(HintingInterpreter scaler, PathBuilder builder,
ContourRange[] contourOutline, float moveX, float moveY, float scale)
{
var points = scaler.Zone1OriginalPoints;

moveX *= scale;
// Rounding example: moveX 2.35 with scale 10 gives 23.5, which becomes 24, and -23.5 becomes -24.
moveX = (int)(moveX >= 0 ? moveX + 0.5f : moveX - 0.5f);
moveY *= scale;
moveY = (int)(moveY >= 0 ? moveY + 0.5f : moveY - 0.5f);

uint[] tags = scaler.TouchFlags;

// scale now holds the reciprocal. Example: moveX 24 and point X 50 with a scale of 10 give (24 +
// 50) * 0.1 = 7.4.
scale = 1 / scale;

float originX, originY;

for (int j = 0; j < contourOutline.Length; j++)
{
var contour = contourOutline[j];
var first = contour.startPoint;
var last = contour.endPoint;

if (PixelOps.a(tags, first))
{
var pt = points[first];
originX = moveX + pt.X;
originY = moveY - pt.Y;

first++;
}
else if (PixelOps.a(tags, last))
{
var pt = points[last];
originX = moveX + pt.X;
originY = moveY - pt.Y;

last--;
}
else
{
var pt1 = points[first];
var pt2 = points[last];
originX = moveX + (pt1.X + pt2.X) / 2;
originY = moveY - (pt1.Y + pt2.Y) / 2;
}

// The start is divided by scale like every other point, so the closing curve in the loop lands on
// the same coordinates.
originX *= scale;
originY *= scale;

builder.BeginFigure(originX, originY);

for (var i = first; i <= last; i++)
{
var pt0 = points[i];
float V0X = (moveX + pt0.X) * scale;
float V0Y = (moveY - pt0.Y) * scale;

if (PixelOps.a(tags, i))
{
builder.AddLine(V0X, V0Y);
continue;
}

if (i < last)
{
var pt1 = points[i + 1];
float V1X = (moveX + pt1.X) * scale;
float V1Y = (moveY - pt1.Y) * scale;

if (PixelOps.a(tags, i + 1))
{
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(V1X, V1Y));
i++;

}
else
{
var newV = new PointF((V0X + V1X) / 2, (V0Y + V1Y) / 2);

builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(newV.X, newV.Y));
}
}
else
{
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(originX, originY));
}
}
builder.EndFigure(true);
}
}

/// <summary>
/// Same rounding and division as AddScaledContourFigures, but points map to ((moveX - X)/scale,
/// (moveY + Y)/scale). Both coordinates are negated compared with that method, which turns the
/// outline a half-turn about the offset.
/// </summary>
internal static void AddMirroredXContourFigures(HintingInterpreter scaler, PathBuilder builder,
ContourRange[] contourOutline, float moveX, float moveY, float scale)
{
var points = scaler.Zone1OriginalPoints;

moveX *= scale;
moveX = (int)(moveX >= 0 ? moveX + 0.5f : moveX - 0.5f);
moveY *= scale;
moveY = (int)(moveY >= 0 ? moveY + 0.5f : moveY - 0.5f);

scale = 1 / scale;
var tags = scaler.TouchFlags;

for (int j = 0; j < contourOutline.Length; j++)
{
var contour = contourOutline[j];
int first = contour.startPoint;
int last = contour.endPoint;

float startX, startY;

if (PixelOps.a(tags, first))
{
var pt = points[first];
// The start point uses the same negated mapping as the loop, so the curve that closes the figure
// meets it exactly.
startX = moveX - pt.X;
startY = moveY + pt.Y;

first++;
}
else if (PixelOps.a(tags, last))
{
var pt = points[last];
startX = moveX - pt.X;
startY = moveY + pt.Y;

last--;
}
else
{
var pt1 = points[first];
var pt2 = points[last];
startX = moveX - (pt1.X + pt2.X) / 2;
startY = moveY + (pt1.Y + pt2.Y) / 2;
}

startX *= scale;
startY *= scale;
builder.BeginFigure(startX, startY);
for (int i = first; i <= last; i++)
{
var pt0 = points[i];
float V0X = (moveX - pt0.X) * scale;
float V0Y = (moveY + pt0.Y) * scale;

if (PixelOps.a(tags, i))
{
builder.AddLine(V0X, V0Y);
continue;
}

if (i < last)
{
var pt1 = points[i + 1];
float V1X = (moveX - pt1.X) * scale;
float V1Y = (moveY + pt1.Y) * scale;

if (PixelOps.a(tags, i + 1))
{
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(V1X, V1Y));
i++;
}
else
{
var newV = new PointF((V0X + V1X) / 2, (V0Y + V1Y) / 2);
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(newV.X, newV.Y));
}
}
else
{
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(startX, startY));
}
}
builder.EndFigure(true);
}
}


/// <summary>
/// Same structure, but the coordinates are swapped: the point's Y feeds x and its X feeds y, giving
/// ((moveX + Y)/scale, (moveY + X)/scale). Compared with the (X, -Y) layout of
/// AddScaledContourFigures, this is a quarter-turn.
/// </summary>
internal static void AddSwappedContourFigures(HintingInterpreter scaler, PathBuilder builder,
ContourRange[] contourOutline, float moveX, float moveY, float scale)
{
var points = scaler.Zone1OriginalPoints;

moveX *= scale;
moveX = (int)(moveX >= 0 ? moveX + 0.5f : moveX - 0.5f);
moveY *= scale;
moveY = (int)(moveY >= 0 ? moveY + 0.5f : moveY - 0.5f);

scale = 1 / scale;
var tags = scaler.TouchFlags;

for (int j = 0; j < contourOutline.Length; j++)
{
var contour = contourOutline[j];
int first = contour.startPoint;
int last = contour.endPoint;

float startX, startY;

if (PixelOps.a(tags, first))
{
var pt = points[first];
// Both the start point and the midpoint average below use the swapped axes, so they match the
// points produced in the loop.
startX = moveX + pt.Y;
startY = moveY + pt.X;

first++;
}
else if (PixelOps.a(tags, last))
{
var pt = points[last];
startX = moveX + pt.Y;
startY = moveY + pt.X;

last--;
}
else
{
var pt1 = points[first];
var pt2 = points[last];
startX = moveX + (pt1.Y + pt2.Y) / 2;
startY = moveY + (pt1.X + pt2.X) / 2;
}

startX *= scale;
startY *= scale;
builder.BeginFigure(startX, startY);
for (int i = first; i <= last; i++)
{
var pt0 = points[i];
float V0X = (moveX + pt0.Y) * scale;
float V0Y = (moveY + pt0.X) * scale;

if (PixelOps.a(tags, i))
{
builder.AddLine(V0X, V0Y);
continue;
}

if (i < last)
{
var pt1 = points[i + 1];
float V1X = (moveX + pt1.Y) * scale;
float V1Y = (moveY + pt1.X) * scale;

if (PixelOps.a(tags, i + 1))
{
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(V1X, V1Y));
i++;
}
else
{
var newV = new PointF((V0X + V1X) / 2, (V0Y + V1Y) / 2);
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(newV.X, newV.Y));
}
}
else
{
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(startX, startY));
}
}
builder.EndFigure(true);
}
}

/// <summary>
/// Swapped and negated: points map to ((moveX - Y)/scale, (moveY - X)/scale). This is the
/// quarter-turn opposite to AddSwappedContourFigures.
/// </summary>
internal static void AddRotatedContourFigures(HintingInterpreter scaler, PathBuilder builder,
ContourRange[] contourOutline, float moveX, float moveY, float scale)
{
var points = scaler.Zone1OriginalPoints;

moveX *= scale;
moveX = (int)(moveX >= 0 ? moveX + 0.5f : moveX - 0.5f);
moveY *= scale;
moveY = (int)(moveY >= 0 ? moveY + 0.5f : moveY - 0.5f);

scale = 1 / scale;
var tags = scaler.TouchFlags;

for (int j = 0; j < contourOutline.Length; j++)
{
var contour = contourOutline[j];
int first = contour.startPoint;
int last = contour.endPoint;

float startX, startY;

if (PixelOps.a(tags, first))
{
var pt = points[first];
// The start point is negated in the same way as the loop's points.
startX = moveX - pt.Y;
startY = moveY - pt.X;

first++;
}
else if (PixelOps.a(tags, last))
{
var pt = points[last];
startX = moveX - pt.Y;
startY = moveY - pt.X;

last--;
}
else
{
var pt1 = points[first];
var pt2 = points[last];
startX = moveX - (pt1.Y + pt2.Y) / 2;
startY = moveY - (pt1.X + pt2.X) / 2;
}

startX *= scale;
startY *= scale;
builder.BeginFigure(startX, startY);
for (int i = first; i <= last; i++)
{
var pt0 = points[i];
float V0X = (moveX - pt0.Y) * scale;
float V0Y = (moveY - pt0.X) * scale;

if (PixelOps.a(tags, i))
{
builder.AddLine(V0X, V0Y);
continue;
}

if (i < last)
{
var pt1 = points[i + 1];
float V1X = (moveX - pt1.Y) * scale;
float V1Y = (moveY - pt1.X) * scale;

if (PixelOps.a(tags, i + 1))
{
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(V1X, V1Y));
i++;
}
else
{
var newV = new PointF((V0X + V1X) / 2, (V0Y + V1Y) / 2);
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(newV.X, newV.Y));
}
}
else
{
builder.AddQuadraticBezier(new PointF(V0X, V0Y), new PointF(startX, startY));
}
}
builder.EndFigure(true);
}
}
/// <summary>
/// Unhinted horizontal layout taken straight from the glyph data. The pen starts at x 0, grows by
/// each scaled advance for left-to-right runs, and shrinks for right-to-left runs. The baseline
/// sits at minus the scaled YPlacement.
/// </summary>
private static PathBuilder BuildUnhintedRunPath(GlyphRun run, FontTables fontTables, float scale)
{
int n = run.GlyphCount;
PathBuilder path = new PathBuilder(n * 2, false);
GlyphLoader glyphs = fontTables.GlyfDrawData;
// Loads the glyph-drawing table on first use, so a run can be built from fonts whose tables are
// not yet loaded.
if (glyphs == null)
{
fontTables.LoadTables(TableTag.GlyfDraw);
glyphs = fontTables.GlyfDrawData;
}

GlyphInfo gi = run.FirstGlyph;
float x = 0;
bool rtl = run.RightToLeft;

for (int i = 0; i < n; i++)
{
// Right-to-left cells are also moved back by the scaled RunIndex, and the x placement is negated
// before it is added.
float cellX = x;
float gpX = scale * gi.XPlacement;
if (!rtl)
{
x += scale * gi.GlyphAdvance;
}
else
{
x -= scale * gi.GlyphAdvance;
cellX -= scale * gi.RunIndex;
gpX = -gpX;
}
var outline = glyphs.Glyphs[(int)gi.GlyphIndex];
if (outline != null)
{
// Glyph entries that are null are skipped, but the pen has already advanced.
AddGlyphOutline(outline, path, scale, cellX + gpX, -scale * gi.YPlacement);
}
gi = gi.NextGlyph;
}
return path;


}

/// <summary>
/// Unhinted vertical layout. The pen starts at y 0 and grows by each scaled advance. Glyph origins
/// use diff and moveRight as in AppendHintedRunPath, with offsets that are not rounded.
/// </summary>
private static PathBuilder BuildRunPathWithVerticalMetrics(GlyphRun run, FontTables fontTables, float scale)
{
int n = run.GlyphCount;
PathBuilder path = new PathBuilder(n * 2, false);
GlyphLoader glyphs = fontTables.GlyfDrawData;
var vmtx = fontTables.VmtxData;
// If glyph data is missing, both tables are loaded together. Otherwise vmtx alone is loaded, and
// only when the font has a vhea table; without one, diff stays the typo ascender.
if (glyphs == null)
{
fontTables.LoadTables(TableTag.GlyfDraw, TableTag.vmtx);
glyphs = fontTables.GlyfDrawData;
vmtx = fontTables.VmtxData;
}
else if (vmtx == null && fontTables.Font.HasVheaTable)
{
fontTables.LoadTables(TableTag.vmtx);
vmtx = fontTables.VmtxData;
}

GlyphInfo gi = run.FirstGlyph;
int moveRight = 0;
int diff = fontTables.Font.TypoAscenderValue;
float y = 0;
for (int i = 0; i < n; i++)
{
// Here the emulated-upright shift is set before the null check, so even glyphs without an outline
// update moveRight.
if ((gi.Flags & GlyphFlags.EmulatedUpright) != 0)
moveRight = -gi.ClusterIndex / 2;
int renrevo = gi.GlyphIndex;
var outline = glyphs.Glyphs[renrevo];
if (outline != null)
{
if (vmtx != null)
{
diff = vmtx.GetTopSideBearing(renrevo) + outline.YMax;
}
// The y offset adds the pen position after scaling, so YPlacement and diff are scaled but y is
// used as is.
AddGlyphOutline(outline, path, scale, (gi.XPlacement + moveRight) * scale, (gi.YPlacement + diff) * scale + y);
}
y += scale * gi.GlyphAdvance;
gi = gi.NextGlyph;
}

return path;
}
/// <summary>
/// Adds each contour of a glyph's own, unhinted outline as a closed figure, mapped to (x + X*scale,
/// y - Y*scale), with the glyph's OnCurveBits read through PixelOps.a. The start-point choice and
/// the line or curve rules match AddContourFigures.
/// </summary>
internal static void AddGlyphOutline(GlyphBase glyphData, PathBuilder builder, float scale, float x, float y)
{
glyphData.EnsureLoaded();
ContourRange[] contours = glyphData.Contours;
uint[] ptag = glyphData.OnCurveBits;
for (int h = 0; h < contours.Length; h++)
{
ContourRange contour = contours[h];
int s = contour.startPoint;
int e = contour.endPoint;
float sX, sY;
// As in the hinted methods, the chosen start point is removed from the loop range, and EndFigure
// closes the figure back to it.
if (PixelOps.a(ptag, s))
{
sX = x + glyphData.GetX(s) * scale;
sY = y - glyphData.GetY(s) * scale;
s++;
}
else if (PixelOps.a(ptag, e))
{
sX = x + glyphData.GetX(e) * scale;
sY = y - glyphData.GetY(e) * scale;
e--;
}
else
{
// Midpoint start example: point X values 10 and 30 with scale 0.5 give x + 10.
sX = x + (glyphData.GetX(s) + glyphData.GetX(e)) * scale / 2;
sY = y - (glyphData.GetY(s) + glyphData.GetY(e)) * scale / 2;
}
builder.BeginFigure(sX, sY);
for (int j = s; j <= e; j++)
{
// Each point is scaled on the spot, so no interpreter state is needed or changed.
float x0 = x + glyphData.GetX(j) * scale;
float y0 = y - glyphData.GetY(j) * scale;
if (PixelOps.a(ptag, j))
builder.AddLine(x0, y0);
else if (j < e)
{
float x1 = x + glyphData.GetX(j + 1) * scale;
float y1 = y - glyphData.GetY(j + 1) * scale;
if (PixelOps.a(ptag, j + 1))
{
builder.AddQuadraticBezier(new PointF(x0, y0), new PointF(x1, y1));
j++;
}
else
builder.AddQuadraticBezier(new PointF(x0, y0), new PointF((x0 + x1) / 2, (y0 + y1) / 2));
}
else
builder.AddQuadraticBezier(new PointF(x0, y0), new PointF(sX, sY));
}
// Closing the figure supplies the final segment back to the start point.
builder.EndFigure(true);
}
}
}
}
