/*
 * Wraps a C# or VB code project item, with its nested child items, for conversion. CreateCodeFile
 * checks the main file, then each child, and creates a CodeFile as soon as one file needs
 * namespace, textual or implicit-assignment changes; otherwise it returns null. Modify later
 * closes or saves each gathered item and passes it to the project's code processor.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms.Design;
using EnvDTE;
using GrapeCity.QuaveRen.General;
using GrapeCity.QuaveRen.Web.Design;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	internal class CodeFile : IConvertableProjectItem
	{
		private readonly string _projectItemFileName;
		private readonly ProjectItem _projectItem;
		private readonly ProcessingMode _processingMode;
		/// <summary>
		/// Set from whichever file triggered creation, which may be a child, and it decides both
		/// how open documents are closed and CanBeSkipped.
		/// </summary>
		private readonly bool _requiredTextualReplacements;

		#region Item management

		private readonly IList<string> _childFiles = new List<string>();
		/// <summary>
		/// Holds the main item at index 0, followed by its children, and Modify processes them in
		/// this order.
		/// </summary>
		private readonly IList<ProjectItem> _allItems = new List<ProjectItem>();

		public static CodeFile CreateCodeFile( ProcessingMode processingMode, ProjectItem codeItem, IUIService uiService, Encoding encodingToWrite )
		{
			var fileName = codeItem.get_FileNames( 0 );
			var fileNameShort = Path.GetFileName( fileName );

			// Only the extension is tested, case-insensitively: "Form1.Designer.cs" passes, while
			// "Page.aspx.js" returns null.
			if ( !fileNameShort.EndsWith( ".CS", System.StringComparison.InvariantCultureIgnoreCase ) &&
				!fileNameShort.EndsWith( ".VB", System.StringComparison.InvariantCultureIgnoreCase ) )
				return null;

			var isWebSite = ProjectReferenceHelper.IsWebSiteProject( codeItem.ContainingProject );
			bool oldNamespaces, strikeEagleNamespaces, requiredTextualReplacements;
			CheckNamespaces( fileName, out oldNamespaces, out strikeEagleNamespaces, out requiredTextualReplacements );
			bool requiredRegexReplacements;
			CheckImplicitAssignments( fileName, out requiredRegexReplacements );
			// The DataDynamics.Reports check counts only in web site projects, and elsewhere the
			// other three checks decide.
			strikeEagleNamespaces &= isWebSite;
			if ( oldNamespaces || strikeEagleNamespaces || requiredTextualReplacements || requiredRegexReplacements )
				return new CodeFile( processingMode, requiredTextualReplacements, codeItem, uiService, encodingToWrite );

			// The main file needed nothing, so each child is checked with the same rules, and the
			// first child needing work creates the CodeFile for the parent item.
			if ( codeItem.ProjectItems != null )
			{
				foreach ( ProjectItem childItem in codeItem.ProjectItems )
				{
					fileName = childItem.get_FileNames( 0 );
					CheckNamespaces( fileName, out oldNamespaces, out strikeEagleNamespaces, out requiredTextualReplacements );
					CheckImplicitAssignments( fileName, out requiredRegexReplacements );
					strikeEagleNamespaces &= isWebSite;
					if ( oldNamespaces || strikeEagleNamespaces || requiredTextualReplacements || requiredRegexReplacements )
						return new CodeFile( processingMode, requiredTextualReplacements, codeItem, uiService, encodingToWrite );
				}
			}

			return null;
		}

		public CodeFile( ProcessingMode processingMode, bool requiredTextualReplacements, ProjectItem codeItem, IUIService uiService, Encoding encodingToWrite )
		{
			_projectItem = codeItem;
			_projectItemFileName = _projectItem.get_FileNames( 0 );
			_processingMode = processingMode;
			_requiredTextualReplacements = requiredTextualReplacements;

			_allItems.Add( _projectItem );

			if ( _projectItem.ProjectItems != null )
				foreach ( ProjectItem childItem in _projectItem.ProjectItems )
				{
					_allItems.Add( childItem );
					_childFiles.Add( childItem.get_FileNames( 0 ) );
				}
		}

		#endregion

		#region IConvertableProjectItem

		public void Dispose()
		{}

		public Project ContainingProject
		{
			get
			{
				return _projectItem.ContainingProject;
			}
		}

		public string MainFile
		{
			get
			{
				return _projectItemFileName;
			}
		}

		public IList<string> ChildFiles
		{
			get
			{
				return _childFiles;
			}
		}

		/// <summary>
		/// Returns false without touching any file when no code processor exists for the project,
		/// and otherwise processes every item and returns true.
		/// </summary>
		public bool Modify(IConvertationContext context)
		{
			var processor = context.FindCodeProcessor( ContainingProject );
			if ( processor == null )
				return false;

			foreach ( var item in _allItems )
			{
				// An open document is closed with a save prompt in full update or when textual
				// replacements are needed; otherwise an unsaved item is saved before ModifyCode
				// runs.
				if ( item.Document != null && ( _processingMode == ProcessingMode.FullUpdate || _requiredTextualReplacements ) )
					item.Document.Close( vsSaveChanges.vsSaveChangesPrompt );
				else if ( !item.Saved )
					item.Save( string.Empty );

				processor.ModifyCode( item, _processingMode );
			}

			return true;
		}

		public override string ToString()
		{
			return _projectItemFileName;
		}

		public string GetDisplayName()
		{
			return _projectItemFileName;
		}

		public bool CanBeSkipped
		{
			get
			{
				return _processingMode != ProcessingMode.FullUpdate && !_requiredTextualReplacements;
			}
		}
		#endregion

		#region Helpers

		private static void CheckNamespaces( string filePath, out bool hasOldNamespaces, out bool hasStrykerNamespaces, out bool requiredTextualReplacements )
		{
			string content;
			using ( var stream = new FileStream( filePath, FileMode.Open, FileAccess.Read, FileShare.Read ) )
			using ( var reader = ARReportConverter.CreateStreamReader( stream ) )
				content = reader.ReadToEnd();

			hasOldNamespaces = content.Contains( "DataDynamics.QuaveRen" );
			hasStrykerNamespaces = content.Contains( "DataDynamics.Reports" );

			// Any difference between the text and MinTextualUpdate's result sets the flag.
			requiredTextualReplacements = content != ScriptUpdater.MinTextualUpdate( content );
		}

		static void CheckImplicitAssignments( string filePath, out bool requiredRegexReplacements )
		{
			string content;
			using ( var stream = new FileStream( filePath, FileMode.Open, FileAccess.Read, FileShare.Read ) )
			using ( var reader = ARReportConverter.CreateStreamReader( stream ) )
				content = reader.ReadToEnd();

			requiredRegexReplacements = content != ScriptUpdater.UpdateImplicitAssignments( content );
		}

		#endregion
	}
}
