/*
 * Find and replace settings: SearchOptions flags, switches for option visibility and clearing
 * bookmarks, and search and replace history lists exposed by getter only, so callers edit their
 * contents. Assign copies from another instance.
 */
using System.Collections.Generic;
using VelneNo.Common;
using VelneNo.Editor;
using VelneNo.Editor.CodeCompletion;
using VelneNo.Editor.TextSource;
using VelneNo.Syntax;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal interface IFindReplaceSettings : IEditorOptionsBase, IImport, IExport
	{
		void Assign(IFindReplaceSettings source);

		SearchOptions SearchOptions { get; set; }
		bool OptionsVisible { get; set; }
		bool ClearBookmarks { get; set; }
		IList<string> SearchList { get; }
		IList<string> ReplaceList { get; }
	}
}
