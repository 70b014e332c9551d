namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using PageReportModel;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
	using Actions;
	using GrapeCity.QuaveRen.Design.DdrDesigner.CustomReportItems;
	using Services;
	using Services.Data;
	using Tools;

	/// <summary>
	/// Class for extending CustomReportItem designers.
	/// </summary>
	[ToolboxItem(false)]
	public class CustomReportItemDesigner : ReportItemContainerDesigner
	{
		#region Constructors

		public CustomReportItemDesigner() : base()
		{
		}

		#endregion

		#region Adorner Window

		private CustomReportItemBodyGlyph _controlGlyph;

		/// <summary>
		/// Gets the primary glyph used to represent the component.
		/// </summary>
		public override Glyph ControlGlyph
		{
			get
			{
				return _controlGlyph ?? (_controlGlyph = new CustomReportItemBodyGlyph(BehaviorService, this));
			}
		}

		/// <summary>
		/// Gets the CustomReportItem associated with the designer.
		/// </summary>
		protected new GrapeCity.QuaveRen.PageReportModel.CustomReportItem ReportItem
		{
			get
			{
				return (GrapeCity.QuaveRen.PageReportModel.CustomReportItem)base.ReportItem;
			}
		}

		/// <summary>
		/// Initializes the designer.
		/// </summary>
		/// <param name="component">The CustomReportItem to associate with this designer.</param>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// Composition is off by default. Setting it here also installs the action list and the
			// glyph through the property setter.
			SupportsComposition = false;
		}

		/// <summary>
		/// Whether the specified data can be accepted and whether it can self-drag.
		/// </summary>
		public override CompositionCapabilities CanAccept(object data)
		{
			var dataObjectNavigator = data as DataObjectNavigator;
			// Data fields dragged from the report data tree are always refused, even when
			// composition is on.
			if (dataObjectNavigator != null && dataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
			{
				return new CompositionCapabilities(false);
			}

			if (!this.SupportsComposition)
				return new CompositionCapabilities(false, false);
			return base.CanAccept(data);
		}

		/// <summary>
		/// Adds a child report item to report item or component.
		/// </summary>
		/// <param name="designerType">The designer type used to create the report item.</param>
		/// <param name="location">The location in the control that the Item should be added.</param>
		/// <param name="size">The size of the report item.</param>
		/// <returns>Returns the added report item.</returns>
		public override GrapeCity.QuaveRen.PageReportModel.ReportItem Add(Type designerType, DesignPoint location, DesignSize size)
		{
			// With composition off, nothing is added and null is returned, so callers must handle
			// null.
			if (!this.SupportsComposition)
				return null;
			return base.Add(designerType, location, size);
		}

		#endregion

		#region CustomData support
		private CustomPropertyCollectionWrapper _customProperties;

		[ShadowPropertyAttribute(Design.Resources.Ddr.Resources.ResourceKey.CustomReportItemPropertyCustomProperties,
			Design.Resources.Ddr.Resources.ResourceKey.CustomReportItemPropertyCustomPropertiesDescription)]
		[Category("Data")]
		[Browsable(false)]
		public CustomPropertyCollectionWrapper CustomProperties
		{
			get
			{
				// The wrapper is created lazily once and then reused. It wraps the item's
				// collection rather than copying it.
				if (_customProperties == null)
				{
					_customProperties = new Design.DdrDesigner.CustomReportItems.CustomPropertyCollectionWrapper(this.ReportItem.CustomProperties);
				}
				return _customProperties;
			}
		}

		/// <summary>
		/// Copies part of properties of a report item to make a proper clone.
		/// </summary>
		public override void CopyReportItemProperties(PageReportModel.ReportItem fromItem)
		{
			var customItem = fromItem as PageReportModel.CustomReportItem;

			if (this.ReportItem == null || customItem == null)
				return;

			this.ReportItem.Type = customItem.Type;
			this.ReportItem.AltReportItem = customItem.AltReportItem;
			this.ReportItem.Custom = customItem.Custom;
			this.ReportItem.CustomData = customItem.CustomData;
			// Custom properties are appended to any the target already has, not replacing them.
			this.ReportItem.CustomProperties.AddRange(customItem.CustomProperties);
			this.ReportItem.InnerXml = customItem.InnerXml;
		}
		#endregion

		/// <summary>
		/// Override to handle painting.  Return true to indicate the the base class should not paint.
		/// </summary>
		protected virtual bool OnItemPaint(PaintEventArgs pe)
		{
			return false;
		}

		/// <summary>
		/// Gets/sets whether the designer supports composition.
		/// </summary>
		public override bool SupportsComposition
		{
			get { return this._supportsComposition; }
			set
			{
				_supportsComposition = value;

				// Old DefaultCustomActionList entries are removed so only one remains, and the
				// index steps back so the next entry isn't skipped after a removal.
				for (int i = 0; i < ActionLists.Count; i++)
					if (ActionLists[i] is DefaultCustomActionList)
						ActionLists.RemoveAt(i--);
				ActionLists.Add(new DefaultCustomActionList(this));

				// The glyph is recreated because the choice between container and default behavior
				// is made in its constructor.
				_controlGlyph = new CustomReportItemBodyGlyph(BehaviorService, this);
			}
		}

		private bool _supportsComposition;

		#region Glyphs

		/// <summary>
		/// The main Body glyph that represents the component.  This adorner is only responsible for painting 
		/// the component in the report designer.  It is also the default snap surface for the component .
		/// </summary>
		private sealed class CustomReportItemBodyGlyph : ControlBodyGlyph
		{
			private readonly CustomReportItemDesigner _designer;

			/// <summary>
			/// Creates an instance of a CustomReportItemBodyGlyph.
			/// </summary>
			/// <param name="behaviorService">The behavior service this adorner belongs to.</param>
			/// <param name="designer">The designer this glyph belongs to.</param>
			public CustomReportItemBodyGlyph(BehaviorService behaviorService, CustomReportItemDesigner designer) :
				base(behaviorService, designer, (designer != null && designer.SupportsComposition) ?
					new ContainerBehavior() : new DefaultControlBehavior())
			{
				if (designer == null)
					throw new ArgumentNullException("designer");
				_designer = designer;
			}

			private CustomReportItemDesigner Designer
			{
				get
				{
					return _designer;
				}
			}

			/// <summary>
			/// Paints the glyph using the GDI+ graphics object.
			/// </summary>
			/// <param name="pe">A PaintEventArgs that contains information about the paint operation.</param>
			public override void Paint(PaintEventArgs pe)
			{
				base.Paint(pe);

				// Subclasses draw their own look by returning true from OnItemPaint, which skips
				// the default caption.
				if (_designer.OnItemPaint(pe))
					return;

				string caption = GetReportItemTypeCaption(Designer.ReportItem.Type) + " (" + Design.Resources.CommonResources.CustomTitle + ")";

				using (Brush b = GetBackgroundBrush())
				using (Brush f = GetForegroundBrush())
				using (System.Drawing.Font t = GetCaptionFont())
				{
					pe.Graphics.FillRectangle(b, pe.ClipRectangle);
					ControlPaint.DrawBorder3D(pe.Graphics, pe.ClipRectangle, Border3DStyle.RaisedOuter);

					Rectangle labelBounds = pe.ClipRectangle;
					labelBounds.Inflate(-2, -2);

					pe.Graphics.DrawString(caption, t, f, labelBounds);
				}

			}

			static Brush GetBackgroundBrush()
			{
				return new SolidBrush(Color.FromKnownColor(KnownColor.Control));
			}

			static Brush GetForegroundBrush()
			{
				return new SolidBrush(Color.FromKnownColor(KnownColor.ControlText));
			}

			static System.Drawing.Font GetCaptionFont()
			{
				return new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif.Name, 8.0f);
			}

			static string GetReportItemTypeCaption(string type)
			{
				if (string.IsNullOrEmpty(type)) return type;
				try
				{
					// For an assembly-qualified type, the text before the first comma is the full
					// name, and the part after its last dot is shown. Example: "A.B.Chart, Lib"
					// gives "Chart". Without a dot, LastIndexOf returns -1, so s is 0 and the full
					// name is kept.
					int i = type.IndexOf(',');
					if (i >= 0 && i < type.Length)
					{
						string fullName = type.Substring(0, i);
						int s = fullName.LastIndexOf('.') + 1;
						return s >= 0 && s < fullName.Length ? fullName.Substring(s) : fullName;
					}
				}
				catch (ArgumentException)
				{
				}
				return type;
			}
		}
		#endregion

		#region ActionList
		/// <summary>
		/// Provides an action list for the glyphs designer environment action support.
		/// </summary>
		private sealed class DefaultCustomActionList : ContainerActionList
		{
			private readonly CustomReportItemDesigner _designer;

			public DefaultCustomActionList(CustomReportItemDesigner designer) : base(designer)
			{
				_designer = designer;
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection actionItems = new DesignerActionItemCollection();

				foreach (PropertyDescriptor pd in this._designer.ShadowProperties.PropertyDescriptors)
				{
					if (ReportComponentDesigner.IsDesignerProperty(pd, typeof(GrapeCity.QuaveRen.PageReportModel.CustomReportItem)))
						actionItems.Add(
							new DesignerActionPropertyItem(pd, pd.ComponentType == typeof(CustomReportItemDesigner) ? ((IComponent)_designer) : ((IComponent)_designer.ReportItem)));
				}

				if (this._designer.SupportsComposition)
					InferCommandItems(this, actionItems);
				return actionItems;
			}

			#region Commands

			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397, "UpdateGridItemsPropertiesStatus")]
			private CommandStatus OnReportProperties(System.Collections.ICollection paramsIn, out System.Collections.ICollection paramsOut)
			{
				paramsOut = null;
				System.ComponentModel.Design.CommandID cmd = (System.ComponentModel.Design.CommandID)this.PeekExecutionContext();
				if (cmd == null)
					return CommandStatus.UnsupportedCommand;
				// Command IDs 397 and 28 both just open the designer action UI for the component.
				if (cmd.ID == 397 || cmd.ID == 28)//just show the editor
				{
					if (this.Component != null && this.Component.Site != null)
					{
						var uiService = Component.Site.GetService(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService)) as GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;
						if (uiService != null) uiService.ShowUI(this.Component);
					}
				}
				return CommandStatus.NoError;
			}
			#endregion
		}
		#endregion
	}
}
