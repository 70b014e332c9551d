/*
 * Keeps a button form control's text layout in step across two shapes held by Context: the VML
 * shape and the DrawingML model shape. Each alignment or orientation setter first checks its value
 * in a switch and then writes matching values to both shapes. The getters read back from only one
 * of the two shapes. On load, ImportProperties runs the Import methods, which map a value from the
 * imported model onto the public setters and report values that have no mapping through the import
 * context instead of throwing. Horizontal and vertical alignment both write the VML
 * TextStyle.SubAddress, and orientation and vertical alignment both write the model's BottomInset,
 * so whichever setter runs last decides those fields.
 */
namespace GrapeCity.Documents.Excel.Forms
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    /// <summary>
    /// The caption Text and LockedText come from ContentFormControlBase; this class adds alignment,
    /// orientation and four flags kept only in VML client info.
    /// </summary>
    internal class ButtonFormControl : ContentFormControlBase<ButtonFormControl, IButton>, IButton, IControl<IButton>, IControl, IContentControl
    {
        public HorizontalAlignment HorizontalTextAlignment
        {
            // Reads only the VML client info, so the paragraph alignment written to the model
            // shape plays no part in what the getter returns.
            get => Context.VmlShape.ClientInfo.HorizontalAlign;

            set
            {
                string style;
                ParagraphAlignment2 alignType;
                int lIns;
                // The switch only picks values and writes nothing, so a rejected value such as
                // CenterContinuous throws before either shape is touched. Example: Center gives
                // style "text-align:center", paragraph alignment Center2 and a right inset of
                // 36576.
                switch (value)
                {
                    // General writes the same shape values as Left, but the client info keeps
                    // General itself, so the getter still returns General.
                    case HorizontalAlignment.General:
                    case HorizontalAlignment.Left:
                        style = "text-align:left";
                        alignType = ParagraphAlignment2.Left2;
                        lIns = default;
                        break;

                    case HorizontalAlignment.Center:
                        style = "text-align:center";
                        alignType = ParagraphAlignment2.Center2;
                        lIns = 36576;
                        break;

                    case HorizontalAlignment.Right:
                        style = "text-align:right";
                        alignType = ParagraphAlignment2.Right2;
                        lIns = default;
                        break;

                    // Fill and Distributed write identical shape values, so after an import both
                    // come back as Distributed, because ImportDefaults maps Distributed2 only to
                    // Distributed.
                    case HorizontalAlignment.Fill:
                        style = null;
                        alignType = ParagraphAlignment2.Distributed2;
                        lIns = 36576;
                        break;

                    case HorizontalAlignment.Justify:
                        alignType = ParagraphAlignment2.Justify2;
                        style = "text-align:justify";
                        lIns = 36576;
                        break;

                    case HorizontalAlignment.CenterContinuous:
                        throw new ArgumentException("Assert value ≠ CenterAcrossSelection failed.");
                    case HorizontalAlignment.Distributed:
                        style = null;
                        alignType = ParagraphAlignment2.Distributed2;
                        lIns = 36576;
                        break;

                    default:
                        throw new ArgumentException("value is out of enum values");
                }

                Context.VmlShape.ClientInfo.HorizontalAlign = value;
                Context.VmlShape.TextStyle.SubAddress = style;
                // Precondition: the model shape must already carry ExtraData with at least one
                // entry in Items, since this path reads Items[0] directly.
                var textBody = Context.ModelShape.Definition.ExtraData;
                textBody.Shape.RightInset = lIns;
                textBody.Items[0].PrimaryLayer.Kind = alignType;
            }
        }

        /// <summary>
        /// Reads the first paragraph's alignment from the imported model and applies it through
        /// HorizontalTextAlignment, so both shapes are rewritten. A missing paragraph list or
        /// alignment records a missing-value error and keeps the current setting. This method and
        /// ImportLocked hide the same-named methods of ContentFormControlBase, so
        /// base.ImportProperties still runs the base versions, and these run afterwards from this
        /// class's ImportProperties.
        /// </summary>
        public void ImportDefaults(ControlImportContext a)
        {
            List<ShapeLayers> aPs = a.Model.Definition?.ExtraData?.Items;
            if (aPs == null || aPs.Count < 1)
            {
                a.AddMissingError("HorizontalTextAlignment");
                return;
            }
            ParagraphAlignment2? type = aPs[0]?.PrimaryLayer?.Kind;
            if (!type.HasValue)
            {
                a.AddMissingError("HorizontalTextAlignment");
                return;
            }
            switch (type.Value)
            {
                case ParagraphAlignment2.Left2: HorizontalTextAlignment = HorizontalAlignment.Left; break;
                case ParagraphAlignment2.Center2: HorizontalTextAlignment = HorizontalAlignment.Center; break;
                case ParagraphAlignment2.Right2: HorizontalTextAlignment = HorizontalAlignment.Right; break;
                case ParagraphAlignment2.Justify2: HorizontalTextAlignment = HorizontalAlignment.Justify; break;
                // justLow and thaiDist have no HorizontalAlignment counterpart; each is reported
                // and the alignment is left unchanged.
                case ParagraphAlignment2.justLow: a.AddImportError("HorizontalTextAlignment", "TextAlignType.justLow is not supported."); break;
                case ParagraphAlignment2.Distributed2: HorizontalTextAlignment = HorizontalAlignment.Distributed; break;
                case ParagraphAlignment2.thaiDist: a.AddImportError("HorizontalTextAlignment", "TextAlignType.thaiDist is not supported."); break;
                default: a.AddImportError("HorizontalTextAlignment", "TextAlignType.? is not supported."); break;
            }
        }

        public TickLabelOrientation Orientation
        {
            get
            {
                // The model property named HorizontalAlignment holds the text direction here. A
                // null value reads as horizontal, and an unmapped direction such as eaVert throws
                // rather than being reported.
                TextDirection2? textOrientation = Context.ModelShape.Definition.ExtraData.Shape.HorizontalAlignment;
                if (!textOrientation.HasValue)
                {
                    return TickLabelOrientation.OrientationHorizontal;
                }
                TextDirection2 textType = textOrientation.Value;
                switch (textType)
                {
                    case TextDirection2.Horizontal2:
                        return TickLabelOrientation.OrientationHorizontal;
                    case TextDirection2.Vertical2:
                        return TickLabelOrientation.OrientationDownward;
                    case TextDirection2.vert270:
                        return TickLabelOrientation.OrientationUpward;
                    case TextDirection2.wordArtVert:
                        return TickLabelOrientation.OrientationVertical;
                    default:
                        throw new InvalidOperationException($"No orientation mapping for {textOrientation.Value.ToString()}");
                }
            }
            set
            {
                TextDirection2 textOrientation;
                string verticalTypeString = null;
                string writingModeString = null;
                int bIns, tIns;
                // Example: OrientationUpward writes vert270, top and bottom insets of 27432,
                // layout flow "vertical" and alternate flow "bottom-to-top". OrientationHorizontal
                // leaves both strings null, so it clears any layout flow left by an earlier
                // vertical setting.
                switch (value)
                {
                    case TickLabelOrientation.OrientationUpward:
                        bIns = 27432;
                        tIns = 27432;
                        textOrientation = TextDirection2.vert270;
                        verticalTypeString = "vertical";
                        writingModeString = "bottom-to-top";

                        break;
                    case TickLabelOrientation.OrientationDownward:
                        bIns = 27432;
                        tIns = 27432;
                        textOrientation = TextDirection2.Vertical2;
                        verticalTypeString = "vertical";

                        break;
                    case TickLabelOrientation.OrientationVertical:
                        bIns = 0;
                        tIns = 0;
                        textOrientation = TextDirection2.wordArtVert;
                        verticalTypeString = "vertical";
                        writingModeString = "top-to-bottom";

                        break;
                    case TickLabelOrientation.OrientationHorizontal:
                        bIns = 27432;
                        tIns = 27432;
                        textOrientation = TextDirection2.Horizontal2;

                        break;
                    default:
                        throw new ArgumentException();
                }

                // Writing starts only after the switch, so an unknown value throws
                // ArgumentException with both shapes unchanged.
                var oProperties = Context.ModelShape.Definition.ExtraData.Shape;
                oProperties.HorizontalAlignment = textOrientation;
                oProperties.BottomInset = bIns;
                oProperties.TopInset = tIns;
                var vPropertiess = Context.VmlShape.Style;
                vPropertiess.LayoutFlow = verticalTypeString;
                vPropertiess.LayoutFlowAlt = writingModeString;
            }
        }

        /// <summary>
        /// Applies the imported text direction through Orientation. Unlike the other two imports, a
        /// missing direction is not an error: the method returns silently, and the getter then
        /// reports horizontal.
        /// </summary>
        public void ImportLocked(ControlImportContext a)
        {
            TextDirection2? type = a.Model.Definition?.ExtraData?.Shape?.HorizontalAlignment;
            if (!type.HasValue)
            {
                return;
            }
            switch (type.Value)
            {
                case TextDirection2.Horizontal2: Orientation = TickLabelOrientation.OrientationHorizontal; break;
                case TextDirection2.Vertical2: Orientation = TickLabelOrientation.OrientationDownward; break;
                case TextDirection2.vert270: Orientation = TickLabelOrientation.OrientationUpward; break;
                case TextDirection2.wordArtVert: Orientation = TickLabelOrientation.OrientationVertical; break;
                // These directions exist in the model but have no TickLabelOrientation; each one
                // is reported and the orientation is left as it was.
                case TextDirection2.eaVert: a.AddImportError("Orientation", "TextVerticalType.eaVert is not supported."); break;
                case TextDirection2.mongolianVert: a.AddImportError("Orientation", "TextVerticalType.mongolianVert is not supported."); break;
                case TextDirection2.wordArtVertRtl: a.AddImportError("Orientation", "TextVerticalType.wordArtVertRtl is not supported."); break;
                default: a.AddImportError("Orientation", "TextVerticalType.? is not supported."); break;
            }
        }

        public VerticalAlignment VerticalTextAlignment
        {
            get => Context.VmlShape.ClientInfo.VerticalAlign;

            set
            {
                string style;
                int tIns;
                VerticalAnchor2 anchoringType;
                // Top and Bottom use a bottom inset of 0, and the others use 27432. Justify and
                // Distributed both anchor at Center2 and clear the style string, so on the model
                // side they look like Center.
                switch (value)
                {
                    case VerticalAlignment.Top:
                        tIns = 0;
                        anchoringType = VerticalAnchor2.Top2;
                        style = "text-align:center";
                        break;
                    case VerticalAlignment.Center:
                        tIns = 27432;
                        anchoringType = VerticalAnchor2.Center2;
                        style = "text-align:center";
                        break;
                    case VerticalAlignment.Bottom:
                        tIns = 0;
                        style = "text-align:center";
                        anchoringType = VerticalAnchor2.Bottom2;
                        break;
                    case VerticalAlignment.Justify:
                        tIns = 27432;
                        style = null;
                        anchoringType = VerticalAnchor2.Center2;
                        break;
                    case VerticalAlignment.Distributed:
                        tIns = 27432;
                        style = null;
                        anchoringType = VerticalAnchor2.Center2;
                        break;
                    default:
                        throw new ArgumentException();
                }

                // The HorizontalTextAlignment setter also writes this field. Every case here
                // except Justify and Distributed writes "text-align:center", which replaces
                // whatever the horizontal setter stored.
                Context.VmlShape.TextStyle.SubAddress = style;
                Context.VmlShape.ClientInfo.VerticalAlign = value;
                var oProperties = Context.ModelShape.Definition.ExtraData.Shape;
                oProperties.Anchor = anchoringType;
                oProperties.BottomInset = tIns;
            }
        }

        /// <summary>
        /// Maps the imported anchor through VerticalTextAlignment. Justify2 and Distributed2 are
        /// reported as unsupported even though the setter accepts Justify and Distributed. A value
        /// set as Justify is saved as Center2, so on import it returns as Center.
        /// </summary>
        public void ImportPlacement(ControlImportContext a)
        {
            VerticalAnchor2? type = a.Model.Definition?.ExtraData?.Shape?.Anchor;
            if (!type.HasValue)
            {
                a.AddMissingError("VerticalTextAlignment");
                return;
            }
            switch (type.Value)
            {
                case VerticalAnchor2.Top2: VerticalTextAlignment = VerticalAlignment.Top; break;
                case VerticalAnchor2.Center2: VerticalTextAlignment = VerticalAlignment.Center; break;
                case VerticalAnchor2.Bottom2: VerticalTextAlignment = VerticalAlignment.Bottom; break;
                case VerticalAnchor2.Justify2: a.AddImportError("VerticalTextAlignment", "TextAnchoringType.just is not supported."); break;
                case VerticalAnchor2.Distributed2: a.AddImportError("VerticalTextAlignment", "TextAnchoringType.dist is not supported."); break;
                default: a.AddImportError("VerticalTextAlignment", "TextAnchoringType.? is not supported."); break;
            }
        }

        /// <summary>
        /// The four button flags are stored straight in VML client info fields, with no model
        /// counterpart and no validation.
        /// </summary>
        public bool CancelButton
        {
            get => Context.VmlShape.ClientInfo.ShowHeader;
            set => Context.VmlShape.ClientInfo.ShowHeader = value;
        }

        public bool DefaultButton
        {
            get => Context.VmlShape.ClientInfo.ShowFooter;
            set => Context.VmlShape.ClientInfo.ShowFooter = value;
        }

        public bool DismissButton
        {
            get => Context.VmlShape.ClientInfo.Snap;
            set => Context.VmlShape.ClientInfo.Snap = value;
        }
        public bool HelpButton
        {
            get => Context.VmlShape.ClientInfo.Grouped;
            set => Context.VmlShape.ClientInfo.Grouped = value;
        }

        /// <summary>
        /// Returns the control type.
        /// </summary>
        public override FormControlType FormControlType => FormControlType.Button;

        /// <summary>
        /// Supplies the shape builder for buttons, created with this control's Culture.
        /// </summary>
        public override ControlBuilderBase CreateAdapter()
        {
            return new ButtonShapeFactory(Culture);
        }

        /// <summary>
        /// Order: the base imports run first, including ContentFormControlBase's caption and
        /// locked-text imports, then the horizontal alignment, orientation and vertical alignment
        /// imports of this class.
        /// </summary>
        public override void ImportProperties(ControlImportContext a)
        {
            base.ImportProperties(a);
            ImportDefaults(a);
            ImportLocked(a);
            ImportPlacement(a);
            ImportPrintObject(a);
            ImportVisible(a);
            ImportName(a);
            ReadPlaceholderFour(a);
        }

        public void ImportPrintObject(ControlImportContext a)
        {
        }

        public void ImportVisible(ControlImportContext a)
        {
        }

        public void ImportName(ControlImportContext a)
        {
        }

        public void ReadPlaceholderFour(ControlImportContext a)
        {
        }
    }
}
