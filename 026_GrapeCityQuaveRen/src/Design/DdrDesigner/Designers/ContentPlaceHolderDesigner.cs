/*
 * Provides designer support for a placeholder report item (a CustomReportItem) that marks where
 * content goes in a master report. The designer behaves differently depending on whether it sits
 * in a master report. In a master report it exposes ContentText and ConsumeWhiteSpace. Elsewhere
 * it supports composition: it accepts child items, refuses nested placeholders and cannot be
 * moved. Setting SupportsComposition rebuilds the action list and the glyph, and the glyph's
 * constructor picks ContentPlaceHolderBehavior or DefaultControlBehavior from that flag. The glyph
 * paints the body, border, optional grid and label, and the behavior turns dropped report data
 * into a bound Image or TextBox child.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Forms;
	using PageReportModel;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
	using Actions;
	using Services;
	using Services.Data;
	using Tools;

	/// <summary>
	/// Represents the visual component and designer support for the placeholder for master report content.
	/// </summary>
	[System.Runtime.InteropServices.Guid("42708BB1-54C2-42F9-9803-D2680ED9BD70")]
	[ToolboxItem(false)]
	[DisplayName("ContentPlaceHolder"), ToolboxBitmap(typeof(GrapeCity.QuaveRen.Design.Resources.Toolbox.ToolboxResources), "ContentPlaceHolder.bmp")]
	public sealed class ContentPlaceHolderDesigner : ReportItemContainerDesigner
	{
		/// <summary>
		/// Glyph cached by ControlGlyph and replaced on every SupportsComposition set, so the
		/// behavior it carries always matches the current composition flag.
		/// </summary>
		private ContentPlaceHolderControlGlyph controlGlyph;
		private bool supportsComposition;

		/// <summary>
		/// Initializes the designer.
		/// </summary>
		/// <param name="component">The CustomReportItem to associate with this designer.</param>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// Composition is enabled only outside a master report; going through the setter also
			// installs the action list and a matching glyph.
			this.SupportsComposition = !this.IsMasterReport();
		}

		/// <summary>
		/// Initializes the shadow properties to default values for the associated component.
		/// </summary>
		public override void InitializeComponentDefaults()
		{
			base.InitializeComponentDefaults();

			// Stored through the ContentText setter, so the default label ends up as the item's
			// "Text" custom property.
			this.ContentText = GrapeCity.QuaveRen.Design.Resources.CommonResources.ContentPlaceHolderText;
		}

		/// <summary>
		/// Gets the primary glyph used to represent the component.
		/// </summary>
		public override Glyph ControlGlyph
		{
			get
			{
				// Creates the glyph lazily on first access when the SupportsComposition setter has
				// not already built one.
				return this.controlGlyph ?? (this.controlGlyph = new ContentPlaceHolderControlGlyph(this.BehaviorService, this));
			}
		}

		internal new GrapeCity.QuaveRen.PageReportModel.CustomReportItem ReportItem
		{
			get
			{
				return (GrapeCity.QuaveRen.PageReportModel.CustomReportItem)base.ReportItem;
			}
		}

		protected override bool IsApplicable(string propertyName)
		{
			// Because && binds tighter than ||, size, location, name and ID always apply, while
			// ContentText and ConsumeWhiteSpace apply only when IsMasterReport is true.
			return propertyName == "ComponentSize" ||
				propertyName == "ComponentLocation" ||
				propertyName == "ComponentName" ||
				propertyName == "ID" ||
				this.IsMasterReport() &&
				(propertyName == "ContentText" || propertyName == "ConsumeWhiteSpace");
		}

		public override void CopyReportItemProperties(PageReportModel.ReportItem fromItem)
		{
			var customItem = fromItem as PageReportModel.CustomReportItem;

			// Copies nothing unless both this item and the source are CustomReportItems.
			if (this.ReportItem == null || customItem == null)
				return;

			this.ReportItem.Type = customItem.Type;
			this.ReportItem.AltReportItem = customItem.AltReportItem;
			this.ReportItem.Custom = customItem.Custom;
			this.ReportItem.CustomData = customItem.CustomData;
			// Custom properties are added to the existing collection rather than replacing it.
			this.ReportItem.CustomProperties.AddRange(customItem.CustomProperties);
			this.ReportItem.InnerXml = customItem.InnerXml;
		}

		/// <summary>
		/// Gets/sets whether the designer supports composition. Will be disabled if not 
		/// used with a master report.
		/// </summary>
		public override bool SupportsComposition
		{
			get { return this.supportsComposition; }
			set
			{
				this.supportsComposition = value;
 				// Removes every earlier PlaceHolderActionList before adding one, so repeated sets
 				// leave exactly one. The i-- offsets the shift after RemoveAt: with [A, P, B], P
 				// is removed at i=1, i drops to 0, and the loop then checks B at index 1.
 				for (int i = 0; i < this.ActionLists.Count; i++)
 				{
 					if (this.ActionLists[i] is PlaceHolderActionList)
 						this.ActionLists.RemoveAt(i--);
 				}
 				this.ActionLists.Add(new PlaceHolderActionList(this));

				// Rebuilt because the glyph picks its behavior in its constructor from
				// SupportsComposition; the old glyph would keep the previous behavior.
				this.controlGlyph = new ContentPlaceHolderControlGlyph(this.BehaviorService, this);
			}
		}

		/// <summary>
		/// Whether the specified data can be accepted and whether it can self-drag.
		/// </summary>
		public override CompositionCapabilities CanAccept(object data)
		{
			// Without composition, the data is refused outright, and self-drag is refused as well.
			if (!this.SupportsComposition)
			{
				return new CompositionCapabilities(false, false);
			}

			// Refuses data containing another content placeholder, so placeholders cannot be
			// nested inside each other.
			if (Utils.DataContainsContentPlaceHolder(this.GetDesignerHost(), data))
				return new CompositionCapabilities(false);

			return base.CanAccept(data);
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			// When the first child arrives, the glyph area is repainted, because outside a master
			// report the centered label is drawn only while the item has no children.
			if (this.Controls.Count == 1)
			{
				this.BehaviorService.Invalidate(this.ControlGlyph.Bounds);
			}
			base.OnControlAdded(e);
		}

		/// <summary>
		/// Gets and sets the size of the component.
		/// </summary>
		[ShadowPropertyAttribute(
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertySize,
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertySizeDescription)]
		[LocalizedCategory("Layout")]
		[DisplayName("Size")]
		protected override DesignSize ComponentSize
		{
			get { return base.ComponentSize; }
			set
			{
				var report = this.GetReport();
				// Size changes are ignored while the report names a master report; a null report
				// (unsited item) does not block them.
				if (report != null && !string.IsNullOrEmpty(report.MasterReport))
					return;
				base.ComponentSize = value;
			}
		}

		// Content text
		[ShadowPropertyAttribute(
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyContentText,
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyContentTextDescription)]
		[Category("Data")]
		private string ContentText
		{
			get
			{
				// Returns the "Text" custom property as a string, or an empty string when the
				// property is absent.
				var textProperty = this.ReportItem.CustomProperties["Text"];
				if (textProperty != null)
					return textProperty.Value.ToString();

				return string.Empty;
			}
			set
			{
				// Any existing "Text" definition is removed and a new one added, holding the value
				// as an expression built from the string.
				var textProperty = this.ReportItem.CustomProperties["Text"];
				if (textProperty != null)
					this.ReportItem.CustomProperties.Remove(textProperty);

				textProperty = new CustomPropertyDefinition("Text", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(value));
				this.ReportItem.CustomProperties.Add(textProperty);
			}
		}

		/// <summary>
		/// Gets or sets the ConsumeWhiteSpace custom property of the placeholder.
		/// </summary>
		[CplOnly]
		[Category("Appearance"), ShadowPropertyAttribute(
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyConsumeWhiteSpace,
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyConsumeWhiteSpaceDescription)]
		private bool ConsumeWhiteSpace
		{
			get
			{
				var consumeProperty = this.ReportItem.CustomProperties["ConsumeWhiteSpace"];
				// Reads true only when the stored value equals "True" ignoring case; a missing
				// property reads false.
				return consumeProperty != null && consumeProperty.Value.ToString().Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase);
			}
			set
			{
				var consumeProperty = this.ReportItem.CustomProperties["ConsumeWhiteSpace"];
				if (consumeProperty != null)
				{
					// Stored as the string from bool.ToString, i.e. "True" or "False", which the
					// getter parses back case-insensitively.
					consumeProperty.Value = value.ToString();
				}
				else
				{
					this.ReportItem.CustomProperties.Add(new GrapeCity.QuaveRen.PageReportModel.CustomPropertyDefinition("ConsumeWhiteSpace", value.ToString()));
				}
			}
		}

		private GrapeCity.QuaveRen.PageReportModel.Report GetReport()
		{
			// Returns null when the item is not sited or has no report definition, so callers such
			// as the ComponentSize setter must handle null.
			if (this.ReportItem.Site == null)
				return null;
			var pageReport = this.GetReportDefinition();
			if (pageReport == null)
				return null;

			return pageReport.Report;
		}

		// Determines whether the designer is nested in a master report
		private bool IsMasterReport()
		{
			// Without a master content service, the item is treated as not being in a master
			// report.
			return ((this.MasterContentService != null) && this.MasterContentService.IsMaster);
		}

		/// <summary>
		/// Drag, move and drop behavior that the glyph uses only when the designer supports
		/// composition.
		/// </summary>
		private sealed class ContentPlaceHolderBehavior : ContainerBehavior
		{
			public override bool CanMoveGlyph(Glyph glyph)
			{
				var cbg = glyph as ContentPlaceHolderControlGlyph;
				if (cbg != null)
				{
					var cphd = cbg.ComponentDesigner as ContentPlaceHolderDesigner;
					// Placeholders outside a master report cannot be moved; every other case is
					// left to the base behavior.
					if (cphd != null && !cphd.IsMasterReport())
						return false;
				}
				return base.CanMoveGlyph(glyph);
			}

			internal override bool CanAutoResizeGlyph(Glyph glyph)
			{
				// Always allows auto-resizing of the glyph, regardless of its type.
				return true;
			}

			public override void OnDragDrop(Glyph glyph, DragEventArgs e)
			{
				var cpg = glyph as ContentPlaceHolderControlGlyph;
				ContentPlaceHolderDesigner designer;
				// Glyphs that are not placeholder glyphs with a placeholder designer get the
				// default container handling.
				if (cpg == null || (designer = cpg.ComponentDesigner as ContentPlaceHolderDesigner) == null)
				{
					base.OnDragDrop(glyph, e);
					return;
				}
				// Custom handling needs an active drag with data, a behavior service, and a copy
				// or move effect allowed.
				if (!DragDrop.Dragging || DragDrop.BehaviorService == null || e == null ||
					e.Data == null || (e.AllowedEffect & (DragDropEffects.Copy | DragDropEffects.Move)) == DragDropEffects.None)
				{
					base.OnDragDrop(glyph, e);
					return;
				}
				// Handles only drops from the data navigator with no dragged glyphs onto a
				// container that has a designer; only the ReportData category is processed here.
				if (DragDrop.DataObjectNavigator != null && DragDrop.Glyphs == null && DragDrop.ContainerGlyph != null &&
					DragDrop.ContainerGlyph.ComponentDesigner != null)
				{
					var compBehavior = DragDrop.ContainerGlyph.ComponentDesigner as IReportItemCompositeDesigner;
					if (DragDrop.DataObjectNavigator.ObjectCategory == GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data.DataObjectNavigator.Category.ReportData)
					{
						//first clear the Glyphs		
						DefaultControlBehavior.ClearDraggedGlyphs(glyph);
						// Dragged glyphs are cleared and the drag info is rebuilt from this event
						// before the drop point is read from it.
						DragDrop = new DefaultControlBehavior.DragDropInfo(this, glyph, e, false);

						ReportItemDesigner designer2 = null;
						if (compBehavior == null)
						{
							designer2 = DragDrop.ContainerGlyph.ComponentDesigner as ReportItemDesigner;
						}
						else
						{
							// In a composite container, creates an Image when the data is an
							// embedded image collection or suits an image, otherwise a TextBox. It
							// is placed at the drop point converted to grid coordinates, with an
							// empty size.
							var generatedItem = compBehavior.Add(
								DragDrop.DataObjectNavigator.GetObject() is GrapeCity.QuaveRen.PageReportModel.EmbeddedImageCollection ||
								Utils.IsDataSuitableForImage(DragDrop.DataObjectNavigator)
									? typeof(GrapeCity.QuaveRen.PageReportModel.Image)
									: typeof(GrapeCity.QuaveRen.PageReportModel.TextBox),
								designer.ConversionService.ToGridPoint(DragDrop.PointInClient()), new DesignSize());
							// The new item's designer is looked up through the designer host from
							// the item's site; if any step is missing, designer2 stays null.
							if (generatedItem != null && generatedItem.Site != null)
							{
								var designerHost =
								generatedItem.Site.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
								if (designerHost != null) designer2 = designerHost.GetDesigner(generatedItem) as ReportItemDesigner;
							}
						}

						bool done = false;
						var data = DragDrop.DataObjectNavigator.GetObject();
						// Image designers always try Utils.AdjustDataBinding, and text designers
						// try it only for a Report or parameter collection. When the binding is
						// not done, the field-based assignment below runs instead.
						if (designer2 is ImageDesigner || designer2 is TextItemDesigner && (data is GrapeCity.QuaveRen.PageReportModel.Report || data is GrapeCity.QuaveRen.PageReportModel.ReportParameterCollection))
						{
							done = Utils.AdjustDataBinding(designer2, DragDrop.DataObjectNavigator);
						}
						if (!done)
							AssignDataToTextbox(designer2, designer.ReportItem, DragDrop.DataObjectNavigator);

						// Tracking and drag state are reset so the next drag starts from empty
						// state.
						this.TrackingInfo = new DefaultControlBehavior.MouseTrackingInfo();
						DragDrop = new DefaultControlBehavior.DragDropInfo();


						// Returns without calling the base handler so the drop is not handled
						// twice.
						return; // since this is handled by the report items
					}
				}
				base.OnDragDrop(glyph, e);
			}

			/// <summary>
			/// Binds the item to a field taken from a dropped dataset; nothing happens when the
			/// object is not a dataset or has no child nodes.
			/// </summary>
			private static void AssignDataToTextbox(ReportComponentDesigner itemDesigner, GrapeCity.QuaveRen.PageReportModel.ReportItem reportItem, GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data.DataObjectNavigator navigator)
			{
				GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.ISchemaField schemaField = null;
				var ds = navigator.GetObject() as GrapeCity.QuaveRen.PageReportModel.IDataSet;
				// When the dragged object is a dataset with child nodes, the first child node is
				// taken as the field.
				if (ds != null && navigator.Nodes.Count > 0)
					schemaField = navigator.Nodes[0].GetObject() as GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.ISchemaField;

				if (schemaField != null)
				{
					GrapeCity.Enterprise.Data.Expressions.ExpressionInfo outsideExpr;
					string aggregateName;
					// The value expression is built for this custom report item, with a flag
					// marking numeric or date fields.
					var eValue = Utils.GetFieldValueForCustomReportItem(reportItem, navigator, true, Utils.IsNumericOrDateField(schemaField), out outsideExpr, out aggregateName);
					itemDesigner.SetShadowProperty("Value", eValue);

					if (itemDesigner is ImageDesigner)
					{
						// Array-typed fields are read as database images, others as external ones,
						// and the MIME type is set to "image/bmp" in both cases.
						var source = schemaField.DataType.IsArray ? GrapeCity.QuaveRen.PageReportModel.ImageSource.Database : GrapeCity.QuaveRen.PageReportModel.ImageSource.External;
						itemDesigner.SetShadowProperty("Source", source);
						itemDesigner.SetShadowProperty("MIMEType", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("image/bmp"));
					}
				}
			}
		}

		/// <summary>
		/// Paints the placeholder body and reports its children's snap glyphs.
		/// </summary>
		private sealed class ContentPlaceHolderControlGlyph : ControlBodyGlyph
		{
			private ContentPlaceHolderDesigner designer;
			/// <summary>
			/// Base size in points, scaled through the designer's ConversionService when the font
			/// is created.
			/// </summary>
			const float DefaultFontSize = 8; //points

			/// <summary>
			/// Creates an instance of a ContentPlaceHolderControlGlyph.
			/// </summary>
			/// <param name="behaviorService">The behavior service this adorner belongs to.</param>
			/// <param name="designer">The designer this glyph belongs to.</param>
			public ContentPlaceHolderControlGlyph(BehaviorService behaviorService, ContentPlaceHolderDesigner designer)
				: base(behaviorService, designer, designer != null && designer.SupportsComposition ? new ContentPlaceHolderBehavior() : new GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.DefaultControlBehavior())
			{
				// The base constructor already received the designer; the conditional there
				// tolerates null, so the null check happens here.
				if (designer == null)
				{
					throw new ArgumentNullException("designer");
				}
				this.designer = designer;
			}

			/// <summary>
			/// Paints the glyph using the GDI+ graphics object.
			/// </summary>
			/// <param name="pe">A PaintEventArgs that contains information about the paint operation.</param>
			public override void Paint(PaintEventArgs pe)
			{
				base.Paint(pe);

				// Paints the whole clip area white before the border and label.
				pe.Graphics.FillRectangle(Brushes.White, pe.ClipRectangle);

				// Bounds of the item in adorner-window coordinates; the inset pen keeps the silver
				// border inside them.
				var bounds = this.designer.BehaviorService.ControlRectInAdornerWindow(this.designer);

				using (Pen p = new Pen(Brushes.Silver))
				{
					p.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
					Rectangle rectangle = bounds;
					pe.Graphics.DrawRectangle(p, rectangle);
				}

				// The grid is drawn only for composition-capable placeholders when the report
				// designer shows a grid. The graphics state is saved and restored so the
				// translation does not affect later drawing.
				if (this.designer.SupportsComposition && this.designer.ReportDesigner.DrawGrid)
				{
					var gs = pe.Graphics.Save();
					try
					{
						// Shifts the origin to the item's corner so the grid can be drawn from
						// (0,0) with the item's width and height.
						pe.Graphics.TranslateTransform(bounds.Left, bounds.Top);
						Utils.DrawGrid(pe.Graphics, new Rectangle(0, 0, bounds.Width, bounds.Height),
							this.designer.ReportDesigner, Utils.GetBackgroundColor(this.designer), this.designer.ConversionService,
							false);
					}
					finally
					{
						pe.Graphics.Restore(gs);
					}
				}

				// In a master report the label always shows; elsewhere it shows only while the
				// placeholder has no child items.
				if (designer.IsMasterReport() || designer.ReportItem.ReportItems.Count == 0)
				{
					using (var f = GetTextFont())
					{
						var labelBounds = pe.ClipRectangle;
						// Shrinks the label area by 2 pixels on each side, and the text is
						// centered both ways within it.
						labelBounds.Inflate(-2, -2);
						using (var fmt = new StringFormat(StringFormat.GenericDefault) { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Center })
						{
							pe.Graphics.DrawString(this.designer.ContentText, f, Brushes.DimGray, labelBounds, fmt);
						}
					}
				}
			}

			System.Drawing.Font GetTextFont()
			{
				return new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif.Name, designer.ConversionService.ScaleFontSize(DefaultFontSize));
			}

			internal override IEnumerable<Glyph> GetAllSnapGlyphs()
			{
				// With no site or designer host there are no snap glyphs, not even the base ones.
				var provider = this.Component != null ? this.Component.Site : null;
				if (provider == null) { return Enumerable.Empty<Glyph>(); }

				var host = provider.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
 				if (host == null) { return Enumerable.Empty<Glyph>(); }

				// Returns the snap glyphs of all child items' glyphs followed by this glyph's own.
				return Utils.GetItemGlyphs(host, designer.ReportItem.ReportItems).SelectMany(g => g.GetAllSnapGlyphs()).Concat(base.GetAllSnapGlyphs());
			}
		}

		/// <summary>
		/// Provides an action list for the glyphs designer environment action support.
		/// </summary>
		private sealed class PlaceHolderActionList : ContainerActionList
		{
			/// <summary>
			/// Designer whose shadow properties and composition flag drive the items listed.
			/// </summary>
			private readonly ContentPlaceHolderDesigner designer;

			public PlaceHolderActionList(ContentPlaceHolderDesigner designer)
				: base(designer)
			{
				this.designer = designer;
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection actionItems = new DesignerActionItemCollection();

				// Lists each shadow property that applies to a CustomReportItem. Descriptors
				// declared on the designer target the designer itself, and all others target the
				// report item.
				foreach (PropertyDescriptor pd in this.designer.ShadowProperties.PropertyDescriptors)
				{
					if (ReportComponentDesigner.IsDesignerProperty(pd, typeof(GrapeCity.QuaveRen.PageReportModel.CustomReportItem)))
						actionItems.Add(new DesignerActionPropertyItem(pd, pd.ComponentType == typeof(ContentPlaceHolderDesigner) ? ((IComponent)designer) : ((IComponent)designer.ReportItem)));
				}

 				// Command items are added only when the designer supports composition.
 				if (this.designer.SupportsComposition)
 					InferCommandItems(this, actionItems);
				return actionItems;
			}
		}
	}
}
