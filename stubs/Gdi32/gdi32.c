/* Stand-in for the one gdi32.dll function that the report engine's GDI+ page drawing calls under
   Mono (GraphicsExtensions.IsPrinter): GetDeviceCaps. libgdiplus, to which Mono maps gdi32, does
   not export it. The device contexts Mono's Graphics.GetHdc hands out belong to bitmaps and
   screens, so the technology asked for is a raster display; other capabilities are not known
   here and read as 0. GrapeCity.QuaveRen.dll.config maps gdi32 to this library. */

#define TECHNOLOGY 2
#define DT_RASDISPLAY 1

int GetDeviceCaps(void *hdc, int index)
{
	(void)hdc;
	return index == TECHNOLOGY ? DT_RASDISPLAY : 0;
}
