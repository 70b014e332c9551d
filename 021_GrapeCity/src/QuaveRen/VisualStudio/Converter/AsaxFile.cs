/*
 * Converts a global.asax project item, changing it only in full update mode, through
 * ScriptUpdater.ReplaceDataDynamicsNames.
 */
using GrapeCity.QuaveRen.General;
using System.Text;
using System.Windows.Forms.Design;
using EnvDTE;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	internal class AsaxFile : WebFile
	{
		#region Constructor

		public AsaxFile( ProcessingMode processingMode, ProjectItem item, IUIService uiService, Encoding encodingToWrite ) :
			base( processingMode, item, uiService, encodingToWrite )
		{}

		#endregion

		#region WebFile implementation

		/// <summary>
		/// Called by WebFile.Modify with the file's text, and the returned string is written back
		/// in full, so an unchanged return still rewrites the file.
		/// </summary>
		protected override string ProcessContent( string content, string assemblyAlias )
		{
			// global.asax is updated in full update mode only
			if ( ProcessingMode != ProcessingMode.FullUpdate )
				return content;

			// 1. Replacing DataDynamics.Reports module names
			return ScriptUpdater.ReplaceDataDynamicsNames( content, string.Empty, assemblyAlias );
		}

		#endregion
	}
}
