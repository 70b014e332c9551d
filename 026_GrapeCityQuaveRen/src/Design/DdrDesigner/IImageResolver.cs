/*
 * Gets a Bitmap for a command, either by CommandID or by bitmap id.
 */
using System.ComponentModel.Design;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
	internal interface IImageResolver
	{
		Bitmap GetImage(CommandID commandId);
		Bitmap GetImage(int bitmapId);
	}
}
