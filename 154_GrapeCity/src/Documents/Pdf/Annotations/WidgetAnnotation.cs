/*
 * Wraps a PDF widget annotation dictionary and ties it to an optional form field. Visual settings
 * such as border color, background, rotation, captions and icons are kept in the MK sub-dictionary
 * of the widget dictionary, and setters that change them call InvalidateAppearance so the
 * appearance is rebuilt. When a field with a document is attached, building, clearing and painting
 * the appearance go to the renderer from the field's GetFieldKind; GenerateAppearance draws
 * push-button normal, rollover and down forms itself. When the field's Widget2 is this widget,
 * writing goes through the field, and merging keeps widget and field on one shared dictionary. The
 * second namespace adds ActionBase, which turns an action dictionary into a typed wrapper by its S
 * name, and ActionGoTo, which reads its destination and target page from the D entry.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
    using System;
    using System.Drawing;
    using System.Numerics;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using GrapeCity.Documents.Pdf;
    using GrapeCity.Documents.Pdf.Actions;
    using GrapeCity.Documents.Pdf.AcroForms;
    using GrapeCity.Documents.Pdf.Graphics;
    using GrapeCity.Documents.Pdf.Spec;
    using GrapeCity.Documents.Pdf.Wrappers;
    using GrapeCity.Documents.Pdf.Writer;
    using GrapeCity.Documents.Text;
    using GrapeCity.Documents.Drawing;
    using GrapeCity.Documents.OpenType;
    
    
    /// <summary>
    /// Widget annotation. It can be the target of a hide action, and it is stored in PDF objects as
    /// its own dictionary.
    /// </summary>
    public class WidgetAnnotation : GrapeCity.Documents.Pdf.Annotations.AnnotationBase, GrapeCity.Documents.Pdf.Actions.ActionHide.ILinkedObject, GrapeCity.Documents.Pdf.Spec.IPdfObject
    {
        
        internal const GrapeCity.Documents.Pdf.VariableTextJustification DefaultJustification = GrapeCity.Documents.Pdf.VariableTextJustification.LeftJustified;
        
        /// <summary>
        /// Created on first read of Events and then reused, so every caller gets the same
        /// TriggerEvents instance.
        /// </summary>
        private GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation.TriggerEvents m_Events;
        
        /// <summary>
        /// Form field this widget belongs to, or null for a standalone widget. Appearance, drawing,
        /// writing and merge code all check it before use.
        /// </summary>
        private GrapeCity.Documents.Pdf.AcroForms.Field m_Field;
        
        /// <summary>
        /// Wraps an existing dictionary as it is. CreateForMerge passes null here and fills the
        /// dictionary later in CopyFromForMerge.
        /// </summary>
        internal WidgetAnnotation(GrapeCity.Documents.Pdf.Spec.IPdfDict dict) : 
                base(dict)
        {
        }
        
        /// <summary>
        /// The empty style name makes SaveBorder drop the BS and Border entries, while the visible
        /// black color makes it write BC into MK. The empty MK dictionary lets the appearance
        /// getters find a dictionary on a new widget.
        /// </summary>
        public WidgetAnnotation() : 
                base(GrapeCity.Documents.Pdf.Spec.PdfName.Std.Widget)
        {
            this.Flags |= GrapeCity.Documents.Pdf.Annotations.AnnotationFlags.Print;
            this.Border.StyleName = GrapeCity.Documents.Pdf.Spec.PdfName.Std.EmptyName;
            this.Border.BorderColor = System.Drawing.Color.Black;
            this.m_PdfObject.Set(GrapeCity.Documents.Pdf.Spec.PdfName.Std.MK, ((GrapeCity.Documents.Pdf.Spec.IPdfObject)(new GrapeCity.Documents.Pdf.Spec.PdfDict())));
        }
        
        /// <summary>
        /// this() runs first, so the Print flag, border defaults and MK are in place before Rect
        /// and Page are set.
        /// </summary>
        public WidgetAnnotation(GrapeCity.Documents.Pdf.Page page, System.Drawing.RectangleF rect) : 
                this()
        {
            this.Rect = rect;
            this.Page = page;
        }
        
        /// <summary>
        /// Returns null, so this widget is not copied, when it has a field and the merge has no
        /// mapping for that field. For example, a widget whose field was left out of the merge is
        /// dropped. In every other case a new wrapper with no dictionary yet is made. If a mapped
        /// field exists, the new widget is added to that field's Widgets before CopyFromForMerge
        /// runs.
        /// </summary>
        private protected override GrapeCity.Documents.Pdf.Wrappers.PdfWrapperBase CreateForMerge(GrapeCity.Documents.Pdf.MergeDocumentsData forMerge)
        {
            GrapeCity.Documents.Pdf.AcroForms.Field dstField = null;
            if (((this.m_Field != null) 
                        && (!forMerge.TryGetMappedObject<GrapeCity.Documents.Pdf.AcroForms.Field>(this.m_Field, out dstField))))
            {
                return null;
            }
            GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation result = new GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation(((GrapeCity.Documents.Pdf.Spec.IPdfDict)(null)));
            if ((dstField != null))
            {
                dstField.Widgets.Add(result);
            }
            return result;
        }
        
        /// <summary>
        /// There are three cases. If the source is not a widget, or this widget has no field, a
        /// plain base copy is done. If the source widget and its field use separate dictionaries,
        /// the base copy is done and Parent is then removed. If they share one dictionary, this
        /// widget takes the destination field's dictionary instead.
        /// </summary>
        private protected override void CopyFromForMerge(GrapeCity.Documents.Pdf.Wrappers.PdfWrapperBase copyFrom, GrapeCity.Documents.Pdf.MergeDocumentsData forMerge)
        {
            GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation src = (copyFrom as GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation);
            if ((src == null))
            {
                base.CopyFromForMerge(copyFrom, forMerge);
                return;
            }
            // This widget's own field, which is non-null only when it was attached to a field
            // before this copy.
            GrapeCity.Documents.Pdf.AcroForms.Field dstField = this.m_Field;
            if ((dstField == null))
            {
                base.CopyFromForMerge(copyFrom, forMerge);
                return;
            }
            if ((object.ReferenceEquals(src.PdfDict, src.Field.PdfDict) == false))
            {
                base.CopyFromForMerge(copyFrom, forMerge);
                // The Parent key is removed from the copied dictionary, so it holds no Parent
                // entry carried over from the source.
                GrapeCity.Documents.Pdf.Spec.IPdfDictExt.Remove(this.m_PdfObject, GrapeCity.Documents.Pdf.Spec.PdfName.Std.Parent);
                return;
            }
            // The source dictionary is detached only while the base copy runs, then put back. This
            // leaves the source unchanged and keeps the base copy from producing a dictionary
            // separate from the field.
            GrapeCity.Documents.Pdf.Spec.IPdfDict oldDict = src.m_PdfObject;
            src.m_PdfObject = null;
            base.CopyFromForMerge(copyFrom, forMerge);
            src.m_PdfObject = oldDict;
            // Widget and field end up on one dictionary, matching how the source was laid out.
            this.m_PdfObject = dstField.PdfDict;
        }
        
        /// <summary>
        /// The base result is replaced by the MK BC color. It falls back to Transparent when MK or
        /// BC is absent, so a widget read from a file with no BC has no visible border color.
        /// </summary>
        private protected override void LoadBorder()
        {
            base.LoadBorder();
            GrapeCity.Documents.Pdf.Spec.IPdfDict mk;
            if (this.TryGetAppearanceDict2(out mk))
            {
                this.Border.BorderColor = mk.GetColor(GrapeCity.Documents.Pdf.Spec.PdfName.Std.BC, System.Drawing.Color.Transparent);
            }
            else
            {
                this.Border.BorderColor = System.Drawing.Color.Transparent;
            }
        }
        
        /// <summary>
        /// Border style and border color are saved on separate paths. The style entries depend on
        /// StyleName, while the color goes into MK.
        /// </summary>
        private protected override void SaveBorder()
        {
            // With no border object or an empty style name, both BS and Border are removed, so no
            // border style entry is left in the dictionary.
            if (((this.m_Border == null) 
                        || GrapeCity.Documents.Pdf.Spec.IPdfNameExt.IsNullOrEmpty(this.m_Border.StyleName)))
            {
                GrapeCity.Documents.Pdf.Spec.IPdfDictExt.Remove(this.m_PdfObject, GrapeCity.Documents.Pdf.Spec.PdfName.Std.BS);
                GrapeCity.Documents.Pdf.Spec.IPdfDictExt.Remove(this.m_PdfObject, GrapeCity.Documents.Pdf.Spec.PdfName.Std.Border);
            }
            else
            {
                base.SaveBorder();
            }
            // Only a visible color is written to MK BC. An invisible one removes BC, and
            // LoadBorder then reads it back as Transparent.
            if (GrapeCity.Documents.OpenType.ColorVisibilityExtensions.IsVisible(this.Border.BorderColor))
            {
                GrapeCity.Documents.Pdf.Spec.IPdfDict mk = this.GetOrCreateAppearanceDict();
                mk.SetColor(GrapeCity.Documents.Pdf.Spec.PdfName.Std.BC, this.Border.BorderColor, System.Drawing.Color.Transparent);
            }
            else
            {
                GrapeCity.Documents.Pdf.Spec.IPdfDict mk;
                if (this.TryGetAppearanceDict2(out mk))
                {
                    GrapeCity.Documents.Pdf.Spec.IPdfDictExt.Remove(mk, GrapeCity.Documents.Pdf.Spec.PdfName.Std.BC);
                }
            }
        }
        
        /// <summary>
        /// Uses the base check when the document will not write the field. Returns false whenever
        /// the field is to be written and has a Widget2, whichever widget that is.
        /// </summary>
        internal override bool IsContentChanged(GrapeCity.Documents.Pdf.EldeRaDocument doc)
        {
            if ((doc.ShouldWriteObject(this.m_Field) == false))
            {
                return base.IsContentChanged(doc);
            }
            if ((this.m_Field.Widget2 != null))
            {
                return false;
            }
            return base.IsContentChanged(doc);
        }
        
        /// <summary>
        /// When the field's Widget2 is this widget, the field writes the indirect object, so only
        /// one object is emitted for the shared dictionary. Otherwise the widget writes its own.
        /// </summary>
        internal override void WriteIndirectObject(GrapeCity.Documents.Pdf.Writer.PdfDocStreamWriter writer)
        {
            if (((this.m_Field != null) 
                        && (object.ReferenceEquals(this.m_Field.Widget2, this) == true)))
            {
                this.m_Field.WriteIndirectObject(writer);
            }
            else
            {
                base.WriteIndirectObject(writer);
            }
        }
        
        /// <summary>
        /// After the base update, a widget whose field is written and has no Widget2 gets the field
        /// stored under its Parent key, since the two have separate dictionaries.
        /// </summary>
        internal override void UpdateAppearance()
        {
            base.UpdateAppearance();
            if ((this.Doc.ShouldWriteObject(this.m_Field) 
                        && (this.m_Field.Widget2 == null)))
            {
                this.m_PdfObject.SetSilent(GrapeCity.Documents.Pdf.Spec.PdfName.Std.Parent, this.m_Field);
            }
        }
        
        /// <summary>
        /// Subscribed to every ButtonAppearance wrapper made by this widget, so any change to the
        /// MK settings through it marks the appearance for rebuilding.
        /// </summary>
        private void OnButtonAppearanceChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.InvalidateAppearance();
        }
        
        /// <summary>
        /// Does nothing unless a field attached to a document exists. Otherwise the field's
        /// renderer updates the visualization for this widget.
        /// </summary>
        internal override void ClearAppearance()
        {
            if (((this.m_Field != null) 
                        && (this.m_Field.Doc != null)))
            {
                GrapeCity.Documents.OpenType.AppearanceRendererBase renderer = this.m_Field.GetFieldKind();
                renderer.UpdateVisualization(this.m_Field, this);
            }
        }
        
        /// <summary>
        /// Returns null when AutoBuildAppearance is set. Without a field in a document it uses the
        /// base appearance. Otherwise the field's renderer builds the appearance from the field and
        /// this widget.
        /// </summary>
        internal override GrapeCity.Documents.Pdf.Graphics.FormXObject CreateAppearance()
        {
            if (this.AutoBuildAppearance)
            {
                return null;
            }
            if (((this.m_Field == null) 
                        || (this.m_Field.Doc == null)))
            {
                return base.CreateAppearance();
            }
            GrapeCity.Documents.OpenType.AppearanceRendererBase renderer = this.m_Field.GetFieldKind();
            return renderer.BuildAnnotAppearance(this.m_Field, this);
        }
        
        /// <summary>
        /// Paints only when a field attached to a document exists, so a standalone widget draws
        /// nothing here. The graphics transform is set for the call and then restored.
        /// </summary>
        internal override void OnDraw(GrapeCity.Documents.Pdf.Page page, GrapeCity.Documents.Drawing.GcGraphics gobj, System.Numerics.Matrix3x2 transform, System.Numerics.Matrix3x2 borderTransform)
        {
            if (((this.m_Field != null) 
                        && (this.m_Field.Doc != null)))
            {
                System.Numerics.Matrix3x2 oldTrans = gobj.GetTransformInternal();
                // Matrix3x2.Multiply(transform, oldTrans) applies the annotation transform first
                // and the existing one after it, using the row-vector order of System.Numerics.
                gobj.SetTransformInternal(System.Numerics.Matrix3x2.Multiply(transform, oldTrans));
                GrapeCity.Documents.OpenType.AppearanceRendererBase renderer = this.m_Field.GetFieldKind();
                // PdfRect is converted with FlipRectForPage for this page before the renderer
                // paints into it.
                System.Drawing.RectangleF pdfRect = GrapeCity.Documents.OpenType.DocumentUtilities.FlipRectForPage(page, this.PdfRect);
                renderer.Paint(gobj, this.m_Field, this, pdfRect);
                // The saved transform is restored, so later drawing on gobj is not affected by
                // this widget.
                gobj.SetTransformInternal(oldTrans);
            }
        }
        
        /// <summary>
        /// Returns false, with no dictionary created, when the widget has no MK entry. Getters use
        /// this so that reading a value never adds MK.
        /// </summary>
        internal bool TryGetAppearanceDict2(out GrapeCity.Documents.Pdf.Spec.IPdfDict dict)
        {
            return this.m_PdfObject.TryGet<GrapeCity.Documents.Pdf.Spec.IPdfDict>(GrapeCity.Documents.Pdf.Spec.PdfName.Std.MK, out dict, true);
        }
        
        /// <summary>
        /// May return null when MK is absent. ForEachAppearance and the ButtonAppearance static
        /// helpers receive this value as is.
        /// </summary>
        internal GrapeCity.Documents.Pdf.Spec.IPdfDict GetAppearanceDict()
        {
            return this.m_PdfObject.Get<GrapeCity.Documents.Pdf.Spec.IPdfDict>(GrapeCity.Documents.Pdf.Spec.PdfName.Std.MK, true);
        }
        
        /// <summary>
        /// Adds an empty MK dictionary when missing and returns the stored one, so setters can
        /// always write into it.
        /// </summary>
        internal GrapeCity.Documents.Pdf.Spec.IPdfDict GetOrCreateAppearanceDict()
        {
            GrapeCity.Documents.Pdf.Spec.IPdfDict mk = this.m_PdfObject.Get<GrapeCity.Documents.Pdf.Spec.IPdfDict>(GrapeCity.Documents.Pdf.Spec.PdfName.Std.MK, true);
            if ((mk == null))
            {
                mk = new GrapeCity.Documents.Pdf.Spec.PdfDict();
                this.m_PdfObject.Set(GrapeCity.Documents.Pdf.Spec.PdfName.Std.MK, ((GrapeCity.Documents.Pdf.Spec.IPdfObject)(mk)));
            }
            return mk;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal string GetCaption()
        {
            return GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetCaption(this.GetAppearanceDict());
        }
        
        /// <summary>
        /// Builds all button appearance streams from the MK settings. Font, size and color come
        /// from DefaultAppearance and fall back to PushButtonField.CaptionFont, 9 points and black.
        /// The same font, colors, border, scaling and caption-to-image layout are used for every
        /// state.
        /// </summary>
        internal void GenerateAppearance()
        {
            GrapeCity.Documents.Text.Font fontResource;
            float fontSize;
            System.Drawing.Color fontColor;
            this.DefaultAppearance.ResolveDefaults(out fontResource, out fontSize, out fontColor, GrapeCity.Documents.Pdf.AcroForms.PushButtonField.CaptionFont, 9f, System.Drawing.Color.Black);
            GrapeCity.Documents.Pdf.Border border = this.Border;
            float rotation = this.RotationAngle;
            System.Drawing.Color backColor = this.BackColor;
            GrapeCity.Documents.Pdf.Spec.IPdfDict btnAppearance = this.GetAppearanceDict();
            GrapeCity.Documents.Pdf.Annotations.CaptionImageRelation relation = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetCaptionImageRelation(btnAppearance);
            GrapeCity.Documents.Pdf.Annotations.ImageScaleMode scaleMode = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetImageScaleMode(btnAppearance);
            bool scaleIfSmaller = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.ShouldScaleToFit(btnAppearance);
            System.Drawing.PointF alignment = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetImageScalePosition(btnAppearance);
            bool autoScale = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.ShouldScaleProportionally(btnAppearance);
            // The normal form is always made, even with no caption and no icon, so N is always
            // set.
            GrapeCity.Documents.Pdf.Graphics.FormXObject normalForm = this.CreateFormXObjectForRect();
            GrapeCity.Documents.OpenType.AppearanceRendererBase.ApplyRotation(normalForm, rotation);
            string caption = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetCaption(btnAppearance);
            GrapeCity.Documents.Pdf.Graphics.IXObject icon = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetImage(btnAppearance);
            GrapeCity.Documents.Pdf.GcGraphicsExt.DrawPushButton(normalForm.Graphics, normalForm.Bounds, caption, icon, fontResource, fontSize, fontColor, backColor, scaleMode, scaleIfSmaller, alignment, autoScale, relation, border, 0f);
            GrapeCity.Documents.Pdf.Graphics.FormXObject rolloverForm = null;
            caption = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetRolloverCaption(btnAppearance);
            icon = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetRolloverImage(btnAppearance);
            // A rollover form is made only when there is a rollover caption or image. With
            // neither, rolloverForm stays null and no R stream is built.
            if (((string.IsNullOrEmpty(caption) == false) 
                        || (icon != null)))
            {
                rolloverForm = this.CreateFormXObjectForRect();
                GrapeCity.Documents.OpenType.AppearanceRendererBase.ApplyRotation(rolloverForm, rotation);
                GrapeCity.Documents.Pdf.GcGraphicsExt.DrawPushButton(rolloverForm.Graphics, rolloverForm.Bounds, caption, icon, fontResource, fontSize, fontColor, backColor, scaleMode, scaleIfSmaller, alignment, autoScale, relation, border, 0f);
            }
            GrapeCity.Documents.Pdf.Graphics.FormXObject downForm = null;
            caption = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetDownCaption(btnAppearance);
            icon = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetDownImage(btnAppearance);
            // The down form follows the same rule as the rollover form.
            if (((string.IsNullOrEmpty(caption) == false) 
                        || (icon != null)))
            {
                downForm = this.CreateFormXObjectForRect();
                GrapeCity.Documents.OpenType.AppearanceRendererBase.ApplyRotation(downForm, rotation);
                GrapeCity.Documents.Pdf.GcGraphicsExt.DrawPushButton(downForm.Graphics, downForm.Bounds, caption, icon, fontResource, fontSize, fontColor, backColor, scaleMode, scaleIfSmaller, alignment, autoScale, relation, border, 0f);
            }
            // Old entries are cleared first, so a state that now has no form keeps no stale
            // stream. R and D receive null when their forms were skipped.
            this.ClearAppearanceDict();
            this.SetAppearanceStream(GrapeCity.Documents.Pdf.Spec.PdfName.Std.N, null, normalForm);
            this.SetAppearanceStream(GrapeCity.Documents.Pdf.Spec.PdfName.Std.R, null, rolloverForm);
            this.SetAppearanceStream(GrapeCity.Documents.Pdf.Spec.PdfName.Std.D, null, downForm);
        }
        
        /// <summary>
        /// Calls onEachForm for each icon present in MK, in the order I, RI, IX, passing the MK
        /// dictionary, the key and the image. Missing icons are skipped. The walk stops when a
        /// callback returns false. For example, with only RI and IX present and the RI callback
        /// returning false, IX is never visited. Nothing happens when MK is absent.
        /// </summary>
        internal void ForEachAppearance(System.Func<GrapeCity.Documents.Pdf.Spec.IPdfDict, GrapeCity.Documents.Pdf.Spec.PdfName, GrapeCity.Documents.Pdf.Graphics.IXObject, bool> onEachForm)
        {
            GrapeCity.Documents.Pdf.Spec.IPdfDict btnInfo = this.GetAppearanceDict();
            if ((btnInfo == null))
            {
                return;
            }
            GrapeCity.Documents.Pdf.Graphics.IXObject icon = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetImage(btnInfo);
            if (((icon != null) 
                        && (onEachForm(btnInfo, GrapeCity.Documents.Pdf.Spec.PdfName.Std.I, icon) == false)))
            {
                return;
            }
            icon = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetRolloverImage(btnInfo);
            if (((icon != null) 
                        && (onEachForm(btnInfo, GrapeCity.Documents.Pdf.Spec.PdfName.Std.RI, icon) == false)))
            {
                return;
            }
            icon = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetDownImage(btnInfo);
            if ((icon != null))
            {
                // The result of the last callback is not checked because no entries follow it.
                onEachForm(btnInfo, GrapeCity.Documents.Pdf.Spec.PdfName.Std.IX, icon);
                return;
            }
        }

        /// <summary>
        /// Exposes the base DefaultAppearanceSettings. GenerateAppearance resolves its font, size
        /// and color from it.
        /// </summary>
        public DefaultAppearance DefaultAppearance
        {
            get
            {
                return this.DefaultAppearanceSettings;
            }
        }
        
        public System.Nullable<GrapeCity.Documents.Pdf.Annotations.CheckStyle> CheckStyle
        {
            get
            {
                string value = GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.GetCaption(this.GetAppearanceDict());
                GrapeCity.Documents.Pdf.Annotations.CheckStyle checkStyle;
                if (GrapeCity.Documents.OpenType.AppearanceRendererBase.CheckStyleByName.TryGetValue(value, out checkStyle))
                {
                    return checkStyle;
                }
                return null;
            }
            set
            {
                if ((value.HasValue == false))
                {
                    throw new System.ArgumentNullException();
                }
                string v;
                if (GrapeCity.Documents.OpenType.AppearanceRendererBase.CheckStyleNames.TryGetValue(value.Value, out v))
                {
                    GrapeCity.Documents.Pdf.Spec.IPdfDict btnInfo = this.GetOrCreateAppearanceDict();
                    GrapeCity.Documents.Pdf.Annotations.ButtonAppearance.SetCaption(btnInfo, v);
                    return;
                }
                throw new System.ArgumentException();
            }
        }
        
        /// <summary>
        /// Stored as the integer Q entry of the widget dictionary. The getter returns null when Q
        /// is absent.
        /// </summary>
        public System.Nullable<GrapeCity.Documents.Pdf.VariableTextJustification> Justification
        {
            get
            {
                System.Nullable<int> value = this.m_PdfObject.GetInt(GrapeCity.Documents.Pdf.Spec.PdfName.Std.Q, null);
                if ((value.HasValue == false))
                {
                    return null;
                }
                return ((GrapeCity.Documents.Pdf.VariableTextJustification)(value.Value));
            }
            set
            {
                GrapeCity.Documents.Pdf.VariableTextJustification? oldValue = this.Justification;
                GrapeCity.Documents.Pdf.VariableTextJustification? newValue = value;
                // Both the value and HasValue are compared, so going from null to LeftJustified
                // counts as a change even though GetValueOrDefault may match. An equal value
                // returns early without invalidating.
                if ((oldValue.GetValueOrDefault() == newValue.GetValueOrDefault() 
                            && (oldValue.HasValue == newValue.HasValue)))
                {
                    return;
                }
                this.m_PdfObject.SetInt(GrapeCity.Documents.Pdf.Spec.PdfName.Std.Q, ((int?)(value)), null);
                this.InvalidateAppearance();
            }
        }
        
        /// <summary>
        /// Uses the widget's own Q when set, then the field's ActualJustification, and
        /// LeftJustified only for a widget with no field.
        /// </summary>
        public GrapeCity.Documents.Pdf.VariableTextJustification ActualJustification
        {
            get
            {
                System.Nullable<GrapeCity.Documents.Pdf.VariableTextJustification> justification = this.Justification;
                if ((justification.HasValue == true))
                {
                    return justification.Value;
                }
                if ((this.Field == null))
                {
                    return GrapeCity.Documents.Pdf.VariableTextJustification.LeftJustified;
                }
                return this.Field.ActualJustification;
            }
        }

        /// <summary>
        /// Hides the base Name with the same get and set and exposes it as a public member of this
        /// class.
        /// </summary>
        public new string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }
        
        /// <summary>
        /// The internal setter only stores the reference. The Parent entry is written later by
        /// UpdateAppearance, and only when the field has no Widget2.
        /// </summary>
        public GrapeCity.Documents.Pdf.AcroForms.Field Field
        {
            get
            {
                return this.m_Field;
            }
            internal set
            {
                this.m_Field = value;
            }
        }
        
        public GrapeCity.Documents.Pdf.Annotations.HighlightingMode Highlighting
        {
            get
            {
                return this.GetHighlightingMode();
            }
            set
            {
                this.SetHighlightingMode(value);
            }
        }
        
        public GrapeCity.Documents.Pdf.Border Border
        {
            get
            {
                return this.BorderInfo;
            }
            set
            {
                this.BorderInfo = value;
            }
        }
        
        /// <summary>
        /// Stored as R in MK, defaulting to 0 when MK or R is absent. GenerateAppearance rotates
        /// each form by this angle.
        /// </summary>
        public float RotationAngle
        {
            get
            {
                GrapeCity.Documents.Pdf.Spec.IPdfDict mk;
                if (this.TryGetAppearanceDict2(out mk))
                {
                    return mk.GetFloat(GrapeCity.Documents.Pdf.Spec.PdfName.Std.R, 0f);
                }
                return 0f;
            }
            set
            {
                // An unchanged value returns before the check, so reassigning a stored angle never
                // throws.
                if ((this.RotationAngle == value))
                {
                    return;
                }
                // Only multiples of 90 pass. For example 180 and -90 give a remainder of 0 and are
                // stored, while 45 gives 45 and throws.
                if (((value % 90f) 
                            != 0))
                {
                    throw new System.ArgumentException("The value must be a multiple of 90.");
                }
                GrapeCity.Documents.Pdf.Spec.IPdfDict mk = this.GetOrCreateAppearanceDict();
                mk.SetFloat(GrapeCity.Documents.Pdf.Spec.PdfName.Std.R, value, 0f);
                this.InvalidateAppearance();
            }
        }
        
        /// <summary>
        /// Stored as BG in MK. Absent MK or BG reads as Transparent, and Transparent is also the
        /// default passed to SetColor.
        /// </summary>
        public System.Drawing.Color BackColor
        {
            get
            {
                GrapeCity.Documents.Pdf.Spec.IPdfDict mk;
                if (this.TryGetAppearanceDict2(out mk))
                {
                    return mk.GetColor(GrapeCity.Documents.Pdf.Spec.PdfName.Std.BG, System.Drawing.Color.Transparent);
                }
                return System.Drawing.Color.Transparent;
            }
            set
            {
                if ((this.BackColor == value))
                {
                    return;
                }
                GrapeCity.Documents.Pdf.Spec.IPdfDict mk = this.GetOrCreateAppearanceDict();
                mk.SetColor(GrapeCity.Documents.Pdf.Spec.PdfName.Std.BG, value, System.Drawing.Color.Transparent);
                this.InvalidateAppearance();
            }
        }
        
        /// <summary>
        /// Read from the A entry and turned into a typed action by ActionBase.FromDictionary.
        /// Setting stores the action object itself, since ActionBase is an IPdfDict, and does not
        /// invalidate the appearance.
        /// </summary>
        public GrapeCity.Documents.Pdf.Actions.ActionBase Activate
        {
            get
            {
                return GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictWrapperInline<GrapeCity.Documents.Pdf.Actions.ActionBase, GrapeCity.Documents.Pdf.Spec.IPdfDict>(this.m_PdfObject, GrapeCity.Documents.Pdf.Spec.PdfName.Std.A, this.Doc, new System.Func<GrapeCity.Documents.Pdf.EldeRaDocument, GrapeCity.Documents.Pdf.Spec.IPdfDict, GrapeCity.Documents.Pdf.Actions.ActionBase>(GrapeCity.Documents.Pdf.Actions.ActionBase.FromDictionary));
            }
            set
            {
                if (object.ReferenceEquals(this.Activate, value))
                {
                    return;
                }
                this.m_PdfObject.Set(GrapeCity.Documents.Pdf.Spec.PdfName.Std.A, ((GrapeCity.Documents.Pdf.Spec.IPdfObject)(value)));
            }
        }
        
        public GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation.TriggerEvents Events
        {
            get
            {
                if ((this.m_Events == null))
                {
                    this.m_Events = new GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation.TriggerEvents(this);
                }
                return this.m_Events;
            }
        }
        
        /// <summary>
        /// Wraps MK, using CreateButtonAppearance when there is none and WrapButtonAppearance for
        /// an existing dictionary. Both hook up OnButtonAppearanceChanged.
        /// </summary>
        public GrapeCity.Documents.Pdf.Annotations.ButtonAppearance ButtonAppearance
        {
            get
            {
                return GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictWrapper<GrapeCity.Documents.Pdf.Annotations.ButtonAppearance, GrapeCity.Documents.Pdf.Spec.IPdfDict>(this.m_PdfObject, GrapeCity.Documents.Pdf.Spec.PdfName.Std.MK, null, new System.Func<GrapeCity.Documents.Pdf.Annotations.ButtonAppearance>(this.CreateButtonAppearance), new System.Func<GrapeCity.Documents.Pdf.EldeRaDocument, GrapeCity.Documents.Pdf.Spec.IPdfDict, GrapeCity.Documents.Pdf.Annotations.ButtonAppearance>(this.WrapButtonAppearance));
            }
        }
        
        private GrapeCity.Documents.Pdf.Annotations.ButtonAppearance CreateButtonAppearance()
        {
            GrapeCity.Documents.Pdf.Annotations.ButtonAppearance result = new GrapeCity.Documents.Pdf.Annotations.ButtonAppearance();
            result.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnButtonAppearanceChanged);
            return result;
        }
        
        private GrapeCity.Documents.Pdf.Annotations.ButtonAppearance WrapButtonAppearance(GrapeCity.Documents.Pdf.EldeRaDocument Doc, GrapeCity.Documents.Pdf.Spec.IPdfDict dict)
        {
            GrapeCity.Documents.Pdf.Annotations.ButtonAppearance result = new GrapeCity.Documents.Pdf.Annotations.ButtonAppearance(dict);
            result.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnButtonAppearanceChanged);
            return result;
        }
        
        /// <summary>
        /// Each property reads or writes one action through the inherited indexer, keyed by a
        /// PdfName.
        /// </summary>
        public class TriggerEvents : GrapeCity.Documents.Pdf.TriggerEvents
        {
            
            internal TriggerEvents(GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation wa) : 
                    base(wa)
            {
            }
            
            /// <summary>
            /// Forwards to the widget's own Activate, so it reads and writes the widget's A entry,
            /// not an indexer key.
            /// </summary>
            [System.Obsolete("Use WidgetAnnotation.Activate instead.")]
            public GrapeCity.Documents.Pdf.Actions.ActionBase Activate
            {
                get
                {
                    return ((GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation)(object)(this.Wrapper)).Activate;
                }
                set
                {
                    ((GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation)(object)(this.Wrapper)).Activate = value;
                }
            }
            
            /// <summary>
            /// Uses key E. MouseLeave uses X, MouseDown D and MouseUp U.
            /// </summary>
            public GrapeCity.Documents.Pdf.Actions.ActionBase MouseEnter
            {
                get
                {
                    return this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.E];
                }
                set
                {
                    this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.E] = value;
                }
            }
            
            public GrapeCity.Documents.Pdf.Actions.ActionBase MouseLeave
            {
                get
                {
                    return this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.X];
                }
                set
                {
                    this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.X] = value;
                }
            }
            
            public GrapeCity.Documents.Pdf.Actions.ActionBase MouseDown
            {
                get
                {
                    return this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.D];
                }
                set
                {
                    this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.D] = value;
                }
            }
            
            public GrapeCity.Documents.Pdf.Actions.ActionBase MouseUp
            {
                get
                {
                    return this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.U];
                }
                set
                {
                    this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.U] = value;
                }
            }
            
            /// <summary>
            /// Uses key Fo, and Leave uses Bl.
            /// </summary>
            public GrapeCity.Documents.Pdf.Actions.ActionBase Enter
            {
                get
                {
                    return this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.Fo];
                }
                set
                {
                    this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.Fo] = value;
                }
            }
            
            public GrapeCity.Documents.Pdf.Actions.ActionBase Leave
            {
                get
                {
                    return this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.Bl];
                }
                set
                {
                    this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.Bl] = value;
                }
            }
            
            /// <summary>
            /// The four page events use keys PO, PC, PV and PI, in the order they are declared.
            /// </summary>
            public GrapeCity.Documents.Pdf.Actions.ActionBase AnnotationPageOpened
            {
                get
                {
                    return this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.PO];
                }
                set
                {
                    this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.PO] = value;
                }
            }
            
            public GrapeCity.Documents.Pdf.Actions.ActionBase AnnotationPageClosed
            {
                get
                {
                    return this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.PC];
                }
                set
                {
                    this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.PC] = value;
                }
            }
            
            public GrapeCity.Documents.Pdf.Actions.ActionBase AnnotationPageShow
            {
                get
                {
                    return this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.PV];
                }
                set
                {
                    this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.PV] = value;
                }
            }
            
            public GrapeCity.Documents.Pdf.Actions.ActionBase AnnotationPageHide
            {
                get
                {
                    return this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.PI];
                }
                set
                {
                    this[GrapeCity.Documents.Pdf.Spec.PdfName.Std.PI] = value;
                }
            }
        }
    }
}

namespace GrapeCity.Documents.Pdf.Actions
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using GrapeCity.Documents.Pdf;
    using GrapeCity.Documents.Pdf.Actions;
    using GrapeCity.Documents.Pdf.Spec;
    using GrapeCity.Documents.Pdf.Writer;

    /// <summary>
    /// Base for action wrappers. It keeps the action dictionary in m_Dict and also works as an
    /// IPdfDict by forwarding to it, so the wrapper can be stored directly as a PDF value.
    /// </summary>
    [System.ComponentModel.EditorBrowsable]
    public abstract class ActionBase : DocAction, GrapeCity.Documents.Pdf.Spec.IPdfDict, GrapeCity.Documents.Pdf.Spec.IPdfObject
    {

        /// <summary>
        /// Backing dictionary. Merge copying and the PdfObject setter replace it, and every typed
        /// property reads and writes it.
        /// </summary>
        private protected GrapeCity.Documents.Pdf.Spec.IPdfDict m_Dict;

        internal ActionBase(GrapeCity.Documents.Pdf.Spec.IPdfDict dict)
        {
            this.m_Dict = dict;
        }

        /// <summary>
        /// Makes a new empty dictionary through the other constructor, then records the action type
        /// under S.
        /// </summary>
        internal ActionBase(GrapeCity.Documents.Pdf.Spec.PdfName type) :
                this(((GrapeCity.Documents.Pdf.Spec.IPdfDict)(new GrapeCity.Documents.Pdf.Spec.PdfDict())))
        {
            this.m_Dict.Set(GrapeCity.Documents.Pdf.Spec.PdfName.Std.S, ((GrapeCity.Documents.Pdf.Spec.IPdfObject)(type)));
        }

        /// <summary>
        /// Picks the wrapper class from the S name. For example, S = URI gives ActionURI. A missing
        /// S, or any name not in the list, falls through to ActionUnknown, so the result is never
        /// null for a non-null dictionary.
        /// </summary>
        internal static GrapeCity.Documents.Pdf.Actions.ActionBase FromDictionary(GrapeCity.Documents.Pdf.EldeRaDocument Doc, GrapeCity.Documents.Pdf.Spec.IPdfDict dict)
        {
            GrapeCity.Documents.Pdf.Spec.PdfName type = dict.Get<GrapeCity.Documents.Pdf.Spec.PdfName>(GrapeCity.Documents.Pdf.Spec.PdfName.Std.S, true);
            if ((type == GrapeCity.Documents.Pdf.Spec.PdfName.Std.GoTo))
            {
                return new GrapeCity.Documents.Pdf.Actions.ActionGoTo(dict);
            }
            if ((type == GrapeCity.Documents.Pdf.Spec.PdfName.Std.GoToR))
            {
                return new GrapeCity.Documents.Pdf.Actions.ActionGoToR(dict);
            }
            if ((type == GrapeCity.Documents.Pdf.Spec.PdfName.Std.Launch))
            {
                return new GrapeCity.Documents.Pdf.Actions.ActionLaunch(dict);
            }
            if ((type == GrapeCity.Documents.Pdf.Spec.PdfName.Std.URI))
            {
                return new GrapeCity.Documents.Pdf.Actions.ActionURI(dict);
            }
            if ((type == GrapeCity.Documents.Pdf.Spec.PdfName.Std.JavaScript))
            {
                return new GrapeCity.Documents.Pdf.Actions.ActionJavaScript(dict);
            }
            if ((type == GrapeCity.Documents.Pdf.Spec.PdfName.Std.SubmitForm))
            {
                return new GrapeCity.Documents.Pdf.Actions.ActionSubmitForm(dict);
            }
            if ((type == GrapeCity.Documents.Pdf.Spec.PdfName.Std.ResetForm))
            {
                return new GrapeCity.Documents.Pdf.Actions.ActionResetForm(dict);
            }
            if ((type == GrapeCity.Documents.Pdf.Spec.PdfName.Std.ImportData))
            {
                return new GrapeCity.Documents.Pdf.Actions.ActionImportData(dict);
            }
            if ((type == GrapeCity.Documents.Pdf.Spec.PdfName.Std.Named))
            {
                return new GrapeCity.Documents.Pdf.Actions.ActionNamed(dict);
            }
            if ((type == GrapeCity.Documents.Pdf.Spec.PdfName.Std.Hide))
            {
                return new GrapeCity.Documents.Pdf.Actions.ActionHide(dict);
            }
            return new GrapeCity.Documents.Pdf.Actions.ActionUnknown(dict);
        }

        /// <summary>
        /// Replaces the backing dictionary with a merge clone of the source's dictionary. A source
        /// that is not an ActionBase leaves this action unchanged.
        /// </summary>
        private protected override void CopyFromForMerge(GrapeCity.Documents.Pdf.Wrappers.PdfWrapperBase copyFrom, GrapeCity.Documents.Pdf.MergeDocumentsData forMerge)
        {
            GrapeCity.Documents.Pdf.Actions.ActionBase src = (copyFrom as GrapeCity.Documents.Pdf.Actions.ActionBase);
            if ((src != null))
            {
                this.m_Dict = ((GrapeCity.Documents.Pdf.Spec.IPdfDict)(src.m_Dict.CloneForMerge(forMerge)));
            }
        }

        /// <summary>
        /// The setter casts to IPdfDict, so assigning an object that is not a dictionary throws
        /// InvalidCastException.
        /// </summary>
        public override GrapeCity.Documents.Pdf.Spec.IPdfObject PdfObject
        {
            get
            {
                return this.m_Dict;
            }
            internal set
            {
                this.m_Dict = ((GrapeCity.Documents.Pdf.Spec.IPdfDict)(value));
            }
        }

        /// <summary>
        /// The follow-on action kept under Next is decoded through FromDictionary, so chained
        /// actions come back as their typed wrappers.
        /// </summary>
        public GrapeCity.Documents.Pdf.Actions.ActionBase Next
        {
            get
            {
                return GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictWrapperInline<GrapeCity.Documents.Pdf.Actions.ActionBase, GrapeCity.Documents.Pdf.Spec.IPdfDict>(this.m_Dict, GrapeCity.Documents.Pdf.Spec.PdfName.Std.Next, null, new System.Func<GrapeCity.Documents.Pdf.EldeRaDocument, GrapeCity.Documents.Pdf.Spec.IPdfDict, GrapeCity.Documents.Pdf.Actions.ActionBase>(GrapeCity.Documents.Pdf.Actions.ActionBase.FromDictionary));
            }
            set
            {
                this.m_Dict.Set(GrapeCity.Documents.Pdf.Spec.PdfName.Std.Next, ((GrapeCity.Documents.Pdf.Spec.IPdfObject)(value)));
            }
        }

        /// <summary>
        /// Explicit interface members pass through to m_Dict, so code that treats the action as a
        /// dictionary sees the backing entries and its Changed flag.
        /// </summary>
        System.Collections.Generic.IDictionary<GrapeCity.Documents.Pdf.Spec.PdfName, GrapeCity.Documents.Pdf.Spec.IPdfObject> GrapeCity.Documents.Pdf.Spec.IPdfDict.Dict
        {
            get
            {
                return this.m_Dict.Dict;
            }
        }

        bool GrapeCity.Documents.Pdf.Spec.IPdfDict.Changed
        {
            get
            {
                return this.m_Dict.Changed;
            }
            set
            {
                this.m_Dict.Changed = value;
            }
        }
    }
    /// <summary>
    /// Action that jumps to a destination kept under the D entry.
    /// </summary>
    internal class ActionGoTo : GrapeCity.Documents.Pdf.Actions.ActionBase, IDestination, GrapeCity.Documents.Pdf.Spec.IPdfObject
    {

        internal ActionGoTo(GrapeCity.Documents.Pdf.Spec.IPdfDict dict) :
                base(dict)
        {
        }

        public ActionGoTo() :
                base(GrapeCity.Documents.Pdf.Spec.PdfName.Std.GoTo)
        {
        }

        /// <summary>
        /// Stores the destination object itself under D.
        /// </summary>
        public ActionGoTo(GrapeCity.Documents.Pdf.DestinationBase dest) :
                this()
        {
            this.m_Dict.Set(GrapeCity.Documents.Pdf.Spec.PdfName.Std.D, ((GrapeCity.Documents.Pdf.Spec.IPdfObject)(dest)));
        }

        /// <summary>
        /// Skips copying, by returning null, when the target page exists and the merge reports it
        /// needs no mapping. A jump with no resolvable page is always copied.
        /// </summary>
        private protected override GrapeCity.Documents.Pdf.Wrappers.PdfWrapperBase CreateForMerge(GrapeCity.Documents.Pdf.MergeDocumentsData forMerge)
        {
            GrapeCity.Documents.Pdf.Page page = this.Page;
            if (((page != null) 
                        && (forMerge.NeedsMapping(page) == false)))
            {
                return null;
            }
            return new GrapeCity.Documents.Pdf.Actions.ActionGoTo(((GrapeCity.Documents.Pdf.Spec.IPdfDict)(null)));
        }

        public GrapeCity.Documents.Pdf.DestinationBase Dest
        {
            get
            {
                return GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictWrapperInline<GrapeCity.Documents.Pdf.DestinationBase, GrapeCity.Documents.Pdf.Spec.IPdfObject>(this.m_Dict, GrapeCity.Documents.Pdf.Spec.PdfName.Std.D, null, new System.Func<GrapeCity.Documents.Pdf.EldeRaDocument, GrapeCity.Documents.Pdf.Spec.IPdfObject, GrapeCity.Documents.Pdf.DestinationBase>(GrapeCity.Documents.Pdf.DestinationBase.FromPdfObject));
            }
            set
            {
                this.m_Dict.Set(GrapeCity.Documents.Pdf.Spec.PdfName.Std.D, ((GrapeCity.Documents.Pdf.Spec.IPdfObject)(value)));
            }
        }

        /// <summary>
        /// Defined only when D resolves to a Destination. Other destination kinds, or no D entry,
        /// give null.
        /// </summary>
        public System.Nullable<int> PageIndex
        {
            get
            {
                GrapeCity.Documents.Pdf.Destination dest = (GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictWrapperInline<GrapeCity.Documents.Pdf.DestinationBase, GrapeCity.Documents.Pdf.Spec.IPdfObject>(this.m_Dict, GrapeCity.Documents.Pdf.Spec.PdfName.Std.D, null, new System.Func<GrapeCity.Documents.Pdf.EldeRaDocument, GrapeCity.Documents.Pdf.Spec.IPdfObject, GrapeCity.Documents.Pdf.DestinationBase>(GrapeCity.Documents.Pdf.DestinationBase.FromPdfObject)) as GrapeCity.Documents.Pdf.Destination);
                if ((dest == null))
                {
                    return null;
                }
                return dest.PageIndex;
            }
        }

        /// <summary>
        /// Follows the same rule as PageIndex, returning the destination's Page or null.
        /// </summary>
        public GrapeCity.Documents.Pdf.Page Page
        {
            get
            {
                GrapeCity.Documents.Pdf.Destination dest = (GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictWrapperInline<GrapeCity.Documents.Pdf.DestinationBase, GrapeCity.Documents.Pdf.Spec.IPdfObject>(this.m_Dict, GrapeCity.Documents.Pdf.Spec.PdfName.Std.D, null, new System.Func<GrapeCity.Documents.Pdf.EldeRaDocument, GrapeCity.Documents.Pdf.Spec.IPdfObject, GrapeCity.Documents.Pdf.DestinationBase>(GrapeCity.Documents.Pdf.DestinationBase.FromPdfObject)) as GrapeCity.Documents.Pdf.Destination);
                if ((dest == null))
                {
                    return null;
                }
                return dest.Page;
            }
        }
    }
}
