/*
 * Exposes a single static entry point that takes an annotation book and a parent dependency
 * object. Its body is empty, so a call returns at once with no effect.
 */
using GrapeCity.QuaveRen.Viewer.Wpf.View;
using GrapeCity.QuaveRen.Viewer.Wpf.View.Common;
using GrapeCity.QuaveRen.Viewer.Wpf.View.AnnotationEditor;
using System.Windows;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.ViewModel.Annotations;
using GrapeCity.Viewer.Common.Model.Annotations.Markups;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	internal static class AnnotationsDialogLauncher
	{
		public static void ShowAnnotationsDialog(AnnotationBook model, DependencyObject parent)
		{ 
		}
	}
}
