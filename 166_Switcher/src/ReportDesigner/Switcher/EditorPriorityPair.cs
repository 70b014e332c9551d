/*
 * Pairs an editor GUID string with an integer priority, both fixed at construction.
 */
using Microsoft.Win32;

namespace ReportDesigner.Switcher
{
	internal class EditorPriorityPair
	{
		public readonly string Guid;
		public readonly int Priority;

		public EditorPriorityPair(string editorGuid, int priority)
		{
			Guid = editorGuid;
			Priority = priority;
		}
	}
}
