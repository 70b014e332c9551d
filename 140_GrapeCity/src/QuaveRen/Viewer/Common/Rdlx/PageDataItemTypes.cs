/*
 * Internal enum telling text page items from image items; Text defaults to zero.
 */
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	internal enum PageDataItemTypes
	{
		Text,
		Image
	}
}
