/*
 * Edits a boolean parameter with two radio buttons, True and False, inside the content panel. Each
 * button is bound two-way to the model's Value through a RadioAdapter that carries the value the
 * button stands for. Both bindings are returned as one disposable collection. The buttons are the
 * only colorable elements, and there are no child controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
	internal class BoolParameterControl : ParameterControlBase, IColorableControl
	{
		private RadioButton _rbTrue;
		private RadioButton _rbFalse;

		public BoolParameterControl(ParameterViewModel model) : base (model)
		{
		}

		protected override IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
		{
			_rbTrue = new RadioButton
			{
				Dock = DockStyle.Left,
				Text = Resources.True,
				AutoSize = true
			};
			_rbFalse = new RadioButton
			{
				Dock = DockStyle.Left,
				Text = Resources.False,
				AutoSize = true
			};
			// Docked controls are laid out starting from the last one in the collection, so adding
			// False before True puts True at the far left with False to its right.
			contentHolder.Controls.AddRange(new Control[] { _rbFalse, _rbTrue });

			var col = new DisposablesCollection();
			// Each adapter gets the constant its button represents: true for this one, false for
			// the next.
			col.Add(model.TwoWayBind(_rbTrue, m => m.Value, (m, v) => m.Value = v, new RadioAdapter(_rbTrue, true)));
			col.Add(model.TwoWayBind(_rbFalse, m => m.Value, (m, v) => m.Value = v, new RadioAdapter(_rbFalse, false)));
			return col;
		}

		public IEnumerable<ColorableElement> GetElements()
		{
			// Reads fields that are only assigned in BindContentControls, so it depends on binding
			// having run first.
			return _rbTrue.GetComponentElements().Concat(_rbFalse.GetComponentElements());
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			yield break;
		}

		public Action<IColorableControl> ReApplyColors { get; set; }
	}
}
