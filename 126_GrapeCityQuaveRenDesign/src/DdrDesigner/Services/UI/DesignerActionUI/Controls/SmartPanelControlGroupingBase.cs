/*
 * Base for smart panels that group editors for one component: the constructor rejects a null
 * component, stores it, then runs the overridable InitializeComponent inside a
 * SuspendLayoutTransaction.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal class SmartPanelControlGroupingBase : DesignerActionContainer
	{
		protected object _component;

		protected SmartPanelControlGroupingBase( IServiceProvider serviceProvider, object component ) : 
			base(serviceProvider)
		{
			if ( component == null ) throw new ArgumentNullException("component");

			_component = component;

			using( new SuspendLayoutTransaction(this, true) )
			{
				InitializeComponent();
			}
		}

		protected object Component
		{
			get { return _component; }
			set 
			{
				if (value == null) throw new ArgumentNullException("component");
				_component = value; 
			}
		}

		/// <summary>
		/// The derived overrides call this first, so the control list is empty before they add
		/// their editors.
		/// </summary>
		protected virtual void InitializeComponent()
		{
			this.Controls.Clear();
		}
	}
}
