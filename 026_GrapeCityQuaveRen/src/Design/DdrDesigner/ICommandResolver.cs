/*
 * Maps a string id to a CommandID and to a bitmap id.
 */
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
	internal interface ICommandResolver
	{
		CommandID GenerateCommandId(string id);
		int FindBitmapId(string id);
	}
}
