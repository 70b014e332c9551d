using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms.Design;
using EnvDTE;
using GrapeCity.QuaveRen.General;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// Handler files: the CoreHandler class in the WebHandler directive is renamed in every mode;
	/// module names change only in FullUpdate.
	/// </summary>
	internal class AshxFile : WebFile
	{
	    //VSTS  380313: ARNet 5.1 > Converter fails to convert Data export handlers and there is no information provided about manual update
        private readonly ProjectItem _item;

		public AshxFile( ProcessingMode processingMode, ProjectItem item, IUIService uiService, Encoding encodingToWrite ) :
			base( processingMode, item, uiService, encodingToWrite )
		{
		    _item = item;
		}

		protected override string ProcessContent( string content, string assemblyAlias )
		{
			// Captures the class attribute of a WebHandler directive, up to its closing %>.
			var regex = new Regex(@"(?:WebHandler)[^>]+(?:class=""(?<class>.*?)"")[^>]+(?:%>)");
			foreach ( Match match in regex.Matches( content ) )
			{
				if ( match.Success )
				{
					var className = match.Result( "${class}" );
					if ( className.Contains( "DataDynamics.Reports.Web.CoreHandler" ) )
					{
						// Replace rewrites every occurrence of the class name in the file, not
						// only inside the directive.
						content = content.Replace( className, "GrapeCity.QuaveRen.Web.Handlers.ReportBinariesStreamer" );

                        //VSTS  380313: ARNet 5.1 > Converter fails to convert Data export handlers and there is no information provided about manual update
                        if (System.IO.Path.GetFileName(_item.get_FileNames(0)) == "CoreHandler.ashx")
	                    {
	                        _item.Delete();
	                    }
					}
				}
			}

			// Module names are replaced in full update mode only
			if ( ProcessingMode != ProcessingMode.FullUpdate )
				return content;

			// 1. Replacing DataDynamics.Reports module names
			return ScriptUpdater.ReplaceDataDynamicsNames( content, string.Empty, assemblyAlias );
		}
	}
}
