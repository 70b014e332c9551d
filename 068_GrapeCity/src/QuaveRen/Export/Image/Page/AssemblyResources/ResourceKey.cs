/*
 * Lists the keys of this resource namespace as an internal enum with implicit values counting up
 * from 0 in declaration order, so inserting or reordering a member shifts every later number.
 */
namespace GrapeCity.QuaveRen.Export.Image.Page.AssemblyResources
{
	internal enum ResourceKey
	{
		Image_ColorDepth,
		Image_Pagination,
		Image_ImageType,
		Image_MarginLeft,
		Image_MarginTop,
		Image_MarginRight,
		Image_MarginBottom,
		Image_DpiX,
		Image_DpiY,
		Image_Compression,
		Image_Dither,
		Image_Quality,
		Image_StartPage,
		Image_EndPage,
		Image_PageHeight,
		Image_PageWidth,
		Image_WatermarkTitle,
		Image_WatermarkAngle,
		Image_WatermarkFont,
		Image_WatermarkColor,
		Image_LayoutMode,
		Image_SizeToFit,
		NoPagesMessage,
		PageCannotBeObtainedMessage,
		/// <summary>
		/// Most Image_ keys have a matching ...Name key from here on; WatermarkFontSize and
		/// WatermarkFontStyle have no Image_ counterpart.
		/// </summary>
		ColorDepthName,
		PaginationName,
		ImageTypeName,
		MarginLeftName,
		MarginTopName,
		MarginRightName,
		MarginBottomName,
		DpiXName,
		DpiYName,
		CompressionName,
		DitherName,
		QualityName,
		StartPageName,
		EndPageName,
		PageHeightName,
		PageWidthName,
		WatermarkTitleName,
		WatermarkAngleName,
		WatermarkFontName,
		WatermarkFontSize,
		WatermarkFontStyle,
		WatermarkColorName,
		PrintLayoutModeName,
		SizeToFitName,
		Watermark,
		FixedPageLayout
	}
}
