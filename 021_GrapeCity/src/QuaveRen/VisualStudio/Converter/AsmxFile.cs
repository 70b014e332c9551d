/*
 * Converts an .asmx project item, which WebFile.CreateWebFile picks for names ending in .ASMX. The
 * only rewrite is ScriptUpdater.ReplaceDataDynamicsNames, applied in full update mode only.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using EnvDTE;
using GrapeCity.QuaveRen.General;
using Microsoft.VisualStudio.Shell.Interop;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	internal class AsmxFile : WebFile
	{
		#region Constructor

		public AsmxFile( ProcessingMode processingMode, ProjectItem item, IUIService uiService, Encoding encodingToWrite ) :
			base( processingMode, item, uiService, encodingToWrite )
		{}

		#endregion

		#region WebFile implementation

		/// <summary>
		/// Outside full update the content comes back as passed in, and Modify still writes it back
		/// with the encoding given to the constructor.
		/// </summary>
		protected override string ProcessContent( string content, string assemblyAlias )
		{
			// Module names are replaced in full update mode only
			if ( ProcessingMode != ProcessingMode.FullUpdate )
				return content;

			// 1. Replacing DataDynamics.Reports module names
			return ScriptUpdater.ReplaceDataDynamicsNames( content, string.Empty, assemblyAlias );
		}

		#endregion
	}
}
