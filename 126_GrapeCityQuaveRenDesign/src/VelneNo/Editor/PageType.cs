/*
 * Three page views: normal, page breaks, or page layout.
 */
namespace VelneNo.Editor
{
	internal enum PageType
	{
		Normal,
		PageBreaks,
		PageLayout
	};
}
