/*
 * Holds the component that a group of smart panel editors binds to, and gives subclasses one
 * virtual place to build their child controls. The constructor rejects null, stores the component,
 * and only then calls InitializeComponent inside a suspended layout, so overrides can use
 * _component before derived constructors run.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    /// <summary>
    /// Base class for all control groups in a smart panel.
    /// </summary>
    internal class SmartPanelControlGroupingBase : DesignerActionContainer
	{
		protected object _component;

		// PMSControlGroup1
		protected SmartPanelControlGroupingBase(IServiceProvider serviceProvider, object component)
			: base(serviceProvider)
		{
			if (component == null)
			{
				throw new ArgumentNullException("component");
			}
			this._component= component;
			using (new SuspendLayoutTransaction(this, true))
			{
				InitializeComponent();
			}
		}

		// PMSControlGroup2
		protected object Component
		{
			get { return _component; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("component");
				}
				this._component= value;
			}
		}

		/// <summary>
		/// Clears existing children; overrides call this first and then add their own editors.
		/// </summary>
		protected virtual void InitializeComponent()
		{
			this.Controls.Clear();
		}
	}
}
