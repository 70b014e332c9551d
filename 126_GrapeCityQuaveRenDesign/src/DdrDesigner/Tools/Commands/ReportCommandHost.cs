using System.Collections;
using System.ComponentModel.Design;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Commands
{
	internal class ReportCommandHost : ICommandHost
	{
		private readonly ReportDesigner _designer;

		/// <summary>
		/// Конструктор класса ReportCommandHost
		/// </summary>
		/// <param name="designer">Выполняет комманды дизайнера отчета</param>
		public ReportCommandHost(ReportDesigner designer)
		{
			_designer = designer;
		}

		/// <summary>
		/// Выполняет комманды, которые может выполнять любой объект
		/// </summary>
		/// <returns>Для комманды создания части отчета возвращает результат редактора частей отчета, в ином случае возвращает true</returns>
		public bool ExecuteCommonCommand(CommandID command, IEnumerable items)
		{
			// Only report part creation does work here, and every other command reports true.
			if (command == DdrCommands.CreateReportPart)
			{
				// The editor works on a new collection, so the report's own ReportParts list is
				// not modified here.
				var rpc = new ReportPartsCollection();

				rpc.AddRange(_designer.Report.ReportParts);

				// Every item must be a ReportPart, or the foreach cast throws. Each item goes to
				// index 0, so items A, B end up as B, A, followed by the existing parts.
				foreach (ReportPart ddrReport in items)
				{
					rpc.Insert(0, ddrReport);
				}

				var designReport = new DesignReportPartsCollection(_designer.Report, rpc);

				return _designer.OpenReportPartsEditor(designReport, true);
			}
			return true;
		}
	}
}
