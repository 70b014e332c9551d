/*
 * Base for converting ASP.NET markup items: global.asax, .ashx, .asmx, .ascx and .aspx.
 * CreateWebFile picks the subclass from the file name, and the constructor gathers related child
 * items from nested ProjectItems or, when that is null, from a VSWebProjectItem's RelatedFiles.
 * Modify reads the main file, applies a fixed Samples rename and the subclass's ProcessContent,
 * writes the result back, then hands each child to the project's code processor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms.Design;
using EnvDTE;
using GrapeCity.QuaveRen.General;
using VsWebSite;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	internal abstract class WebFile : IConvertableProjectItem
	{
		private readonly string _projectItemFileName;
		private readonly ProjectItem _projectItem;
		private readonly ProcessingMode _processingMode;
		/// <summary>
		/// This encoding is used for writing the main file and is passed to ModifyCodeDummy, while
		/// reading goes through ARReportConverter.CreateStreamReader.
		/// </summary>
		private readonly Encoding _encodingToWrite;

		#region Item management

		private readonly IList<string> _childFiles = new List<string>();
		private readonly IList<ProjectItem> _allChildItems = new List<ProjectItem>();

		public static WebFile CreateWebFile( ProcessingMode processingMode, ProjectItem webItem, IUIService uiService, Encoding encodingToWrite )
		{
			var mainFile = webItem.get_FileNames( 0 );
			var fileName = Path.GetFileName( mainFile );
			// Tests run in this order, so global.asax matches by exact name first, and a name with
			// none of these endings gives null.
			if ( fileName.Equals( "GLOBAL.ASAX", StringComparison.InvariantCultureIgnoreCase ) )
				return new AsaxFile( processingMode, webItem, uiService, encodingToWrite );
			if ( fileName.EndsWith( ".ASHX", StringComparison.InvariantCultureIgnoreCase ) )
				return new AshxFile( processingMode, webItem, uiService, encodingToWrite );
			if ( fileName.EndsWith( ".ASMX", StringComparison.InvariantCultureIgnoreCase ) )
				return new AsmxFile( processingMode, webItem, uiService, encodingToWrite );
			if ( fileName.EndsWith( ".ASCX", StringComparison.InvariantCultureIgnoreCase ) || fileName.EndsWith( ".ASPX", StringComparison.InvariantCultureIgnoreCase ) )
				return new AspxFile( processingMode, webItem, uiService, encodingToWrite );
			return null;
		}

		protected abstract string ProcessContent( string content, string assemblyAlias );

		protected WebFile( ProcessingMode processingMode, ProjectItem webItem, IUIService uiService, Encoding encodingToWrite )
		{
			_processingMode = processingMode;
			_projectItem = webItem;
			_projectItemFileName = _projectItem.get_FileNames( 0 );
			_encodingToWrite = encodingToWrite;

			// Without nested ProjectItems, related files come from the VSWebProjectItem object
			// instead; a FileNotFoundException there can leave the child lists empty or partly
			// filled.
			if ( _projectItem.ProjectItems != null )
			{
				foreach ( ProjectItem childItem in _projectItem.ProjectItems )
				{
					_allChildItems.Add( childItem );
					_childFiles.Add( childItem.get_FileNames( 0 ) );
				}
			}
			else
			{
				try
				{
					WebProjectInit();
				}
				catch (FileNotFoundException)
				{
					// workaround: Microsoft.Build.Exceptions.InvalidProjectFileException: Cannot find the specified file "some.aspx".
				}
			}
		}

		/// <summary>
		/// Does nothing unless the item's Object is a VSWebProjectItem, and Unload sits in finally
		/// so the item is unloaded even if reading RelatedFiles throws.
		/// </summary>
		void WebProjectInit()
		{
			var webItem = _projectItem.Object as VSWebProjectItem;
			if ( webItem == null )
				return;

			webItem.Load();
			try
			{
				if ( webItem.ProjectItem != null )
					for ( var i = 1; i <= webItem.RelatedFiles.Count; i++ )
					{
						var childItem = webItem.RelatedFiles.Item( i );
						if ( childItem != null )
						{
							_allChildItems.Add( childItem );
							_childFiles.Add( childItem.get_FileNames( 0 ) );
						}
					}
			}
			finally
			{
				webItem.Unload();
			}
		}

		#endregion

		#region IConvertableProjectItem interface

		protected ProcessingMode ProcessingMode
		{
			get
			{
				return _processingMode;
			}
		}

		public void Dispose()
		{}

		public EnvDTE.Project ContainingProject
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
		/// Returns false and changes nothing when no code processor exists; the main document is
		/// closed or saved before its file is read from disk.
		/// </summary>
		public bool Modify(IConvertationContext context)
		{
			var processor = context.FindCodeProcessor( ContainingProject );
			if ( processor == null )
				return false;

			if ( _projectItem.Document != null )
				_projectItem.Document.Close( vsSaveChanges.vsSaveChangesPrompt );
			else if ( !_projectItem.Saved )
				_projectItem.Save( string.Empty );


			string oldContent;
			using ( var stream = new FileStream( _projectItemFileName, FileMode.Open, FileAccess.Read, FileShare.Read ) )
			using ( var reader = ARReportConverter.CreateStreamReader( stream ) )
				oldContent = reader.ReadToEnd();

		    // This rename runs in every mode before ProcessContent, so it applies even when
		    // ProcessContent returns its input.
		    oldContent = oldContent.Replace("DataDynamics.QuaveRen.Samples","GrapeCity.QuaveRen.Samples");
			var newContent = ProcessContent( oldContent, processor.GetAssemblyAlias( _projectItem ) );

			// FileMode.Create truncates, so the processed text fully replaces the old content.
			using ( var stream = new FileStream( _projectItemFileName, FileMode.Create, FileAccess.Write, FileShare.Read ) )
			using ( var writer = new StreamWriter( stream, _encodingToWrite ) )
				writer.Write( newContent );

			foreach ( var childItem in _allChildItems )
			{
				if ( childItem.Document != null )
					childItem.Document.Close( vsSaveChanges.vsSaveChangesPrompt );
				else if ( !childItem.Saved )
					childItem.Save( string.Empty );

                string itemName = childItem.get_FileNames(0);


                try
                {
                    // The main web item is loaded around each child's processing and unloaded in
                    // finally, and a FileNotFoundException from either call is ignored.
                    WebProjectItemLoad();
                }
                catch (FileNotFoundException)
                {
                    // workaround: Microsoft.Build.Exceptions.InvalidProjectFileException: Cannot find the specified file "some.aspx".
                }

                try
                {
                    // When the DTE version string is "14.0" and the child has a file name,
                    // ModifyCodeDummy runs and then ModifyCode with an extra false argument;
                    // otherwise the two-argument ModifyCode is used.
                    if (itemName != null && this._projectItem.DTE.Version == "14.0")
                    {
                        processor.ModifyCodeDummy(itemName, _encodingToWrite, _processingMode);
                        processor.ModifyCode(childItem, false, _processingMode);
                    }
                    else
                    {
                        processor.ModifyCode(childItem, _processingMode);
                    }
                }
			    finally
			    {
			        try
			        {
			            WebProjectItemUnload();
			        }
			        catch (FileNotFoundException)
			        {
			            // workaround: Microsoft.Build.Exceptions.InvalidProjectFileException: Cannot find the specified file "some.aspx".
			        }
			    }
			}
			return true;
		}

		void WebProjectItemLoad()
		{
			var webItem = _projectItem.Object as VSWebProjectItem;
			if ( webItem == null )
				return;

			webItem.Load();
		}

		void WebProjectItemUnload()
		{
			var webItem = _projectItem.Object as VSWebProjectItem;
			if ( webItem == null )
				return;

			webItem.Unload();
		}

		public override string ToString()
		{
			return _projectItem.get_FileNames( 0 );
		}

		public string GetDisplayName()
		{
			return _projectItem.get_FileNames( 0 );
		}

		public bool CanBeSkipped
		{
			get
			{
				// Only the processing mode decides here, so outside full update every web item can
				// be skipped.
				return _processingMode != ProcessingMode.FullUpdate;
			}
		}
		#endregion
	}
}
