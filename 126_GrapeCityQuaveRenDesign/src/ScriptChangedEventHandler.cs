/*
 * Handler signature for script edits, carrying ScripEditorEventArgs.
 */
namespace GrapeCity.QuaveRen.Design
{
	public delegate void ScriptChangedEventHandler(object sender, ScripEditorEventArgs e);
}
