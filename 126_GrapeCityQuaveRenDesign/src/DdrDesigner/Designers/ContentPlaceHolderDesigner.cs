/*
 * Designer for a content placeholder report item, whose behavior depends on whether the report
 * being edited is a master report. In a master report the placeholder's shadow properties are
 * locked, composition is off, and its Text and ConsumeWhiteSpace custom properties become
 * editable. In a report that is not a master, composition is on: report items and data can be
 * dropped into the placeholder, and its glyph cannot be moved. Setting SupportsComposition
 * rebuilds both the action list and the control glyph, because the glyph's behavior is fixed when
 * the glyph is constructed. The glyph paints a white body with a silver border, the grid while
 * composing, and the placeholder text.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Utilities;
	using GrapeCity.QuaveRen.Design.Resources;
	using GrapeCity.QuaveRen.Design.Win.Internal;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.Enterprise.Data.Expressions;

	[System.Runtime.InteropServices.Guid("42708BB1-54C2-42F9-9803-D2680ED9BD70")]
	[ToolboxItem(false)]
	[System.Drawing.ToolboxBitmap(typeof(Resources.Toolbox.ToolboxResources), "ContentPlaceHolder.bmp")]
	[DesignerGroup("ContentPlaceHolder")]
	public sealed class ContentPlaceHolderDesigner : ReportItemContainerDesigner
	{
		/// <summary>
		/// Lazily created glyph; it is discarded and rebuilt each time SupportsComposition is
		/// assigned.
		/// </summary>
		private ContentPlaceHolderControlGlyph controlGlyph = null;
		/// <summary>
		/// Backing field for SupportsComposition; it decides the glyph's behavior and whether
		/// command items appear in the action list.
		/// </summary>
		private bool supportsComposition = false;

		/// <summary>
		/// Initializes the designer with the specified component.
		/// </summary>
		public override void Initialize(IComponent component)
		{
            base.Initialize(component);
            // Assigns through the property setter rather than the field, so the
            // PlaceHolderActionList and the glyph are rebuilt to match; a master report gets
            // false.
            this.SupportsComposition = IsMasterReport() == false;

            // In a master report each entry that is a ShadowProperty is made read-only; entries
            // that are not are skipped by the as-cast.
            if (IsMasterReport())
			{
				foreach (string name in this.ShadowProperties.PropertyNames)
				{
					var prop = this.ShadowProperties[name] as ShadowProperty;
					prop?.SetReadonly(true);
				}
            }
		}

		public override void InitializeComponentDefaults()
		{
			base.InitializeComponentDefaults();
			// Seeds the "Text" custom property through the ContentText setter.
			this.ContentText = CommonResources.ContentPlaceHolderText;
		}

		#region RtgCentric

		public override Glyph ControlGlyph
		{
			// Created on first access and then reused until the SupportsComposition setter
			// replaces it.
			get => controlGlyph ?? (controlGlyph = new ContentPlaceHolderControlGlyph(this.BehaviorService, this));
        }

		#endregion RtgCentric

        #region class ContentPlaceHolderBehavior

        /// <summary>
        /// Used only when composition is on (see the glyph constructor); handles data dragged from
        /// the data explorer onto the placeholder.
        /// </summary>
        private sealed class ContentPlaceHolderBehavior : GlyphBehaviorBase
        {
            public override bool CanMoveGlyph(Glyph glyph)
            {
                // A placeholder glyph whose designer is not in a master report cannot be moved;
                // any other glyph falls back to the base rule.
                if (glyph is ContentPlaceHolderControlGlyph glyphItem &&
                    glyphItem.ComponentDesigner is ContentPlaceHolderDesigner typeDesigner &&
                    !typeDesigner.IsMasterReport())
                    return false;

                return base.CanMoveGlyph(glyph);
            }

            /// <summary>
            /// Auto-resize is allowed for every glyph this behavior handles.
            /// </summary>
            internal override bool CanAutoResizeGlyph(Glyph glyph) => true;

            public override void OnDragDrop(Glyph glyph, DragEventArgs e)
            {
                if (glyph is ContentPlaceHolderControlGlyph ctrlGlyph &&
                    ctrlGlyph.ComponentDesigner is ContentPlaceHolderDesigner plhDesigner)
                {
                    // The special path runs only when a drag is active, copy or move is allowed,
                    // the dragged object is report data from the navigator, no glyphs are being
                    // dragged, and a container glyph with a designer exists; every other case goes
                    // to base.OnDragDrop.
                    if (DragDrop.Dragging && DragDrop.BehaviorService != null &&
                        e != null && e.Data != null && ((e.AllowedEffect & (DragDropEffects.Copy | DragDropEffects.Move)) != 0) &&
                        DragDrop.DataObjectNavigator != null && DragDrop.Glyphs == null && DragDrop.ContainerGlyph != null &&
                        DragDrop.ContainerGlyph.ComponentDesigner != null &&
                        DragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
                    {
                        // When the container is not a composite designer, no new item is added and
                        // the data is bound to the container's own designer instead.
                        var containerDesigner = DragDrop.ContainerGlyph.ComponentDesigner as IReportItemCompositeDesigner;

                        /////////
                        // this is the case of a custom data-bindable report item dragged from data explorer tree
                        // over the currently selected content placeholder to create
                        // a child report item already bound to data from the data explorer tree in
                        // the same atomic change set
                        ClearDraggedGlyphs(glyph);

                        // Replaces the drag state with one for this drop; PointInClient below
                        // reads from it.
                        DragDrop = new DragDropInfo(this, glyph, e, false);

                        ReportItem reportItem;
                        // Stays null if the container is neither composite nor a
                        // ReportItemDesigner, or if no designer is found for the added item.
                        ReportItemDesigner dataAssignTo = null;
                        if (containerDesigner == null)
                            dataAssignTo = DragDrop.ContainerGlyph.ComponentDesigner as ReportItemDesigner;
                        else
                        {
                            // Chooses an Image when the dragged object is an embedded image
                            // collection or data suited to an image; otherwise a TextBox.
                            Type typeToAdd = DragDrop.DataObjectNavigator.GetObject() is EmbeddedImageCollection ||
                                DesignerHelpers.IsDataSuitableForImage(DragDrop.DataObjectNavigator)
                                    ? typeof(Image) : typeof(PageReportModel.TextBox);

                            // The drop point is converted to grid coordinates before the new item
                            // is added at it.
                            DesignPoint whereToAdd = plhDesigner.ConversionService.ToGridPoint(DragDrop.PointInClient());
                            reportItem = containerDesigner.Add(typeToAdd, whereToAdd, default(DesignSize));
                            // The designer of the new item is looked up through the designer host
                            // on the item's site.
                            if (reportItem != null && reportItem.Site != null &&
                                reportItem.Site.GetService(typeof(IDesignerHost)) is IDesignerHost host)
                                dataAssignTo = host.GetDesigner(reportItem) as ReportItemDesigner;
                        }

                        bool doAssignDataset = false;
                        var data = DragDrop.DataObjectNavigator.GetObject();
                        // AdjustDataBinding is tried only for image designers, or for text
                        // designers when the dragged object is a Report or a
                        // ReportParameterCollection; its result says whether the binding was
                        // handled.
                        if (dataAssignTo != null &&
                            (dataAssignTo is Designers.ImageDesigner ||
                                (dataAssignTo is TextItemDesigner && (data is Report || data is ReportParameterCollection))))
                        {
                            doAssignDataset = DesignerHelpers.AdjustDataBinding(
                                    (ReportItemDesigner)dataAssignTo, DragDrop.DataObjectNavigator);
                        }

                        // Otherwise the item is bound to the first field of a dragged dataset.
                        if (!doAssignDataset)
                            AssignDataToTextbox(dataAssignTo, plhDesigner.ReportItem, DragDrop.DataObjectNavigator);

                        // Resets tracking and drag state so the next drag starts fresh.
                        TrackingInfo = new MouseTrackingInfo();
                        DragDrop = default;
                    }
                    else
                        base.OnDragDrop(glyph, e);
                }
                else
                    base.OnDragDrop(glyph, e);
            }

            /// <summary>
            /// Binds only when the navigator's object is an IDataSet with at least one child node
            /// whose object is a DataFieldInfo, and uses only the first node; for a dataset with
            /// fields A and B, Value is bound to A.
            /// </summary>
            private static void AssignDataToTextbox(ReportComponentDesigner itemDesigner,
                ReportItem reportItem, DataObjectNavigator navigator)
            {
                IDataSet ds = navigator.GetObject() as IDataSet;
                DataFieldInfo field = null;

                if (ds != null && navigator.Nodes.Count > 0)
                {
                    field = navigator.Nodes[0].GetObject() as DataFieldInfo;
                }

                if (field != null)
                {
                    string dataSetName, fieldLocalName;
                    // The expression is built against the placeholder's report item, passing
                    // whether the field is numeric or a date; the out names are not used here.
                    ExpressionInfo expr = DesignerHelpers.GetFieldValueForCustomReportItem(reportItem, navigator,
                        true, DesignerHelpers.IsNumericOrDateField(field), out dataSetName, out fieldLocalName);
                    itemDesigner.SetShadowProperty("Value", expr);

                    if (itemDesigner is Designers.ImageDesigner)
                    {
                        // An array-typed field gives a Database source, and any other type gives
                        // Embedded; the MIME type is set to a fixed bitmap type either way.
                        ImageSource source = field.DataType.IsArray ? ImageSource.Database : ImageSource.Embedded;
                        itemDesigner.SetShadowProperty("Source", source);
                        itemDesigner.SetShadowProperty("MIMEType", ExpressionInfo.FromString("image/bmp"));
                    }
                }
            }
        }

        #endregion class ContentPlaceHolderBehavior

        #region class ContentPlaceHolderControlGlyph

        /// <summary>
        /// Overrides the ControlGlyph class Paint() method.
        /// </summary>
        private sealed class ContentPlaceHolderControlGlyph : ControlBodyGlyph
        {
            /// <summary>
            /// Defines the default font size of the text in the control.
            /// </summary>
            private const float DefaultFontSize = 8.0f;

            /// <summary>
            /// Owning designer; the constructor rejects null.
            /// </summary>
            private readonly ContentPlaceHolderDesigner designer;

            /// <summary>
            /// The behavior is chosen once, here: DefaultControlBehavior without composition,
            /// ContentPlaceHolderBehavior with it, so a change to the flag needs a new glyph.
            /// </summary>
            public ContentPlaceHolderControlGlyph(BehaviorService behaviorService, ContentPlaceHolderDesigner designer)
                : base(behaviorService, designer, designer == null || !designer.SupportsComposition ?
                    new DefaultControlBehavior() : new ContentPlaceHolderBehavior())
            {
                if (designer == null)
                    throw new ArgumentNullException(nameof(designer));

                this.designer = designer;
            }

            #region paint ControlGlyph

            /// <summary>
            /// Paints the placeholder body, its grid and its text.
            /// </summary>
            /// <param name="pe">Info about the event.</param>
            public override void Paint(PaintEventArgs pe)
            {
                base.Paint(pe);
                // Covers the clip area in white on top of the base paint.
                pe.Graphics.FillRectangle(System.Drawing.Brushes.White, pe.ClipRectangle);
                var boundsInAdorner = this.designer.BehaviorService.ControlRectInAdornerWindow(this.designer);
                using (var p = new System.Drawing.Pen(System.Drawing.Brushes.Silver))
                {
                    // Inset alignment keeps the border inside the control rectangle.
                    p.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                    pe.Graphics.DrawRectangle(p, boundsInAdorner);
                }

                if (this.designer.SupportsComposition && this.designer.ReportDesigner.DrawGrid)
                {
                    // Save and Restore wrap the translation, so the grid is drawn at the local
                    // origin and the transform does not carry over to the text drawn after it.
                    var oldState = pe.Graphics.Save();
                    try
                    {
                        pe.Graphics.TranslateTransform(boundsInAdorner.Left, boundsInAdorner.Top);
                        DesignerHelpers.DrawGrid(pe.Graphics,
                            new System.Drawing.Rectangle(0, 0, boundsInAdorner.Width, boundsInAdorner.Height),
                            this.designer.ReportDesigner, DesignerHelpers.GetBackgroundColor(this.designer),
                            this.designer.ConversionService, false);
                    }
                    finally
                    {
                        pe.Graphics.Restore(oldState);
                    }
                }

                // The text is always shown in a master report; otherwise it is shown only while
                // the placeholder has no child items.
                if (this.designer.IsMasterReport() || this.designer.ReportItem.ReportItems.Count == 0)
                {
                    using (System.Drawing.Font f = this.GetTextFont())
                    {
                        System.Drawing.Rectangle textBounds = pe.ClipRectangle;
                        // Leaves a 2-pixel margin on each side: a 100x40 clip rectangle at (0,0)
                        // becomes 96x36 at (2,2). The text is centred in the clip rectangle, not
                        // in the control bounds.
                        textBounds.Inflate(-2, -2);

                        using (System.Drawing.StringFormat sf = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericDefault)
                        { LineAlignment = System.Drawing.StringAlignment.Center, Alignment = System.Drawing.StringAlignment.Center })
                            pe.Graphics.DrawString(
                                this.designer.ContentText, f, System.Drawing.Brushes.DimGray, textBounds, sf);
                    }
                }
            }

            #endregion paint ControlGlyph

            /// <summary>
            /// Gets an instance of the Font object to apply to the control.
            /// </summary>
            private System.Drawing.Font GetTextFont()
            {
                // An 8-point sans-serif font scaled by the conversion service; the caller disposes
                // it.
                return new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif.Name,
                    this.designer.ConversionService.ScaleFontSize(DefaultFontSize));
            }

            /// <summary>
            /// Snap targets are the snap glyphs of every child item followed by the base ones; the
            /// result is empty when the component is unsited or the site has no designer host.
            /// </summary>
            internal override System.Collections.Generic.IEnumerable<Glyph> GetAllSnapGlyphs()
            {
                var s = Component?.Site;
                if (s == null)
                    return System.Linq.Enumerable.Empty<Glyph>();

                IDesignerHost host = s.GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (host == null)
                    return System.Linq.Enumerable.Empty<Glyph>();

                return System.Linq.Enumerable.Concat(
                    System.Linq.Enumerable.SelectMany(
                        DesignerHelpers.GetItemGlyphs(host, this.designer.ReportItem.ReportItems),
                        g => g.GetAllSnapGlyphs()), base.GetAllSnapGlyphs());
            }
        }

        #endregion class ContentPlaceHolderControlGlyph

        #region Shadow properties

        /// <summary>
        /// Size changes are ignored when the report names a non-empty MasterReport.
        /// </summary>
        [ShadowProperty(nameof(Localization.PropertySize), nameof(Localization.PropertySizeDescription))]
        [LocalizedCategory("Layout")]
        [DisplayName("Size")]
        protected override DesignSize ComponentSize
        {
            get => base.ComponentSize;
            set
            {
                var report = GetReport();
                if (report != null && !string.IsNullOrEmpty(report.MasterReport))
                    return;

                base.ComponentSize = value;
            }
        }

        /// <summary>
        /// Stored as the "Text" custom property; when that entry is missing, an empty string is
        /// returned.
        /// </summary>
        [ShadowProperty(nameof(Localization.PropertyContentText), nameof(Localization.PropertyContentTextDescription))]
        [System.ComponentModel.Category("Data")]
        private string ContentText
        {
            get
            {
                CustomPropertyDefinition cpd = this.ReportItem.CustomProperties["Text"];
                return cpd != null ? cpd.Value.ToString() : string.Empty;
            }
            set
            {
                // The value is replaced by removing the old entry and adding a new one, so only
                // one "Text" entry remains and it moves to the end of the collection.
                CustomPropertyDefinition cpd = this.ReportItem.CustomProperties["Text"];
                if (cpd != null)
                    this.ReportItem.CustomProperties.Remove(cpd);
                cpd = new CustomPropertyDefinition("Text", ExpressionInfo.FromString(value));
                this.ReportItem.CustomProperties.Add(cpd);
            }
        }

        [ShadowProperty(nameof(Localization.PropertyConsumeWhiteSpace), nameof(Localization.PropertyConsumeWhiteSpaceDescription))]
        [System.ComponentModel.Category("Appearance")]
        [CplOnly]
        private bool ConsumeWhiteSpace
        {
            get
            {
                // True only when the stored value reads "True", ignoring case; a missing entry
                // reads as false.
                CustomPropertyDefinition cpd = this.ReportItem.CustomProperties["ConsumeWhiteSpace"];
                return (cpd != null) ? cpd.Value.ToString().Equals("True", StringComparison.InvariantCultureIgnoreCase) : false;
            }
            set
            {
                // Unlike ContentText, an existing entry is updated in place; the value is stored
                // as the bool's text, "True" or "False".
                CustomPropertyDefinition cpd = this.ReportItem.CustomProperties["ConsumeWhiteSpace"];
                if (cpd != null)
                    cpd.Value = (ExpressionInfo)value.ToString();
                else
                    this.ReportItem.CustomProperties.Add(new CustomPropertyDefinition("ConsumeWhiteSpace", (ExpressionInfo)value.ToString()));
            }
        }

        #endregion Shadow properties

        #region RtgCentric

        /// <summary>
        /// Hides the base ReportItem behind a cast; an item that is not a CustomReportItem raises
        /// InvalidCastException.
        /// </summary>
        internal new CustomReportItem ReportItem => (CustomReportItem)base.ReportItem;

        /// <summary>
        /// Returns null when the item is not sited or no report definition is found.
        /// </summary>
        private GrapeCity.QuaveRen.PageReportModel.Report GetReport()
        {
            var site = ReportItem.Site;
            PageReport rep;
            if (site != null && (rep = this.GetReportDefinition()) != null)
                return rep.Report;
            return null;
        }

        /// <summary>
        /// False when there is no master content service.
        /// </summary>
        private bool IsMasterReport() => this.MasterContentService != null && this.MasterContentService.IsMaster;

        /// <summary>
        /// Size, location, name and ID always apply; Text and ConsumeWhiteSpace apply only in a
        /// master report, since &amp;&amp; binds tighter than ||.
        /// </summary>
        protected override bool IsApplicable(string propertyName)
        {
            return propertyName == nameof(ComponentSize)
                || propertyName == nameof(ComponentLocation)
                || propertyName == nameof(ComponentName)
                || propertyName == nameof(ID)
                || IsMasterReport() && (propertyName == nameof(ContentText) || propertyName == nameof(ConsumeWhiteSpace))
                ;
        }

        public override bool SupportsComposition
        {
            get => this.supportsComposition;
            set
            {
                this.supportsComposition = value;

                //--- dirty hack, ActionLists.Clear() removes all
                for (int i = 0; i < this.ActionLists.Count; ++i)
                {
                    // Only PlaceHolderActionList entries are removed, and i-- offsets the shift
                    // after RemoveAt; adding one afterwards leaves exactly one such list.
                    if (this.ActionLists[i] is PlaceHolderActionList)
                    {
                        this.ActionLists.RemoveAt(i--);
                    }
                }
                this.ActionLists.Add(new PlaceHolderActionList(this));
                // A new glyph is required because the behavior is chosen in the glyph constructor.
                this.controlGlyph = new ContentPlaceHolderControlGlyph(this.BehaviorService, this);
            }
        }

        #region class PlaceHolderActionList

        /// <summary>
        /// Lists the shadow properties that pass IsDesignerProperty; each item edits the designer
        /// when the property is declared on the designer type, and the report item otherwise.
        /// </summary>
        private sealed class PlaceHolderActionList : DesignerActionListBase
        {
            private readonly ContentPlaceHolderDesigner designer;

            public PlaceHolderActionList(ContentPlaceHolderDesigner designer) : base(designer)
            {
                this.designer = designer;
            }

            public override Actions.DesignerActionItemCollection GetSortedActionItems()
            {
                Actions.DesignerActionItemCollection dstItems = new Actions.DesignerActionItemCollection();
                foreach (PropertyDescriptor prop in this.designer.ShadowProperties.PropertyDescriptors)
                {
                    if (!IsDesignerProperty(prop, typeof(CustomReportItem)))
                        continue;

                    dstItems.Add(new Actions.DesignerActionPropertyItem(prop,
                        prop.ComponentType == typeof(ContentPlaceHolderDesigner)
                            ? (IComponent) this.designer : this.designer.ReportItem));
                }

                // Command items are added only while composition is on.
                if (this.designer.SupportsComposition)
                    InferCommandItems(this, dstItems);
                return dstItems;
            }
        }

        #endregion class PlaceHolderActionList

        #endregion RtgCentric

        /// <summary>
        /// Without composition nothing is accepted; data containing a content placeholder is
        /// refused, so placeholders are not nested; other data is left to the base check.
        /// </summary>
        public override CompositionCapabilities CanAccept(object data)
        {
            if (!this.SupportsComposition)
                return new CompositionCapabilities(false, false);

            if (DesignerHelpers.DataContainsContentPlaceHolder(GetDesignerHost(), data))
                return new CompositionCapabilities(false);

            return base.CanAccept(data);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // When the first control is added, the whole glyph is invalidated so the placeholder
            // text, painted only while there are no child items, is redrawn.
            if (this.Controls.Count == 1)
                this.BehaviorService.Invalidate(this.ControlGlyph.Bounds);

            base.OnControlAdded(e);
        }

        public override void CopyReportItemProperties(ReportItem fromItem)
        {
            var fromCustomReportItem = fromItem as CustomReportItem;
            {
                // Nothing is copied unless both items exist and the source is a CustomReportItem.
                if (ReportItem == null || fromCustomReportItem == null)
                    return;

                ReportItem.Type = fromCustomReportItem.Type;
                ReportItem.AltReportItem = fromCustomReportItem.AltReportItem;
                this.ReportItem.Custom = fromItem.Custom;
                this.ReportItem.CustomData = fromCustomReportItem.CustomData;
                // The source's custom properties are appended to the existing ones rather than
                // replacing them.
                this.ReportItem.CustomProperties.AddRange(fromItem.CustomProperties);
                this.ReportItem.InnerXml = fromCustomReportItem.InnerXml;
            }
        }
    }
}
