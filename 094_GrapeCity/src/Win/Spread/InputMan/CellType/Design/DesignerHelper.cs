/*
 * Walks the current call stack to report whether ControlDesigner.InitializeNewComponent is one of
 * the callers.
 */
using System.Diagnostics;
using System.Reflection;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	internal static class DesignerHelper
	{
		public static bool IsCalledByInitializeNewComponent()
		{
			StackTrace stackTrace = new StackTrace();
			// Starting at frame 2 skips this method and its direct caller.
			for (int i = 2; i < stackTrace.FrameCount; i++)
			{
				MethodBase method = stackTrace.GetFrame(i).GetMethod();
				if (method.Name == "InitializeNewComponent" && method.ReflectedType.FullName == "System.Windows.Forms.Design.ControlDesigner")
				{
					return true;
				}
			}
			return false;
		}
	}
}
