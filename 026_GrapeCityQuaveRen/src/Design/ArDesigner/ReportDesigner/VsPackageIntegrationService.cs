using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	/// <summary>
	/// Provides the integration services to the report designer
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class VsPackageIntegrationService : IVsPackageIntegration
	{
		internal VsPackageIntegrationService(ReportDesigner designer)
		{
			_designer = designer;
		}

		/// <summary>
		/// Gets the fontsizes.
		/// </summary>
		/// <value>The font size array.</value>
		public static readonly string[] FontSizeArray = new string[]
		{ "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72" };

		private readonly ReportDesigner _designer;
		/// <summary>
		/// True only after a change to Design has been reported. The default DebugMode value
		/// applies before any notification.
		/// </summary>
		internal bool IsDesignMode { get { return _debugMode == DebugMode.Design; } }

		void IVsPackageIntegration.OnDebugModeChanged(DebugMode dbgmodeNew)
		{
			_debugMode = dbgmodeNew;
			_designer.OnDebugModeChanged(dbgmodeNew);
		}

		void IVsPackageIntegration.OnSolutionBuilding()
		{
			_designer.OnSolutionBuilding();
		}

		string[] IVsPackageIntegration.GetStyleSheets()
		{
			return _designer.GetClassNames();
		}

		/// <summary>
		/// Gets fontnames installed on the system.
		/// </summary>
		/// <value>The font names.</value>
		public static string[] FontNames => __fontNames ?? (__fontNames = FontFamily.Families.Select(family => family.Name).ToArray());

		private DebugMode _debugMode;

		//cache fonts
		private static string[] __fontNames;

		//cache zoom level
		private static string[] __zoomLevels;

		/// <summary>
		/// Gets the zoom levels table.
		/// </summary>
		/// <value>The zoom levels.</value>
		public static string[] ZoomLevels
		{
			get
			{
				// A copy of ZoomValues.ValueStrings is cached on first access. Changes to the
				// source later are not reflected.
				return __zoomLevels ?? (__zoomLevels = new List<string>(ZoomValues.ValueStrings).ToArray());
			}
		}
	}
}
