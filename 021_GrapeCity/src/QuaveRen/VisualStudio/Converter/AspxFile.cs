using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms.Design;
using EnvDTE;
using GrapeCity.QuaveRen.General;
using Microsoft.VisualStudio.Shell.Interop;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// Page and user-control markup: register directives are updated in every mode; viewer tag
	/// renames and module names only in FullUpdate.
	/// </summary>
	internal class AspxFile : WebFile
	{
		#region Constructor

		public AspxFile( ProcessingMode processingMode, ProjectItem item, IUIService uiService, Encoding encodingToWrite ) :
			base( processingMode, item, uiService, encodingToWrite )
		{}

		#endregion

			#region WebFile implementation

		protected override string ProcessContent( string content, string assemblyAlias )
		{
			// 1. Replacing 'runat=server' in head tag, which is required by the Viewer
			var headeTagIndex = content.IndexOf( "<head>", StringComparison.InvariantCultureIgnoreCase );
			// A "<head>" at index 0 is not changed, since only positive indexes pass; only the
			// first plain "<head>" tag is rewritten, and only if a WebViewer tag is present (in
			// full update also a WebReportViewer tag, which step 4 renames to WebViewer).
			if ( headeTagIndex > 0 )
			{
				var addRunat = new Regex( ProcessingMode == ProcessingMode.FullUpdate ? @"<[^>]*:Web(?:Report)?Viewer\s" : @"<[^>]*:WebViewer\s" );
				var addRunatMatch = addRunat.Match( content );
				if ( addRunatMatch.Success )
				{
					content = content.Remove( headeTagIndex, "<head>".Length );
					content = content.Insert( headeTagIndex, "<head runat=\"server\">" );
				}
			}

			// 2. Replace assemblies in register directives
			//    There can be 3 situations. See comment in code below
			string[] expressionArray = new string[]
			{
				//   a) The original ARNet 5.1 settings.
				//      The assembly info should not be changed and replaced with ARNet v6, and the public key token should be replaced with the Strike Eagle token. 
				@"(?:<%@)\s(?:Register)[^>]+(?:Assembly=""(?<assembly>.*?)(?:,)\s(?:Version=)(?<version>.*?)(?:,)\s(?:Culture=neutral,)\s(?:PublicKeyToken=cc4967777c49a3ff"")[^>]+(?:%>)",
				//   b) ARNet 5.1 + Service Pack 1.
				//      The assembly info should not be changed and replaced with ARNet v6, and the public key token should be replaced with the Strike Eagle token. 
				@"(?:<%@)\s(?:Register)[^>]+(?:Assembly=""(?<assembly>.*?)(?:,)\s(?:Version=)(?<version>.*?)(?:,)\s(?:Culture=neutral,)\s(?:PublicKeyToken=d557f2f30a260da2"")[^>]+(?:%>)",
				//   c) ARNet 5.1 SDK and Full
				//      The only assembly info (assembly name) should be updated.
				@"(?:<%@)\s(?:Register)[^>]+(?:Assembly=""(?<assembly>.*?)(?:"")[^>]+(?:%>)"
			};
			// The patterns run in order over the text already changed by the earlier ones, so the
			// generic pattern c) also meets directives a) and b) already rewrote.
			foreach ( string expression in expressionArray )
			{
				var assemblyRegex = new Regex( expression, RegexOptions.IgnoreCase );
				foreach ( Match match in assemblyRegex.Matches( content ) )
				{
					if ( match.Success )
					{
						var assembly = match.Result( "${assembly}" );
						// Pattern c) has no version group; the result is then empty and the
						// version is left unchanged.
						var version = match.Result( "${version}" );
						var mappedName = ConvertProjectTask.MapAssembly( assembly );
						// Assemblies with no mapping are left as they are.
						if ( !string.IsNullOrEmpty( mappedName ) )
						{
							var matched = match.ToString();
							var replacement = ReplaceCaseInsensitive(matched, @"Assembly=""" + assembly, @"Assembly=""" + mappedName );
							if ( !string.IsNullOrEmpty( version ) )
								replacement = replacement.Replace( "Version=" + version, "Version=12.3.18660.0" );
							// Ends with one token in every rewritten directive, whichever token it
							// held before.
							replacement = replacement.Replace( "d557f2f30a260da2", @"cc4967777c49a3ff" );
							// Replace affects every identical copy of the directive in the file.
							content = content.Replace( matched, replacement );
						}
					}
				}
			}

			// 3. Replace namespaces in register directives
			var nameSpaceRegex = new Regex( @"(?:<%@)\s(?:Register)[^>]+(?:Namespace=""(?<namespace>.*?)"")[^>]+(?:%>)", RegexOptions.IgnoreCase );
			foreach ( Match match in nameSpaceRegex.Matches( content ) )
			{
				if ( match.Success )
				{
					var nameSpace = match.Result( "${namespace}" );
					var mappedNamespaces = CodeProcessor.MapNamespace( nameSpace );
					// Namespaces with no mapping are skipped; when several are mapped, only the
					// first is used.
					if ( mappedNamespaces == null || mappedNamespaces.Count == 0 )
						continue;

					var mappedNamespace = mappedNamespaces[ 0 ];
					var matched = match.ToString();
					// The closing quote is part of the search, so a namespace that merely starts
					// with the same text is not changed.
					var replacement = ReplaceCaseInsensitive(matched, @"Namespace=""" + nameSpace + @"""", @"Namespace=""" + mappedNamespace + @"""");
					content = content.Replace( matched, replacement );
				}
			}

			// Viewer code is updated in full update mode only
			if ( ProcessingMode != ProcessingMode.FullUpdate )
				return content;

			// 4. Changing Viewer to WebViewer
			var viewerRegex = new Regex(@"(?:<%@)\s(?:Register)[^>]+(?:TagPrefix=""(?<prefix>.*?)"")[^>]+(?:%>)");
			foreach ( Match match in viewerRegex.Matches( content ) )
			{
				if ( match.Success )
				{
					var prefix = match.Result( "${prefix}" );
					// Each tag prefix is tried, so tags are renamed under any registered prefix;
					// the replacements are case-sensitive.
					if ( !string.IsNullOrEmpty( prefix ) )
					{
						content = content.Replace( "<" + prefix + ":WebReportViewer", "<" + prefix + ":WebViewer" );
						content = content.Replace( "</" + prefix + ":WebReportViewer>", "</" + prefix + ":WebViewer>" );
					}
				}
			}

			// 5. Replacing DataDynamics.Reports module names
			return ScriptUpdater.ReplaceDataDynamicsNames( content, string.Empty, assemblyAlias );
		}

		/// <summary>
		/// Case-insensitive literal replace: the search text is escaped and "$" in the replacement
		/// doubled so neither is read as regex syntax. Example: replacement "a$1" is inserted as
		/// "a$1", not as a group reference.
		/// </summary>
		private static string ReplaceCaseInsensitive(string input, string search, string replacement)
		{
			string result = Regex.Replace(
				input,
				Regex.Escape(search),
				replacement.Replace("$", "$$"),
				RegexOptions.IgnoreCase
			);
			return result;
		}

		#endregion
	}
}
