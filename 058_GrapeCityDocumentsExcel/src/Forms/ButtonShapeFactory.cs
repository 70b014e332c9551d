/*
 * Builds the linked parts of an Excel form button from one ShapeBounds: a drawing-model two-cell
 * anchor, a control-properties record, client data for the control and a VML shape. Given the same
 * bounds, these outputs tie together through bounds.ZIndex and bounds.Name. ZIndex becomes the
 * "_x0000_s" shape id, Dpi and ItemValue, and Name is appended to the caption, tooltip and
 * localized names. Language-dependent text comes from Context.ce: ja_JP and zh_CN get their own
 * button word and font, and every other language falls back to "Button" and "Calibri". Anchor
 * markers are created empty here, and ShapeBinding.SyncAnchors copies the model's start and end
 * markers into the VML anchor record and into the client anchor's From and To.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using ShapeData = GrapeCity.Documents.Excel.Drawing.ShapeData; // two imported namespaces hold this name: the one this file means
using ShapeImageData = GrapeCity.Documents.Excel.Drawing.ShapeImageData; // two imported namespaces hold this name: the one this file means
using ShapeStyle = GrapeCity.Documents.Excel.Drawing.ShapeStyle; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel.Forms
{
    /// <summary>
    /// Holds no fields of its own, so each Build call returns a fresh object graph built only from
    /// the bounds and the shared Context.
    /// </summary>
    internal class ButtonShapeFactory : ControlBuilderBase
    {
        public ButtonShapeFactory(InvariantFormats context) : base(context)
        {
        }

        public override AnchoredShape BuildShapeModel(ShapeBounds bounds)
        {
            // Geometry and Chart are the start and end markers that ShapeBinding.SyncAnchors reads
            // from a TwoCellAnchor, so both are created up front for it to copy.
            Drawing.OOModels.TwoCellAnchor anchor = new Drawing.OOModels.TwoCellAnchor()
            {
                Geometry = new AnchorMarker(), Chart = new AnchorMarker(), Definition = new ShapeDefinition()
            };
            ShapeDefinition definition = anchor.Definition;
            definition.Name = string.Empty;
            definition.AltText = string.Empty;
            definition.TextBoxInfo = new ShapeTextBox();
            ShapeTextBox textBox = definition.TextBoxInfo;
            textBox.TextBox = new ImageOptions();
            ImageOptions imageOptions = textBox.TextBox;
            // The same ZIndex also ends the "_x0000_s" text below, the VML shape id and the client
            // data's ItemValue, which keeps all parts of one button on one number.
            imageOptions.Dpi = bounds.ZIndex;
            // With DisplayName "Button" and bounds.Name "3", the caption is "Button 3".
            // BuildClientData builds the same text as its Tooltip.
            imageOptions.Caption = this.DisplayName() + " " + bounds.Name;
            imageOptions.IsLinked = true;
            textBox.TextBoxBody = new ShapeAltText();
            imageOptions.Color = new ShapeItemList();
            ShapeItemList itemList = imageOptions.Color;
            // This Text repeats the id that BuildVmlShape gives the VML shape from the same
            // ZIndex. For example, ZIndex 1025 gives "_x0000_s1025" in both places.
            itemList.Items.Add(new OoTextModel()
            {
                ClassId = "{63B3BB69-23CF-44E3-9099-C40C66FF867C}",
                Text = "_x0000_s" + bounds.ZIndex.ToString()
            });
            itemList.Items.Add(new OoGeometryModel()
            {
                ClassId = "{FF2B5EF4-FFF2-40B4-BE49-F238E27FC236}", Geometry = new ShapeDescription()
                {
                    Description = "{00000000-0008-0000-0000-000001040000}"
                }
            });
            definition.LayoutInfo = new ChartOptions3();
            ChartOptions3 chartOptions = definition.LayoutInfo;
            chartOptions.ColorMode = ColorMode.auto;
            chartOptions.Title = new LineEndSettings();
            LineEndSettings lineEnds = chartOptions.Title;
            lineEnds.HeadStyle = new OoLongRangeB();
            lineEnds.TailStyle = new OoLongRangeC();
            chartOptions.PlotOptions = new PlotOptions();
            PlotOptions plotOptions = chartOptions.PlotOptions;
            plotOptions.Range = AutoShapeType2.Rectangle2;
            plotOptions.Items = new NameValueList();
            chartOptions.LegendOptions = new ChartPlotArea();
            chartOptions.SoftEdgeFormat = new ChartSeriesOptions3();
            ChartSeriesOptions3 seriesOptions = chartOptions.SoftEdgeFormat;
            seriesOptions.SeriesIndex = 9525L;
            seriesOptions.BorderOptions = new BorderOptions();
            seriesOptions.BorderOptions.Border.Value = 800000;
            seriesOptions.ValueTrackerA = new ValueTracker();
            seriesOptions.ValueTrackerB = new ValueTracker();
            definition.ExtraData = new ShapeContainer();
            ShapeContainer container = definition.ExtraData;
            container.Shape = new ShapeTextProperties();
            ShapeTextProperties textProperties = container.Shape;
            textProperties.HorizontalOverflow = TextOverflowMode.clip;
            textProperties.Capitalization = TextWrapMode.square;
            textProperties.LeftInset = 36576;
            textProperties.TopInset = 27432;
            textProperties.RightInset = 36576;
            textProperties.BottomInset = 27432;
            textProperties.Anchor = VerticalAnchor2.Center2;
            textProperties.SmallCaps = true;
            container.Binding = new ShapeStyleSet();
            container.Items = new List<ShapeLayers>();
            List<ShapeLayers> layers = container.Items;
            ShapeLayers layer;
            layers.Add(layer = new ShapeLayers());
            layer.PrimaryLayer = new ChartElementOptions();
            layer.PrimaryLayer.Kind = ParagraphAlignment2.Center2;
            // Visible is the paragraph's rtl flag (DrawingXmlWriter writes it so): the culture's direction.
            layer.PrimaryLayer.Visible = this.Context.cc.TextInfo.IsRightToLeft;
            layer.PrimaryLayer.Target = new DrawingObjectOptions();
            layer.PrimaryLayer.Target.ZOrder = 1000;
            // namedOptions is filled in completely before it is added to layer.Items near the end
            // of the method.
            DrawingNamedOptions namedOptions = new DrawingNamedOptions();
            namedOptions.Options = new DrawingObjectOptions();
            DrawingObjectOptions options = namedOptions.Options; 
            options.Title = this.Context.k;
            // Description is left unset when Title already equals "en-US", so that value never
            // appears twice.
            if (options.Title != "en-US")
                options.Description = "en-US";
            options.ZOrder = 1100;
            options.Locked = false;
            options.Hidden = false;
            options.Transform = UnderlineStyle.none;
            options.Crop = StrikeStyle.noStrike;
            options.Data = new OoIntSettingD();
            options.LineFormat = new ChartFloor();
            options.LineFormat.Line = new SheetDrawingModel();
            options.LineFormat.Line.Payload = new byte[3];
            options.PrimaryImage = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeImageData();
            // FontName is read once and reused for each image slot set below. BuildVmlShape uses
            // the same method for target.Kind, so the model and the VML name the same font.
            string fontName = this.FontName();
            options.PrimaryImage.ImageName = fontName;
            // Only one of SecondaryImage or TertiaryImage gets the font name, chosen by
            // Context.cg. The other one stays unset.
            if (this.Context.cg)
            {
                options.SecondaryImage = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeImageData();
                options.SecondaryImage.ImageName = fontName;
            }
            else
            {
                options.TertiaryImage = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeImageData();
                options.TertiaryImage.ImageName = fontName;
            }
            // For ja_JP and bounds.Name "2" this gives "ボタン 2". For languages without their own
            // case it equals the caption set above.
            namedOptions.Name = this.LocalizedName() + " " + bounds.Name;
            layer.Items = new List<DrawingBaseOptions>();
            layer.Items.Add(namedOptions);
            anchor.Visibility = new ShapeVisibility();
            anchor.Visibility.Printable = false;
            return anchor;
        }

        public override ControlState BuildControlProperties(ShapeBounds bounds)
        {
            // Only ControlType and Row are set here. Every other nullable field of ControlState
            // stays null, and its lists start empty.
            return new ControlState()
            {
                ControlType = LegacyControlKind.Button,
                Row = 1
            };
        }

        public override Drawing.ControlItem BuildClientData(ShapeBounds bounds)
        {
            // From and To start as blank markers. ShapeBinding.SyncAnchors copies the model
            // shape's column, row and offset values into them unchanged, in EMU.
            Drawing.TwoCellAnchor cellAnchor = new Drawing.TwoCellAnchor()
            {
                MoveWithCells = 1, SizeWithCells = 1, From = new CellMarker(), To = new CellMarker()
            };
            // Style links the cell anchor built above, so SyncAnchors reaches it through
            // ControlItem.Data.Style.
            ShapeData shapeData = new ShapeData()
            {
                Style = cellAnchor,
                StartRow = 0,
                StartColumn = 0,
                EndColumn = 0,
                StartRowOffset = 0
            };
            return new Drawing.ControlItem()
            {
                ItemValue = bounds.ZIndex,
                Data = shapeData,
                Tooltip = this.DisplayName() + " " + bounds.Name
            };
        }

        public override VmlShape BuildVmlShape(ShapeBounds bounds)
        {
            // This id must match the "_x0000_s" text that BuildShapeModel writes from the same
            // ZIndex.
            VmlShape shape = new VmlShape()
            {
                Id = "_x0000_s" + bounds.ZIndex.ToString(), 
                ShapeKind = VmlDrawingKind.ControlVmlDrawing
            };
            ShapeStyle style = shape.Style;
            style.Position = "absolute";
            // The four CSS lengths take the bounds values as they are, with no unit conversion
            // here.
            style.MarginLeft = new CssLength()
            {
                Value = bounds.Left
            };
            style.MarginTop = new CssLength()
            {
                Value = bounds.Top
            };
            style.Width = new CssLength()
            {
                Value = bounds.Width
            };
            style.Height = new CssLength()
            {
                Value = bounds.Height
            };
            style.ZIndex = 1;
            style.WrapStyle = "tight";
            shape.Reference = "t";
            shape.FillColor = "buttonFace [67]";
            shape.StrokeColor = "windowText [64]";
            shape.PositioningMode = "auto";
            // The fill's color2 and o:detectmouseclick (VmlDrawingWriter writes Name and IsVisible so).
            shape.Protection.Name = "buttonFace [67]";
            shape.Protection.IsVisible = true;
            shape.Anchor.editMode = "edit";
            shape.Anchor.AllowMove = true;
            LinkInfo e = shape.TextStyle;
            e.Address = "mso-direction-alt:auto";
            e.Notes = "f";
            // The same TextStyle object is fetched again, so the values set just above are
            // kept.
            e = shape.TextStyle;
            e.SubAddress = "text-align:center";
            // A Target that TextStyle already holds is reused. A new one is created only when it
            // is missing.
            if (e.Target == null)
                e.Target = new LinkTarget2();
            LinkTarget2 target = e.Target;
            target.Kind = this.FontName();
            target.Index = 220;
            target.Prefix = "#000000";
            // Suffix gets the same LocalizedName text that BuildShapeModel gives
            // namedOptions.Name.
            target.Suffix = this.LocalizedName() + " " + bounds.Name;

            NoteFormat clientInfo = shape.ClientInfo;
            clientInfo.Text = this.VmlName();
            // ShapeBinding.SyncAnchors fills this record's start and end indices and offsets from
            // the model shape's markers, converting the offsets from EMU to points.
            clientInfo.Border = new AnchorRecord();
            clientInfo.HasFrame = false;
            clientInfo.AutoSize = false;
            clientInfo.HorizontalAlign = HorizontalAlignment.Center;
            clientInfo.VerticalAlign = VerticalAlignment.Center;
            return shape;
        }

        protected override string LocalizedName()
        {
            // Languages other than ja_JP and zh_CN fall through to DisplayName, so English and all
            // unlisted languages get "Button".
            switch (this.Context.ce)
            {
                case InvariantFormats.LanguageCodeId.ja_JP:
                    return "ボタン";
                case InvariantFormats.LanguageCodeId.zh_CN:
                    return "按钮";
                default:
                    return this.DisplayName();
            }
        }

        protected override string FontName()
        {
            // Chooses the font per language code, with "Calibri" as the default. Both the model's
            // image slots and the VML target's Kind take their font name from here.
            switch (this.Context.ce)
            {
                case InvariantFormats.LanguageCodeId.ja_JP:
                    return "游ゴシック";
                case InvariantFormats.LanguageCodeId.zh_CN:
                    return "等线"; 
                default:
                    return "Calibri";
            }
        }

        /// <summary>
        /// DisplayName feeds the caption and tooltip, and VmlName feeds the VML ClientInfo text.
        /// Both currently return the same text as ClassName.
        /// </summary>
        public override string DisplayName()
        {
            return "Button";
        }

        protected override string VmlName()
        {
            return "Button";
        }

        public override string ClassName()
        {
            return "Button";
        }
    }
}
