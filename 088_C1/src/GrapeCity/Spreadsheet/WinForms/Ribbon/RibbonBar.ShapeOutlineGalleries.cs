/*
 * Builds the drawing-format parts of the ribbon and runs the actions they trigger. Effect,
 * gradient and style requests take the shapes the active worksheet's drawing is processing, wrap
 * them in a ShapeActionsCommand and run it through the control's undo manager, reporting that
 * command's Success. The dash, arrow and gradient galleries are owner-drawn: each item carries a
 * TagData tuple whose first element DrawGalleryItem and the preview factories read, plus a
 * CommandParameter of the same value. The Arrange, Size and Properties groups are assembled from
 * buttons, radio buttons and combo boxes bound to command names. Fill formats can be copied onto
 * another fill or compared field by field.
 */
#region usings
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
#endregion

namespace GrapeCity.Spreadsheet.WinForms.Ribbon;
// inside the namespace: GrapeCity.Spreadsheet's Color and ColorType would hide them
using Color = System.Drawing.Color;
using DrawItemEventArgs = C1.Win.Ribbon.DrawItemEventArgs;
using DashStyle = GrapeCity.Drawing.DashStyle;
using ArrowheadStyle = GrapeCity.Drawing.ArrowheadStyle;
using ArrowheadWidth = GrapeCity.Drawing.ArrowheadWidth;
using SchemeGradientStop = GrapeCity.Drawing.SchemeGradientStop;
using SchemeColor = GrapeCity.Core.SchemeColor;
using ColorType = GrapeCity.Core.ColorType;

public partial class RibbonBar
{
    /// <summary>
    /// Chooses the action by the runtime type of effect. Shadow, reflection and soft edge each fill
    /// one slot of Effects with the other two null, and glow takes either a preset or a colour. Any
    /// other type leaves the command null, so nothing runs and false is returned. The command
    /// argument is not read, and preview is passed through unchanged.
    /// </summary>
    private bool ApplyShapeEffect(BuiltInCommands command, object effect, bool preview)
    {
        Spreadsheet.Commands.Command systemBaseCommand = null;
        Worksheet ws = ActiveWorksheet;
        Spreadsheet.Drawing.Shape[] shapes = ws.Drawing.GetProcessingDrawingObjects();
        // Only the shapes kept by ExcludeNonDrawable reach the effect command; the gradient and
        // style methods below pass the unfiltered array.
        shapes = ExcludeNonDrawable(shapes);
        switch (effect)
        {
            case ShadowType shadowType:
            {
                systemBaseCommand =
                    ShapeActionsCommand.Effects(shapes, shadowType, null, null, preview);
                break;
            }
            case ReflectionType reflectionType:
            {
                systemBaseCommand =
                    ShapeActionsCommand.Effects(shapes, null, reflectionType, null, preview);
                break;
            }
            case SoftEdgeType softEdgeType:
            {
                systemBaseCommand =
                    ShapeActionsCommand.Effects(shapes, null, null, softEdgeType, preview);
                break;
            }
            case ShapeActionsCommand.ShapeGlowPreset shapeGlowPreset:
            {
                systemBaseCommand =
                    ShapeActionsCommand.Glow(shapes, shapeGlowPreset, preview);
                break;
            }
            // Fully qualified because the Color alias in this file means System.Drawing.Color.
            case GrapeCity.Spreadsheet.Color color:
            {
                systemBaseCommand =
                    ShapeActionsCommand.Glow(shapes, color, preview);
                break;
            }
        }

        // The short-circuit keeps Execute from being called with a null command.
        return systemBaseCommand != null && spreadControl.UndoManager.Execute(systemBaseCommand).Success;
    }

    /// <summary>
    /// Accepts only a ShapeGradientPreset and passes true to Gradient, whereas the WordArt path in
    /// ApplyShapeStyle passes false for the same preset type. Any other parameter type returns
    /// false without touching the undo stack.
    /// </summary>
    private bool ApplyGradientPreset(BuiltInCommands command, object preset)
    {
        Spreadsheet.Commands.Command systemBaseCommand = null;
        Worksheet ws = ActiveWorksheet;
        Spreadsheet.Drawing.Shape[] shapes = ws.Drawing.GetProcessingDrawingObjects();
        if (preset is ShapeActionsCommand.ShapeGradientPreset shapeGradientPreset)
        {
            // Set shape gradient preset.
            systemBaseCommand = ShapeActionsCommand.Gradient(shapes, shapeGradientPreset, true);
            return spreadControl.UndoManager.Execute(systemBaseCommand).Success;
        }
        return false;
    }

    /// <summary>
    /// Style, preset text effect and WordArt gradient each map to their own ShapeActionsCommand
    /// factory. An unmatched style type yields a null command and a false result.
    /// </summary>
    private bool ApplyShapeStyle(BuiltInCommands command, object style)
    {
        Spreadsheet.Commands.Command systemBaseCommand = null;
        Worksheet ws = ActiveWorksheet;
        Spreadsheet.Drawing.Shape[] shapes = ws.Drawing.GetProcessingDrawingObjects();
        switch (style)
        {
            case ShapeStyle shapeStyle:
            {
                // Set shape style.
                systemBaseCommand = ShapeActionsCommand.Style(shapes, shapeStyle);
                break;
            }
            case PresetTextEffect presetTextEffect:
            {
                // Set preset text effect.
                systemBaseCommand = ShapeActionsCommand.PresetTextEffect(shapes, presetTextEffect);
                break;
            }
            case ShapeActionsCommand.ShapeGradientPreset shapeGradientPreset:
            {
                // Set WordArt gradient.
                systemBaseCommand = ShapeActionsCommand.Gradient(shapes, shapeGradientPreset, false);
                break;
            }
        }
        return systemBaseCommand != null && spreadControl.UndoManager.Execute(systemBaseCommand).Success;
    }

    /// <summary>
    /// The array order is the order of the dash gallery items. A new array is built on each call.
    /// </summary>
    private DashStyle[] GetDashStyles()
    {
        DashStyle[] dashStyles = new[]
        {
            DashStyle.Solid, 
            DashStyle.RoundDot, 
            DashStyle.Dot, 
            DashStyle.Dash, 
            DashStyle.DashDot, 
            DashStyle.LargeDash, 
            DashStyle.LargeDashDot, 
            DashStyle.LargeDashDotDot, 
        };

        return dashStyles;
    }

    /// <summary>
    /// The gallery shows a single row and paints its items through DrawGalleryItem. The tooltip key
    /// depends on isWordArt, while each item's tooltip key is built from the enum name, e.g.
    /// DashStyle.RoundDot gives "ColorPicker.Dashes.RoundDot.ToolTip".
    /// </summary>
    private void AddDashesGallery(RibbonSplitButton splitButton, RibbonResourceManager resources, string commandName, bool isWordArt)
    {
        RibbonGallery dashes = new("Dashes")
        {
            CommandName = commandName,
            ResourceKeyBase = "ShapeFormat.WordArtStyles.Outline",
            VisibleItems = 1,
            GripHandleVisible = false,
            ItemSize = new(124, BuilderCapacity),
        };
        dashes.NativeGallery.OwnerDraw = true;
        dashes.NativeGallery.DrawItem += DrawGalleryItem;
        dashes.ToolTip = isWordArt ? resources.GetString("ColorPicker.Word.Dashes.ToolTip") : resources.GetString("ColorPicker.Dashes.ToolTip");
        RibbonGalleryItemCollection items = dashes.Items;
        var dashStyles = GetDashStyles();
        for (int i = 0; i < dashStyles.Length; i++)
        {
            RibbonGalleryItem item = new();
            item.ToolTip = resources.GetString("ColorPicker.Dashes." + dashStyles[i] + ".ToolTip");
            // Item1 is the dash style that CreateDashPreviewShape reads as data.Item1, and the
            // shape slot starts out null. Both the tuple and the CommandParameter hold the same
            // style.
            item.TagData = new Tuple<DashStyle, Spreadsheet.Drawing.Shape, object>(dashStyles[i], null, 0);
            item.CommandParameter = dashStyles[i];
            items.Add(item);
        }

        splitButton.Items.Add(dashes);
    }

    /// <summary>
    /// Shared paint handler for the dash and arrow galleries. Selection takes priority over hover:
    /// a selected item gets the fill colour and accent border even while hot. An item that is
    /// neither selected nor hot gets no background and is painted with its preview only.
    /// </summary>
    private void DrawGalleryItem(object sender, DrawItemEventArgs e)
    {
        Graphics graphics = e.Graphics;
        float dpiX = graphics.DpiX;
        // For example, 144 dpi gives a scale factor of 1.5 and 96 dpi gives 1.
        float scaleFactor = dpiX / 96F;  // Scale for dpi 96.
        Rectangle bounds = e.Bounds;
        int borderColor = 0;
        Brush brush;
        RibbonGalleryItem item = (RibbonGalleryItem)e.Item.Tag;
        if (item.Selected)
        {
            brush = new SolidBrush(Color.FromArgb(FillColor));
            borderColor = AccentColorArgb;
        }
        else
        {
            switch (e.State)
            {
                case (DrawItemState)HotLightState:
                    brush = new SolidBrush(Color.FromArgb(HotLightFill));
                    borderColor = HotBorderColor;
                    break;
                default:
                    brush = null;
                    break;
            }
        }

        // Shrink dimension of item to avoid drawing on another cell.
        int scale = (int)Math.Round(17F * scaleFactor, MidpointRounding.AwayFromZero);
        // At 96 dpi scale is 17, so the width shrinks by 18; at 144 dpi 25.5 rounds away from zero
        // to 26, so it shrinks by 27. The height loses 1 so the border stays inside the cell.
        bounds.Width -= scale + 1;
        bounds.Height -= 1;
        // The brush and pen are disposed right after drawing, since a new one is created on every
        // paint.
        if (brush != null)
        {
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();
            Pen pen = new Pen(Color.FromArgb(borderColor));
            graphics.DrawRectangle(pen, bounds);
            pen.Dispose();
        }

        // The gallery is recognised by the name given in AddArrowsGallery, so renaming it would
        // send arrow items to the dash painter. The generic argument must match the first element
        // of each item's TagData tuple.
        if (item.OwnerGallery.Name == "Arrows")
        {
            PaintGalleryShape<Tuple<ArrowheadStyle, ArrowheadStyle>>(graphics, bounds, e, CreateArrowPreviewShape);
            return;
        }
        // Every gallery whose name is not "Arrows", here the dashes gallery, is drawn as a dash
        // preview.
        PaintGalleryShape<DashStyle>(graphics, bounds, e, CreateDashPreviewShape);
    }

    /// <summary>
    /// Creates a rectangle on PreviewSheet whose outline shows the item's dash style, with the pen
    /// inset so the stroke stays inside the shape. The weight uses the scaleFactor member, not the
    /// local in DrawGalleryItem: at a factor of 1.5, 4.5 rounds away from zero to 5. The context
    /// argument is not read.
    /// </summary>
    private Tuple<Spreadsheet.Drawing.Shape, object> CreateDashPreviewShape(Tuple<DashStyle, Spreadsheet.Drawing.Shape, object> data, Tuple<Spreadsheet.Drawing.Shape, double> context)
    {
        Worksheet ws = PreviewSheet;
        var dashShape = WorksheetDrawing.CreateNewShape(AutoShapeType.Rectangle, ws, false);
        IShape shape = dashShape;
        ILineFormat line = shape.Line;
        line.DashStyle = data.Item1;
        line.InsetPen = true;
        line.Weight = (int)Math.Round(3F * scaleFactor, MidpointRounding.AwayFromZero);
        line.BackColor.ARGB = Color.Black.ToArgb();
        return new Tuple<Spreadsheet.Drawing.Shape, object>(dashShape, 0);
    }

    /// <summary>
    /// Creates a preview rectangle whose begin and end arrowheads come from the item's style pair,
    /// both at medium width. The line weight stays at 1 and is not scaled for dpi.
    /// </summary>
    private Tuple<Spreadsheet.Drawing.Shape, object> CreateArrowPreviewShape(Tuple<Tuple<ArrowheadStyle, ArrowheadStyle>, Spreadsheet.Drawing.Shape, object> data, Tuple<Spreadsheet.Drawing.Shape, double> context)
    {
        Worksheet ws = PreviewSheet;
        var arrowShape = WorksheetDrawing.CreateNewShape(AutoShapeType.Rectangle, ws, false);
        IShape shape = arrowShape;
        ILineFormat line = shape.Line;
        var endStyles = data.Item1;
        line.BeginArrowheadStyle = endStyles.Item1;
        line.BeginArrowheadWidth = ArrowheadWidth.Medium;
        line.EndArrowheadStyle = endStyles.Item2;
        line.EndArrowheadWidth = ArrowheadWidth.Medium;
        line.Weight = 1;
        line.BackColor.ARGB = Color.Black.ToArgb();
        return new Tuple<Spreadsheet.Drawing.Shape, object>(arrowShape, 0);
    }

    /// <summary>
    /// The name "Arrows" is what DrawGalleryItem checks to pick the arrow painter. Unlike the
    /// dashes gallery, the command name is fixed and no gallery tooltip is set.
    /// </summary>
    private void AddArrowsGallery(RibbonSplitButton splitButton, RibbonResourceManager resources)
    {
        RibbonGallery arrows = new("Arrows")
        {
            CommandName = "ShapeOutline",
            ResourceKeyBase = "ShapeFormat.WordArtStyles.Outline",
            VisibleItems = 1,
            GripHandleVisible = false,
            ItemSize = new(124, BuilderCapacity),
        };
        arrows.NativeGallery.OwnerDraw = true;
        arrows.NativeGallery.DrawItem += DrawGalleryItem;

        RibbonGalleryItemCollection items = arrows.Items;
        // In each pair Item1 is the begin arrowhead and Item2 the end arrowhead, matching how
        // CreateArrowPreviewShape applies them.
        Tuple<ArrowheadStyle, ArrowheadStyle>[] endStyles = new[]
        {
            Tuple.Create(ArrowheadStyle.None, ArrowheadStyle.None),
            Tuple.Create(ArrowheadStyle.None, ArrowheadStyle.Open),
            Tuple.Create(ArrowheadStyle.Open, ArrowheadStyle.None),
            Tuple.Create(ArrowheadStyle.Open, ArrowheadStyle.Open),
            Tuple.Create(ArrowheadStyle.None, ArrowheadStyle.Triangle),
            Tuple.Create(ArrowheadStyle.Triangle, ArrowheadStyle.None),
            Tuple.Create(ArrowheadStyle.Triangle, ArrowheadStyle.Triangle),
            Tuple.Create(ArrowheadStyle.Diamond, ArrowheadStyle.Triangle),
            Tuple.Create(ArrowheadStyle.Oval, ArrowheadStyle.Triangle),
            Tuple.Create(ArrowheadStyle.Diamond, ArrowheadStyle.Diamond),
            Tuple.Create(ArrowheadStyle.Oval, ArrowheadStyle.Oval),
        };

        for (int i = 0; i < endStyles.Length; i++)
        {
            RibbonGalleryItem item = new RibbonGalleryItem();
            item.TagData = new Tuple<Tuple<ArrowheadStyle, ArrowheadStyle>, Spreadsheet.Drawing.Shape, object>(endStyles[i], null, 0);
            item.CommandParameter = endStyles[i];
            string text = resources.GetString("ShapeFormat.WordArtStyles.Outline.Arrows.MoreArrows.ArrowStyle.Text");
            // Every item shares one format string, and its first placeholder gets the 1-based
            // position, so the fourth pair is shown as number 4.
            item.ToolTip = string.Format(text, i + 1);
            items.Add(item);
        }

        splitButton.Items.Add(arrows);
    }

    /// <summary>
    /// The Arrange buttons themselves come from AddArrangeButtons; here they are only placed in a
    /// group that reads its resources under "PageLayout".
    /// </summary>
    private void CreateArrangeGroup(RibbonTab tab, RibbonResourceManager resources)
    {
        RibbonGroup arrange = new("Arrange")
        {
            ResourceKeyBase = "PageLayout",
        };
        AddArrangeButtons(arrange, resources);
        tab.Groups.Add(arrange);
    }

    private void CreateSizeGroup(RibbonTab tab, RibbonResourceManager resources)
    {
        RibbonGroup size = new("Size")
        {
            ResourceKeyBase = "PictureFormat",
        };
        // Builds the Size group from the shared crop-and-size items, using the picture size icon
        // and "PictureFormat" resources.
        size.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.PictureSize);
        AddCropAndSizeItems(size, resources, false);
        tab.Groups.Add(size);
    }

    private void CreatePropertiesGroup(RibbonTab tab, RibbonResourceManager resources)
    {
        RibbonGroup properties = new("Properties")
        {
            ResourceKeyBase = "ShapeFormat",
        };

        // The three placement radio buttons share the "Placement" toggle group, so checking one
        // clears the others. All three use the ShapePlacement command and differ only in their
        // Placement value.
        RibbonRadioButton placementMoveSize = new("MoveSize")
        {
            CommandName = "ShapePlacement",
            CommandParameter = Placement.MoveAndSize,
            ToggleGroupName = "Placement",
        };

        properties.Add(placementMoveSize);

        RibbonRadioButton placementMove = new("Move")
        {
            CommandName = "ShapePlacement",
            CommandParameter = Placement.Move,
            ToggleGroupName = "Placement",
        };

        properties.Add(placementMove);

        RibbonRadioButton placementFreeFloating = new("FreeFloating")
        {
            CommandName = "ShapePlacement",
            CommandParameter = Placement.FreeFloating,
            ToggleGroupName = "Placement",
        };

        properties.Add(placementFreeFloating);
        // Separates the placement radios from the two combo boxes that follow.
        properties.AddSeparator(true, false);

        // The combo box is a drop-down list, so only its listed items can be chosen, and it
        // carries the ShapeCanMove command name.
        RibbonComboBox canMove = new("CanMove")
        {
            DropDownStyle = RibbonComboBoxStyle.DropDownList,
        };

        properties.Add(canMove);

        canMove.CommandName = "ShapeCanMove";
        RibbonItemCollection mItems = canMove.Items;

        RibbonButton horizontalAndVertical = new("HorizontalAndVertical")
        {
            Visible = false,
        };
        // The same icons are reused in the Can Size list: BlockArrows6 for both directions,
        // BlockArrows4 for horizontal or width, BlockArrows5 for vertical or height, and
        // BasicShapes25 for none.
        horizontalAndVertical.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.BlockArrows6);
        // The items clear their own command name and keep only a Moving value as their parameter.
        horizontalAndVertical.CommandName = null;
        horizontalAndVertical.CommandParameter = Moving.HorizontalAndVertical;

        mItems.Add(horizontalAndVertical);

        RibbonButton horizontal = new("Horizontal")
        {
            Visible = false,
        };
        horizontal.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.BlockArrows4);
        horizontal.CommandName = null;
        horizontal.CommandParameter = Moving.Horizontal;

        mItems.Add(horizontal);

        RibbonButton vertical = new("Vertical")
        {
            Visible = false,
        };
        vertical.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.BlockArrows5);
        vertical.CommandName = null;
        vertical.CommandParameter = Moving.Vertical;

        mItems.Add(vertical);

        RibbonButton movingNone = new("None")
        {
            Visible = false,
        };
        movingNone.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.BasicShapes25);
        movingNone.CommandName = null;
        movingNone.CommandParameter = Moving.None;

        mItems.Add(movingNone);

        RibbonComboBox canSize = new("CanSize")
        {
            DropDownStyle = RibbonComboBoxStyle.DropDownList,
        };

        properties.Add(canSize);

        canSize.CommandName = "ShapeCanSize";
        // mItems is reused so the four sizing items go into the second combo box.
        mItems = canSize.Items;

        RibbonButton heightAndWidth = new("HeightAndWidth")
        {
            Visible = false,
        };
        heightAndWidth.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.BlockArrows6);
        heightAndWidth.CommandName = null;
        // Same pattern as the moving items, with Sizing values under the ShapeCanSize combo box.
        heightAndWidth.CommandParameter = Sizing.HeightAndWidth;

        mItems.Add(heightAndWidth);

        RibbonButton width = new("Width")
        {
            Visible = false,
        };
        width.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.BlockArrows4);
        width.CommandName = null;
        width.CommandParameter = Sizing.Width;

        mItems.Add(width);

        RibbonButton height = new("Height")
        {
            Visible = false,
        };
        height.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.BlockArrows5);
        height.CommandName = null;
        height.CommandParameter = Sizing.Height;

        mItems.Add(height);

        RibbonButton sizingNone = new("None")
        {
            Visible = false,
        };
        sizingNone.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.BasicShapes25);
        sizingNone.CommandName = null;
        sizingNone.CommandParameter = Sizing.None;

        mItems.Add(sizingNone);

        tab.Groups.Add(properties);
    }

    /// <summary>
    /// A gradient fill is rebuilt stop by stop from each stop's colour and position, and then the
    /// source's gradient style and variant are applied. Any other fill type copies only a
    /// foreground colour taken from CreateFillColorPreview.
    /// </summary>
    private void CopyFillFormat(IFillFormat source, IFillFormat target)
    {
        FillType type = source.Type;
        if (type == FillType.Gradient)
        {
            int num = type == FillType.Gradient ? source.GradientStops.Count : 3;
            SchemeGradientStop[] datas = new SchemeGradientStop[num];
            for (int i = 0; i < num; i++)
            {
                datas[i] = new SchemeGradientStop(source.GradientStops[i].Color.Color, source.GradientStops[i].Position);
            }

            target.Gradient(source.GradientStyle, source.GradientVariant, datas);
            return;
        }

        IColorFormat color = CreateFillColorPreview(source);
        // A scheme colour is kept as its theme colour through ObjectThemeColor, so it follows the
        // theme. Any other colour type is frozen to its ARGB value.
        SchemeColor color2 = color.Type != GrapeCity.Core.ColorType.SchemeColor ? SchemeColor.CreateArgbColor(color.ARGB) : SchemeColor.CreateThemeColor(color.ObjectThemeColor);
        target.ForeColor.Color = color2;
    }

    /// <summary>
    /// Two fills are equal only if type, angle, variant, style, path shade, fill rectangle and
    /// every gradient stop all match.
    /// </summary>
    private bool AreFillFormatsEqual(IFillFormat x, IFillFormat y)
    {
        if (x.Type == y.Type
            && (x.GradientAngle == y.GradientAngle || double.IsNaN(x.GradientAngle) && double.IsNaN(y.GradientAngle))
            && x.GradientVariant == y.GradientVariant
            && x.GradientStyle == y.GradientStyle
            && x.PathShadeType == y.PathShadeType
            && x.FillRectangle.Equals(y.FillRectangle) && AreGradientStopsEqual(x, y))
            return true;
        return false;
    }

    /// <summary>
    /// Stops are compared by index, so the same stops in a different order count as different. A
    /// count mismatch fails at once, before any colour is read.
    /// </summary>
    private bool AreGradientStopsEqual(IFillFormat x, IFillFormat y)
    {
        if (x.GradientStops.Count != y.GradientStops.Count)
            return false;
        for (int i = 0, cnt = x.GradientStops.Count; i < cnt; i++)
        {
            if (x.GradientStops[i].Color.Type != y.GradientStops[i].Color.Type)
                return false;
            // Scheme-coloured stops must match both their resolved colour and their scheme colour.
            // Stops of any other colour type are compared by ARGB only.
            if (x.GradientStops[i].Color.Type == GrapeCity.Core.ColorType.SchemeColor)
            {
                if (!x.GradientStops[i].Color.Color.Equals(y.GradientStops[i].Color.Color) ||
                    x.GradientStops[i].Color.SchemeColor != y.GradientStops[i].Color.SchemeColor)
                    return false;
            }
            else if (x.GradientStops[i].Color.ARGB != y.GradientStops[i].Color.ARGB)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Builds one "no gradient" item followed by light and dark groups of 13 presets each. forText
    /// chooses both the paint handler and the command name, "ShapeFormatText" or "FormatShape".
    /// </summary>
    private RibbonGallery CreateGradientGallery(RibbonResourceManager resources, bool forText)
    {
        RibbonGallery gradient = new("Gradient")
        {
            ResourceKeyBase = "ShapeFormat.WordArtStyles.Fill",
            VisibleItems = 5,
            ItemSize = new(44, 44),
        };
        gradient.NativeGallery.OwnerDraw = true;
        gradient.NativeGallery.DrawItem += forText
            ? new EventHandler<DrawItemEventArgs>(DrawTextGradientPresetItem)
            : new EventHandler<DrawItemEventArgs>(DrawGradientPresetItem);
        gradient.CommandName = forText ? "ShapeFormatText" : "FormatShape";
        RibbonGalleryItemCollection items = gradient.Items;
        string item2 = resources.GetString("ShapeFormat.ShapeStyles.NoGradient");
        RibbonGalleryItem item = new RibbonGalleryItem
        {
            CommandParameter = ShapeActionsCommand.ShapeGradientPreset.NoGradient,
            GroupName = item2,
            ToolTip = item2,
            TagData = new Tuple<ShapeActionsCommand.ShapeGradientPreset, Spreadsheet.Drawing.Shape, object>(
                ShapeActionsCommand.ShapeGradientPreset.NoGradient, null, 12),
        };
        items.Add(item);
        int n = 0;
        string[] itemId = new[]
        {
            "ShapeFormat.ShapeStyles.LightVariations",
            "ShapeFormat.ShapeStyles.DarkVariations",
        };

        for (int j = 0; j < itemId.Length; j++)
        {
            item2 = resources.GetString(itemId[j]);
            // The inner count of 13 is the size of each group, so presets 1 to 13 are light
            // variations and 14 to 26 are dark variations.
            for (int i = 0; i < 13; i++)
            {
                item = new RibbonGalleryItem
                {
                    CommandParameter = (ShapeActionsCommand.ShapeGradientPreset)(n + 1),
                    ToolTip = resources.GetString("ShapeFormat.ShapeStyles.Gradient." + (ShapeActionsCommand.ShapeGradientPreset)(n + 1)),
                    GroupName = item2,
                    TagData = new Tuple<ShapeActionsCommand.ShapeGradientPreset, Spreadsheet.Drawing.Shape, object>(
                        (ShapeActionsCommand.ShapeGradientPreset)(n + 1), null, 0),
                };
                items.Add(item);
                n++;
            }
        }
        return gradient;
    }
}
