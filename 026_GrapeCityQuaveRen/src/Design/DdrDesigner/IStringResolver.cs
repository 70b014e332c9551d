/*
 * Gets a string of a given StringType for a command, by CommandID or by menu id.
 */
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
	internal interface IStringResolver
	{
		string GetString(CommandID commandId, StringType stringType);
		string GetString(string menuId, StringType stringType);
	}
}
