using System;

namespace ReportDesigner.Switcher {
	internal static class Program {
		/// <summary>
		/// With no argument, lists for each report designer version whether its Visual Studio editor
		/// is selectable and active. "SetEditorActive AR12" first makes that version's editor the
		/// default for .rpx, .rdlx and .rdlx-master.
		/// </summary>
		private static void Main(string[] args) {
			if (args.Length == 2 && args[0] == nameof(Logic.SetEditorActive))
				Logic.SetEditorActive((Logic.ArVersions)Enum.Parse(typeof(Logic.ArVersions), args[1], true));
			else if (args.Length > 0) {
				Console.WriteLine("Usage: ReportDesigner.Switcher [SetEditorActive AR7|AR9|AR10|AR11|AR12|AR13]");
				return;
			}
			Console.WriteLine("AR7: selectable {0}, active {1}", Logic.IsAr7EditorSelectable, Logic.IsAr7EditorActive);
			Console.WriteLine("AR9: selectable {0}, active {1}", Logic.IsAr9EditorSelectable, Logic.IsAr9EditorActive);
			Console.WriteLine("AR10: selectable {0}, active {1}", Logic.IsAr10EditorSelectable, Logic.IsAr10EditorActive);
			Console.WriteLine("AR11: selectable {0}, active {1}", Logic.IsAr11EditorSelectable, Logic.IsAr11EditorActive);
			Console.WriteLine("AR12: selectable {0}, active {1}", Logic.IsAr12EditorSelectable, Logic.IsAr12EditorActive);
			Console.WriteLine("AR13: selectable {0}, active {1}", Logic.IsAr13Selectable, Logic.IsAr13Active);
		}
	}
}
