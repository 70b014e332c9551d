/*
 * Defines two item programs built on ItemComponent2, one for rectangle containers and one for
 * subreports. Each constructor lets the base compile the shared item properties and build the
 * style, then compiles its own extra string expressions with an empty default.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using Subreport = GrapeCity.QuaveRen.PageReportModel.Subreport;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class RectangleProgram : ItemComponent2<Container>
	{
		private EvalFunc<string> pageName;

		public EvalFunc<string> PageName
		{
			get
			{
				return this.pageName;
			}
			private set
			{
				this.pageName = value;
			}
		}

		/// <summary>
		/// Adds only a PageName evaluator to the base item program.
		/// </summary>
		public RectangleProgram(IProgramServices services, Container item, Content dataContent) : base(services, item, dataContent, null)
		{
			this.PageName = this.CompileExpression<string>(item.PageName, string.Empty, false, null);
		}
	}

	internal sealed class RenderingProgram : ItemComponent2<Subreport>
	{
		/// <summary>
		/// Readonly fields set once in the constructor; NoRowsMessage is compiled from the
		/// subreport's NoRows expression.
		/// </summary>
		public readonly EvalFunc<string> NoRowsMessage;

		public readonly EvalFunc<string> PageName;

		public RenderingProgram(IProgramServices services, Subreport item, Content dataContent) : base(services, item, dataContent, null)
		{
			this.NoRowsMessage = this.CompileExpression<string>(item.NoRows, string.Empty, false, null);
			this.PageName = this.CompileExpression<string>(item.PageName, string.Empty, false, null);
		}
	}
}
