/*
 * Refreshes report object names from a SectionReport and lists the two script languages.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Editor
{
	internal interface IReportScriptParser
	{
		void RefreshReportObjects(SectionReport report);
		IEnumerable<string> ObjectNames { get; }
	}

    internal enum ScriptEditorLanguage
    {
        CSharp,
        VbNet
    }
}
