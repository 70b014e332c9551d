/*
 * Declares a contract for supplying a DesignerVerbCollection of designer commands.
 */
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	internal interface IDesignerVerbs
	{
		DesignerVerbCollection Verbs { get; }
	}
}
