/*
 * Design-time support for the SharpGraph chart control. Initialize stores the control, makes this
 * designer its CurrentDesigner and subscribes to component-change notifications from the design
 * host. The verb handlers forward UI commands to the control. RaiseChanging and RaiseChanged
 * report edits back to the host. When the component used as the chart's DataSource changes or is
 * removed, the designer asks the chart to clear bindings that are no longer valid.
 */
using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Chart;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	internal sealed class ChartDesigner : ControlDesigner, SharpGraph.IChartDesigner, IDesigner
	{
		private SharpGraph sg;
		#region public ChartDesigner()

		public ChartDesigner()
		{
			// These verbs appear in the designer's verb list. Each label passes through
			// SR.GetString, which returns its key unchanged.
			DesignerVerb[] verbs = new DesignerVerb[] 
				{
					new DesignerVerb(SR.GetString(Res.Designer_Verb_Load), new EventHandler(OnLoadXML)),
					new DesignerVerb(SR.GetString(Res.Designer_Verb_SaveAs), new EventHandler(OnSaveXML)),
					new DesignerVerb(SR.GetString(Res.Designer_Verb_ChartDesigner), new EventHandler(OnCustomize)),
					new DesignerVerb(SR.GetString(Res.Designer_Verb_Wizard), new EventHandler(OnWizard)),
					new DesignerVerb(SR.GetString(Res.Designer_Verb_Clear), new EventHandler(OnClear))
				};
			Verbs.AddRange(verbs);
		}

		#endregion

		#region public override void Initialize(IComponent component)

		public override void Initialize(System.ComponentModel.IComponent component)
		{
			// The cast throws if the designer is attached to anything other than a SharpGraph. The
			// control is linked to this designer before base initialization runs.
			sg = (SharpGraph)component;
			sg.CurrentDesigner = this;
			base.Initialize (component);

			// These events fire for every component on the design surface, so both handlers filter
			// for the chart's own data source.
			IComponentChangeService iccs = (IComponentChangeService)GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
			iccs.ComponentChanged += new System.ComponentModel.Design.ComponentChangedEventHandler(iccs_ComponentChanged);
			iccs.ComponentRemoved += new ComponentEventHandler(iccs_ComponentRemoved);
		}

		#endregion

		#region public override void OnSetComponentDefaults()

		public override void OnSetComponentDefaults()
		{
			// A newly dropped chart starts at 250 by 150 pixels and then loads the default XML
			// template.
			sg.Size = new System.Drawing.Size(250,150);
			InitializeFromDefaultTemplate();
		}

		#endregion

		#region protected override void Dispose(bool disposing)

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Clearing sg makes the host event handlers skip their work after disposal,
				// because both handlers check for null.
				sg = null;
			}
			base.Dispose(disposing);

		}

		#endregion

		#region private void OnLoadXML(object sender, EventArgs e)

		private void OnLoadXML(object sender, EventArgs e)
		{
			sg.DoCommand(UICommand.LoadXmlTemplate);
		}

		#endregion

		#region private void OnSaveXML(object sender, EventArgs e)

		private void OnSaveXML(object sender, EventArgs e)
		{
			sg.DoCommand(UICommand.SaveXmlTemplate);
		}

		#endregion

		#region private void OnCustomize(object sender, EventArgs e)
		/// <summary>
		/// Show customizer of SharpGraph
		/// </summary>
		private void OnCustomize(object sender, EventArgs e)
		{
			sg.DoCommand(UICommand.Customize);
		}

		#endregion

		#region private void OnWizard(object sender, EventArgs e)

		private void OnWizard(object sender, EventArgs e)
		{
			sg.DoCommand(UICommand.ShowWizard);
		}

		#endregion

		#region private void OnClear(object sender, EventArgs e)

		private void OnClear(object sender, EventArgs e)
		{
			sg.DoCommand(UICommand.ClearTemplate);
		}

		#endregion

		#region private void OnRefreshData(object sender, EventArgs e)

		private void OnRefreshData(object sender, EventArgs e)
		{
			sg.DoCommand(UICommand.RefreshData);
		}
		#endregion

		#region protected override void OnContextMenu(int x, int y)

		protected override void OnContextMenu(int x, int y)
		{
			// The chart receives the click point before the base designer handles its own context
			// menu.
			sg.OnContextMenu(new System.Drawing.Point(x, y));
			base.OnContextMenu(x, y);
		}

		#endregion

		#region private void InitializeFromDefaultTemplate()

		/// <summary>
		/// Initialize the control from defualt xml template
		/// </summary>
		private void InitializeFromDefaultTemplate()
		{
			sg.DoCommand(UICommand.LoadDefaultXMLTemplate);
		}

		#endregion

		#region IChartDesigner Members

		public void RaiseChanging()
		{
			// A null member descriptor reports the whole component as changing rather than one
			// property.
			RaiseComponentChanging(null);
		}

		public void RaiseChanged()
		{
			RaiseComponentChanged(null, 1, null);
		}

		private void iccs_ComponentChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
		{
			// Copying the field to a local keeps the null check and the later uses consistent
			// within one call.
			var s = sg;
			if (s != null && e.Component == s.DataSource)
				ClearInvalidBindings();
		}

		private void iccs_ComponentRemoved(object sender, ComponentEventArgs e)
		{
			var s = sg;
			if (s != null && e.Component == s.DataSource)
			{
				// The raw data source is held aside so bindings are checked with no source
				// attached. It is then restored, so the final assignment through the DataSource
				// property sees the real old value when it clears it to null.
				var dataSource = s.DataSourceDirect;
				s.DataSourceDirect = null; // to prevent recursion
				ClearInvalidBindings();
				s.DataSourceDirect = dataSource;
				s.DataSource = null;
			}
		}

		private void ClearInvalidBindings()
		{
			sg.ClearInvalidBindings();
		}
		#endregion

		#region SR class

		/// <summary>
		/// The lookup is an identity function, so, for example, Res.Designer_Verb_Load yields the
		/// verb text "Load".
		/// </summary>
		private static class SR
		{
            public static string GetString(string s)
			{
				return s;
			}
		}

		private static class Res
		{
            public const string Designer_Verb_Load = "Load";
            public const string Designer_Verb_SaveAs = "Save As";
            public const string Designer_Verb_ChartDesigner = "Chart designer";
            public const string Designer_Verb_Wizard = "Wizard";
            public const string Designer_Verb_Clear = "Clear";
        }
		#endregion
	}
}
