/*
 * Shows a boolean parameter as a True and a False radio button inside the panel the base class
 * supplies. Both buttons are two-way bound to the model's Value, and the returned collection holds
 * both bindings so they are released together. For theming, the control exposes the elements of
 * both buttons and reports no child colorable controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Configuration.Localization;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Views.Services.ControlLocalization;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
	internal class BoolParameterControl : ParameterControlBase, IColorableControl
	{
		private RadioButton _rbTrue;
		private RadioButton _rbFalse;

		public BoolParameterControl(ParameterViewModel model) : base(model)
		{
		}

		protected override IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
		{
			_rbTrue = new RadioButton { Dock = DockStyle.Left, Text = Resources.True, AutoSize = true };
			_rbFalse = new RadioButton { Dock = DockStyle.Left, Text = Resources.False, AutoSize = true };
			// With Dock Left, WinForms docks the control at the bottom of the z-order first, so
			// _rbTrue, added last, takes the left edge and _rbFalse sits to its right.
			contentHolder.Controls.AddRange(new Control[] { _rbFalse, _rbTrue });
			// Both bindings target the same Value, and the second argument of each RadioAdapter is
			// the boolean that button stands for.
			return new DisposablesCollection {
				model.TwoWayBind(_rbTrue, m => m.Value, (m, v) => m.Value = v, new RadioAdapter(_rbTrue, true)),
				model.TwoWayBind(_rbFalse, m => m.Value, (m, v) => m.Value = v, new RadioAdapter(_rbFalse, false))
			};
		}

		#region IColorableControl implementation
		/// <summary>
		/// Relies on BindContentControls having run first, because both fields are null until then
		/// and Concat would throw.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			return _rbTrue.GetComponentElements().Concat(_rbFalse.GetComponentElements());
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }
		#endregion
	}
}
