/*
 * Owner-draws ribbon gallery items and builds and maintains the Page Layout ribbon's margin and
 * theme galleries for a spreadsheet control. DrawItemFrame paints the hover, selected or checked
 * background, DrawItemContent draws the icon and title on top of it and returns the rectangle left
 * for text, and DrawPageMarginsPreview uses that rectangle to list the six margin values. The
 * custom color and font schemes are kept in sorted arrays whose order matches the leading "Custom"
 * items of the Colors and Fonts galleries, so every insert, move or removal updates the array and
 * the gallery at the same index.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;

public partial class RibbonBar : System.Windows.Forms.Control, C1.Win.Ribbon.IC1RibbonHolder
{

/// <summary>
/// Paints the background of an owner-drawn item. A selected item, or a gallery item that is
/// selected or InComponentTab, gets FillColor. A button gets grey when checked and white otherwise,
/// and HotLightFill when hot. Any other hot item gets HotLightFill, and anything else returns
/// without drawing. When b is true, the fill is drawn only as a band around a white interior and a
/// one-pixel-per-96-DPI pen outlines the item. Otherwise the whole bounds are filled.
/// </summary>
private void DrawItemFrame(C1.Win.Ribbon.DrawItemEventArgs a, bool b)
{
Graphics g = a.Graphics;
RibbonItem2 bk = a.Item;
RibbonItem ri = (RibbonItem)bk.Tag;
float fs;

Color cl;

Pen pn;

// Flag test, so Selected also matches when it is combined with other state bits.
if ((a.State & System.Windows.Forms.DrawItemState.Selected) != 0 || ri is RibbonGalleryItem rgi && (rgi.Selected || rgi.InComponentTab))
  {
  
fs = g.DpiX / 96f;

cl = Color.FromArgb(FillColor);

pn = b ? new Pen(Color.FromArgb(AccentColorArgb), fs) : null;
 }
  else if (ri is RibbonButton rb)
  {
  
int cl2 = unchecked((int)(0xFFB3B0AD));
  int cl3 = HotLightFill;
  if (rb.IsChecked)
  {
  
cl = Color.FromArgb(cl2);
 }
  else
  {
  
cl = Color.FromArgb(unchecked((int)(0xFFFFFFFF)));
 }
  // Equality, not a flag test: only a state of exactly HotLight overrides the checked or unchecked
  // colour.
  if (a.State == System.Windows.Forms.DrawItemState.HotLight)
  {
  
cl = Color.FromArgb(cl3);
 }
  
fs = g.DpiX / 96f;

pn = b ? new Pen(Color.FromArgb(HotBorderColor), fs) : null;
 }
  else if (a.State == System.Windows.Forms.DrawItemState.HotLight)
  {
  
fs = g.DpiX / 96f;

cl = Color.FromArgb(HotLightFill);

pn = b ? new Pen(Color.FromArgb(HotBorderColor), fs) : null;
 }
  else
  {
  
return;
 }
  
Rectangle bd = a.Bounds;
// The band is 3 px at 96 DPI. At 144 DPI fs is 1.5, so 4.5 rounds away from zero to 5.
int bw = (int)Math.Round(3f * fs, MidpointRounding.AwayFromZero);
int iy = bd.Y + bw;
int ih = bd.Height - bw * 2;
int ix = bd.X + bw;
int iw = bd.Width - bw * 2;
SolidBrush br = new SolidBrush(cl);

 // pn is non-null only when b is true, and it is used and disposed only in this branch.
 if (b)
  {
  
g.FillRectangle(br, new Rectangle(bd.X, bd.Y, bd.Width, bw));
g.FillRectangle(br, new Rectangle(bd.X, iy, bw, ih));
g.FillRectangle(br, new Rectangle(bd.Right - bw, iy, bw, ih));
g.FillRectangle(br, new Rectangle(bd.X, bd.Bottom - bw, bd.Width, bw));
g.FillRectangle(Brushes.White, new Rectangle(ix, iy, iw, ih));

Rectangle fr = bd;
// Shrinks the outline by half the pen width so the stroke, which is centred on the rectangle edge,
// stays inside the bounds.
int dw = -(int)Math.Round(pn.Width / 2f, MidpointRounding.AwayFromZero);
fr.Inflate(dw, dw);
g.DrawRectangle(pn, fr);
pn.Dispose();
 }
  else
  {
  
g.FillRectangle(br, bd);
 }
  
br.Dispose();
 }


/// <summary>
/// Draws the item background without a border, then an icon b logical pixels square placed c pixels
/// from the left, then the item's text, and returns the area to the right of the icon. e draws bold
/// text at the top-left, and d then moves the returned rectangle below that line. Otherwise the
/// text is non-bold and vertically centred. g inflates the text area vertically, so the default -5
/// shrinks it. Items that are neither gallery items nor buttons return before any text is drawn.
/// </summary>
private Rectangle DrawItemContent(C1.Win.Ribbon.DrawItemEventArgs a, int b, int c, bool d, bool e, global::System.Drawing.Font f = null, int g = -5)
{
Graphics gr = a.Graphics;
C1.Win.Ribbon.ImageRibbonItem ic = (C1.Win.Ribbon.ImageRibbonItem)a.Item;

DrawItemFrame(a, false);

Rectangle r = a.Bounds;

float scl = gr.DpiX / 96f;
// Example: b = 32 at 120 DPI gives scl 1.25 and s = 40, the pixel size asked of GetBestIcon.
int s = (int)Math.Round(b * scl, MidpointRounding.AwayFromZero);

C1.Framework.C1BitmapIcon icn = (C1.Framework.C1BitmapIcon)GetBestIcon(ic.IconSet, s);
 if (icn != null)
  {
  
float sz = b * scl;

RectangleF rf = new RectangleF(r.X + c * scl, r.Y + (r.Height - sz) / 2, sz, sz);
 // A selected item gets a white square behind the icon, covering the frame fill.
 if ((a.State & System.Windows.Forms.DrawItemState.Selected) != 0)
  {
  
gr.FillRectangle(Brushes.White, rf);
 }
  
// Centres the s-pixel bitmap inside the unrounded sz square so rounding does not skew it.
rf = new RectangleF(rf.X + (rf.Width - s) / 2, rf.Y + (rf.Height - s) / 2, s, s);

gr.DrawImage(icn.Source, rf);
 }
  
// Text starts after the icon plus c on both sides. Example: b = 32 and c = 4 at scl 1.25 gives
// round(50) = 50 px.
int w = (int)Math.Round((b + c * 2) * scl, MidpointRounding.AwayFromZero);
r.X += w;
r.Width -= w;

r.Inflate(0, (int)Math.Round(g * scl, MidpointRounding.AwayFromZero));

string t;

 if (ic is GalleryItemModel gi)
  {
  
t = gi.Text;
 }
  else if (ic is ButtonControl bc)
  {
  
t = bc.Text;
 }
  else
  {
  
return r;
 }

Font fn = a.Font;
 if (e)
  {
  
// Only fonts created here are disposed below. The caller's f and the event's font are left alone.
Font bfn = f ?? (fn.Bold ? fn : new Font(fn, fn.Style | FontStyle.Bold));
System.Windows.Forms.TextRenderer.DrawText(gr, t, bfn, r.Location, a.ForeColor, System.Windows.Forms.TextFormatFlags.PreserveGraphicsClipping);
 if (d)
  {
  
Size sz = System.Windows.Forms.TextRenderer.MeasureText(gr, t, bfn);
r.Y += sz.Height;
r.Height -= sz.Height;
 }
  if ((object)bfn != fn && (object)bfn != f)
  {
  
bfn.Dispose();
 }
 }
  else
  {
  
Font fn2 = f ?? (fn.Bold ? new Font(fn, fn.Style & ~FontStyle.Bold) : fn);
System.Windows.Forms.TextRenderer.DrawText(gr, t, fn2, r, a.ForeColor, System.Windows.Forms.TextFormatFlags.VerticalCenter);
 if ((object)fn2 != fn && (object)fn2 != f)
  {
  
fn2.Dispose();
 }
 }
  
return r;
}


private void DrawPageMarginsPreview(object sender, C1.Win.Ribbon.DrawItemEventArgs a)
{
// Reuses DrawItemContent for icon and bold title. d is false, so r still starts at the title line,
// and the first margin row is offset by one line height below.
Rectangle r = DrawItemContent(a, 56, BandedRowsActionId, false, true, null, -5);

Graphics g = a.Graphics;
Font fn = a.Font;
RibbonResourceManager tx = CreateRibbonResources();
string[] n = new string[]
 {
 tx.GetString("PageLayout.PageSetup.Margins.Top"), 
tx.GetString("PageLayout.PageSetup.Margins.Left"), 
tx.GetString("PageLayout.PageSetup.Margins.Header"), 
tx.GetString("PageLayout.PageSetup.Margins.Bottom"), 
tx.GetString("PageLayout.PageSetup.Margins.Right"), 
tx.GetString("PageLayout.PageSetup.Margins.Footer"), 
 };
 int ox, ow, oh;

// Label column widths and line height are measured once and cached in the wrapped gallery's
// TagData as (left label width, right label width, line height + 1), so later items reuse them.
RibbonGallery rg = (RibbonGallery)((RibbonGallery2)sender).Tag;
 if (rg.TagData != null)
  {
  
Tuple<int, int, int> tu = (Tuple<int, int, int>)rg.TagData;
ox = tu.Item1;
ow = tu.Item2;
oh = tu.Item3;
 }
  else
  {
  
// The three labels of each column are measured as one newline-joined string: the width is the
// widest label, and a third of the height is one line.
StringBuilder sb = GrapeCity.StringBuilderCache.Acquire(BuilderCapacity);

sb.Append(n[0]);
sb.Append('\n');
sb.Append(n[1]);
sb.Append('\n');
sb.Append(n[2]);

Size sz = System.Windows.Forms.TextRenderer.MeasureText(g, sb.ToString(), fn);

ox = sz.Width;

oh = sz.Height / 3;

sb.Clear();
sb.Append(n[3]);
sb.Append('\n');
sb.Append(n[4]);
sb.Append('\n');
sb.Append(n[5]);

sz = System.Windows.Forms.TextRenderer.MeasureText(g, GrapeCity.StringBuilderCache.GetStringAndRelease(sb), fn);

ow = sz.Width;


rg.TagData = new Tuple<int, int, int>(ox, ow, oh + 1);
 }
  
GalleryItemModel i = (GalleryItemModel)a.Item;
PrintMargin pm;

// Items Normal, Wide and Narrow show the fixed presets, Custom the active sheet's margins, and any
// other name the last custom setting or, when there is none, a new PrintMargin.
switch (i.Name)
  {
  case "Normal":
  pm = MarginsNormal;
  break;
  case "Wide":
  pm = MarginsWide;
  break;
  case "Narrow":
  pm = MarginsNarrow;
  break;
  case "Custom":
  pm = spreadControl.ActiveSheet.PrintInfo.Margin;
  break;
  default:
  pm = spreadControl.LastPrintMarginCustomSetting ?? new PrintMargin();
  break;
  }
  
// Margins are stored in hundredths, so a Top of 75 prints as 0.75".
double[] db = new double[]
 {
 pm.Top / 100.0, pm.Left / 100.0, pm.Header / 100.0, pm.Bottom / 100.0, pm.Right / 100.0, pm.Footer / 100.0, 
 };
 Color cl = a.ForeColor;

Point pt1 = r.Location,
      pt2;
pt1.Y += oh;
// Top, Left and Header are drawn in the left half, and Bottom, Right and Footer start at the
// middle of r, each value after its column's cached label width.
pt2 = new Point(pt1.X + r.Width / 2, pt1.Y);

 for (byte ix = 0; ix < 3; ix++)
  {
  
System.Windows.Forms.TextRenderer.DrawText(g, n[ix], fn, pt1, cl);

 System.Windows.Forms.TextRenderer.DrawText(g, db[ix].ToString("0.##") + "\"", fn, new Point(pt1.X + ox, pt1.Y), cl);

 System.Windows.Forms.TextRenderer.DrawText(g, n[ix + 3], fn, pt2, cl);

 System.Windows.Forms.TextRenderer.DrawText(g, db[ix + 3].ToString("0.##") + "\"", fn, new Point(pt2.X + ow, pt1.Y), cl);

pt1.Y += oh;
pt2.Y += oh;
 }
 }


/// <summary>
/// Syncs the margin gallery's selection with the active sheet before it opens, with IsUpdatingState
/// held true for the whole update and cleared on both exit paths. Index 0 is the last custom
/// setting, 1 to 3 are Normal, Wide and Narrow, and 4 is a "Custom" item that exists only while the
/// margins match none of these.
/// </summary>
private void OnMarginGalleryDropDown(object sender, EventArgs a)
{
RibbonGallery2 rg = sender as RibbonGallery2;
IsUpdatingState = true;
PrintMargin pm = spreadControl.ActiveSheet.PrintInfo.Margin;
 if (MarginsNormal.Equals(pm))
  {
  
rg.SelectedIndex = 1;
 }
  else if (MarginsWide.Equals(pm))
  {
  
rg.SelectedIndex = 2;
 }
  else if (MarginsNarrow.Equals(pm))
  {
  
rg.SelectedIndex = 3;
 }
  else
  {
  
PrintMargin pm2 = this.spreadControl.LastPrintMarginCustomSetting;

 // With no saved custom setting, all-zero margins count as matching item 0.
 if (pm2 != null && pm2.Equals(pm) || (pm2 == null && pm.Top == 0 && pm.Left == 0 && pm.Bottom == 0 && pm.Right == 0 && pm.Header == 0 && pm.Footer == 0))
  {
  
rg.SelectedIndex = 0;
 }
  else
  {
  
 // The new item is added through the wrapped RibbonGallery in Tag while the count is read from the
 // native gallery. A fifth item is added only once, so repeated drop-downs reuse it.
 if (rg.Items.Count < 5)
  {
  
RibbonGalleryItem rgi = new RibbonGalleryItem("Custom");

rgi.CommandName = "Margin";
rgi.CommandParameter = -1;
rgi.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.LastCustomMargins);
rgi.Text = CreateRibbonResources().GetString("PageLayout.PageSetup.Margins.Custom.Text", CultureInfo.CurrentCulture);

((RibbonGallery)rg.Tag).Items.Add(rgi);
 }
  
rg.SelectedIndex = 4;
IsUpdatingState = false;
return;
 }
 }
  
 // When the margins match a preset or item 0, a leftover Custom item is removed so index 4 does
 // not linger.
 if (rg.Items.Count == 5)
  {
  
rg.Items.RemoveAt(4);
 }
  
IsUpdatingState = false;
}


private void OpenPageSetup(object s, EventArgs a)
{
// Opens the page setup command with the default tab value.
ExecuteCommand(BuiltInCommands.PageSetup, default(FarPoint.Win.Spread.PageSetup.PageSetupTab));
}



/// <summary>
/// Rebuilds the icons of the theme, color and font galleries. The theme gallery uses the full small
/// icon size, while the other two use half of it, e.g. 32 becomes 16. A null gallery is skipped.
/// </summary>
private void SetThemeIcons(RibbonGallery a, RibbonGallery b, RibbonGallery c)
{
int bsz = RibbonIconItem.SmallIconSize;
int sz = bsz >> 1;

 if (a != null)
  {
  
Bitmap bmg = CreateBitmapFromDrawing(bsz, bsz, null, DrawFontPreviewBackground);
a.IconSet.Clear();
a.IconSet.Add(new Icon(new C1.Framework.C1BitmapIcon((string)null, new Size(bsz, bsz), Color.Empty, bmg)));
 }
  
 if (b != null)
  {
  
Bitmap bmg = CreateColorSwatch(sz);
b.IconSet.Clear();
b.IconSet.Add(new Icon(new C1.Framework.C1BitmapIcon((string)null, new Size(sz, sz), Color.Empty, bmg)));
 }
  
 if (c != null)
  {
  
Bitmap bmg = CreateBitmapFromDrawing(sz, sz, null, DrawFontSample);
c.IconSet.Clear();
c.IconSet.Add(new Icon(new C1.Framework.C1BitmapIcon((string)null, new Size(sz, sz), Color.Empty, bmg)));
 }
  }


private void AddThemeGroup(RibbonTab rt, RibbonResourceManager lm)
{
 // The Themes group is built only when CanMergeCells is true.
 if (CanMergeCells)
  {
  
RibbonGroup gr = new RibbonGroup("Themes");

RibbonGallery rg_themes = new RibbonGallery("Themes");

rg_themes.CommandName = "Theme";

rg_themes.UseOriginSizeAsKey = false;
rg_themes.VisibleItems = 4;
rg_themes.Expanded = false;
rg_themes.NativeGallery.OwnerDraw = true;
rg_themes.NativeGallery.DrawItem += DrawThemeItem;

rg_themes.UseOriginSizeAsKey = false;
rg_themes.ItemSize = new Size(78, 72);

RibbonGalleryItemCollection items = rg_themes.Items;

string gp;

// In each gallery, custom entries are added before built-ins under their own group heading. This
// keeps custom array index i equal to gallery item index i, which the insert, move and remove
// methods rely on. TagData carries the theme or scheme object that the draw handlers and commands
// read.
GrapeCity.Core.Theme[] ctm = CustomThemes;

 if (ctm != null)
  {
  
gp = lm.GetString("PageLayout.Themes.Themes.Custom");

 foreach (GrapeCity.Core.Theme t in ctm)
 {

RibbonGalleryItem cm = new RibbonGalleryItem();



// Only custom items get a context-menu handler; built-in items get none.
cm.OwnerBar.ShowContextMenu += ShowFontSchemeMenu;

cm.ToolTip = t.Name;
cm.GroupName = gp;

cm.TagData = t;

items.Add(cm);
 }
 }
  
WorkbookSet ws = (WorkbookSet)spreadControl.AsWorkbook().WorkbookSet;
gp = lm.GetString("PageLayout.Themes.Themes.BuiltInThemes");

 foreach (GrapeCity.Core.Theme t in ws.BuiltInThemes)
  {
  
RibbonGalleryItem cm = new RibbonGalleryItem();

cm.ToolTip = t.Name;
cm.GroupName = gp;

cm.TagData = t;

items.Add(cm);
 }
  
RibbonButton br_th = new RibbonButton("Browse");

br_th.CommandName = "BrowseTheme";

rg_themes.MenuItems.Add(br_th);

RibbonGallery rg_cls = new RibbonGallery("Colors");

rg_cls.CommandName = "ThemeColors";
rg_cls.Expanded = false;
rg_cls.NativeGallery.OwnerDraw = true;
rg_cls.NativeGallery.DrawItem += DrawColorSchemeItem;
rg_cls.VisibleItems = 1;
rg_cls.ShowImage = false;

items = rg_cls.Items;

GrapeCity.Core.ThemeColorScheme[] ccs = CustomColorSchemes;

 if (ccs != null)
  {
  
gp = lm.GetString("PageLayout.Themes.Themes.Custom");

 foreach (GrapeCity.Core.ThemeColorScheme cm in ccs)
  {
  
RibbonGalleryItem rgi = new RibbonGalleryItem();

rgi.OwnerBar.ShowContextMenu += ShowFontSchemeMenu;

rgi.GroupName = gp;

rgi.TagData = cm;

items.Add(rgi);
 }
 }
  
gp = lm.GetString("PageLayout.Themes.Themes.BuiltInColorSchemes");

 foreach (GrapeCity.Core.ThemeColorScheme cm in ws.BuiltInThemeColorSchemes)
  {
  
RibbonGalleryItem rgi = new RibbonGalleryItem();

rgi.GroupName = gp;

rgi.TagData = cm;

items.Add(rgi);
 }
  
// Measured after all items are added, because MeasureColorGalleryWidth reads every item's TagData.
rg_cls.ItemSize = new Size(MeasureColorGalleryWidth(rg_cls), 24);

RibbonButton br_th2 = new RibbonButton("CustomizeColors");

br_th2.CommandName = "CustomizeThemeColors";

rg_cls.MenuItems.Add(br_th2);

RibbonGallery rg_fs = new RibbonGallery("Fonts");

rg_fs.CommandName = "ThemeFonts";
rg_fs.Expanded = false;
rg_fs.NativeGallery.OwnerDraw = true;
rg_fs.NativeGallery.DrawItem += DrawFontSchemeItem;
rg_fs.VisibleItems = 1;
rg_fs.ShowImage = false;

rg_fs.ItemSize = new Size(218, AreaChartCode);

items = rg_fs.Items;

GrapeCity.Core.ThemeFontScheme[] cfs = CustomFontSchemes;

 if (cfs != null)
  {
  
gp = lm.GetString("PageLayout.Themes.Themes.Custom");

 foreach (GrapeCity.Core.ThemeFontScheme cm in cfs)
  {
  
RibbonGalleryItem rgi = new RibbonGalleryItem();

rgi.OwnerBar.ShowContextMenu += ShowFontSchemeMenu;

rgi.ToolTip = cm.Name;
rgi.GroupName = gp;

rgi.TagData = cm;

items.Add(rgi);
 }
 }
  
gp = lm.GetString("PageLayout.Themes.Themes.BuiltInFontSchemes");

 foreach (GrapeCity.Core.ThemeFontScheme cm in ws.BuiltInFontSchemes)
  {
  
RibbonGalleryItem rgi = new RibbonGalleryItem();

rgi.ToolTip = cm.Name;
rgi.GroupName = gp;

rgi.TagData = cm;

items.Add(rgi);
 }
  
RibbonButton rb = new RibbonButton("CustomizeFonts");

rb.CommandName = "CustomizeThemeFonts";

rg_fs.MenuItems.Add(rb);

RibbonItemCollection ric = gr.Items;

ric.Add(rg_themes);
ric.Add(rg_cls);
ric.Add(rg_fs);

rt.Groups.Add(gr);

// Icons are set last, once all three galleries exist.
SetThemeIcons(rg_themes, rg_cls, rg_fs);
 }
  }


/// <summary>
/// Returns a fixed 136 px plus the widest color scheme name. Every item's TagData must be a
/// ThemeColorScheme, or the cast throws.
/// </summary>
private int MeasureColorGalleryWidth(RibbonGallery a)
{
RibbonGalleryItemCollection items = a.Items;

Font srcFont = ribbonHost.RibbonStyle.FontSet[C1.Win.Ribbon.StyleFont.Text].SpecificFont;

Graphics g = CreateGraphics();
// Divides the point size by the DPI ratio, e.g. 12 pt at 144 DPI becomes 8 pt. This cancels the
// DPI scaling that TextRenderer would otherwise apply twice.
Font fn = new Font(srcFont.Name, srcFont.Size / g.DpiX * 96, GraphicsUnit.Point);
g.Dispose();

StringBuilder sb = GrapeCity.StringBuilderCache.Acquire(HotLightState);

 for (int ix = 0, cnt = items.Count; ix < cnt; ix++)
 {
RibbonGalleryItem rgi = items[ix];
sb.AppendLine(((GrapeCity.Core.ThemeColorScheme)rgi.TagData).Name);
 }
  
int wt = System.Windows.Forms.TextRenderer.MeasureText(GrapeCity.StringBuilderCache.GetStringAndRelease(sb), fn).Width;
fn.Dispose();

return 136 + wt;
}


/// <summary>
/// After the dialog is confirmed, inserts the new scheme into the sorted custom array and the
/// Colors gallery at the same position, selects it, and applies it through the undo manager. The
/// return value is that command's success. A cancelled dialog returns false and changes nothing.
/// </summary>
private bool CreateColorScheme(BuiltInCommands a, object r)
{
ThemeColorsDialog f = new ThemeColorsDialog(spreadControl, null);

 if (f.ShowDialog(spreadControl.TopLevelControl) == DialogResult.OK)
  {
  
 // The first custom scheme needs no uniqueness check or position search.
 if (CustomColorSchemes == null)
  {
  
CustomColorSchemes = new GrapeCity.Core.ThemeColorScheme[] { f.ColorScheme };
GalleryItemModel ri = InsertCustomColorItem(f.ColorScheme, 0);
 if ((object)ri != null)
  {
  
ri.Selected = true;
 }
 }
  else
  {
  
int pos;

f.ColorScheme.Name = GetUniqueSchemeName(f.ColorScheme.Name, out pos);

int q = CustomColorSchemes.Length;
GrapeCity.Core.ThemeColorScheme[] sch = new GrapeCity.Core.ThemeColorScheme[q + 1];

 if (pos == 0)
  {
  
sch[0] = f.ColorScheme;

System.Array.Copy(CustomColorSchemes, 0, sch, 1, q);
 }
 else if (pos == CustomColorSchemes.Length)
  {
  
CustomColorSchemes.CopyTo(sch, 0);

sch[q] = f.ColorScheme;

// pos already equals q here. This branch only differs in copying the whole array at once.
pos = q;
 }
 else
  {
  
System.Array.Copy(CustomColorSchemes, 0, sch, 0, pos);

sch[pos] = f.ColorScheme;

System.Array.Copy(CustomColorSchemes, pos, sch, pos + 1, q - pos);
 }
  
CustomColorSchemes = sch;

GalleryItemModel ri = InsertCustomColorItem(f.ColorScheme, pos);

 if (ri != null)
  {
  
ri.Selected = true;
 }
 }
  
GrapeCity.Spreadsheet.Commands.ThemeCommand cmd = GrapeCity.Spreadsheet.Commands.ThemeCommand.ChangeThemeColors(Workbook, f.ColorScheme);

return this.spreadControl.UndoManager.Execute(cmd).Success;
 }
  
return false;
}


private GalleryItemModel InsertCustomColorItem(GrapeCity.Core.ThemeColorScheme a, int b)
{
RibbonGallery2 rg = GetRibbonItem<RibbonGallery2>(RibbonTabType.PageLayout, "Themes", "Colors");

 if (rg == null)
  {
  
return null;
 }
  
string gp = CreateRibbonResources().GetString("PageLayout.Themes.Themes.Custom");

RibbonGalleryItem cm = new RibbonGalleryItem();

cm.OwnerBar.ShowContextMenu += ShowFontSchemeMenu;
cm.GroupName = gp;

cm.TagData = a;

rg.Items.Insert(b, cm.NativeItem);

return rg.Items[b];
}


/// <summary>
/// Returns the name unchanged together with its sorted insertion index b, or, for an exact
/// case-sensitive match, defers to MakeUniqueSchemeName for both. b is one past the last entry that
/// sorts before a, ignoring case. Example: with Alpha, Delta and Gamma, "Beta" gives b = 1.
/// </summary>
private string GetUniqueSchemeName(string a, out int b)
{
b = 0;

int ix = 0;

 foreach (GrapeCity.Core.ThemeColorScheme cs in CustomColorSchemes)
  {
  
 if (cs.Name == a)
  {
  
return ThemeColorsDialog.MakeUniqueSchemeName(a, out b);
 }
  
 if (string.Compare(cs.Name, a, StringComparison.OrdinalIgnoreCase) < 0)
  {
  
b = ix + 1;
 }
  
ix++;
 }
  
return a;
}


/// <summary>
/// Edits the scheme object in place, so the gallery item whose TagData points to it shows the
/// changes. A rename first moves the scheme and its item to the sorted position of the new unique
/// name. Returns true on OK without going through the undo manager.
/// </summary>
private bool EditColorScheme(BuiltInCommands a, object s)
{
GrapeCity.Core.ThemeColorScheme old = (GrapeCity.Core.ThemeColorScheme)s;

ThemeColorsDialog f = new ThemeColorsDialog(spreadControl, old);

 if (f.ShowDialog(spreadControl.TopLevelControl) == DialogResult.OK)
  {
  
 if (f.ColorScheme.Name != old.Name)
  {
  
int pos;

f.ColorScheme.Name = GetUniqueSchemeName(f.ColorScheme.Name, out pos);

MoveCustomColorScheme(old, pos);

old.Name = f.ColorScheme.Name;
 }
  
old.Name = f.ColorScheme.Name;

 // Copies every ThemeColors slot from the dialog's copy into the existing scheme.
 foreach (GrapeCity.Core.ThemeColors tc in Enum.GetValues(typeof(GrapeCity.Core.ThemeColors)))
 {
old[tc] = f.ColorScheme[tc];
 }
  
return true;
 }
  
return false;
}


/// <summary>
/// Moves a scheme and its gallery item to insertion index b, where b was computed while the scheme
/// was still in the array. Moving right removes it first, so it lands at b - 1. Example: with q =
/// 4, ix = 0 and b = 3, entries 1 and 2 shift to 0 and 1, a goes to 2, and entry 3 stays.
/// </summary>
private void MoveCustomColorScheme(GrapeCity.Core.ThemeColorScheme a, int b)
{
RibbonGallery2 rg = GetRibbonItem<RibbonGallery2>(RibbonTabType.PageLayout, "Themes", "Colors");

 if (rg == null)
  {
  
return;
 }
  
int ix = 0, q = CustomColorSchemes.Length;

 for (ix = 0; ix < q; ix++)
 {

 if (CustomColorSchemes[ix] == a)
  {
  
break;
 }
 }
  
GrapeCity.Core.ThemeColorScheme[] cs = new GrapeCity.Core.ThemeColorScheme[q];

 if (ix < b)
  {
  
System.Array.Copy(CustomColorSchemes, 0, cs, 0, ix);
System.Array.Copy(CustomColorSchemes, ix + 1, cs, ix, b - ix - 1);

cs[b - 1] = a;

int cnt = q - b;
 if (cnt > 0)
  {
  
System.Array.Copy(CustomColorSchemes, b, cs, b, cnt);
 }
  
GalleryItemModel rgi = rg.Items[ix];

rg.Items.RemoveAt(ix);
rg.Items.Insert(b - 1, rgi);
 }
  else
  {
  
System.Array.Copy(CustomColorSchemes, 0, cs, 0, b);

cs[b] = a;

System.Array.Copy(CustomColorSchemes, b, cs, b + 1, ix - b);

int cnt = q - ix - 1;
 if (cnt > 0)
  {
  
System.Array.Copy(CustomColorSchemes, ix + 1, cs, ix + 1, q - ix - 1);
 }
  
GalleryItemModel rgi = rg.Items[ix];

rg.Items.RemoveAt(ix);
rg.Items.Insert(b, rgi);
 }
  
CustomColorSchemes = cs;
}


/// <summary>
/// Finds the scheme by reference, then drops it from the array and removes the gallery item at the
/// same index. If the Colors gallery is not found, it returns false and the array is left
/// unchanged.
/// </summary>
private bool RemoveCustomColorScheme(BuiltInCommands a, object s)
{
GrapeCity.Core.ThemeColorScheme cs = (GrapeCity.Core.ThemeColorScheme)s;

RibbonGallery2 rg = GetRibbonItem<RibbonGallery2>(RibbonTabType.PageLayout, "Themes", "Colors");

 if (rg == null)
  {
  
return false;
 }
  
int ix = 0, q = CustomColorSchemes.Length;

 for (ix = 0; ix < q; ix++)
 {

 if (CustomColorSchemes[ix] == cs)
  {
  
break;
 }
 }
  
GrapeCity.Core.ThemeColorScheme[] cs2 = new GrapeCity.Core.ThemeColorScheme[CustomColorSchemes.Length - 1];

System.Array.Copy(CustomColorSchemes, 0, cs2, 0, ix);
System.Array.Copy(CustomColorSchemes, ix + 1, cs2, ix, CustomColorSchemes.Length - ix - 1);

CustomColorSchemes = cs2;

rg.Items.RemoveAt(ix);

return true;
}


/// <summary>
/// Mirrors CreateColorScheme for font schemes: inserts at the sorted position in both the array and
/// the Fonts gallery. It does not select or apply the new scheme, and returns true whenever the
/// dialog is confirmed.
/// </summary>
private bool CreateFontScheme(BuiltInCommands a, object s)
{
Dialogs.ThemeFontsDialog f = new Dialogs.ThemeFontsDialog();

f.LoadScheme(null, spreadControl);

 if (f.ShowDialog(spreadControl.TopLevelControl) == DialogResult.OK)
  {
  
 if (CustomFontSchemes == null)
  {
  
CustomFontSchemes = new GrapeCity.Core.ThemeFontScheme[] { f.FontScheme };
InsertCustomFontItem(f.FontScheme, 0);

return true;
 }
  
int pos;

f.FontScheme.Name = ResolveSchemeName(f.FontScheme.Name, out pos);

int q = CustomFontSchemes.Length;
GrapeCity.Core.ThemeFontScheme[] sch = new GrapeCity.Core.ThemeFontScheme[q + 1];

 if (pos == 0)
  {
  
sch[0] = f.FontScheme;

System.Array.Copy(CustomFontSchemes, 0, sch, 1, q);
 }
 else if (pos == CustomFontSchemes.Length)
  {
  
CustomFontSchemes.CopyTo(sch, 0);

sch[q] = f.FontScheme;

pos = q;
 }
 else
  {
  
System.Array.Copy(CustomFontSchemes, 0, sch, 0, pos);

sch[pos] = f.FontScheme;

System.Array.Copy(CustomFontSchemes, pos, sch, pos + 1, q - pos);
 }
  
CustomFontSchemes = sch;

InsertCustomFontItem(f.FontScheme, pos);

return true;
 }
  
return false;
}


/// <summary>
/// Adds a custom font item at index b under the Custom group, with its context-menu handler. Does
/// nothing if the Fonts gallery is not found.
/// </summary>
private void InsertCustomFontItem(GrapeCity.Core.ThemeFontScheme a, int b)
{
RibbonGallery2 rg = GetRibbonItem<RibbonGallery2>(RibbonTabType.PageLayout, "Themes", "Fonts");

 if (rg == null)
  {
  
return;
 }
  
string gp = CreateRibbonResources().GetString("PageLayout.Themes.Themes.Custom");

RibbonGalleryItem cm = new RibbonGalleryItem();

cm.OwnerBar.ShowContextMenu += ShowFontSchemeMenu;

cm.GroupName = gp;

cm.TagData = a;

rg.Items.Insert(b, cm.NativeItem);
}
 }
 }
