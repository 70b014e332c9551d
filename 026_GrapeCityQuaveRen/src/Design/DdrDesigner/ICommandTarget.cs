/*
 * Queries the status of a command and executes it, taking input parameters and returning outputs
 * through an out collection.
 */
using System.Collections;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
	internal interface ICommandTarget
	{
		CommandStatus QueryStatus(CommandID command);

		CommandStatus Execute(CommandID command, ICollection paramsIn,
			out ICollection paramsOut);
	}
}
