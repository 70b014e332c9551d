/*
 * Makes seven image buttons act as a single-choice annotation picker bound to a ToolbarViewModel.
 * The constructor stores each button's AnnotationKind in its Tag. BindToModel wires the model's
 * current kind to the buttons' checked state, its availability flag to the dropdown's Enabled, and
 * each click back to the model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal partial class ToolStripAnnotationDropDown : ToolStripDropDown
	{
		private readonly List<ToolStripButton> _buttons;

		public ToolStripAnnotationDropDown()
		{
			InitializeComponent();

			tbArrowAnnotation.Tag = AnnotationKind.Arrow;
			tbCircleAnnotation.Tag = AnnotationKind.Circle;
			tbLineAnnotation.Tag = AnnotationKind.Line;
			tbSquareAnnotation.Tag = AnnotationKind.Square;
			tbTextAnnotation.Tag = AnnotationKind.Text;
			tbImageAnnotation.Tag = AnnotationKind.Image;
			tbBalloonAnnotation.Tag = AnnotationKind.Balloon;

			_buttons = new List<ToolStripButton>
			{
				tbArrowAnnotation
				,tbCircleAnnotation
				,tbLineAnnotation
				,tbSquareAnnotation
				,tbTextAnnotation
				,tbBalloonAnnotation
				,tbImageAnnotation
			};
		}

		 public void BindToModel(ToolbarViewModel model)
		{
			model.Bind(
				m => m.CurrentAnnotationKind,
				this,
				(a, b) =>
				{
					// Checked is recomputed for every button, so only the button whose tag matches
					// is checked. None matches no tag and leaves all buttons unchecked.
					_buttons.ForEach(button => button.Checked = ((AnnotationKind)button.Tag) == b);
				});

			model.Bind(
				m => m.AnnotationButtonsAvailable,
				this,
				(a, b) =>
				{
					a.Enabled = b;
				});

			var setAnnotationKind = new EventHandler((btn, _) =>
			{
				var tag = ((AnnotationKind)((ToolStripButton)btn).Tag);
				// Clicking the button for the current kind sets it back to None, so a second click
				// deselects it.
				model.CurrentAnnotationKind = model.CurrentAnnotationKind == tag ? AnnotationKind.None : tag;
			});

			_buttons.ForEach(btn => btn.Click += setAnnotationKind);
		}
	}
}
