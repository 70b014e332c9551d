/* Stand-in for the gdi32.dll functions that the report engine and the spreadsheet library call under
   Mono, which maps gdi32 to libgdiplus; libgdiplus does not export them.
   - GetDeviceCaps: the report engine's GDI+ page drawing (GraphicsExtensions.IsPrinter). A Graphics'
     device context under Mono is libgdiplus' graphics itself: one drawn onto a PostScript or PDF
     surface (Mono's printing on CUPS) is a raster printer, any other a raster display at 96 dpi;
     other capabilities are not known here and read as 0.
   - The text measuring of the spreadsheet library (GrapeCity.Native.WindowsGraphics): memory device
     contexts, fonts and the text extents and metrics of the selected font. The fonts are measured
     with libgdiplus (opened at run time), in pixels.
   - user32's DrawTextExW, by which that library measures text (DT_CALCRECT): the rectangle of the text's
     lines in the selected font; drawing is not done here.
   - kernel32's GetCPInfoExW (below), for the code-page encoding provider, and GetUserDefaultLCID and
     GetLocaleInfo (the paper size), for the .rpx importer's and the report template wizards' default page size.
   GrapeCity.QuaveRen.dll.config and GrapeCity.Documents.dll.config map gdi32 to this library, the latter
   user32 too (the former only the viewer's user32 calls, below); System.Text.Encoding.CodePages.dll.config maps kernel32. */

#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>

#define TECHNOLOGY 2
#define DT_RASDISPLAY 1
#define LOGPIXELSX 88
#define LOGPIXELSY 90
#define DPI 96

#define DT_RASPRINTER 2
#define DC_MAGIC 0x44432020
#define CAIRO_SURFACE_TYPE_PDF 1
#define CAIRO_SURFACE_TYPE_PS 2

/* libgdiplus' graphics begins with its back end (0: cairo) and its cairo context. */
typedef struct { int backend; void *ct; } GraphicsHead;

static int IsPrinterGraphics(void *hdc)
{
	static void *(*target)(void *);
	static int (*type)(void *);
	GraphicsHead *head = hdc;
	int surface;
	if (hdc == NULL || *(int *)hdc == DC_MAGIC || head->backend != 0 || head->ct == NULL)
		return 0;
	if (type == NULL)
	{
		void *cairo = dlopen("libcairo.so.2", RTLD_LAZY);
		if (cairo == NULL || (*(void **)&target = dlsym(cairo, "cairo_get_target")) == NULL
			|| (*(void **)&type = dlsym(cairo, "cairo_surface_get_type")) == NULL)
			return 0;
	}
	surface = type(target(head->ct));
	return surface == CAIRO_SURFACE_TYPE_PS || surface == CAIRO_SURFACE_TYPE_PDF;
}

int GetDeviceCaps(void *hdc, int index)
{
	if (index == LOGPIXELSX || index == LOGPIXELSY)
		return DPI;
	return index == TECHNOLOGY ? (IsPrinterGraphics(hdc) ? DT_RASPRINTER : DT_RASDISPLAY) : 0;
}

typedef uint16_t WCHAR;
typedef struct { float x, y, width, height; } RectF;
typedef struct { int32_t cx, cy; } SIZE;
/* TEXTMETRIC as the library marshals it (no CharSet: its chars are one byte) */
typedef struct {
	int32_t tmHeight, tmAscent, tmDescent, tmInternalLeading, tmExternalLeading, tmAveCharWidth, tmMaxCharWidth,
		tmWeight, tmOverhang, tmDigitizedAspectX, tmDigitizedAspectY;
	unsigned char tmFirstChar, tmLastChar, tmDefaultChar, tmBreakChar, tmItalic, tmUnderlined, tmStruckOut,
		tmPitchAndFamily, tmCharSet;
} TEXTMETRICA;

#define FONT_MAGIC 0x464f4e54
#define UNIT_PIXEL 2
#define MEASURE_TRAILING_SPACES 0x800

typedef struct {
	int magic;
	void *font; /* GpFont */
	float em, ascent, descent, lineSpacing; /* pixels */
	int weight, italic, underline, strikeOut, charSet, pitchAndFamily;
} Font;

typedef struct {
	int magic;
	Font *font;
	int textAlign, textColor, bkMode;
} DC;

static int (*pStartup)(uintptr_t *, const void *, void *);
static int (*pFamilyFromName)(const WCHAR *, void *, void **);
static int (*pSansSerif)(void **);
static int (*pDeleteFamily)(void *);
static int (*pEmHeight)(void *, int, uint16_t *);
static int (*pCellAscent)(void *, int, uint16_t *);
static int (*pCellDescent)(void *, int, uint16_t *);
static int (*pLineSpacing)(void *, int, uint16_t *);
static int (*pCreateFont)(void *, float, int, int, void **);
static int (*pDeleteFont)(void *);
static int (*pBitmap)(int, int, int, int, void *, void **);
static int (*pGraphics)(void *, void **);
static int (*pPageUnit)(void *, int);
static int (*pTypographic)(void **);
static int (*pCloneFormat)(void *, void **);
static int (*pFormatFlags)(void *, int *);
static int (*pSetFormatFlags)(void *, int);
static int (*pMeasure)(void *, const WCHAR *, int, void *, const RectF *, void *, RectF *, int *, int *);

static void *graphics, *format;

static int Load(void)
{
	void *lib;
	uintptr_t token;
	uint32_t input[6] = { 1, 0, 0, 0, 0, 0 }; /* GdiplusStartupInput, version 1 */
	void *bitmap;
	int flags;
	if (graphics != NULL)
		return 1;
	lib = dlopen("libgdiplus.so.0", RTLD_LAZY);
	if (lib == NULL && (lib = dlopen("libgdiplus.so", RTLD_LAZY)) == NULL)
		return 0;
#define SYM(p, n) if ((*(void **)&p = dlsym(lib, n)) == NULL) return 0
	SYM(pStartup, "GdiplusStartup");
	SYM(pFamilyFromName, "GdipCreateFontFamilyFromName");
	SYM(pSansSerif, "GdipGetGenericFontFamilySansSerif");
	SYM(pDeleteFamily, "GdipDeleteFontFamily");
	SYM(pEmHeight, "GdipGetEmHeight");
	SYM(pCellAscent, "GdipGetCellAscent");
	SYM(pCellDescent, "GdipGetCellDescent");
	SYM(pLineSpacing, "GdipGetLineSpacing");
	SYM(pCreateFont, "GdipCreateFont");
	SYM(pDeleteFont, "GdipDeleteFont");
	SYM(pBitmap, "GdipCreateBitmapFromScan0");
	SYM(pGraphics, "GdipGetImageGraphicsContext");
	SYM(pPageUnit, "GdipSetPageUnit");
	SYM(pTypographic, "GdipStringFormatGetGenericTypographic");
	SYM(pCloneFormat, "GdipCloneStringFormat");
	SYM(pFormatFlags, "GdipGetStringFormatFlags");
	SYM(pSetFormatFlags, "GdipSetStringFormatFlags");
	SYM(pMeasure, "GdipMeasureString");
#undef SYM
	pStartup(&token, input, NULL);
	if (pBitmap(1, 1, 0, 0x26200A /* 32bpp ARGB */, NULL, &bitmap) != 0 || pGraphics(bitmap, &graphics) != 0)
		return 0;
	pPageUnit(graphics, UNIT_PIXEL);
	pTypographic(&format);
	pCloneFormat(format, &format);
	pFormatFlags(format, &flags);
	pSetFormatFlags(format, flags | MEASURE_TRAILING_SPACES);
	return 1;
}

void *CreateCompatibleDC(void *hdc)
{
	DC *dc = calloc(1, sizeof(DC));
	(void)hdc;
	dc->magic = DC_MAGIC;
	return dc;
}

int DeleteDC(void *hdc)
{
	if (hdc == NULL || ((DC *)hdc)->magic != DC_MAGIC)
		return 0;
	((DC *)hdc)->magic = 0;
	free(hdc);
	return 1;
}

/* A negative height is the character (em) height, a positive one the cell height, 0 the default. */
void *CreateFont(int height, int width, int escapement, int orientation, int weight, unsigned italic,
	unsigned underline, unsigned strikeOut, int charSet, unsigned outPrecision, unsigned clipPrecision,
	unsigned quality, unsigned pitchAndFamily, const WCHAR *face)
{
	void *family = NULL;
	uint16_t em, ascent, descent, lineSpacing;
	int style;
	Font *font;
	float size;
	(void)width; (void)escapement; (void)orientation; (void)outPrecision; (void)clipPrecision; (void)quality;
	if (!Load())
		return NULL;
	if (face == NULL || face[0] == 0 || pFamilyFromName(face, NULL, &family) != 0)
		pSansSerif(&family);
	style = (weight >= 600 ? 1 : 0) | (italic ? 2 : 0) | (underline ? 4 : 0) | (strikeOut ? 8 : 0);
	pEmHeight(family, style, &em);
	pCellAscent(family, style, &ascent);
	pCellDescent(family, style, &descent);
	pLineSpacing(family, style, &lineSpacing);
	size = height < 0 ? -height : (float)(height == 0 ? 16 : height) * em / (ascent + descent);
	font = calloc(1, sizeof(Font));
	font->magic = FONT_MAGIC;
	if (pCreateFont(family, size, style, UNIT_PIXEL, &font->font) != 0)
	{
		free(font);
		font = NULL;
	}
	else
	{
		font->em = size;
		font->ascent = size * ascent / em;
		font->descent = size * descent / em;
		font->lineSpacing = size * lineSpacing / em;
		font->weight = weight == 0 ? 400 : weight;
		font->italic = italic != 0;
		font->underline = underline != 0;
		font->strikeOut = strikeOut != 0;
		font->charSet = charSet;
		font->pitchAndFamily = pitchAndFamily;
	}
	if (family != NULL)
		pDeleteFamily(family);
	return font;
}

/* Selecting a font returns the one it replaces; other objects are not known here. */
void *SelectObject(void *hdc, void *object)
{
	DC *dc = hdc;
	Font *previous;
	if (dc == NULL || dc->magic != DC_MAGIC || object == NULL || ((Font *)object)->magic != FONT_MAGIC)
		return NULL;
	previous = dc->font;
	dc->font = object;
	return previous;
}

int DeleteObject(void *object)
{
	Font *font = object;
	if (font == NULL || font->magic != FONT_MAGIC)
		return 0;
	pDeleteFont(font->font);
	font->magic = 0;
	free(font);
	return 1;
}

static Font *Selected(void *hdc)
{
	DC *dc = hdc;
	return dc != NULL && dc->magic == DC_MAGIC && dc->font != NULL && dc->font->magic == FONT_MAGIC ? dc->font : NULL;
}

static int Height(Font *font)
{
	return (int)(font->ascent + 0.5f) + (int)(font->descent + 0.5f);
}

static float Width(Font *font, const WCHAR *text, int length)
{
	RectF layout = { 0, 0, 0, 0 }, box = { 0, 0, 0, 0 };
	int chars, lines;
	if (length <= 0 || pMeasure(graphics, text, length, font->font, &layout, format, &box, &chars, &lines) != 0)
		return 0;
	return box.width;
}

int GetTextExtentPoint32(void *hdc, const WCHAR *text, int length, SIZE *size)
{
	Font *font = Selected(hdc);
	if (font == NULL || size == NULL)
		return 0;
	size->cx = (int)(Width(font, text, length) + 0.5f);
	size->cy = Height(font);
	return 1;
}

/* fit: how many characters fit in maxExtent; dx: the width of each leading part of the text. */
int GetTextExtentExPoint(void *hdc, const WCHAR *text, int length, int maxExtent, int *fit, int *dx, SIZE *size)
{
	Font *font = Selected(hdc);
	int i, width = 0, fitted = 0;
	if (font == NULL || size == NULL)
		return 0;
	for (i = 1; i <= length; i++)
	{
		width = (int)(Width(font, text, i) + 0.5f);
		if (dx != NULL)
			dx[i - 1] = width;
		if (width <= maxExtent)
			fitted = i;
	}
	if (fit != NULL)
		*fit = fitted;
	size->cx = width;
	size->cy = Height(font);
	return 1;
}

int GetTextMetrics(void *hdc, TEXTMETRICA *metrics)
{
	static const WCHAR lower[] = { 'a','b','c','d','e','f','g','h','i','j','k','l','m','n','o','p','q','r','s','t','u','v','w','x','y','z' };
	static const WCHAR wide[] = { 'W' };
	Font *font = Selected(hdc);
	if (font == NULL || metrics == NULL)
		return 0;
	metrics->tmAscent = (int)(font->ascent + 0.5f);
	metrics->tmDescent = (int)(font->descent + 0.5f);
	metrics->tmHeight = metrics->tmAscent + metrics->tmDescent;
	metrics->tmInternalLeading = metrics->tmHeight - (int)(font->em + 0.5f);
	metrics->tmExternalLeading = (int)(font->lineSpacing + 0.5f) - metrics->tmHeight;
	if (metrics->tmExternalLeading < 0)
		metrics->tmExternalLeading = 0;
	metrics->tmAveCharWidth = (int)(Width(font, lower, 26) / 26 + 0.5f);
	metrics->tmMaxCharWidth = (int)(Width(font, wide, 1) + 0.5f);
	metrics->tmWeight = font->weight;
	metrics->tmOverhang = 0;
	metrics->tmDigitizedAspectX = DPI;
	metrics->tmDigitizedAspectY = DPI;
	metrics->tmFirstChar = 0x20;
	metrics->tmLastChar = 0xFF;
	metrics->tmDefaultChar = 0x1F;
	metrics->tmBreakChar = 0x20;
	metrics->tmItalic = (unsigned char)font->italic;
	metrics->tmUnderlined = (unsigned char)font->underline;
	metrics->tmStruckOut = (unsigned char)font->strikeOut;
	metrics->tmPitchAndFamily = (unsigned char)font->pitchAndFamily;
	metrics->tmCharSet = (unsigned char)font->charSet;
	return 1;
}

/* The outline metrics are not known here: 0, as GDI answers for a font that is not TrueType (callers then
   read GetTextMetrics). */
unsigned GetOutlineTextMetrics(void *hdc, unsigned size, void *metrics)
{
	(void)hdc; (void)size; (void)metrics;
	return 0;
}

int SetTextAlign(void *hdc, int mode)
{
	DC *dc = hdc;
	int previous;
	if (dc == NULL || dc->magic != DC_MAGIC)
		return -1; /* GDI_ERROR */
	previous = dc->textAlign;
	dc->textAlign = mode;
	return previous;
}

int GetTextAlign(void *hdc)
{
	DC *dc = hdc;
	return dc == NULL || dc->magic != DC_MAGIC ? -1 : dc->textAlign;
}

#define DT_WORDBREAK 0x10
#define DT_SINGLELINE 0x20
#define DT_CALCRECT 0x400
typedef struct { int32_t left, top, right, bottom; } RECT;

/* The text's lines (broken at line feeds unless single-line, and at spaces past the rectangle's width
   with DT_WORDBREAK): the rectangle keeps its left and top and takes the widest line's width and the
   lines' height, which is returned. */
int DrawTextExW(void *hdc, const WCHAR *text, int length, RECT *rect, unsigned format, void *params)
{
	Font *font = Selected(hdc);
	int start = 0, end, lines = 0, width = 0, maxWidth, lineWidth, breakAt, i;
	(void)params;
	if (font == NULL || rect == NULL || (format & DT_CALCRECT) == 0)
		return 0;
	if (length < 0)
		for (length = 0; text[length] != 0; length++);
	maxWidth = rect->right - rect->left;
	while (start < length || lines == 0)
	{
		end = start;
		while (end < length && ((format & DT_SINGLELINE) != 0 || text[end] != '\n'))
			end++;
		lineWidth = (int)(Width(font, text + start, end - start - (end > start && text[end - 1] == '\r')) + 0.5f);
		if ((format & DT_WORDBREAK) != 0 && lineWidth > maxWidth)
		{
			breakAt = -1;
			for (i = start + 1; i < end; i++)
				if (text[i] == ' ' && (int)(Width(font, text + start, i - start) + 0.5f) <= maxWidth)
					breakAt = i;
			if (breakAt > 0)
			{
				end = breakAt;
				lineWidth = (int)(Width(font, text + start, end - start) + 0.5f);
			}
		}
		if (lineWidth > width)
			width = lineWidth;
		lines++;
		start = end + 1;
	}
	rect->right = rect->left + width;
	rect->bottom = rect->top + lines * Height(font);
	return lines * Height(font);
}

/* kernel32's GetCPInfoExW, by which the code-page encoding provider (System.Text.Encoding.CodePages, which the
   spreadsheet library registers) asks for the ANSI code page; Mono has no such entry. Under Mono the system's
   default text encoding is UTF-8, so CP_ACP is code page 65001; other code pages are not known here. */
typedef struct {
	unsigned MaxCharSize;
	unsigned char DefaultChar[2], LeadByte[12];
	WCHAR UnicodeDefaultChar;
	unsigned CodePage;
	WCHAR CodePageName[260];
} CPINFOEXW;

int GetCPInfoExW(unsigned codePage, unsigned flags, CPINFOEXW *info)
{
	static const char name[] = "65001 (UTF-8)";
	(void)flags;
	if (codePage != 0 && codePage != 65001)
		return 0;
	*info = (CPINFOEXW){ .MaxCharSize = 4, .DefaultChar = { '?' }, .UnicodeDefaultChar = '?', .CodePage = 65001 };
	for (int i = 0; name[i]; i++)
		info->CodePageName[i] = (WCHAR)name[i];
	return 1;
}

/* kernel32's GetUserDefaultLCID and GetLocaleInfo (LOCALE_IPAPERSIZE only), by which the .rpx importer and the Windows viewer
   (101 PageSize, 026 PrintUtils/PrintImpl/CultureService) pick the default page size: the user's locale is the one the C library takes from the
   environment (LC_PAPER, LC_ALL, LANG), and its paper size gives the Windows paper code. */
#include <langinfo.h>
#include <locale.h>
#include <stdio.h>

#define LOCALE_USER_DEFAULT 0x0400
#define LOCALE_IPAPERSIZE 0x100A

unsigned GetUserDefaultLCID(void)
{
	return LOCALE_USER_DEFAULT;
}

int GetLocaleInfo(unsigned locale, unsigned type, char *data, int size)
{
	(void)locale;
	if (type != LOCALE_IPAPERSIZE)
		return 0;
	locale_t paper = newlocale(LC_PAPER_MASK, "", (locale_t)0);
	if (paper == (locale_t)0)
		paper = newlocale(LC_PAPER_MASK, "C", (locale_t)0);
	int width = (int)(intptr_t)nl_langinfo_l(_NL_PAPER_WIDTH, paper);
	int height = (int)(intptr_t)nl_langinfo_l(_NL_PAPER_HEIGHT, paper);
	freelocale(paper);
	/* Windows paper codes: 1 letter, 5 legal, 8 A3, 9 A4 */
	int code = width == 216 && height == 356 ? 5 : width == 297 && height == 420 ? 8 : width == 210 && height == 297 ? 9 : 1;
	char text[4];
	int count = snprintf(text, sizeof text, "%d", code) + 1;
	if (size == 0)
		return count;
	if (size < count)
		return 0;
	for (int i = 0; i < count; i++)
		data[i] = text[i];
	return count;
}

/* user32's SetForegroundWindow and RedrawWindow, by which the chart designer's dialogs come to the front and
   repaint (047's UIUtility; GrapeCity.Win.Spread.Design.Surface.Core.dll.config maps them): Mono's Windows
   Forms activates and paints the form itself, so they only answer done. */
int SetForegroundWindow(void *hwnd)
{
	(void)hwnd;
	return 1;
}

int RedrawWindow(void *hwnd, void *update, void *region, unsigned int flags)
{
	(void)hwnd; (void)update; (void)region; (void)flags;
	return 1;
}

/* user32's calls of the report viewer (026 Viewer/Win: NativeMethods, ScrollableView's scroll bars, the touch toolbar's
   zoom box, the viewer's touch check; GrapeCity.QuaveRen.dll.config maps them): Mono's Windows Forms windows get no
   gestures and have no native child windows, and there is no digitizer, so SetGestureConfig answers done, GetWindow
   no window and GetSystemMetrics (SM_DIGITIZER) no touch input. */
int SetGestureConfig(void *hwnd, unsigned int reserved, unsigned int count, void *configs, unsigned int size)
{
	(void)hwnd; (void)reserved; (void)count; (void)configs; (void)size;
	return 1;
}

void *GetWindow(void *hwnd, unsigned int command)
{
	(void)hwnd; (void)command;
	return 0;
}

int GetSystemMetrics(int index)
{
	(void)index;
	return 0;
}
