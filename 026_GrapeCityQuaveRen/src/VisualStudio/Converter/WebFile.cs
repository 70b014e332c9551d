/*
 * Converts web project items such as Global.asax, handlers, services, pages, user controls and
 * web.config by rewriting their text and then passing their child items to a code processor.
 * CreateWebFile picks a subclass by file name, and the constructor gathers children from the
 * item's ProjectItems or, failing that, from the web-site item's related files. Modify saves the
 * item, reads it from disk, renames the sample namespace, lets the subclass's ProcessContent
 * rewrite the text with the processor's assembly alias, and writes it back. It then saves each
 * child and hands it to the processor while the web-site item is loaded.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms.Design;
using EnvDTE;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    internal abstract class WebFile : IConvertableProjectItem
    {
		private readonly string _projectItemFileName;
		private readonly ProjectItem _projectItem;
		private readonly ProcessingMode _processingMode;
		private readonly Encoding _encodingToWrite;
        /// <summary>
        /// Holds the first file name of each entry in _allChildItems, in the same order; both lists
        /// are filled together, only in the constructor and WebProjectInit.
        /// </summary>
        private readonly System.Collections.Generic.IList<string> _childFiles;
        private readonly System.Collections.Generic.IList<ProjectItem> _allChildItems;

        protected abstract string ProcessContent(string content, string assemblyAlias);

	    /// <summary>
	    /// Picks a subclass from the item's first file name, testing in this order: exact
	    /// Global.asax, then .ashx, .asmx, .ascx or .aspx suffixes, then a web.config suffix, all
	    /// case-insensitive. Any other file yields null, so callers must check; for example
	    /// Default.aspx gives an AspxFile and Site.Master gives null.
	    /// </summary>
	    public static WebFile CreateWebFile(ProcessingMode processingMode, ProjectItem webItem, IUIService uiService, Encoding encodingToWrite)
        {
            var fileName = Path.GetFileName(webItem.FileNames[0]);
            if (fileName.Equals("GLOBAL.ASAX", StringComparison.InvariantCultureIgnoreCase))
            {
                return new AsaxFile(processingMode, webItem, uiService, encodingToWrite);
            }
            
            if (fileName.EndsWith(".ASHX", StringComparison.InvariantCultureIgnoreCase))
            {
                return new AshxFile(processingMode, webItem, uiService, encodingToWrite);
            }
            
            if (fileName.EndsWith(".ASMX", StringComparison.InvariantCultureIgnoreCase))
            {
                return new AsmxFile(processingMode, webItem, uiService, encodingToWrite);
            }
            
            if (fileName.EndsWith(".ASCX", StringComparison.InvariantCultureIgnoreCase) || fileName.EndsWith(".ASPX", StringComparison.InvariantCultureIgnoreCase))
            {
                return new AspxFile(processingMode, webItem, uiService, encodingToWrite);
            }

            // A suffix test, so a name such as MyWeb.config also matches, while Web.Release.config
            // does not.
            if (fileName.EndsWith("web.config", StringComparison.InvariantCultureIgnoreCase))
            {
                return new WebConfigFile(processingMode, webItem, uiService, encodingToWrite);
            }

            return null;
        }

        protected WebFile(ProcessingMode processingMode, ProjectItem webItem, IUIService uiService, Encoding encodingToWrite)
        {
            _childFiles = new System.Collections.Generic.List<string>();
            _allChildItems = new System.Collections.Generic.List<ProjectItem>();

            _processingMode = processingMode;
            _projectItem = webItem;
            _projectItemFileName = _projectItem.FileNames[0];
			_encodingToWrite = encodingToWrite;

		    // Children come from ProjectItems first; the related-files lookup below runs only when
		    // ProjectItems is null or empty.
		    if (_projectItem.ProjectItems != null)
		    {
		        foreach (ProjectItem childFile in _projectItem.ProjectItems)
		        {
		            _allChildItems.Add(childFile);
		            _childFiles.Add(childFile.FileNames[0]);
		        }
		        
                if (_allChildItems.Count > 0)
                {
                    return;
                }
		    }
       
		    // A FileNotFoundException during that lookup is ignored, leaving the item with no
		    // children rather than failing construction.
		    try
		    {
		        WebProjectInit();
		    }
		    catch (FileNotFoundException)
		    {
		    }
        }

        /// <summary>
        /// Applies only when the item's Object is a VSWebProjectItem; it must be loaded before
        /// RelatedFiles is read, and it is unloaded in the finally even if reading throws.
        /// </summary>
        private void WebProjectInit()
        {
            var webProjectItem = _projectItem.Object as VsWebSite.VSWebProjectItem;
            if (webProjectItem != null)
            {
                webProjectItem.Load();

                try
                {
                    if (webProjectItem.ProjectItem != null)
                    {
                        var index = 1;
                        // RelatedFiles is indexed from 1, so the loop runs up to Count inclusive;
                        // null entries are skipped.
                        while (index <= webProjectItem.RelatedFiles.Count)
                        {
                            var childFile = webProjectItem.RelatedFiles.Item(index);
                            if (childFile != null)
                            {
                                _allChildItems.Add(childFile);
                                _childFiles.Add(childFile.FileNames[0]);
                            }

                            ++index;
                        }
                    }
                }
                finally
                {
                    webProjectItem.Unload();
                }
            }
        }

        protected ProcessingMode ProcessingMode
        {
            get { return _processingMode; }
        }

        public void Dispose()
        {
		}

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

        public System.Collections.Generic.IList<string> ChildFiles
        {
			get
			{
				return _childFiles;
			}
		}

        /// <summary>
        /// Returns false without touching any file when the context has no code processor for the
        /// containing project; otherwise rewrites the main file, passes each child to that
        /// processor, and returns true.
        /// </summary>
        public virtual bool Modify(IConvertationContext context)
        {
            var result = context.FindCodeProcessor(ContainingProject);
            if (result == null)
            {
                return false;
            }

            // Saving the open document or unsaved item first makes the disk copy current, since
            // the rewrite below reads and overwrites the file directly.
            if (_projectItem.Document != null)
            {
                _projectItem.Document.Close(vsSaveChanges.vsSaveChangesYes);
            }
            else if (!_projectItem.Saved)
            {
                _projectItem.Save(string.Empty);
            }

            string content;
            using (var stream = new FileStream(_projectItemFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (var reader = ARReportConverter.CreateStreamReader(stream))
                {
                    content = reader.ReadToEnd();
                }
            }

            // This ordinal replace runs before ProcessContent, so subclasses already see the
            // renamed sample namespace.
            content = content.Replace("DataDynamics.QuaveRen.Samples", "GrapeCity.QuaveRen.Samples");
            content = this.ProcessContent(content, result.GetAssemblyAlias(_projectItem));

            // FileMode.Create truncates the file, which is then rewritten in _encodingToWrite,
            // possibly not the encoding it was read in.
            using (var stream = new FileStream(_projectItemFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                using (var writer = new StreamWriter(stream, _encodingToWrite))
                {
                    writer.Write(content);
                }
            }

            // Children are handled only after the main file is written; each is saved first so the
            // code processor works on current disk contents.
            foreach (var childItem in _allChildItems)
            {
                if (childItem.Document != null)
                {
                    childItem.Document.Close(vsSaveChanges.vsSaveChangesYes);
                }
                else if (!childItem.Saved)
                {
                    childItem.Save(string.Empty);
                }

                var childItemName = childItem.FileNames[0];

                // The web-site item is loaded for each child and unloaded in the finally; a
                // FileNotFoundException from either step is ignored so the child is still
                // processed.
                try
                {
                    WebProjectItemLoad();
                }
                catch (FileNotFoundException)
                {
                }

                try
                {
                    // When the host's DTE version string is exactly 14.0 and the child has a path,
                    // ModifyCodeDummy runs on that path before ModifyCode with an extra false
                    // argument; any other version uses the two-argument overload.
                    if (childItemName != null && ((_DTE) (_projectItem.DTE)).Version == "14.0")
                    {
                        result.ModifyCodeDummy(childItemName, _encodingToWrite, _processingMode);
                        result.ModifyCode(childItem, false, _processingMode);
                    }
                    else
                    {
                        result.ModifyCode(childItem, _processingMode);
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
                    }
                }
            }

            return true;
        }

        private void WebProjectItemLoad()
        {
            var webProjectItem = _projectItem.Object as VsWebSite.VSWebProjectItem;
            if (webProjectItem != null)
            {
                webProjectItem.Load();
            }
        }

        private void WebProjectItemUnload()
        {
            var webProjectItem = _projectItem.Object as VsWebSite.VSWebProjectItem;
            if (webProjectItem != null)
            {
                webProjectItem.Unload();
            }
        }

        public override string ToString()
        {
            return _projectItem.FileNames[0];
        }

        public string GetDisplayName()
        {
            return _projectItem.FileNames[0];
        }

	    /// <summary>
	    /// True for every processing mode except FullUpdate.
	    /// </summary>
	    public bool CanBeSkipped
	    {
	        get { return !(_processingMode == ProcessingMode.FullUpdate); }
	    }

        public void Delete()
        {
            _projectItem.Delete();
        }
    }
}
